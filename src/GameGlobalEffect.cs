/*
 * Places, activates and times a field effect, restarting its CharacterAnimation, if any, on each
 * start. StartEffect shows the effect at a position and turns movement off. SetMoving arms motion
 * through the FieldObject helpers, and while it is armed CheckMoving advances and renders it.
 * IsTimeOut compares GamePlay.time with the deadline set at start or by SetTimeOutSec.
 */
using UnityEngine;

public class GameGlobalEffect : FieldObject
{
	public CharacterAnimation spineEffect;

	public Animation animation;

	public ParticleSystem[] particles;

	private float endTime;

	private bool isMoving;

	private bool isParent;

	private int effectIndex;

	public void Init()
	{
		base.Init();
	}

	public void StartEffect(float x_p, float y_p, float durationSec = 1f)
	{
		base.gameObject.SetActive(true);
		endTime = GamePlay.time + durationSec;
		if (base.transform.localScale != GamePlay.vec3One)
		{
			base.transform.localScale = GamePlay.vec3One;
		}
		SetX(x_p);
		SetY(y_p);
		RenderPos();
		// Movement stays off after a start until SetMoving is called.
		isMoving = false;
		if (spineEffect != null)
		{
			spineEffect.Init();
		}
	}

	public void StopEffect()
	{
		base.gameObject.SetActive(false);
	}

	public void SetTimeOutSec(float sec_p)
	{
		endTime = GamePlay.time + sec_p;
	}

	public bool IsTimeOut()
	{
		// The comparison is strict, so at exactly endTime the effect has not yet timed out.
		if (GamePlay.time > endTime)
		{
			return true;
		}
		return false;
	}

	public void SetMoving(float dx_p, float dy_p)
	{
		SetMoveDx(dx_p);
		// A zero dy sets only horizontal motion.
		if (dy_p != 0f)
		{
			SetJump(dy_p);
		}
		isMoving = true;
	}

	public void StopMvoing()
	{
		isMoving = false;
	}

	public void CheckMoving()
	{
		if (isMoving)
		{
			RefreshMovingDatas();
			RenderPos();
		}
	}

	public void SetJumpMoveDx(float dx_p, float jump_p)
	{
		if (dx_p != 0f)
		{
			SetMoveDx(dx_p);
		}
		if (jump_p != 0f)
		{
			SetJump(jump_p);
		}
	}

	public void SetIsParent(bool isParent_p, int index_p = 0)
	{
		isParent = isParent_p;
		effectIndex = index_p;
		base.transform.localPosition = GamePlay.vec3Zero;
	}

	public int GetEffectIndex()
	{
		return effectIndex;
	}

	public bool IsParent()
	{
		return isParent;
	}
}
