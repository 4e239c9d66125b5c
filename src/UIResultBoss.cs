/*
 * Runs the boss-battle result screen. InitBossFinishAni takes the current boss from
 * GameObjectManager, shows the panel for its type and fills its labels; for some types it also
 * moves the boss model under camera3D for display. BossClearAni, BossFinishAni and BossTimeOverAni
 * fire animator triggers, and two of them start delayed sound coroutines. StartBossCResultProcess
 * animates a circular gauge for the Cloudy boss. InitTimer decides whether a retry is offered, and
 * a retry goes through shoe spending, a server request and a scene load. tmpBoss is set in
 * InitBossFinishAni and then used by InitTimer, SetResultBossDUI, SetTimeOverUI and StartBattle,
 * so InitBossFinishAni must run first.
 */
using UnityEngine;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;

public class UIResultBoss : UIResultBase
{
	public Animator animator;

	public Camera camera3D;

	public UILabel lblBattleResult;

	public TweenFill tweenFillBossHp;
	public UILabel lblBossHp;
	public UILabel lblBossName;

	public GameObject pnlBossItem;
	public UILabel[] lblBossItems;

	// bosscItems
	public GameObject pnlBossCItems;
	public UILabel lblCloudyRate;
	public UILabel lblSunnyRate;
	public UIProgressBar pbRateBg;
	public UIProgressBar pbRateCover;
	public Transform tRateThumb;
	public UILabel lblRateText;
	public UILabel lblRate;
	/// <summary>
	/// One timer instance shared by both sound coroutines and the Cloudy gauge animation.
	/// </summary>
	private GameTimeObject waitTimer = new GameTimeObject();
	private Coroutine coResult;
	/// <summary>
	/// Gauge fractions: curRate is interpolated from startRate to targetRate, and each is read by
	/// DrawRateProgress.
	/// </summary>
	private float startRate = 0f;
	private float curRate = 0f;
	private float targetRate = 0f;
	/// <summary>
	/// Whole percentages that always sum to 100, because cloudyRate is derived as 100 minus
	/// sunnyRate.
	/// </summary>
	private int cloudyRate = 0;
	private int sunnyRate = 0;
	private float curAngle = 0f;
	/// <summary>
	/// Reused for every thumb position written by DrawRateProgress.
	/// </summary>
	private Vector3 circlePos = Vector3.zero;

	//bossEItems
	public GameObject pnlBossEItems;
	public UILabel[] lblBossEItemTexts;
	public UILabel[] lblBossEItems;

	public UIButton btnMain;
	public UIButton btnBattle;
	public GameObject progressBarEffect;

	public UILabel lblTimeoverBossName;
	public UISprite[] sprTimveoverBossItems;
	public UILabel[] lblTimeoverBossItems;
	public UILabel[] lblBossDItems;
	public UIButton btnTimeoverMain;

	/// <summary>
	/// 보스 도전기회 남아서 다시 보스에 도전할 수 있는 경우.
	/// </summary>
	public GameObject objPortalOpenTime;
	public UILabel lblPortalOpenTimeTitle;
	public UITimer timerPortalOpenTime;
	public UIStartShoe uiStartShoe;

	private BossCommon tmpBoss;


