/*
 * Runs the UI for the bonus boss stage. Init lazily loads the start, result, ghost intro and bonus
 * info widgets, and re-initializes bonus info on every call. The intro coroutine runs on
 * UIGamePlayBase, is timed by gameTimeObject and ends by enabling the pause button. During play,
 * the boss's kill records fill bonus slots, and slot effects are switched on from a digit string.
 * GetCoinOutPos maps a drop-gold slot's screen spot into another camera's world space. Showing or
 * hiding the bonus UI also toggles the shared gameplay HUD and pause button.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIGamePlayBossB {

	public UIGameStartBoss uiGameStartBoss = null;  //보스 시작 흔들기로 보여줌.
	public UIResultBoss uiResultBoss = null;        // 보스 게임 종료 UI
	public UIGameBonusInfo bonusinfo = null;		// 보스 정보
	public UIGameBossIntro bossIntro = null;		// 보스 인트로 ui

	private const int EFFECT_INDEX_BOSS_VERSUS = 0;

	public GameObject[] effectObjs;


	private Vector3 viewPortVec;

	GameTimeObject gameTimeObject = new GameTimeObject();


	public void OnDestroy()
	{
		uiGameStartBoss = null;
		uiResultBoss = null;
		bonusinfo = null;
		bossIntro = null;

		// Clears each entry but keeps the array itself.
		if(effectObjs != null)
		{
			for (int i = 0; i < effectObjs.Length; ++i)
			{
				effectObjs[i] = null;
			}
		}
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

			// interval을 구하기위해.
			uiResultBoss.gameObject.SetActive (true);
		}
        
		if (bossIntro == null)
		{
            bossIntro = ResourceManager.instance.LoadResource<UIGameBossIntro>("UIInGame/UIGameBoss_Intro_Ghost");
            bossIntro.transform.parent = UIGamePlayBase.instance.pnlDepth11;
			bossIntro.transform.localScale = GamePlay.vec3One;
			bossIntro.transform.localPosition = new Vector3(1f, 0f, 1f);
			bossIntro.EndAni();
			bossIntro.SetData();
		}

		if(bonusinfo == null)
		{
			bonusinfo = ResourceManager.instance.LoadResource<UIGameBonusInfo>("UIInGame/UIGameBonus");
			bonusinfo.transform.parent = UIGamePlayBase.instance.pnlDepth11;
			bonusinfo.transform.localScale = GamePlay.vec3One;
			bonusinfo.transform.localPosition = new Vector3(0f,0f,0f);
			bonusinfo.name = "UIGameBonus";
		}

		// Runs on every Init, even when the widget already existed.
		bonusinfo.Init ();
	}

	public void ShowBossIntroAni()
	{
		UIGamePlayBase.instance.StartCoroutine(OpeningAniProcess());
	}
	/// <summary>
	/// Same two timer waits as the boss A intro, but with no speech bubble between them.
	/// </summary>
	IEnumerator OpeningAniProcess()
	{
		bossIntro.StartAni();

		gameTimeObject.StartTime(3.01666f, 1f, 0);
		while(!gameTimeObject.IsEndTime())
		{
			yield return null;
		}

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

	public void ShowGameStart()
	{
		// No null check, so Init must have run.
		uiGameStartBoss.Open();
	}
	
	public void StartBonusGameEndProcess()
	{
        // Acts on the uiBossB held by UIGamePlayBase, not necessarily this instance, and does
        // nothing if it or its result widget is null.
        if (UIGamePlayBase.instance.uiBossB != null)
        {
            if (UIGamePlayBase.instance.uiBossB.uiResultBoss != null)
            {
                UIGamePlayBase.instance.uiBossB.uiResultBoss.SetTimeOverUI();
            }
        }
	}

	public void ShowResultUI()
	{
		uiResultBoss.BossTimeOverAni();
	}

	public void BossClearAni()
	{
		//날라가는ui
		uiResultBoss.BossClearAni ();
	}

	/// <summary>
	/// Switches the ride gauge to bonus mode and hides card info; HideUIBonus does not undo these
	/// two steps.
	/// </summary>
	public void ShowUIBonus()
	{
		bonusinfo.gameObject.SetActive (true);
		UIGamePlayBase.instance.ShowUIGamePlay();
		//라이딩 HUD - Bonus 게이지식으로 변경
		UIGamePlayBase.instance.uiCommon.charInfo.rideGauge.SetBonusMode(true);
		//이전 라이딩 게이지 끄기
		UIGamePlayBase.instance.uiCommon.charInfo.cardinfo.SetActive(false);

		UIGamePlayBase.instance.uiCommon.ShowBtnPause ();
	} 

	public void HideUIBonus()
	{
		bonusinfo.gameObject.SetActive (false);
		UIGamePlayBase.instance.HideUIGamePlay();

		UIGamePlayBase.instance.uiCommon.HideBtnPause ();
	}
	public void DropGoldUIMove_Slot(int slot_num_p)
	{
		bonusinfo.StartDropGoldUI_Slot(slot_num_p);
	}

	/// <summary>
	/// Converts the slot's position to viewport coordinates with the main camera, then back to
	/// world space with targetCam_p. The point therefore sits at the same screen spot for the other
	/// camera. The viewport z, the distance from the main camera, is reused as depth for the target
	/// camera.
	/// </summary>
	public Vector3 GetCoinOutPos(int target_num, Camera targetCam_p)
	{
		viewPortVec = UIGamePlayBase.instance.mainCamera.WorldToViewportPoint(bonusinfo.dropGoldUIs[target_num].transform.position);
		return targetCam_p.ViewportToWorldPoint(viewPortVec);
	}

    /// <summary>
    /// Only 1 and 2 show a bubble; other values do nothing.
    /// </summary>
    public void BossSpeechbubbleShow(int type_p)
    {
        switch (type_p)
        {
            case 1:
                UIGamePlayBase.instance.uiCommon.StartSpeechBubble(UISpeechbubble.TARGET.BOSS, TextDataManager.instance.GetText("Boss_2_speech_normral"), 0.5f, 1.5f, 0);
                break;
            case 2:
                UIGamePlayBase.instance.uiCommon.StartSpeechBubble(UISpeechbubble.TARGET.BOSS, TextDataManager.instance.GetText("A_TEXT_BOSSB_FINISH_BOSS"), 0.5f, 1.5f, 0);
                break;
        }
    }


	public void SetBossInfoSlot()
	{
		// Fills the slot at the last kill's index with that kill's code, so after three kills slot
		// 2 gets the third code. An empty list gives index -1, which List's indexer rejects with
		// ArgumentOutOfRangeException.
		List<string> whatMonstersOut =GameObjectManager.instance.GetBoss().GetKillMonsters ();
		bonusinfo.SetSlotInfo (whatMonstersOut.Count-1 ,whatMonstersOut [whatMonstersOut.Count - 1]);
	}

	public void ClearBossInfoSlot()
	{
		bonusinfo.ClearSlotInfos ();
	}

	public void SlotEffectActive(string slots)
	{
		// Reads the first five characters, and any character other than '0' turns that slot's
		// effect on. For example, "01001" lights slots 1 and 4. Effects are never turned off here,
		// and strings shorter than five characters throw IndexOutOfRangeException.
		char[] slotData = slots.ToCharArray ();

		for (int i = 0; i < 5; ++i)
		{
			if (slotData [i] != '0')
			{
				bonusinfo.effect_slots[i].SetActive (true);
			}
		}
	}
}
