/*
 * Result screen for a theme run. It reads the finished run's score and gold, works out where the
 * player would now place in the league, and animates a circular rank gauge from rank 50 toward
 * that place. Open calls Init, which fills the fields, resets the widgets and starts
 * AppearProcess; after a 1.5 s wait that hands over to RefreshRankingProcess, and its gold count
 * in turn starts the bonus-gold spin through OnCompleteGold. Ranks map onto the gauge as (50 -
 * rank) / 49, so rank 50 sits at 0 and rank 1 at 1. Skip jumps straight to the final state, and
 * close returns to the lobby.
 */
using UnityEngine;
using System.Collections;

public class UIResultThemaRun : UIResultBase {
    #region UI_VARIABLE
    public UILabel lblTitle;			// 타이틀

    public GameObject objBestScore;		// 최고점수 object
    public UIEffect uiEffectBestScore;	// effect

    public UILabel lblScoreText;		// 점수 텍스트
    public UIResultContinuityLabel lblScore;	// 최종 점수
    public UILabel lblGoldText;			// 골드 텍스트
    public UIResultContinuityLabel lblGold;		// 획득 골드

    public GameObject bonusGoldRateText;	// 보너스 그룹
    public UILabel lblBonusGoldRate;	// 보너스 퍼센트 텍스트

    public Animation progressPanelAnimation;
    public UISprite sprThemaIcon;
    public UILabel lblPridictionRanking;	// 예상 순위 text
    public UILabel lblRanking;			// 예상 순위
    public UILabel lblRankingText;		// 명예의 전당
    public TweenScale tweenScaleRanking;	// 예상 순위 TweenScale
    public UISlider sldProgressIn;		// ProgressBarIn
    public UISprite sprDotBackground;
    public UISprite sprDotOut;
    public UISlider sldProgressOut;		// ProgressBarOut
    public GameObject objBest;			// Best
    public UILabel lblBest;			// Best Text
    public UIEffect uiEffectBest;		// effect
    #endregion

    #region COMMON_VARIABLE
    private float score;					// 점수
    private float gold;						// 골드
    /// <summary>
    /// Added on top of gold only at the end, by the bonus step or by skip; the first gold count
    /// shows base gold alone.
    /// </summary>
    private float bonusGold;				// 보너스 골드
    private float bonusGoldRate;			// 보너스 골드 비율, 골드가 아닌 보너스 수치 3%
    #endregion

    #region RANKING_VARIABLE
    private ThemaRunInfoData themaRunInfoData;	// 테마런 리그 정보
    /// <summary>
    /// Ranks count down toward 1 as the best place. This is the stored league record, drawn on the
    /// inner bar.
    /// </summary>
    private float bestRanking;				// 최고 기록
    /// <summary>
    /// Filled from GetMyResultRanking's int result; it is the target of the outer bar's count-down
    /// from 50.
    /// </summary>
    private float myRanking;				// 나의 랭킹
    /// <summary>
    /// Picks the colour pair in RefreshWidgetColor; falls back to 1 when there is no league info.
    /// </summary>
    private int thema;						// thema 테마 코드
    #endregion

    #region RANKING_PROGRESS_VARIABLE
    /// <summary>
    /// Set once the best-record effect has fired in the current count, so it plays at most once
    /// there; Init clears it.
    /// </summary>
    private bool isUpdatedBestPanel;		// unity-libug: 한번에 2번 set되는 문제 pc
    private float startTime;				// 숫자 스킵 기능용
    private float endTime;					// 숫자 스킵 기능용
    private float totalSec;
    private float timeRate;
    #endregion

    #region UI_BUTTON
    public UICustomButton btnSkip;			// 건너뜀
    public UICustomButton btnClose;		// 다음 진행
    #endregion
    public UILabel lblNextText;

    protected override void OnDestroy () {
        base.OnDestroy ();
        lblTitle = null;
        objBestScore = null;
        uiEffectBestScore = null;
        lblScoreText = null;
        lblScore = null;
        lblGoldText = null;
        lblGold = null;
        bonusGoldRateText = null;
        lblBonusGoldRate = null;
        progressPanelAnimation = null;
        sprThemaIcon = null;
        lblPridictionRanking = null;
        lblRanking = null;
        lblRankingText = null;
        tweenScaleRanking = null;
        sldProgressIn = null;
        sprDotBackground = null;
        sprDotOut = null;
        sldProgressOut = null;
        objBest = null;
        lblBest = null;
        uiEffectBest = null;
        btnSkip = null;
        btnClose = null;
        lblNextText = null;
    }

