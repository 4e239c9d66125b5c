using UnityEngine;

/// <summary>
/// The runner. It runs right at the stage's speed, jumps on input (once more in the air), lands on
/// the field's ground and falls into its pits. Power is its life: it drains by the stage's dot a
/// second and by hits, the HUD shows it in shields of 50 (GetLife), and the run is over at 0 or
/// in a pit. A hit holds it a moment (HitStopTrigger) and leaves it safe for INVINCIBLE_SEC,
/// blinking; once out of the run (held for good) it drains no more.
/// </summary>
public class Player : FieldCharacter
{
	public const float START_POWER = 150f;
	public const float JUMP_DY = 44f;
	public const float DOUBLE_JUMP_DY = 38f;
	public const float INVINCIBLE_SEC = 1.5f;
	public const float DEAD_Y = -12f;

	public FieldHitBox hitbox = new FieldHitBox();
	public Status status = new Status();

	private float speed;
	private float dot;
	private float power;
	private int jumpCount;
	private float lastJumpTime;
	private bool isJustLand;
	private bool isJumpLock;
	private bool isDie;
	private HIT_STOP_MODE hitStopMode;
	private float hitStopEndTime;
	private bool isKeepStop;
	private string hitStopEndAni;
	private float invincibleEndTime;
	private GameTimeFlicker hitFlicker = new GameTimeFlicker();

	public void Init(float speed_p, float dot_p, float x_p, float y_p)
	{
		base.Init();
		speed = speed_p;
		dot = dot_p;
		power = START_POWER;
		jumpCount = 0;
		isDie = false;
		hitStopMode = HIT_STOP_MODE.NONE;
		invincibleEndTime = 0f;
		status.Clear();
		SetX(x_p);
		SetY(y_p);
		SetZ((int)GamePlay.PossitionDepth.Player);
		hitbox.SetBoxRange(-0.8f, 0.8f, 3.2f, 0f);
		hitbox.RefreshData(x_p, y_p);
		StartAnimation("front_idle");
		RenderPos();
	}

	public void StartRun()
	{
		SetMoveDx(speed);
		StartAnimation("run");
	}

	public void SetJumpLock(bool isLock_p)
	{
		isJumpLock = isLock_p;
	}

	public void Jump()
	{
		if (isJumpLock || isDie || IsHitStopTrigger())
		{
			return;
		}
		if (IsAir() == false)
		{
			SetJump(JUMP_DY);
			StartAnimation("jump", false);
		}
		else if (jumpCount < 2)
		{
			SetJump(DOUBLE_JUMP_DY);
			StartAnimation("double_jump", false);
		}
		else
		{
			return;
		}
		jumpCount++;
		lastJumpTime = GamePlay.time;
		GamePlay.instance.audioManager.PlaySound("SFX_INGAME_JUMP");
	}

	/// <summary>
	/// Bounces off a monster; the air jump is free again.
	/// </summary>
	public void Bounce()
	{
		SetJump(JUMP_DY * 0.6f);
		jumpCount = 1;
	}

	/// <summary>
	/// One frame: the hold runs out, power drains, the player moves, lands on the ground under it
	/// or walks off an edge, and its hit box follows.
	/// </summary>
	public void Refresh()
	{
		isJustLand = false;
		if (GetY() < DEAD_Y)
		{
			return;
		}
		if (hitStopEndAni != null && GamePlay.time >= hitStopEndTime)
		{
			StartAnimation(hitStopEndAni);
			hitStopEndAni = null;
			if (isKeepStop == false)
			{
				hitStopMode = HIT_STOP_MODE.NONE;
				SetMoveDx(speed);
			}
		}
		if (isKeepStop == false)
		{
			power = Mathf.Max(0f, power - dot * GamePlay.deltaTime);
		}

		float lastY = GetY();
		RefreshMovingDatas();
		float landY = GameObjectManager.instance.GetLandY(GetX());
		if (IsAir())
		{
			if (GetMoveDy() <= 0f && lastY >= landY && GetY() <= landY)
			{
				SetY(landY);
				SetLand();
				jumpCount = 0;
				isJustLand = true;
				if (hitStopMode == HIT_STOP_MODE.NONE)
				{
					StartAnimation("run");
				}
			}
		}
		else if (landY < GetY())
		{
			SetJump(0f);
			jumpCount = 1;
		}
		else
		{
			SetY(landY);
		}

		if (GetY() < DEAD_Y)
		{
			Die();
		}
		hitbox.RefreshData(GetX(), GetY(), GetMoveDx() * GamePlay.deltaTime);
		RenderPos();
		rotationBody.SetActive(GamePlay.time >= invincibleEndTime || hitFlicker.IsFlickedAndRefresh() == false);
	}

	/// <summary>
	/// Takes damage_p of power unless still safe from the last hit; at 0 power the player is down.
	/// </summary>
	public bool Damage(float damage_p)
	{
		if (isDie || GamePlay.time < invincibleEndTime)
		{
			return false;
		}
		power = Mathf.Max(0f, power - damage_p);
		invincibleEndTime = GamePlay.time + INVINCIBLE_SEC;
		hitFlicker.Init(0.1f);
		if (power <= 0f)
		{
			Die();
		}
		else
		{
			HitStopTrigger(HIT_STOP_MODE.DAMAGE, 0.3f, 0f, false, "hit", "run");
		}
		return true;
	}

	void Die()
	{
		if (isDie)
		{
			return;
		}
		isDie = true;
		power = 0f;
		HitStopTrigger(HIT_STOP_MODE.DIE, 0f, 0f, true, "die", "die");
	}

