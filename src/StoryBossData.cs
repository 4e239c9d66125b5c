/// <summary>
/// A story boss's state: its level and hit points, and until when its portal stays open.
/// </summary>
public class StoryBossData
{
	string _bossId;
	int _level;
	long _bossHP;
	long _damagedHP;
	int _leftSec;

	public StoryBossData(P_StoryBoss data_p)
	{
		_bossId = data_p.bossId;
		_level = data_p.level;
		_bossHP = data_p.bossHP;
		_damagedHP = data_p.damagedHP;
		// An end time on the Time.time clock, which the result screen compares it with.
		_leftSec = (int)data_p.leftSec + (int)UnityEngine.Time.time;
	}

	public string bossId { get { return _bossId; } }
	public int level { get { return _level; } }
	public long bossHP { get { return _bossHP; } }
	public long damagedHP { get { return _damagedHP; } }
	public int leftSec { get { return _leftSec; } }
}