    void Start () {
        btnSkip.SetDelegateOnClick (OnClickSkip);
        btnClose.SetDelegateOnClick (OnClickClose);
    }
    private void OnClickSkip (GameObject go) {
        SkipAllProcess ();
    }
    private void OnClickClose (GameObject go) {
        Close ();
        SceneManager.instance.LoadLobbyScene (SceneManager.LOADING_TYPE.NORMAL);
    }

    /// <summary>
    /// Init runs on every Open, so each opening resets the labels, bars and buttons before the
    /// animation starts again.
    /// </summary>
    public override void Open () {
        base.Open ();
        Refresh3DCamearasFOV ();
        Init ();
    }
    public void Init () {
        themaRunInfoData = GameData.themaRunInfoData;
        if (themaRunInfoData != null) {
            sprThemaIcon.spriteName = themaRunInfoData.GetThemaIconSpriteName ();
        }

        score = GamePlay.instance.scoreData.GetTotalScore ();
        gold = GamePlay.instance.scoreData.GetBaseGold ();
        bonusGold = GamePlay.instance.scoreData.GetBonusGold ();
        // Turns the bonus fraction into a whole percent, e.g. 0.034 → 3.4 → 3, shown as "+3%".
        bonusGoldRate = Mathf.RoundToInt (GamePlay.instance.CalculateAllGoldBonuses () * 100);

        // Computed before the null check below; GetMyResultRanking itself returns 1 when there is
        // no league info.
        myRanking = GetMyResultRanking ();
        if (themaRunInfoData != null) {
            bestRanking = themaRunInfoData.ranking;
            thema = themaRunInfoData.GetThemaCode ();
        } else {
            // Without league info the best record is treated as rank 50, so the inner bar stays
            // empty and theme 1 colours are used.
            bestRanking = 50;
            thema = 1;
        }

        // The label is only filled for a positive rate; the group is hidden below and shown again
        // only by the bonus step or skip, both gated on the same rate.
        if (bonusGoldRate > 0) {
            lblBonusGoldRate.text = string.Format ("{0} +{1}%", TextDataManager.instance.GetText ("RESULT_CHAMPIONSHIP_BONUS"), bonusGoldRate);
        }

        isUpdatedBestPanel = false;
        // The badge needs league info and a strictly higher score; equalling the stored best does
        // not count.
        if (themaRunInfoData != null && score > themaRunInfoData.bestScore) {
            objBestScore.SetActive (true);
        } else {
            objBestScore.SetActive (false);
        }

        RefreshTextDatas ();
        // Both counters start from zero so StartScoring counts up from there.
        lblScore.Init (0, string.Empty);
        lblGold.Init (0, string.Empty);
        uiEffectBestScore.Init ();
        uiEffectBest.Init ();

        // Both buttons stay hidden at first: skip appears after the opening wait, and close
        // appears once the count ends or is skipped.
        btnSkip.gameObject.SetActive (false);
        btnClose.gameObject.SetActive (false);

        bonusGoldRateText.SetActive (false);
        RefreshWidgetColor ();
        RefreshInnerProgress ();

        // The outer gauge starts at rank 50, which maps to bar value 0 and the first point of the
        // circle.
        lblRanking.text = "50";							// 예상 순위; 처음 값은 50
        sldProgressOut.value = 0;						// Out progress bar 값; 처음값은 0
        sprDotOut.transform.localPosition = GetCirclePosition (0, 210);

        // Started last, because the coroutines read the score, ranks and colours set above.
        StartAppear ();
    }

