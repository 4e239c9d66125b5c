using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Google.FlatBuffers;
using Newtonsoft.Json.Linq;
using UnityEngine;
using WR3.Protocol;
using Xunit;

/// <summary>
/// The championship room and the special mode screens in the lobby scene, signed in to the server
/// stand-in (web and socket parts, in-process, on a copy of the account file). Other players are
/// plain socket connections to the Lobby server.
/// </summary>
public class ChampionshipTests : ServerTest
{
	readonly JObject account;
	readonly List<SocketConnector> others = new List<SocketConnector>();

	public ChampionshipTests()
	{
		account = JObject.Parse(File.ReadAllText(accountFile));
		StartServer();
		// GameData keeps the room data between tests; clearing it keeps a room from an earlier
		// test out of this one.
		GameData.championshipPartyRoomData = null;
		SocketManagerTests.LoadTexts();
	}

	public override void Dispose()
	{
		foreach (SocketConnector other in others)
		{
			other.isClose = true;
			other.Destroy();
		}
		base.Dispose();
	}

	/// <summary>Signs in, reads the player's data and opens the lobby scene, as the boot does.</summary>
	void StartLobby()
	{
		SignInAsGuest();
		// The socket manager is made only when none exists yet.
		if (SocketManager.instance == null)
		{
			new GameObject("SocketManager").AddComponent<SocketManager>();
		}
		OpenLobby();
	}

	UIChampWaitingPanel OpenChampionship()
	{
		Lobby.instance.GoChampionship();
		// GoChampionship completes over frames; the panel is ready once it exists and is active.
		RunUntil(() => Lobby.instance.uiChampPanel != null && Lobby.instance.uiChampPanel.gameObject.activeSelf);
		return Lobby.instance.uiChampWaitingPanel;
	}

	/// <summary>Another player on the Lobby server; what reaches him is kept in got_p.</summary>
	SocketConnector Other(string playerId_p, List<KeyValuePair<MessageId, ByteBuffer>> got_p)
	{
		SocketConnector other = new SocketConnector();
		// Called for each message received. Entries go in under the list's lock, which Got and the
		// room-number read also take.
		other.packetParser = (type, id, body) => { lock (got_p) got_p.Add(new KeyValuePair<MessageId, ByteBuffer>(id, new ByteBuffer(body))); };
		// LobbyAddress has the form host:port.
		string[] address = server.LobbyAddress.Split(':');
		other.Connect(SocketConnector.TYPE_LOBBY, address[0], int.Parse(address[1]), server.LobbyKey);
		// Waits for the connection, then lists it in others so Dispose closes it.
		RunUntil(() => other.isConnected);
		others.Add(other);
		FlatBufferBuilder b = new FlatBufferBuilder(64);
		// Logs in with the given player id and the token "t".
		Offset<Login> login = Login.CreateLogin(b, b.CreateString(playerId_p), b.CreateString("t"));
		b.Finish(C2LS_REQUEST_LOGIN.CreateC2LS_REQUEST_LOGIN(b, login).Value);
		other.Send(MessageId.C2LS_RequestLogin, b.SizedByteArray());
		return other;
	}

	static Offset<GamePlayer> Player(FlatBufferBuilder b_p, string playerId_p, string nickName_p)
	{
		// Every extra player uses costume C002_C1 and ride R001_C1. The 7 comes back in the slot
		// as Rank.7.
		Offset<PlayerSetting> setting = PlayerSetting.CreatePlayerSetting(b_p, b_p.CreateString("C002_C1"), b_p.CreateString("R001_C1"), b_p.CreateString(""), b_p.CreateString(""));
		return GamePlayer.CreateGamePlayer(b_p, b_p.CreateString(playerId_p), b_p.CreateString(nickName_p), b_p.CreateString(""), 7, false, PlayerState.PlayerState_None, setting, 2);
	}

	static void Join(SocketConnector other_p, string playerId_p, string nickName_p, string roomNumber_p)
	{
		FlatBufferBuilder b = new FlatBufferBuilder(256);
		// The room number string is built before the request table is started, as FlatBuffers
		// needs nested objects finished first.
		StringOffset number = b.CreateString(roomNumber_p);
		Offset<GamePlayer> player = Player(b, playerId_p, nickName_p);
		b.Finish(C2LS_REQUEST_JOIN_ROOM.CreateC2LS_REQUEST_JOIN_ROOM(b, player, number).Value);
		other_p.Send(MessageId.C2LS_RequestJoinRoom, b.SizedByteArray());
	}

