/*
 * Runs the lobby's pop-up menu, a lazily loaded singleton whose buttons each lead to another
 * popup. Inbox, mission and Top100 first send a web server request and open their popup only in
 * the completion callback. The event and option popups open at once, and friends shows a notice
 * instead for guest users. Tapping the cover closes the menu, and opening it refreshes the badge
 * counts on every button.
 */
using UnityEngine;

public class UIPopupMenu : UIPopupBase
{
    /// <summary>
    /// Cleared in OnDestroy so the next access to instance loads the prefab from
    /// "UIPopup/UIPopupMenu" again.
    /// </summary>
    private static UIPopupMenu _instance;

    public UICustomButton btnCover;

    public UIMenuButton btnInbox;
    public UIMenuButton btnFriend;
    public UIMenuButton btnMission;
    public UIMenuButton btnEvent;
    public UIMenuButton btnTop100;
    public UIMenuButton btnOption;

    public static UIPopupMenu instance
    {
        get
        {
            if (_instance == null)
                _instance = ResourceManager.instance.LoadResource<UIPopupMenu>("UIPopup/UIPopupMenu");

            return _instance;
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        _instance = null;

        btnCover = null;
        btnInbox = null;
        btnFriend = null;
        btnMission = null;
        btnEvent = null;
        btnTop100 = null;
        btnOption = null;
    }

    protected override void Start()
    {
        base.Start();

        btnCover.SetDelegateOnClick(OnClickCover);

        btnInbox.SetDelegateOnClick(OnClickInbox);
        btnFriend.SetDelegateOnClick(OnClickFriend);
        btnMission.SetDelegateOnClick(OnClickMission);
        btnEvent.SetDelegateOnClick(OnClickEvent);
        btnTop100.SetDelegateOnClick(OnClickTop100);
        btnOption.SetDelegateOnClick(OnClickOption);
    }

    private void OnClickCover(GameObject go)
    {
        Close();
    }

    /// <summary>
    /// The inbox popup opens only after the message list request completes and calls
    /// OnCompleteRequestMessage.
    /// </summary>
    private void OnClickInbox(GameObject go)
    {
        WebServer.instance.SendRequestMessageList(OnCompleteRequestMessage);
    }

    /// <summary>
    /// Guest users get a notice instead of the friend popup.
    /// </summary>
    private void OnClickFriend(GameObject go)
    {
        if (KakaoManager.instance.IsGuest())
        {
            UIGlobalNotice.instance.Open(TextDataManager.instance.GetText("SYSTEM_NOTICE_FRIENDPOPUP_ISGUEST"), null);
        }
        else
        {
            UIPopupFriend.instance.Open(UIPopupFriend.State.League);
        }
    }

    /// <summary>
    /// Mission data is refreshed on the server first; the popup opens on the daily tab when that
    /// call completes.
    /// </summary>
    private void OnClickMission(GameObject go)
    {
        WebServer.instance.SendRefreshMissionData(OnCompleteRefreshMissionData);
    }

    private void OnClickEvent(GameObject go)
    {
        UIPopupEvent.instance.Open(string.Empty);
    }

    private void OnClickTop100(GameObject go)
    {
        WebServer.instance.SendRequestTop100(OnCompleteRequestTop100);
    }

    private void OnClickOption(GameObject go)
    {
        UIPopupOption.instance.Open();
    }

    private void OnCompleteRequestMessage()
    {
        UIPopupInbox.instance.Open();
    }

    private void OnCompleteRefreshMissionData()
    {
        UIPopupMission.instance.Open(UIPopupMission.MissionType.DAILY);
    }

    private void OnCompleteRequestTop100()
    {
        UIPopupTop100.instance.Open();
    }

    public void Open()
    {
        base.Open();

        RefreshBadges();
    }

    /// <summary>
    /// Public so badge counts can be refreshed while the menu is open. Friend, Top100 and Option
    /// always show 0. The event badge adds receivable event rewards to the number of new event
    /// notices.
    /// </summary>
    public void RefreshBadges()
    {
        btnInbox.RefreshData("POPUP_MENU_INBOX", false, GameData.messageCount);
        btnFriend.RefreshData("POPUP_MENU_FRIEND", false, 0);
        btnMission.RefreshData("POPUP_MENU_MISSION", false, MissionManager.instance.GetTotalMissionReceptibleCount());
        btnEvent.RefreshData("POPUP_MENU_EVENT", false, GameData.GetTotalEventReceptibleCount() + GameData.newEventNoticeList.Count);
        btnTop100.RefreshData("POPUP_MENU_TOP100", false, 0);
        btnOption.RefreshData("POPUP_MENU_OPTION", false, 0);
    }

    protected override void Close()
    {
        base.Close();
    }
}
