/*
 * Drives the boss-stage UI. Init lazily loads the start, result, boss info and intro widgets under
 * UIGamePlayBase panels, and the other methods show or hide them as the fight moves from intro
 * through combat to the end. The timed sequences run as coroutines on UIGamePlayBase.instance and
 * wait on the single gameTimeObject. Most methods use bossInfo, bossIntro or uiResultBoss without
 * null checks, so Init has to run first.
 */
using UnityEngine;
using System.Collections;

public class UIGamePlayBossA {

	public UIGameStartBoss uiGameStartBoss = null;  // 보스 시작 흔들기로 보여줌.
	public UIResultBoss uiResultBoss = null;        // 보스 게임 종료 UI
	public UIGameBossInfo bossInfo = null;			// 보스 정보
	public UIGameBossIntro bossIntro = null;		// 보스 인트로 ui

	/// <summary>
	/// Each coroutine here calls StartTime on this same instance before polling IsEndTime.
	/// </summary>
	GameTimeObject gameTimeObject = new GameTimeObject();


	public void OnDestroy()
	{
		uiGameStartBoss = null;
		uiResultBoss = null;
		bossInfo = null;
		bossIntro = null;
	}

	public void Init() {
		if( uiGameStartBoss == null ) {
			uiGameStartBoss = ResourceManager.instance.LoadResource<UIGameStartBoss>("UIInGame/UIGameStartBoss");

			uiGameStartBoss.transform.parent = UIGamePlayBase.instance.pnlDepth10;
			uiGameStartBoss.transform.localPosition = Vector3.zero;
			uiGameStartBoss.transform.localScale = Vector3.one;
		}


		if( uiResultBoss == null ) {
			uiResultBoss = ResourceManager.instance.LoadResource<UIResultBoss>("UIResult/UIResultBoss");

			uiResultBoss.transform.parent = UIGamePlayBase.instance.pnlDepth31;
			uiResultBoss.transform.localPosition = Vector3.zero;
			uiResultBoss.transform.localScale = Vector3.one;

			// interval을 구하기위해
			uiResultBoss.gameObject.SetActive (true);
		}

		if(bossInfo == null)
		{
			bossInfo = ResourceManager.instance.LoadResource<UIGameBossInfo>("UIInGame/UIGameBoss");
			bossInfo.transform.parent = UIGamePlayBase.instance.pnlDepth11;
			bossInfo.transform.localScale = GamePlay.vec3One;
			bossInfo.transform.localPosition = new Vector3(-27f,266f,0f);
			bossInfo.name = "UIGameBoss";
		}

		if (bossIntro == null)
		{
			bossIntro = ResourceManager.instance.LoadResource<UIGameBossIntro>("UIInGame/UIGameBoss_Intro");
			bossIntro.transform.parent = UIGamePlayBase.instance.pnlDepth11;
			bossIntro.transform.localScale = GamePlay.vec3One;
			bossIntro.transform.localPosition = new Vector3(1f, 0f, 1f);
			// EndAni runs right after loading and before SetData.
			bossIntro.EndAni();
			bossIntro.SetData();
		}
	}

	
	public void Refresh() 
	{
		if(bossInfo != null)
		{
			bossInfo.Refresh();
		}
	}

	//보스에게 공격 설렸을 때 보여주는 UI
	public void ShowUIBoss() 
	{
		bossInfo.Show();
		bossInfo.AnimatorReShow ();
		UIGamePlayBase.instance.uiCommon.ShowBtnPause ();
		// The gauge sprite swap and versus effect come from SetBersek only after the coroutine's
		// timer ends, not at once.
		UIGamePlayBase.instance.StartCoroutine (BersekUIAniProcess ());
	}

	private IEnumerator BersekUIAniProcess()
	{
		gameTimeObject.StartTime (0.5f, 1f, 0f);
		while(!gameTimeObject.IsEndTime())
		{
			yield return null;
		}


		SetBersek ();
	}
	public void SetBersek()
	{
		bossInfo.bossHpGauge.SetSpriteBoss ();
		bossInfo.versusEffect.StartEffect ();
	}

	//보스에게 공격하지 않았을 때 보여주는 UI
	public void HideUIBoss() 
	{
		bossInfo.Hide();
		bossInfo.AnimatorHide();
		UIGamePlayBase.instance.uiCommon.HideBtnPause ();
	}

