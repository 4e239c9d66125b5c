using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The signed-in player's data. SetInitData fills it from ToC_INIT; every reply's C_ maps are
/// merged in by UpdateData, and the Set* methods take each reply's own fields. Time limits are kept
/// as end times on the realtimeSinceStartup clock, as the data classes keep them.
/// </summary>
public class GameData
{
	// Outer keys of C_PriceDatas.
	public const string PRICE_GOLD_PRODUCT = "GOLD_PRODUCT";
	public const string PRICE_RUBY_PRODUCT = "RUBY_PRODUCT";
	public const string PRICE_SHOP_PRODUCT = "SHOP_PRODUCT";
	public const string PRICE_CARD_TRADE = "CARD_TRADE";
	public const string PRICE_COSTUME = "COSTUME";

	public static readonly GameData instance = new GameData();

	private bool _isTestPlay;

	private GameData() { }

	public bool IsTestPlay()
	{
		return _isTestPlay;
	}

	public void SetTestPlay(bool isTestPlay_p)
	{
		_isTestPlay = isTestPlay_p;
	}

	#region Player and currencies (C_PlayerDatas)
	public static string nickname;
	public static string myPhotoURL = GameUserData.INACTIVATED_PHOTOURL;
	public static int level;
	public static int exp;
	public static int gold;
	public static int ruby;
	public static int crystal;
	public static int shoe;
	public static int bestboxticket;
	public static int messageCount;

	// What the last reply that changed the player's data changed; isChangedCurrency tells whether it
	// changed any currency.
	public static bool isChangedCurrency;
	public static int changed_Exp;
	public static int changed_Gold;
	public static int changed_Ruby;
	public static int changed_Crystal;
	public static int changed_Shoes;
	#endregion

	#region Objects, play settings and prices
	public static List<CharacterData> characterDataList = new List<CharacterData>();
	public static List<RideData> rideDataList = new List<RideData>();
	public static List<PetData> petDataList = new List<PetData>();
	public static List<CapsuleData> capsuleDataList = new List<CapsuleData>();
	public static Dictionary<string, UnlockMissionData> unlockMissionDatas = new Dictionary<string, UnlockMissionData>();

	public static List<PlaySetting> playSettingList = new List<PlaySetting>();
	public static int curTeamIndex;

	public static Dictionary<string, Dictionary<string, PriceData>> priceDatas = new Dictionary<string, Dictionary<string, PriceData>>();
	public static List<OpenBoxResultData> openBoxResultDatas = new List<OpenBoxResultData>();
	public static bool isSuccessCheckRubyProduct;
	#endregion

	#region Events, notices, messages, tutorials, options
	public static Dictionary<string, EventData> eventDataDic = new Dictionary<string, EventData>();
	public static List<P_NoticeData> gameNotices = new List<P_NoticeData>();
	public static List<P_NoticeData> eventNotices = new List<P_NoticeData>();
	public static List<string> newEventNoticeList = new List<string>();
	public static List<P_BannerIcon> leftBannerIcons = new List<P_BannerIcon>();
	public static List<P_BannerIcon> bannerIcons = new List<P_BannerIcon>();
	public static List<P_Popup> popupList = new List<P_Popup>();
	public static List<MessageData> messageDataList = new List<MessageData>();
	public static List<string> sentMsgFriendList = new List<string>();
	public static int sendMsgLeftCount;
	public static int nextMsgLeftSec;
	public static List<string> completedTutorials = new List<string>();
	public static Dictionary<string, string> initOptions = new Dictionary<string, string>();
	#endregion

	#region Guild, league, special mode, theme run, story
	public static GuildData guildData;
	public static GuildData searchGuildData;
	public static List<GuildData> guildDataList = new List<GuildData>();
	public static GuildBattleData guildBattleData;
	public static List<GuildBattleData> guildBattleHistory = new List<GuildBattleData>();

	public static string userDetailType;
	public static GameUserData userDetailData;
	public static List<GameUserData> top100UserDatas = new List<GameUserData>();
	public static List<GameUserData> championshipLeagueUserDatas = new List<GameUserData>();
	public static List<GameUserData> championshipLastLeagueUserDatas = new List<GameUserData>();
	public static List<GameUserData> championshipFriendDatas = new List<GameUserData>();
	/// <summary>
	/// The players' presence from the Comm server by id, laid on the ranking lists each time they are rebuilt.
	/// </summary>
	public static Dictionary<string, UserStatus> userStatuses = new Dictionary<string, UserStatus>();
	public static List<GameUserData> championshipLastLeagueFriendDatas = new List<GameUserData>();
	public static int championshipLeague;
	public static int championshipLastLeague;
	public static long championshipLastLeagueScore;
	// How the last term ended for the player (PROMOTION, DEMOTION, KEEPING), kept until it is shown.
	public static string championshipTierResult;
	public static float myChampionshipBestScore;
	public static int championshipResetLeftsec;
	public static int myChampionshipLastLeagueRanking;
	public static int myChampionshipLastLeagueFriendRanking;

