/*
 * Builds the main lobby screen: user info, the three mode buttons, the camp, shop and guild
 * buttons with their badges and speech bubbles, and the banners. Open runs a full refresh of every
 * part, while RefreshPanel updates only user info, badges and banners. Camp, shop and guild
 * buttons are gated by tutorial progress, and the guild also by GameData.isClearBeginnerCondition.
 * When one of these buttons becomes available, it plays an appear animation in a coroutine while
 * the cover object is shown. Button clicks are forwarded to Lobby.instance, which performs the
 * actual navigation.
 */
using System.Collections;
using UnityEngine;

public class UILobby : UIPanelBase
{
    public UILobbyUserInfo userInfo;
    public UILobbyButtonStory uiStoryButton;
    public UILobbyButtonChampionship uiChampionshipButton;
    public UILobbyButtonSpecial uiSpecialButton;
    public UICustomButton btnCamp;
    public Animator animatorCamp;
    public UILabel lblCamp;
    public GameObject objDisabledCamp;
    public UILabel lblDisabledCamp;
    public GameObject objBadgeCamp;
    public GameObject objBubbleCamp;
    public UILabel lblCampBubble;

    public UICustomButton btnShop;
    public Animator animatorShop;
    public UILabel lblShop;
    public GameObject objDisabledShop;
    public UICustomButton btnDisableShop;
    public UILabel lblDisabledShop;
    public GameObject objBadgeShop;
    public GameObject objBubbleShop;
    public UILabel lblShopBubble;

    public UICustomButton btnGuild;
    public Animator animatorGuild;
    public UILabel lblGuild;
    public GameObject objDisabledGuild;
    public UICustomButton btnDisableGuild;
    public UILabel lblDisabledGuild;
    public GameObject objBadgeGuild;
    public GameObject objBubbleGuild;
    public UILabel lblGuildBubble;
    public GameObject objGuildIcon;
    public UISprite sprGuildIcon;

    public UILobbyBox uiLobbyBox;
    public UILobbyBanner uiLobbyBanner;
    public UILobbyBannerLeft uiLobbyBannerLeft;
    public GameObject cover;

    /// <summary>
    /// Stored by Open before any refresh runs, because RefreshChampionshipData and
    /// RefreshSpecialData pass it to their buttons' Init. Later public calls to those methods reuse
    /// the last stored value.
    /// </summary>
    private bool isInit = false;

    protected override void OnDestroy()
    {
        base.OnDestroy();

        // Clears the serialized references once the base class has done its own teardown.
        this.userInfo = null;
        this.btnCamp = null;
        this.animatorCamp = null;
        this.lblCamp = null;
        this.objDisabledCamp = null;
        this.lblDisabledCamp = null;
        this.objBadgeCamp = null;
        this.objBubbleCamp = null;
        this.lblCampBubble = null;
        this.btnShop = null;
        this.animatorShop = null;
        this.lblShop = null;
        this.objDisabledShop = null;
        this.btnDisableShop = null;
        this.lblDisabledShop = null;
        this.objBadgeShop = null;
        this.objBubbleShop = null;
        this.lblShopBubble = null;
        this.btnGuild = null;
        this.animatorGuild = null;
        this.lblGuild = null;
        this.objDisabledGuild = null;
        this.btnDisableGuild = null;
        this.lblDisabledGuild = null;
        this.objBadgeGuild = null;
        this.objBubbleGuild = null;
        this.lblGuildBubble = null;
        this.objGuildIcon = null;
        this.sprGuildIcon = null;
        this.uiLobbyBox = null;
        this.cover = null;
    }

    protected override void Start()
    {
        base.Start();

        this.btnCamp.SetDelegateOnClick(this.OnClickCamp);
        this.btnShop.SetDelegateOnClick(this.OnClickShop);
        // The enabled and disabled variants of the shop and guild buttons share one handler each;
        // the camp has no disabled-state button wired here.
        this.btnDisableShop.SetDelegateOnClick(this.OnClickShop);
        this.btnGuild.SetDelegateOnClick(this.OnClickGuild);
        this.btnDisableGuild.SetDelegateOnClick(this.OnClickGuild);
    }

    #region Click Events
    private void OnClickStory(string stageID_p)
    {
        Lobby.instance.GoStory(stageID_p);
    }

    private void OnClickChampionship()
    {
        Lobby.instance.GoChampionship();
    }

    private void OnClickSpecial()
    {
        Lobby.instance.GoSpecial();
    }

    private void OnClickCamp(GameObject go)
    {
        Lobby.instance.GoCamp(string.Empty);
    }

    private void OnClickShop(GameObject go)
    {
        Lobby.instance.GoShop(string.Empty);
    }

    private void OnClickGuild(GameObject go)
    {
        Lobby.instance.GoGuild();
    }
    #endregion Click Events

