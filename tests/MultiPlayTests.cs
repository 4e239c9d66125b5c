/*
 * Builds a party in GameData, loads the game scene for a pico or battle mode with no server, and
 * drives the guild HUD, the battle finish countdown and the speed-run places and result directly.
 * AddPartyPlayer encodes each member as a FlatBuffers GamePlayer and stores it in
 * championshipPartyPlayerDatas. LoadParty sets the player's character, adds the party, sets the
 * play data and loads the scene. Tests set points, positions and states on the party data and
 * players, then read them back through GetRanks, RefreshRank and ShowGameResult.
 */
using System.Collections.Generic;
using Google.FlatBuffers;
using UnityEngine;
using WR3.Protocol;
using Xunit;

/// <summary>
/// A multiplayer run's rules in the game scene, its party made up here (no server): pico points,
/// the places of a speed-run battle and the battle result's rows with their rewards.
/// </summary>
public class MultiPlayTests : EngineTest
{
	/// <summary>
	/// The player's own id. LoadParty makes it WebServer's user id, and AddPartyPlayer marks only
	/// this member as the player.
	/// </summary>
	const string ME = "u_me";

	public override void Dispose()
	{
		// GameData is static and outlives each test, so test play, the party and today's battle
		// list are reset before the base cleanup.
		GameData.instance.SetTestPlay(false);
		GameData.championshipPartyPlayerDatas.Clear();
		GameData.todayBattleList = new List<P_BattleInfo>();
		base.Dispose();
	}

	static void AddPartyPlayer(string playerId_p, string nickName_p, string guildName_p)
	{
		// The level 7 written here is what a result row later shows as Rank.7. The flag after it
		// is true only for ME.
		FlatBufferBuilder b = new FlatBufferBuilder(256);
		Offset<PlayerSetting> setting = PlayerSetting.CreatePlayerSetting(b, b.CreateString("C001_C1"), b.CreateString(""), b.CreateString(""), b.CreateString(""));
		b.Finish(GamePlayer.CreateGamePlayer(b, b.CreateString(playerId_p), b.CreateString(nickName_p), b.CreateString(guildName_p), 7, playerId_p == ME,
			PlayerState.PlayerState_Ready, setting, 1).Value);
		GamePlayer player = GamePlayer.GetRootAsGamePlayer(new ByteBuffer(b.SizedByteArray()));
		// Keyed by id, so a repeated id replaces the earlier entry.
		GameData.championshipPartyPlayerDatas[playerId_p] = new ChampionshipPartyPlayerData(new ChampionshipPartyReadyPlayerData(player));
	}

	/// <summary>The player ME with the others in the party, in the game scene of mode_p, waiting for them.</summary>
	static GamePlay LoadParty(string mode_p, params string[] others_p)
	{
		Assert.NotNull(EssentialObjectManager.instance);
		// A socket manager is made and the user id set to ME before the scene loads.
		new GameObject("SocketManager").AddComponent<SocketManager>();
		WebServer.instance.userID = ME;
		// The player's own character, as the player data holds it: the HUD shows its face.
		GameData.characterDataList = new List<CharacterData> { new CharacterData("C001", new P_Character()) };
		GameData.championshipPartyPlayerDatas.Clear();
		AddPartyPlayer(ME, "Me", "Night Runners");
		foreach (string other in others_p)
		{
			// Nicknames are the ids in upper case, so u_b shows as U_B; u_c alone gets no guild
			// name.
			AddPartyPlayer(other, other.ToUpper(), other == "u_c" ? "" : "Sky Dashers");
		}
		GamePlayData.SetGamePlayDatas(mode_p, ResourceManager.instance.GetGameMapData("STAGE_1"), "C001_C1");
		List<string> codes = new List<string>(others_p);
		// Three empty strings pad the list so codes[0] to codes[2] always exist; with only u_a,
		// the call gets u_a and two empty strings.
		codes.AddRange(new[] { "", "", "" });
		GamePlayData.SetMultiGamePlayDatas(codes[0], codes[1], codes[2]);
		EngineLoop.LoadScene(SceneManager.GAMEPLAY_SCENE);
		// One frame lets the scene start before GamePlay.instance is read.
		EngineLoop.Frame();
		return GamePlay.instance;
	}