	/// <summary>A tap a moment after the screen before it opened, once its Start has wired the buttons.</summary>
	static void Tap(Component button_p)
	{
		Wait(0.1f);
		// The assert message names the button that took no touch.
		Assert.True(UICamera.Tap(button_p.gameObject), button_p.name);
	}

	static void Send(SocketConnector other_p, MessageId id_p)
	{
		FlatBufferBuilder b = new FlatBufferBuilder(16);
		// An empty table, for requests that carry only their message id.
		b.StartTable(0);
		b.Finish(b.EndTable());
		other_p.Send(id_p, b.SizedByteArray());
	}

	static bool Got(List<KeyValuePair<MessageId, ByteBuffer>> got_p, MessageId id_p)
	{
		lock (got_p)
			return got_p.Exists(m => m.Key == id_p);
	}

	/// <summary>Opens the room popup from the championship screen and creates a room.</summary>
	UIChampWaitingPanel CreateRoom()
	{
		UIChampWaitingPanel panel = OpenChampionship();
		Tap(Lobby.instance.uiChampPanel.btnParty);
		Tap(UIPopupChampRoomInfo.instance.btnCreateRoom);
		RunUntil(() => panel.gameObject.activeSelf);
		return panel;
	}

	[Fact]
	public void ACreatedRoomShowsItsSlotsAsPlayersComeChangeAndGo()
	{
		StartLobby();
		ResourceManager.instance.LoadResource<SceneManager>("SceneManager");
		UIChampWaitingPanel panel = CreateRoom();
		string number = GameData.championshipPartyRoomData.roomNumber;
		UIChampionshipWatingUser[] slots = panel.championshipWatingUsers;

		Assert.Equal(Lobby.MenuState.ChampWating, Lobby.instance.GetMenuState());
		Assert.False(UIPopupChampRoomInfo.instance.gameObject.activeSelf);
		Assert.False(Lobby.instance.uiChampPanel.gameObject.activeSelf);
		Assert.Equal(number, panel.lblRoomNumber.text);
		Assert.Equal((string)account["player"]["NICKNAME"], slots[0].lblID.text);
		Assert.Equal("Rank." + account["player"]["LEVEL"], slots[0].lblLevel.text);
		Assert.Equal((string)account["guild"]["guildName"], slots[0].lblGuild.text);
		// The host's start stage label is the warp stage plus one; in the warp test, label 3
		// matches level 2.
		Assert.Equal((GameOptions.GetChampionshipWarpStage() + 1).ToString(), slots[0].lblStartStage.text);
		// An empty slot shows the random marker instead of user info.
		Assert.True(slots[1].goRandom.activeSelf);
		Assert.False(slots[1].goUserInfo.activeSelf);
		// The host's preview loads the character of the account's first play setting.
		RunUntil(() => slots[0].uiPreviewCharacter.id == (string)account["playSetting"][0]["character"]);

		List<KeyValuePair<MessageId, ByteBuffer>> got = new List<KeyValuePair<MessageId, ByteBuffer>>();
		SocketConnector mina = Other("u_mina", got);
		Join(mina, "u_mina", "Mina", number);
		// Mina joins by the room number, and her slot fills as the room changes.
		RunUntil(() => slots[1].goUserInfo.activeSelf);
		Assert.Equal("Mina", slots[1].lblID.text);
		Assert.Equal("Rank.7", slots[1].lblLevel.text);
		Assert.Equal("2", slots[1].lblStartStage.text);
		Assert.False(slots[1].goReady.activeSelf);
		// Another player's start-stage badge is a translucent black like his slot's background.
		Assert.Equal(new Color32(0, 0, 0, 64), (Color32)slots[1].sprBgStartStage.color);
		RunUntil(() => slots[1].uiPreviewCharacter.id == "C002_C1");

		// Mina toggles ready with an empty request, and the host's screen shows it in her slot.
		Send(mina, MessageId.C2LS_RequestToggleGameReady);
		RunUntil(() => slots[1].goReady.activeSelf);

		// A line typed into the room's input goes to everyone in the room on Return.
		UICamera.Tap(panel.inputSpeech.gameObject);
		panel.inputSpeech.value = "Ready?";
		Input.Press(KeyCode.Return);
		// The line must appear in the host's own slot and also reach Mina's connection as a chat
		// message; the input then empties.
		RunUntil(() => slots[0].lblSpeech.text == "Ready?" && Got(got, MessageId.LS2C_Chat));
		Assert.Equal("", panel.inputSpeech.value);

		Send(mina, MessageId.C2LS_RequestLeaveRoom);
		RunUntil(() => slots[1].goUserInfo.activeSelf == false);
		Assert.True(slots[1].goRandom.activeSelf);
		// After Mina leaves, only the host is counted.
		Assert.Equal(1, GameData.championshipPartyRoomData.playerCount);

		// With a ready guest the host's start spends a shoe and takes the room into the game.
		SocketConnector joon = Other("u_joon", got);
		Join(joon, "u_joon", "Joon", number);
		RunUntil(() => slots[1].lblID.text == "Joon");
		Send(joon, MessageId.C2LS_RequestToggleGameReady);
		RunUntil(() => slots[1].goReady.activeSelf);
		int shoe = GameData.shoe;
		Tap(panel.btnPlay);
		RunUntil(() => GamePlayData.readyPlayMode == "CHAMPIONSHIP_PARTY");
		// Party code 0 is Joon's id.
		Assert.Equal("u_joon", GamePlayData.GetMultiPlayerPartyCode(0));
		bool told = false;
		// The shoe count is read only after one more request's reply has come in.
		WebServer.instance.SendRefreshTermRecord(() => told = true);
		RunUntil(() => told);
		Assert.Equal(shoe - 1, GameData.shoe);
	}

