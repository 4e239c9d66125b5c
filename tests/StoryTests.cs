/*
 * Checks the story screen and story games against an in-process server and the account data. Each
 * test signs in as a guest, loads the Lobby scene and opens the story panel on a stage id, then
 * taps regions, plays stages or reports results. Clears are reached either by playing and calling
 * StartGameEnd or by sending SendFinishStory straight to the server. Grades, best scores, cards,
 * currencies and reward tiers are read back from GameData and the area-reward popup. The last test
 * builds a StoryData by hand to watch the dialogue scripts around a game.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>The story screen from the lobby, signed in to the server stand-in with a copy of its account file.</summary>
public class StoryTests : ServerTest
{
	public StoryTests()
	{
		StartServer();
	}

	static UIStoryPanel OpenStory(string stageID)
	{
		EngineLoop.LoadScene("Title");
		Wait(0.1f);
		SignInAsGuest();
		// Unlike the shop tests, this loads Lobby directly, then waits for the menu state to
		// become Story before handing back the panel.
		EngineLoop.LoadScene("Lobby");
		Wait(0.1f);
		Lobby.instance.GoStory(stageID);
		RunUntil(() => Lobby.instance.GetMenuState() == Lobby.MenuState.Story);
		Wait(0.1f);
		return Lobby.instance.uiStoryPanel;
	}

	[Fact]
	public void TheStoryPanelListsTheAccountsRegionsAndSetsUpTheChosenStage()
	{
		// With an empty stage id, the panel shows 6-1 for this account, and all region entries are
		// active.
		UIStoryPanel panel = OpenStory(string.Empty);
		Assert.All(panel.uiStoryRegions, x => Assert.True(x.gameObject.activeSelf));
		Assert.Equal("Story_Image_Select_Stage_C006", panel.uiStoryRegions[5].sprBackground.spriteName);
		Assert.Equal("6-1 The StarFish", panel.lblStageTitle.text);
		Assert.True(UICamera.Tap(panel.uiStoryRegions[1].btnStage.gameObject));
		Assert.Equal("2-1 Desert Road", panel.lblStageTitle.text);
		Assert.Equal("Face_C002_C1", panel.sprPlayerIcon.spriteName);
		// Region 1's stage hides the fourth setting tab, while region 0's below shows it with its
		// icon.
		Assert.False(panel.uiStorySetting.tabs[3].gameObject.activeSelf);

		Assert.True(UICamera.Tap(panel.uiStoryRegions[0].btnStage.gameObject));
		Assert.Equal("Story_Image_Stage_C002", panel.uiStoryRegions[1].sprBackground.spriteName);
		Assert.Equal("1-1 Into the Meadow", panel.lblStageTitle.text);
		Assert.Equal("Face_C001_C2", panel.sprPlayerIcon.spriteName);
		Assert.Equal("Face_K001_C1", panel.uiStorySetting.tabs[3].sprIcon.spriteName);

		UIStorySetting setting = panel.uiStorySetting;
		Assert.True(setting.tabs[0].goOn.activeSelf);
		// Costume 1 is disabled for this account. Tapping costume 0 changes both the play
		// setting's character and the face icon.
		Assert.False(setting.btnCostumes[1].isEnabled);
		Assert.True(UICamera.Tap(setting.btnCostumes[0].gameObject));
		Assert.Equal("C001_C1", setting.GetPlaySetting().character);
		Assert.Equal("Face_C001_C1", panel.sprPlayerIcon.spriteName);

		Assert.True(UICamera.Tap(setting.tabs[1].gameObject));
		Assert.False(setting.tabs[0].goOn.activeSelf);
		Assert.True(setting.tabs[1].goOn.activeSelf);
		// Tab 1 leaves only its first costume button visible.
		Assert.Equal(new[] { true, false, false, false }, Array.ConvertAll(setting.btnCostumes, x => x.gameObject.activeSelf));

		// Another region and back again forgets the costume chosen.
		Assert.True(UICamera.Tap(panel.uiStoryRegions[1].btnStage.gameObject));
		Assert.True(UICamera.Tap(panel.uiStoryRegions[0].btnStage.gameObject));
		Assert.Equal("Face_C001_C2", panel.sprPlayerIcon.spriteName);
		Assert.Empty(EngineLoop.exceptions);
	}

	[Fact]
	public void EachBossWithAClassIsTheBossStageOfItsOwnRegionWithItsOwnNameAndHealth()
	{
		// Each tuple holds a region index, the boss subtitle and its max health. The stage id and
		// boss id letter is 'A' plus the index, so region 2 gives C01 and BOSS_C.
		foreach (Tuple<int, string, float> boss in new[] { Tuple.Create(2, "Boss C level 1", 100000f), Tuple.Create(3, "Boss D", 100f), Tuple.Create(5, "Boss F level 1", 200000f) })
		{
			UIStoryPanel panel = OpenStory(string.Empty);
			Assert.True(UICamera.Tap(panel.uiStoryRegions[boss.Item1].btnStage.gameObject));
			int shoes = GameData.shoe;
			Assert.True(UICamera.Tap(panel.btnPlay.gameObject));
			// Also waits for players[0], so the game has its player before any state is read.
			RunUntil(() => GamePlay.instance != null && GamePlay.instance.players[0] != null);
			Assert.Equal((char)('A' + boss.Item1) + "01", GamePlayData.readyStageId);
			// The boss type's numeric value is one more than the region index.
			Assert.Equal(boss.Item1, (int)GameObjectManager.instance.GetBoss().GetBossType() - 1);
			Assert.Equal("BOSS_" + (char)('A' + boss.Item1), GameData.lastPlayedStoryBossData.bossId);
			Assert.Equal(boss.Item2, GamePlay.instance.uiGamePlayBase.GetComponentInChildren<UIGameBossIntro>(true).lblBossSubName.text);
			Assert.Equal(boss.Item3, GameObjectManager.instance.GetBoss().GetMaxHealth());
			// Every play costs exactly one shoe.
			Assert.Equal(shoes - 1, GameData.shoe);
		}
		Assert.Empty(EngineLoop.exceptions);
	}

	[Fact]
	public void AStagesClearIsGradedByItsCutLinesItsFirstClearIsRewardedAndTheRegionsNextStageOpens()
	{
		UIStoryPanel panel = OpenStory(string.Empty);
		Assert.True(UICamera.Tap(panel.uiStoryRegions[1].btnStage.gameObject));
		int cards = GameData.GetRideData("R001").cardCount;
		Assert.True(UICamera.Tap(panel.btnPlay.gameObject));
		RunUntil(() => GamePlay.instance != null && GamePlay.instance.players[0] != null);
		// 700 points grades this stage B, and its first clear adds one R001 card.
		GamePlay.instance.scoreData.AddScore(700f);
		GamePlay.instance.StartGameEnd(true, 0f);
		RunUntil(() => Lobby.instance != null);
		Assert.Equal("B", GameData.storyRegionDatas[1].GetStoryStageData(0).grade);
		Assert.Equal(cards + 1, GameData.GetRideData("R001").cardCount);
		// Reopening on the played stage still shows 2-1. Tapping the region again now shows the
		// newly opened 2-2.
		Lobby.instance.GoStory(GameData.lastPlayedStoryData.id);
		RunUntil(() => Lobby.instance.GetMenuState() == Lobby.MenuState.Story);
		Wait(0.1f);
		Assert.Equal("2-1 Desert Road", Lobby.instance.uiStoryPanel.lblStageTitle.text);
		Assert.True(UICamera.Tap(Lobby.instance.uiStoryPanel.uiStoryRegions[1].btnStage.gameObject));
		Assert.Equal("2-2 Sand Storm", Lobby.instance.uiStoryPanel.lblStageTitle.text);
		Assert.Empty(EngineLoop.exceptions);
	}

	static void FinishStory(string stageId_p, long score_p, bool isClear_p)
	{
		bool done = false;
		// Reports a result straight to the server, with the score as text and CLEAR as Y or N. It
		// runs frames until the callback sets done.
		WebServer.instance.SendFinishStory(stageId_p, new Dictionary<string, string> { { "SCORE", score_p.ToString() }, { "CLEAR", isClear_p ? "Y" : "N" } }, () => done = true);
		RunUntil(() => done);
	}

	[Fact]
	public void TheBestGradeStaysAFailIsNotGradedAndTheAreaRewardTiersOpenAsAllTheRegionsGradesReachThem()
	{
		UIStoryPanel panel = OpenStory("B01");
		int cards = GameData.GetRideData("R001").cardCount;
		// A 1500 clear grades S. A later 700 clear keeps S and the best score of 1500. A failed
		// 5000 leaves B02 ungraded. Only the first clear adds a card.
		FinishStory("B01", 1500, true);
		FinishStory("B01", 700, true);
		FinishStory("B02", 5000, false);
		StoryRegionData region = GameData.storyRegionDatas[1];
		Assert.Equal(new[] { "S", "" }, new[] { region.GetStoryStageData(0).grade, region.GetStoryStageData(1).grade });
		Assert.Equal(1500, region.GetStoryStageData(0).bestScore);
		Assert.Equal(cards + 1, GameData.GetRideData("R001").cardCount);
		// The region's first reward tier stays closed while B02 is ungraded.
		Assert.False(GameData.GetStoryRegionRewardData(1, 0).isReceptible);
		FinishStory("B02", 1200, true);

		Assert.True(UICamera.Tap(panel.btnAreaReward.gameObject));
		Wait(0.1f);
		UIPopupStoryAreaReward popup = UIPopupStoryAreaReward.instance;
		Assert.Equal("Area B Rewards", popup.lblTitle.text);
		Assert.Equal(new[] { "S", "A" }, new[] { popup.uiStoryAreaProgress[0].lblGrade.text, popup.uiStoryAreaProgress[1].lblGrade.text });
		// The region has two stages, so the third progress slot is hidden.
		Assert.False(popup.uiStoryAreaProgress[2].gameObject.activeSelf);
		UIStoryAreaReward[] tiers = popup.uiStoryAreaReward;
		Assert.Equal(new[] { "B", "A", "S" }, Array.ConvertAll(tiers, x => x.lblRank.text));
		// A tier opens once every stage's grade reaches it: S and A meet the B and A tiers but not
		// S.
		Assert.Equal(new[] { true, true, false }, Array.ConvertAll(tiers, x => x.btnReceive.isEnabled));
		Assert.Equal("Icon_Currency_RUBY", tiers[1].sprReward.spriteName);
		Assert.Equal("x15", tiers[1].lblReward.text);

		int ruby = GameData.ruby;
		Assert.True(UICamera.Tap(tiers[1].btnReceive.gameObject));
		RunUntil(() => tiers[1].objReceived.activeSelf);
		Assert.False(tiers[1].btnReceive.isEnabled);
		Assert.Equal(ruby + 15, GameData.ruby);
		// A received tier's button is disabled, so a second tap does not land and no second reward
		// is granted.
		Assert.False(UICamera.Tap(tiers[1].btnReceive.gameObject));
		Assert.Empty(EngineLoop.exceptions);
	}

	[Fact]
	public void TheStagesScriptsPlayBeforeItAtItsStartAndAfterItsClear()
	{
		OpenStory(string.Empty);
		// A stage built by hand with its own script ids, so the test depends less on the account's
		// stage list.
		StoryData story = new StoryData("E01", "E", "NORMAL", "TEXT_STORY_STAGE_TITLE_E01", "", "A01_INTRO", "TUTO_BOSSFAIL", "A03_END", "BG5_1", "1", "STAGE_1", "", "", "", "", "", "1", "C001", "R001", "P001", "K001", "300", "600", "1000", "1400", "R001:1");
		GamePlay.StartStoryGame(story, GameData.curPlaySetting);
		Func<UIDialoguePanel> panel = () => DialogueManager.instance.uiDialoguePanel;
		RunUntil(() => panel().gameObject.activeInHierarchy);
		Wait(1.6f);
		Assert.Equal("The meadow is waiting. Ready?", panel().dialogueBox.twText.GetComponent<UILabel>().text);
		// The script before the stage plays before any GamePlay exists.
		Assert.Null(GamePlay.instance);
		Assert.True(UICamera.Tap(panel().btnSkip.gameObject));

		RunUntil(() => GamePlay.instance != null && panel().gameObject.activeInHierarchy);
		Assert.Equal("CHAPTER 5-1", panel().lbl_DialogueChapter.text);
		Wait(1.5f);
		// While the start script shows, the player stays at START_X. Two seconds after skipping
		// it, he must be between START_X + 1 and 30.
		Assert.Equal(GamePlay.START_X, GamePlay.instance.players[0].GetX());
		Assert.True(UICamera.Tap(panel().btnSkip.gameObject));
		Wait(2f);
		Assert.InRange(GamePlay.instance.players[0].GetX(), GamePlay.START_X + 1f, 30f);

		GamePlay.instance.StartGameEnd(true, 0f);
		RunUntil(() => panel().gameObject.activeInHierarchy);
		Wait(1.5f);
		Assert.Equal("The meadow is safe again.", panel().dialogueBox.twText.GetComponent<UILabel>().text);
		// The script after the clear plays before the lobby is loaded. Skipping it returns to the
		// lobby.
		Assert.Null(Lobby.instance);
		Assert.True(UICamera.Tap(panel().btnSkip.gameObject));
		RunUntil(() => Lobby.instance != null);
		Assert.Empty(EngineLoop.exceptions);
	}
}
