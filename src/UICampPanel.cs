/*
 * Drives a camp screen where the player picks, for each of several teams, which character, ride,
 * pet and capsule to use and which costume each wears. Open copies the stored play settings into
 * panel-local lists and picks a category and page, and RefreshDatas then rebuilds the circular
 * preview scroll, page dots, tabs and detail sub-panels. Scroll callbacks track the page under the
 * cursor, and costume choices are written into both the local PlaySetting and per-team costume
 * lists. The After* methods re-read object data following unlock, level-up, awaken, purchase or
 * trade. Close sends all the edited settings to the server in one request.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class UICampPanel : UIPanelBase
{
    /// <summary>
    /// Object category being shown; the numeric values matter because CurObjectSelectPlaySound
    /// passes (int)state to PlaySelectSound.
    /// </summary>
    public enum State
    {
        None = 0,
        CHAR,
        RIDE,
        PET,
        CAPSULE,
    }

    public UILabel lblCampMode = null;

    public UICampTab btnChar = null;
    public UICampTab btnRide = null;
    public UICampTab btnPet = null;
    public UICampTab btnCapsule = null;

    public UILabel lblTeamText = null;

    public UICustomToggle btnTeam1 = null;
    public UICustomToggle btnTeam2 = null;
    public UICustomToggle btnTeam3 = null;

    public UICircleScrollCamp uiCircleScroll = null;

    public UIPreviewCamp uiPreviewCampSrc = null;
    /// <summary>
    /// Preview clones made from uiPreviewCampSrc; they are reused and only grow, so the list can be
    /// longer than the current objDatas.
    /// </summary>
    List<UIPreviewCamp> uiPreviewCamps = new List<UIPreviewCamp>();

    /// <summary>
    /// Page dot clones; element 0 must exist because it is the template for new dots and the parent
    /// that gets centred.
    /// </summary>
    public List<UIPageDot> uiPageDots = null;

    public UICampDetail uiCampDetail = null;

    public UICampCostume uiCampCostume = null;
    public UICampUnlock uiCampUnlock = null;
    public UICampLevelUp uiCampLevelUp = null;
    public UICampAwaken uiCampAwaken = null;

    public GameObject objCompleteLevelUp = null;
    public GameObject objCover = null;

    public UILabel lblDesc = null;
    public UILabel lblDesc2 = null;

    public UIEffect UIEffecPlatform = null;
    public UIEffect UIEffectEquipped = null;
    public UIEffect UIEffectUnLock = null;
    public UIEffect UIEffectLevelUp = null;
    public UIEffect UIEffectAwaken = null;

    /// <summary>
    /// None only right after Open, so the first RefreshDatas call always passes the tab guards.
    /// </summary>
    State state = State.None;
    /// <summary>
    /// Objects of the current category in GameData order; curPage indexes both this list and
    /// uiPreviewCamps.
    /// </summary>
    List<ObjectBaseData> objDatas = null;
    List<CostumeData> costumeDatas = null;
    int curPage = 0;
    /// <summary>
    /// Page at scroll start, compared on completion so an unchanged page triggers no refresh.
    /// </summary>
    int savedPage = 0;
    ObjectBaseData curObjData = null;

    int curTeam = 0;
    List<PlaySetting> playSettingList = null;

    /// <summary>
    /// Per-team lists of costume codes chosen during this session, one inner list per team in
    /// playSettingList order; GetSavedCostume prefers these over the object's stored selection.
    /// </summary>
    List<List<string>> charCostumeSetting = null;
    List<List<string>> rideCostumeSetting = null;
    List<List<string>> petCostumeSetting = null;
    List<List<string>> capsuleCostumeSetting = null;

    public UICircleScrollOption characterOption = null;
    public UICircleScrollOption rideOption = null;
    public UICircleScrollOption petOption = null;
    public UICircleScrollOption capsuleOption = null;

    /// <summary>
    /// Null when the settings are not loaded yet or curTeam is past the end of playSettingList.
    /// </summary>
    PlaySetting curPlaySetting
    {
        get
        {
            if (playSettingList != null && playSettingList.Count > curTeam)
            {
                return playSettingList[curTeam];
            }

            return null;
        }
    }

    /// <summary>
    /// Equipped code of the current category for the current team; None gives an empty string.
    /// </summary>
    string curEquippedCode
    {
        get
        {
            switch (state)
            {
                case State.CHAR:
                    return curPlaySetting.character;
                case State.RIDE:
                    return curPlaySetting.ride;
                case State.PET:
                    return curPlaySetting.pet;
                case State.CAPSULE:
                    return curPlaySetting.capsule;
                default:
                    return string.Empty;
            }
        }
    }

    /// <summary>
    /// Scroll layout for the current category; None falls back to the character option.
    /// </summary>
    public UICircleScrollOption curScrollOption
    {
        get
        {
            switch (state)
            {
                case State.CHAR:
                    return this.characterOption;
                case State.RIDE:
                    return this.rideOption;
                case State.PET:
                    return this.petOption;
                case State.CAPSULE:
                    return this.capsuleOption;
                default:
                    return this.characterOption;
            }
        }
    }

    /// <summary>
    /// Drops every inspector and list reference so destroyed UI objects are not kept reachable; the
    /// list entries are nulled before Clear.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();

        lblCampMode = null;

        btnChar = null;
        btnRide = null;
        btnPet = null;
        btnCapsule = null;

        lblTeamText = null;

        btnTeam1 = null;
        btnTeam2 = null;
        btnTeam3 = null;

        uiCircleScroll = null;

        uiPreviewCampSrc = null;

        if (uiPreviewCamps != null)
        {
            for (int i = 0; i < uiPreviewCamps.Count; i++)
            {
                uiPreviewCamps[i] = null;
            }
            uiPreviewCamps.Clear();
        }

        if (uiPageDots != null)
        {
            for (int i = 0; i < uiPageDots.Count; i++)
            {
                uiPageDots[i] = null;
            }
            uiPageDots.Clear();
        }

        uiCampDetail = null;

        uiCampCostume = null;
        uiCampUnlock = null;
        uiCampLevelUp = null;
        uiCampAwaken = null;

        objCompleteLevelUp = null;
        objCover = null;

        lblDesc = null;
        lblDesc2 = null;

        UIEffecPlatform = null;
        UIEffectEquipped = null;
        UIEffectUnLock = null;
        UIEffectLevelUp = null;
        UIEffectAwaken = null;
    }

    /// <summary>
    /// Binds the tab and team buttons once; Open can run many times afterwards without rebinding.
    /// </summary>
    protected override void Start()
    {
        base.Start();

        btnChar.SetDelegateOnClick(OnClickChar);
        btnRide.SetDelegateOnClick(OnClickRide);
        btnPet.SetDelegateOnClick(OnClickPet);
        btnCapsule.SetDelegateOnClick(OnClickCapsule);
        btnTeam1.SetDelegateOnClick(OnClickTeam1);
        btnTeam2.SetDelegateOnClick(OnClickTeam2);
        btnTeam3.SetDelegateOnClick(OnClickTeam3);
    }

	// ----------[BUTTON]----------

    void OnClickRubyShop(GameObject go)
    {
        Lobby.instance.GoShop(UIShopPanel.ShopType.RUBY.ToString());
    }

    void OnClickGoldShop(GameObject go)
    {
        Lobby.instance.GoShop(UIShopPanel.ShopType.GOLD.ToString());
    }

    /// <summary>
    /// Tab clicks are ignored for the tab already shown and while the scroll is moving, so data is
    /// never swapped under a running scroll.
    /// </summary>
    void OnClickChar(GameObject go)
    {
        if (state != State.CHAR && !uiCircleScroll.IsScrolling())
        {
            RefreshDatas(State.CHAR);
        }
    }

    void OnClickRide(GameObject go)
    {
        if (state != State.RIDE && !uiCircleScroll.IsScrolling())
        {
            RefreshDatas(State.RIDE);
        }
    }

    void OnClickPet(GameObject go)
    {
        if (state != State.PET && !uiCircleScroll.IsScrolling())
        {
            RefreshDatas(State.PET);
        }
    }

    void OnClickCapsule(GameObject go)
    {
        if (state != State.CAPSULE && !uiCircleScroll.IsScrolling())
        {
            RefreshDatas(State.CAPSULE);
        }
    }

    /// <summary>
    /// Switching team always goes back to the character tab, with the page on that team's equipped
    /// character.
    /// </summary>
    void OnClickTeam1(GameObject go)
    {
        if (curTeam != 0 && !uiCircleScroll.IsScrolling())
        {
            RefreshTeam(0);
            RefreshDatas(State.CHAR);
        }
    }

    void OnClickTeam2(GameObject go)
    {
        if (curTeam != 1 && !uiCircleScroll.IsScrolling())
        {
            RefreshTeam(1);
            RefreshDatas(State.CHAR);
        }
    }

    void OnClickTeam3(GameObject go)
    {
        if (curTeam != 2 && !uiCircleScroll.IsScrolling())
        {
            RefreshTeam(2);
            RefreshDatas(State.CHAR);
        }
    }

    // ----------[SCROLL CALLBACK]----------

    void OnStartScoll()
    {
        savedPage = curPage;
    }

    void OnScrolling()
    {
        // Sorting and blur depend on each preview's angle, so they are reapplied on every scroll
        // callback.
        RefreshSortingOrder();
    }

    /// <summary>
    /// Called when a scroll ends; a scroll that lands back on the same page causes no refresh,
    /// animation or sound.
    /// </summary>
    void OnCompleteScroll()
    {
        if (savedPage != uiCircleScroll.GetNowPage())
        {
            RefreshCampPage(uiCircleScroll.GetNowPage());
        }
    }

    void OnFrontContent()
    {
        Lobby.instance.audioManager.PlaySound("SFX_STAGE_SELECT");
    }

    // ----------[REFRESH]----------

    public void Open(string option_p)
    {
        Open();

        InitCampEffect();
        // Must run before RefreshTeam and RefreshDatas, since curPlaySetting and the costume lists
        // are read from what it builds.
        InitSettingDatas();
        RefreshTextDatas();

        // Reset so the tab guards and RefreshDatas see a change even when the panel reopens on the
        // same category.
        state = State.None;
        objCover.gameObject.SetActive(false);
        RefreshTeam(GameData.curTeamIndex);

        // Matches option_p against the State names, passing None as the fallback.
        State enumOption = Util.ParseEnum<State>(option_p, State.None);

        // A non-name option is treated as an id: for example "R..." opens the ride tab and also
        // passes the whole string so that object's page is chosen; any other first letter opens
        // characters, and an empty option opens characters on the equipped one.
        if (enumOption == State.None)
        {
            if (!string.IsNullOrEmpty(option_p))
            {
                switch (option_p[0])
                {
                    case 'C':
                        enumOption = State.CHAR;
                        break;
                    case 'R':
                        enumOption = State.RIDE;
                        break;
                    case 'P':
                        enumOption = State.PET;
                        break;
                    case 'K':
                        enumOption = State.CAPSULE;
                        break;
                    default:
                        enumOption = State.CHAR;
                        break;
                }
            }
            else
            {
                enumOption = State.CHAR;
            }
            
            RefreshDatas(enumOption, option_p);
        }
        else
        {
            // A plain category name carries no id, so the page follows the equipped code.
            RefreshDatas(enumOption, string.Empty);
        }
    }

    /// <summary>
    /// Redraws only the parts bound to current data; the preview scroll is left as it is.
    /// </summary>
    public override void RefreshPanel()
    {
        base.RefreshPanel();

        if (curObjData != null)
        {
            RefreshDetails();
        }

        RefreshTabs();
    }

    void InitCampEffect()
    {
        // The equipped and platform effects start running now; the unlock, level-up and awaken
        // effects are only prepared and are played by the After* methods.
        UIEffectEquipped.Init();
        UIEffectEquipped.StartEffect(true);
        
        UIEffecPlatform.Init();
        UIEffecPlatform.StartEffect(true);
        
        UIEffectUnLock.Init();
        UIEffectLevelUp.Init();
        UIEffectAwaken.Init();
    }

    /// <summary>
    /// Wraps each stored team setting in a new PlaySetting that the panel edits until Close; every
    /// team also gets empty costume lists for all four categories so index curTeam is valid in
    /// each.
    /// </summary>
    void InitSettingDatas()
    {
        playSettingList = new List<PlaySetting>();

        charCostumeSetting = new List<List<string>>();
        rideCostumeSetting = new List<List<string>>();
        petCostumeSetting = new List<List<string>>();
        capsuleCostumeSetting = new List<List<string>>();

        for (int i = 0; i < GameData.playSettingList.Count; i++)
        {
            playSettingList.Add(new PlaySetting(GameData.playSettingList[i]));

            charCostumeSetting.Add(new List<string>());
            rideCostumeSetting.Add(new List<string>());
            petCostumeSetting.Add(new List<string>());
            capsuleCostumeSetting.Add(new List<string>());
        }
    }

    void RefreshTextDatas()
    {
        lblCampMode.text = TextDataManager.instance.GetText("UI_CAMP_TITLE");
        lblTeamText.text = TextDataManager.instance.GetText("UI_CAMP_TEAM");
    }

    /// <summary>
    /// Only updates the team index and toggles; callers refresh the data themselves.
    /// </summary>
    void RefreshTeam(int team_p)
    {
        curTeam = team_p;

        btnTeam1.SetToggle(curTeam == 0);
        btnTeam2.SetToggle(curTeam == 1);
        btnTeam3.SetToggle(curTeam == 2);
    }

    /// <summary>
    /// Full rebuild for a category: picks the page for id_p or, if empty, for the equipped code
    /// (GetObjectPage gives 0 when nothing matches), applies the saved costume through CheckDatas,
    /// then redraws previews, dots, tabs, details and description.
    /// </summary>
    void RefreshDatas(State state_p, string id_p = "")
    {
        state = state_p;
        objDatas = GetObjectDatas(state);

        if (!string.IsNullOrEmpty(id_p))
        {
            curPage = GetObjectPage(objDatas, id_p);
        }
        else
        {
            curPage = GetObjectPage(objDatas, curEquippedCode);
        }
        
        curObjData = objDatas[curPage];
        // Runs before the redraws so tabs and details already show the costume now written into
        // curPlaySetting.
        CheckDatas();

        RefreshPreview();
        RefreshPageDots();
        RefreshTabs();
        RefreshDetails();
        RefreshDesc();
    }

    /// <summary>
    /// Lighter than RefreshDatas: the previews stay, only the selection, details and animations
    /// move to the new page.
    /// </summary>
    void RefreshCampPage(int page_p)
    {
        curPage = page_p;
        // Keeps savedPage in step so the next scroll compares against this page.
        savedPage = page_p;

        curObjData = objDatas[curPage];
        CheckDatas();

        RefreshPageDots();
        RefreshTabs();
        RefreshDetails();
        RefreshSelectAnimation();
        RefreshSortingOrder();
    }

    /// <summary>
    /// Called with a costume id; does nothing while scrolling or if that costume is already
    /// equipped, otherwise stores it and reloads only the current preview, drawn as unlocked.
    /// </summary>
    public void RefreshCostume(string costumeID_p)
    {
        if (!uiCircleScroll.IsScrolling() && curEquippedCode != costumeID_p)
        {
            SelectCostume(costumeID_p);
            uiPreviewCamps[curPage].LoadPreview(costumeID_p, true);
            RefreshEquippedEffectSortingOrder(uiPreviewCamps[curPage].minOrder, uiPreviewCamps[curPage].maxOrder);
            RefreshTabs();
            RefreshSelectAnimation();
            RefreshSortingOrder();
            uiCampCostume.RefreshData(curObjData, curEquippedCode);
        }
    }

    /// <summary>
    /// After unlock the object list is rebuilt from GameData so the new open state is seen; only
    /// the unlocked object's preview is reloaded.
    /// </summary>
    public void RefreshDatasAfterUnlock(string objID_p)
    {
        objDatas = GetObjectDatas(state);
        curObjData = objDatas[curPage];

        for (int i = 0; i < objDatas.Count; i++)
        {
            if (objDatas[i].id == objID_p)
            {
                uiPreviewCamps[i].LoadPreview(GetSavedCostume(curTeam, objDatas[i]), objDatas[i].isOpen);
                break;
            }
        }

        RefreshDetails();

        UIEffectUnLock.StartEffect(true);
        UIGlobalUnLock.instance.OpenNewObject ( objID_p, false, null );
        // RefreshCampPage runs CheckDatas, which now writes the newly opened object's costume into
        // the play setting.
        RefreshCampPage(uiCircleScroll.GetNowPage());
        RefreshPreviewBadges();
    }

    public void RefreshDatasAfterLevelUp()
    {
        objDatas = GetObjectDatas(state);
        curObjData = objDatas[curPage];

        RefreshDetails();

        UIEffectLevelUp.StartEffect(true);

        Lobby.instance.audioManager.PlaySound("SFX_COMMON_LEVELUP");

        RefreshSelectAnimation();
        RefreshPreviewBadges();

        // Only at levels divisible by 5: level 10 gives 10 % 5 == 0 and plays the third-ability
        // effect, level 11 does not.
        if (curObjData.isOpen && (curObjData.level % 5) == 0)
        {
            uiCampDetail.StartAbility3Effect();
        }
    }

    public void RefreshDatasAfterAwaken()
    {
        objDatas = GetObjectDatas(state);
        curObjData = objDatas[curPage];

        RefreshDetails();

        UIEffectAwaken.StartEffect(true);

        // A costume is announced and equipped only when the awaken result is exactly one item,
        // that item is a costume, and it is now open.
        if (GameData.openBoxResultDatas.Count == 1 && GameData.openBoxResultDatas[0].isCostume)
        {
            CostumeData data = GameData.GetCostumeData(GameData.openBoxResultDatas[0].id);
            if (data != null && data.isOpen)
            {
                UIGlobalUnLock.instance.OpenNewCostume(data);
                RefreshCostume(data.id);
            }
        }

        RefreshPreviewBadges();
    }

    public void RefreshDatasAfterPurchaseCostume(string costumeId_p)
    {
        objDatas = GetObjectDatas(state);
        curObjData = objDatas[curPage];

        RefreshDetails();

        CostumeData data = GameData.GetCostumeData(costumeId_p);
        if (data != null && data.isOpen)
        {
            UIGlobalUnLock.instance.OpenNewCostume(data);
            // The purchased costume is equipped only if it belongs to the object now shown, by
            // comparing the object id with the code GameData.GetCode derives from the costume id.
            if (curObjData.id == GameData.GetCode(costumeId_p))
            {
                RefreshCostume(data.id);
            }
        }
    }

    public void RefreshDatasAfterTradeCard()
    {
        objDatas = GetObjectDatas(state);
        curObjData = objDatas[curPage];

        RefreshDetails();
        RefreshPreviewBadges();
    }

    /// <summary>
    /// Only active previews hold a loaded object, so inactive clones left from a longer list are
    /// skipped.
    /// </summary>
    void RefreshPreviewBadges()
    {
        for (int i = 0; i < uiPreviewCamps.Count; i++)
        {
            if (uiPreviewCamps[i].gameObject.activeSelf)
            {
                uiPreviewCamps[i].RefreshBadge();
            }
        }
    }

    /// <summary>
    /// Each tab shows the current team's equipped code for its category and is highlighted when it
    /// is the shown category.
    /// </summary>
    void RefreshTabs()
    {
        if (curPlaySetting != null)
        {
            btnChar.Refresh(State.CHAR, curPlaySetting.character, state == State.CHAR);
            btnRide.Refresh(State.RIDE, curPlaySetting.ride, state == State.RIDE);
            btnPet.Refresh(State.PET, curPlaySetting.pet, state == State.PET);
            btnCapsule.Refresh(State.CAPSULE, curPlaySetting.capsule, state == State.CAPSULE);
        }
    }

    /// <summary>
    /// Turns off the unlock, level-up and awaken panels and the complete marker, then turns on
    /// exactly one: unlock for a closed object, otherwise the complete marker, then awaken, then
    /// level-up, in that order of priority.
    /// </summary>
    void RefreshDetails()
    {
        uiCampDetail.RefreshData(curObjData);

        uiCampCostume.RefreshData(curObjData, curEquippedCode);

        uiCampUnlock.Disable();
        uiCampLevelUp.Disable();
        uiCampAwaken.Disable();
        objCompleteLevelUp.SetActive(false);

        if (curObjData.isOpen)
        {
            if (curObjData.IsCompleteLevelUp())
            {
                objCompleteLevelUp.SetActive(true);
            }
            else if (curObjData.IsNeedAwakening())
            {
                uiCampAwaken.RefreshData(curObjData);
            }
            else
            {
                uiCampLevelUp.RefreshData(curObjData);
            }
        }
        else
        {
            uiCampUnlock.RefreshData(curObjData);
        }
    }

    /// <summary>
    /// The description key uses the enum name, e.g. State.PET gives "UI_CAMP_DESC_PET"; the second
    /// label uses the object id's first character.
    /// </summary>
    void RefreshDesc()
    {
        lblDesc.text = TextDataManager.instance.GetText(string.Format("UI_CAMP_DESC_{0}", state));

        if (curObjData != null && !string.IsNullOrEmpty(curObjData.id))
        {
            lblDesc2.text = TextDataManager.instance.GetText(string.Format("TEXT_OBJECT_TYPE_{0}", curObjData.id[0]));
            // Placed at x 549, at lblDesc's y plus its height plus 3, so it follows the first
            // label whatever its wrapped height.
            lblDesc2.transform.localPosition = new Vector3(549.0f, lblDesc.transform.localPosition.y + lblDesc.height + 3.0f, 0.0f);
        }
        else
        {
            lblDesc2.text = string.Empty;
        }
    }

    /// <summary>
    /// Started by name so the string-based StopCoroutine can cancel a run that is still waiting
    /// from an earlier refresh.
    /// </summary>
    void RefreshPageDots()
    {
        StopCoroutine("RefreshPageDotsProceess");
        StartCoroutine("RefreshPageDotsProceess");
    }

    /// <summary>
    /// Clones dot 0 until there is one dot per object, each 23 units right of the previous one,
    /// waits a frame, then initialises the needed dots and disables the rest.
    /// </summary>
    IEnumerator RefreshPageDotsProceess()
    {
        while (uiPageDots.Count < objDatas.Count)
        {
            UIPageDot tmpGO = GameObject.Instantiate(uiPageDots[0]) as UIPageDot;
            tmpGO.transform.parent = uiPageDots[0].transform.parent;
            tmpGO.transform.localPosition = Vector3.right * 23.0f * uiPageDots.Count;
            tmpGO.transform.localScale = Vector3.one;
            tmpGO.gameObject.name = "UIPageDot: " + uiPageDots.Count.ToString();
            uiPageDots.Add(tmpGO);
        }

        yield return null;

        for (int i = 0; i < uiPageDots.Count; i++)
        {
            if (i < objDatas.Count)
            {
                uiPageDots[i].Init(i);
                uiPageDots[i].Refresh(curPage);
            }
            else
            {
                uiPageDots[i].Disable();
            }
        }

        // Centres the row: with 5 objects the x is 50 - (4 * 23 * 0.5) = 4, so the middle dot sits
        // at 50.
        uiPageDots[0].transform.parent.localPosition = new Vector3(50.0f - ((objDatas.Count - 1) * 23 * 0.5f), -39.0f, 0.0f);
    }

    void RefreshPreview()
    {
        // Parks the equipped effect at (-500, -500) until RefreshSortingOrder finds the equipped
        // preview again.
        UIEffectEquipped.transform.localPosition = new Vector3(-500.0f, -500.0f);

        StopCoroutine("RefreshPreviewProcess");
        StartCoroutine("RefreshPreviewProcess");
    }

    /// <summary>
    /// Rebuilt over several frames: clones are made, all are reset and hidden, the needed ones
    /// reactivated, the scroll is initialised, then previews load one per frame before sorting and
    /// the tutorial check.
    /// </summary>
    IEnumerator RefreshPreviewProcess()
    {
        // The source preview is only a template for cloning and is never shown itself.
        uiPreviewCampSrc.gameObject.SetActive(false);

        while (uiPreviewCamps.Count < objDatas.Count)
        {
            UIPreviewCamp tmpGO = GameObject.Instantiate(uiPreviewCampSrc) as UIPreviewCamp;
            tmpGO.transform.parent = uiPreviewCampSrc.transform.parent;
            tmpGO.transform.localPosition = Vector3.zero;
            tmpGO.transform.localScale = Vector3.one;
            tmpGO.gameObject.name = "UICampPreview: " + uiPreviewCamps.Count.ToString();
            uiPreviewCamps.Add(tmpGO);
        }

        yield return null;

        for (int i = 0; i < uiPreviewCamps.Count; i++)
        {
            uiPreviewCamps[i].transform.localPosition = Vector3.zero;
            // Zero scale keeps reused clones invisible until the circle scroll positions and
            // scales them.
            uiPreviewCamps[i].transform.localScale = Vector3.zero;
            uiPreviewCamps[i].Disable();

            if (i < objDatas.Count)
            {
                uiPreviewCamps[i].gameObject.SetActive(true);
                uiPreviewCamps[i].DisableBadge();
            }
        }

        // The scroll needs the active previews from the loop above; it is given the starting page,
        // the four callbacks and the category's layout option.
        uiCircleScroll.Init(curPage, OnStartScoll, OnScrolling, OnCompleteScroll, OnFrontContent, curScrollOption);
        yield return null;

        for (int i = 0; i < uiPreviewCamps.Count; i++)
        {
            if (uiPreviewCamps[i].gameObject.activeSelf)
            {
                uiPreviewCamps[i].LoadPreview(GetSavedCostume(curTeam, objDatas[i]), objDatas[i].isOpen);
                // One preview per frame, so loading a long list does not stall a single frame.
                yield return null;
            }
        }

        RefreshSortingOrder();
        CheckTutorial();
    }

    /// <summary>
    /// The select animation and sound play only for unlocked objects; the reflect animation is
    /// turned on for every preview except the current page.
    /// </summary>
    void RefreshSelectAnimation()
    {
        if (curObjData.isOpen)
        {
            uiPreviewCamps[curPage].StartSelectAnimation();
            CurObjectSelectPlaySound();
        }

        for (int i = 0; i < uiPreviewCamps.Count; i++)
        {
            uiPreviewCamps[i].RefreshReflectAnimation(i != curPage);
        }
    }

    /// <summary>
    /// Sorting, reflection and blur come from each preview's angle on the circle; whichever active
    /// preview shows the equipped code also gets the equipped effect moved and layered around it.
    /// </summary>
    void RefreshSortingOrder()
    {
        for (int i = 0; i < uiPreviewCamps.Count; i++)
        {
            if (uiPreviewCamps[i].gameObject.activeSelf)
            {
                uiPreviewCamps[i].SetSortingOrder();
                uiPreviewCamps[i].SetReflect(0.0f, -0.2f, 0.35f);
                uiPreviewCamps[i].SetBlur(uiCircleScroll.GetAngle(i));

                if (uiPreviewCamps[i].id == curEquippedCode)
                {
                    RefreshEquippedEffect(uiPreviewCamps[i].transform.localPosition, uiPreviewCamps[i].transform.localScale);
                    RefreshEquippedEffectSortingOrder(uiPreviewCamps[i].minOrder, uiPreviewCamps[i].maxOrder);
                }
            }
        }
    }

    /// <summary>
    /// Puts the effect at the preview's position lowered by 18 plus the layout's pivotY and one
    /// unit forward; scale is divided by maxScale + addMaxScale, so with max 1.0 and add 0.2 a
    /// preview at 1.2 gives the effect a scale of 1.
    /// </summary>
    void RefreshEquippedEffect(Vector3 pos_p, Vector3 scale_p)
    {
        pos_p.y += -18.0f - curScrollOption.pivotY;
        UIEffectEquipped.transform.localPosition = pos_p + Vector3.forward;
        UIEffectEquipped.transform.localScale = scale_p / (curScrollOption.maxScale + curScrollOption.addMaxScale);
    }

    /// <summary>
    /// Particle renderers whose name contains "Front" draw one order above the preview's highest
    /// order; all others draw at its lowest order.
    /// </summary>
    void RefreshEquippedEffectSortingOrder(int minOrder_p, int maxOrder_p)
    {
        ParticleSystem[] pss = UIEffectEquipped.GetComponentsInChildren<ParticleSystem>();

        for (int i = 0; i < pss.Length; i++)
        {
            Renderer render = pss[i].GetComponent<Renderer>();

            if (render != null)
            {
                if (pss[i].name.Contains("Front"))
                {
                    render.sortingOrder = maxOrder_p + 1;
                }
                else
                {
                    render.sortingOrder = minOrder_p;
                }
            }
        }
    }

    /// <summary>
    /// Locked objects have no costume to equip, so the play setting keeps its previous value.
    /// </summary>
    void CheckDatas()
    {
        if (curObjData.isOpen)
        {
            string costumeId = GetSavedCostume(curTeam, curObjData);
            SelectCostume(costumeId);
        }
    }

    /// <summary>
    /// Writes the costume into the current team's play setting for the shown category and records
    /// it in the matching per-team costume list; State.None changes nothing.
    /// </summary>
    void SelectCostume(string id_p)
    {
        switch (state)
        {
            case State.CHAR:
                curPlaySetting.character = id_p;
                CheckSettingData(ref charCostumeSetting, curObjData.id, id_p);
                break;
            case State.RIDE:
                curPlaySetting.ride = id_p;
                CheckSettingData(ref rideCostumeSetting, curObjData.id, id_p);
                break;
            case State.PET:
                curPlaySetting.pet = id_p;
                CheckSettingData(ref petCostumeSetting, curObjData.id, id_p);
                break;
            case State.CAPSULE:
                curPlaySetting.capsule = id_p;
                CheckSettingData(ref capsuleCostumeSetting, curObjData.id, id_p);
                break;
        }
    }

    /// <summary>
    /// Replaces the first entry of the team's list whose string contains the object id, or appends
    /// the code if none does; teams beyond the list are skipped.
    /// </summary>
    void CheckSettingData(ref List<List<string>> data_p, string id_p, string code_p)
    {
        if (data_p.Count > curTeam)
        {
            for (int i = 0; i < data_p[curTeam].Count; i++)
            {
                if (data_p[curTeam][i].Contains(id_p))
                {
                    data_p[curTeam][i] = code_p;
                    return;
                }
            }

            data_p[curTeam].Add(code_p);
        }
    }

	// ----------[OTHERS]----------

    public override void Close()
    {
        base.Close();
        ChangeSetting();
        RenderTextureManager.instance.CleanUpRenderTextures();
        Resources.UnloadUnusedAssets();
        GC.Collect();
    }

    /// <summary>
    /// Sends every team's setting, the current team index and all four costume lists in one
    /// request; on completion the lobby objects reload their costumes.
    /// </summary>
    void ChangeSetting()
    {
        List<P_PlaySetting> sends = new List<P_PlaySetting>();
        for (int i = 0; i < playSettingList.Count; i++)
        {
            sends.Add(playSettingList[i].GetPlaySetting());
        }

        WebServer.instance.SendChangePlaySetting(sends, curTeam, charCostumeSetting, rideCostumeSetting, petCostumeSetting, capsuleCostumeSetting, OnCompleteChangePlaySetting);
    }

    void OnCompleteChangePlaySetting()
    {
        LobbyGame.instance.RefreshObjectCostume();
    }

    /// <summary>
    /// Builds a new list on each call from the GameData list for the category, so callers see the
    /// current state of that data; None gives an empty list.
    /// </summary>
    List<ObjectBaseData> GetObjectDatas(State state_p)
    {
        List<ObjectBaseData> objDatas = new List<ObjectBaseData>();

        switch (state_p)
        {
            case State.CHAR:
                for (int i = 0; i < GameData.characterDataList.Count; i++)
                {
                    objDatas.Add(GameData.characterDataList[i]);
                }
                break;
            case State.RIDE:
                for (int i = 0; i < GameData.rideDataList.Count; i++)
                {
                    objDatas.Add(GameData.rideDataList[i]);
                }
                break;
            case State.PET:
                for (int i = 0; i < GameData.petDataList.Count; i++)
                {
                    objDatas.Add(GameData.petDataList[i]);
                }
                break;
            case State.CAPSULE:
                for (int i = 0; i < GameData.capsuleDataList.Count; i++)
                {
                    objDatas.Add(GameData.capsuleDataList[i]);
                }
                break;
        }

        return objDatas;
    }

    /// <summary>
    /// Starts from the object's stored selection for the team, then uses the first entry in the
    /// session costume list for the category (picked by the id's first character) that contains the
    /// object id.
    /// </summary>
    string GetSavedCostume(int team_p, ObjectBaseData objData_p)
    {
        string costume = objData_p.GetSelectedCostume(team_p);

        switch (objData_p.id[0])
        {
            case 'C':
                for (int i = 0; i < charCostumeSetting[team_p].Count; i++)
                {
                    if (charCostumeSetting[team_p][i].Contains(objData_p.id))
                    {
                        costume = charCostumeSetting[team_p][i];
                        break;
                    }
                }
                break;
            case 'R':
                for (int i = 0; i < rideCostumeSetting[team_p].Count; i++)
                {
                    if (rideCostumeSetting[team_p][i].Contains(objData_p.id))
                    {
                        costume = rideCostumeSetting[team_p][i];
                        break;
                    }
                }
                break;
            case 'P':
                for (int i = 0; i < petCostumeSetting[team_p].Count; i++)
                {
                    if (petCostumeSetting[team_p][i].Contains(objData_p.id))
                    {
                        costume = petCostumeSetting[team_p][i];
                        break;
                    }
                }
                break;
            case 'K':
                for (int i = 0; i < capsuleCostumeSetting[team_p].Count; i++)
                {
                    if (capsuleCostumeSetting[team_p][i].Contains(objData_p.id))
                    {
                        costume = capsuleCostumeSetting[team_p][i];
                        break;
                    }
                }
                break;
        }

        return costume;
    }

    /// <summary>
    /// Only the part of id_p before the first '_' is compared, so an id such as "A_B" matches
    /// object "A"; an empty id or no match gives page 0.
    /// </summary>
    int GetObjectPage(List<ObjectBaseData> objData_p, string id_p)
    {
        if (!string.IsNullOrEmpty(id_p))
        {
            for (int i = 0; i < objData_p.Count; i++)
            {
                string id = id_p.Split('_')[0];
                if (string.Equals(objData_p[i].id, id))
                {
                    return i;
                }
            }
        }

        return 0;
    }

    /// <summary>
    /// The tutorial clear is sent first; the dialogue starts only after the server answers.
    /// </summary>
    void CheckTutorial()
    {
        if (!GameData.IsCompletedTutorial("TUTO_CAMP"))
        {
            WebServer.instance.SendTutorialClear("TUTO_CAMP", CampTutorialClear);
        }
    }

    void CampTutorialClear()
    {
        DialogueManager.instance.SetDialogue("TUTO_CAMP", DialogueManager.DialogueType.TUTORIAL, "C001", OnCompleteDialogue, false);
    }

    /// <summary>
    /// After the tutorial dialogue, shows the currency notice if the currency changed, sets the
    /// lobby popup resolution mode and rebuilds the character tab.
    /// </summary>
    void OnCompleteDialogue()
    {
        if (GameData.isChangedCurrency)
        {
            UIGlobalCurrency.instance.OpenWithCenterNotice(null, OnCompleteDisappear, null);
        }

        EssentialObjectManager.instance.SetHighPerformanceResolutionMode_LobbyPopup();
        RefreshDatas(State.CHAR);
    }

    void OnCompleteDisappear()
    {
        Lobby.instance.RefreshMenuDatas();
    }

    /// <summary>
    /// For characters, a code whose second '_'-separated part is "C3" (e.g. "X_C3") plays the
    /// SELECTUP set; other categories pass their State value as the sound type.
    /// </summary>
    void CurObjectSelectPlaySound()
    {
        switch (state)
        {
            case State.CHAR:
                {
                    if (curEquippedCode.Split('_')[1] == "C3")
                    {
                        PlaySelectSound(1, true);
                    }
                    else
                    {
                        PlaySelectSound(1);
                    }
                    break;
                }

            default:
                PlaySelectSound((int)state);
                break;
        }
    }

    /// <summary>
    /// Type 3 (PET) plays the object's "_SOUND" clip, type 1 (CHAR) a random clip from "_SELECT" or
    /// "_SELECTUP", and any other type, such as RIDE or CAPSULE, plays "_SELECT".
    /// </summary>
    void PlaySelectSound(int type_p, bool aWake = false)
    {
        if (type_p == 3)
        {
            Lobby.instance.audioManager.PlaySound(curObjData.id + "_SOUND");
        }
        else if (type_p == 1)//Char
        {
            if (aWake)
            {
                Lobby.instance.audioManager.PlayRandomSound(curObjData.id + "_SELECTUP");
            }
            else
            {
                Lobby.instance.audioManager.PlayRandomSound(curObjData.id + "_SELECT");
            }
        }
        else
        {
            Lobby.instance.audioManager.PlaySound(curObjData.id + "_SELECT");
        }
    }

}
