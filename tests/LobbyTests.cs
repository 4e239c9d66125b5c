/*
 * Runs the game from the title scene into the lobby against a server started for each test, then
 * drives the lobby's menu popups by taps. It checks GameData, labels and badges against the
 * account file read into account. Login sets the agreement flag, waits for the lobby's start-up
 * requests and closes the event popup that opens; Click taps and runs one frame. Several tests
 * then repeat a web request or send a bad value to check the refusal, and one deletes the account
 * and logs in again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

/// <summary>From the title through sign-in and login into the lobby, against the server stand-in started in-process.</summary>
public class LobbyTests : ServerTest
{
	/// <summary>
	/// The account file as parsed JSON. Tests read expected values from it, such as the nickname,
	/// crystal count, number of messages, the first coupon code and the first event notice.
	/// </summary>
	readonly JObject account;

	public LobbyTests()
	{
		// Read before StartServer, so it holds the file as it is on disk when the test starts.
		account = JObject.Parse(File.ReadAllText(accountFile));
		StartServer();
	}

	/// <summary>A touch as the host gives it: the frame after it runs (a popup opened by it starts).</summary>
	static void Click(Component target)
	{
		// The test fails here if Tap returns false for the target.
		Assert.True(UICamera.Tap(target.gameObject));
		EngineLoop.Frame();
	}

	/// <summary>The title on a run where the agreement was given: it goes on into the lobby by itself.</summary>
	static Lobby Login()
	{
		// With the flag set to 1 before the title loads, the title goes on without waiting for the
		// agreement.
		PlayerPrefs.SetInt(Title.AGREEMENT_KEY, 1);
		EngineLoop.LoadScene("Title");
		// The lobby asks for the league and the special mode at its start; the attendance due opens the events.
		RunUntil(() => Lobby.instance != null && Lobby.instance.uiLobby.uiSpecialButton.lblTicket.text != "" && Lobby.instance.uiLobby.uiChampionshipButton.lblLeague.text != "");
		// The event popup must be closed before the lobby's buttons are tapped; Click runs a frame
		// so it is already hidden at the check.
		Assert.True(UIPopupEvent.instance.gameObject.activeSelf);
		Click(UIPopupEvent.instance.btnClose);
		Assert.False(UIPopupEvent.instance.gameObject.activeSelf);
		return Lobby.instance;
	}

	[Fact]
	public void TheTitleSignsInAndItsInitFillsGameDataAndTheLobby()
	{
		Lobby lobby = Login();

		// GameData and the lobby labels match the file's nickname, crystal count and level; the
		// crystal count is shown with thousands commas through Util.GetCommaString.
		Assert.Equal((string)account["player"]["NICKNAME"], GameData.nickname);
		Assert.Equal((int)account["player"]["CRYSTAL"], GameData.crystal);
		Assert.Equal(GameData.nickname, lobby.uiLobby.userInfo.lblName.text);
		Assert.Equal("Rank." + account["player"]["LEVEL"], lobby.uiLobby.userInfo.lblLevel.text);
		Assert.Equal(Util.GetCommaString((int)account["player"]["CRYSTAL"]), lobby.uiPanelCurrency.uiCrystal.lblCount.text);
		// The Comm address from init is the server's own, and the socket manager connects to it.
		Assert.Equal(server.CommAddress, SocketManager.instance.commSvrAddr);
		RunUntil(() => SocketManager.instance.IsConnected(SocketConnector.TYPE_COMM));
		Assert.Empty(EngineLoop.exceptions);
	}

	[Fact]
	public void MusicOffAndOnInTheOptionsPlaysOnlyTheLobbyMusic()
	{
		Lobby lobby = Login();
		Click(lobby.btnMenu);
		Click(UIPopupMenu.instance.btnOption);
		// Turning music off and back on must leave only the lobby's AudioManager playing
		// background music; FindAll keeps every AudioManager whose source is playing.
		Click(UIPopupOption.instance.tgBgm);
		Click(UIPopupOption.instance.tgBgm);
		Assert.Equal(new[] { lobby.audioManager }, Array.FindAll(UnityEngine.Object.FindObjectsOfType<AudioManager>(), a => a.bgmSource.isPlaying));
	}

	[Fact]
	public void CampShopAndGuildButtonsUnlockByTutorialStateAndRank()
	{
		UILobby uiLobby = Login().uiLobby;

		// With no tutorial done and rank 1, reopening the lobby shows camp and guild as disabled,
		// plus the shop bubble.
		GameData.completedTutorials.Clear();
		GameData.level = 1;
		uiLobby.Open();
		Assert.False(uiLobby.btnCamp.gameObject.activeSelf);
		Assert.True(uiLobby.objDisabledCamp.activeSelf);
		Assert.False(uiLobby.btnGuild.gameObject.activeSelf);
		Assert.True(uiLobby.objDisabledGuild.activeSelf);
		Assert.True(uiLobby.objBubbleShop.activeSelf);
		// Before the shop tutorial the shop button appears anew at every opening.
		Assert.True(uiLobby.objDisabledShop.activeSelf);
		// After 0.6 s the shop button has replaced its disabled look.
		Wait(0.6f);
		Assert.True(uiLobby.btnShop.gameObject.activeSelf);
		Assert.False(uiLobby.objDisabledShop.activeSelf);

		// With all four tutorials done and rank 10, every button is live, the cover is off and no
		// bubble shows.
		GameData.completedTutorials.AddRange(new[] { "TUTO_START", "TUTO_CAMP", "TUTO_SHOP", "TUTO_GUILD" });
		GameData.level = 10;
		uiLobby.Open();
		Assert.False(uiLobby.cover.activeSelf);
		Assert.True(uiLobby.btnCamp.gameObject.activeSelf);
		Assert.False(uiLobby.objDisabledCamp.activeSelf);
		Assert.True(uiLobby.btnGuild.gameObject.activeSelf);
		Assert.False(uiLobby.objDisabledGuild.activeSelf);
		Assert.False(uiLobby.objBubbleShop.activeSelf);
		Assert.False(uiLobby.objBubbleGuild.activeSelf);
	}

	[Fact]
	public void AnOptionToggleIsKeptAndItsRequestReachesTheServer()
	{
		Lobby lobby = Login();
		Click(lobby.btnMenu);
		Click(UIPopupMenu.instance.btnOption);
		UIPopupOption option = UIPopupOption.instance;
		// Push notices start switched on.
		Assert.True(option.tgGameNoti.isOn);

		// The test waits for the toggle to turn off, then checks that the choice is kept in
		// GameOptions and stored as N under ALLOW_PUSH in PlayerPrefs.
		Click(option.tgGameNoti);
		RunUntil(() => option.tgGameNoti.isOn == false);
		Assert.False(GameOptions.IsAllowPush());
		Assert.Equal("N", PlayerPrefs.GetString("ALLOW_PUSH"));

		bool done = false;
		// A fresh init returns PUSH as N, so the change reached the server.
		WebServer.instance.SendInit(() => done = true);
		RunUntil(() => done);
		Assert.Equal("N", GameData.GetInitOption("PUSH"));

		// The back key waits while the notice of the change shows.
		Wait(3f);
		Input.Press(KeyCode.Escape);
		Wait(0.1f);
		Assert.False(option.gameObject.activeSelf);
		Assert.True(UIPopupMenu.instance.gameObject.activeSelf);
	}

	[Fact]
	public void MenuBadgesCountMessagesReceivableMissionsAndEventsAndUnreadNotices()
	{
		Lobby lobby = Login();
		// The menu badge adds inbox messages, claimable missions, due attendance events and unread
		// notices; with three messages it would read 3 + 2 + 2 + 1 = 8.
		int messages = ((JObject)account["messages"]).Count;
		// M_1 (3/3) and AM_1 (12/10) can be claimed; both attendance events have a day due; one event notice is unread.
		Assert.Equal((messages + 2 + 2 + 1).ToString(), lobby.btnMenu.lblBadge.text);

		Click(lobby.btnMenu);
		UIPopupMenu menu = UIPopupMenu.instance;
		// Broken out, the event badge is 3 (two attendance days and one unread notice), and the
		// friend badge is hidden.
		Assert.Equal(messages.ToString(), menu.btnInbox.lblBadge.text);
		Assert.Equal("2", menu.btnMission.lblBadge.text);
		Assert.Equal("3", menu.btnEvent.lblBadge.text);
		Assert.False(menu.btnFriend.objBadge.activeSelf);

		Click(menu.btnEvent);
		// The row is found by the first notice's name among the active event rows; it carries the
		// N badge while unread.
		UIContentEvent notice = UIPopupEvent.instance.uiContentEvents.Find(x => x.gameObject.activeSelf && x.lblName.text == (string)account["eventNotices"][0]["name"]);
		Assert.True(notice.objBadge.activeSelf);
		Assert.Equal("N", notice.lblBadge.text);
		// Opening the notice loads its URL in the web viewer and marks it read, so its badge goes
		// and the event count drops to 2.
		Click(notice.btnEvent);
		Assert.Equal((string)account["eventNotices"][0]["url"], WebViewer.instance.currentUrl);
		Assert.Equal("2", menu.btnEvent.lblBadge.text);
		Assert.False(notice.objBadge.activeSelf);
	}

	[Fact]
	public void InboxMessagesAreReceivedOneByOneOrAllAndGiveTheirRewardsOnce()
	{
		Lobby lobby = Login();
		// Currencies and the menu badge are read before anything is received, so the checks below
		// are differences from these.
		int shoe = GameData.shoe, ruby = GameData.ruby, badge = int.Parse(lobby.btnMenu.lblBadge.text);
		Click(lobby.btnMenu);
		Click(UIPopupMenu.instance.btnInbox);
		UIPopupInbox inbox = UIPopupInbox.instance;
		RunUntil(() => inbox.lblTitle.text != "");

		// The first message is Mina's shoe.
		Click(inbox.btnReceives[0]);
		// One message received leaves two: one more shoe, inbox badge 2, menu badge down by one,
		// and the third message row hidden.
		RunUntil(() => GameData.messageCount == 2);
		Assert.Equal((shoe + 1).ToString(), lobby.uiPanelCurrency.uiShoe.lblCount.text);
		Assert.Equal("2", UIPopupMenu.instance.btnInbox.lblBadge.text);
		Assert.Equal((badge - 1).ToString(), lobby.btnMenu.lblBadge.text);
		Assert.False(inbox.lblMessages[2].gameObject.activeSelf);

		// Receive-all takes the other two, for two shoes and ten rubies in all. The empty label
		// shows, the inbox badge goes, and the menu badge ends 3 below its start.
		Click(inbox.btnReceiveAll);
		RunUntil(() => GameData.messageCount == 0);
		Assert.Equal(new[] { shoe + 2, ruby + 10 }, new[] { GameData.shoe, GameData.ruby });
		Assert.Equal((ruby + 10).ToString(), lobby.uiPanelCurrency.uiRuby.lblCount.text);
		Assert.True(inbox.lblEmpty.gameObject.activeSelf);
		Assert.False(UIPopupMenu.instance.btnInbox.objBadge.activeSelf);
		Assert.Equal((badge - 3).ToString(), lobby.btnMenu.lblBadge.text);

		// A message received is gone: asked for again, it gives nothing.
		WebServer.instance.SendAcceptMessage(new List<string> { ((JObject)account["messages"]).Properties().First().Name }, null);
		// The server refuses with a popup, and the shoe count stays two above the start.
		RunUntil(() => UISystemPopup.instance.gameObject.activeSelf);
		Assert.Equal(shoe + 2, GameData.shoe);
	}

	[Fact]
	public void AClaimableMissionAndAchievementGiveTheirRewardsAndTheBadgesDrop()
	{
		Lobby lobby = Login();
		int gold = GameData.gold, ruby = GameData.ruby;
		Click(lobby.btnMenu);
		Click(UIPopupMenu.instance.btnMission);
		UIPopupMission popup = UIPopupMission.instance;
		RunUntil(() => popup.lblTitle.text != "");

		// Of the daily missions only M_1 (3/3, 500 gold) is done.
		Assert.False(popup.btnReceives[1].gameObject.activeSelf);
		Click(popup.btnReceives[0]);
		RunUntil(() => GameData.gold == gold + 500);
		// Once received, its button hides, the gold label shows the new total and the mission
		// badge drops to 1.
		Assert.False(popup.btnReceives[0].gameObject.activeSelf);
		Assert.Equal(Util.GetCommaString(gold + 500), lobby.uiPanelCurrency.uiGold.lblCount.text);
		Assert.Equal("1", UIPopupMenu.instance.btnMission.lblBadge.text);

		// AM_1 (12/10, 10 rubies).
		Click(popup.tgAchievement);
		Click(popup.btnReceives[0]);
		RunUntil(() => GameData.ruby == ruby + 10);
		// With both claims taken, the manager counts nothing receivable and the menu's mission
		// badge hides.
		Assert.Equal(0, MissionManager.instance.GetTotalMissionReceptibleCount());
		Assert.False(UIPopupMenu.instance.btnMission.objBadge.activeSelf);
	}

	[Fact]
	public void AListedCouponGivesItsRewardOnceAndOtherCodesAreRefused()
	{
		Lobby lobby = Login();
		int gold = GameData.gold;
		Click(lobby.btnMenu);
		Click(UIPopupMenu.instance.btnOption);
		Click(UIPopupOption.instance.btnCoupon);
		UIPopupCoupon coupon = UIPopupCoupon.instance;
		// The first coupon code listed in the account file.
		string code = ((JObject)account["coupons"]).Properties().First().Name;

		coupon.inputCoupon.value = code;
		Click(coupon.btnConfirm);
		// The coupon gives 2000 gold, and its popup closes.
		RunUntil(() => GameData.gold == gold + 2000);
		Assert.False(coupon.gameObject.activeSelf);
		Assert.Equal(Util.GetCommaString(gold + 2000), lobby.uiPanelCurrency.uiGold.lblCount.text);

		Click(UIPopupOption.instance.btnCoupon);
		// Each pair holds a code and the refusal text expected for it: the code just used, then
		// one that is not listed.
		foreach (string[] refused in new[] { new[] { code, "This coupon was already used." }, new[] { "NOSUCHCODE", "No such coupon." } })
		{
			coupon.inputCoupon.value = refused[0];
			Click(coupon.btnConfirm);
			RunUntil(() => UISystemPopup.instance.gameObject.activeSelf);
			Assert.Equal(refused[1], UISystemPopup.instance.lblText.text);
			// The popup is dismissed and the test waits for it to close, so the next code's wait
			// sees it open anew.
			Click(UISystemPopup.instance.btnOk);
			RunUntil(() => !UISystemPopup.instance.gameObject.activeSelf);
		}
		// Neither refused code changed the gold.
		Assert.Equal(gold + 2000, GameData.gold);
	}

	[Fact]
	public void DeletingTheAccountGoesBackToTheTitleAndTheNextLoginHasTheFilesAccount()
	{
		// Deleting is offered to a player linked to Kakao.
		KakaoManager.instance.Login(null);
		KakaoManager.instance.SwitchGuestToKakao(null);
		Lobby lobby = Login();
		// Gold is read before the coupon, so it stands for the file's account without the reward.
		int gold = GameData.gold;
		bool done = false;
		WebServer.instance.SendCouponReward(((JObject)account["coupons"]).Properties().First().Name, () => done = true);
		RunUntil(() => done);
		Click(lobby.btnMenu);
		Click(UIPopupMenu.instance.btnOption);
		Click(UIPopupOption.instance.btnLeave);
		// Confirming deletion takes the game back to the title scene: the lobby is gone, the
		// agreement flag is reset to 0 and the player is a guest again.
		Click(UIPopupDeleteAccount.instance.btnConfirm);

		RunUntil(() => UnityEngine.Object.FindObjectOfType<TitleAnimationController>() != null);
		Assert.Null(Lobby.instance);
		Assert.Equal(0, PlayerPrefs.GetInt(Title.AGREEMENT_KEY));
		Assert.True(KakaoManager.instance.IsGuest());

		// The file's account again: the coupon's gold is gone.
		Login();
		// Login sets the agreement flag again, and the gold equals the value read before the
		// coupon.
		Assert.Equal(gold, GameData.gold);
		Assert.Empty(EngineLoop.exceptions);
	}

	[Fact]
	public void TheFriendsListHasNoGiftButtonOnThePlayersOwnRow()
	{
		// As in the delete test, the guest is switched to a linked account before login.
		KakaoManager.instance.Login(null);
		KakaoManager.instance.SwitchGuestToKakao(null);
		Lobby lobby = Login();
		Click(lobby.btnMenu);
		Click(UIPopupMenu.instance.btnFriend);
		// The send-count label fills once the friend list has come back.
		RunUntil(() => UIPopupFriend.instance.lblSendCount.text != "");

		List<UIContentFriend> rows = UIPopupFriend.instance.uiContentFriends.FindAll(x => x.gameObject.activeSelf);
		// A friend's row has a gift button; the player's own row, matched by nickname, has none.
		Assert.True(rows.Find(x => x.lblUserName.text == "Mina").btnGift.gameObject.activeSelf);
		Assert.False(rows.Find(x => x.lblUserName.text == GameData.nickname).btnGift.gameObject.activeSelf);
	}
}
