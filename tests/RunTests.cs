/*
 * Drives whole runs in the engine against a server started for each test instance. SignIn goes
 * through auth, init and the special-mode data, then adds the SocketManager. The battle helper
 * finds a lobby server, opens a room, invites, starts the match and loads the game scene, and
 * every socket message is kept in received so LastRoom can read the newest room state. Each test
 * then waits on game conditions through Run, checks the result screen and the account, and
 * requires that the engine loop logged no exceptions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Google.FlatBuffers;
using UnityEngine;
using WR3.Protocol;
using Xunit;

/// <summary>
/// Multiplayer runs against the server stand-in (in-process, on a copy of the account file): a
/// battle with an invited friend whom the Game server runs, and a theme run alone, each to its
/// result screen.
/// </summary>
public class RunTests : ServerTest
{
	/// <summary>
	/// Every message SocketManager hands to onReceive, in arrival order. It fills only once the
	/// battle helper sets that callback.
	/// </summary>
	readonly List<KeyValuePair<MessageId, ByteBuffer>> received = new List<KeyValuePair<MessageId, ByteBuffer>>();

	public RunTests()
	{
		// xUnit creates a new instance for each test, so each test gets its own server started
		// here.
		StartServer();
	}

	static void Run(Func<bool> done_p, bool isJumping_p = true)
	{
		// The helpers pass a condition that turns true once the awaited step is done; isJumping_p
		// goes through unchanged, and the sign-in and room steps pass false.
		GamePlayTestsPlay.Play(done_p, isJumping_p);
	}

	/// <summary>
	/// Signs in and reads the special modes' data, as the boot and the lobby do; the lobby scene
	/// itself stays closed, so that a room's start is left to the test.
	/// </summary>
	void SignIn()
	{
		Assert.NotNull(EssentialObjectManager.instance);
		// The login callback is ignored; the player id left on the login manager is read at once
		// for SendAuth.
		KakaoManager.instance.Login((result, msg, desc) => { });
		bool done = false;
		// The requests are chained through their callbacks: init is sent only after auth answers,
		// and done turns true only after the special-mode data arrive.
		WebServer.instance.SendAuth(KakaoManager.instance.player.PlayerId, new DeviceInfo { Model = "test" },
			() => WebServer.instance.SendInit(() => WebServer.instance.SendSpecialModeDatas(() => done = true)));
		Run(() => done, false);
		new GameObject("SocketManager").AddComponent<SocketManager>();
	}

	GameRoom LastRoom()
	{
		// Last with a predicate throws if no room-info notification has arrived yet, so callers
		// wait for one first.
		return LS2C_NOTIFY_CHANGE_ROOM_INFO.GetRootAsLS2C_NOTIFY_CHANGE_ROOM_INFO(received.Last(m => m.Key == MessageId.LS2C_NotifyChangeRoomInfo).Value).RoomInfo.Value;
	}

	/// <summary>
	/// Opens a battle room on the Lobby server, invites the friend Mina (the server runs her) and
	/// starts the match; then the game scene loads with the room's players as the lobby starts a
	/// match (Lobby.StartChampionshipGame), in the special mode's battle.
	/// </summary>
	void StartBattleWithMina()
	{
		SocketManager sockets = SocketManager.instance;
		// Identity and callback are set before any connection, so the first room-info notification
		// is recorded.
		sockets.playerId = WebServer.instance.userID;
		sockets.nickName = GameData.nickname;
		sockets.character = GameData.curPlaySetting.character;
		sockets.onReceive = (type, id, buffer) => received.Add(new KeyValuePair<MessageId, ByteBuffer>(id, buffer));
		bool found = false;
		WebServer.instance.SendFindLobbyServer(GamePlay.BATTLE_MODE, "-1", () => found = true);
		Run(() => found, false);
		// The find request fills gameSvrAddr, which must match the test server's game address.
		Assert.Equal(server.GameAddress, sockets.gameSvrAddr);
		sockets.RequestConnectLobby();
		Run(() => received.Any(m => m.Key == MessageId.LS2C_NotifyChangeRoomInfo), false);

		bool invited = false;
		// Two ids are invited, but the room ends with two players, so only u_mina joins. Waiting
		// for a slot-appear message makes sure that player is in before the match starts.
		WebServer.instance.SendChampInviteFriend(LastRoom().RoomNumber, new List<string> { "u_mina", "u_nobody" }, () => invited = true);
		Run(() => invited && received.Any(m => m.Key == MessageId.LS2C_CharacterSlotAppear), false);
		sockets.RequestStartMatch(null);
		// The start shows as RoomState_Playing in a later notification, and only then is the game
		// socket awaited.
		Run(() => received.Any(m => m.Key == MessageId.LS2C_NotifyChangeRoomInfo && LastRoom().RoomState == RoomState.RoomState_Playing), false);
		Run(() => sockets.IsConnected(SocketConnector.TYPE_GAME), false);

		GameRoom room = LastRoom();
		Assert.Equal(2, room.PlayerListLength);
		// Cleared first so no entry from an earlier room remains. Each entry is keyed by playerId,
		// which the tests use to find the player and u_mina.
		GameData.championshipPartyPlayerDatas.Clear();
		for (int i = 0; i < room.PlayerListLength; i++)
		{
			ChampionshipPartyReadyPlayerData player = new ChampionshipPartyReadyPlayerData(room.PlayerList(i).Value);
			GameData.championshipPartyPlayerDatas[player.playerId] = new ChampionshipPartyPlayerData(player);
		}
		PlaySetting setting = GameData.curPlaySetting;
		// The player's current play setting fills the single-player data, then u_mina is added as
		// the other runner with two empty strings.
		GamePlayData.SetGamePlayDatas(GamePlay.BATTLE_MODE, null, setting.character, setting.ride, setting.pet, setting.capsule);
		GamePlayData.SetMultiGamePlayDatas("u_mina", string.Empty, string.Empty);
		SceneManager.instance.LoadGamePlayScene(SceneManager.LOADING_TYPE.NORMAL, true);
		Run(() => GamePlay.instance != null && GamePlay.instance.uiGamePlayBase.uiBattle != null, false);
	}

	[Fact]
	public void ABattleWithAnInvitedFriendEndsInTheResultWithThePlacesOfTheRun()
	{
		SignIn();
		// Gold is read before the run so the final check can add the run's gold and the place
		// reward to it.
		int gold = GameData.gold;
		StartBattleWithMina();
		GamePlay game = GamePlay.instance;
		UIGamePlayBattle battle = game.uiGamePlayBase.uiBattle;
		Assert.True(game.IsSurvivorMode());
		Assert.Equal(2, game.players.Count);
		Assert.Equal("Mina", battle.playerNames[1].lblPlayerName.text);
		Assert.True(battle.uiWaitingInfo.gameObject.activeSelf);

		// Mina comes in where the player stands once his run has loaded; then the start sign plays.
		Run(() => battle.uiWaitingInfo.gameObject.activeSelf == false, false);
		// Right after the waiting panel hides, both runners stand at the same x, and the friend's
		// entry holds point 3.
		Assert.Equal(game.players[0].GetX(), game.players[1].GetX());
		Assert.Equal(3, GameData.championshipPartyPlayerDatas["u_mina"].point);
		// Runs with jumping until the player moves and the friend is more than 10 units past
		// START_X. The player is ahead then, so the rank reads 1st.
		Run(() => game.players[0].GetNowSpeed() > 0f && game.players[1].GetX() > GamePlay.START_X + 10f);
		Assert.True(battle.uiGameBattleInfo.gameObject.activeSelf);
		Assert.True(battle.playerNames[1].gameObject.activeSelf);
		Assert.True(game.players[1].GetX() < game.players[0].GetX());
		Assert.Equal("1st", battle.uiGameBattleInfo.lblRank.text);

		UIResultBattle result = battle.uiResultBattle;
		Run(() => result.gameObject.activeSelf);
		ChampionshipPartyPlayerData me = GameData.championshipPartyPlayerDatas[WebServer.instance.userID];
		ChampionshipPartyPlayerData mina = GameData.championshipPartyPlayerDatas["u_mina"];
		Assert.Equal(PLAYER_STATE.FINISH, me.state);
		Assert.True(mina.state == PLAYER_STATE.FINISH || mina.state == PLAYER_STATE.RETIRE);
		Assert.Equal(new[] { 0, 1 }, new[] { me.grade, mina.grade }.OrderBy(g => g));
		// The player is first when the friend retired or his playTime is smaller. For example,
		// with both finishing at 30 against 32, me.grade is 0 and the friend's grade is 1.
		Assert.Equal(mina.state == PLAYER_STATE.RETIRE || me.playTime < mina.playTime ? 0 : 1, me.grade);
		Assert.True(mina.distanceMeter <= me.distanceMeter);

		// The rows in their places, with each place's reward.
		ChampionshipPartyPlayerData first = me.grade == 0 ? me : mina;
		Assert.Equal(first.nickName, result.users[0].lblUserName.text);
		Assert.True(result.users[0].objUserRank.activeSelf);
		// First place shows 1500 gold and second 1000, whoever takes them. The third row shows
		// "???" because there are only two runners.
		Assert.Equal("1500", result.users[0].lblGold.text);
		Assert.Equal("1000", result.users[1].lblGold.text);
		Assert.Equal("30", result.users[0].lblGuildExp.text);
		Assert.Equal("Night Runners", mina.guildName);
		Assert.True(result.users[1].objUserRewardGuildCoin.activeSelf);
		Assert.Equal("???", result.users[2].lblUserStatus.text);
		Assert.False(game.players[0].IsActivated());

		// The place's reward reached the account with the run's gold; the room waits again.
		Assert.Equal(gold + (int)game.scoreData.GetTotalGold() + (me.grade == 0 ? 1500 : 1000), GameData.gold);
		// The room goes back to RoomState_None before the close tap, and the tap leads back to the
		// lobby.
		Run(() => LastRoom().RoomState == RoomState.RoomState_None, false);
		Wait(0.1f);
		Assert.True(UICamera.Tap(result.btnClose.gameObject));
		Run(() => Lobby.instance != null, false);
		Assert.Empty(EngineLoop.exceptions);
	}

	[Fact]
	public void APlayerHeldBackWhenHisFriendFinishesRetiresAsTheCountdownRunsOut()
	{
		SignIn();
		StartBattleWithMina();
		GamePlay game = GamePlay.instance;
		UIGameFinish gameFinish = game.uiGamePlayBase.uiBattle.uiGameFinish;
		Run(() => game.players[0].GetX() > GamePlay.START_X + 5f, false);
		// A jump, then a retire hit stop once landed, holds the player back while the friend runs
		// on to the finish.
		game.players[0].Jump();
		Run(() => game.players[0].IsAir() == false, false);
		game.players[0].HitStopTrigger(HIT_STOP_MODE.RETIRE, 0f, 0f, true, null, null);

		ChampionshipPartyPlayerData me = GameData.championshipPartyPlayerDatas[WebServer.instance.userID];
		ChampionshipPartyPlayerData mina = GameData.championshipPartyPlayerDatas["u_mina"];
		Run(() => mina.state == PLAYER_STATE.FINISH, false);
		Run(() => gameFinish.objCountDown.activeSelf, false);
		// 1.5 s after the countdown shows, it reads 8 and the player is still in PLAY. When it
		// runs out, the finish panel shows GAME OVER and the player turns to RETIRE.
		Wait(1.5f);
		Assert.Equal("8", gameFinish.lblCountDown.text);
		Assert.Equal(PLAYER_STATE.PLAY, me.state);
		Run(() => gameFinish.objFinish.activeSelf, false);
		Assert.Equal("GAME OVER", gameFinish.lblFinish.text);
		Run(() => me.state == PLAYER_STATE.RETIRE, false);

		UIResultBattle result = game.uiGamePlayBase.uiBattle.uiResultBattle;
		Run(() => result.gameObject.activeSelf, false);
		// The retired player places behind the finisher: the friend gets 0, the player 1, and the
		// second row reads RETIRE.
		Assert.Equal(new[] { 0, 1 }, new[] { mina.grade, me.grade });
		Assert.Equal("Mina", result.users[0].lblUserName.text);
		Assert.Equal("RETIRE", result.users[1].lblUserStatus.text);
		Run(() => LastRoom().RoomState == RoomState.RoomState_None, false);
		Assert.Empty(EngineLoop.exceptions);
	}

	[Fact]
	public void AChampionshipRunAloneCountsItsScoreThenItsGoldWithTheStagesBonus()
	{
		SignIn();
		int gold = GameData.gold;
		// A best score of 100 is low enough for the run to set a new record, and the gold bonus of
		// 5 appears as "+5%".
		GameData.myChampionshipBestScore = 100f;
		GamePlayData.readyChampionShipGoldBonus = 5f;
		GamePlay.StartGame(GamePlay.CHAMPIONSHIP_MODE, "STAGE_1");
		Run(() => GamePlay.instance != null && GamePlay.instance.uiGamePlayBase.uiChamp != null, false);
		GamePlay game = GamePlay.instance;
		UIResultChampionship result = game.uiGamePlayBase.uiChamp.uiResultChamp;
		Assert.Null(game.uiGamePlayBase.uiChamp.uiResultThemaRun);
		Run(() => result.gameObject.activeSelf);
		// Next stays hidden while the result counts up and shows once it is done.
		Assert.False(result.btnNext.gameObject.activeSelf);

		Run(() => result.btnNext.gameObject.activeSelf, false);
		float baseGold = game.scoreData.GetBaseGold();
		// The bonus is 5% of the base gold rounded down. A base of 1234 gives 61.7, floored to 61,
		// for 1295 in all, which the label and the account must both show.
		float bonusGold = Mathf.Floor(baseGold * 0.05f);
		Assert.Equal(Util.GetCommaString(Mathf.RoundToInt(game.scoreData.GetTotalScore())), result.uiScore.lblScore.lblValue.text);
		Assert.True(result.uiScore.objNewRecord.activeSelf);
		Assert.Equal(Util.GetCommaString(baseGold + bonusGold), result.uiScore.lblGold.lblValue.text);
		Assert.EndsWith("+5%", result.uiScore.lblBonus.text);
		Assert.Equal(gold + (int)(baseGold + bonusGold), GameData.gold);
		Assert.True(UICamera.Tap(result.btnNext.gameObject));
		Run(() => Lobby.instance != null, false);
		Assert.Empty(EngineLoop.exceptions);
	}

	[Fact]
	public void AThemeRunAloneShowsItsScoreAndItsPlaceInTheThemeLeague()
	{
		SignIn();
		GamePlay.StartGame(GamePlay.THEMA_RUN_MODE, "STAGE_1");
		Run(() => GamePlay.instance != null && GamePlay.instance.uiGamePlayBase.uiChamp != null, false);
		GamePlay game = GamePlay.instance;
		UIResultThemaRun result = game.uiGamePlayBase.uiChamp.uiResultThemaRun;
		Run(() => result.gameObject.activeSelf);

		long score = (long)game.scoreData.GetTotalScore();
		// The place is 1 plus the number of other league users whose term score beats this run, so
		// two of them above gives place 3. The player's own league entry is left out of the count.
		int place = 1 + GameData.themaRunLeagueUserDatas.Count(u => u.userID != WebServer.instance.userID && u.trTermScore > score);
		Assert.Equal(3, GameData.themaRunLeagueUserDatas.Count);
		Run(() => result.btnSkip.gameObject.activeSelf, false);
		Assert.True(UICamera.Tap(result.btnSkip.gameObject));
		// After the skip tap, the ranking, bar and score must already show their final values.
		Assert.Equal(place.ToString(), result.lblRanking.text);
		// The bar runs from 1 at place 1 down to 0 at place 50: place 3 gives 47 / 49 ≈ 0.959,
		// compared to three decimals.
		Assert.Equal((50f - place) / 49f, result.sldProgressOut.value, 3);
		Assert.Equal(Util.GetCommaString(Mathf.RoundToInt(game.scoreData.GetTotalScore())), result.lblScore.lblValue.text);
		Assert.True(result.btnClose.gameObject.activeSelf);
		Assert.Empty(EngineLoop.exceptions);
	}
}