	[Fact]
	public void PicoPointsGoByTheirCodeDoubleWhenBigAndFloatFromWhereTheyWereTaken()
	{
		GamePlay game = LoadParty(GamePlay.PICO_MODE, "u_a");
		UIGamePlayGuild guild = game.uiGamePlayBase.uiGuild;
		UIGameGuildPico pico = guild.uiGameGuildPico;
		ChampionshipPartyPlayerData me = GameData.championshipPartyPlayerDatas[ME];
		Vector3 where = game.players[0].transform.position;

		// A plain PCO_1 adds 1: the HUD shows 1, and a white +1 floater appears at font size 30.
		guild.AddPicoPoint("PCO_1", false, where);
		Assert.Equal(1, me.point);
		Assert.Equal("1", pico.lblPoint.text);
		UIGameGuildPicoPoint floater = Object.FindObjectOfType<UIGameGuildPicoPoint>();
		Assert.Equal("+1", floater.lblPicoPoint.text);
		Assert.Equal(Util.HexToColor("ffffff"), floater.lblPicoPoint.color);
		Assert.Equal(30, floater.lblPicoPoint.fontSize);

		// Big PCO_3 gives +10, plain PCO_2 gives −3 and big MONS_1_1 gives 0, so the total is 1 +
		// 10 − 3 + 0 = 8, with one floater per point added.
		guild.AddPicoPoint("PCO_3", true, where);
		guild.AddPicoPoint("PCO_2", false, where);
		guild.AddPicoPoint("MONS_1_1", true, where);
		Assert.Equal(1 + 10 - 3, me.point);
		Assert.Equal("8", pico.lblPoint.text);
		List<UIGameGuildPicoPoint> floaters = new List<UIGameGuildPicoPoint>(Object.FindObjectsOfType<UIGameGuildPicoPoint>());
		Assert.Equal(4, floaters.Count);
		// The +10 floater has its own colour and font size 50; the −3 floater has a different
		// colour.
		UIGameGuildPicoPoint golden = floaters.Find(f => f.lblPicoPoint.text == "+10");
		Assert.Equal(Util.HexToColor("F7D02E"), golden.lblPicoPoint.color);
		Assert.Equal(50, golden.lblPicoPoint.fontSize);
		Assert.Equal(Util.HexToColor("d4ff4e"), floaters.Find(f => f.lblPicoPoint.text == "-3").lblPicoPoint.color);
		Assert.Contains(floaters, f => f.lblPicoPoint.text == "0");

		// The points rise and fade, then go; the most points lead.
		float startY = golden.GetY();
		Wait(0.5f);
		Assert.True(golden.GetY() > startY);
		Wait(0.5f);
		Assert.DoesNotContain(floaters, f => f.gameObject.activeSelf);
		// GetRanks gives each player's place, counting from 0. The player leads 8 to 0; after u_a
		// gains 9, u_a leads 9 to 8 and the places swap.
		Assert.Equal(new[] { 0, 1 }, game.GetRanks());
		GameData.championshipPartyPlayerDatas["u_a"].AddPoint(9);
		Assert.Equal(new[] { 1, 0 }, game.GetRanks());

		// A test play's count never goes below 0.
		GameData.instance.SetTestPlay(true);
		// Init_Test resets the HUD count. Big PCO_2 would take it below zero but it shows 0, then
		// PCO_1 brings it to 1; the party point stays at 8.
		guild.Init_Test();
		guild.AddPicoPoint("PCO_2", true, where);
		Assert.Equal("0", pico.lblPoint.text);
		guild.AddPicoPoint("PCO_1", false, where);
		Assert.Equal("1", pico.lblPoint.text);
		Assert.Equal(8, me.point);
		Assert.Empty(EngineLoop.exceptions);
	}

