using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The HUD every run shows, under UIGamePlayBase's panels: score and distance, the power gauge,
/// the jump button, the start sign, the combo, the clear bonus, floating texts, the damage flash,
/// the low-power alert (below RED_ZONE_POWER) and a marker over the player. The character's
/// corner (charInfo) holds the power gauge. Boss stages add the pause button and speech bubbles
/// over the player and the boss.
/// </summary>
public class UIGamePlayCommon
{
	public const float RED_ZONE_POWER = 30f;

	public UIGameScoreInfo scoreInfo;
	public UIGameCharacterInfo charInfo;
	public UIPowerGaugeNew powerGauge;
	public UICustomButton btnPause;
	public UICustomButton btnJump;
	public UIGameStart uiGameStart;
	public UIGameCombo combo;
	public UIGameClearBonus clearBonus;
	public UIGameDamageEffect damageEffect;
	public UIRedZoneAlert redZoneAlert;
	public UIObjectToWorldPos playerMarker;
	public GameShaderEffect cameraGamePauseEffect;
	public List<UIGameEtcText> etcTexts = new List<UIGameEtcText>();
	private Dictionary<UISpeechbubble.TARGET, UISpeechbubble> speechBubbles = new Dictionary<UISpeechbubble.TARGET, UISpeechbubble>();

	private float lastPower;
	private int lastLife;

	public void Init()
	{
		UIGamePlayBase uiBase = UIGamePlayBase.instance;
		scoreInfo = Load<UIGameScoreInfo>("UIInGame/UIGameScoreInfo", uiBase.anchorLeft_Depth10);
		scoreInfo.Init();
		charInfo = Load<UIGameCharacterInfo>("UIInGame/UIGameCharacterInfo", uiBase.anchorLeft_Depth10);
		charInfo.Init();
		powerGauge = charInfo.powerGauge;
		btnPause = Load<UICustomButton>("UIInGame/BtnPause", uiBase.anchorRight_Depth10);
		HideBtnPause();
		btnJump = Load<UICustomButton>("UIInGame/BtnJump", uiBase.anchorRight_Depth10);
		btnJump.SetDelegateOnClick(GamePlay.instance.OnClickJump);
		uiGameStart = Load<UIGameStart>("UIInGame/UIGameStart", uiBase.pnlDepth10);
		uiGameStart.Init();
		combo = Load<UIGameCombo>("UIInGame/UIGameCombo", uiBase.pnlDepth10);
		// The combo's label counts up by a UIContinuityLabel on it, as the prefab holds it.
		combo.lblCombo.gameObject.AddComponent<UIContinuityLabel>().continuityLabel = combo.lblCombo;
		combo.Init();
		combo.SetActive(false);
		clearBonus = Load<UIGameClearBonus>("UIInGame/UIGameClearBonus", uiBase.pnlDepth11);
		clearBonus.Init();
		clearBonus.SetActive(false);
		damageEffect = Load<UIGameDamageEffect>("UIInGame/UIGameDamageEffect", uiBase.pnlDepth30);
		damageEffect.Init();
		redZoneAlert = Load<UIRedZoneAlert>("UIInGame/UIRedZoneAlert", uiBase.pnlDepth30);
		redZoneAlert.Init();
		playerMarker = Load<UIObjectToWorldPos>("UIInGame/UIPlayerMarker", uiBase.pnlDepth10);
		playerMarker.Init();
		// The game camera's grey-out (a multiplayer run's game over), as the camera holds it.
		cameraGamePauseEffect = GameCameraManager.instance.GetMainGameCamera().gameObject.AddComponent<GameShaderEffect>();
		cameraGamePauseEffect.enabled = false;
		lastPower = Player.START_POWER;
		lastLife = -1;
	}

	T Load<T>(string path_p, Transform parent_p) where T : Component
	{
		T ui = ResourceManager.instance.LoadResource<T>(path_p);
		ui.transform.parent = parent_p;
		ui.transform.localPosition = GamePlay.vec3Zero;
		ui.transform.localScale = GamePlay.vec3One;
		return ui;
	}

	/// <summary>
	/// A floating number over a point of the field (worldPos_p seen by the game camera), or at a
	/// point of the HUD when isLocalPos_p.
	/// </summary>
	public void SetEtcText(int damage_p, Vector3 worldPos_p, bool isLocalPos_p)
	{
		GetEtcText().StartDisplay(damage_p, worldPos_p, GameCameraManager.instance.GetMainGameCamera(), isLocalPos_p);
	}

	public void SetEtcText(UIGameEtcText.TextType type_p, Vector3 worldPos_p, bool isLocalPos_p)
	{
		GetEtcText().StartDisplay(type_p, worldPos_p, GameCameraManager.instance.GetMainGameCamera(), isLocalPos_p);
	}