	public static ChampionshipPartyRoomData championshipPartyRoomData;
	public static Dictionary<string, ChampionshipPartyPlayerData> championshipPartyPlayerDatas = new Dictionary<string, ChampionshipPartyPlayerData>();
	public static List<BattleRewardData> battleRewardDatas = new List<BattleRewardData>();
	public static int championshipPartyBonusByRankBouns;
	public static string championshipPartyBonusByRankName = string.Empty;
	public static float championshipPartyBonusByRankGauge;

	public static int specialTicket;
	public static int specialModePlayCount;
	public static bool isShowSpecialPanelAnimation = true;
	public static List<P_BattleInfo> todayBattleList = new List<P_BattleInfo>();
	public static ThemaRunInfoData themaRunInfoData;
	public static List<ThemaRunLeagueUserData> themaRunLeagueUserDatas = new List<ThemaRunLeagueUserData>();
	public static List<ThemaRunHistoryData> themaRunHistoryDatas = new List<ThemaRunHistoryData>();

	public static List<StoryRegionData> storyRegionDatas = new List<StoryRegionData>();
	public static List<List<StoryRegionRewardData>> storyRegionRewardDatas = new List<List<StoryRegionRewardData>>();
	public static List<StoryBossData> storyBossDatas = new List<StoryBossData>();
	public static StoryData lastPlayedStoryData;
	public static StoryBossData lastPlayedStoryBossData;
	#endregion

	#region Filling
	/// <summary>
	/// Replaces everything with the player's data from INIT.
	/// </summary>
	public static void SetInitData(ToC_INIT data_p)
	{
		Clear();
		UpdateData(data_p);
		ResetChangedCurrency();

		SetPlaySettings(data_p.playSetting, data_p.selectPlaySetting);
		SetGuildData(data_p.guildInfo);
		guildBattleData = data_p.battleInfo != null ? new GuildBattleData(data_p.battleInfo) : null;
		themaRunInfoData = data_p.themeRunInfo != null ? new ThemaRunInfoData(data_p.themeRunInfo) : null;
		SetStoryBossDatas(data_p.bossStage);
		gameNotices = data_p.gameNotices ?? new List<P_NoticeData>();
		eventNotices = data_p.eventNotices ?? new List<P_NoticeData>();
		newEventNoticeList = eventNotices.ConvertAll(x => x.id);
		leftBannerIcons = data_p.leftBannerIcons ?? new List<P_BannerIcon>();
		bannerIcons = data_p.bannerIcons ?? new List<P_BannerIcon>();
		sentMsgFriendList = data_p.sentMsgFriendList ?? new List<string>();
		sendMsgLeftCount = data_p.sendMsgLeftCount;
		nextMsgLeftSec = (int)data_p.nextMsgLeftSec + (int)Time.realtimeSinceStartup;
		completedTutorials = data_p.completedTutorials ?? new List<string>();
		initOptions = data_p.initOptions ?? new Dictionary<string, string>();
		// What each place of a battle earns: BATTLE_REWARD_1 for the first and on.
		battleRewardDatas = new List<BattleRewardData>();
		for (int i = 1; GetInitOption("BATTLE_REWARD_" + i) != string.Empty; ++i)
		{
			battleRewardDatas.Add(new BattleRewardData(GetInitOption("BATTLE_REWARD_" + i)));
		}
	}