	[Fact]
	public void TheWarpGoesAsFarAsTheBestScoreReachesAndAStartAloneSpendsTheShoeItShows()
	{
		StartLobby();
		ResourceManager.instance.LoadResource<SceneManager>("SceneManager");
		OpenChampionship();
		UIChampPanel champ = Lobby.instance.uiChampPanel;
		// The best score, 152,000, reaches the third stage (150,000) and not the fourth.
		for (int i = 0; i < 3; i++)
		{
			Tap(champ.uiStageWarp.btnNext);
		}
		Assert.Equal("3", champ.uiStageWarp.lblStage.text);

		int shoe = GameData.shoe;
		// The start label shows the shoes held over the one a start costs.
		Assert.Equal(shoe + "/1", champ.uiStartShoe.lblShoe.text);
		Tap(champ.btnPlay);
		RunUntil(() => GamePlayData.readyPlayMode == "CHAMPIONSHIP");
		// Stage label 3 gives level 2.
		Assert.Equal(2, (int)GamePlayData.readyChampionShipLevel);
		Assert.Equal(shoe - 1, GameData.shoe);
	}

	[Fact]
	public void TheHostLocksTheEmptySlotsChatsAndCannotStartAlone()
	{
		StartLobby();
		UIChampWaitingPanel panel = CreateRoom();
		UIChampionshipWatingUser[] slots = panel.championshipWatingUsers;
		// A host sees play and lock; ready is a guest's button.
		Assert.True(panel.btnPlay.gameObject.activeSelf);
		Assert.False(panel.btnReady.gameObject.activeSelf);
		Assert.True(panel.btnLock.gameObject.activeSelf);

		Tap(panel.btnLock);
		// Locking is a server round trip, so the room data turns locked only with the reply.
		RunUntil(() => GameData.championshipPartyRoomData.roomLock);
		// Empty slot 2 shows the lock instead of the random marker.
		Assert.True(slots[2].goLock.activeSelf);
		Assert.False(slots[2].goRandom.activeSelf);
		List<KeyValuePair<MessageId, ByteBuffer>> got = new List<KeyValuePair<MessageId, ByteBuffer>>();
		Join(Other("u_joon", got), "u_joon", "Joon", GameData.championshipPartyRoomData.roomNumber);
		// Joining the locked room answers Joon with an error, and his slot stays empty.
		RunUntil(() => Got(got, MessageId.LS2C_NotifyError));
		Assert.False(slots[1].goUserInfo.activeSelf);

		Tap(panel.btnSpeech);
		Assert.True(panel.speechPanel.activeSelf);
		// Picks the second preset line, whose text key ends in _2.
		UIContentChampionshipSpeech line = panel.uiSpeechCustomGrid.GetComponentsInChildren<UIContentChampionshipSpeech>()[1];
		Tap(line.btnSpeech);
		RunUntil(() => slots[0].lblSpeech.text == TextDataManager.instance.GetText("UI_CHAMPWAITING_INIT_CHAT_LIST_2"));
		Assert.False(panel.speechPanel.activeSelf);

		Tap(panel.btnPlay);
		// Starting alone only brings up the popup; the room state stays None.
		Assert.Equal(TextDataManager.instance.GetText("POPUP_CHAMPWAITING_ALONE_START"), UISystemPopup.instance.lblText.text);
		Assert.Equal(RoomState.RoomState_None, GameData.championshipPartyRoomData.roomState);
		Tap(UISystemPopup.instance.btnOk);

		// The host is asked before he leaves; the championship screen shows again.
		Tap(panel.btnBack);
		Assert.Equal(TextDataManager.instance.GetText("POPUP_CHAMPWAITING_ROOM_CLOSE_DESC"), UISystemPopup.instance.lblText.text);
		Tap(UISystemPopup.instance.btnOk);
		RunUntil(() => GameData.championshipPartyRoomData == null);
		Assert.False(panel.gameObject.activeSelf);
		Assert.True(Lobby.instance.uiChampPanel.gameObject.activeSelf);
		Assert.Equal(Lobby.MenuState.Championship, Lobby.instance.GetMenuState());
	}

