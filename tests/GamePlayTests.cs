/*
 * Loads the game play scene on stage STAGE_1 and steps it frame by frame through EngineLoop. It
 * checks hit boxes, item reach, gold and score, the start sign, running and jumping, the power
 * gauge, invincibility after a hit, stomp combos and the rainbow path. GamePlayTests run a test
 * play with no account. GamePlayWebTests sign in as a guest after StartServer, start from the
 * lobby and follow the run back to the lobby. Both steer the runner through
 * GamePlayTestsPlay.Play, which can press Space before obstacles.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>The game play scene: the stage in Resources/GameMap/STAGE_1 run frame by frame, its field objects and HUD.</summary>
public class GamePlayTests : EngineTest
{
    static GamePlay LoadStage()
    {
        Assert.NotNull(EssentialObjectManager.instance);
        // Stage data and character must be set on GamePlayData before the scene loads; the single
        // frame after the load lets GamePlay create its instance and players.
        GamePlayData.SetGamePlayDatas("NORMAL", ResourceManager.instance.GetGameMapData("STAGE_1"), "C001_C1");
        // No account is signed in: played as a test play, the HUD keeps the face its prefab has.
        GameData.instance.SetTestPlay(true);
        EngineLoop.LoadScene(SceneManager.GAMEPLAY_SCENE);
        EngineLoop.Frame();
        return GamePlay.instance;
    }

    static Player Runner { get { return GamePlay.instance.players[0]; } }

    static void Play(Func<bool> done_p, bool isJumping_p = true) { GamePlayTestsPlay.Play(done_p, isJumping_p); }

    [Fact]
    public void HitBoxesTouchAtTheirEdgesAndTellTheSideAMoverCameFrom()
    {
        FieldHitBox box = new FieldHitBox();
        box.SetBoxRange(-1f, 1f, 2f, 0f);
        // The box spans x 9 to 11 at x 10; the mover is 1 wide, so at x 11.5 its left edge is
        // exactly 11 and still counts as a hit, while at 11.6 a 0.1 gap means no hit.
        box.RefreshData(10f, 0f);
        FieldHitBox mover = new FieldHitBox();
        mover.SetBoxRange(-0.5f, 0.5f, 1f, 0f);

        mover.RefreshData(11.5f, 0.5f);
        Assert.True(box.IsHit(mover));
        mover.RefreshData(11.6f, 0.5f);
        Assert.False(box.IsHit(mover));
        // GetHitDir takes the mover's last step (dx, dy); with no overlap it gives NONE whatever
        // the step.
        Assert.Equal(FieldHitBox.SIDE.NONE, box.GetHitDir(mover, -0.5f, 0f));

        mover.RefreshData(10f, 1.5f);
        // Overlapping while moving down gives TOP, and below while moving up gives BOTTOM; an
        // overlap with no step gives CENTER.
        Assert.Equal(FieldHitBox.SIDE.TOP, box.GetHitDir(mover, 0f, -0.5f));
        mover.RefreshData(10f, 0.8f);
        Assert.Equal(FieldHitBox.SIDE.TOP, box.GetHitDir(mover, 0.5f, -0.6f));
        Assert.Equal(FieldHitBox.SIDE.CENTER, box.GetHitDir(mover, 0f, 0f));
        mover.RefreshData(10f, -0.6f);
        Assert.Equal(FieldHitBox.SIDE.BOTTOM, box.GetHitDir(mover, 0f, 0.2f));

        mover.RefreshData(9.2f, 0.5f);
        // The side comes from the direction of travel: moving right from the left gives LEFT, but
        // moving away while overlapping gives CENTER.
        Assert.Equal(FieldHitBox.SIDE.LEFT, box.GetHitDir(mover, 0.5f, 0f));
        Assert.Equal(FieldHitBox.SIDE.CENTER, box.GetHitDir(mover, -0.5f, 0f));
        mover.RefreshData(10.8f, 0.5f);
        Assert.Equal(FieldHitBox.SIDE.RIGHT, box.GetHitDir(mover, -0.5f, 0f));
    }

    [Fact]
    public void AnItemIsTakenWithinItsReachAndTheRunnerTakesTheCoinsOnItsWay()
    {
        Item item = ResourceManager.instance.LoadResource<Item>("Field/Item_COIN1");
        item.Init(Item.TYPE.COIN1, 10f, 5f);
        // Reach is 2 along either axis from the item at (10, 5); 12.01 is just outside.
        Assert.True(item.IsHitDistance(12f, 5f));
        Assert.True(item.IsHitDistance(10f, 3f));
        Assert.False(item.IsHitDistance(12.01f, 5f));

        GamePlay game = LoadStage();
        Assert.Equal(0f, game.scoreData.GetTotalGold());
        // Without jumping up to x 21, the runner collects 7 coins and leaves none behind. Score is
        // coins times ITEM_SCORE plus the distance run from START_X, compared to 2 decimals.
        Play(() => Runner.GetX() > 21f, false);
        Assert.Equal(7f, game.scoreData.GetTotalGold());
        Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<Item>(), i => i.GetX() < 21f);
        Assert.Equal(7 * GamePlay.ITEM_SCORE + Runner.GetX() - GamePlay.START_X, game.scoreData.GetTotalScore(), 2);

        Play(() => Runner.GetX() > 25f, false);
        // By x 25 a magnet has been taken just now, so its time left is within 0.1 s of BUFF_SEC.
        Assert.True(Runner.IsMagnet());
        Assert.InRange(Runner.GetSkillLeftSec(Status.STATUS_T.MAGNET), GamePlay.BUFF_SEC - 0.1f, GamePlay.BUFF_SEC);
        Assert.Empty(EngineLoop.exceptions);
    }

    [Fact]
    public void TheRunnerWaitsForTheStartSignThenRunsAndJumpsOnSpaceOrTheButton()
    {
        GamePlay game = LoadStage();
        UIGamePlayCommon hud = game.uiGamePlayBase.uiCommon;
        Assert.Equal("Ready", hud.uiGameStart.lblStart.text);
        Wait(0.5f);
        // The runner holds at START_X while "Ready" shows; by 1.1 s "Go!" shows and it runs 10
        // units in 0.5 s.
        Assert.Equal(GamePlay.START_X, Runner.GetX());

        Wait(0.6f);
        Assert.Equal("Go!", hud.uiGameStart.lblStart.text);
        Assert.Equal("run", Runner.charAni.GetLastAnimationName());
        float x = Runner.GetX();
        Wait(0.5f);
        Assert.Equal(x + 10f, Runner.GetX(), 1);
        Assert.False(hud.uiGameStart.gameObject.activeSelf);

        Input.Press(KeyCode.Space);
        Wait(0.1f);
        Assert.True(Runner.IsAir());
        Assert.Equal("jump", Runner.charAni.GetLastAnimationName());
        // The jump button in the air gives a double jump; a third tap adds no jump, so 0.2 s later
        // the vertical speed has fallen by more than 0.15 s of gravity.
        Assert.True(UICamera.Tap(hud.btnJump.gameObject));
        Wait(0.1f);
        Assert.Equal("double_jump", Runner.charAni.GetLastAnimationName());
        UICamera.Tap(hud.btnJump.gameObject);
        Wait(0.1f);
        Assert.True(Runner.GetMoveDy() < Player.DOUBLE_JUMP_DY - FieldObject.GRAVITY * 0.15f);

        Play(() => Runner.IsAir() == false, false);
        // Landing puts the runner on the ground at the height of one tile and back to "run".
        Assert.Equal(GameObjectManager.TILE_SIZE, Runner.GetY());
        Assert.Equal("run", Runner.charAni.GetLastAnimationName());
        Assert.Empty(EngineLoop.exceptions);
    }

    [Fact]
    public void ThePowerGaugeFollowsThePowerOverTimeAndAHitHurtsOnceWhileItLasts()
    {
        GamePlay game = LoadStage();
        UIPowerGaugeNew gauge = game.uiGamePlayBase.uiCommon.powerGauge;
        Wait(0.1f);
        Assert.InRange(gauge.powerBar.value, 0.1f, 0.6f);
        Wait(1.5f);
        // The gauge fills over about 1.6 s from the start; the bar value here is power divided by
        // 150.
        Assert.InRange(gauge.powerBar.value, 0.97f, 1f);
        Assert.Equal("x2", gauge.lblLife.text);

        float power = Runner.GetPower();
        // The second hit comes while the runner is invincible after the first, so only one DAMAGE
        // is taken.
        game.HitPlayer(Hurdle.DAMAGE, Runner.GetX(), Runner.GetY());
        game.HitPlayer(Hurdle.DAMAGE, Runner.GetX(), Runner.GetY());
        Assert.Equal(power - Hurdle.DAMAGE, Runner.GetPower());
        Assert.Equal("hit", Runner.charAni.GetLastAnimationName());
        Assert.True(game.uiGamePlayBase.uiCommon.damageEffect.body.activeSelf);
        EngineLoop.Frame();
        // The bar eases toward the new power, so one frame later it sits between the old and the
        // new value.
        Assert.InRange(gauge.powerBar.value, (power - Hurdle.DAMAGE) / 150f + 0.05f, power / 150f);
        bool isHidden = false, isShown = false;
        // During invincibility the body blinks, so within 15 frames it must be seen both hidden
        // and shown.
        for (int i = 0; i < 15; i++)
        {
            EngineLoop.Frame();
            isHidden |= Runner.rotationBody.activeSelf == false;
            isShown |= Runner.rotationBody.activeSelf;
        }
        Assert.True(isHidden && isShown);
        Wait(0.1f);
        Assert.InRange(gauge.powerBar.value, (power - Hurdle.DAMAGE - 2f) / 150f, (power - Hurdle.DAMAGE + 3f) / 150f);
        Assert.Equal("run", Runner.charAni.GetLastAnimationName());

        // Once INVINCIBLE_SEC has passed, a hit lands again and the life count reads 1.
        float safeEnd = GamePlay.time + Player.INVINCIBLE_SEC;
        Play(() => GamePlay.time > safeEnd);
        power = Runner.GetPower();
        Assert.True(Runner.rotationBody.activeSelf);
        game.HitPlayer(Hurdle.DAMAGE, Runner.GetX(), Runner.GetY());
        Assert.Equal(power - Hurdle.DAMAGE, Runner.GetPower());
        Assert.Equal(1, Runner.GetLife());
        Assert.Empty(EngineLoop.exceptions);
    }

    [Fact]
    public void StompedMonstersCountInTheComboUntilItsTimeRunsOut()
    {
        GamePlay game = LoadStage();
        Wait(1.2f);
        UIGameCombo combo = game.uiGamePlayBase.uiCommon.combo;
        Assert.False(combo.gameObject.activeSelf);

        for (int i = 0; i < 2; i++)
        {
            Monster monster = ResourceManager.instance.LoadResource<Monster>("Field/MON01");
            monster.Init(Runner.GetX() + 2f, Runner.GetY());
            float score = game.scoreData.GetTotalScore();
            // Each stomp kills the monster and scores MONSTER_SCORE times the combo count, so the
            // second stomp gives twice the first.
            game.StompMonster(monster);
            Assert.True(monster.IsDie());
            Assert.Equal(score + GamePlay.MONSTER_SCORE * (i + 1), game.scoreData.GetTotalScore());
            Wait(0.5f);
        }
        Assert.True(combo.gameObject.activeSelf);
        Assert.Equal("2", combo.lblCombo.text);
        Assert.Contains(game.uiGamePlayBase.uiCommon.etcTexts, text => text.lblEtcText.text == "+200");
        // monstercombo_inplay is only updated when the combo ends: 0 while it runs, 2 after it
        // times out and hides.
        Assert.Equal(0, game.monstercombo_inplay);

        Wait(2f);
        Assert.False(combo.gameObject.activeSelf);
        Assert.Equal(2, game.monstercombo_inplay);
        Assert.Empty(EngineLoop.exceptions);
    }

    [Fact]
    public void TheRainbowPathWidensWithTheRunnerThroughItsZoneAndStaysWhenItEnds()
    {
        CalculateZoneRainbowWay way = ResourceManager.instance.LoadResource<CalculateZoneRainbowWay>("Field/CalculateZoneRainbowWay");
        Player player = ResourceManager.instance.LoadResource<Player>("Player/Player");
        way.Init();
        way.SetLeftSide(10);
        way.SetRightSide(10);
        player.Init(20f, 0f, 15f, 0f);

        // At x 20 the path stays hidden; at 19 it shows 60 wide and at 23 it is 140, 20 per unit
        // of x, with the right side shown. At 30 it keeps 140.
        way.RefreshWay(player);
        Assert.False(way.way.gameObject.activeSelf);
        player.SetX(19f);
        way.RefreshWay(player);
        Assert.True(way.way.gameObject.activeSelf);
        Assert.Equal(60f, way.way.dimensions.x, 3);
        Assert.False(way.rightSide.gameObject.activeSelf);

        player.SetX(23f);
        way.RefreshWay(player);
        Assert.Equal(140f, way.way.dimensions.x, 3);
        Assert.True(way.rightSide.gameObject.activeSelf);
        Assert.False(way.wayEffAni.gameObject.activeSelf);
        player.SetX(30f);
        way.RefreshWay(player);
        Assert.Equal(140f, way.way.dimensions.x, 3);
    }
}

/// <summary>A run started from the lobby against the server stand-in, as the lobby's start button does.</summary>
public class GamePlayWebTests : ServerTest
{
    public GamePlayWebTests()
    {
        // xUnit builds a new instance for each test, so every test starts its own server.
        StartServer();
    }

    void StartFromLobby()
    {
        Assert.NotNull(EssentialObjectManager.instance);
        SignInAsGuest();
        EngineLoop.LoadScene(SceneManager.LOBBY_SCENE);
        // The guest sign-in must come before the lobby; the start call then waits until the stage
        // has its runner. The asserts check the character, the map end at 160 and the music.
        Run(() => Lobby.instance != null);

        GamePlay.StartGame("NORMAL", "STAGE_1");
        Run(() => GamePlay.instance != null && GamePlay.instance.players[0] != null);
        Assert.Equal(GameData.curPlaySetting.character, (string)GamePlayData.readyCharCode);
        Assert.Equal(160f, GameObjectManager.instance.GetMapEndX());
        Assert.True(GamePlay.instance.audioManager.bgmSource.isPlaying);
    }

    /// <summary>
    /// Unlike GamePlayTests.Play, this runs without jumping unless told to.
    /// </summary>
    static void Run(Func<bool> done_p, bool isJumping_p = false)
    {
        GamePlayTestsPlay.Play(done_p, isJumping_p);
    }

    [Fact]
    public void AClearedStageAddsItsBonusSendsTheResultAndTheLobbyComesBackWithTheGold()
    {
        StartFromLobby();
        int gold = GameData.gold;
        GamePlay game = GamePlay.instance;
        UIGameClearBonus clearBonus = game.uiGamePlayBase.uiCommon.clearBonus;
        // With jumping on, the run reaches the clear bonus: a successful end, +10% bonus and the
        // "happy" animation.
        Run(() => clearBonus.gameObject.activeSelf, true);
        Assert.True(GamePlayData.isEndSuccessed);
        Assert.InRange(game.players[0].GetPower(), 130f, 135f);
        float runGold = game.scoreData.GetTotalGold();
        Assert.InRange(runGold, 20f, 25f);
        Assert.Equal("+10%", clearBonus.lblClearBonusPercent.text);
        Assert.Equal("happy", game.players[0].charAni.GetLastAnimationName());

        Run(() => Lobby.instance != null);
        // Back in the lobby, the account gold has grown by the run's gold cut to a whole number.
        Assert.Equal(gold + (int)runGold, GameData.gold);
        Assert.Empty(EngineLoop.exceptions);
    }

    [Fact]
    public void ARunnerThatNeverJumpsFallsIntoThePitAndTheFailedRunIsSentToo()
    {
        StartFromLobby();
        int gold = GameData.gold;
        // Without jumping the runner falls into a pit and dies with no power or life. It has taken
        // 13 gold by then, and the failed run still adds that gold.
        Run(() => GamePlay.instance.players[0].IsDie());
        Assert.False(GamePlayData.isEndSuccessed);
        Assert.Equal(0f, GamePlay.instance.players[0].GetPower());
        Assert.Equal(0, GamePlay.instance.players[0].GetLife());
        int runGold = (int)GamePlay.instance.scoreData.GetTotalGold();
        Assert.Equal(13, runGold);

        Run(() => Lobby.instance != null);
        Assert.Equal(gold + runGold, GameData.gold);
        Assert.Empty(EngineLoop.exceptions);
    }
}

/// <summary>
/// Shared by both test classes so the offline and lobby runs steer the runner the same way.
/// </summary>
static class GamePlayTestsPlay
{
    static Player Runner { get { return GamePlay.instance.players[0]; } }

    /// <summary>
    /// Runs frames until done_p, jumping (Space) as a player would when on the ground before a pit,
    /// a hurdle or a standing monster; each frame waits a little for web replies.
    /// </summary>
    public static void Play(Func<bool> done_p, bool isJumping_p)
    {
        // At most 3000 frames, then done_p is asserted, so a run that never ends fails instead of
        // hanging.
        for (int i = 0; i < 3000 && !done_p(); i++)
        {
            // Presses only when grounded, and skips the check on frames where GamePlay or its
            // runner is missing, such as during scene loads.
            if (isJumping_p && GamePlay.instance != null && Runner != null && Runner.IsAir() == false)
            {
                float x = Runner.GetX();
                // GetLandY gives float.MinValue where there is no ground 3 units ahead, which
                // counts as a pit; hurdles and living monsters count when 1.5 to 4.5 units ahead.
                if (GameObjectManager.instance.GetLandY(x + 3f) == float.MinValue
                    || UnityEngine.Object.FindObjectsOfType<Hurdle>().Any(h => h.GetX() - x > 1.5f && h.GetX() - x < 4.5f)
                    || UnityEngine.Object.FindObjectsOfType<Monster>().Any(m => !m.IsDie() && m.GetX() - x > 1.5f && m.GetX() - x < 4.5f))
                    Input.Press(KeyCode.Space);
            }
            EngineLoop.Frame();
            Thread.Sleep(1);
        }
        Assert.True(done_p());
    }
}
