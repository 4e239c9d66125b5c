using UnityEngine;

/// <summary>
/// Puts the stage's background (its theme) behind the field and scrolls it with the camera.
/// </summary>
public class GameBackgroundManager : MonoBehaviour
{
	public static GameBackgroundManager instance;

	public Camera bgCamera_BossD;

	private GameBackground background;

	void Awake()
	{
		instance = this;
		bgCamera_BossD.gameObject.SetActive(false);
	}

	void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	public void Init(string theme_p)
	{
		background = ResourceManager.instance.GetGameBackground(theme_p, false);
		background.transform.parent = transform;
		background.transform.localPosition = new Vector3(0f, GameCameraManager.CAMERA_SIZE, (int)GamePlay.PossitionDepth.Background);
		background.Init(true);
	}

	public void Refresh(float cameraX_p)
	{
		background.Refresh(cameraX_p);
	}
}
