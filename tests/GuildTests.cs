/*
 * Drives the lobby's guild window through its tabs and popups, against a server started for each
 * test. It checks what each part shows from the account file's guild data, and what the server
 * keeps after leaving, receiving a mission reward and saving settings. OpenGuild signs in, can
 * first open the Comm socket link and wait for members' statuses, then loads the lobby and opens
 * the guild. MemberNames reads the member rows in their shown order. Two tests restart the server
 * with a text change in the account copy, to set up a finished mission or a manager grade.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>The guild window from the lobby, against the server stand-in (web and Comm) with a copy of the account file.</summary>
public class GuildTests : ServerTest
{
	public GuildTests()
	{
		// xUnit builds a new instance per test, so each test starts its own server.
		StartServer();
	}

	/// <summary>Signs in, loads the lobby (with the Comm link made before, as the title makes it, when
	/// asked) and opens the guild window.</summary>
	static UIGuildPanel OpenGuild(bool withComm_p = false)
	{
		Assert.NotNull(EssentialObjectManager.instance);
		SignInAsGuest();
		if (withComm_p)
		{
			// Cleared first, so the wait below can pass only on statuses this Comm link delivers,
			// not on ones left from before.
			GameData.userStatuses.Clear();
			SocketManager sockets = new GameObject("SocketManager").AddComponent<SocketManager>();
			sockets.playerId = WebServer.instance.userID;
			// The socket manager takes the signed-in user's id, plus the Comm address and key from
			// the auth data the web sign-in returned.
			sockets.ConnectComm(WebServer.instance.authData.commSvrAddr, WebServer.instance.authData.commSvrKey);
			RunUntil(() => GameData.userStatuses.ContainsKey("u_mina") && GameData.userStatuses.ContainsKey("u_joon"));
		}
		EngineLoop.LoadScene("Lobby");
		// One frame lets the lobby scene start before GoGuild is called; the 0.1 s run lets the
		// guild window open.
		EngineLoop.Frame();
		Lobby.instance.GoGuild();
		EngineLoop.Run(0.1f);
		return UnityEngine.Object.FindObjectOfType<UIGuildPanel>();
	}

	static List<string> MemberNames(UIGuildInfo info_p)
	{
		// Only the first rows are read, as many as the guild has members; rows past that count are
		// not part of the list. With 4 members, four names come back.
		return info_p.uiGuildMembers.Take(GameData.guildData.GetGuildMemberCount()).Select(x => x.lblUserName.text).ToList();
	}

	[Fact]
	public void MembersAreListedByWeeklyGxpAndTheSortButtonsReorderThemByGoldOrCards()
	{
		OpenGuild();
		UIGuildInfo info = UnityEngine.Object.FindObjectOfType<UIGuildInfo>();

		Assert.Equal("Night Runners", info.lblGuildName.text);
		Assert.Equal("Mina", info.lblGuildMasterUserName.text);
		Assert.Equal("4 / 30", info.lblGuildMemberCount.text);
		// Listed by weekly GXP: the top row shows 5,300, and the player's own row ranks fourth.
		Assert.Equal(new[] { "Mina", "Joon", "Sol", "Dash" }, MemberNames(info));
		Assert.Equal("5,300", info.uiGuildMembers[0].lblValue.text);
		Assert.Equal("4", info.uiGuildMember_Me.lblRanking.text);

		// Sorting by gold puts the 9,500 row first. Sorting by donated cards then moves the
		// player's own rank from 4 to 3.
		UICamera.Tap(info.btnSortingGuildGold.gameObject);
		EngineLoop.Run(0.1f);
		Assert.Equal(new[] { "Sol", "Mina", "Joon", "Dash" }, MemberNames(info));
		Assert.Equal("9,500", info.uiGuildMembers[0].lblValue.text);

		UICamera.Tap(info.btnSortingDonationCard.gameObject);
		EngineLoop.Run(0.1f);
		Assert.Equal(new[] { "Joon", "Mina", "Dash", "Sol" }, MemberNames(info));
		Assert.Equal("3", info.uiGuildMember_Me.lblRanking.text);
		Assert.Empty(EngineLoop.exceptions);
	}

	[Fact]
	public void LeavingTheGuildAsksQuitsOnTheServerAndGoesBackToTheLobby()
	{
		OpenGuild();
		UIGuildInfo info = UnityEngine.Object.FindObjectOfType<UIGuildInfo>();

		// Leaving asks for confirmation first. After OK, the test waits until the reply clears
		// GameData.guildData.
		UICamera.Tap(info.btnGuildLeave.gameObject);
		Assert.Equal("Leave the guild?", UISystemPopup.instance.lblText.text);
		UICamera.Tap(UISystemPopup.instance.btnOk.gameObject);
		RunUntil(() => GameData.guildData == null);

		// Back in the lobby, the guild window and the guild chat button are hidden, and the
		// server's record of the player's guild is empty.
		Assert.Equal(Lobby.MenuState.Lobby, Lobby.instance.GetMenuState());
		Assert.False(info.gameObject.activeInHierarchy);
		Assert.False(Lobby.instance.uiGuildChatPanel.btnOpenGuildChat.gameObject.activeSelf);
		Assert.Equal(string.Empty, server.web.GuildOf(WebServer.instance.userID));

		// A second attempt to open the guild only shows a popup and keeps the lobby menu state.
		Lobby.instance.GoGuild();
		Assert.Equal("You are in no guild yet.", UISystemPopup.instance.lblText.text);
		Assert.Equal(Lobby.MenuState.Lobby, Lobby.instance.GetMenuState());
		Assert.Empty(EngineLoop.exceptions);
	}

	[Fact]
	public void TheWeeklyTabFillsFromItsReplyRankedByWeeklyGxp()
	{
		UIGuildPanel panel = OpenGuild();
		UIGuildInfo info = UnityEngine.Object.FindObjectOfType<UIGuildInfo>();

		// The weekly tab fills from a reply, so the test waits for its window; the assignment
		// inside the condition keeps the window it found.
		UICamera.Tap(panel.tabGuildWeekly.gameObject);
		UIGuildWeekly weekly = null;
		RunUntil(() => (weekly = UnityEngine.Object.FindObjectOfType<UIGuildWeekly>()) != null);

		// Guilds are ranked by weekly GXP both in GameData.guildDataList and in the grid rows,
		// numbered from 1. The player's own guild is second, with 2,300.
		Assert.Equal(new[] { "Sky Dashers", "Night Runners", "Coin Hunters" }, GameData.guildDataList.ConvertAll(x => x.guildName));
		List<UIContentGuild> rows = weekly.uiCustomGrid.GetComponentsInChildren<UIContentGuild>().ToList();
		Assert.Equal(new[] { "Sky Dashers", "Night Runners", "Coin Hunters" }, rows.Select(x => x.lblGuildName.text));
		Assert.Equal(new[] { "1", "2", "3" }, rows.Select(x => x.lblRanking.text));
		Assert.Equal("4,100", rows[0].lblGXP.text);
		Assert.Equal("2", weekly.uiMyGuild.lblRanking.text);
		Assert.Equal("2,300", weekly.uiMyGuild.lblGXP.text);
		// Switching tabs hides the info panel and leaves the weekly toggle on.
		Assert.False(info.gameObject.activeSelf);
		Assert.True(panel.tabGuildWeekly.isOn);
		Assert.Empty(EngineLoop.exceptions);
	}

	[Fact]
	public void TheMissionAndFairyTabsTheHistoryAndTheProfileShowTheGuildsData()
	{
		UIGuildPanel panel = OpenGuild();

		// The mission row shows 6 of 10 done and a reward of 100 GXP.
		UICamera.Tap(panel.tabGuildMission.gameObject);
		EngineLoop.Run(0.1f);
		UIContentGuildMission mission = UnityEngine.Object.FindObjectOfType<UIGuildMission>().uiCustomGrid.GetComponentInChildren<UIContentGuildMission>();
		Assert.Equal("Play 10 runs", mission.lblDesc.text);
		Assert.Equal("6 / 10", mission.lblProgress.text);
		Assert.Equal("100", mission.lblRewardGXP.text);

		UICamera.Tap(panel.tabGuildFairy.gameObject);
		EngineLoop.Run(0.5f);
		UIGuildFairy fairy = UnityEngine.Object.FindObjectOfType<UIGuildFairy>();
		// On the circle: the first in front, low and largest, the fourth at the back; the panel stays put.
		UIPreviewGuildFairy[] fairies = fairy.uiCircleScroll.GetComponentsInChildren<UIPreviewGuildFairy>();
		Assert.Equal(6, fairies.Length);
		Assert.Equal(-60f, fairies[0].transform.localPosition.y, 3);
		Assert.Equal(60f, fairies[3].transform.localPosition.y, 3);
		// Indexes 1 and 5 flank the front, past 300 on the right and on the left.
		Assert.True(fairies[1].transform.localPosition.x > 300f && fairies[5].transform.localPosition.x < -300f);
		Assert.True(fairies[0].transform.localScale.x > fairies[3].transform.localScale.x && fairies[3].transform.localScale.x > 0f);
		Assert.Equal(0f, fairy.transform.localPosition.x);
		// With no card asked for today, the donation popup shows only a notice.
		UICamera.Tap(fairy.btnDonation.gameObject);
		Assert.Equal("The guild asks for no card today.", UIPopupGuildDonation.instance.lblDesc.text);

		// The history lists two past battles with their places, so the no-contents object stays
		// hidden.
		UIPopupGuildHistory.instance.Open();
		EngineLoop.Run(0.1f);
		UIContentGuildHistory[] battles = UIPopupGuildHistory.instance.GetComponentsInChildren<UIContentGuildHistory>();
		Assert.Equal(new[] { "Survival", "Speed Run" }, battles.Select(x => x.lblPlayType.text));
		Assert.Equal(new[] { "Place 3", "Place 5" }, battles.Select(x => x.lblRanking.text));
		Assert.False(UIPopupGuildHistory.instance.objNoContents.activeSelf);

		bool enabled = false;
		// The price text RUBY:3 shows as x3 on the item popup. Tapping Enable must run the
		// callback given to Open, which sets enabled.
		UIPopupGuildBattleItemInfo.instance.Open(GuildBattleData.GuildBattlePlayType.Picopico, new PriceData("ITEM", new P_Price { price = "RUBY:3" }), () => enabled = true);
		Assert.Equal("Pico Pico", UIPopupGuildBattleItemInfo.instance.lblTitle.text);
		Assert.Equal("x3", UIPopupGuildBattleItemInfo.instance.lblCost.text);
		// A frame passes between opening the popup and tapping its button, as the lobby tests'
		// Click helper does after each tap.
		EngineLoop.Frame();
		UICamera.Tap(UIPopupGuildBattleItemInfo.instance.btnEnable.gameObject);
		Assert.True(enabled);

		UICamera.Tap(panel.tabGuildWeekly.gameObject);
		UIGuildWeekly weekly = null;
		RunUntil(() => (weekly = UnityEngine.Object.FindObjectOfType<UIGuildWeekly>()) != null);
		EngineLoop.Frame();
		// Tapping the first weekly row asks for that guild's profile; the wait ends once the
		// profile's name label is filled.
		UICamera.Tap(weekly.uiCustomGrid.GetComponentInChildren<UIContentGuild>().btnGuild.gameObject);
		RunUntil(() => UIPopupGuildProfile.instance.lblGuildName.text != string.Empty);
		Assert.Equal("Sky Dashers", UIPopupGuildProfile.instance.lblGuildName.text);
		Assert.Equal("Kai", UIPopupGuildProfile.instance.lblGuildMasterUserName.text);
		Assert.Equal("By approval", UIPopupGuildProfile.instance.lblJoinType.text);
		Assert.Empty(EngineLoop.exceptions);
	}

	[Fact]
	public void AFinishedMissionIsReceivedOnceAndItsGxpGoesToTheGuild()
	{
		// The account copy's mission progress text goes from 6 to 10 before the server restarts,
		// so the mission is already finished at sign-in.
		RestartServerWith("\"prog\": 6,", "\"prog\": 10,");
		UIGuildPanel panel = OpenGuild();
		UICamera.Tap(panel.tabGuildMission.gameObject);
		EngineLoop.Run(0.1f);
		UIContentGuildMission mission = UnityEngine.Object.FindObjectOfType<UIGuildMission>().uiCustomGrid.GetComponentInChildren<UIContentGuildMission>();
		Assert.Equal("10 / 10", mission.lblProgress.text);
		// Finished but not yet received: the completed mark stays hidden until the reward is
		// taken.
		Assert.False(mission.objCompleted.activeSelf);

		UICamera.Tap(mission.btnReceive.gameObject);
		RunUntil(() => mission.objCompleted.activeSelf);
		// The 100 GXP reward brings the guild to 15,300. The receive button turns off, and the row
		// keeps its full height.
		Assert.Equal(15300, GameData.guildData.gxp);
		Assert.False(mission.btnReceive.isEnabled);
		Assert.Equal(1f, mission.transform.localScale.y);

		// The same reward is asked for again directly. The callback would fail the test if it ran;
		// instead the refusal shows a popup and the guild GXP stays 15,300.
		WebServer.instance.SendReceiveGuildMissionReward("GM_1:1", () => Assert.Fail("received twice"));
		RunUntil(() => UISystemPopup.instance.gameObject.activeSelf);
		Assert.Equal("This reward was already received.", UISystemPopup.instance.lblText.text);
		Assert.Equal(15300, GameData.guildData.gxp);
		Assert.Empty(EngineLoop.exceptions);
	}

	[Fact]
	public void AManagerChangesTheGuildsSettingsAndTheInfoTabShowsThem()
	{
		// The account copy's member grade becomes manager, which makes the settings button appear
		// on the info tab.
		RestartServerWith("\n \"memberGrade\": \"member\",", "\n \"memberGrade\": \"manager\",");
		OpenGuild();
		UIGuildInfo info = UnityEngine.Object.FindObjectOfType<UIGuildInfo>();
		Assert.True(info.btnGuildSetting.gameObject.activeSelf);

		UICamera.Tap(info.btnGuildSetting.gameObject);
		UIPopupGuildSetting setting = UIPopupGuildSetting.instance;
		Assert.Equal("Run every day.", setting.inputDesc.value);
		EngineLoop.Frame();
		setting.inputDesc.value = "Run twice a day.";
		// One tap on each button turns the join type to By approval and raises the required level
		// to 6.
		UICamera.Tap(setting.btnJoinType.gameObject);
		UICamera.Tap(setting.btnRequireLevelUp.gameObject);
		Assert.Equal("By approval", setting.lblJoinType.text);
		Assert.Equal("6", setting.lblRequireLevel.text);
		UICamera.Tap(setting.btnSave.gameObject);
		// Saving sends the settings. The wait ends when the info tab shows the new description, by
		// which time the popup has closed.
		RunUntil(() => info.lblGuildDesc.text == "Run twice a day.");

		Assert.False(setting.gameObject.activeSelf);
		Assert.Equal("By approval", info.lblJoinType.text);
		Assert.Equal("6", info.lblRequireLevel.text);
		// Changing settings leaves the member count at 4.
		Assert.Equal(4, GameData.guildData.GetGuildMemberCount());
		Assert.Empty(EngineLoop.exceptions);
	}

	[Fact]
	public void TheChatShowsWhatWasSaidBeforeCountsWhoIsOnlineAndALineSentComesBack()
	{
		// Sol, in a game of his own, says a line before this player logs in.
		SocketConnector sol = new SocketConnector();
		// Set to true once a guild chat reply carries the line back to this connection.
		bool said = false;
		// CommAddress has the form host:port; the two parts feed Connect below.
		string[] address = server.CommAddress.Split(':');
		sol.onConnect = (type, ip) =>
		{
			// Each message gets its own builder because Finish closes a buffer. 64 is only the
			// starting size; a FlatBuffers builder grows as needed.
			Google.FlatBuffers.FlatBufferBuilder b = new Google.FlatBuffers.FlatBufferBuilder(64);
			// On connect, login is sent first, then the chat line.
			b.Finish(WR3.Protocol.C2CS_REQ_LOGIN.CreateC2CS_REQ_LOGIN(b, b.CreateString("u_sol"), b.CreateString("LB")).Value);
			sol.Send(WR3.Protocol.MessageId.C2CS_ReqLogin, b.SizedByteArray());
			b = new Google.FlatBuffers.FlatBufferBuilder(64);
			b.Finish(WR3.Protocol.C2CS_GUILD_CHAT.CreateC2CS_GUILD_CHAT(b, b.CreateString("see you at nine")).Value);
			sol.Send(WR3.Protocol.MessageId.C2CS_GuildChat, b.SizedByteArray());
		};
		// |= keeps said true once any reply has held the line, whatever arrives after.
		sol.packetParser = (type, id, body) => said |= WR3.Protocol.CS2C_GUILD_CHAT.GetRootAsCS2C_GUILD_CHAT(new Google.FlatBuffers.ByteBuffer(body)).ChatData.Contains("see you at nine");
		sol.Connect(SocketConnector.TYPE_COMM, address[0], int.Parse(address[1]), server.CommKey);
		RunUntil(() => said);

		// With the Comm link open, the chat shows the earlier line with its speaker and counts all
		// four members online, the raw connection included.
		OpenGuild(true);
		UIGuildChatPanel chat = Lobby.instance.uiGuildChatPanel;
		UICamera.Tap(chat.btnOpenGuildChat.gameObject);
		Assert.True(chat.objChat.activeSelf);
		RunUntil(() => chat.lblChat.text == "Sol : see you at nine");
		Assert.Equal("Online 4 / 4", chat.lblOnline.text);

		chat.inputChat.value = "hello guild";
		UICamera.Tap(chat.btnSend.gameObject);
		// Sending clears the input at once. The line comes back under the player's name, after the
		// earlier line.
		Assert.Equal(string.Empty, chat.inputChat.value);
		RunUntil(() => chat.lblChat.text == "Sol : see you at nine\nDash : hello guild");

		// Closing the raw connection drops the online count to 3 of 4.
		sol.Destroy();
		RunUntil(() => chat.lblOnline.text == "Online 3 / 4");
		Assert.Empty(EngineLoop.exceptions);
	}
}
