/*
 * Runs SocketManager against an in-process GameServer.Server on free ports, covering its Lobby,
 * Game and Comm connections. The manager's onReceive records every message and the thread it ran
 * on. Second players are bare connectors whose parsers fill their own locked lists. Until steps
 * engine frames in real time for up to five seconds, since replies travel over real sockets. The
 * helpers build on each other: CreateRoom connects the host to Lobby, JoinAsGuest puts a guest in
 * that room, and StartMatch readies the guest and starts the match so both reach the Game server.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Google.FlatBuffers;
using UnityEngine;
using WR3.Protocol;
using Xunit;

/// <summary>SocketManager against the server stand-in, started in-process on free ports.</summary>
public class SocketManagerTests : EngineTest
{
	/// <summary>
	/// Not readonly, because the reconnect test replaces it with a new server on the same ports.
	/// </summary>
	GameServer.Server server = new GameServer.Server();
	readonly SocketManager manager;
	readonly List<KeyValuePair<MessageId, ByteBuffer>> received = new List<KeyValuePair<MessageId, ByteBuffer>>();
	/// <summary>
	/// Thread ids of the onReceive calls. A test compares them with the test thread's id.
	/// </summary>
	readonly List<int> threads = new List<int>();

	public SocketManagerTests()
	{
		server.Start(new GameServer.ServerOptions { FreePorts = true });
		manager = new GameObject("SocketManager").AddComponent<SocketManager>();
		// The player the manager tells the Lobby server of comes from the game data; errors show in
		// the system popup.
		manager.playerId = "host";
		WebServer.instance.userID = "host";
		GameData.nickname = "Host";
		GameData.playSettingList = new List<PlaySetting> { new PlaySetting() };
		GameData.curTeamIndex = 0;
		GameData.championshipPartyRoomData = null;
		LoadTexts();
		// Addresses and keys are read from the server after Start, once its ports have been
		// chosen.
		manager.lobbySvrAddr = server.LobbyAddress;
		manager.lobbySvrKey = server.LobbyKey;
		manager.gameSvrAddr = server.GameAddress;
		manager.gameSvrKey = server.GameKey;
		manager.battleType = "COOP";
		manager.onReceive = (type, id, buffer) =>
		{
			threads.Add(Thread.CurrentThread.ManagedThreadId);
			received.Add(new KeyValuePair<MessageId, ByteBuffer>(id, buffer));
		};
	}

	/// <summary>The text tables, as the boot reads them.</summary>
	public static void LoadTexts()
	{
		// The text object survives scene loads. The KOR check skips reading when the tables are
		// already loaded, so repeated setups read them only once.
		TextDataManager texts = new GameObject("TextDataManager").AddComponent<TextDataManager>();
		UnityEngine.Object.DontDestroyOnLoad(texts.gameObject);
		if (TextDataManager.textDatas_lang.ContainsKey("KOR") == false)
		{
			texts.ReadSystemText();
			texts.ReadText();
		}
	}

	public override void Dispose()
	{
		base.Dispose();
		server.Stop();
	}

	// Runs frames until the condition holds; socket replies arrive in real time.
	static void Until(Func<bool> condition_p)
	{
		DateTime end = DateTime.Now.AddSeconds(5);
		while (!condition_p())
		{
			// On timeout, the failure message lists the recorded engine exceptions, so it shows
			// what went wrong during the frames.
			Assert.True(DateTime.Now < end, "timed out " + string.Join("\n", EngineLoop.exceptions));
			EngineLoop.Frame();
			// A short sleep between frames gives the socket threads time to deliver.
			Thread.Sleep(2);
		}
	}

	ByteBuffer Last(MessageId id_p)
	{
		// Scans from the end, so the newest message with that id wins. Returns null when none has
		// arrived yet.
		for (int i = received.Count - 1; i >= 0; i--)
			if (received[i].Key == id_p) return received[i].Value;
		return null;
	}

	GameRoom CreateRoom()
	{
		manager.RequestConnectLobby();
		// For these tests, connecting the host to Lobby is enough for a room to be created. The
		// room is read from the newest change notice.
		Until(() => Last(MessageId.LS2C_NotifyChangeRoomInfo) != null);
		return LS2C_NOTIFY_CHANGE_ROOM_INFO.GetRootAsLS2C_NOTIFY_CHANGE_ROOM_INFO(Last(MessageId.LS2C_NotifyChangeRoomInfo)).RoomInfo.Value;
	}

	// A second player, straight through a connector: keeps the messages that reach him.
	SocketConnector Guest(string type_p, string address_p, string key_p, List<KeyValuePair<MessageId, ByteBuffer>> got_p)
	{
		SocketConnector guest = new SocketConnector();
		// This parser and Got both lock the list, so Until never reads it in the middle of an add.
		guest.packetParser = (type, id, body) => { lock (got_p) got_p.Add(new KeyValuePair<MessageId, ByteBuffer>(id, new ByteBuffer(body))); };
		// address_p must be host:port. Without a colon, address[1] throws.
		string[] address = address_p.Split(':');
		guest.Connect(type_p, address[0], int.Parse(address[1]), key_p);
		Until(() => guest.isConnected);
		return guest;
	}

	static bool Got(List<KeyValuePair<MessageId, ByteBuffer>> got_p, MessageId id_p, Func<ByteBuffer, bool> match_p)
	{
		lock (got_p)
			return got_p.Exists(m => m.Key == id_p && match_p(m.Value));
	}

	static byte[] Finish(FlatBufferBuilder b_p, int root_p)
	{
		b_p.Finish(root_p);
		// SizedByteArray returns only the finished bytes, not the builder's whole backing buffer.
		return b_p.SizedByteArray();
	}

	static byte[] LoginBody(bool lobby_p)
	{
		FlatBufferBuilder b = new FlatBufferBuilder(64);
		Offset<Login> login = Login.CreateLogin(b, b.CreateString("guest"), b.CreateString("t"));
		// The same login table is wrapped in either the Lobby or the Game login request, chosen by
		// lobby_p.
		return Finish(b, lobby_p ? C2LS_REQUEST_LOGIN.CreateC2LS_REQUEST_LOGIN(b, login).Value : C2GS_REQUEST_LOGIN.CreateC2GS_REQUEST_LOGIN(b, login).Value);
	}

	SocketConnector JoinAsGuest(string roomNumber_p, List<KeyValuePair<MessageId, ByteBuffer>> got_p)
	{
		SocketConnector guest = Guest(SocketConnector.TYPE_LOBBY, server.LobbyAddress, server.LobbyKey, got_p);
		// Login goes first on the same connection, then the join request for the host's room
		// number.
		guest.Send(MessageId.C2LS_RequestLogin, LoginBody(true));
		FlatBufferBuilder b = new FlatBufferBuilder(64);
		// Strings are created before the GamePlayer and join tables are built, since FlatBuffers
		// cannot create a string inside an open table.
		StringOffset number = b.CreateString(roomNumber_p);
		Offset<GamePlayer> player = GamePlayer.CreateGamePlayer(b, b.CreateString("guest"));
		guest.Send(MessageId.C2LS_RequestJoinRoom, Finish(b, C2LS_REQUEST_JOIN_ROOM.CreateC2LS_REQUEST_JOIN_ROOM(b, player, number).Value));
		// Waits on the host's list, not the guest's: the host seeing the guest's slot appear means
		// the join took effect.
		Until(() => Last(MessageId.LS2C_CharacterSlotAppear) != null);
		return guest;
	}

	[Fact]
	public void CreatingARoomGivesTheRoomOnTheMainThread()
	{
		GameRoom room = CreateRoom();
		// Room numbers are six characters long.
		Assert.Equal(6, room.RoomNumber.Length);
		Assert.Equal("COOP", room.GameType);
		Assert.Equal(1, room.PlayerListLength);
		Assert.Equal("host", room.PlayerList(0).Value.PlayerId);
		Assert.Equal("Host", room.PlayerList(0).Value.NickName);
		Assert.True(room.PlayerList(0).Value.IsLeader);
		// Every onReceive call ran on the thread driving the frames, which is the test thread.
		Assert.All(threads, t => Assert.Equal(Thread.CurrentThread.ManagedThreadId, t));
	}

	[Fact]
	public void AGuestJoinsChatsAndTheStartWaitsForHisReady()
	{
		string number = CreateRoom().RoomNumber;
		List<KeyValuePair<MessageId, ByteBuffer>> guest = new List<KeyValuePair<MessageId, ByteBuffer>>();
		JoinAsGuest(number, guest);
		Assert.Equal("guest", LS2C_CHARACTER_SLOT_APPEAR.GetRootAsLS2C_CHARACTER_SLOT_APPEAR(Last(MessageId.LS2C_CharacterSlotAppear)).Player.Value.PlayerId);

		manager.RequestChat(ChatType.ChatType_Normal, "hello");
		Until(() => Last(MessageId.LS2C_Chat) != null);
		LS2C_CHAT chat = LS2C_CHAT.GetRootAsLS2C_CHAT(Last(MessageId.LS2C_Chat));
		Assert.Equal("host", chat.PlayerId);
		Assert.Equal("hello", chat.Msg);
		// The guest's copy of the chat arrives on his own connector and is waited for separately.
		Until(() => Got(guest, MessageId.LS2C_Chat, bb => LS2C_CHAT.GetRootAsLS2C_CHAT(bb).Msg == "hello"));

		bool cancelled = false;
		// The guest never readied, so the server refuses the start. The refusal callback sets
		// cancelled, and the error text is the ERROR_NUMBER message formatted with the server's
		// not-ready code.
		manager.RequestStartMatch(() => cancelled = true);
		Until(() => cancelled);
		Assert.Equal(string.Format(SocketErrorMsg.GetErrStr(SocketErrCode.ERROR_NUMBER), GameServer.LobbyService.ERR_NOT_READY), manager.lastErrorText);
	}

	[Fact]
	public void ServerClosingIsShownAsADisconnect()
	{
		CreateRoom();
		// Stopping the server drops the host's Lobby link, which is reported with the DISCONNECT
		// text.
		server.Stop();
		Until(() => manager.lastErrorText != null);
		Assert.Equal(SocketErrorMsg.GetErrStr(SocketErrCode.DISCONNECT), manager.lastErrorText);
		Assert.False(manager.IsConnected(SocketConnector.TYPE_LOBBY));
	}

	[Fact]
	public void RefusedConnectionIsShownAsADisconnect()
	{
		// With nothing listening, the connect fails and shows the same DISCONNECT text as a
		// dropped link.
		server.Stop();
		manager.RequestConnectLobby();
		Until(() => manager.lastErrorText != null);
		Assert.Equal(SocketErrorMsg.GetErrStr(SocketErrCode.DISCONNECT), manager.lastErrorText);
	}

	[Fact]
	public void OkOnALostLinkConnectsAgainOnTheSamePortsAndKeysAndSendsWhatWaited()
	{
		// Comm is connected as well, so both links drop when the server stops.
		manager.ConnectComm(server.CommAddress, server.CommKey);
		CreateRoom();
		server.Stop();
		Until(() => !manager.IsConnected(SocketConnector.TYPE_COMM) && !manager.IsConnected(SocketConnector.TYPE_LOBBY));
		Assert.Equal(SocketErrorMsg.GetErrStr(SocketErrCode.DISCONNECT), UISystemPopup.instance.lblText.text);
		// The guild chat is requested while offline. The test expects it to be sent once Comm is
		// back.
		manager.RequestGuildChat("back again");
		// The new server reuses the ports and keys the manager still holds. Port reads each port
		// back from its address.
		server = new GameServer.Server();
		server.Start(new GameServer.ServerOptions { FreePorts = true, CommPort = Port(manager.commSvrAddr), LobbyPort = Port(manager.lobbySvrAddr),
			CommKey = manager.commSvrKey, LobbyKey = manager.lobbySvrKey });

		// Tapping OK on the disconnect popup is what makes the manager connect again.
		UICamera.Tap(UISystemPopup.instance.btnOk.gameObject);
		Until(() => ChatData().Contains("{\"type\":\"CHAT\",\"playerId\":\"host\",\"msg\":\"back again\"}"));
		Until(() => manager.IsConnected(SocketConnector.TYPE_LOBBY));
		// The new server has no room for the host, so leaving is answered with the not-in-room
		// error.
		manager.RequestLeaveRoom();
		Until(() => Last(MessageId.LS2C_NotifyError) != null);
		Assert.Equal(string.Format(SocketErrorMsg.GetErrStr(SocketErrCode.ERROR_NUMBER), GameServer.LobbyService.ERR_NOT_IN_ROOM), manager.lastErrorText);
	}

	static int Port(string address_p)
	{
		return int.Parse(address_p.Substring(address_p.LastIndexOf(':') + 1));
	}

	// A guest joins the host's room, gets ready and the host starts the match.
	void StartMatch(List<KeyValuePair<MessageId, ByteBuffer>> guest_p)
	{
		SocketConnector guestLobby = JoinAsGuest(CreateRoom().RoomNumber, guest_p);
		FlatBufferBuilder ready = new FlatBufferBuilder(16);
		// The ready toggle has no fields, so its table is started and ended empty.
		C2LS_REQUEST_TOGGLE_GAME_READY.StartC2LS_REQUEST_TOGGLE_GAME_READY(ready);
		guestLobby.Send(MessageId.C2LS_RequestToggleGameReady, Finish(ready, C2LS_REQUEST_TOGGLE_GAME_READY.EndC2LS_REQUEST_TOGGLE_GAME_READY(ready).Value));
		// The host sees the guest's slot change, and its state must now be Ready.
		Until(() => Last(MessageId.LS2C_CharacterSlotChange) != null);
		Assert.Equal(PlayerState.PlayerState_Ready, LS2C_CHARACTER_SLOT_CHANGE.GetRootAsLS2C_CHARACTER_SLOT_CHANGE(Last(MessageId.LS2C_CharacterSlotChange)).Player.Value.PlayerState);

		// Any refusal fails the test. Success shows up as the manager's Game link connecting.
		manager.RequestStartMatch(() => Assert.Fail("start refused"));
		Until(() => manager.IsConnected(SocketConnector.TYPE_GAME));
	}

	[Fact]
	public void AMatchWhoseServerStopsGoesBackToTheLobbyOnOk()
	{
		StartMatch(new List<KeyValuePair<MessageId, ByteBuffer>>());
		// The SceneManager resource is loaded before the server stops. The return to the lobby is
		// later detected through Lobby.instance.
		ResourceManager.instance.LoadResource<SceneManager>("SceneManager");
		server.Stop();
		// During a match, the lost link is reported with the TIMEOUT_INGAME text rather than
		// DISCONNECT, and the Lobby link is down too.
		Until(() => manager.lastErrorText == SocketErrorMsg.GetErrStr(SocketErrCode.TIMEOUT_INGAME) && !manager.IsConnected(SocketConnector.TYPE_LOBBY));
		Assert.Equal(manager.lastErrorText, UISystemPopup.instance.lblText.text);

		UICamera.Tap(UISystemPopup.instance.btnOk.gameObject);
		Until(() => Lobby.instance != null);
	}

	[Fact]
	public void AStartedMatchMeetsOnTheGameServerAndARetireReachesTheOther()
	{
		List<KeyValuePair<MessageId, ByteBuffer>> guest = new List<KeyValuePair<MessageId, ByteBuffer>>();
		StartMatch(guest);
		GameRoom room = LS2C_NOTIFY_CHANGE_ROOM_INFO.GetRootAsLS2C_NOTIFY_CHANGE_ROOM_INFO(Last(MessageId.LS2C_NotifyChangeRoomInfo)).RoomInfo.Value;
		Assert.Equal(RoomState.RoomState_Playing, room.RoomState);

		// The guest connects to the Game server on a second connector that feeds the same list as
		// his Lobby one.
		SocketConnector guestGame = Guest(SocketConnector.TYPE_GAME, server.GameAddress, server.GameKey, guest);
		guestGame.Send(MessageId.C2GS_RequestLogin, LoginBody(false));
		// Sent until the host, logged in on his side, hears it.
		Until(() =>
		{
			// Each retry builds a fresh builder, since a finished builder is not reused.
			FlatBufferBuilder b = new FlatBufferBuilder(64);
			StringOffset id = b.CreateString("guest");
			C2GS_NOTIFY_ACTION.StartC2GS_NOTIFY_ACTION(b);
			C2GS_NOTIFY_ACTION.AddPos(b, Pos.CreatePos(b, 3f, 4f));
			C2GS_NOTIFY_ACTION.AddPlayerId(b, id);
			guestGame.Send(MessageId.C2GS_NotifyAction, Finish(b, C2GS_NOTIFY_ACTION.EndC2GS_NOTIFY_ACTION(b).Value));
			Thread.Sleep(20);
			return Last(MessageId.GS2C_NotifyAction) != null;
		});
		// The host's GS2C_NotifyAction body is read with the C2GS table type. The test expects the
		// same layout and the guest's id and position to be relayed.
		C2GS_NOTIFY_ACTION action = C2GS_NOTIFY_ACTION.GetRootAsC2GS_NOTIFY_ACTION(Last(MessageId.GS2C_NotifyAction));
		Assert.Equal("guest", action.PlayerId);
		// Y is 4, from Pos(3, 4) sent above.
		Assert.Equal(4f, action.Pos.Value.Y);

		manager.SendRetire();
		// The guest must receive a retire action carrying the host's player id.
		Until(() => Got(guest, MessageId.GS2C_NotifySystemAction, bb =>
		{
			C2GS_NOTIFY_SYSTEM_ACTION retire = C2GS_NOTIFY_SYSTEM_ACTION.GetRootAsC2GS_NOTIFY_SYSTEM_ACTION(bb);
			return retire.Action == SystemActionType.SystemActionType_Retire && retire.PlayerId == "host";
		}));

		// The last one out ends the match: the room waits again and the host leaves the Game server.
		guestGame.isClose = true;
		// Closing the guest's Game connector makes him the last one out.
		guestGame.Destroy();
		Until(() => !manager.IsConnected(SocketConnector.TYPE_GAME));
		room = LS2C_NOTIFY_CHANGE_ROOM_INFO.GetRootAsLS2C_NOTIFY_CHANGE_ROOM_INFO(Last(MessageId.LS2C_NotifyChangeRoomInfo)).RoomInfo.Value;
		Assert.Equal(RoomState.RoomState_None, room.RoomState);
		// No error text is set, so a match ended this way is not reported as a failure.
		Assert.Null(manager.lastErrorText);
	}

	[Fact]
	public void PresenceAndGuildChatGoThroughTheCommServer()
	{
		manager.ConnectComm(server.CommAddress, server.CommKey);
		Until(() => manager.IsConnected(SocketConnector.TYPE_COMM));
		List<KeyValuePair<MessageId, ByteBuffer>> guest = new List<KeyValuePair<MessageId, ByteBuffer>>();
		SocketConnector guestComm = Guest(SocketConnector.TYPE_COMM, server.CommAddress, server.CommKey, guest);
		FlatBufferBuilder b = new FlatBufferBuilder(64);
		StringOffset id = b.CreateString("guest"), status = b.CreateString("LB");
		// The guest logs in to Comm with status LB. The host learns of it as a STATUS entry in
		// guild chat JSON.
		guestComm.Send(MessageId.C2CS_ReqLogin, Finish(b, C2CS_REQ_LOGIN.CreateC2CS_REQ_LOGIN(b, id, status).Value));

		Until(() => ChatData().Contains("{\"type\":\"STATUS\",\"playerId\":\"guest\",\"status\":\"LB\"}"));
		// By then the guest has already received a guild chat entry that mentions the host.
		Assert.True(Got(guest, MessageId.CS2C_GuildChat, bb => CS2C_GUILD_CHAT.GetRootAsCS2C_GUILD_CHAT(bb).ChatData.Contains("\"host\"")));

		manager.RequestGuildChat("hi all");
		Until(() => Got(guest, MessageId.CS2C_GuildChat, bb => CS2C_GUILD_CHAT.GetRootAsCS2C_GUILD_CHAT(bb).ChatData
			== "{\"type\":\"CHAT\",\"playerId\":\"host\",\"msg\":\"hi all\"}"));

		guestComm.isClose = true;
		guestComm.Destroy();
		// Closing the guest's connector makes the server announce status OFF for him.
		Until(() => ChatData().Contains("{\"type\":\"STATUS\",\"playerId\":\"guest\",\"status\":\"OFF\"}"));
	}

	List<string> ChatData()
	{
		// Returns the ChatData JSON of every guild chat the host received, in arrival order.
		return received.FindAll(m => m.Key == MessageId.CS2C_GuildChat).ConvertAll(m => CS2C_GUILD_CHAT.GetRootAsCS2C_GUILD_CHAT(m.Value).ChatData);
	}
}
