/*
 * Manages the UI of another boss stage with the same load-once Init and timed intro coroutine as
 * the other boss classes, but with its own intro and info prefabs. ShowGameResult here runs
 * without any success check. It sets up the result screen, plays a time-over sound and hands off
 * to StartGameEndProcess, which hides the boss widgets before the finish animation.
 */
using System.Collections;
using UnityEngine;

public class UIGamePlayBossD
{
	public UIGameStartBoss uiGameStartBoss = null;
	public UIResultBoss uiResultBoss = null;
	public UIGameBossIntro bossIntro = null;
	public UIGameBossInfoD bossInfo = null;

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
			// The result screen is activated at load, so the later result calls only set it up and
			// animate it.
			uiResultBoss.gameObject.SetActive(true);
		}

		if(bossIntro == null)
		{
			bossIntro = ResourceManager.instance.LoadResource<UIGameBossIntro>("UIInGame/UIGameBoss_Intro_Nemo");
			bossIntro.transform.parent = UIGamePlayBase.instance.pnlDepth11;
			bossIntro.transform.localScale = GamePlay.vec3One;
			bossIntro.transform.localPosition = new Vector3(1.0f, 0.0f, 1.0f);
			bossIntro.EndAni();
			bossIntro.SetData();
		}

		if(bossInfo == null)
		{
			bossInfo = ResourceManager.instance.LoadResource<UIGameBossInfoD>("UIInGame/UIGameBossD");
			bossInfo.transform.parent = UIGamePlayBase.instance.pnlDepth11;
			bossInfo.transform.localScale = GamePlay.vec3One;
			// Placed at the panel origin, unlike the offsets used for the other boss info widgets.
			bossInfo.transform.localPosition = GamePlay.vec3Zero;
			bossInfo.name = "UIGameBoss";
		}
	}
	/// <summary>
	/// The class is not a MonoBehaviour, so the coroutine has to be started on
	/// UIGamePlayBase.instance; calling this again starts a second coroutine that polls the same
	/// gameTimeObject.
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
	public void Refresh()
	{
		bossInfo.Refresh();
	}
	/// <summary>
	/// SetResultBossDUI is called before StartGameEndProcess starts the finish animation.
	/// </summary>
	public void ShowGameResult()
	{
		uiResultBoss.SetResultBossDUI();
		GamePlay.instance.audioManager.PlaySound("SFX_EFFECT_BOSS_TIMEOVER");
		StartGameEndProcess();
	}
	public void HideUIBoss()
	{
		bossInfo.Hide();
		UIGamePlayBase.instance.uiCommon.HideBtnPause();
	}
	public void StartGameEndProcess()
	{
		HideUIBoss();
		uiResultBoss.BossFinishAni(BossCommon.BossType.Qube);
	}
}
