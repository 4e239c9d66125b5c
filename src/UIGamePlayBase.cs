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
	// The HUD of a boss stage, by its region (InitBoss): only the stage's own is made.
	public UIGamePlayBossA uiBossA;
	public UIGamePlayBossB uiBossB;
	public UIGamePlayBossC uiBossC;
	public UIGamePlayBossD uiBossD;
	public UIGamePlayBossE uiBossE;
	public UIGamePlayBossF uiBossF;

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
		if (uiBossA != null) uiBossA.OnDestroy();
		if (uiBossB != null) uiBossB.OnDestroy();
		if (uiBossC != null) uiBossC.OnDestroy();
		if (uiBossD != null) uiBossD.OnDestroy();
		if (uiBossE != null) uiBossE.OnDestroy();
		if (uiBossF != null) uiBossF.OnDestroy();
	}

	public void Init()
	{
		uiCommon = new UIGamePlayCommon();
		uiCommon.Init();
	}

	/// <summary>
	/// The boss HUD of the stage's region (A to F).
	/// </summary>
	public void InitBoss(string region_p)
	{
		switch (region_p)
		{
		case "A": uiBossA = new UIGamePlayBossA(); uiBossA.Init(); break;
		case "B": uiBossB = new UIGamePlayBossB(); uiBossB.Init(); break;
		case "C": uiBossC = new UIGamePlayBossC(); uiBossC.Init(); break;
		case "D": uiBossD = new UIGamePlayBossD(); uiBossD.Init(); break;
		case "E": uiBossE = new UIGamePlayBossE(); uiBossE.Init(); break;
		case "F": uiBossF = new UIGamePlayBossF(); uiBossF.Init(); break;
		}
		// The result's time-over panel with the Qube's and the StarFish's rewards, as its prefab holds it.
		Transform timeOver = new GameObject("TimeOver").transform;
		timeOver.parent = GetBossResult().transform;
		new GameObject("pnlBossD").transform.parent = timeOver;
		if (uiBossF != null)
		{
			uiBossF.bossInfo.gameObject.AddComponent<Animator>();
		}
	}

	public void RefreshBoss()
	{
		if (uiBossA != null) uiBossA.Refresh();
		if (uiBossC != null) uiBossC.Refresh();
		if (uiBossD != null) uiBossD.Refresh();
		if (uiBossE != null) uiBossE.Refresh();
		if (uiBossF != null) uiBossF.Refresh();
	}

	public UIResultBoss GetBossResult()
	{
		return uiBossA != null ? uiBossA.uiResultBoss : uiBossB != null ? uiBossB.uiResultBoss : uiBossC != null ? uiBossC.uiResultBoss
			: uiBossD != null ? uiBossD.uiResultBoss : uiBossE != null ? uiBossE.uiResultBoss : uiBossF != null ? uiBossF.uiResultBoss : null;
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