    private void RefreshTextDatas () {
        lblTitle.text = TextDataManager.instance.GetText ("RESULT_THEMA_TITLE");
        lblScoreText.text = TextDataManager.instance.GetText ("RESULT_STORY_SCORE");
        lblGoldText.text = TextDataManager.instance.GetText ("RESULT_STORY_GOLD");
        lblRankingText.text = TextDataManager.instance.GetText ("RESULT_THEMA_RANKING");
        lblPridictionRanking.text = TextDataManager.instance.GetText ("RESULT_THEMA_PREDICTION_RANKING");
        lblNextText.text = TextDataManager.instance.GetText ("RESULT_STORY_NEXT");
    }
    /// <summary>
    /// For each theme code 1 to 7, the first colour fills the inner bar and the moving dot, and the
    /// second fills the outer bar and the dot background. Any other code leaves the colours as they
    /// are.
    /// </summary>
    private void RefreshWidgetColor () {
        switch (thema) {
            case 1:
            sldProgressIn.foregroundWidget.color =
                    sprDotOut.color = Util.HexToColor ("46d220");
            sldProgressOut.foregroundWidget.color =
                    sprDotBackground.color = Util.HexToColor ("20932a");
                break;
            case 2:
                sldProgressIn.foregroundWidget.color =
                    sprDotOut.color = Util.HexToColor ("9d5bd0");
                sldProgressOut.foregroundWidget.color =
                        sprDotBackground.color = Util.HexToColor ("7843af");
                break;
            case 3:
                sldProgressIn.foregroundWidget.color =
                    sprDotOut.color = Util.HexToColor ("35cfa5");
                sldProgressOut.foregroundWidget.color =
                        sprDotBackground.color = Util.HexToColor ("24a280");
                break;
            case 4:
                sldProgressIn.foregroundWidget.color =
                    sprDotOut.color = Util.HexToColor ("c99c46");
                sldProgressOut.foregroundWidget.color =
                        sprDotBackground.color = Util.HexToColor ("a87e2f");
                break;
            case 5:
                sldProgressIn.foregroundWidget.color =
                    sprDotOut.color = Util.HexToColor ("5d8ff7");
                sldProgressOut.foregroundWidget.color =
                        sprDotBackground.color = Util.HexToColor ("3b67c0");
                break;
            case 6:
                sldProgressIn.foregroundWidget.color =
                    sprDotOut.color = Util.HexToColor ("2bc5eb");
                sldProgressOut.foregroundWidget.color =
                        sprDotBackground.color = Util.HexToColor ("2bc5eb");
                break;
            case 7:
                sldProgressIn.foregroundWidget.color =
                    sprDotOut.color = Util.HexToColor ("f7a358");
                sldProgressOut.foregroundWidget.color =
                        sprDotBackground.color = Util.HexToColor ("f7a358");
                break;
        }
    }
    /// <summary>
    /// The inner bar shows the stored best rank, e.g. bestRanking 10 → 40 / 49 ≈ 0.82, and the best
    /// marker is placed there on the inner radius of 180.
    /// </summary>
    private void RefreshInnerProgress () {
        float _value = ((50 - bestRanking) / 49.0f);
        sldProgressIn.value = _value;
        SetBestPanelPosition (_value, 180);
    }

    /// <summary>
    /// Stopping by name before starting means a second Open restarts the sequence instead of
    /// running two copies.
    /// </summary>
    private void StartAppear () {
        StopCoroutine ("AppearProcess");
        StartCoroutine ("AppearProcess");
    }
    /// <summary>
    /// The best marker is hidden while the panel opens. Skip only appears after the 1.5 s wait, so
    /// it cannot cut into this step.
    /// </summary>
    private IEnumerator AppearProcess () {
        objBest.gameObject.SetActive (false);
        GamePlay.instance.audioManager.PlaySound ("SFX_EFFECT_RESULT_SET");
        progressPanelAnimation.Play ("M_UI_UIPanel_RankProgress03_Open");
        yield return new WaitForSeconds (1.5f);
        objBest.gameObject.SetActive (true);
        btnSkip.gameObject.SetActive (true);
        RefreshOuterProgress ();
    }

