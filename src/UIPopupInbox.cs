using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The inbox: the player's messages as the last message list gave them, one a row with its receive
/// button, and a button that receives them all.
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
	public List<UICustomButton> btnReceives;
	public UICustomButton btnReceiveAll;

	protected override void OnDestroy()
	{
		base.OnDestroy();
		_instance = null;
	}

	protected override void Start()
	{
		base.Start();

		btnReceiveAll.SetDelegateOnClick(go => Accept(GameData.messageDataList));
	}

	/// <summary>
	/// A row: who sent it (the title of a system message), its text and its rewards.
	/// </summary>
	public void Open()
	{
		base.Open();

		RefreshMessages();
	}

	private void RefreshMessages()
	{
		List<MessageData> messages = GameData.messageDataList;
		lblTitle.text = TextDataManager.instance.GetText("POPUP_MENU_INBOX");
		lblEmpty.gameObject.SetActive(messages.Count == 0);
		lblEmpty.text = TextDataManager.instance.GetText("POPUP_INBOX_EMPTY");

		btnReceiveAll.gameObject.SetActive(messages.Count > 0);

		UIUtil.FillRows(lblMessages, messages.Count, ROW_HEIGHT);
		UIUtil.FillRows(btnReceives, messages.Count, ROW_HEIGHT);
		for (int i = 0; i < messages.Count; ++i)
		{
			MessageData message = messages[i];
			lblMessages[i].text = string.Format("{0}: {1} [{2}]", message.IsSystemMessage() ? message.title : message.nickName, message.text, string.Join(", ", message.rewards.ToArray()));
			btnReceives[i].SetDelegateOnClick(go => Accept(new List<MessageData> { message }));
		}
	}

	private void Accept(List<MessageData> messages_p)
	{
		WebServer.instance.SendAcceptMessage(messages_p.ConvertAll(x => x.id), OnCompleteAccept);
	}

	/// <summary>
	/// The rewards came: the inbox, the currencies and the menu's badges follow.
	/// </summary>
	private void OnCompleteAccept()
	{
		RefreshMessages();
		UIPopupMenu.instance.RefreshBadges();
		Lobby.instance.RefreshMenuDatas();
		if (GameData.isChangedCurrency)
		{
			UIGlobalCurrency.instance.OpenWithCenterNotice();
		}
	}
}