	/// <summary>
	/// Merges a reply's C_ maps; a map the reply did not carry leaves its data as it was.
	/// </summary>
	public static void UpdateData(ToC_PACKETBASE data_p)
	{
		// A reply that changed none of the player's data leaves what the reply before it changed, so
		// UIPopupLastLeague still counts up the reward of the login's term record after later replies.
		if (data_p.C_PlayerDatas != null || data_p.C_CharacterDatas != null || data_p.C_RideDatas != null || data_p.C_PetDatas != null
			|| data_p.C_CapsuleDatas != null || data_p.C_PriceDatas != null || data_p.C_ObjectUnlockMissionDatas != null
			|| data_p.C_MissionDatas != null || data_p.C_AchievementDatas != null || data_p.C_EventDatas != null) {
			ResetChangedCurrency();
		}
		if (data_p.C_PlayerDatas != null) {
			UpdatePlayerDatas(data_p.C_PlayerDatas);
		}
		if (data_p.C_CharacterDatas != null) {
			UpdateObjectDatas(characterDataList, data_p.C_CharacterDatas, (id, data) => new CharacterData(id, data));
		}
		if (data_p.C_RideDatas != null) {
			UpdateObjectDatas(rideDataList, data_p.C_RideDatas, (id, data) => new RideData(id, data));
		}
		if (data_p.C_PetDatas != null) {
			UpdateObjectDatas(petDataList, data_p.C_PetDatas, (id, data) => new PetData(id, data));
		}
		if (data_p.C_CapsuleDatas != null) {
			UpdateObjectDatas(capsuleDataList, data_p.C_CapsuleDatas, (id, data) => new CapsuleData(id, data));
		}
		if (data_p.C_PriceDatas != null) {
			foreach (KeyValuePair<string, Dictionary<string, P_Price>> prices in data_p.C_PriceDatas) {
				if (priceDatas.ContainsKey(prices.Key) == false) {
					priceDatas[prices.Key] = new Dictionary<string, PriceData>();
				}
				if (prices.Value != null) {
					foreach (KeyValuePair<string, P_Price> price in prices.Value) {
						priceDatas[prices.Key][price.Key] = new PriceData(price.Key, price.Value);
					}
				}
			}
		}
		if (data_p.C_ObjectUnlockMissionDatas != null) {
			foreach (KeyValuePair<string, string> mission in data_p.C_ObjectUnlockMissionDatas) {
				unlockMissionDatas[mission.Key] = new UnlockMissionData(mission.Key, mission.Value);
			}
		}
		if (data_p.C_MissionDatas != null) {
			MissionManager.instance.UpdateMissionDatas(data_p.C_MissionDatas);
		}
		if (data_p.C_AchievementDatas != null) {
			MissionManager.instance.UpdateAchievementDatas(data_p.C_AchievementDatas);
		}
		if (data_p.C_EventDatas != null) {
			foreach (KeyValuePair<string, P_Event> evt in data_p.C_EventDatas) {
				eventDataDic.Remove(evt.Key);
				if (evt.Value != null) {
					EventData eventData = CreateEventData(evt.Key, evt.Value);
					eventData.MakeTag();
					eventDataDic.Add(evt.Key, eventData);
				}
			}
		}
		if (data_p.C_PopupList != null) {
			popupList.AddRange(data_p.C_PopupList);
		}
	}

	static void Clear()
	{
		nickname = string.Empty;
		myPhotoURL = GameUserData.INACTIVATED_PHOTOURL;
		level = exp = gold = ruby = crystal = shoe = bestboxticket = messageCount = 0;
		characterDataList = new List<CharacterData>();
		rideDataList = new List<RideData>();
		petDataList = new List<PetData>();
		capsuleDataList = new List<CapsuleData>();
		unlockMissionDatas = new Dictionary<string, UnlockMissionData>();
		priceDatas = new Dictionary<string, Dictionary<string, PriceData>>();
		openBoxResultDatas = new List<OpenBoxResultData>();
		eventDataDic = new Dictionary<string, EventData>();
		popupList = new List<P_Popup>();
		messageDataList = new List<MessageData>();
		MissionManager.instance.Clear();
	}

	static void ResetChangedCurrency()
	{
		isChangedCurrency = false;
		changed_Exp = changed_Gold = changed_Ruby = changed_Crystal = changed_Shoes = 0;
	}

	static void UpdatePlayerDatas(Dictionary<string, string> datas_p)
	{
		changed_Exp = UpdateValue(datas_p, "EXP", ref exp);
		changed_Gold = UpdateValue(datas_p, "GOLD", ref gold);
		changed_Ruby = UpdateValue(datas_p, "RUBY", ref ruby);
		changed_Crystal = UpdateValue(datas_p, "CRYSTAL", ref crystal);
		changed_Shoes = UpdateValue(datas_p, "SHOE", ref shoe);
		isChangedCurrency = changed_Exp != 0 || changed_Gold != 0 || changed_Ruby != 0 || changed_Crystal != 0 || changed_Shoes != 0;
		UpdateValue(datas_p, "LEVEL", ref level);
		UpdateValue(datas_p, "BESTBOXTICKET", ref bestboxticket);
		UpdateValue(datas_p, "MSGCNT", ref messageCount);
		if (datas_p.ContainsKey("NICKNAME")) {
			nickname = datas_p["NICKNAME"];
		}
		if (datas_p.ContainsKey("PHOTO")) {
			myPhotoURL = datas_p["PHOTO"];
		}
	}

