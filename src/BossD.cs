/*
 * Runs a boss whose health starts at zero and climbs toward its maximum. Its cube model grows
 * through three sizes as health passes 40% and 80%, and the fight ends with GameOver(true) at
 * 100%. Refresh drives it every frame: it places the boss relative to the player and camera,
 * checks health thresholds in QubeChangeCheck, and fires the gauge effect. SetAction is the state
 * hub: OPENING_END leads to IDLE, which starts the health auto-charge and the first skill, and
 * every SKILL_END starts the next skill, so the color-change skill repeats. The running skill or
 * sequence coroutine is kept in coSkill so SkillEnd can stop it before another starts, and
 * sequences wait on the shared isAnimationPlayEnd flag.
 */
using UnityEngine;
using System.Text;
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Collections;
using System.Collections.Generic;

public class BossD : BossCommon
{
	/// <summary>
	/// Shared materials that the color-change skill overwrites in place from the orange or green
	/// pair below, so every renderer using them changes together.
	/// </summary>
	public Material mBase;
	public Material mOut;
	public Material orange_base;
	public Material orange_out;
	public Material green_base;
	public Material green_out;

	/// <summary>
	/// Also used as maxHealth, so the thresholds in QubeChangeCheck are fractions of it: the first
	/// transformation happens at 40 health.
	/// </summary>
	private const int BOSS_HP_MAX = 100;
	protected const int EFFECT_INDEX_GHOSTKING_WAND_BASE = 0;
	public GameObject supportcamera;

	protected GameTimeObject gameTimeObject = new GameTimeObject();
	protected GameTimeObject soundTimeObject = new GameTimeObject();

	private Transform fx_pos_01;
	private Transform fx_pos_02;

	private float[] qubeBossSkillProbabilty = {10f, 45f, 45f };

	private int movingStep = 0;

	private Vector3 tmpVec = new Vector3();

	private int berserkStep = 0;

	private float qubeHealthPercent;
	private float lastqubeHealthPercent = 0;
	private ACTION_STEP lastActionStep;

	/// <summary>
	/// Current cube color, toggled between "O" and "G" by the color-change skill; being static, it
	/// is shared by all instances.
	/// </summary>
	static public string qubeColor = "O";

	float saveCameraSize;
	float saveCameraTechOffsetX;
	float saveCameraTechOffsetY;

	float skillRandTime = 0.0f;   // 스킬발동 남은 시간.
	float skillStartTime = 0.0f;  // 스킬발동 진행 시간.
	float skillWaitingTime = 0.0f;   
	float skillAfterWaitingTime = 0.0f;
	Coroutine coSkill = null; 
	/// <summary>
	/// isWaitChange is true while a transformation sequence runs: it blocks another StartBerserk
	/// and pauses auto-charge and absorb animations. isWaitSkill makes StartSkill refuse; both are
	/// cleared at the end of StartBerserkProcess.
	/// </summary>
	public bool isWaitChange = false;
	public bool isWaitSkill = false;
	private float lastHpChargeTime = 0.0f;
	private float hpChargeTime;
	/// <summary>
	/// Cleared when an animation wait starts and set once the clip length has elapsed; every
	/// sequence that plays a one-shot clip polls it.
	/// </summary>
	private bool isAnimationPlayEnd = false;
	
	public static int currentAnimationIndex;

	private List<GameObject> models_22;
	private List<GameObject> models_33;
	private List<GameObject> models_44;
	private List<GameObject> count_models;

	/// <summary>
	/// Animation name prefix, always berserkStep + 2, so clips go "2_…", "3_…", "4_…" as the cube
	/// grows.
	/// </summary>
	private int aniStep = 0;
	#region Init

