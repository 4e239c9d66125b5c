using System;
using System.IO;
using System.Threading;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

/// <summary>From the title through sign-in and login into the lobby, against the server stand-in started in-process.</summary>
public class LobbyTests : ServerTest
{
	readonly JObject account;

	public LobbyTests()
	{
		account = JObject.Parse(File.ReadAllText(accountFile));
		StartServer();
	}

	/// <summary>A touch as the host gives it: the frame after it runs (a popup opened by it starts).</summary>
	static void Click(Component target)
	{
		Assert.True(UICamera.Tap(target.gameObject));
		EngineLoop.Frame();
	}

	/// <summary>The title on a run where the agreement was given: it goes on into the lobby by itself.</summary>
	static Lobby Login()
	{
		PlayerPrefs.SetInt(Title.AGREEMENT_KEY, 1);
		EngineLoop.LoadScene("Title");
		// The lobby asks for the league and the special mode at its start; the attendance due opens the events.
		RunUntil(() => Lobby.instance != null && Lobby.instance.uiLobby.uiSpecialButton.lblTicket.text != "" && Lobby.instance.uiLobby.uiChampionshipButton.lblLeague.text != "");
		Assert.True(UIPopupEvent.instance.gameObject.activeSelf);
		Click(UIPopupEvent.instance.btnClose);
		Assert.False(UIPopupEvent.instance.gameObject.activeSelf);
		return Lobby.instance;
	}

	[Fact]
	public void TheTitleSignsInAndItsInitFillsGameDataAndTheLobby()
	{
		Lobby lobby = Login();

		Assert.Equal((string)account["player"]["NICKNAME"], GameData.nickname);
		Assert.Equal((int)account["player"]["CRYSTAL"], GameData.crystal);
		Assert.Equal(GameData.nickname, lobby.uiLobby.userInfo.lblName.text);
		Assert.Equal("Rank." + account["player"]["LEVEL"], lobby.uiLobby.userInfo.lblLevel.text);
		Assert.Equal(Util.GetCommaString((int)account["player"]["CRYSTAL"]), lobby.uiPanelCurrency.uiCrystal.lblCount.text);
		Assert.Equal(server.CommAddress, SocketManager.instance.commSvrAddr);
		RunUntil(() => SocketManager.instance.IsConnected(SocketConnector.TYPE_COMM));
		Assert.Empty(EngineLoop.exceptions);
	}

	[Fact]
	public void CampShopAndGuildButtonsUnlockByTutorialStateAndRank()
	{
		UILobby uiLobby = Login().uiLobby;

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
		Wait(0.6f);
		Assert.True(uiLobby.btnShop.gameObject.activeSelf);
		Assert.False(uiLobby.objDisabledShop.activeSelf);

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
		Assert.True(option.tgGameNoti.isOn);

		Click(option.tgGameNoti);
		RunUntil(() => option.tgGameNoti.isOn == false);
		Assert.False(GameOptions.IsAllowPush());
		Assert.Equal("N", PlayerPrefs.GetString("ALLOW_PUSH"));

		bool done = false;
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
		int messages = ((JObject)account["messages"]).Count;
		// M_1 (3/3) and AM_1 (12/10) can be claimed; both attendance events have a day due; one event notice is unread.
		Assert.Equal((messages + 2 + 2 + 1).ToString(), lobby.btnMenu.lblBadge.text);

		Click(lobby.btnMenu);
		UIPopupMenu menu = UIPopupMenu.instance;
		Assert.Equal(messages.ToString(), menu.btnInbox.lblBadge.text);
		Assert.Equal("2", menu.btnMission.lblBadge.text);
		Assert.Equal("3", menu.btnEvent.lblBadge.text);
		Assert.False(menu.btnFriend.objBadge.activeSelf);

		Click(menu.btnEvent);
		UIContentEvent notice = UIPopupEvent.instance.uiContentEvents.Find(x => x.gameObject.activeSelf && x.lblName.text == (string)account["eventNotices"][0]["name"]);
		Click(notice.btnEvent);
		Assert.Equal((string)account["eventNotices"][0]["url"], WebViewer.instance.currentUrl);
		Assert.Equal("2", menu.btnEvent.lblBadge.text);
	}
}