    public void Open(bool isInit_p = false)
    {
        base.Open();

        this.isInit = isInit_p;

        this.RefreshTextDatas();
        this.userInfo.RefreshData();
        this.RefreshStoryData();
        this.RefreshChampionshipData();
        this.RefreshSpecialData();
        this.RefreshCampButton();
        this.RefreshCampBadge();
        this.RefreshShopButton();
        this.RefreshShopBadge();
        this.RefreshGuildButton();
        this.RefreshGuildBadge();
        this.RefreshGuildIcon();
        this.RefreshGuildData();
        this.RefreshLobbyBanner();

        this.cover.gameObject.SetActive(false);

        // Only when isInit_p is false are the three mode buttons snapped to their local origin; an
        // initial open leaves their positions as they are.
        if (isInit_p == false)
        {
            this.uiStoryButton.transform.localPosition = Vector3.zero;
            this.uiChampionshipButton.transform.localPosition = Vector3.zero;
            this.uiSpecialButton.transform.localPosition = Vector3.zero;
        }
    }

    public override void RefreshPanel()
    {
        base.RefreshPanel();

        // A lighter refresh than Open: labels, mode buttons, camp, shop and guild buttons and the
        // guild icon are not rebuilt. Tutorial-driven button state therefore changes only on Open
        // or RefreshGuildData.
        this.userInfo.RefreshData();
        this.RefreshCampBadge();
        this.RefreshShopBadge();
        this.RefreshGuildBadge();
        this.RefreshLobbyBanner();
    }

    private void RefreshTextDatas()
    {
        this.lblCamp.text = TextDataManager.instance.GetText("UI_LOBBY_CAMP");
        this.lblDisabledCamp.text = TextDataManager.instance.GetText("UI_LOBBY_CAMP");
        this.lblCampBubble.text = TextDataManager.instance.GetText("UI_LOBBY_CAMP_BUBBLE");
        this.lblShop.text = TextDataManager.instance.GetText("UI_LOBBY_SHOP");
        this.lblDisabledShop.text = TextDataManager.instance.GetText("UI_LOBBY_SHOP");
        this.lblShopBubble.text = TextDataManager.instance.GetText("UI_LOBBY_SHOP_BUBBLE");
        this.lblGuild.text = TextDataManager.instance.GetText("UI_LOBBY_GUILD");
        this.lblDisabledGuild.text = TextDataManager.instance.GetText("UI_LOBBY_GUILD");
        this.lblGuildBubble.text = TextDataManager.instance.GetText("UI_LOBBY_GUILD_BUBBLE");
    }

    private void RefreshStoryData()
    {
        this.uiStoryButton.Init(OnClickStory);
    }

    public void RefreshChampionshipData()
    {
        this.uiLobbyBox.RefreshBox();
        this.uiChampionshipButton.Init(this.isInit, OnClickChampionship);
    }

    public void StartChangeLeagueAnimation()
    {
        this.uiChampionshipButton.StartChangeLeagueAnimation();
    }

    public void RefreshSpecialData()
    {
        this.uiSpecialButton.Init(this.isInit, OnClickSpecial);
    }

    private void RefreshCampButton()
    {
        // The camp button never plays its appear animation here. Before TUTO_START is completed it
        // stays hidden behind its disabled placeholder, and the appear sequence runs only through
        // the public OpenCampButton.
        if (GameData.IsCompletedTutorial("TUTO_START"))
        {
            this.btnCamp.gameObject.SetActive(true);
            this.objDisabledCamp.SetActive(false);

            this.animatorCamp.Play("UILobby_Camp_Idle");
        }
        else
        {
            this.btnCamp.gameObject.SetActive(false);
            this.objDisabledCamp.SetActive(true);
        }
    }

    public void OpenCampButton()
    {
        // Coroutines are started by name so that StopCoroutine with the same name can end a run
        // still in progress. A repeated call restarts the sequence instead of running two at once.
        base.StopCoroutine("OpenCampButtonProcess");
        base.StartCoroutine("OpenCampButtonProcess");
    }

    private IEnumerator OpenCampButtonProcess()
    {
        // Timeline: the cover, the disabled placeholder and the button are shown together while
        // the appear animation plays. After 0.7 s the cover and placeholder go away, and after a
        // further 1.2 s (1.9 s in total) the lobby checks for login notice popups before the camp
        // badge is refreshed.
        this.cover.gameObject.SetActive(true);
        this.objDisabledCamp.SetActive(true);
        this.btnCamp.gameObject.SetActive(true);

        this.animatorCamp.Play("UILobby_Camp_Appear");

        yield return new WaitForSeconds(0.7f);

        this.cover.gameObject.SetActive(false);
        this.objDisabledCamp.SetActive(false);

        yield return new WaitForSeconds(1.2f);

        Lobby.instance.CheckNoticePopupAtLogin();

        this.RefreshCampBadge();
    }

    private void RefreshCampBadge()
    {
        // The badge follows GameData.IsPossibleUnlockObject; the bubble stays visible until
        // TUTO_CAMP is completed.
        this.objBadgeCamp.gameObject.SetActive(GameData.IsPossibleUnlockObject());
        this.objBubbleCamp.gameObject.SetActive(GameData.IsCompletedTutorial("TUTO_CAMP") == false);
    }