	[Fact]
	public void LeagueFriendsInTheLobbyAreInvitedAllAndComeInReady()
	{
		StartLobby();
		SocketManager sockets = SocketManager.instance;
		// The player id and nickname are set on the socket manager before the community connection
		// opens.
		sockets.playerId = WebServer.instance.userID;
		sockets.nickName = GameData.nickname;
		sockets.ConnectComm(WebServer.instance.authData.commSvrAddr, WebServer.instance.authData.commSvrKey);
		// Waits until u_mina's status has arrived over that connection.
		RunUntil(() => GameData.userStatuses.ContainsKey("u_mina"));
		UIChampWaitingPanel panel = CreateRoom();
		Tap(panel.btnInviteFriend);
		// Two friends are listed, and both must show as online.
		RunUntil(() => panel.uiInviteCustomGrid.GetComponentsInChildren<UIContentChampionshipInviteFriend>().Length == 2);
		Assert.All(panel.uiInviteCustomGrid.GetComponentsInChildren<UIContentChampionshipInviteFriend>(), f => Assert.True(f.IsOnLine()));

		Tap(panel.btnSendInviteFriendAll);
		UIChampionshipWatingUser[] slots = panel.championshipWatingUsers;
		// The invited friends take slots 1 and 2 in order, and Mina arrives ready.
		RunUntil(() => slots[1].lblID.text == "Mina" && slots[2].lblID.text == "Joon");
		Assert.True(slots[1].goReady.activeSelf);
		Assert.Empty(EngineLoop.exceptions);
	}

