using System.Collections;
using UnityEngine;

/// <summary>
/// The dialogue panel's text box: the speaker's name, and the line typed out after the line's delay
/// over its text speed in seconds (0 shows it at once). "PLAYER" speaks as the dialogue's character.
/// </summary>
public class UIDialogueBox : MonoBehaviour
{
	public delegate void OnCompleteLine();

	public UILabel lblName;
	public TypewriterEffect twText;

	private OnCompleteLine onCompleteLine;

	void Awake()
	{
		EventDelegate.Add(twText.onFinished, OnFinished);
	}

	public void SetData(TextScriptData line_p, string charCode_p, OnCompleteLine onComplete_p)
	{
		onCompleteLine = onComplete_p;
		lblName.text = UIUtil.GetObjectNameText(line_p.textChar == "PLAYER" ? charCode_p : line_p.textChar);
		twText.enabled = false;
		twText.text = string.Empty;

		StopAllCoroutines();
		StartCoroutine(TypeProcess(line_p));
	}

	IEnumerator TypeProcess(TextScriptData line_p)
	{
		yield return new WaitForSeconds(Util.ParseFloat(line_p.delay));

		float time = Util.ParseFloat(line_p.textSpeed);
		twText.time = time;
		twText.enabled = time > 0f;
		twText.ResetToBeginning();
		twText.text = TextDataManager.instance.GetText(line_p.text);
		if (time <= 0f) {
			OnFinished();
		}
	}

	void OnFinished()
	{
		if (onCompleteLine != null) {
			onCompleteLine();
		}
	}
}