	[Fact]
	public void ABattlesPlayerWhoDoesNotJumpWithinFiveSecondsGoesDown()
	{
		GamePlay game = LoadParty(GamePlay.BATTLE_MODE, "u_a");
		UIGameFinish gameFinish = game.uiGamePlayBase.uiBattle.uiGameFinish;
		// With no jump, the countdown reads 3 at 1.5 s, and by 5.1 s the player is down and the
		// finish panel hidden.
		gameFinish.StartJumpCheckPlayerProcess();
		Wait(1.5f);
		Assert.True(gameFinish.objCountDown.activeSelf);
		Assert.Equal("3", gameFinish.lblCountDown.text);
		Wait(3.6f);
		Assert.True(game.players[0].IsDie());
		Assert.False(gameFinish.gameObject.activeSelf);
		Assert.Empty(EngineLoop.exceptions);
	}

	[Fact]
	public void TheMatchEndCountdownTakesOverFromTheJumpCheck()
	{
		GamePlay game = LoadParty(GamePlay.BATTLE_MODE, "u_a");
		UIGameFinish gameFinish = game.uiGamePlayBase.uiBattle.uiGameFinish;
		gameFinish.StartJumpCheckPlayerProcess();
		Wait(1f);
		// The match-end countdown starts 1 s into the jump check.
		gameFinish.ShowGameFinishCountDown(GamePlay.FINISH_COUNTDOWN_SEC, true);
		// Past the jump check's five seconds the match-end count goes on, and ends the match.
		Wait(4.5f);
		Assert.True(gameFinish.objCountDown.activeSelf);
		Assert.Equal("5", gameFinish.lblCountDown.text);
		// Six seconds later the finish panel shows GAME OVER.
		Wait(6f);
		Assert.True(gameFinish.objFinish.activeSelf);
		Assert.Equal("GAME OVER", gameFinish.lblFinish.text);
		Assert.Empty(EngineLoop.exceptions);
	}

