/// <summary>
/// The costume box (and special box) sold in rounds for gold or ruby. GOLD and RUBY hold
/// "round:price", or SOLD_OUT once every round is sold.
/// </summary>
public class ConstumeBoxEventData : EventData
{
	private int _goldIndex;
	private int _goldPrice;
	private bool _isGoldSoldOut;
	private int _rubyIndex;
	private int _rubyPrice;
	private bool _isRubySoldOut;

	public ConstumeBoxEventData(string eventId_p, P_Event event_p) : base(eventId_p, event_p)
	{
		_isShopEvent = true;
		_isGoldSoldOut = ParseRound(event_p, "GOLD", out _goldIndex, out _goldPrice);
		_isRubySoldOut = ParseRound(event_p, "RUBY", out _rubyIndex, out _rubyPrice);
	}

	/// <summary>
	/// Returns whether the currency's rounds are sold out; a missing key counts as sold out.
	/// </summary>
	static bool ParseRound(P_Event event_p, string key_p, out int index_p, out int price_p)
	{
		index_p = 0;
		price_p = 0;
		string value;
		if (event_p.TryGetValue(key_p, out value) == false || string.IsNullOrEmpty(value) || value == "SOLD_OUT")
		{
			return true;
		}
		string[] split = value.Split(':');
		index_p = Util.ParseInt(split[0]);
		if (split.Length > 1)
		{
			price_p = Util.ParseInt(split[1]);
		}
		return false;
	}

	public int goldIndex { get { return _goldIndex; } }
	public int goldPrice { get { return _goldPrice; } }
	public bool isGoldSoldOut { get { return _isGoldSoldOut; } }
	public int rubyIndex { get { return _rubyIndex; } }
	public int rubyPrice { get { return _rubyPrice; } }
	public bool isRubySoldOut { get { return _isRubySoldOut; } }

	/// <summary>
	/// Buys this round with gold (true) or ruby (false).
	/// </summary>
	public ToS_EVENT CreateSendEventPacket(bool isGold_p)
	{
		ToS_EVENT event_p = base.CreateSendEventPacket();
		event_p.eventVal = isGold_p ? "GOLD" : "RUBY";
		return event_p;
	}
}
