using System;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>Story boss stages started as the story screen starts them, against the server stand-in, run frame by frame.</summary>
public class BossStageTests : ServerTest
{
    public BossStageTests()
    {
        StartServer();
    }

    /// <summary>Signs in, starts the region's boss stage as the story screen does and taps through the loading screen and the start.</summary>
    static GamePlay StartBossStage(string region_p)
    {
        Assert.NotNull(EssentialObjectManager.instance);
        SignInAsGuest();
        // The region letter plus "01" names the story data, so "D" starts D01; the current play
        // setting supplies the runner.
        GamePlay.StartStoryGame(ResourceManager.instance.GetStoryData(region_p + "01"), GameData.curPlaySetting);
        // Run is called with isWeb_p here so the stage's web replies have time to arrive while the
        // game is built; the 60 seconds are measured on Time.time.
        Run(() => GamePlay.instance != null && GamePlay.instance.players[0] != null, 60f, true);
        UISceneLoadingBoss loading = SceneManager.instance.uiSceneLoadingBoss;
        // With no limit given, this waits up to the default 60 seconds for the start button to
        // show.
        Run(() => loading.btnStart.gameObject.activeSelf);
        UICamera.Tap(loading.btnStart.gameObject);
        // The tap must hide the loading screen within the same call, before any further frame
        // runs.
        Assert.False(loading.gameObject.activeSelf);
        GamePlay.instance.OnClickJump(null);
        return GamePlay.instance;
    }

    /// <summary>Runs frames (jumping before hurdles) until done_p, at most maxSec_p of game time; isWeb_p waits a little each frame for web replies.</summary>
    static void Run(Func<bool> done_p, float maxSec_p = 60f, bool isWeb_p = false)
    {
        // The limit is compared with Time.time, which the loop expects EngineLoop.Frame to move
        // on. With maxSec_p 20 and Time.time 3, the loop stops once Time.time reaches 23.
        float end = Time.time + maxSec_p;
        // done_p is checked before each frame, so a condition that is already true runs no frame
        // at all.
        while (!done_p() && Time.time < end)
        {
            if (isWeb_p) Thread.Sleep(1);
            // While the stage is still loading, the game, its players list or its first entry may
            // be missing, so the jump logic is skipped until all three exist.
            if (GamePlay.instance != null && GamePlay.instance.players != null && GamePlay.instance.players[0] != null)
            {
                Player runner = GamePlay.instance.players[0];
                // Jumps only from the ground, and only for a hurdle in view that is ahead of the
                // runner and less than 4 units away. With the runner at x 7, a hurdle at x 10 (gap
                // 3) makes him jump; one at x 12 (gap 5) does not yet.
                if (runner.IsAir() == false && GameObjectManager.instance.GetUsingHurdles_InCamera().Exists(h => h.GetX() > runner.GetX() && h.GetX() - runner.GetX() < 4f))
                {
                    runner.Jump();
                }
            }
            EngineLoop.Frame();
        }
        // Also reached on timeout, so a condition never met fails here instead of ending the loop
        // quietly.
        Assert.True(done_p());
    }