    private void RefreshOuterProgress () {
        StopCoroutine ("RefreshRankingProcess");
        StartCoroutine ("RefreshRankingProcess");
    }
    private IEnumerator RefreshRankingProcess () {
        // Better final ranks count for longer: rank 50 → 0.5 s, rank 1 → 3 s, rank 25 → 0.5 + 2.5
        // × 25/49 ≈ 1.78 s.
        totalSec = Mathf.Lerp (0.5f, 3, (50 - myRanking) / 49.0f);
        startTime = Time.time;
        endTime = startTime + totalSec;

        // Both counters share totalSec so they end with the gauge. Gold's completion callback
        // starts the bonus step.
        lblScore.StartScoring (score, totalSec);
        lblGold.StartScoring (gold, totalSec, OnCompleteGold);

        // Starts at 0, which no shown rank equals, so the first frame always pulses the label and
        // plays the sound.
        int _updatedRanking = 0;
        while (Time.time <= endTime) {
            // An eased fraction of the elapsed time over totalSec drives the move from 50 to
            // myRanking.
            timeRate = MathDatas.easeOut (Time.time - startTime, 0, 1, 1, totalSec);
            float _tmpValue = Mathf.Lerp (50, myRanking, timeRate);
            // Ceiling means the shown rank only drops once the value has fully passed a whole
            // number, e.g. 12.3 still shows 13.
            int _tmpRanking = Mathf.CeilToInt (_tmpValue);

            // The pulse and sound fire only when the whole rank changes, not on every frame.
            if (_updatedRanking != _tmpRanking) {
                _updatedRanking = _tmpRanking;

                tweenScaleRanking.ResetToBeginning ();
                tweenScaleRanking.PlayForward ();
                SystemPopupManager.instance.audioManager.PlaySound ("SFX_COMMON_NEGATIVE");
            }
            
            lblRanking.text = _updatedRanking.ToString ();
            // The bar uses the unrounded value, so it moves smoothly while the label steps.
            sldProgressOut.value = (50 - _tmpValue) / 49;
            sprDotOut.transform.localPosition = GetCirclePosition (sldProgressOut.value, 210);

            // Once the shown rank reaches the stored best, the effect fires once at the dot. From
            // then on the best marker rides with the outer dot at radius 210 each frame.
            if (_updatedRanking <= bestRanking) {
                if (!isUpdatedBestPanel) {
                    uiEffectBest.transform.position = sprDotOut.transform.position;
                    uiEffectBest.StartEffect (true);
                }
                isUpdatedBestPanel = true;

                SetBestPanelPosition (sldProgressOut.value, 210);
            }

            yield return null;
        }
        // The loop ends on time, so its last frame can fall short of the target; the final values
        // are written directly here.
        lblRanking.text = myRanking.ToString ();
        sldProgressOut.value = (50 - myRanking) / 49;
        sprDotOut.transform.localPosition = GetCirclePosition (sldProgressOut.value, 210);

        // This covers a count that finished without the loop ever reaching the best rank, so the
        // flag is still false.
        if (!isUpdatedBestPanel && myRanking <= bestRanking) {
            uiEffectBest.transform.position = sprDotOut.transform.position;
            uiEffectBest.StartEffect (true);
            SetBestPanelPosition (sldProgressOut.value, 210);
        }
        tweenScaleRanking.ResetToBeginning ();
        tweenScaleRanking.PlayForward ();

        btnSkip.gameObject.SetActive (false);
        btnClose.gameObject.SetActive (true);

        GamePlay.instance.audioManager.PlaySound ("SFX_EFFECT_RESULT_TEXT");
        progressPanelAnimation.Play ("M_UI_UIPanel_RankProgress03_loop");
    }

    /// <summary>
    /// Scoring, STEP 2: gold completed event
    /// </summary>
    private void OnCompleteGold () {
        // With no bonus, gold stays at the base amount already counted.
        if (bonusGoldRate > 0) {
            StopCoroutine ("BonusGoldRateTextProcess");
            StartCoroutine ("BonusGoldRateTextProcess");
        }
    }
    /// <summary>
    /// The bonus text flips once around the x axis over 0.3 s. The gold label then counts to gold +
    /// bonusGold in another 0.3 s.
    /// </summary>
    private IEnumerator BonusGoldRateTextProcess () {
        float bonusGoldRateTextStartTime = Time.time;
        float bonusGoldRateTextEndTime = bonusGoldRateTextStartTime + 0.3f;
        bonusGoldRateText.SetActive (true);
        while (Time.time <= bonusGoldRateTextEndTime) {
            float _value = MathDatas.easeIn (Time.time - bonusGoldRateTextStartTime, 0, 360, 1, 0.3f);
            bonusGoldRateText.transform.localEulerAngles = new Vector3 (_value, 0, 0);
            yield return null;
        }
        // Reset to zero because the last frame can stop short of a full turn.
        bonusGoldRateText.transform.localEulerAngles = Vector3.zero;

        lblGold.StartScoring ((long) (gold + bonusGold), 0.3f);
    }