	/// <summary>
	/// Clears references after base cleanup; array elements are nulled one by one while the array
	/// fields themselves stay set.
	/// </summary>
	protected override void OnDestroy()
	{
		base.OnDestroy();

		animator = null;
		camera3D = null;
		lblBattleResult = null;
		tweenFillBossHp = null;
		lblBossHp = null;
		lblBossName = null;
		pnlBossItem = null;
		if (lblBossItems != null)
		{
			for (int i = 0; i < lblBossItems.Length; i++)
			{
				lblBossItems[i] = null;
			}
		}
		pnlBossCItems = null;
		lblCloudyRate = null;
		lblSunnyRate = null;
		pbRateBg = null;
		pbRateCover = null;
		tRateThumb = null;
		lblRateText = null;
		lblRate = null;

		pnlBossEItems = null;
		if (lblBossEItems != null)
		{
			for (int i = 0; i < lblBossEItems.Length; i++)
			{
				lblBossEItems[i] = null;
			}
		}
		if (lblBossEItemTexts != null)
		{
			for (int i = 0; i < lblBossEItemTexts.Length; i++)
			{
				lblBossEItemTexts[i] = null;
			}
		}
		btnMain = null;
		btnBattle = null;
		progressBarEffect = null;

		lblTimeoverBossName = null;
		if (sprTimveoverBossItems != null)
		{
			for (int i = 0; i < sprTimveoverBossItems.Length; i++)
			{
				sprTimveoverBossItems[i] = null;
			}
		}
		if (lblTimeoverBossItems != null)
		{
			for (int i = 0; i < lblTimeoverBossItems.Length; i++)
			{
				lblTimeoverBossItems[i] = null;
			}
		}
		if (lblBossDItems != null)
		{
			for (int i = 0; i < lblBossDItems.Length; i++)
			{
				lblBossDItems[i] = null;
			}
		}
		btnTimeoverMain = null;

		objPortalOpenTime = null;
		lblPortalOpenTimeTitle = null;
		timerPortalOpenTime = null;
		uiStartShoe = null;
	}

	private void Start()
	{
		objPortalOpenTime.gameObject.SetActive(false);
	}

	/// <summary>
	/// Stopping the coroutine by name before starting it means a repeated call restarts the delayed
	/// clear sound rather than queueing a second one.
	/// </summary>
	public void BossClearAni()
	{
		animator.enabled = true;
		animator.SetTrigger("BossUI_BC");
		StopCoroutine("ClearSoundStarter");
		StartCoroutine("ClearSoundStarter");
	}

	private IEnumerator ClearSoundStarter()
	{
		yield return waitTimer.StartTimeCoroutine(0.5f, 1f, 0f);

		GamePlay.instance.audioManager.PlaySound("SFX_EFFECT_BOSS_CLEAR");
	}

	/// <summary>
	/// Qube and StarFish share the Nemo trigger; Ghost and any other type set no trigger, but the
	/// animator is still enabled and the finish sound still plays.
	/// </summary>
	public void BossFinishAni(BossCommon.BossType bossType)
	{
		animator.enabled = true;
		switch (bossType)
		{
			case BossCommon.BossType.Kuppo:
				animator.SetTrigger("BossUI_BF");
				break;
			case BossCommon.BossType.Cloudy:
				animator.SetTrigger("BossUI_BF_Cloudy");
				break;
			case BossCommon.BossType.BlueDragon:
				animator.SetTrigger("BossUI_BF_Dragon");
				break;
			case BossCommon.BossType.Qube:
			case BossCommon.BossType.StarFish:
				animator.SetTrigger("BossUI_TO_Nemo");
				break;
		}
		StopCoroutine("FinishSoundStarter");
		StartCoroutine("FinishSoundStarter");
	}

	private IEnumerator FinishSoundStarter()
	{
		yield return waitTimer.StartTimeCoroutine(0.5f, 1f, 0f);

		GamePlay.instance.audioManager.PlaySound("SFX_EFFECT_BOSS_BATTLE_FINISH");
	}

	/// <summary>
	/// Unlike the clear and finish animations, this one starts no sound coroutine.
	/// </summary>
	public void BossTimeOverAni()
	{
		animator.enabled = true;
		animator.SetTrigger("BossUI_TO");
	}

