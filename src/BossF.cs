/*
 * Runs a three-round boss fight. After a timed opening, each round loads five items onto slots
 * that follow the skeleton's bones. The boss then spins along a path set relative to the viewport
 * while the player fires a limited number of bubble bullets. Next it unwinds and reacts to how
 * many items were bubbled, and it either ends the game or runs a bonus phase that spawns monsters
 * before the next round. Control passes through StartSkill, which stops the coroutine held in
 * coSkill, sets curSkillType and starts the next coroutine; most coroutines end by calling
 * StartSkill again, so rounds chain as INITITEMSET, ITEM_SET, SPIN, ITEM_REMOVE, disappear,
 * BONUSPHASE and back. Refresh runs each frame: it places the boss relative to the camera, copies
 * bone positions onto the item slots and ends SPIN when bullets or time run out with none in
 * flight. Several coroutines share itemSetTimer, so only one of them may be waiting on it at a
 * time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Spine;

public class BossF : BossCommon
{	
	/// <summary>
	/// Per-slot delay when ItemSetProcess fills the five slots (5 × 0.2 = 1 s); it is also the
	/// travel time of the opening move.
	/// </summary>
	private const float ITEMSETTING_TIME = 0.2f;
	/// <summary>
	/// Shared length of the unwind in ItemRemoveProcess and its follow-up pause, the disappear
	/// move, and the final wait in GameoverProcess.
	/// </summary>
	private const float PHASESETTING_TIME = 1.5f;
	/// <summary>
	/// Spin length in seconds and also, through Init, the value of baseDx, so changing it also
	/// moves the boss's resting X offset.
	/// </summary>
	private const float PHASETIME = 15;

	
	/// <summary>
	/// Round counter: 0 before the first ITEM_SET, raised to 1, 2 and 3 by StartItemSet.
	/// SpinProcess, SetBossMovingData and BonusPhaseProcess switch on it, and ItemRemoveProcess
	/// ends the game once it reaches 3.
	/// </summary>
	private int bossPhase = 0;
	private string[] bossFItems_Phase_01 = new string[5]{ "COIN_100", "COIN_1000", "COIN_200", "COIN_2000", "COIN_300" };
	private string[] bossFItems_Phase_02 = new string[5]{ "RUBY_1", "RUBY_10", "RUBY_2", "RUBY_20", "RUBY_3" };
	private string[] bossFItems_Phase_03 = new string[5]{ "CRYSTAL_1", "CRYSTAL_10", "CRYSTAL_2", "CRYSTAL_20", "CRYSTAL_3" };
	private string[] bossFItems_Phase_04 = new string[5]{ "COIN_1000", "COIN_100", "COIN_1500", "COIN_200", "COIN_2000" };
	private string[] bossFItems_Phase_05 = new string[5]{ "COIN_2000", "RUBY_50", "COIN_2500", "CRYSTAL_50", "COIN_3000" };
	
	/// <summary>
	/// Alternate skeletons that BonusPhaseProcess swaps into charAni after rounds 1 and 2; Init
	/// loads them hidden and frozen at timeScale 0.
	/// </summary>
	private CharacterAnimation charAni_phase02;
	private CharacterAnimation charAni_phase03;
	
	/// <summary>
	/// Paces only OpeingProcess.
	/// </summary>
	protected GameTimeObject waitTimer = new GameTimeObject();
	/// <summary>
	/// Shared by every skill coroutine for waits and angle tweens; a second coroutine restarting it
	/// would cut the first one's wait short.
	/// </summary>
	private GameTimeObject itemSetTimer = new GameTimeObject();
	private Vector3 tmpVec3 = new Vector3();
	/// <summary>
	/// Bones itembone_1 to itembone_5 of the current skeleton, refilled by SetItemPos; index i
	/// holds bone i+1.
	/// </summary>
	private List<Bone> itemBones = new List<Bone>();
	/// <summary>
	/// The five items created in Init and reused every round.
	/// </summary>
	private List<BossFItem> bossFItems = new List<BossFItem>();
	private Vector3[] itemPos = new Vector3[5];

	private const int maxbubbleBulletCount = 5;
	/// <summary>
	/// Bubble bullets the player has left this round. It is reset to 5 when SPIN starts, raised to
	/// 9999 for the bonus phase and changed by AddBubbleBullet.
	/// </summary>
	private int bubbleBulletCount;
	/// <summary>
	/// Tween newPos from its last spin offset back to zero during ItemRemoveProcess.
	/// </summary>
	private GameTimeObject itemRemovePosX = new GameTimeObject();
	private GameTimeObject itemRemovePosY = new GameTimeObject();

	/// <summary>
	/// actionStep as it was before the latest SetAction; it identifies the first IDLE that follows
	/// the opening.
	/// </summary>
	private BossCommon.ACTION_STEP lastActionStep;
	/// <summary>
	/// The running skill coroutine, stopped by SkillEnd. DisAppearProcess, NextPhaseProcess and
	/// GameoverProcess are never stored here.
	/// </summary>
	private Coroutine coSkill;
	
	/// <summary>
	/// Spin start angle in degrees; FinishAngle is the signed change per round (-1350, -2700 or
	/// -5400, that is 3.75, 7.5 and 15 turns in 15 s).
	/// </summary>
	private float startAngle;
	private float FinishAngle;
	private float phaseStartTime;
	
	public GameObject disappearEffect;

	/// <summary>
	/// Paces GameoverProcess, separately from itemSetTimer.
	/// </summary>
	protected GameTimeObject gameTimeObject = new GameTimeObject();
	
	GameGlobalEffect bonusPhaseEffect;
	Vector3 tmpVec = new Vector3();
	/// <summary>
	/// GamePlay.time at which the bonus phase may spawn its next monster.
	/// </summary>
	float monsterUpTime = 0f;
	/// <summary>
	/// X offsets from the camera where bonus monsters rise; RandomMonsterUpX never returns the same
	/// one twice in a row.
	/// </summary>
	float[] monsterUpX = new float[3] {8f,15f,22f};
	float lastMonsterUpX;




	#region Init
	/// <summary>
	/// Resets the round counter and bullet count, creates five hidden items attached to the boss
	/// and loads the two alternate skeletons under resourcePivotBody. baseDx becomes PHASETIME and
	/// baseDy 0; these are the offsets most later StartMoving calls use.
	/// </summary>
	public override void Init(string bossCode_p, int bossLevel_p)
	{
		base.Init (bossCode_p, bossLevel_p);
		this.InitBossResultObjects(3);
		bossType = BossType.StarFish;
		bossPhase = 0;
		isSpeechRight = false;

		speechPosition = new Vector3(-5f, 6f, 0);

		baseDx = PHASETIME;
		baseDy = 0;

		bossFItems.Clear();
		for(int i=0; i<5; i++)
		{
			// Items start far below, at y -200, and stay hidden until ItemSetProcess places them.
			bossFItems.Add(GameObjectManager.instance.SetNewBossFItem("coin_calculate",0,-200,0,false));

		}
		for(int i=0; i<bossFItems.Count; i++)
		{
			bossFItems[i].SetBossAttach();
			bossFItems[i].SetActive(false);
		}

		if (charAni_phase02 == null)
		{
			// Loaded only while the field is null, so a repeated Init keeps the existing skeleton.
			charAni_phase02 = ResourceManager.instance.GetCharacterAnimation("BOSS_6_2", false);
			charAni_phase02.transform.parent = resourcePivotBody.transform;		
			charAni_phase02.transform.localPosition = GamePlay.vec3Zero;
			charAni_phase02.transform.localScale = GamePlay.vec3One;
			charAni_phase02.Init();
			
			charAni_phase02.gameObject.SetActive(false);
			charAni_phase02.GetNowSkelAni().timeScale = 0f;
		}
		
		if (charAni_phase03 == null)
		{
			charAni_phase03 = ResourceManager.instance.GetCharacterAnimation("BOSS_6_3", false);
			charAni_phase03.transform.parent = resourcePivotBody.transform;		
			charAni_phase03.transform.localPosition = GamePlay.vec3Zero;
			charAni_phase03.transform.localScale = GamePlay.vec3One;
			SetBoneObject();
			charAni_phase03.Init();
			
			charAni_phase03.gameObject.SetActive(false);
			charAni_phase03.GetNowSkelAni().timeScale = 0f;
		}

		this.InitBossResultObjects(3);
		this.bubbleBulletCount = maxbubbleBulletCount;
	}
	#endregion
	
	#region Refresh
	/// <summary>
	/// Positions the boss relative to the camera each frame, then runs base.Refresh. Before play
	/// begins, the START step moves the boss to x offset 60 and sets READY, which
	/// MovingProcessOpening turns into the opening coroutine.
	/// </summary>
	public override void Refresh(Player player_p)
	{
		if (bossStatus == BOSS_STATUS.NONE)
		{
			if (openingStep!=OPENING_STEP.NONE)
			{
				if (openingStep==OPENING_STEP.START)
				{
					StartMoving(ACTION_STEP.NONE, 60	, baseDy, 0.1f, 0f);
					openingStep=OPENING_STEP.READY;
				}
				else
				{
					SetX(GameCameraManager.instance.GetX()+moveX);
					SetY(GameCameraManager.instance.GetY()+moveY);
				}
			}
		}
		else
		{
			if (curSkillType == SKILL_TYPE.ITEM_SET)
			{
				RefreshItemPos();
			}
			
			if (curSkillType == SKILL_TYPE.SPIN)
			{
				// Ends the spin only when no bubble bullet is still in flight and either the count
				// is exactly zero or the time set by SetDurationSec has run out. The rest of this
				// block still runs this frame.
				if ((bubbleBulletCount == 0 && GameObjectManager.instance.GetBossFBulletsCount() == 0 
				     || GetBossLeftSec() <= 0 && GameObjectManager.instance.GetBossFBulletsCount() == 0))
				{
					StartSkill(SKILL_TYPE.ITEM_REMOVE);
				}
				
				
				// newPos adds the spin pattern on top of the camera-relative move.
				RefreshBossSpinMoving();
				SetX(GameCameraManager.instance.GetX()+moveX+newPos.x);
				SetY(GameCameraManager.instance.GetY()+moveY+newPos.y);
				
				// Keeps the hitboxes of unbubbled items on their rotating slots.
				RefreshItemsHitboxPos();
			}
			else if (curSkillType == SKILL_TYPE.ITEM_REMOVE)
			{
				// ItemRemoveProcess tweens newPos to zero, so the boss glides back to its plain
				// offset.
				SetX(GameCameraManager.instance.GetX()+moveX+newPos.x);
				SetY(GameCameraManager.instance.GetY()+moveY+newPos.y);
			}
			else if (curSkillType == SKILL_TYPE.BONUSPHASE)
			{
				SetX(GameCameraManager.instance.GetX()+moveX);
				SetY(GameCameraManager.instance.GetY()+moveY);
			}
			else
			{
				SetX(GameCameraManager.instance.GetX()+moveX);
				SetY(GameCameraManager.instance.GetY()+moveY);
			}
		}
		

		
		base.Refresh(player_p);
	}
	#endregion
	
	#region Moving
	protected override void MovingProcessOpening()
	{
		base.MovingProcessOpening();
		if (openingStep==OPENING_STEP.READY)
		{
			// OpeingProcess changes openingStep to MOVE_1 before its first yield, so a later call
			// here does not start it again.
			coSkill = this.StartCoroutine(OpeingProcess());
		}
	}
	#endregion
	
	private float relativeWidth = 0.05625f;
	private float relativeHeight = 0.1f;
	private float relativeScale = 1.25f;
	
	private float patternWidthSec = 12;
	private float patternHeightSec = 8;
	private float cycleNumWidth = 1;
	private float cycleNumHeight = 1;
	
	private float relativeCenterViewportX;
	private float relativeCenterViewportY;
	
	private float relativePosRateX;
	private float relativePosRateY;
	private float patternValue = 0f;
	
	private float accelaccelerateValue;
	
	private Vector3 newPos = new Vector3();
	
	#region Action
	
	/// <summary>
	/// OPENING arms the opening branch in Refresh, OPENING_END moves to the idle position, and IDLE
	/// starts a skill. Reaching IDLE straight from OPENING_END also switches bossStatus to PLAY.
	/// </summary>
	protected override void SetAction(ACTION_STEP actionStep_p)
	{
		// Read before base.SetAction overwrites actionStep.
		lastActionStep = actionStep;
		base.SetAction(actionStep_p);

		switch(actionStep)
		{
		case ACTION_STEP.OPENING:
			openingStep = OPENING_STEP.START;
			break;
			
		case ACTION_STEP.OPENING_END:
			StartMoving(ACTION_STEP.IDLE, baseDx, baseDy, 0.5f, 0f);
			break;
			
		case ACTION_STEP.IDLE:
			
			if (bossStatus == BOSS_STATUS.NONE && lastActionStep == ACTION_STEP.OPENING_END)
			{
				openingStep = OPENING_STEP.NONE;
				bossStatus = BOSS_STATUS.PLAY;
			}
			
			// NONE maps to INITITEMSET, so every arrival at IDLE starts the item cycle.
			StartSkill(SKILL_TYPE.NONE);
			break;
			
		case ACTION_STEP.SKILL_END:
			
			break;
			
		case ACTION_STEP.CHANGE:
			
			break;
			
		}
	}
	
	/// <summary>
	/// Opening script of about 6.5 s (2.5 + 1 + 1.5 + 0.5 + 0.5 + 0.5), stepping openingStep from
	/// MOVE_1 to END. It finishes with SetAction(OPENING_END), which leads to IDLE and the first
	/// skill.
	/// </summary>
	IEnumerator OpeingProcess()
	{
		openingStep = OPENING_STEP.MOVE_1;
		UIGamePlayBase.instance.uiBossF.ShowBossIntroAni();
		yield return waitTimer.StartTimeCoroutine(2.5f, 1f, 0f);

		openingStep = OPENING_STEP.MOVE_2;
		StartAnimation("init", false, 1f);
		GamePlay.instance.audioManager.PlaySound("SFX_6BOSS_INIT");
		
		StartMoving(ACTION_STEP.NONE, baseDx, baseDy, ITEMSETTING_TIME, 0f);
		yield return waitTimer.StartTimeCoroutine(1f, 1f, 0f);
		StartAnimation("idle", true, 1f);
		
		openingStep = OPENING_STEP.MOVIE;
		yield return waitTimer.StartTimeCoroutine(PHASESETTING_TIME, 1f, 0f);
		
		openingStep = OPENING_STEP.UI;
		UIGamePlayBase.instance.uiCommon.StartSpeechBubble(UISpeechbubble.TARGET.BOSS, TextDataManager.instance.GetText("TEXT_BOSSF_START"), 0.5f, 1f, 1);
		StartAnimation("happy", false, 1f);
		GamePlay.instance.audioManager.PlaySound("SFX_6BOSS_HAPPY");
		UIGamePlayBase.instance.uiBossF.bossInfo.Init();
		UIGamePlayBase.instance.uiBossF.bossInfo.Show();
		yield return waitTimer.StartTimeCoroutine(0.5f, 1f, 0f);
		
		openingStep = OPENING_STEP.GAMESTART;
		UIGamePlayBase.instance.uiBossF.ShowBossStartAni();
		UIGamePlayBase.instance.uiBossF.HideBossIntroAni();
		yield return waitTimer.StartTimeCoroutine(0.5f, 1f, 0f);
		
		openingStep = OPENING_STEP.END;
		
		yield return waitTimer.StartTimeCoroutine(0.5f, 1f, 0f);

		StartAnimation("idle", true, 1f);				
		SetAction(ACTION_STEP.OPENING_END);
				
		yield return null;
	}
	
	protected override void MovingProcessNonOpening()
	{
		base.MovingProcessNonOpening();
		
		if (actionStep != ACTION_STEP.IDLE && actionStep != ACTION_STEP.SKILL)
		{
			return;
		}
		
		if (bossStatus == BossCommon.BOSS_STATUS.CLEAR)
		{
			return;
		}
	}
	#endregion
	
	#region Skill
	/// <summary>
	/// Stops only the coroutine stored in coSkill; coroutines not stored there keep running.
	/// </summary>
	protected override void SkillEnd()
	{
		if (coSkill != null)
		{
			this.StopCoroutine(coSkill);
			coSkill = null;
		}
	}

	/// <summary>
	/// Stops the current skill coroutine so that two skill coroutines do not drive itemSetTimer
	/// together. It then runs the base setup and the SKILL action before starting the coroutine for
	/// the new type.
	/// </summary>
	protected override void StartSkill(SKILL_TYPE skillType = SKILL_TYPE.NONE)
	{
		print ("StartSkill   "+skillType);
		
		SkillEnd();
		
		base.StartSkill(skillType);
		
		SetAction(ACTION_STEP.SKILL);
		
		if (skillType==SKILL_TYPE.NONE)
		{
			// NONE is how IDLE and NextPhaseProcess begin a round.
			skillType=SKILL_TYPE.INITITEMSET;
		}
		
		// Set after base.StartSkill, so Refresh sees the mapped type rather than NONE.
		curSkillType=skillType;
		
		switch(skillType)
		{
		case SKILL_TYPE.INITITEMSET:
			StartInitItemSet();
			break;
			
		case SKILL_TYPE.ITEM_SET:
			// Checked before StartItemSet raises bossPhase, so the first round (phase 0) skips
			// NextPhaseUI.
			if (bossPhase != 0)
			{
				UIGamePlayBase.instance.uiBossF.bossInfo.NextPhaseUI();
			}
			StartItemSet();
			break;
			
		case SKILL_TYPE.SPIN:
			// GetBossLeftSec counts down from this duration in the end check in Refresh.
			SetDurationSec(PHASETIME);
			bubbleBulletCount = maxbubbleBulletCount;
			SetBossMovingData();
			UIGamePlayBase.instance.uiBossF.bossInfo.ShowMainPhaseUI();
			// Speech key follows the round, from SF_11_1 to SF_11_3.
			UIGamePlayBase.instance.uiCommon.SetSpeechBubbleData("SF_11_"+bossPhase.ToString(), false);
			UIGamePlayBase.instance.uiBossF.bossInfo.ShowRideSecGauge();
			UIGamePlayBase.instance.uiBossF.bossInfo.InitBossFBulletGauge();
			StartSpin();
			break;
			
		case SKILL_TYPE.ITEM_REMOVE:
			UIGamePlayBase.instance.uiBossF.bossInfo.HideMainPhaseUI();
			StartItemRemove();
			break;
			
		case SKILL_TYPE.BONUSPHASE:
			bubbleBulletCount = 9999;
			UIGamePlayBase.instance.uiBossF.bossInfo.ShowBonusPhaseUI();
			UIGamePlayBase.instance.uiBossF.bossInfo.NextPhaseUI();
			// Bonus phases follow only rounds 1 and 2, so this key is SF_11_4 or SF_11_5.
			UIGamePlayBase.instance.uiCommon.SetSpeechBubbleData("SF_11_"+(bossPhase+3).ToString(), false);
			StartBonusPhase();
			break;
		}
	}
	
	private void StartInitItemSet()
	{
		coSkill = this.StartCoroutine(InitItemSetProcess());
	}
	
	/// <summary>
	/// Moves to the base offset over 1 s, waits that second, then starts ITEM_SET.
	/// </summary>
	IEnumerator InitItemSetProcess()
	{
		StartMoving(ACTION_STEP.SKILL, baseDx, baseDy, 1f, 0f);
		itemSetTimer.StartTime(1f, 1f, 0f);
		while (!itemSetTimer.IsEndTime())
		{
			yield return null;
		}
		
		StartSkill(SKILL_TYPE.ITEM_SET);
	}
	
	private void StartItemSet()
	{
		bossPhase ++ ;
		coSkill = this.StartCoroutine(ItemSetProcess());
	}

	/// <summary>
	/// Plays one of five one-shot reactions. Integer Random.Range excludes its upper bound, so the
	/// draw is 0 to 4.
	/// </summary>
	void RandomAnimation()
	{
		string _ani="";

		switch(Random.Range(0,5))
		{
		case 0:
			_ani = "Scary";
			break;
		case 1:
			_ani = "confusion";
			break;
		case 2:
			_ani = "dizzy";
			break;
		case 3:
			_ani = "happy";
			break;
		case 4:
			_ani = "mocking";
			break;
		}
		StartAnimation(_ani, false, 1f);
	}
	
	/// <summary>
	/// Fills one slot every 0.2 s, then pauses 0.5 s (1.5 s in all) before SPIN. SetItemPos runs
	/// before the first yield, so itemBones is filled before the ITEM_SET branch of Refresh reads
	/// it.
	/// </summary>
	IEnumerator ItemSetProcess()
	{
		SetItemPos();
		StartAnimation("spin_1", false, 1f);
		GamePlay.instance.audioManager.PlaySound("SFX_6BOSS_SPIN");
		for(int i=0; i<5; i++)
		{
			effectObjs[i].SetActive(true);
			// Slot contents depend on the round and the slot index.
			bossFItems[i].SetBossSlot(bossPhase, i);
			itemSetTimer.StartTime(ITEMSETTING_TIME, 1f, 0f);
			while (!itemSetTimer.IsEndTime())
			{
				yield return null;
			}
			
			startAngle+=FinishAngle;
		}
		
		// Resets the pose so the spin starts from angle 0.
		SetAngle(0);
		
		itemSetTimer.StartTime(0.5f, 1f, 0f);
		while (!itemSetTimer.IsEndTime())
		{
			yield return null;
		}
		
		StartSkill(SKILL_TYPE.SPIN);
	}
	
	protected override void SetBoneObject()
	{
		base.SetBoneObject();		
	}
	
	/// <summary>
	/// Reads bones from whichever skeleton charAni holds, so the round 2 and 3 skeletons also need
	/// itembone_1 to itembone_5. Each item is parented to its effect object at local zero, so
	/// moving the effect object moves the item.
	/// </summary>
	private void SetItemPos()
	{
		itemBones.Clear();
		
		for(int i=1; i<6; i++)
		{
			itemBones.Add(charAni.GetBone("itembone_"+i.ToString()));
		}
		
		for(int i=0; i<5; i++)
		{
			bossFItems[i].transform.parent = effectObjs[i].transform;
			bossFItems[i].transform.localPosition = GamePlay.vec3Zero;
		}
	}
	
	private void RefreshItemPos()
	{
		for (int i=0; i<5; i++)
		{
			// Spine WorldX and WorldY are skeleton-space values, written here as the slot's local
			// position.
			tmpVec3.x = itemBones[i].WorldX;
			tmpVec3.y = itemBones[i].WorldY;
			effectObjs[i].transform.localPosition = tmpVec3;
		}
	}
	
	/// <summary>
	/// Items already bubbled are left where they are.
	/// </summary>
	private void RefreshItemsHitboxPos()
	{
		RefreshItemPos();
		
		for (int i=0; i<bossFItems.Count; i++)
		{
			if(!bossFItems[i].IsBubbled())
			{
				RefreshItemHitbox(i);
			}
		}
	}
	
	private void RefreshItemHitbox(int index_p)
	{
		// Copies the slot's world position into the item's own coordinates so that its hitbox
		// follows the rotation.
		bossFItems[index_p].SetX(effectObjs[index_p].transform.position.x);
		bossFItems[index_p].SetY(effectObjs[index_p].transform.position.y);
		bossFItems[index_p].RefreshBossAttached();
	}
	
	private void StartSpin()
	{
		StartAnimation("idle", true, 1f);
		coSkill = this.StartCoroutine(SpinProcess());
	}
	
	/// <summary>
	/// Rotates linearly from 0 by FinishAngle over 15 s: -90°/s in round 1, -180°/s in round 2,
	/// -360°/s in round 3. The loop never changes skill; Refresh does, and its
	/// StartSkill(ITEM_REMOVE) stops this coroutine.
	/// </summary>
	IEnumerator SpinProcess()
	{
		// The boss sits 5 lower while spinning.
		StartMoving(ACTION_STEP.SKILL, baseDx, -5, 0.5f, 0f);
		
		phaseStartTime = GamePlay.time;
		// Restarts the 0-to-10 ramp that scales newPos in RefreshBossSpinMoving.
		accelaccelerateValue = 0f;
		
		startAngle = 0;
		
		switch(bossPhase)
		{
		case 1:
			FinishAngle = -1350;
			GamePlay.instance.audioManager.PlayLoopSound("SFX_6BOSS_SPIN_2_A");
			break;
			
		case 2:
			FinishAngle = -2700;
			GamePlay.instance.audioManager.PlayLoopSound("SFX_6BOSS_SPIN_2_B");
			break;
			
		case 3:
			FinishAngle = -5400;
			GamePlay.instance.audioManager.PlayLoopSound("SFX_6BOSS_SPIN_2_C");
			break;
		}
		
		// The second argument is the change and the third the start, so the angle runs from 0 to
		// FinishAngle.
		itemSetTimer.StartTime(PHASETIME, FinishAngle, startAngle);
		StartAnimation("spin_2", true, 1f);
		
		while (!itemSetTimer.IsEndTime())
		{
			SetAngle(itemSetTimer.GetLinearValue());
			
			yield return null;
		}
	}
	
	private void StartItemRemove()
	{		
		coSkill = this.StartCoroutine(ItemRemoveProcess());
	}
	
	/// <summary>
	/// Unwinds the spin and glides newPos to zero over 1.5 s, reacts to the number of bubbled
	/// items, and waits another 1.5 s. It then ends the game after round 3 or starts the disappear
	/// step. An angle already on a full turn, such as -1440, still gets a whole extra -360 turn,
	/// because 1440 % 360 is 0.
	/// </summary>
	IEnumerator ItemRemoveProcess()
	{
		GamePlay.instance.audioManager.StopLoopSound();
		StartMoving(ACTION_STEP.SKILL_END, baseDx, baseDy, 1f, 0f);

		// Unwinds from the current angle to the last full turn below it. The second argument is
		// the change: an angle of -1400 turns 1400%360-360 = -40 more, to -1440, and the pose ends
		// upright.
		itemSetTimer.StartTime(PHASESETTING_TIME, -GetAngle()%360-360, GetAngle());
		// Start at newPos and change by -newPos, so both axes end at zero.
		itemRemovePosX.StartTime(PHASESETTING_TIME, -newPos.x, newPos.x);
		itemRemovePosY.StartTime(PHASESETTING_TIME, -newPos.y, newPos.y);
		int bubbleHitCount = 0;
		// Bubble hits are counted on each item before RemoveItem is called on it.
		for (int i=0; i<bossFItems.Count; i++)
		{
			if (bossFItems[i].IsBubbleHit())
			{
				bubbleHitCount ++;
			}
			bossFItems[i].RemoveItem();
		}
		
		
		StartAnimation("spin_3", false, 1f);
		
		while (!itemSetTimer.IsEndTime())
		{
			SetAngle(itemSetTimer.GetLinearValue());
			newPos.x = itemRemovePosX.GetLinearValue();
			newPos.y = itemRemovePosY.GetLinearValue();
			yield return null;
		}
		
		ItemRemoveReaction(bubbleHitCount);
		
		itemSetTimer.StartTime(PHASESETTING_TIME, 1f, 0f);
		while (!itemSetTimer.IsEndTime())
		{
			yield return null;
		}
		
		StartAnimation("idle", true, 1f);
		
		if (bossPhase >= 3)
		{
			GameOver(true);
		}
		else
		{
			StartDisAppear();
		}
	}

	/// <summary>
	/// A count of 0 or 1 mocks, 2 is happy, 3 dizzy, 4 confusion and 5 scary; any other count plays
	/// nothing.
	/// </summary>
	void ItemRemoveReaction(int count_p)
	{
		switch(count_p)
		{
		case 0:
		case 1:
			StartAnimation("mocking", false, 1f);
			UIGamePlayBase.instance.uiCommon.StartSpeechBubble(UISpeechbubble.TARGET.BOSS, TextDataManager.instance.GetText("TEXT_BOSSF_MOCKING"), 0.5f, 1f, 1);
			GamePlay.instance.audioManager.PlaySound("SFX_6BOSS_MOCKING");
			break;
		case 2:
			StartAnimation("happy", false, 1f);
			UIGamePlayBase.instance.uiCommon.StartSpeechBubble(UISpeechbubble.TARGET.BOSS, TextDataManager.instance.GetText("TEXT_BOSSF_HAPPY"), 0.5f, 1f, 1);
			GamePlay.instance.audioManager.PlaySound("SFX_6BOSS_HAPPY");
			break;
		case 3:
			StartAnimation("dizzy", false, 1f);
			UIGamePlayBase.instance.uiCommon.StartSpeechBubble(UISpeechbubble.TARGET.BOSS, TextDataManager.instance.GetText("TEXT_BOSSF_DIZZY"), 0.5f, 1f, 1);
			GamePlay.instance.audioManager.PlaySound("SFX_6BOSS_DIZZY");
			break;
		case 4:
			StartAnimation("confusion", false, 1f);
			UIGamePlayBase.instance.uiCommon.StartSpeechBubble(UISpeechbubble.TARGET.BOSS, TextDataManager.instance.GetText("TEXT_BOSSF_CONFUSION"), 0.5f, 1f, 1);
			GamePlay.instance.audioManager.PlaySound("SFX_6BOSS_CONFUSION");
			break;
		case 5:			
			StartAnimation("Scary", false, 1f);
			UIGamePlayBase.instance.uiCommon.StartSpeechBubble(UISpeechbubble.TARGET.BOSS, TextDataManager.instance.GetText("TEXT_BOSSF_SCARY"), 0.5f, 1f, 1);
			GamePlay.instance.audioManager.PlaySound("SFX_6BOSS_SCARY");
			break;
		}
	}
	
	private void StartDisAppear()
	{
		StartCoroutine(DisAppearProcess());
	}
	
	/// <summary>
	/// Shows the disappear effect and moves the boss out to x offset 90 over 1.5 s, then starts
	/// BONUSPHASE. It is not stored in coSkill, so its own StartSkill call does not stop it.
	/// </summary>
	IEnumerator DisAppearProcess()
	{
		disappearEffect.SetActive(true);
		StartMoving(ACTION_STEP.SKILL, 90, baseDy, PHASESETTING_TIME, 0f);
		StartAnimation("disappear", false, 1f);
		GamePlay.instance.audioManager.PlaySound("SFX_6BOSS_DISAPPEAR");
		itemSetTimer.StartTime(PHASESETTING_TIME, 1f, 0f);
		while (!itemSetTimer.IsEndTime())
		{
			yield return null;
		}
		disappearEffect.SetActive(false);
		StartSkill(SKILL_TYPE.BONUSPHASE);
	}
	
	private void StartBonusPhase()
	{
		coSkill = this.StartCoroutine(BonusPhaseProcess());
	}
	
	/// <summary>
	/// Swaps the skeleton and spawns a monster every 0.4 to 0.8 s for 10 s. It then waits 2.5 s,
	/// hides the bonus UI, waits 0.5 s and starts the next round before hiding the mode effect.
	/// </summary>
	IEnumerator BonusPhaseProcess()
	{
		switch(bossPhase)
		{
		case 1:
			// The previous skeleton is hidden, and later bone reads and animations use the new
			// one.
			charAni.gameObject.SetActive(false);
			charAni = charAni_phase02;
			charAni.gameObject.SetActive(true);
			break;
		case 2:
			charAni.gameObject.SetActive(false);
			charAni = charAni_phase03;
			charAni.gameObject.SetActive(true);
			break;
		}
		SetDurationSec(10f);
		itemSetTimer.StartTime(10f, 1f, 0f);
		monsterUpTime = 0;
		if (bonusPhaseEffect == null)
		{
			bonusPhaseEffect = GameGlobalEffectManager.instance.StartModeEffect(0, 14f, -5f, 9999f, GameCameraManager.instance.cam.transform);			
		}
		while (!itemSetTimer.IsEndTime())
		{			
			// The next spawn time is drawn after each spawn, so the gaps vary between rounds.
			if (monsterUpTime < GamePlay.time)
			{
				monsterUpTime = GamePlay.time + Random.Range(0.4f, 0.8f);
				BossFMonsterUp();
			}
			yield return null;
		}
		itemSetTimer.StartTime(2.5f, 1f, 0f);
		while (!itemSetTimer.IsEndTime())
		{
			yield return null;
		}		
		UIGamePlayBase.instance.uiBossF.bossInfo.HideBonusPhaseUI();
		itemSetTimer.StartTime(0.5f, 1f, 0f);
		while (!itemSetTimer.IsEndTime())
		{
			yield return null;
		}
		StartNextPhase();
		if (bonusPhaseEffect != null)
			bonusPhaseEffect.SetActive(false);
	}
	
	private void StartNextPhase()
	{
		StartCoroutine(NextPhaseProcess());
	}
	
	/// <summary>
	/// Replays the entry animation, moves to SKILL_READY within 0.1 s and waits 1 s. It then starts
	/// the next round through StartSkill(NONE), which becomes INITITEMSET.
	/// </summary>
	IEnumerator NextPhaseProcess()
	{		
		StartAnimation("init", false, 1f);
		GamePlay.instance.audioManager.PlaySound("SFX_6BOSS_INIT");
		StartMoving(ACTION_STEP.SKILL_READY, baseDx, baseDy, 0.1f, 0f);
		itemSetTimer.StartTime(1, 1f, 0f);
		while (!itemSetTimer.IsEndTime())
		{
			yield return null;
		}
		StartAnimation("idle", true, 1f);
		StartSkill(SKILL_TYPE.NONE);
	}
	#endregion
	
	#region GameOver
	/// <summary>
	/// Stores boss item counts 0 and 1 as the ruby and crystal totals, starts the ending coroutine
	/// and the finish animation, and begins the game end. ItemRemoveProcess calls it with true
	/// after round 3.
	/// </summary>
	public override void GameOver(bool time_p)
	{
		base.GameOver(time_p);
		GamePlay.instance.bossD_Ruby=(long)GetBossItemCount(0);
		GamePlay.instance.bossD_Crystal=(long)GetBossItemCount(1);
		
		StopCoroutine(GameoverProcess());
		StartCoroutine(GameoverProcess());
		
		UIGamePlayBase.instance.uiBossF.uiResultBoss.InitBossFinishAni();
		
		GamePlay.instance.StartGameEnd(true, 0.5f);
	}
	
	/// <summary>
	/// Scripted ending that waits for the current animation to finish, then steps through
	/// celebration, portal, collection, a shrink and a sped-up wait before showing results. It
	/// yields before its first check, so it waits at least one frame.
	/// </summary>
	IEnumerator GameoverProcess()
	{		
		while (true)
		{
			yield return null;
			if (charAni.IsAniEndTime(false))
			{
				break;
			}
		}
		
		targetPlayer.StartAnimation("idle", true, 1f);
		StartAnimation("happy", false, 1f);
		GamePlay.instance.audioManager.PlaySound("SFX_6BOSS_HAPPY");
		UIGamePlayBase.instance.uiBossF.HideUIBoss ();		
		StartMoving(ACTION_STEP.END, baseDx + 5, baseDy, 1f, 0);
		
		gameTimeObject.StartTime(0.5f, 1f, 0f);
		while (!gameTimeObject.IsEndTime())
		{
			yield return null;
		}
		
		UIGamePlayBase.instance.uiBossF.uiResultBoss.BossFinishAni(BossType.StarFish);
		
		if (UIGamePlayBase.instance.uiBossF != null)
		{
			UIGamePlayBase.instance.uiBossF.BossSpeechbubbleShow();
		}
		
		gameTimeObject.StartTime(0.8f, 1f, 0f);
		while (!gameTimeObject.IsEndTime())
		{
			yield return null;
		}
		
		StartAnimation("idle", true, 1f);
		
		// Effect X is the camera's world X minus the boss's X.
		BossPortalEffect(GameCameraManager.instance.GetCameraWorldPos().x-GetX(), 4.5f, 0);
		
		charAni.SetSortingOrder(1);		
		gameTimeObject.StartTime(1.25f, 1f, 0f);
		while (!gameTimeObject.IsEndTime())
		{
			yield return null;
		}
		
		GamePlay.instance.SetJumpLock(true);
		
		gameTimeObject.StartTime(0.5f, 1f, 0f);
		while (!gameTimeObject.IsEndTime())
		{			
			yield return null;
		}
		StartMoving(ACTION_STEP.END, baseDx + 5, baseDy, 0.5f, 0);
		
		gameTimeObject.StartTime(0.35f, 1f, 0f);
		while (!gameTimeObject.IsEndTime())
		{
			yield return null;
		}
		
		// Bubbled items are collected only now, after the boss's move.
		BossItemAquire();
		UIGamePlayBase.instance.uiBossF.uiResultBoss.SetResultBossDUI();
		
		// Target X subtracts the boss's current distance from the camera's world X, plus 3; Y
		// rises by 4.5.
		StartMoving(ACTION_STEP.END, baseDx-(GetX()-GameCameraManager.instance.GetCameraWorldPos().x)-3, baseDy+4.5f, 0.5f, 0);

		// Starts at 1 with a change of -1, so both scale axes shrink toward 0, X eased in and Y
		// eased out.
		gameTimeObject.StartTime(0.5f, -1f, 1f);
		while (!gameTimeObject.IsEndTime())
		{
			tmpVec.x = gameTimeObject.GetEaseInValue(1f);
			tmpVec.y = gameTimeObject.GetEaseOutValue(1f);
			transform.localScale = tmpVec;
			yield return null;
		}		

		// Unity's global time scale doubles for the last 1.5 s wait and is restored before the
		// result screen.
		Time.timeScale = 2;
		GamePlay.instance.isCameraRefresh = false;
		gameTimeObject.StartTime(PHASESETTING_TIME, 1f, 0f);
		while (!gameTimeObject.IsEndTime())
		{
			yield return null;
		}
		Time.timeScale = 1;

		UIGamePlayBase.instance.uiBossF.ShowGameResult();
	}
	
	void BossItemAquire()
	{
		// Fetches the manager's bubbled-item list again on each pass.
		for(int i=0; i<GameObjectManager.instance.GetBubbledBossFItems().Count; i++)
		{
			GameObjectManager.instance.GetBubbledBossFItems()[i].StartAquire();
		}
	}
	
	/// <summary>
	/// Spawns monster type "0" or "1" 20 below the camera, then moves it right by 8, 15 or 22 at
	/// the same height.
	/// </summary>
	void BossFMonsterUp()
	{
		BossFMonster tmpMov = GameObjectManager.instance.SetNewBossFMonster(Random.Range(0, 2).ToString(), GameCameraManager.instance.GetX(), GameCameraManager.instance.GetY()-20);
		tmpMov.StartBossFMonsterMoving(GameCameraManager.instance.GetX()+RandomMonsterUpX(), GameCameraManager.instance.GetY()-20f);
	}

	float RandomMonsterUpX()
	{
		float result=0f;
		int index = Random.Range(0,3);
		while(true)
		{
			// Draws again while the pick equals the previous one. lastMonsterUpX starts at 0, so
			// the first pick is always taken, and with three values a different one eventually
			// comes up.
			if (lastMonsterUpX == monsterUpX[index])
				index = Random.Range(0,3);
			else{
				result = monsterUpX[index];
				lastMonsterUpX = monsterUpX[index];
				break;
			}
		}
		return result;
		
	}
	#endregion
	
	/// <summary>
	/// Chooses the spin path per round. Round 1 has cycleNumWidth 0, so the X sine stays 0 and the
	/// boss only bobs vertically with a 3 s period. Round 2 uses 2 s periods on both axes with Y
	/// shifted 90° (0.25 × 360), tracing an ellipse. Round 3 keeps X at 2 s and runs Y at 3 cycles
	/// per 3 s, so Y moves twice as fast as X. Amplitudes are 0.05625 × 3 = 0.16875 across and 0.1
	/// × 3 = 0.3 up and down.
	/// </summary>
	private void SetBossMovingData()
	{
		relativeScale =  1.25f;		
		patternWidthSec = 12;
		patternHeightSec = 8;
		cycleNumWidth = 1;
		cycleNumHeight = 1;		
		patternValue = 0f;
		
		switch(bossPhase)
		{
		case 1:
			relativeScale = 3;
			patternWidthSec = 1;
			patternHeightSec = 3;
			cycleNumWidth = 0;
			cycleNumHeight = 1;
			patternValue = 0f;
			break;
		case 2:
			relativeScale = 3;
			patternWidthSec = 2;
			patternHeightSec = 2;
			cycleNumWidth = 1;
			cycleNumHeight = 1;
			patternValue = 0.25f;
			break;
		case 3:
			relativeScale = 3;
			patternWidthSec = 2;
			patternHeightSec = 3;
			cycleNumWidth = 1;
			cycleNumHeight = 3;
			patternValue = 0.25f;
			break;
		}
		
		relativeCenterViewportX = 0.65f;	
		relativeCenterViewportY = 0.5f;
	}
	
	
	
	/// <summary>
	/// Turns the pattern into newPos: a viewport point around (0.65, 0.5), corrected by the screen
	/// ratios, times the ramp. With both sines 0, ratios of 1 and a ramp of 10: x = (0.15 + 0.5) ×
	/// 10 = 6.5 and y = 0.5 × 10 = 5.
	/// </summary>
	private void RefreshBossSpinMoving()
	{		
		// The ramp grows 5 per second and stops being raised once it reaches 10, about 2 s in, so
		// the boss drifts out rather than jumps.
		if (accelaccelerateValue < 10)
		{
			accelaccelerateValue += GamePlay.deltaTime * 5;
		}
		
		// Angles are in degrees, 360 per period. They are driven by GamePlay.time rather than by
		// time since the spin began, so where on the path a round starts depends on the game
		// clock.
		relativePosRateX = MathDatas.Sin(GamePlay.time * 360f / patternWidthSec * cycleNumWidth) * relativeWidth * relativeScale;
		relativePosRateY = MathDatas.Sin(360*patternValue+GamePlay.time * 360f / patternHeightSec * cycleNumHeight) * relativeHeight * relativeScale;
		
		Vector3 tmpPos = new Vector3(relativeCenterViewportX + relativePosRateX, relativeCenterViewportY + relativePosRateY, 0);
		
		tmpPos.x = ((tmpPos.x - 0.5f)/GamePlay.screenWidthRateFromDefault + 0.5f) * accelaccelerateValue;
		tmpPos.y = ((tmpPos.y - 0.5f)/GamePlay.screenHeightRateFromDefault + 0.5f) * accelaccelerateValue;
		
		newPos = tmpPos;
	}
	
	/// <summary>
	/// Refresh ends the spin only when this count is exactly 0. The gauge is updated only during
	/// SPIN.
	/// </summary>
	public void AddBubbleBullet(int count_p)
	{
		bubbleBulletCount += count_p ;
		
		if (curSkillType == SKILL_TYPE.SPIN)
		{
			UIGamePlayBase.instance.uiBossF.bossInfo.bossFBulletGauge.SetBullets(bubbleBulletCount);
		}
	}

	public int GetBubbleBullet()
	{
		return bubbleBulletCount;
	}
}
