using System.Collections.Generic;

/// <summary>
/// Rewards for reaching ranks, in pages of five: a free gold track and a ruby track bought once
/// (RUBY_OWNED Y, product PRD, see ChampionshipPackage). BONUSES lists every step as
/// "rank:gold:ruby" joined by ','; GOLD_IDX and RUBY_IDX count the steps received on each track.
/// </summary>
public class RankUpBonusEventData : EventData
{
	public const int PAGE_SIZE = 5;

	private int _goldIndex;
	private int _rubyIndex;
	private bool _isReceptibleRuby;
	private ChampionshipPackage _product;
	private int _rewardPage;
	private List<RankUpBonus> _rankUpBonuses;

	public RankUpBonusEventData(string eventId_p, P_Event event_p) : base(eventId_p, event_p)
	{
		_isShopEvent = true;
		string value;
		if (event_p.TryGetValue("GOLD_IDX", out value)) _goldIndex = Util.ParseInt(value);
		if (event_p.TryGetValue("RUBY_IDX", out value)) _rubyIndex = Util.ParseInt(value);
		_isReceptibleRuby = event_p.TryGetValue("RUBY_OWNED", out value) && value == "Y";
		event_p.TryGetValue("PRD", out value);
		_product = new ChampionshipPackage(value, string.Empty);

		// The page holding the first step not yet received on either track.
		_rewardPage = System.Math.Min(_goldIndex, _rubyIndex) / PAGE_SIZE + 1;
		_rankUpBonuses = new List<RankUpBonus>();
		if (event_p.TryGetValue("BONUSES", out value) && !string.IsNullOrEmpty(value))
		{
			string[] bonuses = value.Split(',');
			for (int i = (_rewardPage - 1) * PAGE_SIZE; i < bonuses.Length && _rankUpBonuses.Count < PAGE_SIZE; i++)
			{
				_rankUpBonuses.Add(new RankUpBonus(bonuses[i]));
			}
		}
	}

	public int goldIndex { get { return _goldIndex; } }
	public int rubyIndex { get { return _rubyIndex; } }
	public bool isReceptibleRuby { get { return _isReceptibleRuby; } }
	public string productId { get { return _product.productId; } }
	public string priceType { get { return _product.priceType; } }
	public string priceText { get { return _product.priceText; } }
	public int rewardPage { get { return _rewardPage; } }
	public List<RankUpBonus> rankUpBonuses { get { return _rankUpBonuses; } }

	/// <summary>
	/// Receives step index_p (from 1) of the gold track, or of the ruby track.
	/// </summary>
	public ToS_EVENT CreateSendEventPacket(int index_p, bool isGold_p = false)
	{
		ToS_EVENT event_p = base.CreateSendEventPacket();
		event_p.eventVal = string.Format("{0}:{1}", isGold_p ? "GOLD" : "RUBY", index_p);
		return event_p;
	}
}