	/// <summary>
	/// Sets value_p from its key, if present, and returns the change.
	/// </summary>
	static int UpdateValue(Dictionary<string, string> datas_p, string key_p, ref int value_p)
	{
		if (datas_p.ContainsKey(key_p) == false) {
			return 0;
		}
		int before = value_p;
		value_p = Util.ParseInt(datas_p[key_p]);
		return value_p - before;
	}

	static void UpdateObjectDatas<TData, TPacket>(List<TData> list_p, Dictionary<string, TPacket> datas_p, Func<string, TPacket, TData> create_p)
		where TData : ObjectBaseData where TPacket : P_Object
	{
		foreach (KeyValuePair<string, TPacket> data in datas_p) {
			TData objectData = list_p.Find(x => x.id == data.Key);
			if (objectData != null) {
				objectData.SetData(data.Value);
			} else {
				list_p.Add(create_p(data.Key, data.Value));
			}
		}
		list_p.Sort((x, y) => string.CompareOrdinal(x.id, y.id));
	}

	static EventData CreateEventData(string eventId_p, P_Event event_p)
	{
		switch (eventId_p) {
			case EventData.EVT_ATTENDANCE: return new AttendanceEventData(eventId_p, event_p);
			case EventData.EVT_SEASONATTENDANCE: return new SeasonAttendanceEventData(eventId_p, event_p);
			case EventData.EVT_CHAMPIONPACKAGE: return new ChampionshipPackageEventData(eventId_p, event_p);
			case EventData.EVT_COSTUMEBOX:
			case EventData.EVT_SPECIALBOX: return new ConstumeBoxEventData(eventId_p, event_p);
			case EventData.EVT_COSTUMEPACKAGE: return new CostumePackageEventData(eventId_p, event_p);
			case EventData.EVT_RANKUPBONUS: return new RankUpBonusEventData(eventId_p, event_p);
			case EventData.EVT_IMAGEPACKAGE1:
			case EventData.EVT_IMAGEPACKAGE2:
			case EventData.EVT_IMAGEPACKAGE3: return new ImagePackageEventData(eventId_p, event_p);
		}
		return new EventData(eventId_p, event_p);
	}

	/// <summary>
	/// The team settings from INIT or a play-setting reply; the selected team is kept in range.
	/// </summary>
	public static void SetPlaySettings(List<P_PlaySetting> playSettings_p, int selectPlaySetting_p)
	{
		if (playSettings_p != null) {
			playSettingList = playSettings_p.ConvertAll(x => new PlaySetting(x));
		}
		curTeamIndex = Mathf.Clamp(selectPlaySetting_p, 0, Mathf.Max(0, playSettingList.Count - 1));
	}

	/// <summary>
	/// Each team's costume choices from a play-setting reply, onto the objects that wear them.
	/// </summary>
	public static void SetCostumeSettings(List<P_CostumeSetting> costumeSettings_p)
	{
		if (costumeSettings_p == null) {
			return;
		}
		for (int team = 0; team < costumeSettings_p.Count; ++team) {
			P_CostumeSetting setting = costumeSettings_p[team];
			List<string>[] codes = { setting.character, setting.ride, setting.pet, setting.capsule };
			foreach (List<string> list in codes) {
				if (list == null) {
					continue;
				}
				foreach (string code in list) {
					ObjectBaseData objectData = GetObjectData(code);
					if (objectData != null) {
						objectData.SetSelectedCostume(team, code);
					}
				}
			}
		}
	}

	/// <summary>
	/// The box and card results among reply_p ("...@id*count=total#NEW" entries).
	/// </summary>
	public static void SetOpenBoxResultDatas(List<string> results_p)
	{
		openBoxResultDatas.Clear();
		if (results_p != null) {
			foreach (string result in results_p) {
				if (result.Contains("@")) {
					openBoxResultDatas.Add(new OpenBoxResultData(result));
				}
			}
		}
	}

