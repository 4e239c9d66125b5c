/*
 * Builds a guild's view from the server's P_GuildInfoData. Scalar fields are copied, and the
 * members, missions and battle history become GuildMemberData, MissionData and GuildBattleData
 * lists. Each list is empty rather than null when its source is missing, so callers can count and
 * search without null checks. Lookups search the member list by user ID or by the master grade,
 * and the mission count filters the mission list. Static helpers turn an icon index or a stored
 * icon code into a sprite name. The lists are handed out as the live objects, so a caller that
 * changes one changes the guild.
 */
using System.Collections.Generic;

public class GuildData
{
	public const int MAX_GUILD_MEMBER_COUNT = 30;

	string _guildID;
	string _guildName;
	string _guildDesc;
	string _guildIcon;
	string _guildType;
	int _requireLevel;
	int _guildLevel;
	long _gxp;
	long _weeklyGXP;
	List<GuildMemberData> _memberDatas;
	List<MissionData> _missionDatas;
	List<GuildBattleData> _battleHistory;

	public GuildData(P_GuildInfoData data_p)
	{
		_guildID = data_p.guildId;
		_guildName = data_p.guildName;
		_guildDesc = data_p.guildDesc;
		_guildIcon = data_p.guildIcon;
		_guildType = data_p.guildType;
		// The server's requireRank is exposed as requireLevel.
		_requireLevel = data_p.requireRank;
		_guildLevel = data_p.guildLevel;
		_gxp = data_p.gxp;
		_weeklyGXP = data_p.weeklyGXP;

		_memberDatas = new List<GuildMemberData>();
		if (data_p.members != null) {
			// The dictionary key becomes the member's userID, and members are listed in the
			// dictionary's enumeration order.
			foreach (KeyValuePair<string, P_GuildMemberData> member in data_p.members) {
				_memberDatas.Add(new GuildMemberData(member.Key, member.Value));
			}
		}
		_missionDatas = new List<MissionData>();
		if (data_p.missions != null) {
			foreach (KeyValuePair<string, P_Mission> mission in data_p.missions) {
				_missionDatas.Add(new MissionData(mission.Key, mission.Value));
			}
		}
		_battleHistory = new List<GuildBattleData>();
		if (data_p.battleHistory != null) {
			foreach (P_GuildBattleInfoData battle in data_p.battleHistory) {
				_battleHistory.Add(new GuildBattleData(battle));
			}
		}
	}

	public string guildID {
		get { return _guildID; }
	}
	public string guildName {
		get { return _guildName; }
	}
	public string guildDesc {
		get { return _guildDesc; }
	}
	public string guildIcon {
		get { return _guildIcon; }
	}
	public string guildType {
		get { return _guildType; }
	}
	public int requireLevel {
		get { return _requireLevel; }
	}
	public int guildLevel {
		get { return _guildLevel; }
	}
	public long gxp {
		get { return _gxp; }
	}
	public long weeklyGXP {
		get { return _weeklyGXP; }
	}
	public List<MissionData> missionDatas {
		get { return _missionDatas; }
	}
	public List<GuildBattleData> battleHistory {
		get { return _battleHistory; }
	}

	/// <summary>
	/// Icon codes are two-digit numbers from 01; index_p counts from 0.
	/// </summary>
	public static string GetGuildIconString(int index_p)
	{
		// D2 pads to at least two digits: index 0 gives "01", 9 gives "10", and 99 gives "100".
		return string.Format("{0:D2}", index_p + 1);
	}

	public static string GetGuildIconSpriteName(string guildIcon_p)
	{
		// A null or empty icon code falls back to the first icon, giving "Icon_Guild_01".
		return string.Format("Icon_Guild_{0}", string.IsNullOrEmpty(guildIcon_p) ? GetGuildIconString(0) : guildIcon_p);
	}

	public string GetGuildJoinTypeText()
	{
		// The text key is built from the raw join type, so a null type gives a key ending in the
		// underscore.
		return TextDataManager.instance.GetText(string.Format("TEXT_GUILD_JOIN_TYPE_{0}", _guildType));
	}

	public List<GuildMemberData> GetGuildMemberDatas()
	{
		return _memberDatas;
	}

	public int GetGuildMemberCount()
	{
		return _memberDatas.Count;
	}

	public GuildMemberData GetGuildMemberData(string userID_p)
	{
		// Returns the first member with that ID, or null when none matches.
		return _memberDatas.Find(x => x.userID == userID_p);
	}

	public GuildMemberData GetGuildMasterData()
	{
		// Returns the first member holding the master grade, or null if no member has it.
		return _memberDatas.Find(x => x.grade == GuildMemberData.GRADE_MASTER);
	}

	public bool IsGuildMaster(string userID_p)
	{
		GuildMemberData data = GetGuildMemberData(userID_p);
		// An unknown user is never a master, because a failed lookup returns false.
		return data != null && data.grade == GuildMemberData.GRADE_MASTER;
	}

	public int GetReceptibleGuildMissionCount()
	{
		// Counts only missions that can be received and have not timed out.
		return _missionDatas.FindAll(x => x.isReceptible && x.isTimeOut == false).Count;
	}
}
