/*
 * Runs the player HUD block: character portrait, power or ride gauge, gold counter with a pickup
 * pulse, and a row of ability icons for active buffs. Init must run before Refresh. Init resets
 * the icons, picks the portrait from the story or ready character, and pre-spawns the pooled gold
 * effects. Refresh updates the gold label, the gauges, the gold icon scale and the ability icons,
 * reading player 0 from GamePlay.
 */
using UnityEngine;

public class UIGameCharacterInfo : MonoBehaviour {
	public UISprite charSprite;
	public UISprite charSprite_Base;
	public GameObject cardinfo;
	public UISprite gaugeBase_Empty;
	public UISprite gaugeBase_Shield;
	public UIPowerGaugeNew powerGauge;
	public UIRideGauge rideGauge;

	public UISprite sprGoldIcon;
	public UIContinuityLabel lblGold;
	GameTimeObject timePickupGold = new GameTimeObject();
	public GameEffect[] effPickupGolds;
	int effPickupGold_Index = 0;
	bool isPickupGoldEffecting = false;

	public UISprite[] abilityIcons;
	public GameObject[] abilityIcons_effect;
	int buffcount = 0;
	int uiBuffCount = 0;
	/// <summary>
	/// Viewport position of the gold icon, cached in Init so GetCoinStoragePos can map it into any
	/// camera.
	/// </summary>
	public Vector3 coinViewPortVec;

	bool isRideMode = false;//등 또는 몬스터 승차 모드
	bool isCharFaceBaseMode = false;


	void OnDestroy(){
		this.charSprite = null;
		this.charSprite_Base = null;
		this.cardinfo = null;
		this.gaugeBase_Empty = null;
		this.gaugeBase_Shield = null;
		this.powerGauge = null;
		this.rideGauge = null;
		this.sprGoldIcon = null;
		this.lblGold = null;

		if (this.effPickupGolds != null) {
			for (int i = 0; i < this.effPickupGolds.Length; i++) {
				this.effPickupGolds[i] = null;
			}
		}

		if (this.abilityIcons != null) {
			for (int i = 0; i < this.abilityIcons.Length; i++) {
				this.abilityIcons[i] = null;
			}
		}

		if (this.abilityIcons_effect != null) {
			for (int i = 0; i < this.abilityIcons_effect.Length; i++) {
				this.abilityIcons_effect[i] = null;
			}
		}
	}

	public void Init(){
		this.lblGold.Init();
		this.SetRideMode(false);
		this.SetCharFaceBaseMode(false);

		for(int i=0; i<this.abilityIcons.Length; i++)
		{
			this.abilityIcons[i].spriteName = string.Empty;
		}

		powerGauge.Init ();

		effPickupGold_Index = 0;

		// Converted through the UI main camera only once here; if the icon moves later, this
		// cached value does not follow.
		this.coinViewPortVec = UIGamePlayBase.instance.mainCamera.WorldToViewportPoint( this.sprGoldIcon.transform.position );
		// In test play the portrait is left as set up in the scene. Story mode uses the character
		// of the last played story; other modes use the ready character.
		if(!GameData.instance.IsTestPlay()){
			if(GamePlay.instance.IsStoryMode()){
				ChangeCharFace(GameData.GetCharacterData(GameData.lastPlayedStoryData.character).GetCurrentSelectedCostume());
			}else{
				ChangeCharFace(GameData.GetCharacterData(GamePlayData.readyCharCode).GetCurrentSelectedCostume());
			}
		}

		if (this.effPickupGolds != null) {
			for (int i = 0; i < this.effPickupGolds.Length; i++) {
				this.effPickupGolds[i].InstantiateEffect();
			}
		}
	}

	public void Refresh(){
		this.lblGold.RefreshToScoreProcess();
		this.powerGauge.Refresh();
		if(this.isRideMode){
			rideGauge.Refresh();
		}

		if(isPickupGoldEffecting){
			if(this.timePickupGold.IsEndTime()){
				this.isPickupGoldEffecting = false;
				// When the timer ends, the scale snaps back to exactly 1 so no leftover
				// enlargement remains.
				this.sprGoldIcon.gameObject.transform.localScale = GamePlay.vec3One;
			}else{
				// Scale is 1 + 0.3 × (1 − rate): a rate of 0 gives 1.3, 0.5 gives 1.15 and 1 gives
				// 1, so the icon shrinks back as the rate rises.
				this.sprGoldIcon.gameObject.transform.localScale = GamePlay.vec3One + (GamePlay.vec3One * (1-timePickupGold.GetTimeRate()) * 0.3f);
			}
		}

		Refresh_AbilityUI();
	}

