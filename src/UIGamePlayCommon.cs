using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The HUD every run shows, under UIGamePlayBase's panels: score and distance, the power gauge,
/// the jump button, the start sign, the combo, the clear bonus, floating texts, the damage flash,
/// the low-power alert (below RED_ZONE_POWER) and a marker over the player.
/// </summary>
public class UIGamePlayCommon
{
	public const float RED_ZONE_POWER = 30f;

	public UIGameScoreInfo scoreInfo;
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

	private float lastPower;
	private int lastLife;

	public void Init()
	{
		UIGamePlayBase uiBase = UIGamePlayBase.instance;
		scoreInfo = Load<UIGameScoreInfo>("UIInGame/UIGameScoreInfo", uiBase.anchorLeft_Depth10);
		scoreInfo.Init();
		powerGauge = Load<UIPowerGaugeNew>("UIInGame/UIPowerGaugeNew", uiBase.anchorLeft_Depth10);
		powerGauge.Init();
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
		UIGameEtcText etcText = etcTexts.Find(text => text.gameObject.activeSelf == false);
		if (etcText == null)
		{
			etcText = Load<UIGameEtcText>("UIInGame/UIGameEtcText", UIGamePlayBase.instance.pnlDepth10);
			etcText.Init();
			etcTexts.Add(etcText);
		}
		etcText.StartDisplay(damage_p, worldPos_p, GameCameraManager.instance.GetMainGameCamera(), isLocalPos_p);
	}

	public void HideBtnPause()
	{
		btnPause.gameObject.SetActive(false);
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
		powerGauge.Refresh();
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
