using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using JsonFx.Json;
using UnityEngine;

/// <summary>
/// The web API client. Each Send* builds its ToS_ packet and queues it; the requests go one at a
/// time as an HTTP POST whose body is the packet's JSON (ToS_PACKETBASE gives cmd, userId and
/// accessToken), with Content-Type application/json. SendAuth posts to the address in the
/// GAME_SERVER setting + "/auth" and its reply (ToC_AUTH) gives the game URL that every other
/// request is posted to. A reply is the ToC_ packet's JSON with HTTP 200, or {"errorPopup":
/// {"title", "text", ...}} (ToC_ERROR, with any HTTP status) when the server refuses. INIT replaces GameData, any other
/// reply's C_ maps are merged into it; then the reply's own fields are taken and the callback runs,
/// on the main thread. A refusal, or a failed request with the ErrorMsg text, goes to the request's
/// error callback or, without one, shows its text.
/// </summary>
public class WebServer : MonoBehaviour
{
	public delegate void OnCompleteRequest();
	public delegate void OnErrorRequest(P_Popup popup_p);

	private static WebServer _instance;

	public static WebServer instance
	{
		get
		{
			if (_instance == null)
			{
				GameObject go = new GameObject("WebServer");
				DontDestroyOnLoad(go);
				_instance = go.AddComponent<WebServer>();
			}
			return _instance;
		}
	}

	public string userID;
	public string accessToken;
	public ToC_AUTH authData;
	public ToC_FIND_LOBBY_SERVER lobbyServerData;

	private Queue<ReqestObject> requests = new Queue<ReqestObject>();
	private bool isRequesting;

	/// <summary>
	/// The one place the web layer and the data show a system popup text.
	/// </summary>
	public static void OpenSystemPopup(string text_p)
	{
		UISystemPopup.instance.Open(text_p);
	}

	public string GetClientVersion()
	{
		return Application.version;
	}

	public string GetQnA_URL()
	{
		return authData != null ? authData.supportUrl : string.Empty;
	}

	#region Requests
	public void SendAuth(string userID_p, DeviceInfo deviceInfo_p, OnCompleteRequest onComplete_p, OnErrorRequest onError_p = null)
	{
		userID = userID_p;
		string server = Environment.GetEnvironmentVariable("GAME_SERVER") ?? string.Empty;
		Send<ToC_AUTH>(server.TrimEnd('/') + "/auth", new ToS_AUTH { clientVersion = GetClientVersion(), deviceInfo = deviceInfo_p }, r => {
			authData = r;
			accessToken = r.accessToken;
		}, onComplete_p, onError_p);
	}

	public void SendInit(OnCompleteRequest onComplete_p, OnErrorRequest onError_p = null)
	{
		Send<ToC_INIT>(GetGameUrl(), new ToS_INIT(), null, onComplete_p, onError_p);
	}

	public void SendChangePlaySetting(List<P_PlaySetting> playSettings_p, int selectPlaySetting_p, List<List<string>> charCostumes_p, List<List<string>> rideCostumes_p, List<List<string>> petCostumes_p, List<List<string>> capsuleCostumes_p, OnCompleteRequest onComplete_p)
	{
		ToS_CHANGE_PLAY_SETTING packet = new ToS_CHANGE_PLAY_SETTING { playSetting = playSettings_p, selectPlaySetting = selectPlaySetting_p, costumeSetting = new List<P_CostumeSetting>() };
		for (int i = 0; i < charCostumes_p.Count; ++i)
		{
			packet.costumeSetting.Add(new P_CostumeSetting { character = charCostumes_p[i], ride = rideCostumes_p[i], pet = petCostumes_p[i], capsule = capsuleCostumes_p[i] });
		}
		Send<ToC_CHANGE_PLAY_SETTING>(packet, r => {
			GameData.SetPlaySettings(r.playSetting, r.selectPlaySetting);
			GameData.SetCostumeSettings(r.costumeSetting);
		}, onComplete_p);
	}