    /// <summary>
    /// Places the best marker on the circle and turns it by the same sweep angle; the label gets
    /// the negated angle.
    /// </summary>
    private void SetBestPanelPosition (float value_p, float radius_p) {
        objBest.transform.localPosition = GetCirclePosition (value_p, radius_p);

        Vector3 _eulerAngle = new Vector3 (0, 0, Mathf.Lerp (360, 0, value_p));
        objBest.transform.localEulerAngles = _eulerAngle;
        lblBest.transform.localEulerAngles = -_eulerAngle;
    }
    /// <summary>
    /// Angle trace: value 0 → 450, 0.5 → 270, 1 → 90. So the point goes once round the circle and
    /// ends where it began, then is scaled by the radius.
    /// </summary>
    private Vector3 GetCirclePosition (float value_p, float radius_p) {
        float _degree = Mathf.Lerp (360, 0, value_p) + 90;
        return new Vector3 (MathDatas.Cos (_degree), MathDatas.Sin (_degree)) * radius_p;
    }

    /// <summary>
    /// Stops the count and bonus coroutines and writes every final value at once. Unlike the loop,
    /// it starts the best effect whenever the final rank is at or better than the best, without
    /// checking isUpdatedBestPanel.
    /// </summary>
    private void SkipAllProcess () {
        StopCoroutine ("RefreshRankingProcess");
        StopCoroutine ("BonusGoldRateTextProcess");

        btnSkip.gameObject.SetActive (false);
        btnClose.gameObject.SetActive (true);

        lblRanking.text = myRanking.ToString ();
        sldProgressOut.value = (50 - myRanking) / 49;
        sprDotOut.transform.localPosition = GetCirclePosition (sldProgressOut.value, 210);
        if (myRanking <= bestRanking) {
            uiEffectBest.transform.position = sprDotOut.transform.position;
            uiEffectBest.StartEffect (true);
            SetBestPanelPosition (sldProgressOut.value, 210);
        }
        tweenScaleRanking.ResetToBeginning ();
        tweenScaleRanking.PlayForward ();

        lblScore.Init (score, string.Empty);
        // Gold shows the bonus-included total straight away, the same figure the bonus step would
        // end on.
        lblGold.Init ((long) (gold + bonusGold), string.Empty);

        if (bonusGoldRate > 0) {
            bonusGoldRateText.gameObject.SetActive (true);
            bonusGoldRateText.transform.localEulerAngles = Vector3.zero;
        } else {
            bonusGoldRateText.gameObject.SetActive (false);
        }

        GamePlay.instance.audioManager.PlaySound ("SFX_EFFECT_RESULT_TEXT");
        progressPanelAnimation.Play ("M_UI_UIPanel_RankProgress03_loop");
    }

    /// <summary>
    /// Copies the league list, replacing this user's stored score with the run's total score. It
    /// sorts by score from high to low and returns the user's 1-based place. It returns 1 when
    /// there is no league info or the user's id is not in the list.
    /// </summary>
    private int GetMyResultRanking () {
        var _listTmpThemaRunLeagueData = new System.Collections.Generic.List<ThemaRunLeagueUserData> ();
        for (int i = 0; i < GameData.themaRunLeagueUserDatas.Count; i++) {
            if (GameData.themaRunLeagueUserDatas[i].userID == WebServer.instance.userID) {
                _listTmpThemaRunLeagueData.Add (new ThemaRunLeagueUserData (GameData.themaRunLeagueUserDatas[i].userID,
                                                                            string.Empty,
                                                                            string.Empty,
                                                                            (long) GamePlay.instance.scoreData.GetTotalScore (), null));
            } else {
                _listTmpThemaRunLeagueData.Add (new ThemaRunLeagueUserData (GameData.themaRunLeagueUserDatas[i].userID,
                                                                            string.Empty,
                                                                            string.Empty,
                                                                            GameData.themaRunLeagueUserDatas[i].trTermScore, null));
            }
        }

        // List.Sort is not stable, so users with equal scores may come out in any order, and a tie
        // can move this user's place.
        _listTmpThemaRunLeagueData.Sort (delegate (ThemaRunLeagueUserData x, ThemaRunLeagueUserData y) {
            return y.trTermScore.CompareTo (x.trTermScore);
        });

        if (GameData.themaRunInfoData != null) {
            for (int i = 0; i < _listTmpThemaRunLeagueData.Count; i++) {
                if (_listTmpThemaRunLeagueData[i].userID == WebServer.instance.userID) {
                    return i + 1;
                }
            }
        }
        return 1;
    }
}