	UIGameEtcText GetEtcText()
	{
		UIGameEtcText etcText = etcTexts.Find(text => text.gameObject.activeSelf == false);
		if (etcText == null)
		{
			etcText = Load<UIGameEtcText>("UIInGame/UIGameEtcText", UIGamePlayBase.instance.pnlDepth10);
			etcText.Init();
			etcTexts.Add(etcText);
		}
		return etcText;
	}

	public void ShowBtnPause()
	{
		btnPause.gameObject.SetActive(true);
	}

	public void HideBtnPause()
	{
		btnPause.gameObject.SetActive(false);
	}

	/// <summary>
	/// The speech bubble over the player, an NPC or the boss, made when first asked for.
	/// </summary>
	UISpeechbubble GetSpeechBubble(UISpeechbubble.TARGET target_p)
	{
		UISpeechbubble bubble;
		if (speechBubbles.TryGetValue(target_p, out bubble) == false)
		{
			bubble = Load<UISpeechbubble>("UIInGame/UISpeechbubble", UIGamePlayBase.instance.pnlDepth10);
			bubble.Init((int)target_p);
			speechBubbles.Add(target_p, bubble);
		}
		return bubble;
	}

	/// <summary>
	/// text_p in target_p's bubble, typed over time_p and left afterDelay_p more; fontType_p 1
	/// is the heavy font (the boss's).
	/// </summary>
	public void StartSpeechBubble(UISpeechbubble.TARGET target_p, string text_p, float afterDelay_p = 1f, float time_p = 1.5f, int fontType_p = 0)
	{
		GetSpeechBubble(target_p).StartAlert(text_p, time_p, afterDelay_p, fontType_p);
	}

	public void StopSpeechBubble(UISpeechbubble.TARGET target_p)
	{
		GetSpeechBubble(target_p).Hide();
	}

	public void SetSpeechBubbleOnCompleteMethod(UISpeechbubble.TARGET target_p, UISpeechbubble.OnCompleteSpeechbubble onComplete_p)
	{
		GetSpeechBubble(target_p).SetOnonCompleteSpeechbubble(onComplete_p);
	}

	/// <summary>
	/// Plays the text box lines of id_p (data_text_box) in their targets' bubbles, one after
	/// another; isHoldPlayer_p holds the player still while they play.
	/// </summary>
	public void SetSpeechBubbleData(string id_p, bool isHoldPlayer_p)
	{
		List<TextBoxData> datas = ResourceManager.instance.GetTextBoxDatas(id_p);
		if (isHoldPlayer_p)
		{
			GamePlay.instance.players[0].HitStopTrigger(HIT_STOP_MODE.RETIRE, 0f, 0f, true, null, null);
		}
		PlaySpeechBubbleData(datas, 0);
	}

	void PlaySpeechBubbleData(List<TextBoxData> datas_p, int index_p)
	{
		if (index_p < datas_p.Count)
		{
			UISpeechbubble.TARGET target = datas_p[index_p].target == "BOSS" ? UISpeechbubble.TARGET.BOSS : datas_p[index_p].target == "PLAYER" ? UISpeechbubble.TARGET.PLAYER : UISpeechbubble.TARGET.NPC;
			GetSpeechBubble(target).SetData(datas_p[index_p], () => PlaySpeechBubbleData(datas_p, index_p + 1));
		}
	}

	/// <summary>
	/// Starts the marker over the player for sec_p.
	/// </summary>
	public void ShowPlayerMarker(Player player_p, float sec_p)
	{
		playerMarker.targetObject = player_p.gameObject;
		playerMarker.StartShow_Time(sec_p);
	}

	public void Refresh(Player player_p, GameScoreData scoreData_p, MiniMapInfo miniMapInfo_p)
	{
		scoreInfo.Refresh(scoreData_p.GetTotalScore(), miniMapInfo_p);
		charInfo.lblGold.SetToScore(scoreData_p.GetTotalGold());
		charInfo.Refresh();
		if (player_p.GetLife() != lastLife)
		{
			lastLife = player_p.GetLife();
			powerGauge.SetShiledUIEffect();
		}
		if (player_p.GetPower() < RED_ZONE_POWER && lastPower >= RED_ZONE_POWER)
		{
			redZoneAlert.StartRedZoneAlert();
		}
		lastPower = player_p.GetPower();

		combo.Refresh();
		clearBonus.Refresh();
		for (int i = 0; i < etcTexts.Count; ++i)
		{
			if (etcTexts[i].gameObject.activeSelf)
			{
				etcTexts[i].Refresh();
			}
		}
	}
}