    private void RefreshShopButton()
    {
        // Unlike the camp, a shop whose tutorial is incomplete replays its appear sequence on
        // every call, which means on every Open until TUTO_SHOP is completed.
        if (GameData.IsCompletedTutorial("TUTO_SHOP"))
        {
            this.btnShop.gameObject.SetActive(true);
            this.objDisabledShop.SetActive(false);
            this.animatorShop.Play("UILobby_Shop_Idle");
        }
        else
        {
            this.OpenShopButton();
        }
    }

    private void OpenShopButton()
    {
        base.StopCoroutine("OpenShopButtonProcess");
        base.StartCoroutine("OpenShopButtonProcess");
    }

    private IEnumerator OpenShopButtonProcess()
    {
        // Same pattern as the camp sequence but shorter: the cover and placeholder are dropped
        // after 0.5 s and the shop badge is refreshed, with no notice check.
        this.cover.gameObject.SetActive(true);
        this.objDisabledShop.SetActive(true);
        this.btnShop.gameObject.SetActive(true);

        this.animatorShop.Play("UILobby_Shop_Appear");

        yield return new WaitForSeconds(0.5f);

        this.cover.gameObject.SetActive(false);
        this.objDisabledShop.SetActive(false);

        this.RefreshShopBadge();
    }

    private void RefreshShopBadge()
    {
        this.objBadgeShop.gameObject.SetActive(GameData.IsShowShopBadge());
        this.objBubbleShop.gameObject.SetActive(GameData.IsCompletedTutorial("TUTO_SHOP") == false);
    }

    private void RefreshGuildButton()
    {
        // Two gates. Without the beginner condition, the button stays hidden behind its
        // placeholder regardless of tutorial state. With it, an incomplete TUTO_GUILD replays the
        // appear sequence, as the shop does.
        if (GameData.isClearBeginnerCondition)
        {
            if (GameData.IsCompletedTutorial("TUTO_GUILD"))
            {
                this.btnGuild.gameObject.SetActive(true);
                this.objDisabledGuild.SetActive(false);
                this.animatorGuild.Play("UILobby_Guild_Idle");
            }
            else
            {
                this.OpenGuildButton();
            }
        }
        else
        {
            this.btnGuild.gameObject.SetActive(false);
            this.objDisabledGuild.SetActive(true);
        }
    }

    private void OpenGuildButton()
    {
        base.StopCoroutine("OpenGuildButtonProcess");
        base.StartCoroutine("OpenGuildButtonProcess");
    }

    private IEnumerator OpenGuildButtonProcess()
    {
        this.cover.gameObject.SetActive(true);
        this.objDisabledGuild.SetActive(true);
        this.btnGuild.gameObject.SetActive(true);

        this.animatorGuild.Play("UILobby_Guild_Appear");

        yield return new WaitForSeconds(0.5f);

        this.cover.gameObject.SetActive(false);
        this.objDisabledGuild.SetActive(false);

        this.RefreshGuildBadge();
    }

    private void RefreshGuildBadge()
    {
        // The guild badge is always hidden here; only the bubble depends on state, showing until
        // TUTO_GUILD is completed.
        this.objBadgeGuild.gameObject.SetActive(false);
        this.objBubbleGuild.gameObject.SetActive(GameData.IsCompletedTutorial("TUTO_GUILD") == false);
    }

    private void RefreshGuildIcon()
    {
        // A null GameData.guildData hides the icon; otherwise GuildData.GetGuildIconSpriteName
        // derives the sprite name from the stored guildIcon value.
        if (GameData.guildData != null)
        {
            this.objGuildIcon.gameObject.SetActive(true);
            this.sprGuildIcon.spriteName = GuildData.GetGuildIconSpriteName(GameData.guildData.guildIcon);
        }
        else
        {
            this.objGuildIcon.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Public entry point for guild changes. It goes through RefreshGuildButton, so it may restart
    /// the guild appear sequence while TUTO_GUILD is still incomplete.
    /// </summary>
    public void RefreshGuildData()
    {
        this.RefreshGuildButton();
        this.RefreshGuildBadge();
        this.RefreshGuildIcon();
    }

    private void RefreshLobbyBanner()
    {
        this.uiLobbyBanner.RefreshData();
        this.uiLobbyBannerLeft.RefreshData();
    }

    public void AppearButtons()
    {
        base.StopCoroutine("ButtonAppearProcess");
        base.StartCoroutine("ButtonAppearProcess");
    }

    private IEnumerator ButtonAppearProcess()
    {
        // The three mode buttons start their own appear processes with 0, 0.15 and 0.3 s delays.
        // Only the last one receives OnCompleteButtonAppearProcess, so the cover stays up until
        // the special button's process reports completion. The coroutine itself ends after one
        // frame.
        this.cover.gameObject.SetActive(true);

        this.uiStoryButton.StartAppearProcess(0f, null);
        this.uiChampionshipButton.StartAppearProcess(0.15f, null);
        this.uiSpecialButton.StartAppearProcess(0.3f, OnCompleteButtonAppearProcess);

        yield return null;
    }

    private void OnCompleteButtonAppearProcess()
    {
        this.cover.gameObject.SetActive(false);
    }
}
