/*
 * Shows the guild screen as a vertical column of four tabs beside a content area, where exactly
 * one tab's sub-view is active at a time. Open, or a tab click, records the selected GuildTabType,
 * then refreshes the tab labels, the tab layout and toggles, and finally the content, in that
 * order. Each sub-view prefab is loaded on first use, parented under objUI and cached in a private
 * field, so later switches only toggle its activity and call RefreshData. The weekly tab differs
 * from the others: its click first asks the web server for weekly guild data and switches only
 * when that request completes.
 */
using UnityEngine;

public class UIGuildPanel : UIPanelBase
{
    public UILabel lblTitle;
    public UIGuildTab tabGuildInfo;
    public UIGuildTab tabGuildMission;
    public UIGuildTab tabGuildFairy;
    public UIGuildTab tabGuildWeekly;

    public GameObject objUI;

    #region Private Members
    /// <summary>
    /// Currently selected tab. The click handlers read it to ignore clicks on the active tab, and
    /// RefreshTabs and RefreshUI read it to lay out and fill the panel. It stays GUILD_INFO until
    /// Open is called.
    /// </summary>
    private GuildTabType tabType = GuildTabType.GUILD_INFO;

    /// <summary>
    /// Lazily created sub-views, one per tab; each is null until its tab is first shown, then
    /// reused for the panel's lifetime.
    /// </summary>
    private UIGuildInfo uiGuildInfo;
    private UIGuildMission uiGuildMission;
    private UIGuildFairy uiGuildFairy;
    private UIGuildWeekly uiGuildWeekly;
    #endregion Private Members

    public enum GuildTabType
    {
        GUILD_INFO,
        GUILD_MISSION,
        GUILD_FAIRY,
        GUILD_WEELKY,
    }

    protected override void Start()
    {
        base.Start();

        // Tab clicks are wired once here. Each handler returns early when its tab is already
        // selected, so repeated clicks neither reload nor re-run Open.
        this.tabGuildInfo.SetDelegateOnClick(this.OnClickGuildInfo);
        this.tabGuildMission.SetDelegateOnClick(this.OnClickGuildMission);
        this.tabGuildFairy.SetDelegateOnClick(this.OnClickGuildFairy);
        this.tabGuildWeekly.SetDelegateOnClick(this.OnClickGuildWeekly);
    }

    public override void Close()
    {
        base.Close();
    }

    public override void RefreshPanel()
    {
        base.RefreshPanel();

        // Unlike Open, this keeps the current tab and skips RefreshTextDatas, redrawing only the
        // tab layout, the toggles, the badge and the active sub-view.
        this.RefreshTabs();
        this.RefreshUI();
    }

    #region Click Events
    private void OnClickGuildInfo(GameObject go)
    {
        if (this.tabType == GuildTabType.GUILD_INFO)
            return;

        Open(GuildTabType.GUILD_INFO);
    }

    private void OnClickGuildMission(GameObject go)
    {
        if (this.tabType == GuildTabType.GUILD_MISSION)
            return;

        Open(GuildTabType.GUILD_MISSION);
    }

    private void OnClickGuildFairy(GameObject go)
    {
        if (this.tabType == GuildTabType.GUILD_FAIRY)
            return;

        Open(GuildTabType.GUILD_FAIRY);
    }

    private void OnClickGuildWeekly(GameObject go)
    {
        if (this.tabType == GuildTabType.GUILD_WEELKY)
            return;

        // The weekly view is not shown until the server replies, when
        // OnCompleteRequestWeeklyGuildDatas opens it. Meanwhile tabType is unchanged, so a second
        // click sends another request.
        WebServer.instance.SendRequestWeeklyGuildDatas(string.Empty, OnCompleteRequestWeeklyGuildDatas);
    }

    private void OnCompleteRequestWeeklyGuildDatas()
    {
        Open(GuildTabType.GUILD_WEELKY);
    }
    #endregion Click Events

    /// <summary>
    /// Order matters: tabType must be set before RefreshTabs and RefreshUI, which both read it to
    /// place the tabs and pick the sub-view.
    /// </summary>
    public void Open(GuildTabType tabType_p = GuildTabType.GUILD_INFO)
    {
        base.Open();

        this.tabType = tabType_p;

        this.RefreshTextDatas();
        this.RefreshTabs();
        this.RefreshUI();
    }

