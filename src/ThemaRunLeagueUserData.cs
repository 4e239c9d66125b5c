/*
 * Stores one user's entry in a theme-run league ranking, taking the guild name from the optional
 * ext map.
 */
using System.Collections.Generic;

public class ThemaRunLeagueUserData
{
	#region FIELDS
	private string _userID;
	private string _nickName;
	private string _picture;
	private long _trTermScore;
	private string _guildName;
	#endregion


	#region CONSTRUCTORS
	public ThemaRunLeagueUserData(string userID_p, string nickName_p, string picture_p, long trTermScore_p, Dictionary<string, string> ext_p){
		_userID = userID_p;
		_nickName = nickName_p;
		_picture = picture_p;
		_trTermScore = trTermScore_p;
		// Without a map or a GDNAME key the guild name is string.Empty rather than null.
		if (ext_p != null && ext_p.Count > 0 && ext_p.ContainsKey ("GDNAME")){
			_guildName = ext_p["GDNAME"];
		} else {
			_guildName = string.Empty;
		}
	}
	#endregion


	#region PROPERTIES
	public string userID {
		get {
			return _userID;
		}
	}

	public string nickname {
		get {
			return _nickName;
		}
	}

	public string picture {
		get {
			return _picture;
		}
	}

	public long trTermScore {
		get {
			return _trTermScore;
		}
	}

	public string guildName {
		get {
			return _guildName;
		}
	}
	#endregion
}
