using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays a dialogue script (data_text_script) on the dialogue panel line by line: each line sets
/// the preview layout of its type and types its text in the box; then the next and skip buttons
/// show, or an auto line goes on by itself. The line's characters play their animations before
/// the preview cameras. Past the last line, or on skip, the panel closes and it calls back.
/// </summary>
public class DialogueManager : MonoBehaviour
{
	public delegate void OnCompleteDialogue();

	public enum DialogueType
	{
		END,
		TUTORIAL,
		INTRO,
		START,
	}

	private static DialogueManager _instance;

	public static DialogueManager instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = ResourceManager.instance.LoadResource<DialogueManager>("UI/DialogueManager");
			}
			return _instance;
		}
	}

	public UIDialoguePanel uiDialoguePanel;
	public Camera previewCamera;
	public Camera previewCameraSecond;

	private List<TextScriptData> lines;
	private int lineIndex;
	private DialogueType dialogueType;
	private string charCode;
	private bool isAuto;
	private OnCompleteDialogue onCompleteDialogue;
	private Dictionary<string, CharacterAnimation> previewChars = new Dictionary<string, CharacterAnimation>();

	void Awake()
	{
		// The preview background hangs under the first camera's "Background", as the prefab holds it.
		new GameObject("Background").transform.SetParent(previewCamera.transform, false);
		uiDialoguePanel.Init();
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Plays script id_p; charCode_p is the character "PLAYER" stands for, isAuto_p plays every line
	/// on without waiting for a click.
	/// </summary>
	public void SetDialogue(string id_p, DialogueType dialogueType_p, string charCode_p, OnCompleteDialogue onComplete_p, bool isAuto_p)
	{
		lines = ResourceManager.instance.GetTextScriptDatas(id_p);
		lineIndex = 0;
		dialogueType = dialogueType_p;
		charCode = charCode_p;
		onCompleteDialogue = onComplete_p;
		isAuto = isAuto_p;

		gameObject.SetActive(true);
		uiDialoguePanel.objTutiralCamera.SetActive(dialogueType_p == DialogueType.TUTORIAL);
		uiDialoguePanel.objTutorialBackGround.SetActive(dialogueType_p == DialogueType.TUTORIAL);
		ShowLine();
	}

	void ShowLine()
	{
		if (lineIndex >= lines.Count) {
			EndDialogue();
			return;
		}
		TextScriptData line = lines[lineIndex];
		uiDialoguePanel.SetPreview(new Camera[] { previewCamera, previewCameraSecond }, line.type);
		uiDialoguePanel.SetDialogueObject(dialogueType);
		ShowCharacters(line);
		uiDialoguePanel.dialogueBox.SetData(line, charCode, OnCompleteLine);
		if (string.IsNullOrEmpty(line.sound) == false) {
			SystemPopupManager.instance.audioManager.PlaySound(line.sound);
		}
	}

	/// <summary>
	/// Side by side in their order, facing left for "L"; type B puts the second one before the
	/// second camera.
	/// </summary>
	void ShowCharacters(TextScriptData line_p)
	{
		foreach (CharacterAnimation character in previewChars.Values) {
			character.gameObject.SetActive(false);
		}
		bool isSplit = line_p.type == TextScriptData.Type.B;
		foreach (TextCharInfo info in line_p.chars) {
			string code = info.id == "PLAYER" ? charCode : info.id;
			CharacterAnimation character;
			if (previewChars.TryGetValue(code, out character) == false) {
				character = previewChars[code] = ResourceManager.instance.GetCharacterAnimation(code);
				character.Init();
			}
			character.transform.SetParent(isSplit && info.index > 0 ? previewCameraSecond.transform : previewCamera.transform, false);
			character.transform.localPosition = new Vector3(isSplit ? 0f : (info.index - 0.5f) * 10f, -5f, 10f);
			character.transform.localScale = new Vector3(info.dir == "L" ? -1f : 1f, 1f, 1f);
			character.gameObject.SetActive(true);
			character.StartAnimation(info.ani);
		}
	}

	void OnCompleteLine()
	{
		if (isAuto || lines[lineIndex].auto == "Y") {
			NextDialogue();
		} else {
			uiDialoguePanel.SetDialogueBtns(true);
		}
	}

	public void NextDialogue()
	{
		lineIndex++;
		ShowLine();
	}

	public void EndDialogue()
	{
		uiDialoguePanel.EndDialogue();
		uiDialoguePanel.DestoryBackground();
		gameObject.SetActive(false);

		OnCompleteDialogue onComplete = onCompleteDialogue;
		onCompleteDialogue = null;
		if (onComplete != null) {
			onComplete();
		}
	}
}