    private void RefreshTextDatas()
    {
        this.lblTitle.text = TextDataManager.instance.GetText("UI_GUILD_TITLE");
        this.tabGuildInfo.Init("Icon_Guild_Lobby_Tab_01",
                               TextDataManager.instance.GetText("UI_GUILD_TAB_INFO_ON"),
                               TextDataManager.instance.GetText("UI_GUILD_TAB_INFO_OFF"));

        this.tabGuildMission.Init("Icon_Guild_Lobby_Tab_02",
                                  TextDataManager.instance.GetText("UI_GUILD_TAB_MISSION_ON"),
                                  TextDataManager.instance.GetText("UI_GUILD_TAB_MISSION_OFF"));

        this.tabGuildFairy.Init("Icon_Guild_Lobby_Tab_03",
                                TextDataManager.instance.GetText("UI_GUILD_TAB_FAIRY_ON"),
                                TextDataManager.instance.GetText("UI_GUILD_TAB_FAIRY_OFF"));

        this.tabGuildWeekly.Init("Icon_Guild_Lobby_Tab_04",
                                 TextDataManager.instance.GetText("UI_GUILD_TAB_WEEKLY_ON"),
                                 TextDataManager.instance.GetText("UI_GUILD_TAB_WEEKLY_OFF"));
    }

    private void RefreshTabs()
    {
        // Stacks the tabs downward from y = 245, each 100 units below the previous one. The tab
        // right after the selected one sits 132 below instead, leaving room for the selected tab.
        // Example with GUILD_MISSION selected: info 245, mission 145, fairy 13, weekly -87. With
        // GUILD_WEELKY selected no extra gap appears, since no tab follows it.
        float posy = 0.0f;

        this.tabGuildInfo.transform.localPosition = new Vector3(0, 245, 0);
        posy = this.tabGuildInfo.transform.localPosition.y;
        this.tabGuildMission.transform.localPosition = new Vector3(0, this.tabType == GuildTabType.GUILD_INFO ? posy - 132.0f : posy - 100.0f, 0);
        posy = this.tabGuildMission.transform.localPosition.y;
        this.tabGuildFairy.transform.localPosition = new Vector3(0, this.tabType == GuildTabType.GUILD_MISSION ? posy - 132.0f : posy - 100.0f, 0);
        posy = this.tabGuildFairy.transform.localPosition.y;
        this.tabGuildWeekly.transform.localPosition = new Vector3(0, this.tabType == GuildTabType.GUILD_FAIRY ? posy - 132.0f : posy - 100.0f, 0);
        posy = this.tabGuildWeekly.transform.localPosition.y;

        this.tabGuildInfo.SetToggle(this.tabType == GuildTabType.GUILD_INFO);
        this.tabGuildMission.SetToggle(this.tabType == GuildTabType.GUILD_MISSION);
        // The mission tab's badge shows the number of receptible guild missions and is written
        // only when that count is above zero.
        if (GameData.guildData.GetReceptibleGuildMissionCount() > 0)
        {
            this.tabGuildMission.SetBadge(GameData.guildData.GetReceptibleGuildMissionCount().ToString());
        }
        this.tabGuildFairy.SetToggle(this.tabType == GuildTabType.GUILD_FAIRY);
        this.tabGuildWeekly.SetToggle(this.tabType == GuildTabType.GUILD_WEELKY);
    }

    private void DisableAllUI()
    {
        if (this.uiGuildInfo != null)
            this.uiGuildInfo.gameObject.SetActive(false);

        if (this.uiGuildMission != null)
            this.uiGuildMission.gameObject.SetActive(false);

        if (this.uiGuildFairy != null)
            this.uiGuildFairy.gameObject.SetActive(false);

        if (this.uiGuildWeekly != null)
            this.uiGuildWeekly.gameObject.SetActive(false);
    }