	public void SendTutorialClear(string tutorialStep_p, OnCompleteRequest onComplete_p)
	{
		Send<ToC_TUTORIAL_COMPLETE>(new ToS_TUTORIAL_COMPLETE { tutorialStep = tutorialStep_p }, r => {
			if (r.completedTutorials != null)
			{
				GameData.completedTutorials = r.completedTutorials;
			}
		}, onComplete_p);
	}

	public void SendChampInviteFriend(string roomNumber_p, List<string> inviteList_p, OnCompleteRequest onComplete_p)
	{
		Send<ToC_PACKETBASE>(new ToS_CHAMP_INVITE_FRIEND { roomNumber = roomNumber_p, inviteList = inviteList_p }, null, onComplete_p);
	}

	public void SendChampInviteGuildMember(string roomNumber_p, OnCompleteRequest onComplete_p)
	{
		Send<ToC_PACKETBASE>(new ToS_CHAMP_INVITE_GUILD_MEMBER { roomNumber = roomNumber_p }, null, onComplete_p);
	}

	public void SendRequestUserDetail(string infoType_p, string userID_p, OnCompleteRequest onComplete_p)
	{
		Send<ToC_USERINFO_DETAIL>(new ToS_USERINFO_DETAIL { infoType = infoType_p, reqUserId = userID_p }, r => {
			GameData.userDetailType = r.infoType;
			GameData.userDetailData = r.userInfo != null ? new GameUserData(r.reqUserId, r.userInfo) : null;
		}, onComplete_p);
	}

	public void SendGameMessage(string friendId_p, string msgType_p, OnCompleteRequest onComplete_p)
	{
		Send<ToC_SEND_MESSAGE>(new ToS_SEND_MESSAGE { friendId = friendId_p, msgType = msgType_p }, r => GameData.SetSentMessage(friendId_p), onComplete_p);
	}

	public void SendRequestMessageList(OnCompleteRequest onComplete_p)
	{
		Send<ToC_MESSAGE_LIST>(new ToS_MESSAGE_LIST(), r => GameData.SetMessageDatas(r.messages), onComplete_p);
	}

	/// <summary>
	/// The messages' rewards; the messages leave the inbox.
	/// </summary>
	public void SendAcceptMessage(List<string> msgIdList_p, OnCompleteRequest onComplete_p)
	{
		Send<ToC_ACCEPT_MESSAGE>(new ToS_ACCEPT_MESSAGE { msgIdList = msgIdList_p }, r => GameData.RemoveMessages(r.deletedMsgIdList), onComplete_p);
	}

	public void SendRequestGuildInfoDetail(string guildId_p, OnCompleteRequest onComplete_p)
	{
		Send<ToC_GUILD_INFO_DETAIL>(new ToS_GUILD_INFO_DETAIL { guildId = guildId_p, infoType = "info" }, r => {
			GameData.searchGuildData = r.guildInfo != null ? new GuildData(r.guildInfo) : null;
		}, onComplete_p);
	}

	public void SendReceiveGuildMissionReward(string missionId_p, OnCompleteRequest onComplete_p)
	{
		Send<ToC_RECEIVE_GUILD_MISSION_REWARD>(new ToS_RECEIVE_GUILD_MISSION_REWARD { missionId = missionId_p }, r => GameData.SetGuildData(r.guildInfo), onComplete_p);
	}

	public void SendRequestQuitGuild(OnCompleteRequest onComplete_p)
	{
		Send<ToC_QUIT_GUILD>(new ToS_QUIT_GUILD(), r => GameData.SetGuildData(null), onComplete_p);
	}

