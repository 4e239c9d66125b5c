/*
 * Shows a popup announcing a newly unlocked object or costume, loaded once as a lazy singleton.
 * Each public open method resets the panels and effects, fills the preview texture and labels,
 * sets which buttons show, and ends in AnimatePlatform. That plays a sound and the platform
 * animation, then a coroutine starts the platform effect, pops in the badge and finally plays the
 * new-item effect. Both the start button and closing run onCompleteUnlock, which only the object
 * path sets.
 */
using System.Collections;
using UnityEngine;

public class UIGlobalUnLock : UIGlobalBase
{
    public delegate void OnCompleteUnlock();

    private static UIGlobalUnLock _instance;

    public static UIGlobalUnLock instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = ResourceManager.instance.LoadResource<UIGlobalUnLock>("UIGlobal/UIGlobalUnLock");
            }
            return _instance;
        }
    }

    /// <summary>
    /// Length in seconds of the badge scale-in tween in AnimateBadgeProcess.
    /// </summary>
    private const float BADGE_SEC = 0.2f;

    public UILabel lblTitle;

    public GameObject objBadge;
    public GameObject objNew;
    public GameObject objCrystal;

    public GameObject objPlatform;
    public UISprite[] objPlatform_Sprites;
    public Animator platformAnimator;

    public UITexture uiTexture;

    public GameObject objCostume;
    public UILabel lblCostumeName;
    public UILabel lblScoreBonusText;
    public UILabel lblScoreBonusDesc;
    public UILabel lblCostumeHelp;

    public UILabel lblCloseText;

    public GameObject objObject;
    public UILabel lblObjectName;
    public UILabel lblObjectDesc;

    public UICustomButton btnStart;

    public UILabel lblStartText;

    public UIEffect uiEffectNew;

    public UIEffect uiEffectPlatformBlue;
    public UIEffect uiEffectPlatformRed;

    /// <summary>
    /// Run on start-button click and on close; cleared by costume opens so an earlier object
    /// callback does not fire again.
    /// </summary>
    public OnCompleteUnlock onCompleteUnlock;

    /// <summary>
    /// Chooses the red platform effect for costumes and the blue one for objects in
    /// AnimateBadgeProcess.
    /// </summary>
    bool isCostume;

    protected override void OnDestroy()
    {
        base.OnDestroy();
        lblTitle = null;
        objBadge = null;
        uiTexture = null;
        objCostume = null;
        lblCostumeName = null;
        lblScoreBonusText = null;
        lblScoreBonusDesc = null;
        lblCloseText = null;
        objObject = null;
        lblObjectName = null;
        lblObjectDesc = null;

        btnStart = null;
        lblStartText = null;

        uiEffectNew = null;
        uiEffectPlatformBlue = null;
        uiEffectPlatformRed = null;

    }

    void OnClickBtnStart(GameObject Go)
    {
        if (onCompleteUnlock != null)
        {
            onCompleteUnlock();
        }
    }

    protected override void Start()
    {
        base.Start();
        btnStart.SetDelegateOnClick(OnClickBtnStart);
    }

    protected override void Close()
    {
        base.Close();
        // Runs after base.Close, so a closed object popup that was opened without the start button
        // still reports completion.
        if (onCompleteUnlock != null)
        {
            onCompleteUnlock();
        }
    }

    /// <summary>
    /// Shared with the badge coroutine, which reads them each frame to time the tween.
    /// </summary>
    float startTime;
    float endTime;
    /// <summary>
    /// With isGameStart_p true the close button is hidden, so the start button is the only way on.
    /// objectID_p must be non-empty, because its first character picks the object-type text.
    /// </summary>
    public void OpenNewObject(string objectID_p, bool isGameStart_p, OnCompleteUnlock onCompleteUnlock_p = null)
    {
        Open();

        isCostume = false;

        objBadge.gameObject.SetActive(false);
        objNew.gameObject.SetActive(true);
        objCrystal.gameObject.SetActive(false);
        objCostume.gameObject.SetActive(false);
        objObject.gameObject.SetActive(true);
        RefreshTextData();
        InitEffects();

        uiTexture.mainTexture = RenderTextureManager.instance.GetRenderTexture(UIUtil.GetCardPreviewID(objectID_p), "POPUP_UNLOCK");
        lblTitle.text = TextDataManager.instance.GetText("POPUP_UNLOCK_OBJECT_TITLE");
        lblObjectName.text = TextDataManager.instance.GetText("TEXT_OBJECT_TYPE_" + objectID_p[0]) + " - " + UIUtil.GetObjectNameText(objectID_p);
        lblObjectDesc.text = TextDataManager.instance.GetText(string.Format("POPUP_UNLOCK_OBJECT_DESC_{0}", objectID_p));

        if (isGameStart_p)
        {
            btnClose.gameObject.SetActive(false);
            btnStart.gameObject.SetActive(true);
        }
        else
        {
            btnClose.gameObject.SetActive(true);
            btnStart.gameObject.SetActive(false);
        }

        // Only this open path assigns a caller's callback. Costume opens clear it.
        onCompleteUnlock = onCompleteUnlock_p;

        objPlatform_Sprites[0].spriteName = "Popup_Unlock_Image_Platform";
        // Index 0 is the base platform sprite; the rest are extras shown only for costumes.
        for (int i = 1; i < objPlatform_Sprites.Length; i++)
        {
            objPlatform_Sprites[i].gameObject.SetActive(false);
        }

        AnimatePlatform();
    }

    public void OpenNewCostume(CostumeData costumeData_p)
    {
        Open();

        isCostume = true;

        objBadge.gameObject.SetActive(false);
        objNew.gameObject.SetActive(true);
        objCrystal.gameObject.SetActive(false);
        objCostume.gameObject.SetActive(true);
        objObject.gameObject.SetActive(false);
        btnStart.gameObject.SetActive(false);

        RefreshTextData();
        InitEffects();

        uiTexture.mainTexture = RenderTextureManager.instance.GetRenderTexture(costumeData_p.id, "POPUP_UNLOCK");
        lblTitle.text = TextDataManager.instance.GetText("POPUP_UNLOCK_COSTUME_TITLE");
        lblCostumeName.text = UIUtil.GetCostumeNameText(costumeData_p.id);
        lblScoreBonusText.text = TextDataManager.instance.GetText("POPUP_UNLOCK_COSTUME_BONUS");
        lblScoreBonusDesc.text = costumeData_p.GetCostumeAbilityDesc();
        lblCostumeHelp.text = TextDataManager.instance.GetText("POPUP_UNLOCK_COSTUME_HELP");

        btnClose.gameObject.SetActive(true);

        onCompleteUnlock = null;

        objPlatform_Sprites[0].spriteName = "UIPopupCardOpen_Image_Platform03";
        for (int i = 1; i < objPlatform_Sprites.Length; i++)
        {
            objPlatform_Sprites[i].gameObject.SetActive(true);
        }

        AnimatePlatform();
    }

    /// <summary>
    /// Returns without opening when the reward id has no costume data. The crystal changes must
    /// come after OpenNewCostume, which re-shows objNew and hides objCrystal.
    /// </summary>
    public void OpenCostumeFromReward(OpenBoxResultData data_p)
    {
        CostumeData costumeData = GameData.GetCostumeData(data_p.id);
        if (costumeData == null)
        {
            return;
        }
        OpenNewCostume(costumeData);

        if (data_p.isCrystal)
        {
            lblTitle.text = TextDataManager.instance.GetText("POPUP_UNLOCK_COSTUME_CRYSTAL_TITLE");
            // Hiding objNew also stops the new-item effect at the end of the badge animation.
            objNew.gameObject.SetActive(false);
            objCrystal.gameObject.SetActive(true);
        }
    }

    void RefreshTextData()
    {
        lblCloseText.text = TextDataManager.instance.GetText("TEXT_COMMON_CLOSE");
        lblStartText.text = TextDataManager.instance.GetText("TEXT_COMMON_START");
    }

    void InitEffects()
    {
        uiEffectNew.Init();

        uiEffectPlatformBlue.Init();
        uiEffectPlatformRed.Init();
    }

    void AnimateBadge()
    {
        // Stopping by name first means reopening the popup restarts the sequence rather than
        // running two at once.
        StopCoroutine("AnimateBadgeProcess");
        StartCoroutine("AnimateBadgeProcess");
    }

    IEnumerator AnimateBadgeProcess()
    {
        yield return new WaitForSeconds(0.5f);

        if (isCostume)
        {
            uiEffectPlatformRed.StartEffect();
        }
        else
        {
            uiEffectPlatformBlue.StartEffect();
        }

        yield return new WaitForSeconds(0.5f);

        objBadge.gameObject.SetActive(true);

        startTime = Time.time;
        endTime = startTime + BADGE_SEC;
        // Scales from 0 toward 1 with an overshoot ease while elapsed time is within BADGE_SEC.
        while (Time.time <= endTime)
        {
            objBadge.transform.localScale = Vector3.one * MathDatas.easeOutBack(Time.time - startTime, 0f, 1f, 1f, BADGE_SEC);
            yield return null;
        }
        // The last frame can fall short of the end time, so the scale is set exactly to one.
        objBadge.transform.localScale = Vector3.one;

        if (objNew.activeSelf)
        {
            uiEffectNew.StartEffect();
        }
    }

    void AnimatePlatform()
    {
        // Uses the lobby's audio when it exists, otherwise gameplay's; with neither, no sound
        // plays.
        if (Lobby.instance != null)
        {
            Lobby.instance.audioManager.PlaySound("SFX_COMMON_LOCK");
        }

        else if (GamePlay.instance != null)
        {
            GamePlay.instance.audioManager.PlaySound("SFX_COMMON_LOCK");
        }

        platformAnimator.Play("GlobalUnlock_Platform");

        AnimateBadge();
    }
}