    private void RefreshUI()
    {
        // All cached sub-views are hidden first, so only the one chosen below stays active.
        DisableAllUI();

        switch (this.tabType)
        {
            case GuildTabType.GUILD_INFO:
                {
                    if (this.uiGuildInfo == null)
                    {
                        // First visit: load the prefab, attach it under objUI and reset its local
                        // position, rotation and scale so it sits at the content area's origin.
                        this.uiGuildInfo = ResourceManager.instance.LoadResource<UIGuildInfo>("UIPanel/UIGuildInfo");
                        this.uiGuildInfo.transform.parent = this.objUI.transform;
                        this.uiGuildInfo.transform.localPosition = Vector3.zero;
                        this.uiGuildInfo.transform.localEulerAngles = Vector3.zero;
                        this.uiGuildInfo.transform.localScale = Vector3.one;
                    }

                    this.uiGuildInfo.gameObject.SetActive(true);
                    this.uiGuildInfo.RefreshData();
                }
                break;
            case GuildTabType.GUILD_MISSION:
                {
                    if (this.uiGuildMission == null)
                    {
                        this.uiGuildMission = ResourceManager.instance.LoadResource<UIGuildMission>("UIPanel/UIGuildMission");
                        this.uiGuildMission.transform.parent = this.objUI.transform;
                        this.uiGuildMission.transform.localPosition = Vector3.zero;
                        this.uiGuildMission.transform.localEulerAngles = Vector3.zero;
                        this.uiGuildMission.transform.localScale = Vector3.one;
                    }

                    this.uiGuildMission.gameObject.SetActive(true);
                    this.uiGuildMission.RefreshData();
                }
                break;
            case GuildTabType.GUILD_FAIRY:
                {
                    if (this.uiGuildFairy == null)
                    {
                        this.uiGuildFairy = ResourceManager.instance.LoadResource<UIGuildFairy>("UIPanel/UIGuildFairy");
                        this.uiGuildFairy.transform.parent = this.objUI.transform;
                        this.uiGuildFairy.transform.localPosition = Vector3.zero;
                        this.uiGuildFairy.transform.localEulerAngles = Vector3.zero;
                        this.uiGuildFairy.transform.localScale = Vector3.one;
                        // As the camp's carousel: the circle's options, the previews on the circle and
                        // the page dots in a row of their own.
                        this.uiGuildFairy.uiCircleScroll.option = new UICircleScrollOption { radiusX = 420f, radiusY = 120f, pivotY = -60f, minScale = 0.4f, maxScale = 1f, addMaxScale = 0.2f };
                        this.uiGuildFairy.uiPreviewFairySrc.transform.parent = this.uiGuildFairy.uiCircleScroll.transform;
                        // This setup sits inside the creation branch, so the PageDots container is
                        // made once per cached fairy view and the dots are moved into it a single
                        // time.
                        Transform pageDots = new GameObject("PageDots").transform;
                        pageDots.parent = this.uiGuildFairy.transform;
                        this.uiGuildFairy.uiPageDots.ForEach(x => x.transform.parent = pageDots);
                    }

                    this.uiGuildFairy.gameObject.SetActive(true);
                    this.uiGuildFairy.RefreshData();
                }
                break;
            case GuildTabType.GUILD_WEELKY:
                {
                    if (this.uiGuildWeekly == null)
                    {
                        this.uiGuildWeekly = ResourceManager.instance.LoadResource<UIGuildWeekly>("UIPanel/UIGuildWeekly");
                        this.uiGuildWeekly.transform.parent = this.objUI.transform;
                        this.uiGuildWeekly.transform.localPosition = Vector3.zero;
                        this.uiGuildWeekly.transform.localEulerAngles = Vector3.zero;
                        this.uiGuildWeekly.transform.localScale = Vector3.one;
                    }

                    this.uiGuildWeekly.gameObject.SetActive(true);
                    this.uiGuildWeekly.RefreshData();
                }
                break;
        }
    }

    public void RefreshGuildMissionAfterReceive(MissionData data_p)
    {
        // Uses the mission sub-view directly, so it expects the mission tab to have been shown at
        // least once. Scrolling is flagged before the lobby's menu data is refreshed and before
        // the close animation for data_p starts.
        this.uiGuildMission.SetScrolling(true);
        Lobby.instance.RefreshMenuDatas();
        this.uiGuildMission.StartScrollCloseAnimation(data_p);
    }
}
