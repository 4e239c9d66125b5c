/*
 * A projectile with a fixed 4-by-4 hitbox, placed at an offset from its spawn point and given a
 * horizontal speed. It can pop in by easing its scale up, and each Refresh moves it, redraws it
 * and then moves the hitbox to match.
 */
using UnityEngine;
using System.Collections;

public class BossFBullet : FieldObject
{
	public FieldHitBox hitbox = new FieldHitBox ();
	private Vector3 tmpScale;
	private GameTimeObject bubbleScaleTimer = new GameTimeObject();

	public BossFBullet()
	{
		
	}

	public void Init( float x_p, float y_p, float dx_p)
	{
		Init ();
		hitbox.SetBoxRange (-2f, 2f, 2f, -2f);
		SetX( x_p + 2f );
		SetY( y_p + 6.5f );
		SetMoveDx (dx_p);
	}

	public void StartBubbleScaling()
	{
		StartCoroutine(BubbleScalingProcess ());
	}

	private IEnumerator BubbleScalingProcess()
	{
		bubbleScaleTimer.StartTime (0.2f, 0.75f);

		while (!bubbleScaleTimer.IsEndTime ()) {
			tmpScale = GamePlay.vec3One * bubbleScaleTimer.GetEaseOutValue ();
			transform.localScale = tmpScale;
			yield return null;
		}
	}

	public void Refresh(Player player_p)
	{
		RefreshMovingDatas();
		RenderPos();
		// This runs after the move, so hit tests see this frame's position and not the previous
		// one.
		hitbox.RefreshData(GetX(), GetY(), 0f);
	}
}
