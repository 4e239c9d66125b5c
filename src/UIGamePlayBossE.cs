/*
 * Loads and drives the UI of a boss stage that adds a fight-phase widget to the usual start
 * screen, result screen, intro and boss info. Init loads each piece once and also initialises the
 * fight phase. The fight-phase methods pass straight through to that widget, taking a completion
 * callback on show and returning End's integer on end. StartGame and HideUIBoss both call
 * AnimatorHide on the boss info. The failed-game result path hides the boss UI, plays the finish
 * animation and stops the boss speech bubble.
 */
using UnityEngine;
using System.Collections;

public class UIGamePlayBossE
{
	public UIGameStartBoss uiGameStartBoss = null;
	public UIResultBoss uiResultBoss = null;
	public UIGameBossInfoE bossInfo = null;
	public UIGameBossIntro bossIntro = null;
	public UIGameBossFightPhase bossFightPhase = null;

	GameTimeObject	gameTimeObject	= new GameTimeObject();

	// ----------------------------------------------
	// 소멸자
	// ----------------------------------------------
	public void OnDestroy()
	{
		uiGameStartBoss = null;
		uiResultBoss = null;
		bossInfo = null;
		bossIntro = null;
		bossFightPhase = null;
	}
	public void Init()
	{
		// 대기 화면. 이미 나와있으니 로드만 해놓음
		if(uiGameStartBoss == null)
		{
			uiGameStartBoss = ResourceManager.instance.LoadResource<UIGameStartBoss>("UIInGame/UIGameStartBoss");
			uiGameStartBoss.transform.parent = UIGamePlayBase.instance.pnlDepth10;
			uiGameStartBoss.transform.localPosition = Vector3.zero;
			uiGameStartBoss.transform.localScale = Vector3.one;
		}

		if(uiResultBoss == null)
		{
			uiResultBoss = ResourceManager.instance.LoadResource<UIResultBoss>("UIResult/UIResultBoss");
			uiResultBoss.transform.parent = UIGamePlayBase.instance.pnlDepth31;
			uiResultBoss.transform.localPosition = Vector3.zero;
			uiResultBoss.transform.localScale = Vector3.one;
			// Active from load, so BossClearAni and StartGameEndProcess animate it without
			// activating it first.
			uiResultBoss.gameObject.SetActive(true);
		}

		if(bossIntro == null)
		{
			bossIntro = ResourceManager.instance.LoadResource<UIGameBossIntro>("UIInGame/UIGameBoss_Intro_Dragon");
			bossIntro.transform.parent = UIGamePlayBase.instance.pnlDepth11;
			bossIntro.transform.localScale = GamePlay.vec3One;
			bossIntro.transform.localPosition = new Vector3(1.0f, 0.0f, 1.0f);
			bossIntro.EndAni();
			bossIntro.SetData();
		}

		if(bossInfo == null)
		{
			bossInfo = ResourceManager.instance.LoadResource<UIGameBossInfoE>("UIInGame/UIGameBossE");
			bossInfo.transform.parent = UIGamePlayBase.instance.pnlDepth11;
			bossInfo.transform.localScale = GamePlay.vec3One;
			bossInfo.transform.localPosition = new Vector3(-27.0f, 266.0f, 0.0f);
			bossInfo.name = "UIGameBoss";
		}
		
		if(bossFightPhase == null)
		{
			bossFightPhase = ResourceManager.instance.LoadResource<UIGameBossFightPhase>("UIInGame/UIGameBossFightPhase");
			bossFightPhase.transform.parent = UIGamePlayBase.instance.pnlDepth11;
			bossFightPhase.transform.localScale = GamePlay.vec3One;
			bossFightPhase.transform.localPosition = GamePlay.vec3Zero;
			// The fight phase's Init runs only when the widget is first loaded, not on every Init
			// call.
			bossFightPhase.Init();
		}
	}

	/// <summary>
	/// Skipped quietly if the start screen was never loaded.
	/// </summary>
	public void ShowBossStartAni()
	{
		if(uiGameStartBoss != null)
		{
			uiGameStartBoss.Open();
		}
	}
	
	public void HideUIBoss()
	{
		bossInfo.Hide();
		bossInfo.AnimatorHide();
		UIGamePlayBase.instance.uiCommon.HideBtnPause();
	}

	public void ShowBossIntroAni()
	{
		// 오프닝 연출 이후 시작되는 프로세스 모두 Coroutine으로 처리
		UIGamePlayBase.instance.StartCoroutine(OpeningAniProcess());
	}
	/// <summary>
	/// The two waits run back to back on the shared timer, and the pause button appears only after
	/// the second one ends.
	/// </summary>
	IEnumerator OpeningAniProcess()
	{
		// Opening Ani 처리
		bossIntro.StartAni();
		gameTimeObject.StartTime(3.01666f);
		while(!gameTimeObject.IsEndTime()){
			yield return null;	// 다음 프레임까지 대기
		}
		
		// Opening Ani 완료 대기
		gameTimeObject.StartTime(4.7f);
		while(!gameTimeObject.IsEndTime()){
			yield return null;	// 다음 프레임까지 대기
		}

		UIGamePlayBase.instance.uiCommon.ShowBtnPause();
	}
	public void HideBossIntroAni()
	{
		bossIntro.EndAni();
	}
	public void ShowFightPhase(UIGameBossFightPhase.OnCompleteDirection callback_p)
	{
		bossFightPhase.Show(callback_p);
	}
	/// <summary>
	/// Returns whatever bossFightPhase.End returns, unchanged.
	/// </summary>
	public int EndFightPhase()
	{
		return bossFightPhase.End();
	}
	public void DisableFightPhaseSlots()
	{
		bossFightPhase.DisableSlots();
	}
	public void HideFightPhase()
	{
		bossFightPhase.Hide();
	}
	public void Refresh()
	{
		bossInfo.Refresh();
	}
	public void StartGame()
	{
		bossInfo.AnimatorHide();
	}
	/// <summary>
	/// Only a failed game reaches StartGameEndProcess; on success this does nothing, and the clear
	/// animation comes from BossClearAni.
	/// </summary>
	public void ShowGameResult()
	{
		if(GamePlayData.isEndSuccessed == false)
		{
			StartGameEndProcess();
		}
	}
	public void StartGameEndProcess()
	{
		// Hiding first means the boss info and pause button are gone while the finish animation
		// plays.
		HideUIBoss();		
		uiResultBoss.BossFinishAni(BossCommon.BossType.BlueDragon);
		UIGamePlayBase.instance.uiCommon.StopSpeechBubble(UISpeechbubble.TARGET.BOSS);
	}
	public void BossClearAni()
	{
		uiResultBoss.BossClearAni();
	}
}
