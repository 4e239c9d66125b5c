using System;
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
		UIStoryPanel panel = OpenStory(string.Empty);
		Assert.Equal(new[] { true, true, false, false }, Array.ConvertAll(panel.uiStoryRegions, x => x.gameObject.activeSelf));
		Assert.Equal("Story_Image_Select_Stage_C002", panel.uiStoryRegions[1].sprBackground.spriteName);
		Assert.Equal("2-1 Desert Road", panel.lblStageTitle.text);
		Assert.Equal("Face_C002_C1", panel.sprPlayerIcon.spriteName);
		Assert.False(panel.uiStorySetting.tabs[3].gameObject.activeSelf);

		Assert.True(UICamera.Tap(panel.uiStoryRegions[0].btnStage.gameObject));
		Assert.Equal("Story_Image_Stage_C002", panel.uiStoryRegions[1].sprBackground.spriteName);
		Assert.Equal("1-3 The Meadow Boss", panel.lblStageTitle.text);
		Assert.Equal("Face_C001_C2", panel.sprPlayerIcon.spriteName);
		Assert.Equal("Face_K001_C1", panel.uiStorySetting.tabs[3].sprIcon.spriteName);

		UIStorySetting setting = panel.uiStorySetting;
		Assert.True(setting.tabs[0].goOn.activeSelf);
		Assert.False(setting.btnCostumes[1].isEnabled);
		Assert.True(UICamera.Tap(setting.btnCostumes[0].gameObject));
		Assert.Equal("C001_C1", setting.GetPlaySetting().character);
		Assert.Equal("Face_C001_C1", panel.sprPlayerIcon.spriteName);

		Assert.True(UICamera.Tap(setting.tabs[1].gameObject));
		Assert.False(setting.tabs[0].goOn.activeSelf);
		Assert.True(setting.tabs[1].goOn.activeSelf);
		Assert.Equal(new[] { true, false, false, false }, Array.ConvertAll(setting.btnCostumes, x => x.gameObject.activeSelf));

		// Another region and back again forgets the costume chosen.
		Assert.True(UICamera.Tap(panel.uiStoryRegions[1].btnStage.gameObject));
		Assert.True(UICamera.Tap(panel.uiStoryRegions[0].btnStage.gameObject));
		Assert.Equal("Face_C001_C2", panel.sprPlayerIcon.spriteName);

		// The start plays the stage shown: the region's boss stage, its shoe spent.
		int shoes = GameData.shoe;
		Assert.True(UICamera.Tap(panel.btnPlay.gameObject));
		RunUntil(() => GamePlay.instance != null && GamePlay.instance.players[0] != null);
		Assert.Equal("A03", GamePlayData.readyStageId);
		Assert.IsType<BossD>(GameObjectManager.instance.GetBoss());
		Assert.Equal(shoes - 1, GameData.shoe);
		Assert.Empty(EngineLoop.exceptions);
	}

	[Fact]
	public void TheAreaRewardPopupShowsEachTiersStateAndAnOpenOneIsReceivedOnce()
	{
		UIStoryPanel panel = OpenStory("A02");
		Assert.Equal("1-2 Windy Hills", panel.lblStageTitle.text);
		Assert.True(UICamera.Tap(panel.btnAreaReward.gameObject));
		Wait(0.1f);

		UIPopupStoryAreaReward popup = UIPopupStoryAreaReward.instance;
		Assert.Equal("Area A Rewards", popup.lblTitle.text);
		Assert.Equal(new[] { "S", "A", "" }, Array.ConvertAll(popup.uiStoryAreaProgress, x => x.lblGrade.text).AsSpan(0, 3).ToArray());
		Assert.False(popup.uiStoryAreaProgress[3].gameObject.activeSelf);
		UIStoryAreaReward[] tiers = popup.uiStoryAreaReward;
		Assert.Equal(new[] { "B", "A", "S" }, new[] { tiers[0].lblRank.text, tiers[1].lblRank.text, tiers[2].lblRank.text });
		Assert.Equal(new[] { true, false, false }, new[] { tiers[0].objReceived.activeSelf, tiers[1].objReceived.activeSelf, tiers[2].objReceived.activeSelf });
		Assert.Equal(new[] { false, true, false }, new[] { tiers[0].btnReceive.isEnabled, tiers[1].btnReceive.isEnabled, tiers[2].btnReceive.isEnabled });
		Assert.Equal("Icon_Currency_RUBY", tiers[1].sprReward.spriteName);
		Assert.Equal("x10", tiers[1].lblReward.text);
		Assert.Equal("Face_C003_C1", tiers[2].sprReward.spriteName);

		int ruby = GameData.ruby;
		Assert.True(UICamera.Tap(tiers[1].btnReceive.gameObject));
		RunUntil(() => tiers[1].objReceived.activeSelf);
		Assert.False(tiers[1].btnReceive.isEnabled);
		Assert.Equal(ruby + 10, GameData.ruby);
		Assert.False(UICamera.Tap(tiers[1].btnReceive.gameObject));
		Assert.Empty(EngineLoop.exceptions);
	}
}