	public void InitBossFinishAni()
	{
		UIEventListener.Get(btnMain.gameObject).onClick += OnClickMain;
		UIEventListener.Get(btnBattle.gameObject).onClick += OnClickStartBoss;
		UIEventListener.Get(btnTimeoverMain.gameObject).onClick += OnClickMain;
		if (InputManager.instance != null)
		{
			InputManager.instance.SetOnEscapeMethod(OnClickMain);
		}

		tmpBoss = GameObjectManager.instance.GetBoss();

		if (tmpBoss != null)
		{
			// At most one of the three panels is active; other boss types get none of them.
			pnlBossItem.SetActive(tmpBoss.GetBossType() == BossCommon.BossType.Kuppo);
			pnlBossCItems.SetActive(tmpBoss.GetBossType() == BossCommon.BossType.Cloudy);
			pnlBossEItems.SetActive(tmpBoss.GetBossType() == BossCommon.BossType.BlueDragon);

			switch (tmpBoss.GetBossType())
			{
				case BossCommon.BossType.Kuppo:
					for (int i = 0; i < lblBossItems.Length; i++)
					{
						// One label per item index, e.g. a count of 3 shows "X3".
						lblBossItems[i].text = string.Format("X{0}", tmpBoss.GetBossItemCount(i));
					}
					lblBossName.text = "Lv." + GamePlayData.readyStoryBossLevel.ToString() + " " + TextDataManager.instance.GetText(string.Format("TEXT_STORY_BOSS_INGAME_NAME_A_{0}", GamePlayData.readyStoryBossLevel));
					lblBossHp.text = string.Format("{0}/{1}", tmpBoss.GetHealth(), tmpBoss.GetMaxHealth());
					// Stops the boss's coroutines, then reparents it under camera3D at a fixed
					// local position and scale 17 and moves its whole hierarchy to the UI layer.
					tmpBoss.StopAllCoroutines();
					tmpBoss.transform.parent = camera3D.transform;
					tmpBoss.transform.localPosition = new Vector3(265, -70, 600);
					tmpBoss.transform.localScale = GamePlay.vec3One * 17;
					NGUITools.SetChildLayer(tmpBoss.transform, LayerMask.NameToLayer("UI"));
					if (tweenFillBossHp != null)
					{
						// Remaining-health fraction; it is the fill tween's target and is later
						// read by ShowProgressBarEffect to place the effect.
						tweenFillBossHp.to = tmpBoss.GetHealth() / tmpBoss.GetMaxHealth();
					}
					for (int i = 0; i < tmpBoss.effectObjs.Length; i++)
					{
						// SetChildLayer above moved everything to UI, so active effect objects are
						// put back on the Default layer here.
						if (tmpBoss.effectObjs[i].activeSelf)
						{
							NGUITools.SetChildLayer(tmpBoss.effectObjs[i].transform, LayerMask.NameToLayer("Default"));
						}
					}
					break;
				case BossCommon.BossType.Ghost:
					break;
				case BossCommon.BossType.Cloudy:
					lblRateText.text = TextDataManager.instance.GetText("TEXT_STORY_BOSS_C_TITLE_VALUE");
					curRate = startRate = 0;
					// Share of boss HP removed, e.g. an HP percent of 0.3 gives 0.7.
					targetRate = 1.0f - ((GameObjectManager.instance.GetBoss() as BossC).GetBossHpPercent());
					// Near the top the value is truncated rather than rounded, so 0.995 shows 99
					// and 100 appears only at a full 1.0. Below that it rounds, e.g. 0.456 gives
					// 46 sunny and 54 cloudy.
					if (targetRate >= 0.99f)
					{
						sunnyRate = (int)(targetRate * 100);
					}
					else
					{
						sunnyRate = Mathf.RoundToInt(targetRate * 100);
					}
					cloudyRate = 100 - sunnyRate;
					lblCloudyRate.text = cloudyRate.ToString() + "%";
					lblSunnyRate.text = sunnyRate.ToString() + "%";
					break;
				case BossCommon.BossType.Qube:
				case BossCommon.BossType.StarFish:
					// Only shifts the pnlBossD panel; no labels are filled here.
					BossDResultItemSort();
					break;
				case BossCommon.BossType.BlueDragon:
					lblBossEItemTexts[0].text = TextDataManager.instance.GetText("TEXT_STORY_BOSS_RESULT_DAMAGE");
					lblBossEItemTexts[1].text = TextDataManager.instance.GetText("TEXT_STORY_BOSS_RESULT_DAMAGE");
					// This type shows the counts of item indices 0 and 2.
					lblBossEItems[0].text = "X" + tmpBoss.GetBossItemCount(0);
					lblBossEItems[1].text = "X" + tmpBoss.GetBossItemCount(2);
					lblBossName.text = "Lv." + GamePlayData.readyStoryBossLevel.ToString() + " " + TextDataManager.instance.GetText(string.Format("TEXT_STORY_BOSS_INGAME_NAME_E_{0}", GamePlayData.readyStoryBossLevel));

					tmpBoss.transform.parent = camera3D.transform;
					tmpBoss.transform.localPosition = new Vector3(265, -70, 600);
					tmpBoss.transform.localScale = GamePlay.vec3One * 17;
					NGUITools.SetChildLayer(tmpBoss.transform, LayerMask.NameToLayer("UI"));
					lblBossHp.text = string.Format("{0}/{1}", tmpBoss.GetHealth(), tmpBoss.GetMaxHealth());
					if (tweenFillBossHp != null)
					{
						tweenFillBossHp.to = tmpBoss.GetHealth() / tmpBoss.GetMaxHealth();
					}
					break;
			}
		}

		// The retry button stays hidden until InitTimer decides whether a retry is possible.
		btnBattle.gameObject.SetActive(false);
		// Added as a persistent delegate, so ShowProgressBarEffect runs whenever the HP fill tween
		// finishes.
		EventDelegate.Add(tweenFillBossHp.onFinished, ShowProgressBarEffect, false);

		Refresh3DCamearasFOV();
	}