	public void SendChangeGuildInfo(string guildId_p, string guildDesc_p, string guildType_p, int requireRank_p, OnCompleteRequest onComplete_p)
	{
		Send<ToC_CHANGE_GUILD_INFO>(new ToS_CHANGE_GUILD_INFO { guildId = guildId_p, guildDesc = guildDesc_p, guildType = guildType_p, requireRank = requireRank_p },
			r => GameData.SetGuildData(r.guildInfo), onComplete_p);
	}

	public void SendRequestWeeklyGuildDatas(string searchQuery_p, OnCompleteRequest onComplete_p)
	{
		Send<ToC_WEEKLY_GUILD_DATAS>(new ToS_WEEKLY_GUILD_DATAS { searchQuery = searchQuery_p }, r => GameData.SetGuildDataList(r.guildList), onComplete_p);
	}

	public void SendPurchaseProduct(string productType_p, string productId_p, string price_p, OnCompleteRequest onComplete_p)
	{
		Send<ToC_PURCHASE_PRODUCT>(new ToS_PURCHASE_PRODUCT { productType = productType_p, productId = productId_p, price = price_p }, r => GameData.SetOpenBoxResultDatas(r.resultDatas), onComplete_p);
	}

	public void SendPurchaseCard(string objectId_p, string price_p, int purchaseCount_p, OnCompleteRequest onComplete_p)
	{
		Send<ToC_PURCHASE_CARD>(new ToS_PURCHASE_CARD { objectId = objectId_p, price = price_p, purchaseCount = purchaseCount_p }, null, onComplete_p);
	}

	public void SendSellCard(string objectId_p, int saleCount_p, OnCompleteRequest onComplete_p)
	{
		Send<ToC_SALE_CARD>(new ToS_SALE_CARD { objectId = objectId_p, saleCount = saleCount_p }, null, onComplete_p);
	}

	public void SendUnlockObject(string objectId_p, OnCompleteRequest onComplete_p)
	{
		Send<ToC_UNLOCK_OBJECT>(new ToS_UNLOCK_OBJECT { objectId = objectId_p }, null, onComplete_p);
	}

	/// <summary>
	/// price_p: the level up's price as shown (TYPE:value); the server refuses another.
	/// </summary>
	public void SendObjectLevelUp(string objectId_p, string price_p, OnCompleteRequest onComplete_p)
	{
		Send<ToC_OBJECT_LEVEL_UP>(new ToS_OBJECT_LEVEL_UP { objectId = objectId_p, price = price_p }, null, onComplete_p);
	}

	/// <summary>
	/// The awakening's rewards become the open-box results.
	/// </summary>
	public void SendObjectAwaken(string objectId_p, OnCompleteRequest onComplete_p)
	{
		Send<ToC_OBJECT_AWAKEN>(new ToS_OBJECT_AWAKEN { objectId = objectId_p }, r => GameData.SetOpenBoxResultDatas(r.reward), onComplete_p);
	}

	public void SendOpenCostume(string costumeId_p, string price_p, OnCompleteRequest onComplete_p)
	{
		Send<ToC_OPEN_COSTUME>(new ToS_OPEN_COSTUME { costumeId = costumeId_p, price = price_p }, null, onComplete_p);
	}

	/// <summary>
	/// isCurrencyReward_p: the event gives currency, so GameData.openBoxResultDatas keeps the last
	/// box's cards; otherwise the reply's rewards become the open-box results.
	/// </summary>
	public void SendEvent(ToS_EVENT event_p, OnCompleteRequest onComplete_p, bool isCurrencyReward_p = false)
	{
		Send<ToC_EVENT>(event_p, r => {
			if (isCurrencyReward_p == false)
			{
				GameData.SetOpenBoxResultDatas(r.reward);
			}
		}, onComplete_p);
	}

	public void SendCheckRubyProduct(string productId_p, OnCompleteRequest onComplete_p)
	{
		GameData.isSuccessCheckRubyProduct = false;
		Send<ToC_CHECK_RUBYPRODUCT>(new ToS_CHECK_RUBYPRODUCT { productId = productId_p }, r => {
			GameData.isSuccessCheckRubyProduct = r.productId == productId_p;
		}, onComplete_p);
	}