	//-------------------------------------------------------------------------
	//보스 인트로
	//-------------------------------------------------------------------------

	public void ShowBossIntroAni()
	{
		UIGamePlayBase.instance.StartCoroutine(OpeningAniProcess());
	}
	/// <summary>
	/// Plays the intro and waits on the timer, then shows speech bubble 0. Its fourth argument,
	/// 4.7, matches the next wait. After that wait the pause button is enabled.
	/// </summary>
	IEnumerator OpeningAniProcess()
	{
		bossIntro.StartAni();

		gameTimeObject.StartTime(3.01666f, 1f, 0);
		while(!gameTimeObject.IsEndTime())
		{
			yield return null;
		}

		BossSpeechbubbleShow (0);

		gameTimeObject.StartTime(4.7f, 1f, 0);
		while(!gameTimeObject.IsEndTime())
		{
			yield return null;
		}




		//pause버튼도 활성화 해준다.
		UIGamePlayBase.instance.uiCommon.ShowBtnPause ();
	}
	public void HideBossIntroAni()
	{
		bossIntro.EndAni();
	}
	//-------------------------------------------------------------------------
	//보스 인트로

	public void ShowBossStartAni()
	{
		if(uiGameStartBoss != null)
		{
			uiGameStartBoss.Open();
		}
	}

	/// <summary>
	/// 0 and 1 pick the first two texts. Any other value, negatives included, picks the third text
	/// with smaller timing arguments.
	/// </summary>
	public void BossSpeechbubbleShow(int type_p)
	{
		//나레이션 추가
		if (type_p == 0)
		{
			UIGamePlayBase.instance.uiCommon.StartSpeechBubble(UISpeechbubble.TARGET.BOSS, TextDataManager.instance.GetText("TEXT_STORY_BOSS_A_SPEECH_1"), 1f, 4.7f, 0);
		}
		else if (type_p == 1)
		{
			UIGamePlayBase.instance.uiCommon.StartSpeechBubble(UISpeechbubble.TARGET.BOSS, TextDataManager.instance.GetText("TEXT_STORY_BOSS_A_SPEECH_2"), 1f, 10f, 0);
		}
		else
		{
			UIGamePlayBase.instance.uiCommon.StartSpeechBubble(UISpeechbubble.TARGET.BOSS, TextDataManager.instance.GetText("TEXT_STORY_BOSS_A_SPEECH_3"), 0.5f, 1.5f, 0);

		}
	}
	public void BossClearAni()
	{
		//보스 게이지 꺼주고..
		bossInfo.versusEffect.StopEffect();
		//날라가는ui
		uiResultBoss.BossClearAni ();
	}
	
	/// <summary>
	/// Hides the boss UI and pause button, stops the versus effect, plays the finish animation with
	/// the Kuppo boss type and stops the boss narration.
	/// </summary>
	public void StartBossGameEndProcess()
	{
		//보스 ui 없애주고
		HideUIBoss ();

		bossInfo.versusEffect.StopEffect ();
		uiResultBoss.BossFinishAni(BossCommon.BossType.Kuppo);

		//나레이션 안나오도록 Stop 해주기
		UIGamePlayBase.instance.uiCommon.StopSpeechBubble(UISpeechbubble.TARGET.BOSS);
	}
	
	/// <summary>
	/// After the timer ends, test play reloads the gameplay scene with no loading type; otherwise
	/// the lobby loads with normal loading.
	/// </summary>
	IEnumerator StartGameEndProcess()
	{
		gameTimeObject.StartTime(4f, 1f, 0);
		while(!gameTimeObject.IsEndTime())
		{
			yield return null;
		}

		if(GameData.instance.IsTestPlay())
			SceneManager.instance.LoadGamePlayScene(SceneManager.LOADING_TYPE.NONE, false);
		else
			SceneManager.instance.LoadLobbyScene(SceneManager.LOADING_TYPE.NORMAL);
	}

    public void ShowGameResult()
    {
        // Only a failed end, where isEndSuccessed is false, runs the end process; a success does
        // nothing in this method.
        if( !(bool)GamePlayData.isEndSuccessed)
        {
            StartBossGameEndProcess();
        }
    }


}
