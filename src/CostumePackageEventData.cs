using System.Collections.Generic;

/// <summary>
/// Four costume packages (CHAR, RIDE, PET, CAPSULE) sold apart; once all four are bought the final
/// costume (FINAL) can be received, until RCVD is Y. A part still for sale holds its product string
/// (see ChampionshipPackage); a bought part is absent or empty.
/// </summary>
public class CostumePackageEventData : EventData
{
	private static readonly string[] PARTS = { "CHAR", "RIDE", "PET", "CAPSULE" };

	private Dictionary<string, ChampionshipPackage> _packageStatusDic;
	private string _finalReward;
	private bool _possibleReward;

	public CostumePackageEventData(string eventId_p, P_Event event_p) : base(eventId_p, event_p)
	{
		_isShopEvent = true;
		_packageStatusDic = new Dictionary<string, ChampionshipPackage>();
		for (int i = 0; i < PARTS.Length; i++)
		{
			string value;
			if (event_p.TryGetValue(PARTS[i], out value) && !string.IsNullOrEmpty(value))
			{
				_packageStatusDic[PARTS[i]] = new ChampionshipPackage(value, string.Empty);
			}
		}
		event_p.TryGetValue("FINAL", out _finalReward);
		string received;
		event_p.TryGetValue("RCVD", out received);
		_possibleReward = _packageStatusDic.Count == 0 && received != "Y";
	}

	public Dictionary<string, ChampionshipPackage> packageStatusDic { get { return _packageStatusDic; } }
	public string finalReward { get { return _finalReward; } }
	public bool possibleReward { get { return _possibleReward; } }

	public override ToS_EVENT CreateSendEventPacket()
	{
		ToS_EVENT event_p = base.CreateSendEventPacket();
		event_p.eventVal = "FINAL";
		return event_p;
	}
}