	public override void Init(string bossCode_p, int bossLevel_p)
	{
		base.Init (bossCode_p, bossLevel_p);
		bossType = BossType.Qube;
		InitQubeModels ();
		hitbox.SetBoxRange (-6f, 7f, 10f, 0.1f);
		// Positions and moves below are relative to baseDx/baseDy, so this shift moves the whole
		// fight.
		baseDx -= 6f; 
		baseDy += 6.5f; 
		maxHealth = BOSS_HP_MAX; 
		InitBossResultObjects (2);
		// Health begins empty and rises; QubeChangeCheck ends the fight when it reaches the
		// maximum.
		SetHealth (0f);
		GameBackgroundManager.instance.bgCamera_BossD.gameObject.SetActive (true);
		supportcamera.SetActive (true);
		// Resets the gauge-effect baseline so RefreshGaugeEffect measures rises from zero.
		lastqubeHealthPercent = 0f;
	}
	#endregion

	#region Refresh

	public override void Refresh (Player player_p)
	{
		// Before play the boss is only placed for the opening: START issues the first move once
		// (READY prevents a repeat), and MOVE_1 pins it to the player's x plus moveX.
		if (bossStatus == BOSS_STATUS.NONE) 
        {
			if (openingStep == OPENING_STEP.START) {
				openingStep = OPENING_STEP.READY;        
				StartMoving (ACTION_STEP.NONE, baseDx, GetCalculateBossY(), 0f, 0f);
			}
			else if (openingStep == OPENING_STEP.MOVE_1) {
				SetX(player_p.GetX() + moveX);
				SetY(GetCalculateBossY());
			}
		}
		else if (bossStatus != BOSS_STATUS.OVER) {
			// During play the x also adds the player's scroll damage, and the height follows the
			// camera.
			SetX(player_p.GetX() + moveX + player_p.GetScrollDamage());
			SetY(GetCalculateBossY());
			RefreshCameraSizeCheckMoving ();
		}

		// The base refresh runs after positioning; thresholds and the gauge effect are then
		// checked every frame.
		base.Refresh (player_p);
		QubeChangeCheck ();
		RefreshGaugeEffect ();
	}

	private void RefreshGaugeEffect()
	{
		// Below 5% no gauge effect plays.
		if (qubeHealthPercent < 0.05f) 
		{
			return;
		}
		// Fires once per rise of at least one percentage point since the last firing. For example,
		// with a last value of 0.20, a value of 0.215 fires and stores 0.215, while 0.205 waits.
		if (qubeHealthPercent - lastqubeHealthPercent >= 0.01f) {
			lastqubeHealthPercent = qubeHealthPercent;
			UIGamePlayBase.instance.uiBossD.bossInfo.StartGaugeEffect ();
		}
	}

	void RefreshCameraSizeCheckMoving()
	{
		// A one-way ladder. Each step waits until the live camera size is exactly 14, 18, 20, then
		// 22, moves the boss to baseDx +4, +13, +16, then +20, and advances. Step 4 does nothing.
		switch (movingStep) {
		case 0:
			if (GameCameraManager.instance.GetRealTimeCameraSize () == 14f) {
				StartMoving (ACTION_STEP.IDLE, baseDx + 4f, GetCalculateBossY(), 1f, 0f);
				++movingStep;
			}
			break;
		case 1:
			if (GameCameraManager.instance.GetRealTimeCameraSize () == 18f) {
				StartMoving (ACTION_STEP.IDLE, baseDx + 13f, GetCalculateBossY(), 1f, 0f);
				++movingStep;
			}
			break;
		case 2:
			if (GameCameraManager.instance.GetRealTimeCameraSize () == 20f) {
				StartMoving (ACTION_STEP.IDLE, baseDx + 16f, GetCalculateBossY(), 1f, 0f);
				++movingStep;
			}
			break;
		case 3:
			if (GameCameraManager.instance.GetRealTimeCameraSize () == 22f) {
				StartMoving (ACTION_STEP.IDLE, baseDx + 20f, GetCalculateBossY(), 1f, 0f);
				++movingStep;
			}
			break;
		case 4:
			break;
		}
	}

	float GetCalculateBossY()
	{
		// Example: with camera y 10 and size 20, the boss y is 10 + 5 = 15.
		float cam_calculate_y = GameCameraManager.instance.GetY () + GameCameraManager.instance.GetRealTimeCameraSize () * 0.25f; 
		return cam_calculate_y;
	}


