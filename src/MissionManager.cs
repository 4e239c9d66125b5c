using System.Collections.Generic;

/// <summary>
/// The player's daily missions and achievements, as the replies' C_MissionDatas and
/// C_AchievementDatas report them.
/// </summary>
public class MissionManager
{
	private static MissionManager _instance;

	public static MissionManager instance {
		get {
			if (_instance == null) {
				_instance = new MissionManager();
			}
			return _instance;
		}
	}

	private Dictionary<string, MissionData> _missionDatas = new Dictionary<string, MissionData>();
	private Dictionary<string, MissionData> _achievementDatas = new Dictionary<string, MissionData>();

	public Dictionary<string, MissionData> missionDatas {
		get { return _missionDatas; }
	}
	public Dictionary<string, MissionData> achievementDatas {
		get { return _achievementDatas; }
	}

	public void Clear()
	{
		_missionDatas.Clear();
		_achievementDatas.Clear();
	}

	/// <summary>
	/// Adds or replaces each mission; a null entry removes it.
	/// </summary>
	public void UpdateMissionDatas(Dictionary<string, P_Mission> datas_p)
	{
		foreach (KeyValuePair<string, P_Mission> data in datas_p) {
			_missionDatas.Remove(data.Key);
			if (data.Value != null) {
				_missionDatas.Add(data.Key, new MissionData(data.Key, data.Value));
			}
		}
	}

	public void UpdateAchievementDatas(Dictionary<string, P_Achievement> datas_p)
	{
		foreach (KeyValuePair<string, P_Achievement> data in datas_p) {
			_achievementDatas.Remove(data.Key);
			if (data.Value != null) {
				_achievementDatas.Add(data.Key, new MissionData(data.Key, data.Value));
			}
		}
	}

	/// <summary>
	/// Missions and achievements whose reward can be claimed now; guild missions are the guild's.
	/// </summary>
	public int GetTotalMissionReceptibleCount()
	{
		int count = 0;
		foreach (MissionData data in _missionDatas.Values) {
			if (data.IsGuildMission() == false && data.isReceptible && data.isTimeOut == false) {
				++count;
			}
		}
		foreach (MissionData data in _achievementDatas.Values) {
			if (data.isReceptible && data.isTimeOut == false) {
				++count;
			}
		}
		return count;
	}
}