	/// <summary>
	/// Holds the player for stopSec_p moving moveDx_p a second, playing aniName_p (the current one
	/// when empty), then endAniName_p; it runs on again afterwards unless isKeepStop_p.
	/// </summary>
	public void HitStopTrigger(HIT_STOP_MODE mode_p, float stopSec_p, float moveDx_p, bool isKeepStop_p, string aniName_p, string endAniName_p)
	{
		hitStopMode = mode_p;
		hitStopEndTime = GamePlay.time + stopSec_p;
		isKeepStop = isKeepStop_p;
		hitStopEndAni = endAniName_p;
		SetMoveDx(moveDx_p);
		if (string.IsNullOrEmpty(aniName_p) == false)
		{
			StartAnimation(aniName_p, false);
		}
	}

	/// <summary>
	/// Out of a multiplayer run (its countdown ran out, or no jump came in time): the player goes
	/// down where he is. Both callers pass true.
	/// </summary>
	public void MultiPlayerDie(bool isOut_p)
	{
		Die();
	}

	/// <summary>
	/// Whether a wall holds the player back; the fields of this game have none.
	/// </summary>
	public bool IsApproachedWallHurdle() { return false; }

	public bool IsActivated() { return gameObject.activeSelf; }

	public void Hide()
	{
		SetActive(false);
	}

	/// <summary>
	/// Another player of a multiplayer run stands where the Game server says he is.
	/// </summary>
	public void SetMultiPlayerPos(float x_p, float y_p)
	{
		SetX(x_p);
		SetY(y_p);
		RenderPos();
	}

	/// <summary>
	/// The boss stages' form: a hold by the mode's number with no animation change.
	/// </summary>
	public void HitStopTrigger(int mode_p, float stopSec_p, float moveDx_p, bool isKeepStop_p)
	{
		HitStopTrigger((HIT_STOP_MODE)mode_p, stopSec_p, moveDx_p, isKeepStop_p, null, null);
	}

	public void RefreshHitBox()
	{
		hitbox.RefreshData(GetX(), GetY());
	}

	/// <summary>
	/// Plays aniName_p once (or looping), then endAniName_p.
	/// </summary>
	public void StartAnimationProcess(string aniName_p, string endAniName_p, bool isLoop_p)
	{
		StopCoroutine("AnimationProcess");
		StartCoroutine(AnimationProcess(aniName_p, endAniName_p, isLoop_p));
	}

	System.Collections.IEnumerator AnimationProcess(string aniName_p, string endAniName_p, bool isLoop_p)
	{
		StartAnimation(aniName_p, isLoop_p);
		while (charAni.IsAniEndTime() == false)
		{
			yield return null;
		}
		StartAnimation(endAniName_p);
	}

	// The character's voice by feeling; isForce_p: the caller wants it now (voices always play).
	public void PlaySound_HAPPY(bool isForce_p) { PlayVoice("HAPPY"); }
	public void PlaySound_CURIOUS(bool isForce_p) { PlayVoice("CURIOUS"); }
	public void PlaySound_CONFUSION(bool isForce_p) { PlayVoice("CONFUSION"); }
	public void PlaySound_SPECIAL(bool isForce_p) { PlayVoice("SPECIAL"); }
	public void PlaySound_IDLE() { PlayVoice("IDLE"); }

	void PlayVoice(string feeling_p)
	{
		GamePlay.instance.audioManager.PlaySound(string.Format("SFX_VOICE_{0}_{1}", GamePlayData.readyCharCode, feeling_p));
	}

	public bool IsHitStopTrigger()
	{
		return hitStopMode != HIT_STOP_MODE.NONE;
	}

	public bool IsDie() { return isDie; }
	public bool IsJustLand() { return isJustLand; }
	public float GetLastJumpTime() { return lastJumpTime; }
	public float GetNowSpeed() { return GetMoveDx(); }
	public float GetCenterX() { return GetX() + hitbox.GetBaseCenterX(); }
	public float GetCenterY() { return GetY() + hitbox.GetBaseCenterY(); }

	public float GetPower() { return power; }

	/// <summary>
	/// Shields: one for each full 50 of power.
	/// </summary>
	public int GetLife() { return Mathf.RoundToInt(power) / 50; }

	/// <summary>
	/// One for each full 100 of power.
	/// </summary>
	public int GetResurrectionNum() { return (int)(power / 100f); }

	public float GetSkillLeftSec(Status.STATUS_T type_p) { return status.GetLeftSec(type_p); }
	public bool IsRide() { return status.IsStatus(Status.STATUS_T.RIDE); }
	public bool IsMagnet() { return status.IsStatus(Status.STATUS_T.MAGNET); }
	public bool IsGradeChangeObject() { return status.IsStatus(Status.STATUS_T.GRADE_CHANGE_OBJECT); }
	public bool IsGradeChangeMonster() { return status.IsStatus(Status.STATUS_T.GRADE_CHANGE_MONSTER); }
	public bool IsComboFever() { return status.IsStatus(Status.STATUS_T.COMBO_FEVER); }
	public bool IsScoreBonus() { return status.IsStatus(Status.STATUS_T.SCORE_BONUS); }
	public bool IsItemBubble() { return status.IsStatus(Status.STATUS_T.ITEM_BUBBLE); }
	public bool IsPoison() { return status.IsStatus(Status.STATUS_T.POISON); }

	/// <summary>
	/// How far hits have pushed the player back from where the run would have it; runs here do
	/// not push back.
	/// </summary>
	public float GetScrollDamage() { return 0f; }

	/// <summary>
	/// Whether the ride under the player flies; the rides of this game all run on the ground.
	/// </summary>
	public bool IsFlyable() { return false; }
}