	public void InitTimer()
	{
		if (GameData.lastPlayedStoryBossData == null)
		{
			// 데이터가 null인 경우. 도전 못함.
			btnBattle.gameObject.SetActive(false);
			objPortalOpenTime.gameObject.SetActive(false);
			// Reset with zero time and no completion callback.
			timerPortalOpenTime.Init(0, null);
		}
		else
		{
			lblPortalOpenTimeTitle.text = TextDataManager.instance.GetText("TEXT_STORY_BOSS_RESULT_PORTAL_TITLE");
			// Runs whenever retry data exists, whether or not time remains.
			CheckTutorial();

			// Whole seconds since startup are subtracted from leftSec. For example, leftSec 300 at
			// Time.time 120.7 gives 180, which is above 0, so a retry is offered.
			if (GameData.lastPlayedStoryBossData.leftSec - (int)Time.time > 0)
			{
				// 시간이 남은 경우. 추가 도전 가능.
				btnBattle.gameObject.SetActive(true);
				objPortalOpenTime.gameObject.SetActive(true);
				timerPortalOpenTime.Init(GameData.lastPlayedStoryBossData.leftSec, OnCompleteTimer);

				// Shoe data is refreshed only for these three boss types.
				switch (tmpBoss.GetBossType())
				{
					case BossCommon.BossType.Kuppo:
					case BossCommon.BossType.Cloudy:
					case BossCommon.BossType.BlueDragon:
						uiStartShoe.RefreshData("STORY");
						break;
					default:
						break;
				}
			}
			else
			{
				// 시간이 다 된 경우. 추가 도전 불가능한 시간.
				btnBattle.gameObject.SetActive(false);
				objPortalOpenTime.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// When the portal timer expires, the retry button is hidden while the countdown panel stays as
	/// it is.
	/// </summary>
	private void OnCompleteTimer()
	{
		btnBattle.gameObject.SetActive(false);
	}

	/// <summary>
	/// Any running gauge coroutine is stopped first so two of them never write curRate at the same
	/// time.
	/// </summary>
	public void StartBossCResultProcess()
	{
		if (coResult != null)
		{
			this.StopCoroutine(coResult);
			coResult = null;
		}
		coResult = this.StartCoroutine(BossCResultProcess());
	}

	private IEnumerator BossCResultProcess()
	{
		DrawRateProgress();

		GamePlay.instance.audioManager.PlaySound("SFX_EFFECT_STAGE_RESULT_GAUGE");

		waitTimer.StartTime(1f, 1f, 0f);
		while (!waitTimer.IsEndTime())
		{
			// Linear interpolation by the timer's rate, redrawn every frame.
			curRate = startRate + (targetRate - startRate) * waitTimer.GetTimeRate();
			DrawRateProgress();
			yield return null;
		}
		// Snaps to the exact target after the loop, so the final drawing does not depend on the
		// last frame's rate.
		curRate = targetRate;
		DrawRateProgress();
	}

	private void DrawRateProgress()
	{
		pbRateBg.value = curRate;
		pbRateCover.value = curRate;
		// The angle starts at -π/2 and covers a full turn as curRate goes from 0 to 1. With y
		// negated, the thumb moves clockwise on a radius-180 circle: 0 is at the top (0, 180) and
		// 0.25 is at the right (180, 0).
		curAngle = -Mathf.PI / 2f + (curRate * Mathf.PI * 2);
		circlePos.x = 180 * Mathf.Cos(curAngle);
		circlePos.y = -180 * Mathf.Sin(curAngle);
		tRateThumb.localPosition = circlePos;
		// The label always shows the final sunnyRate; only the bars and thumb animate.
		lblRate.text = string.Format("{0}%", sunnyRate);
	}

	private void BossDResultItemSort()
	{
		// Moves the panel found under "TimeOver/pnlBossD" 140 units to the left.
		transform.Find("TimeOver").Find("pnlBossD").transform.localPosition = Vector3.left * 140;
	}

	void CheckTutorial()
	{
		// Only a Kuppo boss with TUTO_BOSSFAIL still incomplete triggers the server call, with
		// GuildTutorialClear as its callback.
		if (tmpBoss != null && tmpBoss.GetBossType() == BossCommon.BossType.Kuppo && !(GameData.IsCompletedTutorial("TUTO_BOSSFAIL")))
		{
			// 끝까지 완료하지 않으면 보스 입장 못하므로 여기서 튜토리얼 아이템 소비함.
			WebServer.instance.SendTutorialClear("TUTO_BOSSFAIL", GuildTutorialClear);
		}
	}

	void GuildTutorialClear()
	{
		// Starts the tutorial dialogue and refreshes the shoe display right away, without waiting
		// for the dialogue to end.
		DialogueManager.instance.SetDialogue("TUTO_BOSSFAIL", DialogueManager.DialogueType.TUTORIAL, "C001", OnCompleteDialogue, false);
		uiStartShoe.RefreshData("STORY");
	}

	void OnCompleteDialogue()
	{
		// The currency window opens only when GameData flags a currency change.
		if (GameData.isChangedCurrency)
		{
			UIGlobalCurrency.instance.OpenWithCenterNotice();
		}
	}

	public void SetResultBossDUI()
	{
		// Shows total run gold and then boss item counts 0 and 1, each prefixed "X ".
		lblBossDItems[0].text = "X " + GamePlay.instance.scoreData.GetTotalGold().ToString();
		lblBossDItems[1].text = "X " + tmpBoss.GetBossItemCount(0).ToString();
		lblBossDItems[2].text = "X " + tmpBoss.GetBossItemCount(1).ToString();
		lblBattleResult.text = TextDataManager.instance.GetText("RESULT_CHAMPIONSHIP_TITLE");
	}

	public void SetTimeOverUI()
	{
		// The boss name is a literal rather than a text-table lookup.
		lblTimeoverBossName.text = "Ghost King";
		lblBattleResult.text = TextDataManager.instance.GetText("RESULT_CHAMPIONSHIP_TITLE");
		lblBossHp.gameObject.SetActive(false);

		sprTimveoverBossItems[0].spriteName = "co_1_0";
		sprTimveoverBossItems[1].spriteName = "co_4_0";
		sprTimveoverBossItems[2].spriteName = "CO_5";
		sprTimveoverBossItems[3].spriteName = "BonusStage_GoldenTicketResult";
		sprTimveoverBossItems[3].MakePixelPerfect();

		// Each count is shown multiplied by its weight (1, 10, 100 or 3000), and the total below
		// adds the same weighted values. For example, counts 5, 2, 1 and 0 show X5, X20, X100 and
		// X0, with a total of 125 shown without the "X".
		lblTimeoverBossItems[0].text = string.Format("X{0}", tmpBoss.GetBossItemCount(0));
		lblTimeoverBossItems[1].text = string.Format("X{0}", tmpBoss.GetBossItemCount(1) * 10);
		lblTimeoverBossItems[2].text = string.Format("X{0}", tmpBoss.GetBossItemCount(2) * 100);
		lblTimeoverBossItems[3].text = string.Format("X{0}", tmpBoss.GetBossItemCount(3) * 3000);

		int total = ((tmpBoss.GetBossItemCount(0)) +
							(tmpBoss.GetBossItemCount(1) * 10) +
							(tmpBoss.GetBossItemCount(2) * 100) +
							(tmpBoss.GetBossItemCount(3) * 3000));

		lblTimeoverBossItems[4].text = total.ToString();
	}

	public void ShowProgressBarEffect()
	{
		// The guard means only the first tween finish activates and places the effect. The x
		// offset is the fill fraction times 320, so 0.5 gives 160.
		if (!progressBarEffect.activeSelf)
		{
			progressBarEffect.SetActive(true);
			progressBarEffect.transform.localPosition = Vector3.right * (tweenFillBossHp.to * 320);
		}
	}

	public void StartHPChange()
	{
		GamePlay.instance.audioManager.PlaySound("SFX_EFFECT_BOSS_HPGAUGE");
	}

	private void OnClickMain(GameObject go)
	{
		// The confirm sound plays only when a boss was found.
		if (tmpBoss != null)
		{
			SystemPopupManager.instance.audioManager.PlaySound("SFX_COMMON_POSITIVE");
		}

		// A test play clears both test flags and reloads the boss gameplay scene; otherwise the
		// lobby loads.
		if (GameData.instance.IsTestPlay())
		{
			GamePlay.instance.SetTestMode(false);
			GameData.instance.SetTestPlay(false);
			SceneManager.instance.LoadGamePlayScene(SceneManager.LOADING_TYPE.BOSS, false);
		}
		else
		{
			SceneManager.instance.LoadLobbyScene(SceneManager.LOADING_TYPE.NORMAL);
		}
	}

	private void OnClickStartBoss(GameObject go)
	{
		GamePlay.instance.audioManager.PlaySound("SFX_UI_START");

		// Without enough shoes only the start sound plays. Otherwise the button is disabled until
		// the shoe effect calls StartBattle, or until an error re-enables it.
		if (uiStartShoe.IsEnoughShoe() == true)
		{
			btnBattle.isEnabled = false;
			uiStartShoe.StartShoeEffect(StartBattle);
		}
	}

	private void StartBattle()
	{
		PlaySetting playSetting = new PlaySetting();
		playSetting.character = GamePlayData.readyCharCode;
		playSetting.ride = GamePlayData.readyRideCode;
		playSetting.pet = GamePlayData.readyPetCode;
		playSetting.capsule = GamePlayData.readyCapsuleCode;

		if (tmpBoss != null)
		{
			// Story boss data is indexed by the boss type's enum value minus one.
			StoryBossData storyBossData = GameData.GetStoryBossData((int)tmpBoss.GetBossType() - 1);

			if (storyBossData != null)
			{
				// Refreshes the stored level and HP values from the server-side data before the
				// request is sent.
				GamePlayData.readyStoryBossLevel = (ObscuredInt)storyBossData.level;
				GamePlayData.readyStoryBossHp = (ObscuredLong)storyBossData.bossHP;
				GamePlayData.readyStoryBossDamagedHp = (ObscuredLong)storyBossData.damagedHP;
			}
		}

		// On success the boss scene loads; on failure OnErrorPlayStory runs.
		WebServer.instance.SendPlayStory(GamePlayData.readyStageId, playSetting.GetPlaySetting(), GameData.lastPlayedStoryData.useShoe, OnSendPlayStory, OnErrorPlayStory);
	}

	void OnErrorPlayStory(P_Popup popup_p)
	{
		// Closing the error popup runs RefreshShoe, which re-enables the retry button.
		UISystemPopup.instance.Open(popup_p.text, RefreshShoe);
	}

	void RefreshShoe()
	{
		btnBattle.isEnabled = true;
		uiStartShoe.RefreshData("STORY");
	}

	private void OnSendPlayStory()
	{
		SceneManager.instance.LoadGamePlayScene(SceneManager.LOADING_TYPE.BOSS, true);
	}
}
