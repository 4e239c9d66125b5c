using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// The events popup: a tab for each running event, game notice and event notice. An attendance
/// event shows its days' rewards and gives the next one due; a notice opens its page in the web view.
/// </summary>
public class UIPopupEvent : UIPopupBase
{
	private const float TAB_HEIGHT = 70f;

	private static UIPopupEvent _instance;

	public static UIPopupEvent instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = ResourceManager.instance.LoadResource<UIPopupEvent>("UIPopup/UIPopupEvent");
			}
			return _instance;
		}
	}

	public List<UIContentEvent> uiContentEvents;
	public UILabel lblTitle;
	public UILabel lblDesc;
	public UICustomButton btnReceive;

	private string selectedId;

	protected override void OnDestroy()
	{
		base.OnDestroy();
		_instance = null;
	}

	protected override void Start()
	{
		base.Start();

		btnReceive.SetDelegateOnClick(OnClickReceive);
	}

	/// <summary>
	/// Shows the event eventId_p, or the first one when it is empty.
	/// </summary>
	public void Open(string eventId_p)
	{
		base.Open();

		List<EventData> events = new List<EventData>(GameData.eventDataDic.Values);
		UIUtil.FillRows(uiContentEvents, events.Count + GameData.gameNotices.Count + GameData.eventNotices.Count, TAB_HEIGHT);
		int tab = 0;
		foreach (EventData data in events)
		{
			uiContentEvents[tab++].RefreshData(data, OnOpenEvent);
		}
		foreach (P_NoticeData notice in GameData.gameNotices)
		{
			uiContentEvents[tab++].RefreshData(notice, OnOpenNotice, true);
		}
		foreach (P_NoticeData notice in GameData.eventNotices)
		{
			uiContentEvents[tab++].RefreshData(notice, OnOpenNotice, false);
		}
		RefreshBadges();

		OnOpenEvent(string.IsNullOrEmpty(eventId_p) && events.Count > 0 ? events[0].eventId : eventId_p);
	}

	private void OnOpenEvent(string eventId_p)
	{
		selectedId = eventId_p;
		RefreshTabs();

		EventData data;
		GameData.eventDataDic.TryGetValue(eventId_p ?? string.Empty, out data);
		AttendanceEventData attendance = data as AttendanceEventData;
		SeasonAttendanceEventData season = data as SeasonAttendanceEventData;

		lblTitle.text = TextDataManager.instance.GetText("POPUP_EVENT_TAB_NAME_" + eventId_p);
		if (attendance != null)
		{
			lblDesc.text = GetAttendanceText(attendance.dayIndex, attendance.recieveIndex, attendance.rewards);
		}
		else if (season != null)
		{
			lblDesc.text = GetAttendanceText(season.dayIndex, season.recieveIndex, season.rewards);
		}
		else
		{
			lblDesc.text = TextDataManager.instance.GetText("POPUP_EVENT_DESC");
		}
		btnReceive.gameObject.SetActive(GetReceptibleCount() > 0);
	}

	private void OnOpenNotice(P_NoticeData data_p)
	{
		selectedId = data_p.id;
		RefreshTabs();
		UIGlobalWebView.instance.Open(data_p.url);
	}

	private void RefreshTabs()
	{
		foreach (UIContentEvent tab in uiContentEvents)
		{
			if (tab.gameObject.activeSelf)
			{
				tab.RefreshToggle(selectedId);
			}
		}
	}

	/// <summary>
	/// One line a day: its rewards, marked received or due.
	/// </summary>
	private string GetAttendanceText(int dayIndex_p, int recieveIndex_p, List<AttendanceReward> rewards_p)
	{
		StringBuilder text = new StringBuilder();
		for (int i = 0; i < rewards_p.Count; ++i)
		{
			string state = i < recieveIndex_p ? "POPUP_EVENT_RECEIVED" : i < dayIndex_p ? "POPUP_EVENT_RECEPTIBLE" : "POPUP_EVENT_NOT_YET";
			text.AppendLine(TextDataManager.instance.GetText("POPUP_EVENT_ATTENDANCE_DAY", i + 1, string.Join(", ", rewards_p[i].rewards.ToArray()), TextDataManager.instance.GetText(state)));
		}
		return text.ToString().TrimEnd();
	}

	private int GetReceptibleCount()
	{
		switch (selectedId)
		{
			case EventData.EVT_ATTENDANCE: return GameData.GetAttendanceEventReceptibleCount();
			case EventData.EVT_SEASONATTENDANCE: return GameData.GetSeasonAttendanceEventReceptibleCount();
		}
		return 0;
	}

	private void OnClickReceive(GameObject go)
	{
		WebServer.instance.SendEvent(GameData.eventDataDic[selectedId].CreateSendEventPacket(), OnCompleteReceive, true);
	}

	/// <summary>
	/// Each tab's badge: what its event has to receive, "N" while a notice is unread.
	/// </summary>
	private void RefreshBadges()
	{
		foreach (UIContentEvent tab in uiContentEvents)
		{
			if (tab.gameObject.activeSelf)
			{
				tab.RefreshBadge();
			}
		}
	}

	/// <summary>
	/// The reward came: the currencies show it, the tabs' badges and the lobby's menu badge follow.
	/// </summary>
	private void OnCompleteReceive()
	{
		UIGlobalCurrency.instance.OpenWithCenterNotice();
		RefreshBadges();
		OnOpenEvent(selectedId);
		Lobby.instance.RefreshMenuDatas();
	}
}