	public static void SetGuildData(P_GuildInfoData data_p)
	{
		guildData = data_p != null ? new GuildData(data_p) : null;
		guildBattleHistory = guildData != null ? guildData.battleHistory : new List<GuildBattleData>();
	}

	public static void SetGuildDataList(List<P_GuildInfoData> datas_p)
	{
		guildDataList = datas_p != null ? datas_p.ConvertAll(x => new GuildData(x)) : new List<GuildData>();
	}

	public static void SetMessageDatas(Dictionary<string, P_Message> datas_p)
	{
		messageDataList = new List<MessageData>();
		if (datas_p != null) {
			foreach (KeyValuePair<string, P_Message> message in datas_p) {
				messageDataList.Add(new MessageData(message.Key, message.Value));
			}
		}
		messageCount = messageDataList.Count;
	}

	/// <summary>
	/// The accepted messages (their ids joined by ',') leave the inbox.
	/// </summary>
	public static void RemoveMessages(string msgIdList_p)
	{
		List<string> ids = new List<string>((msgIdList_p ?? string.Empty).Split(','));
		messageDataList.RemoveAll(x => ids.Contains(x.id));
		messageCount = messageDataList.Count;
	}

	/// <summary>
	/// A message was sent to friendId_p: one fewer left today and none more to that friend.
	/// </summary>
	public static void SetSentMessage(string friendId_p)
	{
		if (sentMsgFriendList.Contains(friendId_p) == false) {
			sentMsgFriendList.Add(friendId_p);
		}
		sendMsgLeftCount = Mathf.Max(0, sendMsgLeftCount - 1);
	}

	public static void SetTermRecord(ToC_REFRESH_TERMRECORD data_p)
	{
		championshipLeague = (int)data_p.termGrade;
		championshipLastLeague = (int)data_p.lastTermGrade;
		championshipLastLeagueScore = data_p.lastTermScore;
		if (string.IsNullOrEmpty(data_p.tierResult) == false) {
			championshipTierResult = data_p.tierResult;
		}
		myChampionshipBestScore = data_p.termScore;
		championshipResetLeftsec = (int)data_p.resetLeftsec + (int)Time.realtimeSinceStartup;
		championshipLeagueUserDatas = ToRankingList(data_p.termLeagueDatas);
		championshipLastLeagueUserDatas = ToRankingList(data_p.lastTermLeagueDatas);
		championshipFriendDatas = ToRankingList(data_p.termFriendDatas);
		championshipLastLeagueFriendDatas = ToRankingList(data_p.lastTermFriendDatas);
		myChampionshipLastLeagueRanking = GetMyRanking(championshipLastLeagueUserDatas);
		myChampionshipLastLeagueFriendRanking = GetMyRanking(championshipLastLeagueFriendDatas);
	}

	public static void SetTop100(ToC_TOP_RANKING data_p)
	{
		top100UserDatas = ToRankingList(data_p.rankUserDatas);
		SetGuildDataList(data_p.guildList);
	}

	/// <summary>
	/// Users by score, highest first.
	/// </summary>
	static List<GameUserData> ToRankingList(Dictionary<string, P_LeagueData> datas_p)
	{
		List<GameUserData> list = new List<GameUserData>();
		if (datas_p != null) {
			foreach (KeyValuePair<string, P_LeagueData> data in datas_p) {
				GameUserData user = new GameUserData(data.Key, data.Value);
				UserStatus status;
				if (userStatuses.TryGetValue(data.Key, out status)) {
					user.RefreshStatus(status);
				}
				list.Add(user);
			}
		}
		list.Sort((x, y) => y.score.CompareTo(x.score));
		return list;
	}

	/// <summary>
	/// The signed-in player's place (from 1) in a list by score; 0 when absent.
	/// </summary>
	static int GetMyRanking(List<GameUserData> list_p)
	{
		return list_p.FindIndex(x => x.userID == WebServer.instance.userID) + 1;
	}

	public static void SetSpecialModeData(ToC_SPECIAL_MODE_DATAS data_p)
	{
		specialTicket = data_p.specialTicket;
		specialModePlayCount = data_p.specialModeOverPlayCount;
		todayBattleList = data_p.todayBattleList ?? new List<P_BattleInfo>();
		if (data_p.battleInfo != null) {
			guildBattleData = new GuildBattleData(data_p.battleInfo);
		}
		if (data_p.themeRunInfo != null) {
			themaRunInfoData = new ThemaRunInfoData(data_p.themeRunInfo);
		}
		SetThemaRunLeagueDatas(data_p.themeRunLeagueDatas);
	}

