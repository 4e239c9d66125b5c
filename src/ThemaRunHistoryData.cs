/*
 * Wraps one theme-run history record, parsing its comma-separated type:count reward string into a
 * list where repeated types are merged into one entry. The isReceptible flag follows whether that
 * list has entries, and FinishReward empties it and clears the flag, after which every
 * GetRewardData lookup returns 0.
 */
using System;
using System.Collections.Generic;

public class ThemaRunHistoryData
{
	#region FIELDS
	private string _themaRunId;
	private string _type;	
	private long _bestScore;
	private int _ranking;
	private string _rewards;
	private int _time;
	bool _isReceptible;
	private List<ThemaRunHistoryRewardData> _rewardList;
	#endregion

	#region CONSTRUCTORS
	public ThemaRunHistoryData(P_ThemeRunHistory data_p) {
		_themaRunId = data_p.themeRunId;
		_type = data_p.themeRunType;
		_bestScore = data_p.score;
		_ranking = data_p.rank;
		_time = (int)data_p.themeRunPastSec;

		_rewardList = new List<ThemaRunHistoryRewardData> ();
		// Example: "GOLD:100,EXP:5,GOLD:50" yields two entries, GOLD 150 and EXP 5.
		if (!string.IsNullOrEmpty(data_p.reward)) {
			string [] rewards = data_p.reward.Split(',');
			for (int i=0; i<rewards.Length; i++) {
				AddRewardData (rewards [i]);
			}
		}
		// 만약 리워드가 0개면 받을 수 없는 것이다.
		if (_rewardList.Count == 0) {
			_isReceptible = false;
		} else {
			_isReceptible = true;
		}
	}
	#endregion

	#region PROPERTIES
	public string themaRunId {
		get {
			return _themaRunId;
		}
	}

	public string type {
		get {
			return _type;
		}
	}

	public long bestScore {
		get {
			return _bestScore;
		}
	}

	public int ranking {
		get {
			return _ranking;
		}
	}

	public string rewards {
		get {
			return _rewards;
		}
	}

	public int time {
		get {
			return _time;
		}
	}

	public bool isReceptible {
		get {
			return _isReceptible;
		}
	}

	public List<ThemaRunHistoryRewardData> rewardList {
		get {
			return _rewardList;
		}
	}
	#endregion

	#region PUBLIC
	public string GetTitle() {
		return TextDataManager.instance.GetText(string.Format("TEXT_THEMA_RUN_TITLE_{0}", _type));
	}

	public string GetThemaIconSpriteName() {
		return UIUtil.GetThemaIconSpriteName(_type);
	}

	/// <summary>
	/// Pieces without exactly one colon, such as "GOLD" or "A:1:2", are skipped, so every stored
	/// entry has a non-null rewardType; an existing type gets its count added instead of a second
	/// entry.
	/// </summary>
	void AddRewardData(string reward) {
		string [] rd = reward.Split (':');
		if (rd.Length != 2) {
			return;
		}
		for (int i=0; i<_rewardList.Count; i++) {
			if (_rewardList [i].rewardType.Equals (rd [0])) {
				_rewardList [i].AddRewardCount (Util.ParseInt (rd [1]));
				return;
			}
		}
		_rewardList.Add(new ThemaRunHistoryRewardData(reward));
	}

	/// <summary>
	/// Returns the merged count for an exact type match, or 0 when the type is absent.
	/// </summary>
	public int GetRewardData(string type_p) {
		if (_rewardList != null) {
			for (int i = 0; i < _rewardList.Count; i++) {
				if(_rewardList[i].rewardType.Equals(type_p)) {
					return _rewardList[i].rewardCount;
				}
			}
		}
		return 0;
	}

	public void FinishReward() {
		_rewardList.Clear ();
		_isReceptible = false;
	}
	#endregion
}

public class ThemaRunHistoryRewardData
{
	#region FIELDS
	private string _rewardType;
	private int _rewardCount;
	#endregion

	#region CONSTRUCTORS
	/// <summary>
	/// On null, empty or malformed input the type stays null and the count stays 0.
	/// </summary>
	public ThemaRunHistoryRewardData(string reward_p) {
		if (string.IsNullOrEmpty(reward_p)) {
			return;
		}
		string [] data = reward_p.Split (':');
		if (data.Length == 2) {
			_rewardType = data [0];
			_rewardCount = Util.ParseInt (data [1]);
		}
	}
	#endregion

	#region PROPERTIES
	public string rewardType {
		get {
			return _rewardType;
		}
	}

	public int rewardCount {
		get {
			return _rewardCount;
		}
	}
	#endregion

	#region PUBLIC
	/// <summary>
	/// Adds to the running total; a negative value lowers it.
	/// </summary>
	public void AddRewardCount(int rewardCount_p) {
		_rewardCount += rewardCount_p;
	}
	#endregion
}
