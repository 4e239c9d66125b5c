using System.Collections.Generic;
using Google.FlatBuffers;
using LitJson;
using UnityEngine;
using WR3.Protocol;

/// <summary>
/// Guild chat over the Comm server, kept in the lobby over its screens: while the player is in a
/// guild, a button opens the chat window with the last lines, an input and how many of the guild
/// are online. Lines and presence both come as CS2C_GUILD_CHAT, whose chatData is JSON:
/// {"type":"CHAT","playerId","msg"} or {"type":"STATUS","playerId","status"}, "OFF" when gone.
/// </summary>
public class UIGuildChatPanel : MonoBehaviour
{
	public enum Status
	{
		Disable,	// in no guild: nothing shows
		Close,		// the button shows
		Open,		// the chat window shows
	}

	private const int MAX_CHAT_LINE = 50;

	public UICustomButton btnOpenGuildChat;
	public GameObject objChat;
	public UICustomButton btnCloseGuildChat;
	public UILabel lblTitle;
	public UILabel lblOnline;
	public UILabel lblChat;
	public UIInput inputChat;
	public UICustomButton btnSend;

	private Status status = Status.Disable;
	private List<string> chatLines = new List<string>();

	void Start()
	{
		btnOpenGuildChat.SetDelegateOnClick(OnClickOpen);
		btnCloseGuildChat.SetDelegateOnClick(OnClickClose);
		btnSend.SetDelegateOnClick(OnClickSend);
		EventDelegate.Add(inputChat.onSubmit, SendChat);
		if (SocketManager.instance != null)
		{
			SocketManager.instance.onReceive += OnReceive;
			// The guild's room gives the lines said in it before.
			if (GameData.guildData != null)
				SocketManager.instance.RequestGuildRoom();
		}

		RefreshStatus(GameData.guildData != null ? Status.Close : Status.Disable);
	}

	void OnDestroy()
	{
		if (SocketManager.instance != null)
		{
			SocketManager.instance.onReceive -= OnReceive;
		}
	}

	public void RefreshStatus(Status status_p)
	{
		status = status_p;
		// Leaving the guild drops its lines.
		if (status == Status.Disable)
		{
			chatLines.Clear();
		}

		RefreshBtnOpenGuildChat();
		objChat.SetActive(status == Status.Open);
		if (status == Status.Open)
		{
			lblTitle.text = TextDataManager.instance.GetText("UI_GUILD_CHAT_TITLE");
			RefreshOnline();
			RefreshChat();
		}
	}

	public void RefreshBtnOpenGuildChat()
	{
		btnOpenGuildChat.gameObject.SetActive(status == Status.Close);
	}

	private void OnClickOpen(GameObject go)
	{
		RefreshStatus(Status.Open);
	}

	private void OnClickClose(GameObject go)
	{
		RefreshStatus(Status.Close);
	}

	private void OnClickSend(GameObject go)
	{
		SendChat();
	}

	private void SendChat()
	{
		if (string.IsNullOrEmpty(inputChat.value.Trim()))
			return;

		SocketManager.instance.RequestGuildChat(inputChat.value);
		inputChat.value = string.Empty;
	}

	private void OnReceive(string type_p, MessageId messageId_p, ByteBuffer buffer_p)
	{
		if (messageId_p != MessageId.CS2C_GuildChat)
			return;

		JsonData data = JsonMapper.ToObject(CS2C_GUILD_CHAT.GetRootAsCS2C_GUILD_CHAT(buffer_p).ChatData);
		if ((string)data["type"] != "STATUS" && status != Status.Disable)
		{
			chatLines.Add(string.Format("{0} : {1}", GetUserName((string)data["playerId"]), (string)data["msg"]));
			if (chatLines.Count > MAX_CHAT_LINE)
				chatLines.RemoveAt(0);
		}

		if (status == Status.Open)
		{
			RefreshOnline();
			RefreshChat();
		}
	}

	private string GetUserName(string playerId_p)
	{
		GuildMemberData member = GameData.guildData != null ? GameData.guildData.GetGuildMemberData(playerId_p) : null;
		return member != null ? member.userName : playerId_p;
	}

	/// <summary>
	/// The presence the Comm server told (kept on GameData since its login); only the guild's members
	/// count, the player among them.
	/// </summary>
	private void RefreshOnline()
	{
		List<GuildMemberData> members = GameData.guildData.GetGuildMemberDatas();
		UserStatus userStatus;
		int count = members.FindAll(x => x.userID == WebServer.instance.userID || (GameData.userStatuses.TryGetValue(x.userID, out userStatus) && userStatus != UserStatus.OFF)).Count;
		lblOnline.text = TextDataManager.instance.GetText("UI_GUILD_CHAT_ONLINE", count, members.Count);
	}

	private void RefreshChat()
	{
		lblChat.text = string.Join("\n", chatLines.ToArray());
	}
}