	/// <summary>
	/// The theme-run league by user id; the player's own place and score go to themaRunInfoData.
	/// </summary>
	public static void SetThemaRunLeagueDatas(Dictionary<string, P_TRLeagueData> datas_p)
	{
		if (datas_p == null) {
			return;
		}
		themaRunLeagueUserDatas = new List<ThemaRunLeagueUserData>();
		foreach (KeyValuePair<string, P_TRLeagueData> data in datas_p) {
			themaRunLeagueUserDatas.Add(new ThemaRunLeagueUserData(data.Key, data.Value.nickname, data.Value.picture, data.Value.trTermScore, data.Value.ext));
		}
		themaRunLeagueUserDatas.Sort((x, y) => y.trTermScore.CompareTo(x.trTermScore));
		int myIndex = themaRunLeagueUserDatas.FindIndex(x => x.userID == WebServer.instance.userID);
		if (themaRunInfoData != null && myIndex >= 0) {
			themaRunInfoData.SetData(myIndex + 1, themaRunLeagueUserDatas[myIndex].trTermScore);
		}
	}

	public static void SetThemaRunHistoryDatas(List<P_ThemeRunHistory> datas_p)
	{
		themaRunHistoryDatas = datas_p != null ? datas_p.ConvertAll(x => new ThemaRunHistoryData(x)) : new List<ThemaRunHistoryData>();
	}

	public static void SetStoryRegionDatas(List<List<P_StoryNormal>> stageInfo_p, List<List<P_StoryRegionReward>> regionReward_p)
	{
		if (stageInfo_p != null) {
			storyRegionDatas = new List<StoryRegionData>();
			for (int i = 0; i < stageInfo_p.Count; ++i) {
				storyRegionDatas.Add(new StoryRegionData(i, stageInfo_p[i]));
			}
		}
		if (regionReward_p != null) {
			storyRegionRewardDatas = regionReward_p.ConvertAll(x => x != null ? x.ConvertAll(y => new StoryRegionRewardData(y)) : new List<StoryRegionRewardData>());
		}
	}

	public static void SetStoryBossDatas(List<P_StoryBoss> datas_p)
	{
		if (datas_p != null) {
			storyBossDatas = datas_p.ConvertAll(x => new StoryBossData(x));
		}
	}
	#endregion

	#region Objects
	/// <summary>
	/// The object id of a costume code (C001_C2 -> C001); an object id stays as it is.
	/// </summary>
	public static string GetCode(string id_p)
	{
		return string.IsNullOrEmpty(id_p) ? string.Empty : id_p.Split('_')[0];
	}

	public static CharacterData GetCharacterData(string id_p)
	{
		return characterDataList.Find(x => x.id == GetCode(id_p));
	}

	public static RideData GetRideData(string id_p)
	{
		return rideDataList.Find(x => x.id == GetCode(id_p));
	}

	public static PetData GetPetData(string id_p)
	{
		return petDataList.Find(x => x.id == GetCode(id_p));
	}

	public static CapsuleData GetCapsuleData(string id_p)
	{
		return capsuleDataList.Find(x => x.id == GetCode(id_p));
	}

	/// <summary>
	/// The object of an object id or costume code, whatever its kind; null when unknown.
	/// </summary>
	public static ObjectBaseData GetObjectData(string id_p)
	{
		ObjectBaseData data = GetCharacterData(id_p);
		if (data == null) data = GetRideData(id_p);
		if (data == null) data = GetPetData(id_p);
		if (data == null) data = GetCapsuleData(id_p);
		return data;
	}

	public static CostumeData GetCostumeData(string id_p)
	{
		ObjectBaseData data = GetObjectData(id_p);
		return data != null ? data.GetSortedCostumeDatas().Find(x => x.id == id_p) : null;
	}

	/// <summary>
	/// Whether a locked object's unlock mission is done, so it can be unlocked now.
	/// </summary>
	public static bool IsPossibleUnlockObject()
	{
		foreach (UnlockMissionData mission in unlockMissionDatas.Values) {
			ObjectBaseData data = GetObjectData(mission.id);
			if (data != null && data.isOpen == false && mission.goal > 0 && mission.progress >= mission.goal) {
				return true;
			}
		}
		return false;
	}

	public static PlaySetting curPlaySetting {
		get { return curTeamIndex < playSettingList.Count ? playSettingList[curTeamIndex] : null; }
	}
	#endregion