	private void QubeChangeCheck()
	{
		if (bossStatus == BOSS_STATUS.OVER)
		{
			return;
		}

		// Example with max 100 and health 38: 0.38 is above 0.35, so skills are held, but the
		// transformation waits for 0.4.
		qubeHealthPercent = GetHealth () / GetMaxHealth ();
		// In each step, a band just below the threshold (above 0.35, 0.75 or 0.95) sets
		// isWaitSkill so no new skill starts. At 0.4 or 0.8 a model group is added and
		// StartBerserk begins; step 2 at full health ends the fight. This runs every frame, so
		// StartBerserk's guard prevents repeats until berserkStep increments.
		switch (berserkStep)
		{
		case 0:
			if (qubeHealthPercent > 0.35f) {
				isWaitSkill = true;				
				if (qubeHealthPercent >= 0.4f) {
					SetQubeModel_3_3 ();
					StartBerserk ();	
				}
			}
			break;
		case 1:
			if (qubeHealthPercent > 0.75f) {
				isWaitSkill = true;				
				if (qubeHealthPercent >= 0.8f) {
					SetQubeModel_4_4 ();
					StartBerserk ();	
				}
			}
			break;
		case 2:
			if (qubeHealthPercent > 0.95f) {
				isWaitSkill = true;				
				if (qubeHealthPercent >= 1.0f) {
					GameOver (true);
				}
			}
			break;
		}
	}

	#endregion

	#region Recovery

	public override void Recovery(float recovery_p)
	{
		// Ignored before play starts and after the end.
		if ((bossStatus == BOSS_STATUS.NONE) || (bossStatus == BOSS_STATUS.OVER)) {
			return;
		}
		base.Recovery (recovery_p);
		
		// At the final size no absorb animation plays.
		if (berserkStep >= 2) { return; }
		
		// Only when no animation wait is pending and no transformation runs. The named coroutine
		// is stopped first, so repeated recoveries restart the absorb sequence instead of stacking
		// it.
		if (isAnimationPlayEnd && (isWaitChange == false)) {
			StopCoroutine ("RecoveryAnimationProcess");
			StartCoroutine ("RecoveryAnimationProcess");
		}
	}

	IEnumerator RecoveryAnimationProcess()
	{
		// Plays the absorb clip for the current size, waits its length, then returns to that
		// size's idle clip.
		StartAnimation (aniStep.ToString () + "_absorb", true, 1);
		CheckWaitingCurrentAnimationEnd (aniStep.ToString () + "_absorb");
		while (!isAnimationPlayEnd) 
		{ yield return null; }
		StartAnimation (aniStep.ToString () + "_idle", true, 1);
		
	}
	
	#endregion

	#region End

	public override void GameOver(bool time_p)
	{
		// Set first, so StartAnimation refuses every later clip except "count".
		bossStatus = BOSS_STATUS.OVER;
		UIGamePlayBase.instance.uiBossD.uiResultBoss.InitBossFinishAni ();
		// Item counts at indices 0 and 1 are stored on GamePlay for the result.
		GamePlay.instance.bossD_Ruby = GetBossItemCount (0);
		GamePlay.instance.bossD_Crystal = GetBossItemCount (1);
		StopCoroutine ("GameoverProcess");
		StartCoroutine ("GameoverProcess");
		// Stops the final-size sound loop, which was started by name.
		StopCoroutine ("Qube4SoundProcess");
		GamePlay.instance.StartGameEnd (true, 0);
	}

	protected override void StartAnimation(string aniName_p, bool isLoop_p = true, float timeScale_p = 1f)
	{
		// Once the boss is over, only "count" may play.
		if (aniName_p != "count" && bossStatus == BOSS_STATUS.OVER) {
			return;
		}
		charAni.StartAnimation_No_Spine (aniName_p, isLoop_p, timeScale_p);
	}

