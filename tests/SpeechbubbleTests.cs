using UnityEngine;
using Xunit;

/// <summary>A speech bubble over the runner in the game play scene, driven by a data_text_box step on the game clock.</summary>
public class SpeechbubbleTests : EngineTest
{
	[Fact]
	public void TheBubbleWaitsItsStartDelayTypesTheLineStaysItsEndDelayThenHidesAndReports()
	{
		Assert.NotNull(EssentialObjectManager.instance);
		GameData.instance.SetTestPlay(true);
		GamePlayData.SetGamePlayDatas("NORMAL", ResourceManager.instance.GetGameMapData("STAGE_1"), "C001_C1");
		EngineLoop.LoadScene(SceneManager.GAMEPLAY_SCENE);
		EngineLoop.Frame();

		UISpeechbubble bubble = ResourceManager.instance.LoadResource<UISpeechbubble>("UI/UISpeechbubble");
		bubble.Init((int)UISpeechbubble.TARGET.PLAYER);
		int completed = 0;
		float start = GamePlay.time;
		bubble.SetData(ResourceManager.instance.GetTextBoxDatas("A01")[0], () => completed++);

		// 0.5 s start delay, the label 0.1 s after the bubble, "Where is everyone?" over 1 s, then 1 s more.
		Wait(0.45f);
		Assert.False(bubble.body.activeSelf);
		Wait(0.1f);
		Assert.True(bubble.body.activeSelf);
		Assert.False(bubble.label.gameObject.activeSelf);
		Wait(0.5f);
		Assert.True(bubble.label.gameObject.activeSelf);
		Assert.InRange(bubble.label.text.Length, 4, 14);
		Assert.StartsWith(bubble.label.text, "Where is everyone?");
		Wait(0.6f);
		Assert.Equal("Where is everyone?", bubble.label.text);
		CharacterAnimation emoticon = GamePlay.instance.players[0].transform.Find("Emoticon").GetComponent<CharacterAnimation>();
		Assert.Equal("emoticon_curious", emoticon.GetLastAnimationName());
		Wait(0.8f);
		Assert.Equal(0, completed);
		Assert.True(bubble.body.activeSelf);
		Wait(0.2f);
		Assert.Equal(1, completed);
		Assert.False(bubble.body.activeSelf);
		Assert.Equal(string.Empty, bubble.label.text);
		Assert.False(emoticon.gameObject.activeSelf);
		Assert.Empty(EngineLoop.exceptions);
	}
}