	[Fact]
	public void ASpeedRunPlacesTheFinishedByTimeThenTheOthersByDistanceAndItsResultShowsEachPlacesReward()
	{
		// A SPEED battle today makes this a speed run. The rewards hold one entry per place, first
		// to fourth.
		GameData.todayBattleList = new List<P_BattleInfo> { new P_BattleInfo { battleType = "SPEED" } };
		GameData.battleRewardDatas = new List<BattleRewardData> { new BattleRewardData("EXP:120,GOLD:1500,GXP:30,GCOIN:20"),
			new BattleRewardData("EXP:90,GOLD:1000"), new BattleRewardData("GOLD:600,GCOIN:5"), new BattleRewardData("GOLD:300") };
		GamePlay game = LoadParty(GamePlay.BATTLE_MODE, "u_a", "u_b", "u_c");
		UIGamePlayBattle battle = game.uiGamePlayBase.uiBattle;
		Assert.True(game.IsSpeedRunMode());
		Assert.Equal(4, game.players.Count);
		// Three rank markers, one for each other player.
		Assert.Equal(3, battle.playerRanksFront.Count);

		Dictionary<string, ChampionshipPartyPlayerData> party = GameData.championshipPartyPlayerDatas;
		// u_b finished in 7.996 s, ahead of u_a in 9.5 s, and u_c at 50 is ahead of the player by
		// distance. In player order ME, u_a, u_b, u_c the places are 3, 1, 0, 2.
		game.players[1].SetMultiPlayerPos(160f, 1.6f);
		game.players[2].SetMultiPlayerPos(160f, 1.6f);
		game.players[3].SetMultiPlayerPos(50f, 1.6f);
		party["u_a"].SetState(PLAYER_STATE.FINISH, 9.5f);
		party["u_b"].SetState(PLAYER_STATE.FINISH, 7.996f);
		int[] ranks = game.GetRanks();
		Assert.Equal(new[] { 3, 1, 0, 2 }, ranks);

		// The player is last: the three ahead are out of sight on the right.
		battle.RefreshRank(ranks);
		Assert.Equal("4th", battle.uiGameBattleInfo.lblRank.text);
		Assert.True(battle.playerRanksFront.TrueForAll(r => r.gameObject.activeSelf));
		Assert.True(battle.playerRanksBack.TrueForAll(r => r.gameObject.activeSelf == false));
		// With u_c moved back to 10, only two markers stay in front.
		game.players[3].SetMultiPlayerPos(10f, 1.6f);
		battle.RefreshRank(game.GetRanks());
		Assert.Equal(2, battle.playerRanksFront.FindAll(r => r.gameObject.activeSelf).Count);

		// The result: the finished by time, then the one who went down, then the player who retired.
		party["u_c"].SetState(PLAYER_STATE.DIE, 5f);
		party[ME].SetState(PLAYER_STATE.RETIRE, 6f);
		string[] ids = { ME, "u_a", "u_b", "u_c" };
		for (int i = 0; i < ids.Length; i++)
		{
			// Each result takes its place from the ranks computed before u_c moved, and its
			// distance from the player's x, floored.
			party[ids[i]].SetResult(ranks[i], Mathf.FloorToInt(game.players[i].GetX()));
		}
		battle.ShowGameResult();
		UIResultBattleUser[] rows = battle.uiResultBattle.users;
		// Rows run by place: the two who finished by time, then u_c, who went down, then the
		// player, who retired.
		Assert.Equal(new[] { "U_B", "U_A", "U_C", "Me" }, System.Array.ConvertAll(rows, r => r.lblUserName.text));
		Assert.True(rows[0].objUserRank.activeSelf);
		Assert.True(rows[1].objUserRank2nd.activeSelf);
		Assert.True(rows[2].objUserRank3rd.activeSelf);
		// 7.996 s shows as 8.00: the fraction rounds up into the whole seconds.
		Assert.Equal("8", rows[0].lblPlayTimeSec.text);
		Assert.Equal(".00", rows[0].lblPlayTimeMilSec.text);
		Assert.Equal("9", rows[1].lblPlayTimeSec.text);
		Assert.Equal(".50", rows[1].lblPlayTimeMilSec.text);
		// Gold and EXP come from each place's reward string; places 3 and 4 list no EXP, so they
		// show 0.
		Assert.Equal(new[] { "1500", "1000", "600", "300" }, System.Array.ConvertAll(rows, r => r.lblGold.text));
		Assert.Equal(new[] { "120", "90", "0", "0" }, System.Array.ConvertAll(rows, r => r.lblExp.text));
		// Only first place's reward shows guild coin, 20. u_c has no guild, so its guild-EXP part
		// hides and its name label shows the no-guild text.
		Assert.Equal("20", rows[0].lblGuildCoin.text);
		Assert.True(rows[0].objUserRewardGuildCoin.activeSelf);
		Assert.False(rows[2].objUserRewardGuildExp.activeSelf);
		Assert.Equal(TextDataManager.instance.GetText("TEXT_GUILD_NOT_EXIST"), rows[2].lblGuildName.text);
		// The retired player's row shows RETIRE, its own top colour, and Rank.7 from the level
		// written in AddPartyPlayer.
		Assert.Equal("RETIRE", rows[3].lblUserStatus.text);
		Assert.True(rows[3].objUserRetire.activeSelf);
		Assert.Equal(Util.HexToColor("F0A10C"), rows[3].sprBgTop.color);
		Assert.Equal("Rank.7", rows[3].lblLevel.text);
		Assert.Empty(EngineLoop.exceptions);
	}
}
