/*
 * Boots the title scene so its managers exist, then plays tutorial scripts through DialogueManager
 * and checks the dialogue panel over time. It checks the typing delay and speed, that the next
 * button appears only once a line is fully typed, the preview characters, skipping, auto play and
 * the completion callback. Both tests reach the panel through the manager that Start returns, and
 * each ends by requiring EngineLoop.exceptions to be empty, so errors thrown inside frames fail
 * the test.
 */
using UnityEngine;
using Xunit;

/// <summary>Dialogue scripts (data_text_script) played on the dialogue panel, with the managers the title boots.</summary>
public class DialogueTests : EngineTest
{
	/// <summary>
	/// Waits 0.1 s after the load so the title's managers have started before SetDialogue; every
	/// script is played with speaker code C001 as a tutorial.
	/// </summary>
	static DialogueManager Start(string id, bool isAuto, System.Action onComplete)
	{
		EngineLoop.LoadScene("Title");
		Wait(0.1f);
		DialogueManager.instance.SetDialogue(id, DialogueManager.DialogueType.TUTORIAL, "C001", () => onComplete(), isAuto);
		return DialogueManager.instance;
	}

	[Fact]
	public void EachLineIsTypedAfterItsDelayThenNextGoesOnAndTheLastOneCallsBack()
	{
		int completed = 0;
		DialogueManager manager = Start("TUTO_CAMP", false, () => completed++);
		UIDialoguePanel panel = manager.uiDialoguePanel;
		UIDialogueBox box = panel.dialogueBox;
		UILabel text = box.twText.GetComponent<UILabel>();
		Assert.True(panel.objTutiralCamera.activeSelf);
		Assert.Equal("Guide", box.lblName.text);
		Assert.False(panel.btnNext.gameObject.activeSelf);

		// 0.3 s of delay, then "Welcome to the camp!" over 1 s.
		Wait(0.25f);
		Assert.Equal(string.Empty, text.text);
		Wait(0.55f);
		Assert.InRange(text.text.Length, 6, 14);
		// xUnit's StartsWith takes the expected prefix first, so this checks that the full line
		// begins with whatever has been typed so far.
		Assert.StartsWith(text.text, "Welcome to the camp!");
		Assert.False(panel.btnNext.gameObject.activeSelf);
		// At 1.4 s the typing has ended (0.3 + 1.0 = 1.3 s), so the whole line shows and the next
		// button appears.
		Wait(0.6f);
		Assert.Equal("Welcome to the camp!", text.text);
		Assert.True(panel.btnNext.gameObject.activeSelf);
		Assert.Equal(1500, panel.dialogueTexture.width);
		CharacterAnimation[] characters = manager.previewCamera.GetComponentsInChildren<CharacterAnimation>();
		Assert.Equal(new[] { "C001", "N_1" }, System.Array.ConvertAll(characters, x => x.name));
		Assert.Equal(new[] { "front_idle", "idle" }, System.Array.ConvertAll(characters, x => x.GetLastAnimationName()));
		Assert.Equal(-1f, characters[1].transform.localScale.x);

		// A tap on next starts the following line at once, so the speaker name changes before any
		// typing and the button hides again.
		Assert.True(UICamera.Tap(panel.btnNext.gameObject));
		Assert.Equal("Dash", box.lblName.text);
		Assert.False(panel.btnNext.gameObject.activeSelf);
		Wait(0.9f);
		Assert.Equal("What can I do here?", text.text);

		Assert.True(UICamera.Tap(panel.btnNext.gameObject));
		Assert.Equal(370, panel.dialogueTextureSecond.width);
		Assert.Equal("N_1", manager.previewCameraSecond.GetComponentInChildren<CharacterAnimation>().name);
		Wait(1.3f);
		Assert.Equal("Level up your team, awaken it and change costumes.", text.text);
		Assert.True(UICamera.Tap(panel.btnNext.gameObject));
		Wait(1.1f);
		// Typing out the last line does not complete the dialogue; only the tap after it calls
		// back and hides the panel.
		Assert.Equal(0, completed);
		Assert.True(UICamera.Tap(panel.btnNext.gameObject));
		Assert.Equal(1, completed);
		Assert.False(panel.gameObject.activeInHierarchy);
		Assert.Empty(EngineLoop.exceptions);
	}

	[Fact]
	public void SkipEndsAtOnceAndAnAutoDialoguePlaysThroughByItself()
	{
		int completed = 0;
		UIDialoguePanel panel = Start("TUTO_BOSSFAIL", false, () => completed++).uiDialoguePanel;
		Wait(1.4f);
		// Skip ends the script mid-line, calls back once and closes the panel.
		Assert.True(UICamera.Tap(panel.btnSkip.gameObject));
		Assert.Equal(1, completed);
		Assert.False(panel.gameObject.activeInHierarchy);

		// Auto mode: the same panel replays the script with no taps, the next button stays hidden,
		// and it calls back on its own about 2.4 s later.
		DialogueManager.instance.SetDialogue("TUTO_BOSSFAIL", DialogueManager.DialogueType.TUTORIAL, "C001", () => completed++, true);
		Wait(1.4f);
		Assert.Equal("Dash", panel.dialogueBox.lblName.text);
		Assert.False(panel.btnNext.gameObject.activeSelf);
		Assert.Equal(1, completed);
		Wait(1f);
		Assert.Equal(2, completed);
		Assert.Empty(EngineLoop.exceptions);
	}
}
