using System;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>Story boss stages started as the story screen starts them, against the server stand-in, run frame by frame.</summary>
public class BossStageTests : EngineTest
{
    readonly GameServer.Server server = new GameServer.Server();
    readonly string accountFile = Path.GetTempFileName();

    public BossStageTests()
    {
        File.Copy(Path.Combine(AppContext.BaseDirectory, "account.json"), accountFile, true);
        server.Start(new GameServer.ServerOptions { FreePorts = true, AccountFile = accountFile });
        Environment.SetEnvironmentVariable("GAME_SERVER", server.web.Address);
    }

    public override void Dispose()
    {
        Environment.SetEnvironmentVariable("GAME_SERVER", null);
        server.Stop();
        File.Delete(accountFile);
        base.Dispose();
    }

    /// <summary>Signs in, starts the region's boss stage as the story screen does and taps through the loading screen and the start.</summary>
    static GamePlay StartBossStage(string region_p)
    {
        Assert.NotNull(EssentialObjectManager.instance);
        KakaoManager.instance.Login((result, msg, desc) => { });
        bool signedIn = false;
        WebServer.instance.SendAuth(KakaoManager.instance.player.PlayerId, new DeviceInfo { Model = "test" }, () => WebServer.instance.SendInit(() => signedIn = true));
        Run(() => signedIn, 60f, true);
        StoryData story = new StoryData(region_p + "11", region_p, "BOSS", "", "", "", "", "", "BG1_1", "1", "BOSS_" + region_p, "", "", "", "", "", "1", "C001", "R001", "P001", "K001", "0", "0", "0", "0", "");
        GamePlay.StartStoryGame(story, GameData.curPlaySetting);
        Run(() => GamePlay.instance != null && GamePlay.instance.players[0] != null, 60f, true);
        UISceneLoadingBoss loading = SceneManager.instance.uiSceneLoadingBoss;
        Run(() => loading.btnStart.gameObject.activeSelf);
        UICamera.Tap(loading.btnStart.gameObject);
        Assert.False(loading.gameObject.activeSelf);
        GamePlay.instance.OnClickJump(null);
        return GamePlay.instance;
    }

    /// <summary>Runs frames (jumping before hurdles) until done_p, at most maxSec_p of game time; isWeb_p waits a little each frame for web replies.</summary>
    static void Run(Func<bool> done_p, float maxSec_p = 60f, bool isWeb_p = false)
    {
        float end = Time.time + maxSec_p;
        while (!done_p() && Time.time < end)
        {
            if (isWeb_p) Thread.Sleep(1);
            if (GamePlay.instance != null && GamePlay.instance.players != null && GamePlay.instance.players[0] != null)
            {
                Player runner = GamePlay.instance.players[0];
                if (runner.IsAir() == false && GameObjectManager.instance.GetUsingHurdles_InCamera().Exists(h => h.GetX() > runner.GetX() && h.GetX() - runner.GetX() < 4f))
                {
                    runner.Jump();
                }
            }
            EngineLoop.Frame();
        }
        Assert.True(done_p());
    }

    [Fact]
    public void TheQubeOpensGrowsByItsHealthStepsAndItsFullHealthEndsTheStageWithItsRewards()
    {
        GamePlay game = StartBossStage("D");
        BossD boss = (BossD)GameObjectManager.instance.GetBoss();
        Assert.Equal(BossCommon.BossType.Qube, boss.GetBossType());
        Assert.Equal(0f, boss.GetHealth());
        Assert.Equal(100f, boss.GetMaxHealth());
        UIGamePlayBossD ui = game.uiGamePlayBase.uiBossD;
        Run(() => ui.bossIntro.gameObject.activeSelf, 5f);
        Run(() => boss.IsOver() == false && ui.bossInfo.gameObject.activeSelf, 10f);
        Run(() => boss.GetBerserkStep() == 1, 120f);
        Assert.InRange(boss.GetHealth(), 40f, 42f);
        Run(() => boss.GetBerserkStep() == 2, 120f);
        Assert.InRange(boss.GetHealth(), 80f, 82f);
        Run(() => boss.IsOver(), 120f);
        Assert.Equal(100f, boss.GetHealth());
        Assert.True(GamePlayData.isEndSuccessed, "power " + game.players[0].GetPower() + " x " + game.players[0].GetX() + " t " + GamePlay.time + " " + string.Join(";", EngineLoop.exceptions));
        Run(() => GameData.lastPlayedStoryBossData != null && ui.uiResultBoss.btnBattle != null && game.bossD_Ruby == boss.GetBossItemCount(0), 20f, true);
        Assert.Empty(EngineLoop.exceptions);
    }
}
