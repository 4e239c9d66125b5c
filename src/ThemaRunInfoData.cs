/*
 * Holds the current state of one theme run from the server, turns its remaining seconds into a
 * local deadline, maps the theme type to a numeric code and builds text keys from it. Ranking and
 * best score start at 0 until SetData fills them.
 */
using System.Collections.Generic;
using UnityEngine;

public class ThemaRunInfoData
{
	#region FIELDS
	private string _id;
	private string _type;	
	private long _bestScore;
	private int _ranking;
	private string _state;
	private int _leftSec;
	#endregion


	#region CONSTRUCTORS
	public ThemaRunInfoData(P_ThemeRunInfoData themaData_p) {
		_id = themaData_p.themeRunId;
		_type = themaData_p.themeRunType;
		_bestScore = 0;
		_ranking = 0;
		_state = themaData_p.themeRunState;
		// leftSec is a deadline on the realtimeSinceStartup clock with 2 seconds added, truncated
		// to whole seconds: 100 seconds left at 50.7 s gives 100 + 50 + 2 = 152.
		_leftSec = (int)themaData_p.themeRunLeftSec + (int)Time.realtimeSinceStartup + 2;
	}
	#endregion


	#region PROPERTIES
	public string id {
		get {
			return _id;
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

	public string state {
		get {
			return _state;
		}
	}

	public int leftSec {
		get {
			return _leftSec;
		}
	}
	#endregion

	#region PUBLIC
	static Dictionary<string, int> yn;


	public int GetThemaCode() {
		switch(_type) {
			case "FOREST": return 1;
			case "GHOST": return 2;
			case "SKY": return 3;
			case "TOY": return 4;
			case "GLACIER": return 5;
			case "SEA": return 6;
			case "DESERT": return 7;
		};
		// Unknown or null types fall back to 1, the same code as FOREST.
		return 1;
	}
		
	public string GetTitle() {
		return TextDataManager.instance.GetText(string.Format("TEXT_THEMA_RUN_TITLE_{0}", _type));
	}

	public string GetDesc() {
		return TextDataManager.instance.GetText(string.Format("TEXT_THEMA_RUN_DESC_{0}", _type));
	}

	public string GetThemaIconSpriteName() {
		return UIUtil.GetThemaIconSpriteName(_type);
	}

	public void SetData(int ranking_p, long bestScore_p) {
		_ranking = ranking_p;
		_bestScore = bestScore_p;
	}
	#endregion
}