	/// <summary>
	/// A purchase the store was paid for: the server checks it and grants the product.
	/// </summary>
	public void SendPayment(string productId_p, string orderId_p, string purchaseToken_p, OnCompleteRequest onComplete_p, OnErrorRequest onError_p)
	{
		Send<ToC_PAYMENT>(GetGameUrl(), new ToS_PAYMENT { productId = productId_p, orderId = orderId_p, purchaseToken = purchaseToken_p }, null, onComplete_p, onError_p);
	}

	public void SendRefreshMissionData(OnCompleteRequest onComplete_p)
	{
		Send<ToC_REFRESH_MISSION_DATA>(new ToS_REFRESH_MISSION_DATA(), null, onComplete_p);
	}

	public void SendReceiveMissionReward(string missionId_p, OnCompleteRequest onComplete_p)
	{
		Send<ToC_RECEIVE_MISSION_REWARD>(new ToS_RECEIVE_MISSION_REWARD { missionId = missionId_p }, null, onComplete_p);
	}

	public void SendReceiveAchievementReward(string achievementId_p, OnCompleteRequest onComplete_p)
	{
		Send<ToC_RECEIVE_ACHIEVEMENT_REWARD>(new ToS_RECEIVE_ACHIEVEMENT_REWARD { achievementId = achievementId_p }, null, onComplete_p);
	}

	public void SendCouponReward(string couponCode_p, OnCompleteRequest onComplete_p)
	{
		Send<ToC_COUPON_REWARD>(new ToS_COUPON_REWARD { couponCode = couponCode_p }, null, onComplete_p);
	}

	/// <summary>
	/// The server resets the player's account.
	/// </summary>
	public void SendDeleteAccount(OnCompleteRequest onComplete_p)
	{
		Send<ToC_DELETE_ACCOUNT>(new ToS_DELETE_ACCOUNT(), null, onComplete_p);
	}

	public void SendRequestTop100(OnCompleteRequest onComplete_p)
	{
		Send<ToC_TOP_RANKING>(new ToS_TOP_RANKING(), GameData.SetTop100, onComplete_p);
	}

	public void SendRefreshTermRecord(OnCompleteRequest onComplete_p)
	{
		Send<ToC_REFRESH_TERMRECORD>(new ToS_REFRESH_TERMRECORD(), GameData.SetTermRecord, onComplete_p);
	}

	/// <summary>
	/// allowPush_p: "Y" or "N".
	/// </summary>
	public void SendRequestChangeOption(string allowPush_p, OnCompleteRequest onComplete_p)
	{
		ToS_CHANGE_OPTION packet = new ToS_CHANGE_OPTION { options = new Dictionary<string, string>() };
		packet.options["PUSH"] = allowPush_p;
		Send<ToC_CHANGE_OPTION>(packet, null, onComplete_p);
	}

	/// <summary>
	/// photoURL_p: the photo to share, or "N" to stop sharing it.
	/// </summary>
	public void SendRequestChangeKaKaoPhoto(string photoURL_p, OnCompleteRequest onComplete_p)
	{
		Send<ToC_CHANGE_PROFILE>(new ToS_CHANGE_PROFILE { userpic = photoURL_p }, r => GameData.myPhotoURL = r.userpic, onComplete_p);
	}

