/// <summary>
/// One guild battle: the current one (INIT battleInfo) or a past one in the guild's history.
/// </summary>
public class GuildBattleData
{
	public enum GuildBattlePlayType
	{
		Speedrun,
		Survival,
		Picopico,
	}

	string _battleId;
	string _state;
	GuildBattlePlayType _playType;
	int _leftSec;
	int _ranking;
	long _score;

	public GuildBattleData(P_GuildBattleInfoData data_p)
	{
		_battleId = data_p.battleId;
		_state = data_p.battleState;
		_playType = Util.ParseEnum(data_p.playType, GuildBattlePlayType.Speedrun);
		// An end time on the realtimeSinceStartup clock, as the other leftSec values.
		_leftSec = (int)data_p.leftSec + (int)UnityEngine.Time.realtimeSinceStartup;
		_ranking = data_p.ranking;
		_score = data_p.score;
	}

	public string battleId {
		get { return _battleId; }
	}
	public string state {
		get { return _state; }
	}
	public GuildBattlePlayType playType {
		get { return _playType; }
	}
	public int leftSec {
		get { return _leftSec; }
	}
	public int ranking {
		get { return _ranking; }
	}
	public long score {
		get { return _score; }
	}
}
