using UnityEngine;

/// <summary>
/// The game play scene's interface: its camera with the panels by depth (10 and 11 over the
/// field, 30 and 31 on top, the effects' panel), the corners of depth 10, the fonts of the
/// floating texts, and the HUD every run shows (uiCommon).
/// </summary>
public class UIGamePlayBase : MonoBehaviour
{
	public static UIGamePlayBase instance;

	public Camera mainCamera;
	public Transform pnlDepth10;
	public Transform pnlDepth11;
	public Transform pnlDepth30;
	public Transform pnlDepth31;
	public Transform pnlEffects;
	public Transform anchorLeft_Depth10;
	public Transform anchorRight_Depth10;
	public Font avenFont;
	public Font rixHeadGulimEBFont;

	public UIGamePlayCommon uiCommon;

	void Awake()
	{
		instance = this;
		mainCamera.orthographic = true;
		mainCamera.orthographicSize = 1f;

		// The panels sit under the interface camera, where NGUI lays them out.
		pnlDepth10.parent = mainCamera.transform;
		pnlDepth11.parent = mainCamera.transform;
		pnlDepth30.parent = mainCamera.transform;
		pnlDepth31.parent = mainCamera.transform;
		pnlEffects.parent = mainCamera.transform;
		anchorLeft_Depth10.parent = pnlDepth10;
		anchorRight_Depth10.parent = pnlDepth10;
	}

	void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
		uiCommon = null;
	}

	public void Init()
	{
		uiCommon = new UIGamePlayCommon();
		uiCommon.Init();
	}

	public void ShowUIGamePlay()
	{
		pnlDepth10.gameObject.SetActive(true);
		pnlDepth11.gameObject.SetActive(true);
	}

	public void HideUIGamePlay()
	{
		pnlDepth10.gameObject.SetActive(false);
		pnlDepth11.gameObject.SetActive(false);
	}
}
