using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A story stage's boss on the field. SetAction(OPENING) starts its opening (the subclass's
/// steps); then it plays (bossStatus PLAY) through its skills until GameOver. It keeps its health
/// (from the story boss: its HP less the damage already done), a clock (SetDurationSec: the time
/// left runs down on GamePlay's clock), the reward items it gives (InitBossResultObjects slots),
/// and a move of its offset (moveX, moveY) toward a point over some seconds, after which the
/// given action follows.
/// </summary>
public class BossCommon : FieldObject
{
	public enum BossType { None, Kuppo, Ghost, Cloudy, Qube, BlueDragon, StarFish }
	public enum BOSS_STATUS { NONE, PLAY, CLEAR, OVER }
	public enum OPENING_STEP { NONE, START, READY, MOVE_1, MOVE_2, MOVIE, UI, GAMESTART, END }
	public enum ACTION_STEP { NONE, OPENING, OPENING_END, IDLE, SKILL_READY, SKILL, SKILL_END, CHANGE, END }
	public enum SKILL_TYPE { NONE, INITITEMSET, ITEM_SET, SPIN, ITEM_REMOVE, BONUSPHASE, BLOCKCOLOR_CHANGE }

	public CharacterAnimation charAni;
	public GameObject resourcePivotBody;
	public GameObject[] effectObjs;
	public FieldHitBox hitbox = new FieldHitBox();

	protected BossType bossType;
	protected BOSS_STATUS bossStatus;
	protected OPENING_STEP openingStep;
	protected ACTION_STEP actionStep;
	protected SKILL_TYPE curSkillType;
	protected Player targetPlayer;
	protected float baseDx = 14f;
	protected float baseDy;
	protected float moveX;
	protected float moveY;
	protected float bossStartTime;
	protected float maxHealth;
	protected bool isSpeechRight = true;
	protected Vector3 speechPosition = new Vector3(0f, 8f, 0f);

	private float health;
	private float durationSec;
	private int[] bossItemCounts = new int[0];
	private List<string> killMonsters = new List<string>();

	private bool isMoving;
	private ACTION_STEP nextAction;
	private GameTimeObject moveTimer = new GameTimeObject();
	private Vector2 moveStart;
	private Vector2 moveEnd;

	public virtual void Init(string bossCode_p, int bossLevel_p)
	{
		Init();
		bossStatus = BOSS_STATUS.NONE;
		openingStep = OPENING_STEP.NONE;
		actionStep = ACTION_STEP.NONE;
		curSkillType = SKILL_TYPE.NONE;
		targetPlayer = GamePlay.instance.players[0];
		maxHealth = GamePlayData.readyStoryBossHp;
		health = maxHealth - GamePlayData.readyStoryBossDamagedHp;
		moveX = baseDx;
		moveY = baseDy;
		isMoving = false;
		killMonsters.Clear();
		InitBossResultObjects(4);
		SetZ((int)GamePlay.PossitionDepth.Field);
		hitbox.SetBoxRange(-3f, 3f, 6f, 0f);
		charAni.Init();
	}

	/// <summary>
	/// Starts the boss's opening; the stage calls it once the run has started.
	/// </summary>
	public void StartOpening()
	{
		SetAction(ACTION_STEP.OPENING);
	}

	/// <summary>
	/// One frame: the move under way goes on (at its end the opening or play step hears of it
	/// and the next action starts), then the hit box and the drawing follow.
	/// </summary>
	public virtual void Refresh(Player player_p)
	{
		targetPlayer = player_p;
		if (isMoving)
		{
			moveX = Mathf.Lerp(moveStart.x, moveEnd.x, moveTimer.GetTimeRate());
			moveY = Mathf.Lerp(moveStart.y, moveEnd.y, moveTimer.GetTimeRate());
			if (moveTimer.IsEndTime())
			{
				isMoving = false;
				if (bossStatus == BOSS_STATUS.NONE)
				{
					MovingProcessOpening();
				}
				else
				{
					MovingProcessNonOpening();
				}
				if (nextAction != ACTION_STEP.NONE)
				{
					SetAction(nextAction);
				}
			}
		}
		RefreshHitBox();
		RenderPos();
	}