    [Fact]
    public void TheQubeOpensGrowsByItsHealthStepsAndItsFullHealthEndsTheStageWithItsRewards()
    {
        GamePlay game = StartBossStage("D");
        BossD boss = (BossD)GameObjectManager.instance.GetBoss();
        Assert.Equal(BossCommon.BossType.Qube, boss.GetBossType());
        // The Qube starts at 0 and climbs toward its maximum of 100, so its health grows rather
        // than falls.
        Assert.Equal(0f, boss.GetHealth());
        Assert.Equal(100f, boss.GetMaxHealth());
        UIGamePlayBossD ui = game.uiGamePlayBase.uiBossD;
        // The intro comes first, then the info panel once the boss is running; each step has its
        // own time limit.
        Run(() => ui.bossIntro.gameObject.activeSelf, 5f);
        Run(() => boss.IsOver() == false && ui.bossInfo.gameObject.activeSelf, 10f);
        // Item slot 1 reaching 1 goes with the first crystal pickup effect, checked just below.
        Run(() => boss.GetBossItemCount(1) == 1, 20f);
        Assert.True(ui.bossInfo.effPickupCrystals[0].gameObject.activeSelf);
        // Half a second lets the counting labels catch up before their texts are read.
        Wait(0.5f);
        Assert.Equal(new[] { "2", "1" }, new[] { ui.bossInfo.lblRuby.continuityLabel.text, ui.bossInfo.lblCrystal.continuityLabel.text });
        Assert.NotEqual("0", ui.bossInfo.lblGold.continuityLabel.text);
        // The berserk steps come at about 40 and 80 of the 100 health. Each range allows for what
        // the health gains in the frame that changes the step.
        Run(() => boss.GetBerserkStep() == 1, 120f);
        Assert.InRange(boss.GetHealth(), 40f, 42f);
        Run(() => boss.GetBerserkStep() == 2, 120f);
        Assert.InRange(boss.GetHealth(), 80f, 82f);
        Run(() => boss.IsOver(), 120f);
        Assert.Equal(100f, boss.GetHealth());
        // The message carries the runner's power, position, game time and any caught exceptions,
        // to tell a lost run from a crash.
        Assert.True(GamePlayData.isEndSuccessed, "power " + game.players[0].GetPower() + " x " + game.players[0].GetX() + " t " + GamePlay.time + " " + string.Join(";", EngineLoop.exceptions));
        // Two of item 0 and one of item 1, matching the ruby 2 and crystal 1 the labels showed
        // earlier.
        Assert.Equal(2, boss.GetBossItemCount(0));
        Assert.Equal(1, boss.GetBossItemCount(1));
        int ruby = GameData.ruby;
        // The ruby reward reaches GameData only with the server's reply, so this wait sleeps
        // between frames for the web reply.
        Run(() => GameData.ruby != ruby, 20f, true);
        Assert.Equal(ruby + 2, GameData.ruby);
        Assert.Equal(2L, game.bossD_Ruby);
        Assert.Equal(1L, game.bossD_Crystal);
        // Waits for the result's item labels to fill. Label 0 holds the run's total gold, and
        // labels 1 and 2 hold the ruby and crystal counts.
        Run(() => ui.uiResultBoss.lblBossDItems[1].text != "", 20f);
        Assert.Equal("X " + game.scoreData.GetTotalGold(), ui.uiResultBoss.lblBossDItems[0].text);
        Assert.Equal("X 2", ui.uiResultBoss.lblBossDItems[1].text);
        Assert.Equal("X 1", ui.uiResultBoss.lblBossDItems[2].text);
        Assert.Equal("BossUI_TO_Nemo", ui.uiResultBoss.animator.lastState);
        Assert.Empty(EngineLoop.exceptions);
    }

    [Fact]
    public void TheStarFishSpinsItsItemsThroughThreePhasesWithBonusRoundsAndItsShotItemsBubbleUp()
    {
        GamePlay game = StartBossStage("F");
        BossF boss = (BossF)GameObjectManager.instance.GetBoss();
        Assert.Equal(BossCommon.BossType.StarFish, boss.GetBossType());
        UIGameBossInfoF info = game.uiGamePlayBase.uiBossF.bossInfo;
        // The bubble bullet gauge must show 5 shots within 20 seconds of the start.
        Run(() => info.bossFBulletGauge.lblBullet.text == "5", 20f);
        Assert.True(info.bossFBulletGauge.gameObject.activeSelf);
        Assert.Equal(5, boss.GetBubbleBullet());
        // The spin's gauge shows the time left, its whole seconds cut down beside the fraction.
        Assert.True(info.rideSecGauge.gameObject.activeSelf);
        // Picks a moment when the fraction lies between 0.5 and 0.9, so rounding to two places
        // cannot carry into the whole seconds. At 3.75 the two labels together read 3.75. At 3.999
        // the rounding would give 4.00 while the cut-down whole part still read 3.
        Run(() => boss.GetBossLeftSec() % 1f > 0.5f && boss.GetBossLeftSec() % 1f < 0.9f, 1f);
        Assert.Equal(boss.GetBossLeftSec().ToString("0.00"), info.rideSecGauge.lblLeftTime.text + info.rideSecGauge.lblLeftTime_2.text);
        float gold = game.scoreData.GetTotalGold();
        // One tap on the skill fires a bubble shot, spending one of the five.
        UICamera.Tap(info.bossFSkill.gameObject);
        Assert.Equal(4, boss.GetBubbleBullet());
        Assert.Equal("4", info.bossFBulletGauge.lblBullet.text);
        // The shot bubbles up an item. The first one is a coin whose gold, about 100, is counted
        // into the score at once.
        Run(() => GameObjectManager.instance.GetBubbledBossFItems().Count > 0, 5f);
        Assert.Equal("coin_calculate", GameObjectManager.instance.GetBubbledBossFItems()[0].ItemCode());
        Assert.InRange(game.scoreData.GetTotalGold() - gold, 100f, 101f);
        // The bullet gauge hides when the phase with shots ends.
        Run(() => info.bossFBulletGauge.gameObject.activeSelf == false, 40f);
        Wait(1.6f);
        // Mathf.Abs keeps negative angles in range. For example, -359.5 % 360 is -359.5, its
        // absolute value 359.5 falls in the band within a degree of a full turn, and that is the
        // unwound pose.
        float angle = Mathf.Abs(boss.GetAngle() % 360f);
        Assert.True(angle < 1f || angle > 359f, "the unwound StarFish stands at " + boss.GetAngle());
        // A Hide right after a Show must still win, leaving the gauge inactive.
        info.ShowRideSecGauge();
        info.HideRideSecGauge();
        Assert.False(info.rideSecGauge.gameObject.activeSelf);
        Run(() => boss.IsOver(), 200f);
        Assert.True(GamePlayData.isEndSuccessed);
        UIResultBoss result = game.uiGamePlayBase.uiBossF.uiResultBoss;
        Run(() => result.lblBossDItems[1].text != "", 10f);
        Assert.Equal("BossUI_TO_Nemo", result.animator.lastState);
        Assert.Empty(EngineLoop.exceptions);
    }
}