	[Fact]
	public void AGuestJoinsByNumberTogglesReadyAndGoesIntoTheGameWhenTheHostStarts()
	{
		List<KeyValuePair<MessageId, ByteBuffer>> got = new List<KeyValuePair<MessageId, ByteBuffer>>();
		SocketConnector mina = Other("u_mina", got);
		FlatBufferBuilder b = new FlatBufferBuilder(256);
		Offset<GamePlayer> player = Player(b, "u_mina", "Mina");
		// Mina creates the room over her raw socket, and its number comes back in her room-info
		// notice.
		b.Finish(C2LS_REQUEST_CREATE_ROOM.CreateC2LS_REQUEST_CREATE_ROOM(b, player, RoomType.RoomType_None, b.CreateString("COOP")).Value);
		mina.Send(MessageId.C2LS_RequestCreateRoom, b.SizedByteArray());
		RunUntil(() => Got(got, MessageId.LS2C_NotifyChangeRoomInfo));
		string number;
		// Read under the lock because Mina's connection may still be adding messages.
		lock (got)
			number = LS2C_NOTIFY_CHANGE_ROOM_INFO.GetRootAsLS2C_NOTIFY_CHANGE_ROOM_INFO(got.Find(m => m.Key == MessageId.LS2C_NotifyChangeRoomInfo).Value).RoomInfo.Value.RoomNumber;

		StartLobby();
		ResourceManager.instance.LoadResource<SceneManager>("SceneManager");
		UIChampWaitingPanel panel = OpenChampionship();
		Tap(Lobby.instance.uiChampPanel.btnParty);
		// 12345 is refused with the invalid-input popup before the real number is tried.
		UIPopupChampRoomInfo.instance.inputRoom.value = "12345";
		Tap(UIPopupChampRoomInfo.instance.btnJoin);
		Assert.Equal(TextDataManager.instance.GetText("POPUP_CHAMPROOMINFO_INVALID_INPUT"), UISystemPopup.instance.lblText.text);
		Tap(UISystemPopup.instance.btnOk);
		UIPopupChampRoomInfo.instance.inputRoom.value = number;
		Tap(UIPopupChampRoomInfo.instance.btnJoin);
		RunUntil(() => panel.gameObject.activeSelf);

		UIChampionshipWatingUser[] slots = panel.championshipWatingUsers;
		// The creator keeps slot 0 and the joining player takes slot 1.
		Assert.Equal("Mina", slots[0].lblID.text);
		Assert.Equal((string)account["player"]["NICKNAME"], slots[1].lblID.text);
		// As a guest, the player gets ready instead of play, and the lock shows as disabled.
		Assert.False(panel.btnPlay.gameObject.activeSelf);
		Assert.True(panel.btnReady.gameObject.activeSelf);
		Assert.False(panel.btnLock.gameObject.activeSelf);
		Assert.True(panel.disableLockObject.activeSelf);

		// Three taps toggle ready on, off and on again, each seen in slot 1 before the next.
		Tap(panel.btnReady);
		RunUntil(() => slots[1].goReady.activeSelf);
		Tap(panel.btnReady);
		RunUntil(() => slots[1].goReady.activeSelf == false);
		Tap(panel.btnReady);
		RunUntil(() => slots[1].goReady.activeSelf);

		// Mina, as host, starts the match with an empty request.
		Send(mina, MessageId.C2LS_RequestStartMatch);
		RunUntil(() => GamePlayData.readyPlayMode == "CHAMPIONSHIP_PARTY");
		Assert.Equal(RoomState.RoomState_Playing, GameData.championshipPartyRoomData.roomState);
		Assert.Equal("u_mina", GamePlayData.GetMultiPlayerPartyCode(0));
		Assert.Equal(2, GameData.championshipPartyPlayerDatas.Count);
		Assert.True(GameData.championshipPartyPlayerDatas["u_mina"].isHost);
		// For the guest, the level is the warp stage itself, with no offset.
		Assert.Equal(GameOptions.GetChampionshipWarpStage(), (int)GamePlayData.readyChampionShipLevel);
		Wait(2f);
		Assert.Empty(EngineLoop.exceptions);
	}

