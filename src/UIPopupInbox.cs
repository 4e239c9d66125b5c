using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The inbox: the player's messages as the last message list gave them, one a row.
/// </summary>
public class UIPopupInbox : UIPopupBase
{
	private const float ROW_HEIGHT = 60f;

	private static UIPopupInbox _instance;

	public static UIPopupInbox instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = ResourceManager.instance.LoadResource<UIPopupInbox>("UIPopup/UIPopupInbox");
			}
			return _instance;
		}
	}

	public UILabel lblTitle;
	public UILabel lblEmpty;
	public List<UILabel> lblMessages;

	protected override void OnDestroy()
	{
		base.OnDestroy();
		_instance = null;
	}

	/// <summary>
	/// A row: who sent it (the title of a system message), its text and its rewards.
	/// </summary>
	public void Open()
	{
		base.Open();

		List<MessageData> messages = GameData.messageDataList;
		lblTitle.text = TextDataManager.instance.GetText("POPUP_MENU_INBOX");
		lblEmpty.gameObject.SetActive(messages.Count == 0);
		lblEmpty.text = TextDataManager.instance.GetText("POPUP_INBOX_EMPTY");

		UIUtil.FillRows(lblMessages, messages.Count, ROW_HEIGHT);
		for (int i = 0; i < messages.Count; ++i)
		{
			lblMessages[i].text = string.Format("{0}: {1} [{2}]", messages[i].IsSystemMessage() ? messages[i].title : messages[i].nickName, messages[i].text, string.Join(", ", messages[i].rewards.ToArray()));
		}
	}
}