/// <summary>The boss stages' parts on a stage of their own: the fireballs' clash, the fight-phase duel, the power gauge's shield.</summary>
public class BossPartsTests : EngineTest
{
    static GamePlay LoadStage()
    {
        // A normal run on STAGE_1 with character C001_C1, set before the scene is loaded.
        GamePlayData.SetGamePlayDatas("NORMAL", ResourceManager.instance.GetGameMapData("STAGE_1"), "C001_C1");
        // Marks the run as a test play; this class starts no server.
        GameData.instance.SetTestPlay(true);
        EngineLoop.LoadScene(SceneManager.GAMEPLAY_SCENE);
        // One frame lets the loaded scene start before GamePlay.instance is read.
        EngineLoop.Frame();
        return GamePlay.instance;
    }

    [Fact]
    public void FireballsThatMeetTradeTheirPowerTheStrongerGoesOnSmallerAndEqualOnesBothGo()
    {
        GamePlay game = LoadStage();
        Player player = game.players[0];
        BossEBullet reflect = GameObjectManager.instance.SetNewBossEBullet(BossEBullet.Type.BossEReflect, 100f, 20f, -10f, 30f);
        BossEBullet skill = GameObjectManager.instance.SetNewBossEBullet(BossEBullet.Type.BossESkill, 92f, 15.5f, 10f, 20f);
        // The new skill bullet is expected at scale 1 + 10 × 0.017, that is 1.17, to three places.
        Assert.Equal(1f + 10f * 0.017f, skill.transform.localScale.x, 3);
        // Each Refresh lets a bullet meet whatever it touches; the skill bullet goes first, then
        // the reflect.
        skill.Refresh(player);
        reflect.Refresh(player);
        // Taking the last number as power, 30 less the skill bullet's 20 leaves the 10 checked
        // here. The reflect then shrinks back to scale 1 while the weaker skill bullet disappears.
        Assert.Equal(10f, reflect.GetPower());
        Assert.Equal(1f, reflect.transform.localScale.x, 3);
        Assert.False(skill.gameObject.activeSelf);
        Assert.Equal(5f, player.GetPower() - 145f);

        // A second skill bullet is placed 8 left of and 4.5 below the reflect, close enough to
        // meet it. Its last number, 10, equals the reflect's remaining 10, so the test expects
        // both to disappear.
        BossEBullet other = GameObjectManager.instance.SetNewBossEBullet(BossEBullet.Type.BossESkill, reflect.GetX() - 8f, reflect.GetY() - 4.5f, 10f, 10f);
        other.Refresh(player);
        reflect.Refresh(player);
        Assert.False(reflect.gameObject.activeSelf);
        Assert.False(other.gameObject.activeSelf);
        Assert.Empty(EngineLoop.exceptions);
    }

    static void Press(UIButton button_p, bool isPress_p)
    {
        // Calls the listener's press handler directly, so no hit test decides which object gets
        // the press.
        UIEventListener.Get(button_p.gameObject).onPress(button_p.gameObject, isPress_p);
    }