	public void SendFindLobbyServer(string battleType_p, string roomNumber_p, OnCompleteRequest onComplete_p)
	{
		Send<ToC_FIND_LOBBY_SERVER>(new ToS_FIND_LOBBY_SERVER { battleType = battleType_p, roomNumber = roomNumber_p }, r => {
			lobbyServerData = r;
			if (SocketManager.instance != null) {
				SocketManager.instance.lobbySvrAddr = r.lobbySvrAddr;
				SocketManager.instance.lobbySvrKey = r.lobbySvrKey;
				SocketManager.instance.battleType = r.battleType;
				// The match that the room starts is played on the Game server the init options name.
				SocketManager.instance.gameSvrAddr = GameData.GetInitOption("GAME_SVR_ADDR");
				SocketManager.instance.gameSvrKey = GameData.GetInitOption("GAME_SVR_KEY");
			}
		}, onComplete_p);
	}

	public void SendPlayGame(P_PlaySetting playSetting_p, int selectPlaySetting_p, string mode_p, int sq_p, OnCompleteRequest onComplete_p)
	{
		Send<ToC_PLAY_GAME>(new ToS_PLAY_GAME { playerSetting = playSetting_p, selectPlaySetting = selectPlaySetting_p, mode = mode_p, sq = sq_p }, r => GameData.SetPlaySettings(null, r.selectPlaySetting), onComplete_p);
	}

	/// <summary>
	/// The end of a run started with SendPlayGame (the same mode_p and sq_p): playResult_p is what
	/// the run earned.
	/// </summary>
	public void SendFinishGame(string mode_p, int sq_p, Dictionary<string, string> playResult_p, OnCompleteRequest onComplete_p)
	{
		Send<ToC_FINISH_GAME>(new ToS_FINISH_GAME { mode = mode_p, sq = sq_p, playResult = playResult_p }, null, onComplete_p);
	}

	public void SendPlayStory(string stageId_p, P_PlaySetting playSetting_p, int useShoe_p, OnCompleteRequest onComplete_p, OnErrorRequest onError_p)
	{
		Send<ToC_PLAY_STORY>(GetGameUrl(), new ToS_PLAY_STORY { stageId = stageId_p, playerSetting = playSetting_p, useShoe = useShoe_p }, r => GameData.SetStoryBossDatas(r.bossStage), onComplete_p, onError_p);
	}

	/// <summary>
	/// The end of a story stage started with SendPlayStory: playResult_p is what the run earned
	/// (on a boss stage BOSS_DAMAGE, the damage done to the boss). The story's records come back
	/// with the stage's grade, so the next stage opens.
	/// </summary>
	public void SendFinishStory(string stageId_p, Dictionary<string, string> playResult_p, OnCompleteRequest onComplete_p)
	{
		Send<ToC_FINISH_STORY>(new ToS_FINISH_STORY { stageId = stageId_p, playResult = playResult_p }, r => {
			GameData.SetStoryRegionDatas(r.stageInfo, r.regionReward);
			GameData.SetStoryBossDatas(r.bossStage);
		}, onComplete_p);
	}

	public void SendStoryRegionDatas(OnCompleteRequest onComplete_p)
	{
		Send<ToC_STORY_REGION_DATAS>(new ToS_STORY_REGION_DATAS(), r => {
			GameData.SetStoryRegionDatas(r.stageInfo, r.regionReward);
			GameData.SetStoryBossDatas(r.bossStage);
		}, onComplete_p);
	}

	public void SendReceiveRegionReward(int regionIndex_p, string region_p, string rank_p, OnCompleteRequest onComplete_p)
	{
		Send<ToC_RECEIVE_REGION_REWARD>(new ToS_RECEIVE_REGION_REWARD { region = region_p, rank = rank_p }, r => GameData.storyRegionRewardDatas[regionIndex_p] = r.regionReward.ConvertAll(x => new StoryRegionRewardData(x)), onComplete_p);
	}

	public void SendSpecialModeDatas(OnCompleteRequest onComplete_p)
	{
		Send<ToC_SPECIAL_MODE_DATAS>(new ToS_SPECIAL_MODE_DATAS(), GameData.SetSpecialModeData, onComplete_p);
	}