	IEnumerator GameoverProcess()
	{
		// Timeline on GamePlay timers: stop the skill, hit-stop the player and show results. After
		// 2.4 s the speech bubble and count clip start and the count parts hide. After 1.5 s more
		// the portal starts and camera refresh stops. After 1.3 s more every hurdle crashes, then
		// 3.25 s of waiting follow, about 8.45 s in all.
		SkillEnd ();
		StartAnimation (aniStep.ToString () + "_idle", true, 1);
		targetPlayer.HitStopTrigger (2, 0.1f, 90.5f, true);
		targetPlayer.StartAnimation ("front_idle");
		UIGamePlayBase.instance.uiBossD.ShowGameResult ();
	
		gameTimeObject.StartTime (2.4f);
		while(!gameTimeObject.IsEndTime())
		{ yield return null; }
		UIGamePlayBase.instance.uiCommon.SetSpeechBubbleOnCompleteMethod (UISpeechbubble.TARGET.PLAYER, null);
		UIGamePlayBase.instance.uiCommon.StartSpeechBubble (UISpeechbubble.TARGET.PLAYER, TextDataManager.instance.GetText ("A_TEXT_BOSSD_FINISH_PLAYER"));
		StartAnimation ("count", false);
		SetQubeModel_Count ();
		gameTimeObject.StartTime (1.5f);

		while (!gameTimeObject.IsEndTime())
		{ yield return null; }

		PlayerPortalEffect ();
		GamePlay.instance.isCameraRefresh = false;
		gameTimeObject.StartTime (1.3f);
		while (!gameTimeObject.IsEndTime())
		{ yield return null; }

		SkillQubeFinish ();
		gameTimeObject.StartTime (1.25f);
		while (!gameTimeObject.IsEndTime())
		{ yield return null; }
		gameTimeObject.StartTime (0.5f);
		while (!gameTimeObject.IsEndTime())
		{ yield return null; }
		gameTimeObject.StartTime (0.5f);
		while (!gameTimeObject.IsEndTime())
		{ yield return null; }
		gameTimeObject.StartTime (1f);
		while (!gameTimeObject.IsEndTime())
		{ yield return null; }
	}

	void PlayerPortalEffect()
	{
		GamePortalEffect curPortal = ResourceManager.instance.LoadResource<GamePortalEffect>("Object/GamePortalEffect");
		// The portal is placed 3 units below the player. Its sound comes 1.1 s later via
		// WaitForSeconds rather than the GamePlay.time timers.
		curPortal.transform.localPosition = new Vector2 (targetPlayer.GetX(), targetPlayer.GetY() - 3f);
		curPortal.Init (targetPlayer, 2);
		curPortal.StartPortalEffectProcess ();
		StartCoroutine(PlayerPortalSound());
	}

	IEnumerator PlayerPortalSound()
	{
		yield return new WaitForSeconds (1.1f);
		GamePlay.instance.audioManager.PlaySound ("SFX_EFFECT_BOSS_CHAR_END");
	}
	#endregion

	#region Skill

	public int GetBerserkStep()
	{
		return berserkStep;
	}

	protected override void StartSkill(SKILL_TYPE skillType = SKILL_TYPE.NONE)
	{
		// Refused while a transformation is near or running, or after the end. The loop resumes
		// when StartBerserkProcess sets SKILL_END.
		if (isWaitSkill == true || bossStatus == BOSS_STATUS.OVER) { return; }
		
		base.StartSkill (skillType);
		SetAction (ACTION_STEP.SKILL);
		// With no type given, the skill is the color change.
		if (skillType == SKILL_TYPE.NONE)
		{
			curSkillType = SKILL_TYPE.BLOCKCOLOR_CHANGE;
		}
		else{
			curSkillType = skillType;
		}
		// Stops whatever coSkill holds before the new skill coroutine replaces it.
		SkillEnd ();
		switch( curSkillType) {
		case SKILL_TYPE.BLOCKCOLOR_CHANGE: {
				StartSkillBlockColorChange();	
		} break;
		
		default: {
			// Any other type ends at once; SKILL_END then calls StartSkill() with NONE, which
			// picks the color change.
			SetAction ( ACTION_STEP.SKILL_END);
		} break;
		}
	}