    [Fact]
    public void TheFightPhaseDealsItsSlotsAndCountsTheMatchedPressesAMissLocksTheButtonsASecond()
    {
        GamePlay game = LoadStage();
        // The plain stage has no boss effects, so the mode effect is filled by hand with the ten
        // loaded effects Effect/BossMode0 to BossMode9.
        GameGlobalEffectManager.instance.modeEffect.effectSources = Enumerable.Range(0, 10).Select(i => ResourceManager.instance.LoadResource<GameGlobalEffect>("Effect/BossMode" + i)).ToArray();
        UIGameBossFightPhase phase = ResourceManager.instance.LoadResource<UIGameBossFightPhase>("UIInGame/UIGameBossFightPhase");
        // Starts under depth panel 11. The asserts after Show expect the buttons to have moved to
        // depth panel 30.
        phase.transform.parent = game.uiGamePlayBase.pnlDepth11;
        EngineLoop.Frame();
        foreach (UIFightPhaseSlot slot in phase.fightPhaseSlots)
        {
            // Five bare objects per slot make indices 0 to 4 exist. The test expects index 4 on a
            // dealt slot, 3 after a matched press and one of 0 to 2 after a miss.
            slot.effects = Enumerable.Range(0, 5).Select(i => new GameObject("effect" + i)).ToArray();
        }
        phase.Init();
        Assert.False(phase.gameObject.activeSelf);
        bool isDirected = false;
        // The callback must fire between 5 and 5.2 seconds after Show.
        phase.Show(() => isDirected = true);
        Wait(5f);
        Assert.False(isDirected);
        Wait(0.2f);
        Assert.True(isDirected, GamePlay.time + " " + phase.gameObject.activeInHierarchy + " " + string.Join(";", EngineLoop.exceptions));
        Assert.Equal(game.uiGamePlayBase.pnlDepth30, phase.pnlFightBtns.transform.parent);

        foreach (UIFightPhaseSlot slot in phase.fightPhaseSlots)
        {
            Assert.True(slot.effects[4].activeSelf);
            // An icon that is neither the fire ball nor the ice ball counts as both, so both
            // buttons are pressed for it.
            bool isFire = slot.spIcon.spriteName != "Boss05_Icon_IceBall";
            bool isIce = slot.spIcon.spriteName != "Boss05_Icon_FireBall";
            if (isFire) Press(phase.btnFightFire, true);
            if (isIce) Press(phase.btnFightIce, true);
            // One frame between press and release lets the phase read the held buttons.
            EngineLoop.Frame();
            Press(phase.btnFightFire, false);
            Press(phase.btnFightIce, false);
            Assert.True(slot.effects[3].activeSelf);
        }
        // Half a second later the first slot is showing again for the next round.
        Wait(0.5f);
        UIFightPhaseSlot first = phase.fightPhaseSlots[0];
        Assert.True(first.gameObject.activeSelf);
        // Presses the button that does not match the first slot's icon: ice for a fire ball, fire
        // otherwise.
        Press(first.spIcon.spriteName == "Boss05_Icon_FireBall" ? phase.btnFightIce : phase.btnFightFire, true);
        Wait(0.2f);
        Press(phase.btnFightFire, false);
        Press(phase.btnFightIce, false);
        Assert.True(first.effects[0].activeSelf || first.effects[1].activeSelf || first.effects[2].activeSelf);
        Assert.Equal("miss", phase.uiAnimator.lastState);
        // Within the locked second, even pressing both buttons must not mark slot 1 as matched.
        Press(phase.btnFightFire, true);
        Press(phase.btnFightIce, true);
        EngineLoop.Frame();
        Assert.False(phase.fightPhaseSlots[1].effects[3].activeSelf);
        Press(phase.btnFightFire, false);
        Press(phase.btnFightIce, false);

        Assert.Equal(4, phase.End());
        phase.Hide();
        // Hide leaves the panel active while it closes; it is gone a second later.
        Assert.True(phase.gameObject.activeSelf);
        Wait(1f);
        Assert.False(phase.gameObject.activeSelf);
        Assert.Empty(EngineLoop.exceptions);
    }

    [Fact]
    public void ThePowerGaugesShieldStaysTwoSecondsOnAStageStartedLateInTheGame()
    {
        // Five seconds pass before the stage loads, so the gauge starts with Time.time near 5. A
        // shield timed from 0, instead of from the effect's start, would already be over.
        Wait(5f);
        GamePlay game = LoadStage();
        UIPowerGauge gauge = ResourceManager.instance.LoadResource<UIPowerGauge>("UIInGame/UIPowerGauge");
        // Both objects are cleared before Init, and the asserts below read effShield, so the test
        // relies on Init or the power effect to supply it again.
        gauge.effectPowerObj = null;
        gauge.effShield = null;
        gauge.Init();
        gauge.StartPowerEffect();
        Wait(1f);
        // Each check follows a Refresh. The shield must be on 1 second after the start and off at
        // 2.1 seconds, past the two seconds it lasts.
        gauge.Refresh();
        Assert.True(gauge.effShield.activeSelf);
        Wait(1.1f);
        gauge.Refresh();
        Assert.False(gauge.effShield.activeSelf);
    }
}
