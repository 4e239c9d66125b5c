/*
 * Loads and drives the UI for one boss stage: the start screen, the result screen, the boss intro
 * and the boss info widget. Init loads each piece once from resources and parents it under a depth
 * panel of UIGamePlayBase. The show, hide and result methods then act on those references, so Init
 * must run before any of them. The intro runs as a coroutine that shows the pause button only
 * after two timed waits, and failed and cleared games take different result paths.
 */
using System.Collections;
using UnityEngine;

public class UIGamePlayBossC
{
	/// <summary>
	/// Public references filled by Init; OnDestroy sets them back to null so the next Init loads
	/// new instances.
	/// </summary>
	public UIGameStartBoss uiGameStartBoss = null;
	public UIResultBoss uiResultBoss = null;
	public UIGameBossIntro bossIntro = null;
	public UIGameBossInfoC bossInfo = null;

	GameTimeObject	gameTimeObject	= new GameTimeObject();

	// ----------------------------------------------
	// 소멸자
	// ----------------------------------------------
	public void OnDestroy()
	{
		uiGameStartBoss = null;
		uiResultBoss = null;
		bossIntro = null;
		bossInfo = null;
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
			// Left inactive here, so ShowGameResult and BossClearAni each activate it before
			// playing their animation.
			uiResultBoss.gameObject.SetActive(false);
		}

		if(bossIntro == null)
		{
			bossIntro = ResourceManager.instance.LoadResource<UIGameBossIntro>("UIInGame/UIGameBoss_Intro_Gurumi");
			bossIntro.transform.parent = UIGamePlayBase.instance.pnlDepth11;
			bossIntro.transform.localScale = GamePlay.vec3One;
			bossIntro.transform.localPosition = new Vector3(1.0f, 0.0f, 1.0f);
			bossIntro.EndAni();
			bossIntro.SetData();
		}

		if(bossInfo == null)
		{
			bossInfo = ResourceManager.instance.LoadResource<UIGameBossInfoC>("UIInGame/UIGameBossC");
			bossInfo.transform.parent = UIGamePlayBase.instance.pnlDepth11;
			bossInfo.transform.localScale = GamePlay.vec3One;
			bossInfo.transform.localPosition = new Vector3(-27.0f, 284.0f, 0.0f);
			bossInfo.name = "UIGameBoss";
		}
	}
	public void ShowBossIntroAni()
	{
		// 오프닝 연출 이후 시작되는 프로세스 모두 Coroutine으로 처리
		UIGamePlayBase.instance.StartCoroutine(OpeningAniProcess());
	}
	/// <summary>
	/// Starts the intro and waits for the first timer, then restarts the same timer for the second
	/// wait and finally shows the pause button; each wait checks IsEndTime once per frame.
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
	public void ShowBossStartAni()
	{
		if(uiGameStartBoss != null)
		{
			uiGameStartBoss.Open();
		}
	}
	public void HideBossIntroAni()
	{
		bossIntro.EndAni();
	}
	public void Refresh()
	{
		bossInfo.Refresh();
	}
	public void ShowGameResult()
	{
		// When the game ended in success, nothing happens here; BossClearAni is the separate entry
		// for that case.
		if(GamePlayData.isEndSuccessed == false)
		{
			HideUIBoss();
			uiResultBoss.gameObject.SetActive(true);
			uiResultBoss.BossFinishAni(BossCommon.BossType.Cloudy);
			UIGamePlayBase.instance.uiCommon.StopSpeechBubble(UISpeechbubble.TARGET.BOSS);
		}
	}
	public void HideUIBoss()
	{
		bossInfo.Hide();
		UIGamePlayBase.instance.uiCommon.HideBtnPause();
	}
	public void BossClearAni()
	{
		uiResultBoss.gameObject.SetActive(true);
		uiResultBoss.BossClearAni();
	}
}
