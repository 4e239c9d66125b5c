/*
 * Loads and drives the UI of one boss stage: start screen, result screen, intro and boss info,
 * plus pass-throughs to a fight-phase widget. Init loads each of the first four once and places it
 * under a UIGamePlayBase depth panel. StartGame then switches the boss info to its main-phase UI.
 * A failed game goes through StartGameEndProcess, which hides the boss UI, plays the finish
 * animation and stops the boss speech bubble. BossSpeechbubbleShow starts that same bubble with a
 * fixed text key and fixed arguments.
 */
using UnityEngine;
using System.Collections;

public class UIGamePlayBossF
{
	public UIGameStartBoss uiGameStartBoss = null;
	public UIResultBoss uiResultBoss = null;
	public UIGameBossInfoF bossInfo = null;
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
			// Activated at load, so later calls play their animations on it directly.
			uiResultBoss.gameObject.SetActive(true);
		}

		if(bossIntro == null)
		{
			bossIntro = ResourceManager.instance.LoadResource<UIGameBossIntro>("UIInGame/UIGameBoss_Intro_Asteria");
			bossIntro.transform.parent = UIGamePlayBase.instance.pnlDepth11;
			bossIntro.transform.localScale = GamePlay.vec3One;
			bossIntro.transform.localPosition = new Vector3(1.0f, 0.0f, 1.0f);
			bossIntro.EndAni();
			bossIntro.SetData();
		}

		if(bossInfo == null)
		{
			bossInfo = ResourceManager.instance.LoadResource<UIGameBossInfoF>("UIInGame/UIGameBossF");
			bossInfo.transform.parent = UIGamePlayBase.instance.pnlDepth11;
			bossInfo.transform.localScale = GamePlay.vec3One;
			bossInfo.transform.localPosition = Vector3.zero;
			bossInfo.name = "UIGameBoss";
		}
	}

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
		UIGamePlayBase.instance.uiCommon.HideBtnPause();
	}

	/// <summary>
	/// The class is not a MonoBehaviour, so the coroutine is hosted on UIGamePlayBase.instance; a
	/// second call starts another coroutine that polls the same gameTimeObject.
	/// </summary>
	public void ShowBossIntroAni()
	{
		// 오프닝 연출 이후 시작되는 프로세스 모두 Coroutine으로 처리
		UIGamePlayBase.instance.StartCoroutine(OpeningAniProcess());
	}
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
	/// <summary>
	/// Forwards the callback unchanged to bossFightPhase.Show.
	/// </summary>
	public void ShowFightPhase(UIGameBossFightPhase.OnCompleteDirection callback_p)
	{
		bossFightPhase.Show(callback_p);
	}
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
		bossInfo.ShowMainPhaseUI();
	}
	/// <summary>
	/// Does nothing on success; only a failed game runs StartGameEndProcess.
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
		// HideUIBoss runs before the finish animation, so the boss info and pause button are
		// hidden while it plays.
		HideUIBoss();		
		uiResultBoss.BossFinishAni(BossCommon.BossType.StarFish);
		UIGamePlayBase.instance.uiCommon.StopSpeechBubble(UISpeechbubble.TARGET.BOSS);
	}
	public void BossClearAni()
	{
		uiResultBoss.BossClearAni();
	}
	
	public void BossSpeechbubbleShow()
	{
		// The text is looked up by key through TextDataManager on each call; the remaining numbers
		// are passed to StartSpeechBubble as they stand.
		UIGamePlayBase.instance.uiCommon.StartSpeechBubble(	UISpeechbubble.TARGET.BOSS, TextDataManager.instance.GetText("A_TEXT_BOSSF_FINISH_BOSS"), 0.5f, 1.5f, 2);
	}
}