	protected override void SetAction(ACTION_STEP actionStep_p)
	{
		// Captured before the base call, because the base call changes actionStep.
		lastActionStep = actionStep;
		base.SetAction (actionStep_p);
		switch(actionStep)
		{ 
		case ACTION_STEP.OPENING:
			openingStep = OPENING_STEP.START;
			break;
		case ACTION_STEP.OPENING_END:
			StartMoving (ACTION_STEP.IDLE, baseDx, baseDy, 0.5f, 0f);
			break;
		case ACTION_STEP.IDLE:
			// Only the IDLE that follows OPENING_END while still NONE starts auto-charge and
			// switches to PLAY; later IDLE entries only start a skill.
			if (bossStatus == BOSS_STATUS.NONE && lastActionStep == ACTION_STEP.OPENING_END)
			{
				StartCoroutine(QubeBossHpAutoCharge ());	
				openingStep = OPENING_STEP.NONE;
				bossStatus = BOSS_STATUS.PLAY;
			}
			StartSkill ();
			break;
		case ACTION_STEP.SKILL_END:
			// Every finished skill starts the next one, which keeps the skill loop running.
			StartSkill ();
			break;
		}
	}

	protected override void MovingProcessOpening()
	{
		base.MovingProcessOpening ();
		// Once the opening move reaches READY, the opening sequence starts; it is held in coSkill
		// so SkillEnd can stop it.
		if (openingStep == OPENING_STEP.READY) {
			coSkill = StartCoroutine (OpeningProcess ());
		}
	}

	IEnumerator OpeningProcess()
	{	
		UIGamePlayBase.instance.uiBossD.ShowBossIntroAni ();
		openingStep = OPENING_STEP.MOVE_1;
		saveCameraSize = GameCameraManager.instance.GetCameraSize ();
		saveCameraTechOffsetX = GameCameraManager.instance.GetCameraTechOffsetX ();
		saveCameraTechOffsetY = GameCameraManager.instance.GetCameraTechOffsetY ();
		
		// A 3-second wait measured on GamePlay.time.
		skillWaitingTime = GamePlay.time + 3f;
		while (skillWaitingTime > GamePlay.time)
		{
			yield return null;
		}
		UIGamePlayBase.instance.uiBossD.bossInfo.Init ();
		UIGamePlayBase.instance.uiBossD.bossInfo.Show ();
		openingStep = OPENING_STEP.MOVE_1;
		charAni.gameObject.SetActive (true);
		StartAnimation ("init", true,1);

		CheckWaitingCurrentAnimationEnd ("init");

		GameCameraManager.instance.ShowSub3DCam ();

		while (!isAnimationPlayEnd )
		{
			yield return null;
		}
		openingStep = OPENING_STEP.UI;
		// berserkStep is 0 here, so aniStep is 2 and the "2_trans" clip plays.
		aniStep = berserkStep + 2;
		StartAnimation (aniStep.ToString () + "_trans", true, 1);
		CheckWaitingCurrentAnimationEnd (aniStep.ToString () + "_trans");
		GamePlay.instance.audioManager.PlaySound ("SFX_EFFECT_BOSS_CHANGE_SHAPE");
		// The 2x2 parts appear while the transform clip plays.
		SetQubeModel_2_2 ();
		while (!isAnimationPlayEnd )
		{
			yield return null;
		}

		StartAnimation( "2_idle", true, 1);
		openingStep = OPENING_STEP.GAMESTART;
		skillWaitingTime = GamePlay.time + 0.35f;
		while (skillWaitingTime > GamePlay.time)
		{
			yield return null;
		}

		// The intro background and support cameras turn off only after idle begins.
		GameBackgroundManager.instance.bgCamera_BossD.gameObject.SetActive (false);
		supportcamera.SetActive (false);
		UIGamePlayBase.instance.uiBossD.bossInfo.SetQubeColorUI ();
		// OPENING_END moves the boss to its base position with IDLE as the follow-up, which
		// switches SetAction into play.
		SetAction (ACTION_STEP.OPENING_END);
		StartCheckTime ();
	}

	void StartCheckTime()
	{
		bossStartTime = GamePlay.time;
	}


