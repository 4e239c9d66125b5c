/*
 * Runs the dialogue screen. Init hooks the skip and next buttons to DialogueManager. SetPreview
 * sizes render textures for the cameras passed in and shows them through UITexture widgets, which
 * per-frame coroutines keep assigned. The first SetPreview call also loads a blurred game
 * background, parents it under the first camera's "Background" child and positions it by
 * background code. EndDialogue stops the refresh coroutines, and OnDestroy releases the render
 * textures and destroys the background.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIDialoguePanel : MonoBehaviour
{
	#region Inspectors
	public UILabel lbl_DialogueName;
	public UILabel lbl_DialogueChapter;
	
	public UISprite spr_BackGround;
	public UIPanel dialogueTexturePanel;
	public UIPanel dialogueTexturePanelSecond;
	public UITexture dialogueTexture;
	public UITexture dialogueTextureSecond;
	
	public GameObject dialogueBoxs;
	public UIDialogueBox dialogueBox;
	
	public Material blurMaterial;
	
	public UIButton btnSkip;
	public UIButton btnHistory;
	public UIButton btnNext;
	
	public GameObject objTutiralCamera;
	public GameObject objTutorialBackGround;
	public GameObject objTutiralBtnSkip;
	
	public UISprite spr_BackGround_Top = null;
	public UISprite spr_BackGround_Bottom = null;
	public UIEffect bgTopEff;
	public UIEffect bgBottomEff;
	public UIEffect btnEff;
	public UIEffect btnEff2;

	public GameObject objCorver;
	#endregion
	
	#region Privates
	string bgCodeName;
	/// <summary>
	/// Created by SetRenderTextrue and owned by this panel; each replacement and OnDestroy release
	/// and destroy the old one.
	/// </summary>
	RenderTexture renderTexture;
	RenderTexture renderTextureSecond;
	/// <summary>
	/// Loaded at most once while it is non-null; DestoryBackground clears it so the next SetPreview
	/// loads a fresh one.
	/// </summary>
	GameBackground background;
	static Dictionary<string, int> abc;
	#endregion

	#region Methods
	void OnDestroy()
	{
		lbl_DialogueName = null;
		lbl_DialogueChapter = null;
		spr_BackGround = null;
		dialogueTexturePanel = null;
		dialogueTexturePanelSecond = null;
		dialogueTexture = null;
		dialogueTextureSecond = null;
		dialogueBoxs = null;
		dialogueBox = null;
		blurMaterial = null;
		btnSkip = null;
		btnHistory = null;
		btnNext = null;
		// Render textures hold GPU memory that nulling the field does not free, so they are
		// released and destroyed first.
		ReleaseRenderTexture(renderTexture);
		ReleaseRenderTexture(renderTextureSecond);
		renderTexture = null;
		renderTextureSecond = null;
		
		objTutiralCamera = null;
		objTutorialBackGround = null;
		objTutiralBtnSkip = null;
		spr_BackGround_Top = null;
		spr_BackGround_Bottom = null;
		bgTopEff = null;
		bgBottomEff = null;
		btnEff = null;
		btnEff2 = null;
		objCorver = null;
		
		DestoryBackground();
	}

	/// <summary>
	/// Each call adds the handlers again with +=, so one click would then run them once per call;
	/// call this once per panel.
	/// </summary>
	public void Init()
	{
		UIEventListener.Get(btnSkip.gameObject).onClick  += OnClickSkip;
		UIEventListener.Get(btnNext.gameObject).onClick  += OnClickNext;
	}

	public void DestoryBackground()
	{
		if(background != null)
		{
			Destroy(background.gameObject);
			background = null;
		}
	}

	void OnClickSkip(GameObject go)
	{
		DialogueManager.instance.EndDialogue();
		SystemPopupManager.instance.audioManager.PlaySound("SFX_COMMON_POSITIVE");
	}

	void OnClickHistory(GameObject go)
	{
	}

	void OnClickNext(GameObject go)
	{
		DialogueManager.instance.NextDialogue();
	}

	/// <summary>
	/// cams_p needs at least one camera, and two for type B. For a type outside A to D no new
	/// texture is made and the previous renderTexture is reused.
	/// </summary>
	public void SetPreview(Camera[] cams_p, TextScriptData.Type type_p)
	{
		switch(type_p)
		{
		case TextScriptData.Type.A : 
		case TextScriptData.Type.D : 
			SetRenderTextrue(1500, 350);  
			break;
			
		case TextScriptData.Type.B :
			SetRenderTextrue(260, 640, true);
			break;
			
		case TextScriptData.Type.C :
			SetRenderTextrue(400, 300);
			break;
		}
		
		cams_p[0].targetTexture = renderTexture;
		// The camera is pointed at the texture before Create allocates it on the GPU.
		renderTexture.Create();

		if(type_p == TextScriptData.Type.B)
		{
			renderTextureSecond.Create();
			cams_p[1].targetTexture = renderTextureSecond; 
		}

		if(background == null)
		{
			// In a gameplay scene the background follows the story map being played; otherwise
			// "BG0_1" is used.
			if(IsGamePlayScene())
			{
				background = ResourceManager.instance.GetGameBackground(GamePlayData.readyStoryMapCode, false);
				bgCodeName = GamePlayData.readyStoryMapCode;
			}
			else
			{
				background = ResourceManager.instance.GetGameBackground("BG0_1", false);
				bgCodeName = "BG0_1";
			}

			if(background != null)
			{
				background.gameObject.transform.parent = cams_p[0].transform.Find("Background").gameObject.transform;
				// X is doubled and Y is doubled times the background's own scaleY, so a scaleY of
				// 1.5 gives a Y scale of 3; Z is flattened to 0.
				background.gameObject.transform.localScale = new Vector3(2f, 2f * background.scaleY, 0);
				background.Init(false);
				background.SetMaterial(blurMaterial);
				
				// Moves the background and all its children to the "UI" layer.
				NGUITools.SetChildLayer(background.transform, LayerMask.NameToLayer("UI"));
			}
			
			Vector2 newPos = new Vector2();
			
			// Local offset per background code; any code not listed, including a failed load's
			// code, falls to (-10, 0).
			switch(bgCodeName)
			{
			case "BG0_1" :newPos.x = -5; newPos.y = 11; break;
			case "BG0_2" :newPos.x = -2.8f; newPos.y = 11.1f; break;
			case "BG0_3" :newPos.x = -10; newPos.y = 11; break;
			
			case "BG1_1" :newPos.x = -13.5f; newPos.y = 9.9f; break;
			case "BG1_2" :newPos.x = -7.6f; newPos.y = 7.2f; break;
			case "BG1_3" :newPos.x = -25; newPos.y = 8; break;
			case "BG1_4" :newPos.x = -20.7f; newPos.y = 11.5f; break;
			
			case "BG2_1" :newPos.x = -51.87f; newPos.y = 6.7f; break;
			case "BG2_2" :newPos.x = -3.7f; newPos.y = 5; break;
			case "BG2_3" :newPos.x = -26; newPos.y = 4.3f; break;
			case "BG2_4" :newPos.x = -2.8f; newPos.y = 8f; break;
			
			case "BG3_1" :newPos.x = -7; newPos.y = 26; break;
			case "BG3_2" :newPos.x = -25.1f; newPos.y = 29.3f; break;
			case "BG3_3" :newPos.x = -14; newPos.y = 25; break;
			case "BG3_4" :newPos.x = -34.8f; newPos.y = 27.8f; break;
			
			case "BG4_1" :newPos.x = -21.1f; newPos.y = 23.6f; break;
			case "BG4_2" :newPos.x = -15.1f; newPos.y = 27.8f; break;
			case "BG4_3" :newPos.x = -30; newPos.y = 17.1f; break;
			case "BG4_4" :newPos.x = -21.1f; newPos.y = 23.6f; break;
			
			case "BG5_1" :newPos.x = -75.5f; newPos.y = 3.6f; break;
			case "BG5_2" :newPos.x = -15.2f; newPos.y = 6.6f; break;
			case "BG5_3" :newPos.x = -21.1f; newPos.y = 9.7f; break;
			case "BG5_4" :newPos.x = -5.8f; newPos.y = 6.1f; break;
				
			case "BG6_1" :newPos.x = -81.9f; newPos.y = 29.1f; break;
			case "BG6_2" :newPos.x = -76.9f; newPos.y = 9.1f; break;
			case "BG6_3" :newPos.x = -73.3f; newPos.y = 2.1f; break;
			default :newPos.x = -10; newPos.y = 0; break;
			}
			
			if(background != null)
			{
				background.gameObject.transform.localPosition = newPos;
			}
			
			// Frees assets no longer referenced after the background swap.
			Resources.UnloadUnusedAssets();
		}
		
		// Names are cleared and buttons hidden until SetDialogueObject and SetDialogueBtns(true)
		// show them again.
		HideDialogueObject();
		
		dialogueTexture.transform.localPosition = GamePlay.vec3Zero;
		// Stopping by name before starting keeps a single refresh loop running even when
		// SetPreview is called repeatedly.
		StopCoroutine("RefreshRenderTextureProcess");
		StartCoroutine("RefreshRenderTextureProcess");
		
		if(type_p == TextScriptData.Type.B)
		{
			dialogueTextureSecond.transform.localPosition = GamePlay.vec3Zero;
			StopCoroutine("RefreshRenderTextureSecondProcess");
			StartCoroutine("RefreshRenderTextureSecondProcess");
		}
	}

	public void SetDialogueObject(DialogueManager.DialogueType dialogueType_p)
	{
		// In test play the labels are left as they are.
		if(GameData.instance.IsTestPlay() == false)
		{
			if(dialogueType_p != DialogueManager.DialogueType.END && IsGamePlayScene())
			{
				lbl_DialogueName.text = GameData.lastPlayedStoryData.stageTitle;
				// For example, a simpleStageTitle of "3-2" gives "CHAPTER 3-2".
				lbl_DialogueChapter.text = string.Format("CHAPTER {0}",  GameData.lastPlayedStoryData.simpleStageTitle);
			}
			else
			{
				SetDialogueName(string.Empty, string.Empty);
			}
		}
	}

	public void HideDialogueObject()
	{
		SetDialogueName(string.Empty, string.Empty);
		SetDialogueBtns(false);
	}

	void SetDialogueName(string name_p, string chapter_p)
	{
		lbl_DialogueName.text = name_p;
		lbl_DialogueChapter.text = chapter_p;
	}

	public void SetDialogueBtns(bool active_p)
	{
		btnNext.gameObject.SetActive(active_p);
		btnSkip.gameObject.SetActive(active_p);

		// Read after SetActive, so the effect restarts only when the buttons are being shown.
		if(btnSkip.gameObject.activeSelf)
		{
			btnEff.Init();
			btnEff.StartEffect(true);
		}
		
		objTutiralBtnSkip.SetActive(active_p);

		// The second effect plays only when the tutorial camera is also active.
		if(objTutiralCamera.activeSelf && objTutiralBtnSkip.activeSelf)
		{
			btnEff2.Init();
			btnEff2.StartEffect(true);
		}
	}

	 /// <summary>
	 /// The old texture is released before a new ARGB32 texture with no depth buffer replaces it.
	 /// Type B's 260x640 gives a second texture of 370x640.
	 /// </summary>
	 void SetRenderTextrue(int width_p, int height_p, bool isSecond = false)
	{
		dialogueTexture.width = width_p;
		dialogueTexture.height = height_p;
		ReleaseRenderTexture(renderTexture);
		renderTexture = new RenderTexture(width_p, height_p, 0,RenderTextureFormat.ARGB32);

		if(isSecond)
		{
			dialogueTextureSecond.width = width_p + 110;
			dialogueTextureSecond.height = height_p;
			ReleaseRenderTexture(renderTextureSecond);
			renderTextureSecond = new RenderTexture(width_p + 110, height_p, 0,RenderTextureFormat.ARGB32);
		}
	}

	void ReleaseRenderTexture(RenderTexture texture_p)
	{
		if(texture_p != null)
		{
			texture_p.Release();
			Destroy(texture_p);
		}
	}

	/// <summary>
	/// Reassigns the texture every frame until EndDialogue or the next SetPreview stops it.
	/// </summary>
	IEnumerator RefreshRenderTextureProcess()
	{
		while(true)
		{
			SetCostumeRenderTexture(renderTexture);
			yield return null;		
		}
	}

	IEnumerator RefreshRenderTextureSecondProcess()
	{
		while(true)
		{
			SetCostumeRenderTextureSecond(renderTextureSecond);
			yield return null;		
		}
	}

	public void SetCostumeRenderTexture(RenderTexture texture_p)
	{
		dialogueTexture.mainTexture = texture_p;
	}
	
	public void SetCostumeRenderTextureSecond(RenderTexture texture_p)
	{
		dialogueTextureSecond.mainTexture = texture_p;
	}

	public void EndDialogue()
	{
		StopCoroutine("RefreshRenderTextureProcess");
		StopCoroutine("RefreshRenderTextureSecondProcess");
	}

	bool IsGamePlayScene()
	{
		// Uses UnityEngine.Object's bool conversion, which is false when the instance is null or
		// destroyed.
		return GamePlay.instance;
	}
	#endregion
}