	void Refresh_AbilityUI()
	{
		// Icons are packed from slot 0 in a fixed order: magnet, object grade change, monster
		// grade change, fever, score bonus, bubble. For example, with only magnet and fever
		// active, slot 0 shows the magnet, slot 1 the fever, and the final loop clears slots 2
		// onward. Both arrays need a slot for every buff that can be active at once.
		uiBuffCount = 0;

		if(GamePlay.instance.players[0].IsMagnet())
		{
			this.abilityIcons[uiBuffCount].spriteName = "Ingame_Item_Magnet";
			abilityIcons_effect[uiBuffCount].SetActive(true);
			uiBuffCount++;
		}

		if(GamePlay.instance.players[0].IsGradeChangeObject())
		{
			this.abilityIcons[uiBuffCount].spriteName = "Ingame_Item_PurpleGradeChange";
			abilityIcons_effect[uiBuffCount].SetActive(true);
			uiBuffCount++;
		}

		if(GamePlay.instance.players[0].IsGradeChangeMonster())
		{
			this.abilityIcons[uiBuffCount].spriteName = "Ingame_Item_MonsterGoldenChange";
			abilityIcons_effect[uiBuffCount].SetActive(true);
			uiBuffCount++;
		}

		if(GamePlay.instance.players[0].IsComboFever())
		{
			this.abilityIcons[uiBuffCount].spriteName = "Ingame_Item_Fever";
			abilityIcons_effect[uiBuffCount].SetActive(true);
			uiBuffCount++;
		}

		if(GamePlay.instance.players[0].IsScoreBonus())
		{
			this.abilityIcons[uiBuffCount].spriteName = "Ingame_Item_ScoreBonus";
			abilityIcons_effect[uiBuffCount].SetActive(true);
			uiBuffCount++;

			// The score-bonus glow on the score display follows this buff; turning it off checks
			// each link of the chain for null first.
			UIGamePlayBase.instance.uiCommon.scoreInfo.effect_scoreBonus.SetActive(true);
		}
		else if(UIGamePlayBase.instance.uiCommon != null)
		{
			if(UIGamePlayBase.instance.uiCommon.scoreInfo != null)
			{
				if(UIGamePlayBase.instance.uiCommon.scoreInfo.effect_scoreBonus != null)
				{
					UIGamePlayBase.instance.uiCommon.scoreInfo.effect_scoreBonus.SetActive(false);
				}
			}
		}

		if(GamePlay.instance.players[0].IsItemBubble())
		{
			this.abilityIcons[uiBuffCount].spriteName = "Ingame_Item_Bubble";
			abilityIcons_effect[uiBuffCount].SetActive(true);
			uiBuffCount++;
		}

		// Slots past the last active buff are blanked and their effects turned off, so a buff that
		// ended since the last refresh disappears.
		for(int i=uiBuffCount; i<this.abilityIcons.Length; i++)
		{
			this.abilityIcons[i].spriteName = string.Empty;
			abilityIcons_effect[i].SetActive(false);
		}
	}

	public void SetRideMode(bool isRideMode_p){
		this.isRideMode = isRideMode_p;
		// Ride mode hides the power gauge and sets the ride gauge type from whether player 0 can
		// fly. It does not activate the ride gauge here, while leaving ride mode deactivates it.
		if(isRideMode_p){
			this.powerGauge.gameObject.SetActive(false);
			if(GamePlay.instance.players[0].IsFlyable()){
				this.rideGauge.SetRideType(true);
			}else{
				this.rideGauge.SetRideType(false);
			}
		}else{
			this.powerGauge.gameObject.SetActive(true);
			this.rideGauge.gameObject.SetActive(false);
		}
	}

	public void ChangeCharFace(string charCode_p){
		this.charSprite.spriteName = string.Format("Icon_{0}", charCode_p);
	}

	public void SetCharFaceBaseMode(bool isBaseMode_p){
		this.isCharFaceBaseMode = isBaseMode_p;
		// Base mode shows the empty gauge base instead of the shield one; exactly one of the two
		// is active.
		if(this.isCharFaceBaseMode){
			this.gaugeBase_Shield.gameObject.SetActive(false);
			this.gaugeBase_Empty.gameObject.SetActive(true);
		}else{
			this.gaugeBase_Shield.gameObject.SetActive(true);
			this.gaugeBase_Empty.gameObject.SetActive(false);
		}
	}

	public bool IsCharFaceBaseMode(){
		return this.isCharFaceBaseMode;
	}

	public void StartEffectPickupGold(){
		// Pooled effects are used round-robin: with three effects, calls use indices 0, 1, 2, 0
		// and so on, so rapid pickups reuse the oldest effect.
		this.effPickupGolds[effPickupGold_Index].StartEffect(0.2f);
		this.effPickupGold_Index++;
		if(this.effPickupGold_Index >= this.effPickupGolds.Length){
			this.effPickupGold_Index = 0;
		}

		isPickupGoldEffecting = true;
		// Also starts the icon pulse that Refresh plays out.
		this.timePickupGold.StartTime(0.15f, 1f, 0);
	}



	public Vector3 GetCoinStoragePos (Camera targetCam_p)
	{
		// Returns the world point in the given camera that matches where the gold icon sat on
		// screen at Init.
		return targetCam_p.ViewportToWorldPoint (this.coinViewPortVec);
	}
}
