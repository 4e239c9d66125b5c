using UnityEngine;

/// <summary>
/// The game camera: it looks at the field from the front, keeps the player OFFSET_X left of its
/// middle, and follows the player's height softly.
/// </summary>
public class GameCameraManager : MonoBehaviour
{
	public const float CAMERA_SIZE = 15f;
	public const float OFFSET_X = 14f;
	public const float OFFSET_Y = 8f;
	public const float FOLLOW_Y_RATE = 4f;

	public static GameCameraManager instance;

	public Camera cam;
	public Camera sub3DCam;

	private Vector3 camPos = new Vector3(0f, 0f, -30f);

	void Awake()
	{
		instance = this;
		cam.orthographic = true;
		cam.orthographicSize = CAMERA_SIZE;
		sub3DCam.gameObject.SetActive(false);
	}

	void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	/// <summary>
	/// Follows the player; isSnap_p puts the camera on it at once.
	/// </summary>
	public void Refresh(Player player_p, bool isSnap_p = false)
	{
		camPos.x = player_p.GetX() + OFFSET_X;
		float targetY = Mathf.Max(player_p.GetY(), 0f) + OFFSET_Y;
		camPos.y = isSnap_p ? targetY : camPos.y + (targetY - camPos.y) * Mathf.Min(1f, FOLLOW_Y_RATE * GamePlay.deltaTime);
		cam.transform.localPosition = camPos;
	}

	public Camera GetMainGameCamera()
	{
		return cam;
	}

	public float GetCameraSize()
	{
		return cam.orthographicSize;
	}

	/// <summary>
	/// The size the camera has this frame.
	/// </summary>
	public float GetRealTimeCameraSize()
	{
		return cam.orthographicSize;
	}

	// How far the camera sits from the player, across and up.
	public float GetCameraTechOffsetX() { return OFFSET_X; }
	public float GetCameraTechOffsetY() { return OFFSET_Y; }

	public Vector3 GetCameraWorldPos()
	{
		return cam.transform.position;
	}

	/// <summary>
	/// The camera of the 3D bosses comes on over the field.
	/// </summary>
	public void ShowSub3DCam()
	{
		sub3DCam.gameObject.SetActive(true);
	}

	public float GetX()
	{
		return camPos.x;
	}

	public float GetY()
	{
		return camPos.y;
	}

	/// <summary>
	/// Where a point of the field is in the camera's view: x and y from 0 to 1 inside it.
	/// </summary>
	public Vector3 GetViewPoint(Vector3 worldPos_p)
	{
		return cam.WorldToViewportPoint(worldPos_p);
	}
}