	public void SendThemeRunHistory(OnCompleteRequest onComplete_p)
	{
		Send<ToC_THEME_RUN_HISTORY>(new ToS_THEME_RUN_HISTORY(), r => GameData.SetThemaRunHistoryDatas(r.themeRunHistory), onComplete_p);
	}

	public void SendReceiveThemeRunReward(string themeRunId_p, OnCompleteRequest onComplete_p)
	{
		Send<ToC_RECEIVE_THEME_RUN_REWARD>(new ToS_RECEIVE_THEME_RUN_REWARD { themeRunId = themeRunId_p }, null, onComplete_p);
	}
	#endregion

	#region Queue
	private string GetGameUrl()
	{
		return authData != null ? authData.gameUrl : string.Empty;
	}

	private void Send<T>(ToS_PACKETBASE packet_p, Action<T> onReply_p, OnCompleteRequest onComplete_p) where T : class
	{
		Send(GetGameUrl(), packet_p, onReply_p, onComplete_p, null);
	}

	private void Send<T>(string url_p, ToS_PACKETBASE packet_p, Action<T> onReply_p, OnCompleteRequest onComplete_p, OnErrorRequest onError_p = null) where T : class
	{
		packet_p.cmd = packet_p.GetType().Name.Substring("ToS_".Length);
		packet_p.userId = userID;
		packet_p.accessToken = accessToken;

		ReqestObject request = new ReqestObject();
		request.url = url_p;
		request.cmd = packet_p.cmd;
		request.data = packet_p;
		request.reqComplete = (errCode_p, result_p) => {
			ToC_ERROR error = null;
			T reply = null;
			try
			{
				error = JsonReader.Deserialize<ToC_ERROR>(result_p);
				reply = JsonReader.Deserialize<T>(result_p);
			}
			catch (Exception e)
			{
				Debug.LogWarning(e.Message);
			}
			if (error != null && error.errorPopup != null)
			{
				if (onError_p != null) onError_p(error.errorPopup);
				else OpenSystemPopup(error.errorPopup.text);
				return;
			}
			if (errCode_p != ErrCode.DEFAULT || reply == null)
			{
				P_Popup failure = new P_Popup { text = ErrorMsg.GetErrStr(errCode_p != ErrCode.DEFAULT ? errCode_p : ErrCode.DATA_FORMAT_ERROR) };
				if (onError_p != null) onError_p(failure);
				else OpenSystemPopup(failure.text);
				return;
			}
			if (reply is ToC_INIT) GameData.SetInitData(reply as ToC_INIT);
			else if (reply is ToC_PACKETBASE) GameData.UpdateData(reply as ToC_PACKETBASE);
			if (onReply_p != null) onReply_p(reply);
			if (onComplete_p != null) onComplete_p();
		};

		requests.Enqueue(request);
		if (isRequesting == false)
		{
			StartCoroutine(RequestProcess());
		}
	}

	private IEnumerator RequestProcess()
	{
		isRequesting = true;
		while (requests.Count > 0)
		{
			ReqestObject request = requests.Peek();
			Dictionary<string, string> headers = new Dictionary<string, string>();
			headers["Content-Type"] = "application/json";
			WWW www = new WWW(request.url, Encoding.UTF8.GetBytes(JsonWriter.Serialize(request.data)), headers);
			yield return www;

			requests.Dequeue();
			int errCode = ErrCode.DEFAULT;
			if (string.IsNullOrEmpty(www.error) == false)
			{
				Debug.LogWarning(string.Format("{0} {1}: {2}", request.cmd, request.url, www.error));
				errCode = www.error.Contains("timeout") ? ErrCode.REQUEST_TIMEOUT : char.IsDigit(www.error[0]) ? ErrCode.WEBSERVER_ERROR : ErrCode.DISCONNECT;
			}
			// A callback that throws is logged as the engine logs it; the next request still goes.
			try
			{
				request.reqComplete(errCode, www.text);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}
		isRequesting = false;
	}
	#endregion
}