	protected override void SkillEnd()
	{
		// Only the coroutine in coSkill stops. Animation waits, the sound loop and auto-charge
		// were started separately and keep running.
		if (coSkill != null)
		{
			StopCoroutine(coSkill);
			coSkill = null;
		}
	}


	private void SkillBlockColorChange()
	{
		coSkill = StartCoroutine (SkillBlockColorChnageProcess ());
	}

	IEnumerator SkillBlockColorChnageProcess()
	{
		// Waits one frame, then color-changes every hurdle currently in camera view.
		yield return null;
		List<Hurdle> change_blocks = GameObjectManager.instance.GetUsingHurdles_InCamera ();
		
		for (int i = 0; i < change_blocks.Count; ++i)
		{
			change_blocks[i].BlockColorChange();
		}
	}
	
	private void SkillQubeFinish()
	{
		coSkill = StartCoroutine (SkillQubeFinishProcess ());
	}

	IEnumerator SkillQubeFinishProcess()
	{
		// Crashes every hurdle in use, then plays the attack sound one frame later.
		yield return null;
		List<Hurdle> using_hurdles = GameObjectManager.instance.GetUsingHurdles ();
		
		for (int i = 0; i < using_hurdles.Count; ++i)
		{
			using_hurdles[i].BlockCrashing();
		}
		
		yield return null;
		
		GamePlay.instance.audioManager.PlaySound("SFX_EFFECT_BOSS_NEM_ATTACK");
	}
	
	private void StartBerserk()
	{
		// QubeChangeCheck calls this every frame above a threshold; this guard makes it run once
		// per transformation.
		if (isWaitChange)
		{
			return;
		}
		
		isWaitChange = true;
		
		SkillEnd ();
		coSkill = StartCoroutine (StartBerserkProcess ());
	}

	IEnumerator StartBerserkProcess()
	{
		// Incremented first so QubeChangeCheck moves to the next threshold band at once. aniStep
		// follows, e.g. step 1 gives "3_trans".
		berserkStep++;
		aniStep = berserkStep + 2;
		StartAnimation (aniStep.ToString() + "_trans", true, 1);
		GamePlay.instance.audioManager.PlaySound ("SFX_EFFECT_BOSS_CHANGE_SHAPE");
		CheckWaitingCurrentAnimationEnd (aniStep.ToString() + "_trans");

		while (!isAnimationPlayEnd) 
		{
			yield return null;
		}

		StartAnimation (aniStep.ToString () + "_idle", true, 1);
		if (berserkStep == 2) {
			// Only the final size starts the sound loop, by name, so GameOver can stop it by name.
			StartCoroutine ("Qube4SoundProcess");
		}
		UIGamePlayBase.instance.uiBossD.bossInfo.SetQubeColorUI ();
		// Clearing both flags lets auto-charge, absorbs and skills resume, and SKILL_END restarts
		// the skill loop.
		isWaitChange = false;
		isWaitSkill = false;

		SetAction (ACTION_STEP.SKILL_END);
	}

	IEnumerator Qube4SoundProcess()
	{
		// Each cycle lasts 10.57 s and plays the sound at 0.01, 2.17, 5.11 and 7.22 s into it; the
		// end is checked only at the top of a cycle.
		while (bossStatus != BOSS_STATUS.OVER) 
		{

			soundTimeObject.StartTime (0.01f);
			while (!soundTimeObject.IsEndTime ())
			{
				yield return null;
			}

			GamePlay.instance.audioManager.PlaySound ("SFX_EFFECT_BOSS_CHANGE_SHAPE");

			soundTimeObject.StartTime (2.16f);
			while (!soundTimeObject.IsEndTime ())
			{
				yield return null;
			}
			
			GamePlay.instance.audioManager.PlaySound ("SFX_EFFECT_BOSS_CHANGE_SHAPE");
			
			soundTimeObject.StartTime (2.94f);
			while (!soundTimeObject.IsEndTime ())
			{
				yield return null;
			}
			
			GamePlay.instance.audioManager.PlaySound ("SFX_EFFECT_BOSS_CHANGE_SHAPE");
			
			soundTimeObject.StartTime (2.11f);
			while (!soundTimeObject.IsEndTime ())
			{
				yield return null;
			}
			
			GamePlay.instance.audioManager.PlaySound ("SFX_EFFECT_BOSS_CHANGE_SHAPE");

			soundTimeObject.StartTime (3.35f);
			while (!soundTimeObject.IsEndTime ())
			{
				yield return null;
			}
		}
	}
	