	/// <summary>
	/// Moves the offset to (dx_p, dy_p) over sec_p after delaySec_p; then nextAction_p (NONE: none).
	/// </summary>
	public void StartMoving(ACTION_STEP nextAction_p, float dx_p, float dy_p, float sec_p, float delaySec_p)
	{
		nextAction = nextAction_p;
		moveStart = new Vector2(moveX, moveY);
		moveEnd = new Vector2(dx_p, dy_p);
		moveTimer.StartTime(sec_p);
		moveTimer.TimeExtension(delaySec_p);
		isMoving = true;
	}

	protected virtual void MovingProcessOpening() { }
	protected virtual void MovingProcessNonOpening() { }
	protected virtual void SetBoneObject() { }
	protected virtual void SkillEnd() { }

	protected virtual void SetAction(ACTION_STEP actionStep_p)
	{
		actionStep = actionStep_p;
	}

	protected virtual void StartSkill(SKILL_TYPE skillType = SKILL_TYPE.NONE)
	{
		curSkillType = skillType;
	}

	protected virtual void StartAnimation(string aniName_p, bool isLoop_p = true, float timeScale_p = 1f)
	{
		charAni.StartAnimation(aniName_p, isLoop_p, timeScale_p);
	}

	/// <summary>
	/// The fight is over: the boss stops acting.
	/// </summary>
	public virtual void GameOver(bool time_p)
	{
		bossStatus = BOSS_STATUS.OVER;
		isMoving = false;
	}

	public virtual void Recovery(float recovery_p)
	{
		AddHealth(recovery_p);
	}

	public void Damage(float damage_p)
	{
		AddHealth(-damage_p);
	}

	/// <summary>
	/// The boss's attack on the player: a negative power_p takes that much power.
	/// </summary>
	public void DamagePlayer(float power_p)
	{
		GamePlay.instance.HitPlayer(-power_p, targetPlayer.GetX(), targetPlayer.GetY());
	}

	public void AddHealth(float health_p)
	{
		SetHealth(health + health_p);
	}

	public void SetHealth(float health_p)
	{
		health = Mathf.Clamp(health_p, 0f, maxHealth);
	}

	public bool IsOver() { return bossStatus == BOSS_STATUS.OVER; }
	public float GetHealth() { return health; }
	public float GetMaxHealth() { return maxHealth; }
	public BossType GetBossType() { return bossType; }

	/// <summary>
	/// Restarts the boss's clock with sec_p to go.
	/// </summary>
	public void SetDurationSec(float sec_p)
	{
		durationSec = sec_p;
		bossStartTime = GamePlay.time;
	}

	public float GetDurationSec() { return durationSec; }

	public float GetBossLeftSec()
	{
		return Mathf.Max(0f, durationSec - (GamePlay.time - bossStartTime));
	}

	/// <summary>
	/// count_p reward slots, all empty (slot 0 rubies and 1 crystals for the Qube and the StarFish).
	/// </summary>
	public void InitBossResultObjects(int count_p)
	{
		bossItemCounts = new int[count_p];
	}

	public int GetBossItemCount(int index_p)
	{
		return index_p < bossItemCounts.Length ? bossItemCounts[index_p] : 0;
	}

	/// <summary>
	/// Adds count_p to the reward slot index_p.
	/// </summary>
	public void SetBossItemCount(int index_p, int count_p)
	{
		bossItemCounts[index_p] += count_p;
	}

	public List<string> GetKillMonsters() { return killMonsters; }

	public void RefreshHitBox()
	{
		hitbox.RefreshData(GetX(), GetY());
	}

	public Vector3 GetSpeechPosition() { return speechPosition; }
	public bool IsSpeechRight() { return isSpeechRight; }
	public float GetBodyBoneWorldX() { return GetX(); }
	public float GetBodyBoneWorldY() { return GetY(); }

	/// <summary>
	/// Opens a portal at the offset (x_p, y_p) from the boss, for it to leave by.
	/// </summary>
	public void BossPortalEffect(float x_p, float y_p, float z_p)
	{
		GamePortalEffect portal = ResourceManager.instance.LoadResource<GamePortalEffect>("Object/GamePortalEffect");
		portal.transform.parent = transform.parent;
		portal.transform.localPosition = new Vector3(GetX() + x_p, GetY() + y_p, GetZ() + z_p);
		portal.Init(this, 1f);
		portal.portalAni.StartAnimation("open", false);
	}
}