	[Fact]
	public void TheThemeRunHistoryShowsEachRunsRewardWhichIsReceivedOnce()
	{
		StartLobby();
		Lobby.instance.GoThema();
		Tap(Lobby.instance.uiThemaPanel.btnHistory);
		// The history popup is ready once both rows have been filled.
		RunUntil(() => UIPopupThemaHistory.instance.gameObject.activeSelf && UIPopupThemaHistory.instance.GetComponentsInChildren<UIContentThemaHistory>().Length == 2);

		// The latest run first.
		UIContentThemaHistory[] rows = UIPopupThemaHistory.instance.GetComponentsInChildren<UIContentThemaHistory>();
		// The account's first history entry, TR_11, is the forest run whose reward is still open.
		JToken forest = account["themeRun"]["history"][0];
		Assert.Equal(TextDataManager.instance.GetText("TEXT_THEMA_RUN_TITLE_FOREST"), rows[0].lblTitle.text);
		Assert.Equal("52,000", rows[0].lblBestScore.text);
		Assert.Equal("Ruby 10, Gold 3,000", rows[0].lblReward.text);
		Assert.True(rows[0].btnReward.gameObject.activeSelf);
		Assert.Equal(TextDataManager.instance.GetText("POPUP_THEMA_HISTORY_NO_REWARD"), rows[1].lblReward.text);
		Assert.False(rows[1].btnReward.gameObject.activeSelf);
		Assert.Equal("TR_11", (string)forest["themeRunId"]);

		int ruby = GameData.ruby, gold = GameData.gold;
		// Claiming pays 10 rubies and 3,000 gold, updates the lobby's gold bar and turns the row
		// to no reward.
		Tap(rows[0].btnReward);
		RunUntil(() => rows[0].btnReward.gameObject.activeSelf == false);
		Assert.Equal(ruby + 10, GameData.ruby);
		Assert.Equal(gold + 3000, GameData.gold);
		Assert.Equal(Util.GetCommaString(gold + 3000), Lobby.instance.uiPanelCurrency.uiGold.lblCount.text);
		Assert.Equal(TextDataManager.instance.GetText("POPUP_THEMA_HISTORY_NO_REWARD"), rows[0].lblReward.text);

		bool done = false;
		// A fresh history from the server must also mark TR_11 as no longer receptible, so the
		// claim was saved and not only shown.
		WebServer.instance.SendThemeRunHistory(() => done = true);
		RunUntil(() => done);
		Assert.False(GameData.themaRunHistoryDatas.Find(x => x.themaRunId == "TR_11").isReceptible);
	}

	[Fact]
	public void TheSpecialModeOpensItsCardsBehindTheCurtainAndAsksForRubiesOnceTheTicketsAreSpent()
	{
		StartLobby();
		ResourceManager.instance.LoadResource<SceneManager>("SceneManager");
		// Every special ticket is spent first on battle plays, so the special start has to ask for
		// rubies.
		int tickets = (int)account["special"]["specialTicket"];
		int played = 0;
		for (int i = 0; i < tickets; i++)
		{
			WebServer.instance.SendPlayGame(GameData.curPlaySetting.GetPlaySetting(), GameData.curTeamIndex, "BATTLE", 1, () => played++);
		}
		// All play replies must be in before the special mode opens.
		RunUntil(() => played == tickets);

		Lobby.instance.GoSpecial();
		RunUntil(() => Lobby.instance.uiSpecialPanel != null && Lobby.instance.uiSpecialPanel.gameObject.activeSelf);
		UISpecialPanel special = Lobby.instance.uiSpecialPanel;
		// 0 tickets left out of the options' maximum.
		Assert.Equal("0/" + account["options"]["MAX_SPECIAL_TICKET"], special.lblTicket.text);
		// The first opening plays the cards' intro, which the skip button cuts short.
		Assert.True(special.btnSkip.gameObject.activeSelf);
		Assert.True(special.uiBattle.objCover.activeSelf);
		// Two seconds of frames let the intro play out.
		Wait(2f);
		Assert.False(special.btnSkip.gameObject.activeSelf);
		Assert.False(special.uiThema.objCover.activeSelf);
		// The battle card ends 350 left of the middle.
		Assert.Equal(new Vector3(-350f, 0f, 0f), special.uiBattle.transform.localPosition);
		Assert.Equal(TextDataManager.instance.GetText("TEXT_BATTLE_TYPE_" + account["special"]["todayBattleList"][0]["battleType"]), special.uiBattle.lblBattle.text);

		Tap(special.uiBattle.btnSelect);
		// The loading popup opens at once and stays until the battle screen has taken over.
		Assert.True(UIPopupSpecialLoading.instance.gameObject.activeSelf);
		RunUntil(() => Lobby.instance.GetMenuState() == Lobby.MenuState.Battle);
		Assert.True(UIPopupSpecialLoading.instance.gameObject.activeSelf);
		RunUntil(() => UIPopupSpecialLoading.instance.gameObject.activeSelf == false);
		Assert.False(special.gameObject.activeSelf);
		UIBattlePanel battle = Lobby.instance.uiBattlePanel;
		Assert.True(battle.gameObject.activeSelf);

		int ruby = GameData.ruby;
		Tap(battle.btnStart);
		UIPopupSpecialTicket ticket = UIPopupSpecialTicket.instance;
		Assert.True(ticket.gameObject.activeSelf);
		// With no tickets left, the start asks for 10 rubies.
		Assert.Equal(TextDataManager.instance.GetText("POPUP_SPECIAL_TICKET_INFO_1", 10), ticket.lblText1.text);
		Tap(ticket.btnOk);
		// The battle is a match in a room of today's battle, which the Lobby server fills with the
		// league friends whom the Game server runs.
		RunUntil(() => GamePlay.instance != null && GamePlay.instance.uiGamePlayBase.uiBattle != null);
		Assert.Equal(ruby - 10, GameData.ruby);
		Assert.Equal((string)account["playSetting"][0]["character"], (string)GamePlayData.readyCharCode);
		GamePlay game = GamePlay.instance;
		UIGamePlayBattle ui = game.uiGamePlayBase.uiBattle;
		// Four runners, with Mina's name in the second place.
		Assert.Equal(4, game.players.Count);
		Assert.Equal("Mina", ui.playerNames[1].lblPlayerName.text);

		// The run ends in the result with the places; the player's place's reward reaches the account.
		int gold = GameData.gold;
		// Plays the run until the battle result shows.
		GamePlayTestsPlay.Play(() => ui.uiResultBattle.gameObject.activeSelf, true);
		ChampionshipPartyPlayerData me = GameData.championshipPartyPlayerDatas[WebServer.instance.userID];
		Assert.Equal(me.nickName, ui.uiResultBattle.users[me.grade].lblUserName.text);
		// The player's grade indexes the result rows. His gold is what he held plus the run's gold
		// plus the place reward shown in his row.
		Assert.Equal(gold + (int)game.scoreData.GetTotalGold() + int.Parse(ui.uiResultBattle.users[me.grade].lblGold.text), GameData.gold);
		Assert.Empty(EngineLoop.exceptions);
	}

