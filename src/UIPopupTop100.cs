/*
 * Open reads GameData.top100UserDatas and hands the user count and ROW_HEIGHT to UIUtil.FillRows
 * for the row list. It then fills row i with user i and place i + 1, so the first user in the list
 * shows as place 1.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The top 100 players by score, as the last ranking request gave them, with their places.
/// </summary>
public class UIPopupTop100 : UIPopupBase
{
	private const float ROW_HEIGHT = 110f;

	private static UIPopupTop100 _instance;

	public static UIPopupTop100 instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = ResourceManager.instance.LoadResource<UIPopupTop100>("UIPopup/UIPopupTop100");
			}
			return _instance;
		}
	}

	public UILabel lblTitle;
	public List<UIContentFriend> uiContentFriends;

	protected override void OnDestroy()
	{
		base.OnDestroy();
		_instance = null;
	}

	public void Open()
	{
		base.Open();

		lblTitle.text = TextDataManager.instance.GetText("POPUP_MENU_TOP100");
		List<GameUserData> users = GameData.top100UserDatas;
		UIUtil.FillRows(uiContentFriends, users.Count, ROW_HEIGHT);
		for (int i = 0; i < users.Count; ++i)
		{
			uiContentFriends[i].RefreshData(UIContentFriend.RecordType.TOP100, users[i], i + 1);
		}
	}
}
