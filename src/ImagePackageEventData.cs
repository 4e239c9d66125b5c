/// <summary>
/// A package sold with a picture (IMG, a URL or a loading-image name); PRD is the product string
/// (see ChampionshipPackage) and COUNT how many more can be bought.
/// </summary>
public class ImagePackageEventData : EventData
{
	private string _imgURL;
	private ChampionshipPackage _product;
	private int _purchaseCount;

	public ImagePackageEventData(string eventId_p, P_Event event_p) : base(eventId_p, event_p)
	{
		_isShopEvent = true;
		event_p.TryGetValue("IMG", out _imgURL);
		string value;
		event_p.TryGetValue("PRD", out value);
		_product = new ChampionshipPackage(value, string.Empty);
		if (event_p.TryGetValue("COUNT", out value))
		{
			_purchaseCount = Util.ParseInt(value);
		}
	}

	public string imgURL { get { return _imgURL; } }
	public string productId { get { return _product.productId; } }
	public string priceType { get { return _product.priceType; } }
	public string priceText { get { return _product.priceText; } }
	public int purchaseCount { get { return _purchaseCount; } }
}