	#region Prices
	/// <summary>
	/// The prices of one kind, ordered by id.
	/// </summary>
	public static List<PriceData> GetPriceDatas(string type_p)
	{
		List<PriceData> list = new List<PriceData>();
		if (priceDatas.ContainsKey(type_p)) {
			list.AddRange(priceDatas[type_p].Values);
		}
		list.Sort((x, y) => string.CompareOrdinal(x.id, y.id));
		return list;
	}

	public static PriceData GetPriceData(string type_p, string id_p)
	{
		PriceData data = null;
		if (priceDatas.ContainsKey(type_p)) {
			priceDatas[type_p].TryGetValue(id_p, out data);
		}
		return data;
	}

	public static List<PriceData> GetGoldPriceDatas()
	{
		return GetPriceDatas(PRICE_GOLD_PRODUCT);
	}

	public static List<PriceData> GetRubyPriceDatas()
	{
		return GetPriceDatas(PRICE_RUBY_PRODUCT);
	}

	/// <summary>
	/// Crystals for one card bought.
	/// </summary>
	public static PriceData GetCardPurchasePriceData()
	{
		return GetPriceData(PRICE_CARD_TRADE, "PURCHASE");
	}

	/// <summary>
	/// Crystals for one card sold.
	/// </summary>
	public static PriceData GetCardSellPriceData()
	{
		return GetPriceData(PRICE_CARD_TRADE, "SELL");
	}

	/// <summary>
	/// The player's amount of a currency named as prices name it; 0 for an unknown one.
	/// </summary>
	public static int GetCurrency(string type_p)
	{
		switch (type_p) {
			case "GOLD": return gold;
			case "RUBY": return ruby;
			case "CRYSTAL": return crystal;
			case "SHOE": return shoe;
			case "EXP": return exp;
			case "BESTBOXTICKET": return bestboxticket;
		}
		return 0;
	}

	/// <summary>
	/// Whether the player can pay price_p: a free price always, a sold-out one never, a cash price
	/// is left to the store. When not, a notice tells so unless isCheckOnly_p.
	/// </summary>
	public static bool IsEnoughPrice(PriceData price_p, bool isCheckOnly_p = false)
	{
		if (price_p.isFree || price_p.priceType == "CASH") {
			return true;
		}
		if (price_p.isSoldOut == false && GetCurrency(price_p.priceType) >= price_p.priceValue) {
			return true;
		}
		if (isCheckOnly_p == false) {
			WebServer.OpenSystemPopup(TextDataManager.instance.GetText(price_p.isSoldOut ? "SYSTEM_SOLD_OUT" : string.Format("SYSTEM_NOT_ENOUGH_{0}", price_p.priceType)));
		}
		return false;
	}

	/// <summary>
	/// A shop box is free now, or a best-box ticket is held.
	/// </summary>
	public static bool IsShowShopBadge()
	{
		return bestboxticket > 0 || GetPriceDatas(PRICE_SHOP_PRODUCT).Exists(x => x.isFree);
	}

	/// <summary>
	/// A ruby product carries a first-purchase bonus text.
	/// </summary>
	public static bool IsRubyEvent()
	{
		return GetRubyPriceDatas().Exists(x => string.IsNullOrEmpty(x.text) == false && x.text.Contains("%") == false);
	}

	/// <summary>
	/// A ruby product carries a bonus percentage.
	/// </summary>
	public static bool IsRubyBonusEvent()
	{
		return GetRubyPriceDatas().Exists(x => string.IsNullOrEmpty(x.text) == false && x.text.Contains("%"));
	}
	#endregion

	#region Events, messages, tutorials, options
	public static int GetAttendanceEventReceptibleCount()
	{
		EventData data;
		eventDataDic.TryGetValue(EventData.EVT_ATTENDANCE, out data);
		AttendanceEventData attendance = data as AttendanceEventData;
		return attendance != null ? Mathf.Max(0, attendance.dayIndex - attendance.recieveIndex) : 0;
	}

	public static int GetSeasonAttendanceEventReceptibleCount()
	{
		EventData data;
		eventDataDic.TryGetValue(EventData.EVT_SEASONATTENDANCE, out data);
		SeasonAttendanceEventData attendance = data as SeasonAttendanceEventData;
		return attendance != null ? Mathf.Max(0, attendance.dayIndex - attendance.recieveIndex) : 0;
	}

	public static int GetTotalEventReceptibleCount()
	{
		return GetAttendanceEventReceptibleCount() + GetSeasonAttendanceEventReceptibleCount();
	}

