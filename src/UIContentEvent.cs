/*
 * Draws one tab of an event list, backed by either an event or a notice but never both. Each
 * RefreshData overload sets one source and its callback and clears the other pair. A click calls
 * the matching callback, then CheckEventNotice marks the id as read, removes it from GameData's
 * new list, refreshes the menu popup's badges and redraws this row's badge. RefreshToggle
 * highlights the label when a given id matches this row, and RefreshBadge shows a reward count for
 * the two attendance events or "N" for unread items.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIContentEvent : MonoBehaviour
{
	public UICustomButton btnEvent = null;
	public UILabel lblName = null;
	public GameObject objBadge = null;
	public UILabel lblBadge = null;
	
	/// <summary>
	/// Label colour when this row is selected; notices opened with isNotice_p get their own colour,
	/// everything else shares the default.
	/// </summary>
	private string activeHexColor = "00D176FF";

	/// <summary>
	/// Event callbacks receive only the event id, while notice callbacks below receive the whole
	/// notice data.
	/// </summary>
	public delegate void OnOpenEvent(string eventId_p);
	private OnOpenEvent onOpenEvent = null;

	public delegate void OnOpenNotice(P_NoticeData data_p);
	private OnOpenNotice onOpenNotice = null;
	
	private EventData eventData = null;
	private P_NoticeData noticeData = null;
	
	void OnDestroy()
	{
		btnEvent = null; 
		lblName = null;
		objBadge = null;
		lblBadge = null;
	}
	
	// Use this for initialization
	void Start ()
	{
		btnEvent.SetDelegateOnClick(OnClickEvent);
		btnEvent.SetButtonPressedScale(0.0f);
	}
	
	void OnClickEvent(GameObject go)
	{
		// Only one branch can match, because each RefreshData overload nulls the other source and
		// its callback.
		if (onOpenEvent != null && eventData != null)
		{
			onOpenEvent(eventData.eventId);

			CheckEventNotice(eventData.eventId);
		}
		else if (onOpenNotice != null && noticeData != null)
		{
			onOpenNotice(noticeData);
			
			CheckEventNotice(noticeData.id);
		}
	}

	public void RefreshData(EventData eventData_p, OnOpenEvent onOpenEvent_p)
	{
		gameObject.SetActive(true);

		eventData = eventData_p;
		noticeData = null;
		onOpenEvent = onOpenEvent_p;
		onOpenNotice = null;
		activeHexColor = "00D176FF";
		
		// The tab name comes from a text key built from the id, e.g. EVT_ATTENDANCE gives
		// POPUP_EVENT_TAB_NAME_EVT_ATTENDANCE. eventData_p must not be null here.
		lblName.text = TextDataManager.instance.GetText(string.Format("POPUP_EVENT_TAB_NAME_{0}", eventData.eventId));
		
		// An empty id leaves the label unselected unless the row's own id is empty.
		RefreshToggle(string.Empty);

		RefreshBadge();
	}
	
	public void RefreshData(P_NoticeData data_p, OnOpenNotice onOpenNotice_p, bool isNotice_p)
	{
		gameObject.SetActive(true);
		
		eventData = null;
		noticeData = data_p;
		onOpenEvent = null;
		onOpenNotice = onOpenNotice_p;
		activeHexColor = isNotice_p ? "1F90D8FF" : "00D176FF";
		
		lblName.text = data_p.name;
				
		RefreshToggle(string.Empty);

		// A notice's unread badge is not evaluated here; only a later RefreshBadge call checks it.
		objBadge.SetActive(false);
	}
	
	public void RefreshToggle(string eventID_p)
	{
		if ((eventData != null && eventData.eventId == eventID_p) ||
			(noticeData != null && noticeData.id == eventID_p))
		{
			lblName.color = Util.HexToColor(activeHexColor);
		}
		else
		{
			lblName.color = Util.HexToColor("667485FF");
		}
	}

	public void RefreshBadge()
	{
		// The badge is hidden and the label reset to x = -40 first; every branch that shows a
		// badge moves the label to -15 to make room.
		objBadge.SetActive(false);
		lblName.transform.localPosition = new Vector3(-40, 0, 0);		

		if (eventData != null)
		{
			// Attendance events show the count of rewards that can be received, e.g. 3 shows "3";
			// a count of zero leaves the badge hidden.
			if (eventData.eventId == "EVT_ATTENDANCE")
			{
				int receptibleCount = GameData.GetAttendanceEventReceptibleCount();
				if (receptibleCount > 0)
				{
					objBadge.SetActive(true);
					lblBadge.text = receptibleCount.ToString();
					lblName.transform.localPosition = new Vector3(-15, 0, 0);
				}
			}
			else if (eventData.eventId == "EVT_SEASONATTENDANCE")
			{
				int receptibleCount = GameData.GetSeasonAttendanceEventReceptibleCount();
				if (receptibleCount > 0)
				{
					objBadge.SetActive(true);
					lblBadge.text = receptibleCount.ToString();
					lblName.transform.localPosition = new Vector3(-15, 0, 0);
				}
			}
			else 
			{
				// 종단표시 뱃지
				bool isNoReadEventNotice = !GameOptions.GetCheckEventNotice(eventData.eventId);
				if(isNoReadEventNotice)
				{
					objBadge.SetActive(true);
					lblBadge.text = "N";
					lblName.transform.localPosition = new Vector3(-15, 0, 0);
				}
			}
		}
		else if (noticeData != null)
		{
			// 종단표시 뱃지
			bool isNoReadEventNotice = !GameOptions.GetCheckEventNotice(noticeData.id);
			if(isNoReadEventNotice)
			{
				objBadge.SetActive(true);
				lblBadge.text = "N";
				lblName.transform.localPosition = new Vector3(-15, 0, 0);
			}
		}
	}

	/// <summary>
	/// Called after a click with the clicked id, so the read mark and badge removal apply to the
	/// row just opened.
	/// </summary>
	void CheckEventNotice(string id_p)
	{
		// The read mark is saved first so the RefreshBadge call at the end sees it.
		GameOptions.SetCheckEventNotice(id_p);
		
		// 종단표시 뱃지제거
		if(GameData.newEventNoticeList.Contains(id_p) == true)
		{
			GameData.newEventNoticeList.Remove(id_p);
		}
		
		// 게임메뉴옆 뱃지 갱신
		if (UIPopupMenu.instance != null)
		{
			// The menu popup may not exist, hence the null check before refreshing its badges.
			UIPopupMenu.instance.RefreshBadges();
		}

		RefreshBadge();
	}

	public void Disable()
	{
		gameObject.SetActive(false);
	}
}
