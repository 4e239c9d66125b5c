using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The friends popup: this league term's friends by score, each with a gift button while a gift
/// can go to them, and how many gifts are left today.
/// </summary>
public class UIPopupFriend : UIPopupBase
{
	public enum State
	{
		League,
	}

	private const float ROW_HEIGHT = 110f;

	private static UIPopupFriend _instance;

	public static UIPopupFriend instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = ResourceManager.instance.LoadResource<UIPopupFriend>("UIPopup/UIPopupFriend");
			}
			return _instance;
		}
	}

	public UILabel lblTitle;
	public UILabel lblSendCount;
	public List<UIContentFriend> uiContentFriends;

	protected override void OnDestroy()
	{
		base.OnDestroy();
		_instance = null;
	}

	/// <summary>
	/// The friends' standings are asked for first.
	/// </summary>
	public void Open(State state_p)
	{
		base.Open();

		lblTitle.text = TextDataManager.instance.GetText("POPUP_MENU_FRIEND");
		WebServer.instance.SendRefreshTermRecord(RefreshFriends);
	}

	private void RefreshFriends()
	{
		List<GameUserData> friends = GameData.GetChampionshipFriendRankingList();
		UIUtil.FillRows(uiContentFriends, friends.Count, ROW_HEIGHT);
		for (int i = 0; i < friends.Count; ++i)
		{
			uiContentFriends[i].RefreshData(UIContentFriend.RecordType.LEAGUE, friends[i], i + 1);
		}
		RefreshSendCount();
	}

	/// <summary>
	/// A gift went: the gift buttons and the count left follow.
	/// </summary>
	public void RefreshAfterSendGameMessage()
	{
		foreach (UIContentFriend row in uiContentFriends)
		{
			if (row.gameObject.activeSelf)
			{
				row.RefreshGiftButton();
			}
		}
		RefreshSendCount();
	}

	private void RefreshSendCount()
	{
		lblSendCount.text = TextDataManager.instance.GetText("POPUP_FRIEND_SEND_COUNT", GameData.sendMsgLeftCount);
	}
}
