/*
 * Outgoing requests are built as FlatBuffers messages and go through Send. Send writes a request
 * to a logged-in connector, or parks it in that server's request queue until OnConnected has sent
 * the login. Incoming packets, connects and disconnects are queued under receiveLock by the
 * socket-thread callbacks, and each frame Update drains them into OnConnected, OnDisconnected or
 * ParseMessage. ParseMessage shows server errors and follows the room's state to open or close the
 * Game connection. It then lets OnSocketMessage update the room data and lobby screens before
 * onReceive passes the message on. Lost links wait in lostLinks until the error popup's OK
 * reconnects them or returns to the lobby.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using Google.FlatBuffers;
using LitJson;
using UnityEngine;
using WR3.Protocol;

/// <summary>
/// The socket session with the Comm, Lobby and Game servers, one SocketConnector each. The
/// connectors call back on socket threads: their messages and events are queued there and handed
/// to the game in Update, on the main thread. The boot makes it once the web login has named the
/// Comm server (ToC_AUTH.commSvrAddr/commSvrKey) and it lives across scenes. Addresses are
/// "host:port" as the web replies give them. The room the Lobby server reports is kept in
/// GameData.championshipPartyRoomData and shown on the lobby's UIChampWaitingPanel.
/// </summary>
public class SocketManager : MonoBehaviour
{
    /// <summary>
    /// A no-argument callback; RequestStartMatch keeps one to run if the Lobby server refuses the
    /// start.
    /// </summary>
    public delegate void OnCompleteRequest();

    /// <summary>
    /// The signature of onReceive: the server type key, the message ID, and the message body as a
    /// FlatBuffers ByteBuffer.
    /// </summary>
    public delegate void OnReceive(string type_p, MessageId messageId_p, ByteBuffer buffer_p);

    /// <summary>
    /// These event names mark a queued SocketReceiveObject as a connect or a disconnect rather than
    /// a message, and Update checks them before parsing.
    /// </summary>
    private const string EVENT_CONNECT = "CONNECT";
    private const string EVENT_DISCONNECT = "DISCONNECT";

    /// <summary>
    /// The one live manager. Awake sets it and destroys any later copies, and OnDestroy clears it.
    /// </summary>
    public static SocketManager instance;

    // Servers: the Comm server from ToC_AUTH, the Lobby server from ToC_FIND_LOBBY_SERVER.
    public string commSvrAddr;
    public string commSvrKey;
    public string lobbySvrAddr;
    public string lobbySvrKey;
    /// <summary>
    /// The game type sent when creating a room; null is sent as an empty string.
    /// </summary>
    public string battleType;
    public string gameSvrAddr;
    public string gameSvrKey;

    // The local player as the servers see him; RefreshMyPlayer fills in what the game data holds.
    public string playerId;
    public string accessToken;
    public string nickName;
    public string guildName;
    public string photoUrl;
    public long level;
    public int startStage;
    public string character;
    public string ride;
    public string pet;
    public string capsule;
    /// <summary>
    /// Sent with every Comm login, so a reconnect restores the last status that RequestUpdateStatus
    /// set.
    /// </summary>
    public string status = "LB";

    /// <summary>
    /// Every message, on the main thread, after the manager's own handling (in-game code listens
    /// here for the Game server's relayed actions).
    /// </summary>
    public OnReceive onReceive;
    /// <summary>
    /// The text of the most recent error passed to ShowSocketError.
    /// </summary>
    public string lastErrorText;

    /// <summary>
    /// One connector per server type key. Close and OnDisconnected remove entries, so a missing key
    /// means no live connection of that type.
    /// </summary>
    private Dictionary<string, SocketConnector> connectors = new Dictionary<string, SocketConnector>();
    /// <summary>
    /// Requests waiting for a server's login, one queue per type. Close and OnDisconnected leave
    /// these queues in place, so requests made while a link is down are kept.
    /// </summary>
    private Dictionary<string, Queue<SocketRequsetObject>> requestQueues = new Dictionary<string, Queue<SocketRequsetObject>>();
    /// <summary>
    /// The types whose login has been sent; Send writes directly only to these.
    /// </summary>
    private HashSet<string> loggedIn = new HashSet<string>();
    /// <summary>
    /// The types lost without a call to Close, waiting for the error popup's OK.
    /// </summary>
    private HashSet<string> lostLinks = new HashSet<string>();
    /// <summary>
    /// Guards receiveQueue and exceptionQueue, the only state the socket threads touch.
    /// </summary>
    private readonly object receiveLock = new object();
    private Queue<SocketReceiveObject> receiveQueue = new Queue<SocketReceiveObject>();
    private Queue<KeyValuePair<string, Exception>> exceptionQueue = new Queue<KeyValuePair<string, Exception>>();
    /// <summary>
    /// Set by RequestStartMatch. It is cleared when it runs or when the room starts playing, so it
    /// fires at most once.
    /// </summary>
    private OnCompleteRequest onCancelMatch;
    /// <summary>
    /// The last room state seen from the Lobby server. ParseMessage compares against it so that it
    /// acts only on changes into or out of Playing.
    /// </summary>
    private RoomState roomState;

    private void Awake()
    {
        // The first manager survives scene loads; any later one destroys its own game object.
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    private void OnDestroy()
    {
        // A destroyed duplicate must not clear the live instance or close its connections.
        if (instance != this)
            return;

        instance = null;
        // The keys are copied because Close removes entries from connectors during the loop.
        foreach (string type in new List<string>(connectors.Keys))
            Close(type);
    }

    private void Update()
    {
        List<SocketReceiveObject> received;
        List<KeyValuePair<string, Exception>> exceptions;
        // Both queues are copied and cleared under the lock, then handled outside it. That way the
        // handlers, which may connect or send, never run while a socket thread is waiting on the
        // lock.
        lock (receiveLock)
        {
            received = new List<SocketReceiveObject>(receiveQueue);
            receiveQueue.Clear();
            exceptions = new List<KeyValuePair<string, Exception>>(exceptionQueue);
            exceptionQueue.Clear();
        }

        // Connects, disconnects and messages share one queue and are handled in arrival order; the
        // frame's exceptions are shown after all of them.
        for (int i = 0; i < received.Count; i++)
        {
            if (received[i].eventName == EVENT_CONNECT)
                OnConnected(received[i].type);
            else if (received[i].eventName == EVENT_DISCONNECT)
                OnDisconnected(received[i].type);
            else
                ParseMessage(received[i]);
        }

        for (int i = 0; i < exceptions.Count; i++)
            ShowSocketError(GetErrorText(exceptions[i].Key, exceptions[i].Value));
    }

    //================================================================================
    // CONNECTIONS
    //================================================================================
    public void ConnectComm(string address_p, string key_p)
    {
        // Stored so OnClickErrorOk can reconnect to the same Comm server with the same key.
        commSvrAddr = address_p;
        commSvrKey = key_p;
        Connect(SocketConnector.TYPE_COMM, commSvrAddr, commSvrKey);
    }

    public bool IsConnected(string type_p)
    {
        // True as soon as the login has been sent, without waiting for the server's answer to it.
        return loggedIn.Contains(type_p);
    }

    /// <summary>
    /// Connects to the Lobby server found by SendFindLobbyServer and creates a room ("-1") or joins
    /// the room of that number.
    /// </summary>
    public void RequestConnectLobby(string roomNumber_p = "-1")
    {
        // Connecting first creates an empty Lobby request queue. The create or join request built
        // below therefore waits there and goes out right after the login.
        Connect(SocketConnector.TYPE_LOBBY, lobbySvrAddr, lobbySvrKey);
        // Reset so that the first room info reporting Playing opens the Game connection.
        roomState = RoomState.RoomState_None;

        FlatBufferBuilder builder = new FlatBufferBuilder(256);
        // Only the exact string "-1" creates a room; any other value is sent as the number of a
        // room to join.
        if (roomNumber_p == "-1")
        {
            StringOffset gameType = builder.CreateString(battleType ?? string.Empty);
            Offset<GamePlayer> player = MakeMyPlayer(builder);
            builder.Finish(C2LS_REQUEST_CREATE_ROOM.CreateC2LS_REQUEST_CREATE_ROOM(builder, player, RoomType.RoomType_None, gameType).Value);
            Send(SocketConnector.TYPE_LOBBY, MessageId.C2LS_RequestCreateRoom, builder);
        }
        else
        {
            StringOffset roomNumber = builder.CreateString(roomNumber_p);
            Offset<GamePlayer> player = MakeMyPlayer(builder);
            builder.Finish(C2LS_REQUEST_JOIN_ROOM.CreateC2LS_REQUEST_JOIN_ROOM(builder, player, roomNumber).Value);
            Send(SocketConnector.TYPE_LOBBY, MessageId.C2LS_RequestJoinRoom, builder);
        }
    }

    private void ConnectGame()
    {
        Connect(SocketConnector.TYPE_GAME, gameSvrAddr, gameSvrKey);
    }

    /// <summary>
    /// Replaces any connection of this type. The old connector is closed, and a new connector and
    /// an empty request queue are installed before the socket starts, so requests sent meanwhile
    /// queue for the new login.
    /// </summary>
    private void Connect(string type_p, string address_p, string key_p)
    {
        Close(type_p);

        SocketConnector connector = new SocketConnector();
        connector.onConnect = OnConnect;
        connector.onDisconnect = OnDisconnect;
        connector.onException = OnException;
        connector.packetParser = PacketParser;
        connectors[type_p] = connector;
        // Any requests still queued for this type are discarded here; OnClickErrorOk saves them
        // and puts them back around this call.
        requestQueues[type_p] = new Queue<SocketRequsetObject>();

        // The port is what follows the last colon: "host:7000" gives host "host" and port 7000. An
        // address without a colon, or with a non-numeric port, makes Substring or int.Parse throw.
        int colon = address_p.LastIndexOf(':');
        connector.Connect(type_p, address_p.Substring(0, colon), int.Parse(address_p.Substring(colon + 1)), key_p);
    }

    /// <summary>
    /// Does nothing for a type that has no connector. The request queue is left alone, so later
    /// Send calls for this type keep queueing.
    /// </summary>
    private void Close(string type_p)
    {
        SocketConnector connector;
        if (connectors.TryGetValue(type_p, out connector) == false)
            return;

        connectors.Remove(type_p);
        loggedIn.Remove(type_p);
        // With these handlers cleared, a disconnect or exception that the connector reports after
        // a deliberate close reaches neither the queue nor the error popup.
        connector.onDisconnect = null;
        connector.onException = null;
        connector.isClose = true;
        connector.Destroy();
    }

    //================================================================================
    // SOCKET THREADS: queue for the main thread
    //================================================================================
    private void OnConnect(string type_p, string ip_p)
    {
        // Runs on a socket thread, so it only enqueues; Update does the work.
        lock (receiveLock)
            receiveQueue.Enqueue(new SocketReceiveObject(default(MessageId), null, type_p, EVENT_CONNECT));
    }

    private void OnDisconnect(string type_p, SocketConnector socketConnector_p)
    {
        lock (receiveLock)
            receiveQueue.Enqueue(new SocketReceiveObject(default(MessageId), null, type_p, EVENT_DISCONNECT));
    }

    private void OnException(string type_p, Exception ex_p, SocketConnector connector_p, string log_p)
    {
        lock (receiveLock)
            exceptionQueue.Enqueue(new KeyValuePair<string, Exception>(type_p, ex_p));
    }

    /// <summary>
    /// Wraps the received bytes in a ByteBuffer for the FlatBuffers readers; the parsing itself
    /// waits for Update.
    /// </summary>
    private void PacketParser(string type_p, MessageId packetId_p, byte[] byteArray_p)
    {
        lock (receiveLock)
            receiveQueue.Enqueue(new SocketReceiveObject(packetId_p, new ByteBuffer(byteArray_p), type_p));
    }

    //================================================================================
    // MAIN THREAD
    //================================================================================
    /// <summary>
    /// Logs in on the new connection, then sends what was requested while it was being made.
    /// </summary>
    private void OnConnected(string type_p)
    {
        SocketConnector connector;
        // A connect event that arrives after this type was closed is ignored.
        if (connectors.TryGetValue(type_p, out connector) == false)
            return;

        FlatBufferBuilder builder = new FlatBufferBuilder(128);
        // Every login carries the player ID. The Comm login adds the status, and the Lobby and
        // Game logins add the access token inside a Login table.
        StringOffset id = builder.CreateString(playerId ?? string.Empty);
        if (type_p == SocketConnector.TYPE_COMM)
        {
            StringOffset state = builder.CreateString(status);
            builder.Finish(C2CS_REQ_LOGIN.CreateC2CS_REQ_LOGIN(builder, id, state).Value);
            connector.Send(MessageId.C2CS_ReqLogin, builder.SizedByteArray());
        }
        else
        {
            Offset<Login> login = Login.CreateLogin(builder, id, builder.CreateString(accessToken ?? string.Empty));
            if (type_p == SocketConnector.TYPE_LOBBY)
            {
                builder.Finish(C2LS_REQUEST_LOGIN.CreateC2LS_REQUEST_LOGIN(builder, login).Value);
                connector.Send(MessageId.C2LS_RequestLogin, builder.SizedByteArray());
            }
            else
            {
                builder.Finish(C2GS_REQUEST_LOGIN.CreateC2GS_REQUEST_LOGIN(builder, login).Value);
                connector.Send(MessageId.C2GS_RequestLogin, builder.SizedByteArray());
            }
        }

        // The type is marked logged in as soon as the login is written. The queued requests then
        // follow it on the same connection, in the order they were made.
        loggedIn.Add(type_p);
        Queue<SocketRequsetObject> queue = requestQueues[type_p];
        while (queue.Count > 0)
        {
            SocketRequsetObject request = queue.Dequeue();
            connector.Send(request.id, request.byteArray);
        }
    }

    private void OnDisconnected(string type_p)
    {
        // The connector is dropped from the table without Destroy, and the type is remembered in
        // lostLinks for OnClickErrorOk.
        connectors.Remove(type_p);
        loggedIn.Remove(type_p);
        lostLinks.Add(type_p);
        // The in-game timeout text is chosen whenever a Game link is among the lost links still
        // waiting for OK, even if this disconnect belongs to another server.
        ShowSocketError(SocketErrorMsg.GetErrStr(lostLinks.Contains(SocketConnector.TYPE_GAME) ? SocketErrCode.TIMEOUT_INGAME : SocketErrCode.DISCONNECT));
    }

    /// <summary>
    /// The error popup's OK: a lost match ends back in the lobby; a lost Comm or Lobby link connects
    /// again with the address and key it had and then sends what waited meanwhile.
    /// </summary>
    private void OnClickErrorOk()
    {
        // Iterates over a copy because each type is removed from lostLinks inside the loop.
        foreach (string type in new List<string>(lostLinks))
        {
            lostLinks.Remove(type);
            if (type == SocketConnector.TYPE_GAME)
            {
                // A lost match is not reconnected; the lobby scene is loaded instead.
                SceneManager.instance.LoadLobbyScene(SceneManager.LOADING_TYPE.NORMAL);
                continue;
            }
            // Connect replaces this queue with an empty one, so the waiting requests are saved and
            // put back. OnConnected then sends them after the new login.
            Queue<SocketRequsetObject> waiting = requestQueues[type];
            bool isComm = type == SocketConnector.TYPE_COMM;
            Connect(type, isComm ? commSvrAddr : lobbySvrAddr, isComm ? commSvrKey : lobbySvrKey);
            requestQueues[type] = waiting;
        }
    }

    private void ParseMessage(SocketReceiveObject receive_p)
    {
        // Only errors and room-info messages get the manager's own handling here. Every message,
        // handled or not, then goes to OnSocketMessage and onReceive.
        switch (receive_p.messageId)
        {
            case MessageId.LS2C_NotifyError:
                ShowSocketError(GetErrorText(LS2C_NOTIFY_ERROR.GetRootAsLS2C_NOTIFY_ERROR(receive_p.buffer).ErrorCode.ToString()));
                // A refused start gives the shoes back on the waiting screen.
                if (onCancelMatch != null)
                {
                    // The callback is cleared before it runs, so it fires only once even if it
                    // starts another match request.
                    OnCompleteRequest callback = onCancelMatch;
                    onCancelMatch = null;
                    callback();
                }
                break;
            case MessageId.CS2C_Error:
                ShowSocketError(GetErrorText(CS2C_ERROR.GetRootAsCS2C_ERROR(receive_p.buffer).ErrCode));
                break;
            case MessageId.GS2C_NotifyError:
                ShowSocketError(GetErrorText(GS2C_NOTIFY_ERROR.GetRootAsGS2C_NOTIFY_ERROR(receive_p.buffer).ErrorCode.ToString()));
                break;
            case MessageId.LS2C_NotifyChangeRoomInfo:
                LS2C_NOTIFY_CHANGE_ROOM_INFO info = LS2C_NOTIFY_CHANGE_ROOM_INFO.GetRootAsLS2C_NOTIFY_CHANGE_ROOM_INFO(receive_p.buffer);
                // A message without room info counts as RoomState_None, which closes the Game
                // connection if a match was playing.
                RoomState newState = info.RoomInfo.HasValue ? info.RoomInfo.Value.RoomState : RoomState.RoomState_None;
                // The match has started: its players meet on the Game server.
                if (newState == RoomState.RoomState_Playing && roomState != RoomState.RoomState_Playing)
                {
                    // The start went through, so the refusal callback is dropped.
                    onCancelMatch = null;
                    ConnectGame();
                }
                else if (newState != RoomState.RoomState_Playing && roomState == RoomState.RoomState_Playing)
                {
                    // Leaving Playing ends the match connection.
                    Close(SocketConnector.TYPE_GAME);
                }
                // For example, None followed by Playing connects the Game server once, a repeated
                // Playing changes nothing, and a later state other than Playing closes it.
                roomState = newState;
                break;
        }

        // Runs after the state above is updated and before onReceive, so listeners find the room
        // data already refreshed.
        OnSocketMessage(receive_p);

        if (onReceive != null)
            onReceive(receive_p.type, receive_p.messageId, receive_p.buffer);
    }

    //================================================================================
    // REQUESTS
    //================================================================================
    public void RequestLeaveRoom()
    {
        // An empty table: the message ID alone carries the request, as in the other bodiless
        // requests below.
        FlatBufferBuilder builder = new FlatBufferBuilder(16);
        C2LS_REQUEST_LEAVE_ROOM.StartC2LS_REQUEST_LEAVE_ROOM(builder);
        builder.Finish(C2LS_REQUEST_LEAVE_ROOM.EndC2LS_REQUEST_LEAVE_ROOM(builder).Value);
        Send(SocketConnector.TYPE_LOBBY, MessageId.C2LS_RequestLeaveRoom, builder);
    }

    public void RequestToggleLockSlot()
    {
        FlatBufferBuilder builder = new FlatBufferBuilder(16);
        C2LS_REQUEST_TOGGLE_LOCK_SLOT.StartC2LS_REQUEST_TOGGLE_LOCK_SLOT(builder);
        builder.Finish(C2LS_REQUEST_TOGGLE_LOCK_SLOT.EndC2LS_REQUEST_TOGGLE_LOCK_SLOT(builder).Value);
        Send(SocketConnector.TYPE_LOBBY, MessageId.C2LS_RequestToggleLockSlot, builder);
    }

    public void RequestToggleGameReady()
    {
        FlatBufferBuilder builder = new FlatBufferBuilder(16);
        C2LS_REQUEST_TOGGLE_GAME_READY.StartC2LS_REQUEST_TOGGLE_GAME_READY(builder);
        builder.Finish(C2LS_REQUEST_TOGGLE_GAME_READY.EndC2LS_REQUEST_TOGGLE_GAME_READY(builder).Value);
        Send(SocketConnector.TYPE_LOBBY, MessageId.C2LS_RequestToggleGameReady, builder);
    }

    /// <summary>
    /// onCancel_p runs when the Lobby server refuses the start.
    /// </summary>
    public void RequestStartMatch(OnCompleteRequest onCancel_p)
    {
        // A second call before an answer replaces the earlier callback.
        onCancelMatch = onCancel_p;
        FlatBufferBuilder builder = new FlatBufferBuilder(16);
        C2LS_REQUEST_START_MATCH.StartC2LS_REQUEST_START_MATCH(builder);
        builder.Finish(C2LS_REQUEST_START_MATCH.EndC2LS_REQUEST_START_MATCH(builder).Value);
        Send(SocketConnector.TYPE_LOBBY, MessageId.C2LS_RequestStartMatch, builder);
    }

    public void RequestChangePlayerSetting()
    {
        FlatBufferBuilder builder = new FlatBufferBuilder(256);
        Offset<GamePlayer> player = MakeMyPlayer(builder);
        Offset<PlayerSetting> setting = MakeMyPlayerSetting(builder);
        builder.Finish(C2LS_REQUEST_CHANGE_PLAYER_SETTING.CreateC2LS_REQUEST_CHANGE_PLAYER_SETTING(builder, player, setting).Value);
        Send(SocketConnector.TYPE_LOBBY, MessageId.C2LS_RequestChangePlayerSetting, builder);
    }

    public void RequestChat(ChatType type_p, string msg_p)
    {
        FlatBufferBuilder builder = new FlatBufferBuilder(128);
        StringOffset msg = builder.CreateString(msg_p);
        builder.Finish(C2LS_CHAT.CreateC2LS_CHAT(builder, type_p, msg).Value);
        Send(SocketConnector.TYPE_LOBBY, MessageId.C2LS_Chat, builder);
    }

    /// <summary>
    /// Tells the Comm server where the player is ("LB" in the lobby); friends see it.
    /// </summary>
    public void RequestUpdateStatus(string status_p)
    {
        // Kept so the next Comm login reports the same status.
        status = status_p;
        FlatBufferBuilder builder = new FlatBufferBuilder(32);
        StringOffset state = builder.CreateString(status_p);
        builder.Finish(C2CS_UPDATE_STATUS.CreateC2CS_UPDATE_STATUS(builder, state).Value);
        Send(SocketConnector.TYPE_COMM, MessageId.C2CS_UpdateStatus, builder);
    }

    /// <summary>
    /// Enters the player's guild room on the Comm server: the lines said there come back as guild chat.
    /// </summary>
    public void RequestGuildRoom()
    {
        FlatBufferBuilder builder = new FlatBufferBuilder(16);
        C2CS_REQ_GUILD_ROOM.StartC2CS_REQ_GUILD_ROOM(builder);
        builder.Finish(C2CS_REQ_GUILD_ROOM.EndC2CS_REQ_GUILD_ROOM(builder).Value);
        Send(SocketConnector.TYPE_COMM, MessageId.C2CS_ReqGuildRoom, builder);
    }

    public void RequestGuildChat(string msg_p)
    {
        FlatBufferBuilder builder = new FlatBufferBuilder(128);
        StringOffset msg = builder.CreateString(msg_p);
        builder.Finish(C2CS_GUILD_CHAT.CreateC2CS_GUILD_CHAT(builder, msg).Value);
        Send(SocketConnector.TYPE_COMM, MessageId.C2CS_GuildChat, builder);
    }

    /// <summary>
    /// Tells the other players of the match that this player gave up.
    /// </summary>
    public void SendRetire()
    {
        FlatBufferBuilder builder = new FlatBufferBuilder(64);
        // The player ID string is created before Start, because FlatBuffers cannot build a string
        // while a table is open; the fields are then added between Start and End.
        StringOffset id = builder.CreateString(playerId ?? string.Empty);
        C2GS_NOTIFY_SYSTEM_ACTION.StartC2GS_NOTIFY_SYSTEM_ACTION(builder);
        C2GS_NOTIFY_SYSTEM_ACTION.AddAction(builder, SystemActionType.SystemActionType_Retire);
        C2GS_NOTIFY_SYSTEM_ACTION.AddPlayerId(builder, id);
        builder.Finish(C2GS_NOTIFY_SYSTEM_ACTION.EndC2GS_NOTIFY_SYSTEM_ACTION(builder).Value);
        Send(SocketConnector.TYPE_GAME, MessageId.C2GS_NotifySystemAction, builder);
    }

    /// <summary>
    /// The game scene of the match began loading.
    /// </summary>
    public void SendLoadStart()
    {
        FlatBufferBuilder builder = new FlatBufferBuilder(16);
        C2GS_NOTIFY_LOAD_START.StartC2GS_NOTIFY_LOAD_START(builder);
        builder.Finish(C2GS_NOTIFY_LOAD_START.EndC2GS_NOTIFY_LOAD_START(builder).Value);
        Send(SocketConnector.TYPE_GAME, MessageId.C2GS_NotifyLoadStart, builder);
    }

    /// <summary>
    /// The game scene of the match is ready to run.
    /// </summary>
    public void SendLoadFinish()
    {
        FlatBufferBuilder builder = new FlatBufferBuilder(16);
        C2GS_NOTIFY_LOAD_FINISH.StartC2GS_NOTIFY_LOAD_FINISH(builder);
        builder.Finish(C2GS_NOTIFY_LOAD_FINISH.EndC2GS_NOTIFY_LOAD_FINISH(builder).Value);
        Send(SocketConnector.TYPE_GAME, MessageId.C2GS_NotifyLoadFinish, builder);
    }

    /// <summary>
    /// Where this player is in the run and how fast he goes, with what he did (action_p) and the
    /// run's figures (options_p); the others of the match get it.
    /// </summary>
    public void SendAction(ActionType action_p, float x_p, float y_p, float speed_p, Dictionary<string, string> options_p)
    {
        FlatBufferBuilder builder = new FlatBufferBuilder(128);
        StringOffset id = builder.CreateString(playerId ?? string.Empty);
        // options_p must not be null; an empty dictionary sends an empty options vector. The
        // strings, pairs and vector are all built before StartC2GS_NOTIFY_ACTION, for the same
        // FlatBuffers rule.
        List<Offset<WR3.Protocol.KeyValuePair>> options = new List<Offset<WR3.Protocol.KeyValuePair>>();
        foreach (KeyValuePair<string, string> option in options_p)
            options.Add(WR3.Protocol.KeyValuePair.CreateKeyValuePair(builder, builder.CreateString(option.Key), builder.CreateString(option.Value)));
        VectorOffset optionVector = C2GS_NOTIFY_ACTION.CreateOptionsVector(builder, options.ToArray());
        C2GS_NOTIFY_ACTION.StartC2GS_NOTIFY_ACTION(builder);
        C2GS_NOTIFY_ACTION.AddPos(builder, Pos.CreatePos(builder, x_p, y_p));
        C2GS_NOTIFY_ACTION.AddSpeed(builder, speed_p);
        C2GS_NOTIFY_ACTION.AddAction(builder, action_p);
        C2GS_NOTIFY_ACTION.AddPlayerId(builder, id);
        C2GS_NOTIFY_ACTION.AddOptions(builder, optionVector);
        builder.Finish(C2GS_NOTIFY_ACTION.EndC2GS_NOTIFY_ACTION(builder).Value);
        Send(SocketConnector.TYPE_GAME, MessageId.C2GS_NotifyAction, builder);
    }

    /// <summary>
    /// Sends at once on a logged-in connection; otherwise the request waits for the connection.
    /// </summary>
    private void Send(string type_p, MessageId id_p, FlatBufferBuilder builder_p)
    {
        // SizedByteArray copies the finished message, so the body stays fixed even while it waits
        // in a queue.
        byte[] body = builder_p.SizedByteArray();
        SocketConnector connector;
        // There are three outcomes. A logged-in type sends now, and a type that is connecting or
        // lost queues the request. A type never connected has no queue, and the request is
        // dropped.
        if (loggedIn.Contains(type_p) && connectors.TryGetValue(type_p, out connector))
            connector.Send(id_p, body);
        else if (requestQueues.ContainsKey(type_p))
            requestQueues[type_p].Enqueue(new SocketRequsetObject(id_p, body));
    }

    private Offset<GamePlayer> MakeMyPlayer(FlatBufferBuilder builder_p)
    {
        // The fields are refreshed from the game data on every call, so the room always sees the
        // current nickname, level, guild and play setting.
        RefreshMyPlayer();
        StringOffset id = builder_p.CreateString(playerId ?? string.Empty);
        StringOffset nick = builder_p.CreateString(nickName ?? string.Empty);
        StringOffset guild = builder_p.CreateString(guildName ?? string.Empty);
        Offset<PlayerSetting> setting = MakeMyPlayerSetting(builder_p);
        // The photo goes first among the options; the room data reads it from there.
        Offset<WR3.Protocol.KeyValuePair> photo = WR3.Protocol.KeyValuePair.CreateKeyValuePair(builder_p, builder_p.CreateString("photoUrl"), builder_p.CreateString(photoUrl ?? string.Empty));
        VectorOffset options = GamePlayer.CreateOptionsVector(builder_p, new Offset<WR3.Protocol.KeyValuePair>[] { photo });
        // The player is always sent as not host and with PlayerState_None; startStage is the
        // 1-based stage that RefreshMyPlayer set.
        return GamePlayer.CreateGamePlayer(builder_p, id, nick, guild, level, false, PlayerState.PlayerState_None, setting, startStage, options);
    }

    /// <summary>
    /// Nulls become empty strings, as with every string this manager sends.
    /// </summary>
    private Offset<PlayerSetting> MakeMyPlayerSetting(FlatBufferBuilder builder_p)
    {
        return PlayerSetting.CreatePlayerSetting(builder_p, builder_p.CreateString(character ?? string.Empty),
            builder_p.CreateString(ride ?? string.Empty), builder_p.CreateString(pet ?? string.Empty),
            builder_p.CreateString(capsule ?? string.Empty));
    }

    //================================================================================
    // ERRORS
    //================================================================================
    /// <summary>
    /// A server's error code: the codes of the SocketErrorMsg table give their text, any other
    /// shows as a numbered network error.
    /// </summary>
    private static string GetErrorText(string errCode_p)
    {
        int code;
        // For example, "abc" fails to parse, and a number below DISCONNECT or at or above
        // ERROR_NUMBER fails the range check. Both take the ERROR_NUMBER text, formatted with the
        // raw code.
        if (int.TryParse(errCode_p, out code) && code >= SocketErrCode.DISCONNECT && code < SocketErrCode.ERROR_NUMBER)
            return SocketErrorMsg.GetErrStr(code);

        return string.Format(SocketErrorMsg.GetErrStr(SocketErrCode.ERROR_NUMBER), errCode_p);
    }

    private static string GetErrorText(string type_p, Exception ex_p)
    {
        // Only a socket timeout gets its own text, and on the Game connection it gets the in-game
        // text. Every other exception, socket or not, shows the generic error.
        SocketException socketEx = ex_p as SocketException;
        if (socketEx != null && socketEx.SocketErrorCode == SocketError.TimedOut)
            return SocketErrorMsg.GetErrStr(type_p == SocketConnector.TYPE_GAME ? SocketErrCode.TIMEOUT_INGAME : SocketErrCode.TIMEOUT);

        return SocketErrorMsg.GetErrStr(SocketErrCode.ERROR);
    }

    /// <summary>
    /// Every socket error the player sees passes here.
    /// </summary>
    private void ShowSocketError(string text_p)
    {
        // Every error opens its own popup, and each OK runs OnClickErrorOk. After the first OK has
        // handled the lost links, the later ones find lostLinks empty.
        lastErrorText = text_p;
        Debug.LogWarning("[Socket] " + text_p);
        OpenErrorPopup(text_p);
    }

    //================================================================================
    // GAME DATA AND SCREENS
    //================================================================================
    private void RefreshMyPlayer()
    {
        // Overwrites the player fields from the web login and GameData before every message that
        // describes the player.
        playerId = WebServer.instance.userID;
        nickName = GameData.nickname;
        level = GameData.level;
        photoUrl = GameData.myPhotoURL;
        // A player without a guild is sent with an empty guild name.
        guildName = GameData.guildData != null ? GameData.guildData.guildName : string.Empty;
        character = GameData.curPlaySetting.character;
        ride = GameData.curPlaySetting.ride;
        pet = GameData.curPlaySetting.pet;
        capsule = GameData.curPlaySetting.capsule;
        // The room shows the stage as the warp screen numbers it, from 1.
        startStage = GameOptions.GetChampionshipWarpStage() + 1;
    }

    private void OpenErrorPopup(string text_p)
    {
        UISystemPopup.instance.Open(text_p, OnClickErrorOk);
    }

    private void OnSocketMessage(SocketReceiveObject receive_p)
    {
        // The room from before this message is kept, so a new room info can be compared with the
        // old room's state.
        ChampionshipPartyRoomData room = GameData.championshipPartyRoomData;
        switch (receive_p.messageId)
        {
            case MessageId.LS2C_NotifyChangeRoomInfo:
                LS2C_NOTIFY_CHANGE_ROOM_INFO info = LS2C_NOTIFY_CHANGE_ROOM_INFO.GetRootAsLS2C_NOTIFY_CHANGE_ROOM_INFO(receive_p.buffer);
                // Each room info replaces the whole room data, including its player order, and
                // PlayerOrderListSort then runs on the new data.
                GameData.championshipPartyRoomData = new ChampionshipPartyRoomData(info.RoomInfo.Value);
                GameData.championshipPartyRoomData.PlayerOrderListSort();
                // A room of one of today's battle types is the special battle's, which has no waiting screen.
                bool isBattle = GameData.todayBattleList.Exists(b => b.battleType == GameData.championshipPartyRoomData.gameType);
                if (isBattle == false)
                    RefreshRoomPanel(true);
                // The host started the match: every player of the room goes into the game.
                if (GameData.championshipPartyRoomData.roomState == RoomState.RoomState_Playing && (room == null || room.roomState != RoomState.RoomState_Playing) && Lobby.instance != null)
                {
                    // The game starts only on the change into Playing, only when there was no room
                    // or the old one was not yet playing, and only while the lobby scene exists.
                    if (isBattle)
                        Lobby.instance.StartBattleGame();
                    else
                        Lobby.instance.StartChampionshipGame(GameOptions.GetChampionshipWarpStage(), false);
                }
                break;
            case MessageId.LS2C_CharacterSlotAppear:
                GamePlayer appear = LS2C_CHARACTER_SLOT_APPEAR.GetRootAsLS2C_CHARACTER_SLOT_APPEAR(receive_p.buffer).Player.Value;
                // This return leaves only this method; ParseMessage still passes the message to
                // onReceive.
                if (room == null)
                    return;
                room.AddChampionshipPartyReadyPlayer(new ChampionshipPartyReadyPlayerData(appear));
                // The player is added to the order list only once, even if the slot appears again.
                if (room.playerOrderList.Contains(appear.PlayerId) == false)
                    room.playerOrderList.Add(appear.PlayerId);
                RefreshRoomPanel(false);
                break;
            case MessageId.LS2C_CharacterSlotChange:
                GamePlayer change = LS2C_CHARACTER_SLOT_CHANGE.GetRootAsLS2C_CHARACTER_SLOT_CHANGE(receive_p.buffer).Player.Value;
                if (room == null || room.playerList.ContainsKey(change.PlayerId) == false)
                    return;
                // Only players already in the room are replaced; an unknown ID is ignored.
                room.playerList[change.PlayerId] = new ChampionshipPartyReadyPlayerData(change);
                RefreshRoomPanel(false);
                break;
            case MessageId.LS2C_CharacterSlotDisappear:
                string leaver = LS2C_CHARACTER_SLOT_DISAPPEAR.GetRootAsLS2C_CHARACTER_SLOT_DISAPPEAR(receive_p.buffer).PlayerId;
                if (room == null)
                    return;
                // The server confirms our own leaving the same way.
                if (leaver == WebServer.instance.userID)
                {
                    // With the room data cleared, later slot messages find no room and are skipped
                    // until a new room info arrives.
                    GameData.championshipPartyRoomData = null;
                    return;
                }
                room.RemoveChampionshipPartyReadyPlayer(leaver);
                room.playerOrderList.Remove(leaver);
                RefreshRoomPanel(false);
                break;
            case MessageId.LS2C_Chat:
                LS2C_CHAT chat = LS2C_CHAT.GetRootAsLS2C_CHAT(receive_p.buffer);
                // Chat is shown only while the waiting panel is open; otherwise it is dropped
                // here.
                if (Lobby.instance == null || Lobby.instance.uiChampWaitingPanel == null || Lobby.instance.uiChampWaitingPanel.gameObject.activeSelf == false)
                    return;
                if (chat.Type == ChatType.ChatType_Normal)
                    Lobby.instance.uiChampWaitingPanel.RefreshSpeech(chat.PlayerId, chat.Msg);
                // Our own emoticon was shown when it was sent.
                else if (chat.Type == ChatType.ChatType_Emoticon && chat.PlayerId != WebServer.instance.userID)
                    Lobby.instance.uiChampWaitingPanel.UIPreviewCharacterStartAni(chat.PlayerId, chat.Msg);
                break;
            case MessageId.CS2C_GuildChat:
                // chatData: {"type":"STATUS","playerId","status"} or {"type":"CHAT","playerId","msg"}.
                JsonData data = JsonMapper.ToObject(CS2C_GUILD_CHAT.GetRootAsCS2C_GUILD_CHAT(receive_p.buffer).ChatData);
                // Only STATUS entries are handled here; CHAT entries pass on to onReceive
                // untouched.
                if ((string) data["type"] != "STATUS")
                    break;
                UserStatus status = Util.ParseEnum((string) data["status"], UserStatus.OFF);
                // The status is stored in GameData and, whenever the waiting panel exists, shown
                // on its invite list too, whether the panel is open or not.
                GameData.SetUserStatus((string) data["playerId"], status);
                if (Lobby.instance != null && Lobby.instance.uiChampWaitingPanel != null)
                    Lobby.instance.uiChampWaitingPanel.RefreshInviteFriendStatus((string) data["playerId"], status);
                break;
        }
    }

    /// <summary>
    /// A whole new room opens the waiting screen; a change refreshes it.
    /// </summary>
    private void RefreshRoomPanel(bool isNewRoom_p)
    {
        // Outside the lobby scene there is nothing to refresh.
        if (Lobby.instance == null || Lobby.instance.uiChampWaitingPanel == null)
            return;

        UIChampWaitingPanel panel = Lobby.instance.uiChampWaitingPanel;
        if (panel.gameObject.activeSelf == false)
        {
            // While the panel is closed, only a whole new room opens it; changes to a closed panel
            // are not applied here.
            if (isNewRoom_p)
                Lobby.instance.GoChampWaiting();
            return;
        }

        panel.RefreshUserDatas();
        panel.RefreshPartyBonus();
        panel.RefreshLockSlot();
    }
}
