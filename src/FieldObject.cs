using UnityEngine;

/// <summary>
/// Anything placed on the field: a position in world units (x to the right, y up, z the drawing
/// depth), a move per second, a jump that gravity pulls down, and an angle. The moves run on
/// GamePlay's clock (RefreshMovingDatas); RenderPos shows them.
/// </summary>
public class FieldObject : MonoBehaviour
{
	public const float GRAVITY = 120f;

	public Vector3 rotationVec = Vector3.zero;

	protected Vector3 pos = Vector3.zero;
	protected float moveDx;
	protected float moveDy;
	protected bool isAir;
	protected bool isGravity = true;

	public void Init()
	{
		pos = transform.localPosition;
		moveDx = 0f;
		moveDy = 0f;
		isAir = false;
		isGravity = true;
		rotationVec = Vector3.zero;
	}

	public void SetActive(bool isActive_p)
	{
		if (gameObject.activeSelf != isActive_p)
		{
			gameObject.SetActive(isActive_p);
		}
	}

	public float GetX() { return pos.x; }
	public float GetY() { return pos.y; }
	public float GetZ() { return pos.z; }
	public void SetX(float x_p) { pos.x = x_p; }
	public void SetY(float y_p) { pos.y = y_p; }
	public void SetZ(float z_p) { pos.z = z_p; }

	public float GetMoveDx() { return moveDx; }
	public float GetMoveDy() { return moveDy; }
	public void SetMoveDx(float dx_p) { moveDx = dx_p; }

	/// <summary>
	/// Leaves the ground at dy_p units a second upward; gravity slows it from there.
	/// </summary>
	public void SetJump(float dy_p)
	{
		moveDy = dy_p;
		isAir = true;
		isGravity = true;
	}

	/// <summary>
	/// A steady vertical move that gravity leaves alone.
	/// </summary>
	public void SetMoveDyWithoutG(float dy_p)
	{
		moveDy = dy_p;
		isAir = true;
		isGravity = false;
	}

	public void SetLand()
	{
		moveDy = 0f;
		isAir = false;
	}

	public bool IsAir()
	{
		return isAir;
	}

	public void SetAngle(float angle_p)
	{
		rotationVec.z = angle_p;
	}

	public float GetAngle()
	{
		return rotationVec.z;
	}

	/// <summary>
	/// One frame of GamePlay.deltaTime: the moves are applied and, in the air, gravity.
	/// </summary>
	public void RefreshMovingDatas()
	{
		pos.x += moveDx * GamePlay.deltaTime;
		if (isAir)
		{
			if (isGravity)
			{
				moveDy -= GRAVITY * GamePlay.deltaTime;
			}
			pos.y += moveDy * GamePlay.deltaTime;
		}
	}

	/// <summary>
	/// Shows the position and the angle.
	/// </summary>
	public void RenderPos()
	{
		transform.localPosition = pos;
		transform.localEulerAngles = rotationVec;
	}
}