	private bool CheckStartBerserkTime()
	{
		return false;
	}

	IEnumerator QubeBossHpAutoCharge()
	{
		// After 1 s, adds 1 health per second of GamePlay.time. lastHpChargeTime gates the rate
		// while the loop polls every frame; during a transformation it only rechecks once a
		// second. From empty, charge alone reaches 40% in about 40 s.
		yield return GamePlay.wait1Sec;
		
		while (true)
		{
			if (bossStatus == BOSS_STATUS.OVER)
			{
				break;
			}
			
			if (isWaitChange)
			{
				yield return GamePlay.wait1Sec;
				continue;
			}
			
			if (lastHpChargeTime < GamePlay.time)
			{
				lastHpChargeTime = GamePlay.time + 1f;
				AddHealth(1f);
				UIGamePlayBase.instance.uiBossD.bossInfo.StartGaugeEffect();
			}
			
			yield return null;
		}
	}
	
	private void StartSkillBlockColorChange()
	{
		coSkill = StartCoroutine (SkillBlockColorChangeProcess ());
	}
	
	IEnumerator SkillBlockColorChangeProcess()
	{
		// A 0.5 s wait, then 2 s on GamePlay.time, before the color flips.
		yield return new WaitForSeconds (0.5f);
		skillWaitingTime = GamePlay.time + 2f;
		while (skillWaitingTime > GamePlay.time)
		{
			yield return null;
		}

		// The change clip plays only at the first two sizes; at the final size the color flips
		// without it.
		if (berserkStep < 2) {
			StartAnimation (aniStep.ToString () + "_change", true, 1);
			CheckWaitingCurrentAnimationEnd (aniStep.ToString () + "_change");

			while (!isAnimationPlayEnd) 
			{
				yield return null;
			}
		}

		GamePlay.instance.audioManager.PlaySound ("SFX_EFFECT_BOSS_CHANGE_COLOR");
		// Toggles between the two colors; any other value leaves the color and materials
		// unchanged.
		switch (qubeColor) {
		case "G":
			qubeColor = "O";
			mBase.CopyPropertiesFromMaterial (orange_base);
			mOut.CopyPropertiesFromMaterial (orange_out);
			break;
		case "O":
			qubeColor = "G";
			mBase.CopyPropertiesFromMaterial (green_base);
			mOut.CopyPropertiesFromMaterial (green_out);
			break;
		}
		UIGamePlayBase.instance.uiBossD.bossInfo.SetQubeColorUI ();

		// If the fight ended during the change, it stops before idle and the next skill.
		if (bossStatus == BOSS_STATUS.OVER)
		{
			yield break;
		}

		StartAnimation (aniStep.ToString () + "_idle", true, 1);

		// Range with ints excludes the upper bound, so the pause is 5 to 10 whole seconds.
		skillWaitingTime = GamePlay.time + UnityEngine.Random.Range(5, 11);
		while (skillWaitingTime > GamePlay.time)
		{
			yield return null;
		}

		SetAction(ACTION_STEP.SKILL_END);
	}

	private void CheckWaitingCurrentAnimationEnd( string aniName_p)
	{
		StartCoroutine( CheckWaitingAnimationEndProcess( aniName_p ) );

	}

	IEnumerator CheckWaitingAnimationEndProcess( string aniName_p )
	{
		isAnimationPlayEnd = false;
		// The length comes from the first body animation's clip, so the named clip must exist
		// there.
		WaitForSeconds waitSec = new WaitForSeconds( charAni.bossBodysAni[0].GetClip(aniName_p).length );
		yield return waitSec;
		isAnimationPlayEnd = true;

	}

