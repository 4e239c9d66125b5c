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
	// The HUD of a multiplayer mode (InitMode): a battle's, a guild battle's, or a championship or
	// theme run's; only the run's own is made.
	public UIGamePlayBattle uiBattle;
	public UIGamePlayGuild uiGuild;
	public UIGamePlayChamp uiChamp;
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
		if (uiBattle != null) uiBattle.OnDestroy();
		if (uiGuild != null) uiGuild.OnDestroy();
		if (uiChamp != null) uiChamp.OnDestroy();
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
		InitMode();
	}

	/// <summary>
	/// The mode's HUD; its result screens and countdown overlay wait hidden, as their prefabs are
	/// saved, and the result's rows know their places.
	/// </summary>
	void InitMode()
	{
		GamePlay gamePlay = GamePlay.instance;
		// A battle alone (no party) is a plain run.
		if (gamePlay.IsBattleMode() && gamePlay.IsMultiPlay())
		{
			uiBattle = new UIGamePlayBattle();
			uiBattle.Init();
			InitResult(uiBattle.uiResultBattle, uiBattle.uiGameFinish);
		}
		else if (gamePlay.IsGuildMode() && gamePlay.IsMultiPlay())
		{
			uiGuild = new UIGamePlayGuild();
			uiGuild.Init();
			InitResult(uiGuild.uiResultGuildBattle, uiGuild.uiGameFinish);
		}
		else if (gamePlay.IsChampionShip() || gamePlay.IsThemaRunMode())
		{
			uiChamp = new UIGamePlayChamp();
			uiChamp.Init();
			if (uiChamp.uiResultChamp != null) uiChamp.uiResultChamp.gameObject.SetActive(false);
			if (uiChamp.uiResultThemaRun != null) uiChamp.uiResultThemaRun.gameObject.SetActive(false);
		}
	}

	void InitResult(UIResultBattle result_p, UIGameFinish gameFinish_p)
	{
		result_p.gameObject.SetActive(false);
		gameFinish_p.Hide();
		for (int i = 0; i < result_p.users.Length; ++i)
		{
			result_p.users[i].index = i;
		}
	}

	public void RefreshMode()
	{
		if (uiBattle != null) uiBattle.Refresh();
		if (uiGuild != null) uiGuild.Refresh();
		if (uiChamp != null) uiChamp.Refresh();
	}

	/// <summary>
	/// The name over the player of party index index_p.
	/// </summary>
	public void SetPlayerName(int index_p, string playerId_p, string nickName_p)
	{
		if (uiBattle != null) uiBattle.SetPlayerName(index_p, playerId_p, nickName_p);
		if (uiGuild != null) uiGuild.SetPlayerName(index_p, playerId_p, nickName_p);
		if (uiChamp != null) uiChamp.SetPlayerName(index_p, playerId_p, nickName_p);
	}

	/// <summary>
	/// The waiting screen while the other players come in (the guild battle's shows from its Init).
	/// </summary>
	public void ShowWaitingInfo()
	{
		if (uiBattle != null) uiBattle.SetWaitingInfo();
		if (uiChamp != null) uiChamp.SetWaitingInfo();
	}

	public void HideWaitingInfo()
	{
		UIGameWaitingInfo waitingInfo = uiBattle != null ? uiBattle.uiWaitingInfo : uiGuild != null ? uiGuild.uiWaitingInfo : uiChamp != null ? uiChamp.uiWaitingInfo : null;
		if (waitingInfo != null)
		{
			waitingInfo.gameObject.SetActive(false);
		}
	}

	public void ShowGameStart()
	{
		if (uiBattle != null) uiBattle.ShowGameStart();
		if (uiGuild != null) uiGuild.ShowGameStart();
		if (uiChamp != null) uiChamp.ShowGameStart();
	}

	/// <summary>
	/// The places of the players by party index, the player's own first.
	/// </summary>
	public void RefreshRank(int[] rankList_p)
	{
		if (uiBattle != null) uiBattle.RefreshRank(rankList_p);
		if (uiGuild != null) uiGuild.RefreshRank(rankList_p);
	}

	public void ShowGameEnd(bool showFinish_p)
	{
		if (uiBattle != null) uiBattle.ShowGameEnd(showFinish_p);
		if (uiGuild != null) uiGuild.ShowGameEnd(showFinish_p);
	}

	/// <summary>
	/// The match-end and no-jump countdowns of a battle or guild battle; null in other runs.
	/// </summary>
	public UIGameFinish GetGameFinish()
	{
		return uiBattle != null ? uiBattle.uiGameFinish : uiGuild != null ? uiGuild.uiGameFinish : null;
	}

	/// <summary>
	/// Opens the mode's result; false when the run has none (back to the lobby then).
	/// </summary>
	public bool ShowGameResult()
	{
		if (uiBattle != null) uiBattle.ShowGameResult();
		else if (uiGuild != null) uiGuild.ShowGameResult();
		else if (uiChamp != null) uiChamp.ShowGameResult();
		return uiBattle != null || uiGuild != null || uiChamp != null;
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
