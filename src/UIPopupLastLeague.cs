/*
 * Runs the championship result popup shown after a league period ends, as a timed sequence of
 * animator clips, panel slides and effects. Open resets everything and picks one of two paths. A
 * first placement shows the placed league and then the new league's reward table. A promotion,
 * demotion or keep shows the last league's score, slides in last-league and friend rankings,
 * grants rewards through the currency popup, and then animates the league change. Each step
 * schedules the next by name with Invoke or through a slide-completion callback. The Skip button
 * cancels pending steps and jumps to the end.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIPopupLastLeague : UIPopupBase
{
    /// <summary>
    /// Lazily created singleton; OnDestroy clears it so the next access to instance loads the
    /// prefab again.
    /// </summary>
    private static UIPopupLastLeague _instance;

    public Camera leagueCamera;
    public Camera lastRankingCamera;

    public UIMovingPanel uiLeague;
    public UIMovingPanel uiLastRanking;

    public GameShaderEffect cameraBlurEffect;

    public Animator placementAnimator;
    public Animator leagueRewardsAnimator;
    public Animator leagueIconAnimator;
    public Animator lastLeagueAnimator;
    public Animator currentLeagueAnimator;

    public UILabel lblTitle;
    public UILabel lblClose;
    public UILabel lblNext;

    public UICustomButton btnNext;
    public UICustomButton btnSkip;

    /// <summary>
    /// Per-league effects, indexed by league minus one, so league 1 uses entry 0.
    /// </summary>
    public UIEffect[] leagueEffs;
    /// <summary>
    /// Change effects indexed by result: 0 for promotion or first placement, 1 for demotion, 2 for
    /// keep.
    /// </summary>
    public UIEffect[] changeLeagueEffs;

    public GameObject effectRoot;

    public GameObject placementEffRoot;
    public GameObject placementLeagueEffRoot;
    public GameObject changeLeagueEffRoot;
    public GameObject currentLeagueEffRoot;

    public UISprite sprPlacementLeagueIcon;                   
    public UISprite sprPlacementLeagueIconFx;                 
    public UILabel lblPlacementLeague;                        

    public UISprite sprLastLeagueIconLeft;                    
    public UISprite sprLastLeagueIconRight;                   
    public UISprite sprCurrentLeagueIcon;                     
    public UISprite sprCurrentLeagueIconFx;                   
    public UILabel lblLastLeague;                             
    public UILabel lblBestScoreText;
    public UILabel lblBestScore;
    public UILabel lblState;
    public GameObject promotion;
    public GameObject Degradation;
    public GameObject keep;
    public UILabel lblCurrentLeague;
    public UILabel lblLeftTimeText;
    public UITimer uiTimer;

    public UILabel lblLeague;

    public UILabel lblFriendRankingText;
    public UILastLeagueRanking uiRankingLastLeague;
    public UILastLeagueRanking uiRankingFriend;

    public GameObject objKakao;
    public UILabel lblKakaoDesc;

    public UILabel lblLeagueRewardText;
    public GameObject leagueRubyObj;
    public GameObject leagueExpObj;
    public UILabel lblLeagueRuby;
    public UILabel lblLeagueExp;

    public UILabel lblFriendRewardText;
    public GameObject friendGoldObj;
    public UILabel lblFriendGold;

    public UILabel lblRewardTitle;
    public UILabel lblRankingText;
    public UILabel lblRubyText;
    public UILabel lblExpText;
    public UILabel[] lblRankings;
    public UILabel[] lblRubies;
    public UILabel[] lblExps;

    /// <summary>
    /// Result code passed to UpdateLeague and read later by RefreshLeague to choose the promotion,
    /// demotion or keep visuals.
    /// </summary>
    private int state;
    /// <summary>
    /// Set only by PlaceLeague; ShowCloseButton checks it to decide whether the package offer can
    /// open.
    /// </summary>
    private bool isPlacedLeague;
    private int placeLeague;
    private int lastLeague;
    private int lastLeagueRanking;
    private int lastLeagueScore;
    private int currentLeague;
    private int currentLeagueLeftTime;

    private List<GameUserData> lastLeagueUserDatas;
    private List<GameUserData> lastLeagueFriendDatas;

    /// <summary>
    /// canNext and canClose gate CloseByEscape. They are set when the Next or Close button appears
    /// and reset by Init.
    /// </summary>
    private bool canNext = false;
    private bool canClose = false;

    /// <summary>
    /// Loads the prefab from the "UIPopup/UIPopupLastLeague" resource path on first access and
    /// reuses it until the object is destroyed.
    /// </summary>
    public static UIPopupLastLeague instance
    {
        get
        {
            if (_instance == null)
                _instance = ResourceManager.instance.LoadResource<UIPopupLastLeague>("UIPopup/UIPopupLastLeague");

            return _instance;
        }
    }

    /// <summary>
    /// Clears the static instance and drops every serialized reference, including each element of
    /// the effect and label arrays, after the base teardown.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();

        _instance = null;

        leagueCamera = null;
        lastRankingCamera = null;
        uiLeague = null;
        uiLastRanking = null;
        cameraBlurEffect = null;
        placementAnimator = null;
        leagueRewardsAnimator = null;
        leagueIconAnimator = null;
        lastLeagueAnimator = null;
        currentLeagueAnimator = null;
        lblTitle = null;
        lblClose = null;
        lblNext = null;
        btnNext = null;
        btnSkip = null;
        if (leagueEffs != null)
        {
            for (int i = 0; i < leagueEffs.Length; i++)
                leagueEffs[i] = null;
        }

        if (changeLeagueEffs != null)
        {
            for (int i = 0; i < changeLeagueEffs.Length; i++)
                changeLeagueEffs[i] = null;
        }

        effectRoot = null;
        placementEffRoot = null;
        placementLeagueEffRoot = null;
        changeLeagueEffRoot = null;
        currentLeagueEffRoot = null;
        sprPlacementLeagueIcon = null;
        sprPlacementLeagueIconFx = null;
        lblPlacementLeague = null;
        sprLastLeagueIconLeft = null;
        sprLastLeagueIconRight = null;
        sprCurrentLeagueIcon = null;
        sprCurrentLeagueIconFx = null;
        lblLastLeague = null;
        lblBestScoreText = null;
        lblBestScore = null;
        lblState = null;
        promotion = null;
        Degradation = null;
        keep = null;
        lblCurrentLeague = null;
        lblLeftTimeText = null;
        uiTimer = null;
        lblLeague = null;
        lblFriendRankingText = null;
        uiRankingLastLeague = null;
        uiRankingFriend = null;
        objKakao = null;
        lblKakaoDesc = null;
        lblLeagueRewardText = null;
        leagueRubyObj = null;
        leagueExpObj = null;
        lblLeagueRuby = null;
        lblLeagueExp = null;
        lblFriendRewardText = null;
        friendGoldObj = null;
        lblFriendGold = null;
        lblRewardTitle = null;
        lblRankingText = null;
        lblRubyText = null;
        lblExpText = null;
        if (lblRankings != null)
        {
            for (int i = 0; i < lblRankings.Length; i++)
                lblRankings[i] = null;
        }

        if (lblRubies != null)
        {
            for (int i = 0; i < lblRubies.Length; i++)
                lblRubies[i] = null;
        }

        if (lblExps != null)
        {
            for (int i = 0; i < lblExps.Length; i++)
                lblExps[i] = null;
        }
    }

    /// <summary>
    /// Wires the buttons once at startup; Close is handled by the base class's btnClose.
    /// </summary>
    protected override void Start()
    {
        base.Start();

        btnNext.SetDelegateOnClick(OnClickNext);
        btnSkip.SetDelegateOnClick(OnClickSkip);
    }
    
    private void OnClickNext(GameObject go)
    {
        HideLastLeagueRanking();
    }

    private void OnClickSkip(GameObject go)
    {
        SkipAllProcess();
    }

    /// <summary>
    /// Lets the lobby play its league-change animation only when the lobby exists and is on its
    /// main menu state, then restores the lobby-main resolution mode that Open replaced with the
    /// popup mode.
    /// </summary>
    protected override void Close()
    {
        base.Close();

        if (Lobby.instance != null && Lobby.instance.GetMenuState() == Lobby.MenuState.Lobby)
            Lobby.instance.uiLobby.StartChangeLeagueAnimation();

        EssentialObjectManager.instance.SetHighPerformanceResolutionMode_LobbyMain();
    }

    /// <summary>
    /// Entry point: the ranking lists are stored for later display, and type_p selects the path;
    /// any other string leaves the popup reset with every part hidden.
    /// </summary>
    public void Open(List<GameUserData> userDatas_p, List<GameUserData> friendDatas_p, string type_p)
    {
        Open();

        // Places both popup cameras just above the popup's own depth, with the ranking camera 0.1
        // higher so the ranking panel draws over the league panel.
        leagueCamera.depth = GetCameraDepth() + 0.1f;
        lastRankingCamera.depth = GetCameraDepth() + 0.2f;
        EssentialObjectManager.instance.SetHighPerformanceResolutionMode_LobbyPopup();

        lastLeagueUserDatas = userDatas_p;
        lastLeagueFriendDatas = friendDatas_p;

        Init();
        RefreshTextDatas();

        // Reads the league values from GameData and passes them on; UpdateLeague copies them into
        // the fields of the same names.
        int lastLeague = GameData.championshipLastLeague;
        int currentLeague = GameData.championshipLeague;
        int lastScore = (int)GameData.championshipLastLeagueScore;
        int currentLeagueLeftTime = GameData.championshipResetLeftsec;

        switch (type_p)
        {
            case "PROMOTION":
                // Promotion from league 0 is treated as the first placement and takes the short
                // PlaceLeague path.
                if (lastLeague == 0)
                {
                    // 최초 승급
                    PlaceLeague(currentLeague);
                }
                else
                {
                    // 승급
                    UpdateLeague(0, lastLeague, currentLeague, lastScore, currentLeagueLeftTime);
                }
                break;

            case "DEMOTION":
                // 강등
                UpdateLeague(1, lastLeague, currentLeague, lastScore, currentLeagueLeftTime);

                break;

            case "KEEPING":
                // 유지
                UpdateLeague(2, lastLeague, currentLeague, lastScore, currentLeagueLeftTime);

                break;
        }

        // On the first open, when the stored flag is still 0, reports the "placementtest" action
        // to the TnkAd plugin and ignores any exception from it. The flag is then set to 1, so
        // later opens skip the report.
        int test = PlayerPrefs.GetInt("placementtest", 0);
        if(test == 0)
        {
            try
            {
                TnkAd.Plugin.Instance.actionCompleted("placementtest");
            }
            catch
            {
            }
            PlayerPrefs.SetInt("placementtest", 1);
        }
    }

    /// <summary>
    /// Returns every part to its starting state so the sequence can replay. Animators are hidden,
    /// slides are stopped, the league panel is centred and the ranking panel is parked 1500 units
    /// to the right, and buttons are hidden. CancelInvoke drops any step still scheduled from an
    /// earlier run.
    /// </summary>
    private void Init()
    {
        InitEffects();

        placementAnimator.gameObject.SetActive(false);
        leagueRewardsAnimator.gameObject.SetActive(false);
        leagueIconAnimator.gameObject.SetActive(false);
        lastLeagueAnimator.gameObject.SetActive(false);
        currentLeagueAnimator.gameObject.SetActive(false);

        uiLeague.StopImmediate();
        uiLastRanking.StopImmediate();

        uiLeague.transform.localPosition = Vector3.zero;
        SetBlur(false);
        uiLastRanking.transform.localPosition = new Vector3(1500.0f, 0.0f);

        btnClose.gameObject.SetActive(false);
        btnNext.gameObject.SetActive(false);
        btnSkip.gameObject.SetActive(false);

        CancelInvoke();

        canNext = false;
        canClose = false;
    }

    private void RefreshTextDatas()
    {
        lblTitle.text = TextDataManager.instance.GetText("POPUP_LAST_LEAGUE_TITLE");
        lblClose.text = TextDataManager.instance.GetText("TEXT_COMMON_CLOSE");
        lblNext.text = TextDataManager.instance.GetText("TEXT_COMMON_NEXT");
        lblBestScoreText.text = TextDataManager.instance.GetText("POPUP_LAST_LEAGUE_BEST_SCORE");
        lblLeftTimeText.text = TextDataManager.instance.GetText("TEXT_COMMON_LEFT_SEC");
        lblRankingText.text = TextDataManager.instance.GetText("POPUP_LAST_LEAGUE_RANKING");
        lblRubyText.text = TextDataManager.instance.GetText("POPUP_LAST_LEAGUE_RUBY");
        lblExpText.text = TextDataManager.instance.GetText("POPUP_LAST_LEAGUE_EXP");
        lblLeagueRewardText.text = TextDataManager.instance.GetText("UI_CHAMPIONSHIP_LEAGUE_REWARD");
        lblFriendRewardText.text = TextDataManager.instance.GetText("UI_CHAMPIONSHIP_FRIEND_REWARD");
        lblKakaoDesc.text = TextDataManager.instance.GetText("POPUP_LAST_LEAGUE_KAKAO");
    }

    /// <summary>
    /// Resets every league and change effect; both arrays must be fully populated, since a null
    /// entry would throw here.
    /// </summary>
    private void InitEffects()
    {
        for (int i = 0; i < leagueEffs.Length; i++)
            leagueEffs[i].Init();

        for (int i = 0; i < changeLeagueEffs.Length; i++)
            changeLeagueEffs[i].Init();
    }

    /// <summary>
    /// Coroutine that waits delay_p, then attaches the change effect to parent_p with its transform
    /// reset. An index past the array end skips the effect, but the sound still plays when a name
    /// is given.
    /// </summary>
    private System.Collections.IEnumerator ShowChangeLeagueEffect(int index_p, GameObject parent_p, float delay_p, string soundName_p)
    {
        yield return new WaitForSeconds(delay_p);

        if (changeLeagueEffs.Length > index_p)
        {
            changeLeagueEffs[index_p].StartEffect(true);
            changeLeagueEffs[index_p].transform.parent = parent_p.transform;
            changeLeagueEffs[index_p].transform.localPosition = Vector3.zero;
            changeLeagueEffs[index_p].transform.localScale = Vector3.one;
            changeLeagueEffs[index_p].transform.localEulerAngles = Vector3.zero;
        }

        if (!string.IsNullOrEmpty(soundName_p))
            Lobby.instance.audioManager.PlaySound(soundName_p);
    }

    /// <summary>
    /// Starts a league effect and reparents it under parent_p with local position, rotation and
    /// scale reset. An index past the array end shows nothing.
    /// </summary>
    private void ShowLeagueEffect(int index_p, GameObject parent_p)
    {
        if (leagueEffs.Length > index_p)
        {
            leagueEffs[index_p].StartEffect(true);
            leagueEffs[index_p].transform.parent = parent_p.transform;
            leagueEffs[index_p].transform.localPosition = Vector3.zero;
            leagueEffs[index_p].transform.localScale = Vector3.one;
            leagueEffs[index_p].transform.localEulerAngles = Vector3.zero;
        }
    }

    /// <summary>
    /// First-placement path: plays the placement clip and starts the first-placement effect after
    /// 0.75 s. It then jumps straight to the reward table after 2.5 s, skipping the ranking and
    /// reward grant steps.
    /// </summary>
    private void PlaceLeague(int placeLeague_p)
    {
        Init();

        isPlacedLeague = true;
        placeLeague = placeLeague_p;
        currentLeague = placeLeague_p;

        sprPlacementLeagueIcon.spriteName = UIUtil.GetChampionshipLeagueIconSpriteName(placeLeague);
        sprPlacementLeagueIconFx.spriteName = UIUtil.GetChampionshipLeagueIconSpriteName(placeLeague);
        lblPlacementLeague.text = UIUtil.GetChampionshipLeagueText(placeLeague);

        // League 0 has no effect because the effect index would be -1.
        if (placeLeague > 0)
            ShowLeagueEffect(placeLeague - 1, placementLeagueEffRoot);

        placementAnimator.gameObject.SetActive(true);
        placementAnimator.Play("UIPopupLastLeague_Placement");
        Invoke("ShowLeagueRewards", 2.5f );
        StartCoroutine(ShowChangeLeagueEffect(0, placementEffRoot, 0.75f, "SFX_EFFECT_LEAGUE_FIRST"));
    }

    // state_p : 0: 승급, 1: 강등, 2: 유지
    private void UpdateLeague(int state_p, int lastLeague_p, int currentLeague_p, int lastScore_p, int currentLeagueLeftTime_p)
    {
        // Stores the result data, including the last-league ranking taken from GameData, then
        // starts the score display.
        Init();

        isPlacedLeague = false;
        state = state_p;
        lastLeague = lastLeague_p;
        lastLeagueRanking = GameData.myChampionshipLastLeagueRanking;
        currentLeague = currentLeague_p;
        lastLeagueScore = lastScore_p;
        currentLeagueLeftTime = currentLeagueLeftTime_p;

        ShowLastLeagueScore();
    }

    /// <summary>
    /// First visible step of the update path. Both last-league icon sprites and both current-league
    /// sprites are filled, the icon and last-league clips play, and the ranking slide-in is
    /// scheduled one second later.
    /// </summary>
    private void ShowLastLeagueScore()
    {
        string lastIcon = UIUtil.GetChampionshipLeagueIconSpriteName(lastLeague);
        string currIcon = UIUtil.GetChampionshipLeagueIconSpriteName(currentLeague);

        sprLastLeagueIconLeft.spriteName = lastIcon;
        sprLastLeagueIconRight.spriteName = lastIcon;
        sprCurrentLeagueIcon.spriteName = currIcon;
        sprCurrentLeagueIconFx.spriteName = currIcon;

        if(currentLeague > 0)
            ShowLeagueEffect(currentLeague - 1, currentLeagueEffRoot);
        
        lblLastLeague.text = UIUtil.GetChampionshipLeagueText(lastLeague);
        lblBestScore.text = Util.GetCommaString(lastLeagueScore);

        leagueIconAnimator.gameObject.SetActive(true);
        lastLeagueAnimator.gameObject.SetActive(true);

        leagueIconAnimator.Play("UIPopupLastLeague_UpdateLeague_LeagueIcons_Appear");
        lastLeagueAnimator.Play("UIPopupLastLeague_UpdateLeague_LastLeague_Appear");

        Invoke("ShowLastLeagueRanking", 1.0f);
    }

    /// <summary>
    /// Fills the last-league ranking and either the friend ranking or, for guests, the Kakao
    /// prompt. The reward labels use the same reward lookups that GetLastLeagueRewards later
    /// grants. The league panel slides 1500 units left while the ranking panel slides in from the
    /// right. When that slide completes, its callback grants the rewards.
    /// </summary>
    private void ShowLastLeagueRanking()
    {
        uiRankingLastLeague.RefreshRanking(lastLeagueUserDatas);
        bool isGuest = true;
        isGuest = KakaoManager.instance.IsGuest();
        if (!isGuest)
        {
            uiRankingFriend.RefreshRanking(lastLeagueFriendDatas);
            objKakao.SetActive(false); 
        }
        else
        {
            uiRankingFriend.Disable();
            objKakao.SetActive(true);      
        }

        lblLeague.text = UIUtil.GetChampionshipLeagueText(lastLeague);
        lblLeagueRuby.text = Util.GetCommaString(ResourceManager.instance.GetChampionshipLeagueReward(lastLeague, "RUBY", lastLeagueRanking));
        lblLeagueExp.text = Util.GetCommaString(ResourceManager.instance.GetChampionshipLeagueReward(lastLeague, "EXP", lastLeagueRanking));
        lblFriendGold.text = Util.GetCommaString(ResourceManager.instance.GetChampionshipFriendReward(GameData.GetChampionshipLastLeagueFriendCount(), "GOLD", GameData.myChampionshipLastLeagueFriendRanking));

        uiLeague.Move(Vector3.zero, new Vector3(-1500.0f, 0.0f), 1.0f, MathDatas.EASING.OUT, 1.0f, null);
        uiLastRanking.Move(new Vector3(1500.0f, 0.0f), Vector3.zero, 1.0f, MathDatas.EASING.OUT, 1.0f, GetLastLeagueRewards);
    }

    /// <summary>
    /// Blur is turned on only when asked and the performance level is above 0; otherwise the effect
    /// is disabled.
    /// </summary>
    private void SetBlur(bool isActive_p)
    {
        if (isActive_p && GameOptions.GetGamePerformanceLevel() > 0)
        {
            cameraBlurEffect.enabled = true;
            cameraBlurEffect.SetShaderValue("_IsGray", 0.0f);
        }
        else
        {
            cameraBlurEffect.enabled = false;
        }
    }

    /// <summary>
    /// Looks up the exp and ruby rewards for the last league and ranking, plus the friend gold
    /// reward by friend count and friend ranking. Each currency goes to the currency popup as a
    /// pair: the GameData total minus its changed amount plus the reward, and the reward itself.
    /// Shoes and crystal get 0. When the popup finishes, ShowNextButton reveals Next.
    /// </summary>
    private void GetLastLeagueRewards()
    {
        int exp = ResourceManager.instance.GetChampionshipLeagueReward(lastLeague, "EXP", lastLeagueRanking);
        int ruby = ResourceManager.instance.GetChampionshipLeagueReward(lastLeague, "RUBY", lastLeagueRanking);
        int gold = 0;
        gold = ResourceManager.instance.GetChampionshipFriendReward(GameData.GetChampionshipLastLeagueFriendCount(), "GOLD", GameData.myChampionshipLastLeagueFriendRanking);

        UIGlobalCurrency.instance.Open(ShowNextButton, OnDisappearCurrencyPopup, true,
                        GameData.exp - GameData.changed_Exp + exp, exp,
                        GameData.shoe - GameData.changed_Shoes, 0,
                        GameData.ruby - GameData.changed_Ruby + ruby, ruby,
                        GameData.gold - GameData.changed_Gold + gold, gold,
                        GameData.crystal - GameData.changed_Crystal, 0);

        Lobby.instance.audioManager.PlaySound("SFX_EFFECT_LEAGUE_REWARD");
    }

    /// <summary>
    /// Enables Next and lets Escape act as Next.
    /// </summary>
    private void ShowNextButton()
    {
        canNext = true;
        btnNext.gameObject.SetActive(true);
    }

    private void OnDisappearCurrencyPopup()
    {

    }

    private void OnCloseLevelUpPopup()
    {

    }

    /// <summary>
    /// Reverses the slide from ShowLastLeagueRanking; when the ranking panel is back off screen,
    /// RefreshLeague continues the sequence.
    /// </summary>
    private void HideLastLeagueRanking()
    {
        uiLeague.Move(new Vector3(-1500.0f, 0.0f), Vector3.zero, 1.0f, MathDatas.EASING.OUT, 1.0f, null);
        uiLastRanking.Move( Vector3.zero, new Vector3(1500.0f, 0.0f), 1.0f, MathDatas.EASING.OUT, 1.0f, RefreshLeague);
    }

    /// <summary>
    /// Shows only the state object that matches the stored result and plays the matching icon clip
    /// and delayed change effect. It also fills the current league and timer and shows Skip. Then
    /// it starts the one-second chain: HideLastLeagueScore, ShowUpdatedLeague, FinishLeague,
    /// ShowLeagueRewards, ShowCloseButton.
    /// </summary>
    private void RefreshLeague()
    {
        SetBlur(false);

        promotion.gameObject.SetActive(false);
        Degradation.gameObject.SetActive(false);
        keep.gameObject.SetActive(false);

        switch (state)
        {
            case 0:     // 승급
                promotion.gameObject.SetActive(true);
                lblState.text = TextDataManager.instance.GetText("POPUP_LAST_LEAGUE_PROMOTION");
                leagueIconAnimator.Play("UIPopupLastLeague_UpdateLeague_LeagueIcons_Promotion");
                StartCoroutine(ShowChangeLeagueEffect(0, changeLeagueEffRoot,1.0f, "SFX_EFFECT_LEAGUE_UP"));
                break;

            case 1:     // 강등
                Degradation.gameObject.SetActive(true);
                lblState.text = TextDataManager.instance.GetText("POPUP_LAST_LEAGUE_DEGRADATION");
                leagueIconAnimator.Play("UIPopupLastLeague_UpdateLeague_LeagueIcons_Degradation");
                StartCoroutine(ShowChangeLeagueEffect(1, changeLeagueEffRoot,1.0f, "SFX_EFFECT_LEAGUE_DOWN"));
                break;

            case 2:     // 유지
                keep.gameObject.SetActive(true);
                lblState.text = TextDataManager.instance.GetText("POPUP_LAST_LEAGUE_KEEP");
                leagueIconAnimator.Play("UIPopupLastLeague_UpdateLeague_LeagueIcons_Keep");
                StartCoroutine(ShowChangeLeagueEffect(2, changeLeagueEffRoot,1.0f, "SFX_EFFECT_LEAGUE_KEEP"));
                break;
        }

        lblCurrentLeague.text = UIUtil.GetChampionshipLeagueText(currentLeague);
        // The timer gets the stored left time minus whole seconds since startup; for example,
        // 90000 with 300 s elapsed gives 89700.
        uiTimer.RefreshTimeOnce(currentLeagueLeftTime - (int)Time.realtimeSinceStartup);

        btnSkip.gameObject.SetActive(true);
        Invoke("HideLastLeagueScore", 1.0f);
    }

    /// <summary>
    /// The steps below are scheduled with Invoke by method name, so renaming any of them silently
    /// breaks the chain.
    /// </summary>
    private void HideLastLeagueScore()
    {
        lastLeagueAnimator.Play("UIPopupLastLeague_UpdateLeague_LastLeague_Disapeear");
        Invoke("ShowUpdatedLeague", 1.0f);
    }

    private void ShowUpdatedLeague()
    {
        currentLeagueAnimator.gameObject.SetActive(true);
        currentLeagueAnimator.Play("UIPopupLastLeague_UpdateLeague_CurrentLeague_Appear");
        Invoke("FinishLeague", 1.0f);
    }

    /// <summary>
    /// Final state of the league change, reached either from the timed chain or directly from
    /// SkipAllProcess. It hides Skip, plays the finish clips and schedules the reward table.
    /// </summary>
    private void FinishLeague()
    {
        btnSkip.gameObject.SetActive(false);

        leagueIconAnimator.Play("UIPopupLastLeague_UpdateLeague_LeagueIcons_Finish");
        currentLeagueAnimator.Play("UIPopupLastLeague_UpdateLeague_CurrentLeague_Finish");
        Invoke("ShowLeagueRewards", 1.0f);
    }

    /// <summary>
    /// Builds the reward table for the current league, labelled by rank. The loop runs over
    /// lblRubies, so lblRankings and lblExps must be at least as long.
    /// </summary>
    private void ShowLeagueRewards()
    {
        lblRewardTitle.text = string.Format("{0} {1}", UIUtil.GetChampionshipLeagueText(currentLeague), TextDataManager.instance.GetText("POPUP_LAST_LEAGUE_REWARD_TITLE"));

        for (int i = 0; i < lblRubies.Length; i++)
        {
            // The first three rows are ranks 1 to 3 and later rows step by ten: i = 3 gives 10, i
            // = 4 gives 20, i = 5 gives 30.
            int ranking = i < 3 ? i + 1 : (i + 1 - 3) * 10;

            lblRankings[i].text = TextDataManager.instance.GetText("POPUP_LAST_LEAGUE_RANK_" + ranking.ToString());
            lblRubies[i].text = Util.GetCommaString(ResourceManager.instance.GetChampionshipLeagueReward(currentLeague, "RUBY", ranking));
            lblExps[i].text = Util.GetCommaString(ResourceManager.instance.GetChampionshipLeagueReward(currentLeague, "EXP", ranking));
        }

        leagueRewardsAnimator.gameObject.SetActive(true);
        leagueRewardsAnimator.Play("UIPopupLastLeague_LeagueRewards");

        Invoke("ShowCloseButton", 1.0f);
    }

    /// <summary>
    /// Ends the sequence by enabling Close.
    /// </summary>
    private void ShowCloseButton()
    {
        canClose = true;
        btnClose.gameObject.SetActive(true);

        // After a first placement into league 4 or higher, the package popup opens only when the
        // event entry exists and is a ChampionshipPackageEventData; the "as" cast yields null for
        // any other type.
        if(isPlacedLeague && placeLeague >= 4)
        {
            if(GameData.eventDataDic.ContainsKey("EVT_CHAMPIONPACKAGE"))
            {
                ChampionshipPackageEventData data = GameData.eventDataDic["EVT_CHAMPIONPACKAGE"] as ChampionshipPackageEventData;
                if(data != null)
                {
                    UIPopupChampionshipPackage.instance.Open();
                }
            }
        }
    }

    /// <summary>
    /// Cancels every scheduled step, pending effect coroutine and playing sound. It then sets the
    /// animator objects to their end visibility and runs FinishLeague immediately.
    /// </summary>
    private void SkipAllProcess()
    {
        CancelInvoke();
        StopAllCoroutines();

        Lobby.instance.audioManager.StopAllSound();

        leagueIconAnimator.gameObject.SetActive(true);
        lastLeagueAnimator.gameObject.SetActive(false);
        currentLeagueAnimator.gameObject.SetActive(true);

        FinishLeague();
    }

    /// <summary>
    /// Escape acts as Next while Next is available, otherwise as Close. Each flag is cleared first,
    /// so a repeated press cannot restart the same step.
    /// </summary>
    public override void CloseByEscape()
    {
        if (canNext)
        {
            canNext = false;
            HideLastLeagueRanking();
        }
        else if (canClose)
        {
            canClose = false;
            Close();
        }
    }
}