	/// <summary>
	/// A gift can go to a friend (not the player) not given one today, while sends are left and the wait is over.
	/// </summary>
	public static bool IsPossibleSendMessageFriend(string userID_p)
	{
		return userID_p != WebServer.instance.userID && sentMsgFriendList.Contains(userID_p) == false && sendMsgLeftCount > 0 && nextMsgLeftSec <= (int)Time.realtimeSinceStartup;
	}

	public static bool IsCompletedTutorial(string tutorialId_p)
	{
		return completedTutorials.Contains(tutorialId_p);
	}

	public static string GetInitOption(string key_p)
	{
		string value;
		return initOptions.TryGetValue(key_p, out value) && value != null ? value : string.Empty;
	}

	/// <summary>
	/// The guide page's address, an init option (GUIDEURL_SHOP_1 ...).
	/// </summary>
	public static string GetGuideUrl(string key_p)
	{
		return GetInitOption(key_p);
	}

	public static string prizeWinnerURL {
		get { return GetInitOption("PRIZE_URL"); }
	}

	public static bool isShowCouponButton {
		get { return GetInitOption("COUPON") == "Y"; }
	}

	public static int maximumSpecialTicket {
		get { return Util.ParseInt(GetInitOption("MAX_SPECIAL_TICKET")); }
	}

	/// <summary>
	/// The player has reached the rank that ends the beginner stage (init option BEGINNER_LEVEL).
	/// </summary>
	public static bool isClearBeginnerCondition {
		get { return level >= Util.ParseInt(GetInitOption("BEGINNER_LEVEL")); }
	}
	#endregion

	#region League and championship party
	/// <summary>
	/// This term's friends by score, highest first; a new list each call.
	/// </summary>
	public static List<GameUserData> GetChampionshipFriendRankingList()
	{
		return new List<GameUserData>(championshipFriendDatas);
	}

	public static void SetUserStatus(string userID_p, UserStatus status_p)
	{
		userStatuses[userID_p] = status_p;
		foreach (GameUserData user in championshipFriendDatas) {
			if (user.userID == userID_p) {
				user.RefreshStatus(status_p);
			}
		}
	}

	public static GameUserData GetChampionshipUserData(string userID_p)
	{
		GameUserData data = championshipFriendDatas.Find(x => x.userID == userID_p);
		return data ?? championshipLeagueUserDatas.Find(x => x.userID == userID_p);
	}

	public static int GetChampionshipLastLeagueFriendCount()
	{
		return championshipLastLeagueFriendDatas.Count;
	}

	/// <summary>
	/// The party bonus rank of a room: its score is the number of different objects, the sum of
	/// the players' levels and the guild bonus. Sets the rank's bonus, name and the gauge towards
	/// the next rank (1 at the top).
	/// </summary>
	public static void ParseChampionshipPartyBonusRank(int objectCount_p, int levelSum_p, int guildBonus_p)
	{
		List<ChampionshipPartyBonusRank> ranks = ResourceManager.instance.GetChampionshipPartyBonusRanks();
		int score = objectCount_p + levelSum_p + guildBonus_p;
		championshipPartyBonusByRankBouns = 0;
		championshipPartyBonusByRankName = string.Empty;
		championshipPartyBonusByRankGauge = 0f;
		for (int i = ranks.Count - 1; i >= 0; --i) {
			if (score >= ranks[i].score) {
				championshipPartyBonusByRankBouns = ranks[i].bonus;
				championshipPartyBonusByRankName = TextDataManager.instance.GetText(ranks[i].name);
				championshipPartyBonusByRankGauge = i + 1 < ranks.Count ? (float)(score - ranks[i].score) / (ranks[i + 1].score - ranks[i].score) : 1f;
				break;
			}
		}
	}

	public static StoryRegionRewardData GetStoryRegionRewardData(int regionIndex_p, int index_p)
	{
		if (regionIndex_p < 0 || regionIndex_p >= storyRegionRewardDatas.Count) {
			return null;
		}
		List<StoryRegionRewardData> rewards = storyRegionRewardDatas[regionIndex_p];
		return index_p >= 0 && index_p < rewards.Count ? rewards[index_p] : null;
	}

	public static StoryBossData GetStoryBossData(int index_p)
	{
		return index_p >= 0 && index_p < storyBossDatas.Count ? storyBossDatas[index_p] : null;
	}
	#endregion
}