	/// <summary>Runs the last league popup to its close button, through Next when the result has a ranking step.</summary>
	static UIPopupLastLeague RunLastLeague()
	{
		UIPopupLastLeague popup = UIPopupLastLeague.instance;
		// Waits for whichever button comes first; Next appears only when there is a ranking step.
		RunUntil(() => popup.btnNext.gameObject.activeSelf || popup.btnClose.gameObject.activeSelf);
		if (popup.btnNext.gameObject.activeSelf)
		{
			Tap(popup.btnNext);
		}
		RunUntil(() => popup.btnClose.gameObject.activeSelf);
		return popup;
	}

	[Fact]
	public void TheLastLeagueResultOpensOverTheLobbyAtLoginAndCountsUpToWhatTheAccountHolds()
	{
		RestartServerWith("\"tierResult\": \"\"", TIER_RESULT);
		StartLobby();
		JToken league = account["league"];
		int last = (int)league["lastTermGrade"], current = (int)league["termGrade"];
		// Totals before the login reward, from the account file.
		int ruby = (int)account["player"]["RUBY"], gold = (int)account["player"]["GOLD"];
		// The login's term record gives the reward once; the currency bar shows it at once.
		UIPopupLastLeague popup = UnityEngine.Object.FindObjectOfType<UIPopupLastLeague>();
		Assert.True(popup.gameObject.activeSelf);
		Assert.Equal(Lobby.MenuState.Lobby, Lobby.instance.GetMenuState());
		int place = GameData.myChampionshipLastLeagueRanking;
		// The expected rewards are the ruby reward for the last league and place, and the gold
		// reward for the friend count and friend place.
		int rubyReward = ResourceManager.instance.GetChampionshipLeagueReward(last, "RUBY", place);
		int goldReward = ResourceManager.instance.GetChampionshipFriendReward(GameData.GetChampionshipLastLeagueFriendCount(), "GOLD", GameData.myChampionshipLastLeagueFriendRanking);
		Assert.Equal(ruby + rubyReward, GameData.ruby);
		Assert.Equal(Util.GetCommaString(ruby + rubyReward), Lobby.instance.uiPanelCurrency.uiRuby.lblCount.text);
		Assert.Equal(Util.GetCommaString(gold + goldReward), Lobby.instance.uiPanelCurrency.uiGold.lblCount.text);
		Assert.Equal(UIUtil.GetChampionshipLeagueText(last), popup.lblLastLeague.text);

		// The last league's players, best first, then the count-up of the reward, ending at what the
		// account holds although the special mode's reply came after the term record.
		RunUntil(() => popup.btnNext.gameObject.activeSelf);
		Assert.Equal("Mina", popup.uiRankingLastLeague.uiRankings[0].lblUserName.text);
		// The account's place, minus one, indexes the player in the last league's list.
		Assert.Equal(WebServer.instance.userID, GameData.championshipLastLeagueUserDatas[place - 1].userID);
		UIGlobalCurrency count = UIGlobalCurrency.instance;
		// The count-up ends at the account's totals.
		Assert.Equal(Util.GetCommaString(GameData.ruby), count.uiRuby.lblCount.text);
		Assert.Equal("+" + rubyReward, count.lblRubyGain.text);
		Assert.Equal(Util.GetCommaString(GameData.gold), count.uiGold.lblCount.text);
		Assert.Equal(Util.GetCommaString(GameData.exp), count.uiExp.lblCount.text);

		RunLastLeague();
		// Going from the last league to the current one shows as a promotion here.
		Assert.True(popup.promotion.activeSelf);
		Assert.Equal(UIUtil.GetChampionshipLeagueText(current), popup.lblCurrentLeague.text);
		Tap(popup.btnClose);
		Assert.False(popup.gameObject.activeSelf);
		UILobbyButtonChampionship button = Lobby.instance.uiLobby.uiChampionshipButton;
		// The lobby button plays its league change and shows the current league.
		Assert.Equal("UILobby_League_Change", button.animatorLeague.lastState);
		Assert.Equal(UIUtil.GetChampionshipLeagueText(current), button.lblLeague.text);

		// The championship screen afterwards opens no popup and changes no currency.
		OpenChampionship();
		// A second visit opens no popup and pays no reward again.
		Assert.False(popup.gameObject.activeSelf);
		Assert.Equal(ruby + rubyReward, GameData.ruby);
		Assert.Empty(EngineLoop.exceptions);
	}