	void SetQubeModel_2_2()
	{
		// Groups are only ever activated here, so each growth adds parts on top of the smaller
		// cube.
		for (int i = 0; i < models_22.Count; i++) {
			models_22 [i].SetActive (true);
		}
	}

	void SetQubeModel_3_3()
	{
		for (int i = 0; i < models_33.Count; i++) {
			models_33 [i].SetActive (true);
		}
	}

	void SetQubeModel_4_4()
	{
		for (int i = 0; i < models_44.Count; i++) {
			models_44 [i].SetActive (true);
		}
	}

	void SetQubeModel_Count()
	{
		// The count names overlap the growth groups, so this removes parts from the visible cube.
		for (int i = 0; i < count_models.Count; i++) {
			count_models [i].SetActive (false);
		}

	}

	private void InitQubeModels()
	{
		string[] name_2_2 = {"11", "12", "15", "16", "27", "28", "31", "32"};
		string[] name_3_3 = {"06", "07", "08", "10", "14", "22", "23", "24", "26", "30", "38", "39", "40", "42", "43", "44", "46", "47", "48"};
		string[] name_4_4 = {"01", "02", "03", "04", "05", "09", "13", "17", "18", "19", "20", "21", "25", "29", "33", "34", "35", "36", "37", "41", "45", "49",
							 "50", "51", "52", "53", "54", "55", "56", "57", "58", "59", "60", "61", "62", "64"};
		string[] name_count = {"18", "19", "20", "21", "23", "24", "25", "26", "27", "29", "30", "31", "34", "35", "37", "38", "39", "40", "41", 
							  "42", "43", "45", "46", "47", "49", "50", "51", "53", "54", "55", "56"};

		models_22 = new List<GameObject> ();
		models_33 = new List<GameObject> ();
		models_44 = new List<GameObject> ();
		count_models = new List<GameObject> ();
		// The builder holds "Dummy0" (6 characters). Each name appends two characters, e.g.
		// "Dummy0" + "11" gives "Dummy011", and Remove(6, 2) trims back. A missing child makes
		// Find return null, and .gameObject then throws.
		StringBuilder sb = new StringBuilder ();
		sb.Append("Dummy0");
		for (int i = 0; i < name_2_2.Length; i++) {
			sb.Append(name_2_2 [i]);
			models_22.Add (charAni.bossBodys [0].transform.Find (sb.ToString ()).gameObject);
			sb.Remove (6, 2);
		}

		for (int i = 0; i < name_3_3.Length; i++) {
			sb.Append(name_3_3 [i]);
			models_33.Add (charAni.bossBodys [0].transform.Find (sb.ToString ()).gameObject);
			sb.Remove (6, 2);
		}

		for (int i = 0; i < name_4_4.Length; i++) {
			sb.Append(name_4_4 [i]);
			models_44.Add (charAni.bossBodys [0].transform.Find (sb.ToString ()).gameObject);
			sb.Remove (6, 2);
		}

		for (int i = 0; i < name_count.Length; i++) {
			sb.Append(name_count [i]);
			count_models.Add (charAni.bossBodys [0].transform.Find (sb.ToString ()).gameObject);
			sb.Remove (6, 2);
		}

		// Growth groups stay hidden until activated; the count group is left as found.
		for (int i = 0; i < models_22.Count; i++) {
			models_22 [i].SetActive (false);
		}
		for (int i = 0; i < models_33.Count; i++) {
			models_33 [i].SetActive (false);
		}
		for (int i = 0; i < models_44.Count; i++) {
			models_44 [i].SetActive (false);
		}
		SetFxPos ();
	}

	private void SetFxPos()
	{
		// Effect anchors under one child; BossDItem reads them to place hit effects.
		fx_pos_01 = charAni.bossBodys[0].transform.Find ("Dummy065").Find ("fx_01");
		fx_pos_02 = charAni.bossBodys[0].transform.Find ("Dummy065").Find ("fx_02");
	
	}
	#endregion

	public Transform GetFxPos01()
	{
		return fx_pos_01;
	}

	public Transform GetFxPos02()
	{
		return fx_pos_02;
	}
}