	[Theory]
	[InlineData("DEMOTION", 3, 2)]
	[InlineData("KEEPING", 2, 2)]
	[InlineData("PROMOTION", 0, 3)]
	public void TheLastLeagueResultShowsPromotionDemotionKeepOrAFirstPlacement(string result_p, int last_p, int current_p)
	{
		// The leagues are set directly and the popup opened by hand, so no server result is
		// needed.
		StartLobby();
		GameData.championshipLastLeague = last_p;
		GameData.championshipLeague = current_p;
		UIPopupLastLeague popup = UIPopupLastLeague.instance;
		popup.Open(GameData.championshipLastLeagueUserDatas, GameData.championshipLastLeagueFriendDatas, result_p);
		RunLastLeague();

		// A last league of 0 means no earlier placement, so the placement animation shows the
		// current league instead of a result.
		Assert.Equal(last_p == 0, popup.placementAnimator.gameObject.activeSelf);
		if (last_p == 0)
		{
			Assert.Equal(UIUtil.GetChampionshipLeagueText(current_p), popup.lblPlacementLeague.text);
		}
		else
		{
			// Otherwise a demotion shows the degradation mark and a keep shows the keep mark, and
			// neither row shows the promotion. The state text uses the degradation key only for
			// DEMOTION.
			Assert.Equal(result_p == "DEMOTION", popup.Degradation.activeSelf);
			Assert.Equal(result_p == "KEEPING", popup.keep.activeSelf);
			Assert.False(popup.promotion.activeSelf);
			Assert.Equal(TextDataManager.instance.GetText(result_p == "DEMOTION" ? "POPUP_LAST_LEAGUE_DEGRADATION" : "POPUP_LAST_LEAGUE_KEEP"), popup.lblState.text);
		}
		// In every case the reward title begins with the current league's name.
		Assert.StartsWith(UIUtil.GetChampionshipLeagueText(current_p), popup.lblRewardTitle.text);
	}
}
