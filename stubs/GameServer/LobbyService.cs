// Stand-in for the game's Lobby server: championship party rooms in memory. Login, create, join
// and leave a room, ready and lock toggles, play settings, room chat and the start of a match;
// each change goes to the room's players as LS2C_NOTIFY_CHANGE_ROOM_INFO (the whole room) or
// LS2C_CHARACTER_SLOT_APPEAR/CHANGE/DISAPPEAR (one player). A refusal is LS2C_NOTIFY_ERROR.
// A friend invited to a room comes in as a bot (AddBot): ready at once, run by the Game server; a
// room of a special battle's type is filled with bots as it is made (botsFor).
using System;
using System.Collections.Generic;
using System.Linq;
using Google.FlatBuffers;
using WR3.Protocol;

namespace GameServer
{
    public class LobbyService
    {
        public const int ERR_NOT_LOGGED_IN = 101;
        public const int ERR_ROOM_NOT_FOUND = 102;
        public const int ERR_ROOM_FULL = 103;
        public const int ERR_ROOM_LOCKED = 104;
        public const int ERR_ROOM_PLAYING = 105;
        public const int ERR_NOT_HOST = 106;
        public const int ERR_NOT_READY = 107;
        public const int ERR_ALONE = 108;
        public const int ERR_NOT_IN_ROOM = 109;
        public const int ERR_NOT_PAID = 110;

        readonly Dictionary<Session, LobbyPlayer> players = new Dictionary<Session, LobbyPlayer>();
        readonly Dictionary<string, Room> rooms = new Dictionary<string, Room>();
        readonly Random random = new Random();

        /// <summary>Called when a match starts, so that its players can meet on the Game server.</summary>
        public Action<Room> onMatchStart;
        /// <summary>The bots that fill a new room of a game type (a special battle's), ready at once.</summary>
        public Func<string, IEnumerable<LobbyPlayer>> botsFor = gameType => new LobbyPlayer[0];
        /// <summary>Pays a match's start; false refuses it.</summary>
        public Func<Room, bool> payMatch = room => true;

        public Room FindRoom(string number) { Room r; return rooms.TryGetValue(number, out r) ? r : null; }

        public void OnMessage(Session session, MessageId id, byte[] body)
        {
            ByteBuffer bb = new ByteBuffer(body);
            LobbyPlayer player;
            players.TryGetValue(session, out player);
            if (id == MessageId.C2LS_RequestLogin)
            {
                Login? login = C2LS_REQUEST_LOGIN.GetRootAsC2LS_REQUEST_LOGIN(bb).LoginInfo;
                string playerId = login.HasValue ? login.Value.PlayerId : null;
                if (string.IsNullOrEmpty(playerId)) { Error(session, ERR_NOT_LOGGED_IN); return; }
                if (player != null) Leave(player);
                players[session] = new LobbyPlayer { Session = session, PlayerId = playerId };
                return;
            }
            if (id == MessageId.C2LS_Ping) return;
            if (player == null) { Error(session, ERR_NOT_LOGGED_IN); return; }

            switch (id)
            {
                case MessageId.C2LS_RequestCreateRoom:
                {
                    C2LS_REQUEST_CREATE_ROOM req = C2LS_REQUEST_CREATE_ROOM.GetRootAsC2LS_REQUEST_CREATE_ROOM(bb);
                    Leave(player);
                    if (req.Player.HasValue) player.Read(req.Player.Value);
                    Room room = new Room { Number = NewRoomNumber(), Type = req.RoomType, GameType = req.GameType ?? "" };
                    rooms[room.Number] = room;
                    Enter(player, room);
                    room.Leader = player;
                    SendRoomInfo(room);
                    foreach (LobbyPlayer bot in botsFor(room.GameType)) AddBot(room, bot);
                    break;
                }
                case MessageId.C2LS_RequestJoinRoom:
                {
                    C2LS_REQUEST_JOIN_ROOM req = C2LS_REQUEST_JOIN_ROOM.GetRootAsC2LS_REQUEST_JOIN_ROOM(bb);
                    Room room = FindRoom(req.RoomNumber ?? "");
                    int refusal = room == null ? ERR_ROOM_NOT_FOUND : room.State == RoomState.RoomState_Playing ? ERR_ROOM_PLAYING
                        : room.Locked ? ERR_ROOM_LOCKED : room.Players.Count >= Room.MaxPlayers ? ERR_ROOM_FULL : 0;
                    if (refusal != 0) { Error(session, refusal); break; }
                    if (player.Room == room) { SendRoomInfo(room, player); break; }
                    Leave(player);
                    if (req.Player.HasValue) player.Read(req.Player.Value);
                    Enter(player, room);
                    SendRoomInfo(room, player);
                    SendSlot(room, MessageId.LS2C_CharacterSlotAppear, player, player);
                    break;
                }
                case MessageId.C2LS_RequestLeaveRoom:
                    if (player.Room == null) { Error(session, ERR_NOT_IN_ROOM); break; }
                    Leave(player);
                    break;
                case MessageId.C2LS_RequestChangePlayerSetting:
                {
                    if (player.Room == null) { Error(session, ERR_NOT_IN_ROOM); break; }
                    C2LS_REQUEST_CHANGE_PLAYER_SETTING req = C2LS_REQUEST_CHANGE_PLAYER_SETTING.GetRootAsC2LS_REQUEST_CHANGE_PLAYER_SETTING(bb);
                    if (req.Player.HasValue) player.Read(req.Player.Value);
                    if (req.PlayerSetting.HasValue) player.ReadSetting(req.PlayerSetting.Value);
                    SendSlot(player.Room, MessageId.LS2C_CharacterSlotChange, player, null);
                    break;
                }
                case MessageId.C2LS_RequestToggleGameReady:
                    if (player.Room == null) { Error(session, ERR_NOT_IN_ROOM); break; }
                    if (player.Room.State == RoomState.RoomState_Playing) { Error(session, ERR_ROOM_PLAYING); break; }
                    player.State = player.State == PlayerState.PlayerState_Ready ? PlayerState.PlayerState_None : PlayerState.PlayerState_Ready;
                    SendSlot(player.Room, MessageId.LS2C_CharacterSlotChange, player, null);
                    break;
                case MessageId.C2LS_RequestToggleLockSlot:
                    if (player.Room == null) { Error(session, ERR_NOT_IN_ROOM); break; }
                    if (player.Room.Leader != player) { Error(session, ERR_NOT_HOST); break; }
                    player.Room.Locked = !player.Room.Locked;
                    SendRoomInfo(player.Room);
                    break;
                case MessageId.C2LS_RequestStartMatch:
                {
                    Room room = player.Room;
                    int refusal = room == null ? ERR_NOT_IN_ROOM : room.Leader != player ? ERR_NOT_HOST
                        : room.State == RoomState.RoomState_Playing ? ERR_ROOM_PLAYING : room.Players.Count < 2 ? ERR_ALONE
                        : room.Players.Any(p => p != player && p.State != PlayerState.PlayerState_Ready) ? ERR_NOT_READY : 0;
                    if (refusal != 0) { Error(session, refusal); break; }
                    if (!payMatch(room)) { Error(session, ERR_NOT_PAID); break; }
                    room.State = RoomState.RoomState_Playing;
                    if (onMatchStart != null) onMatchStart(room);
                    SendRoomInfo(room);
                    break;
                }
                case MessageId.C2LS_RequestStopMatch:
                    if (player.Room == null) { Error(session, ERR_NOT_IN_ROOM); break; }
                    if (player.Room.Leader != player) { Error(session, ERR_NOT_HOST); break; }
                    EndMatch(player.Room);
                    break;
                case MessageId.C2LS_Chat:
                {
                    if (player.Room == null) { Error(session, ERR_NOT_IN_ROOM); break; }
                    C2LS_CHAT req = C2LS_CHAT.GetRootAsC2LS_CHAT(bb);
                    FlatBufferBuilder b = new FlatBufferBuilder(128);
                    StringOffset pid = b.CreateString(player.PlayerId), msg = b.CreateString(req.Msg ?? "");
                    b.Finish(LS2C_CHAT.CreateLS2C_CHAT(b, pid, req.Type, msg).Value);
                    SendToRoom(player.Room, MessageId.LS2C_Chat, b.SizedByteArray(), null);
                    break;
                }
            }
        }

        public void OnClose(Session session)
        {
            LobbyPlayer player;
            if (!players.TryGetValue(session, out player)) return;
            players.Remove(session);
            Leave(player);
        }

        /// <summary>The match of the room is over: back to waiting, nobody ready.</summary>
        public void EndMatch(Room room)
        {
            if (room.State != RoomState.RoomState_Playing) return;
            room.State = RoomState.RoomState_None;
            foreach (LobbyPlayer p in room.Players) p.State = PlayerState.PlayerState_None;
            SendRoomInfo(room);
        }

        /// <summary>A bot player (no session) comes into the room, ready; false when it is full or he is in.</summary>
        public bool AddBot(Room room, LobbyPlayer bot)
        {
            if (room.State == RoomState.RoomState_Playing || room.Players.Count >= Room.MaxPlayers || room.Players.Any(p => p.PlayerId == bot.PlayerId)) return false;
            Enter(bot, room);
            bot.State = PlayerState.PlayerState_Ready;
            SendSlot(room, MessageId.LS2C_CharacterSlotAppear, bot, null);
            return true;
        }

        void Enter(LobbyPlayer player, Room room)
        {
            player.State = PlayerState.PlayerState_None;
            player.Room = room;
            room.Players.Add(player);
        }

        /// <summary>
        /// Takes the player out of his room; the others and he himself get
        /// LS2C_CHARACTER_SLOT_DISAPPEAR, and the whole room when the lead passes on.
        /// </summary>
        void Leave(LobbyPlayer player)
        {
            Room room = player.Room;
            if (room == null) return;
            FlatBufferBuilder b = new FlatBufferBuilder(64);
            b.Finish(LS2C_CHARACTER_SLOT_DISAPPEAR.CreateLS2C_CHARACTER_SLOT_DISAPPEAR(b, b.CreateString(player.PlayerId)).Value);
            SendToRoom(room, MessageId.LS2C_CharacterSlotDisappear, b.SizedByteArray(), null);
            room.Players.Remove(player);
            player.Room = null;
            player.State = PlayerState.PlayerState_None;
            if (!room.Players.Any(p => p.Session != null))
            {
                rooms.Remove(room.Number);
                return;
            }
            if (room.Leader == player)
            {
                room.Leader = room.Players.First(p => p.Session != null);
                room.Leader.State = PlayerState.PlayerState_None;
                SendRoomInfo(room);
            }
        }

        string NewRoomNumber()
        {
            string number;
            do number = random.Next(100000, 1000000).ToString();
            while (rooms.ContainsKey(number));
            return number;
        }

        void SendRoomInfo(Room room, LobbyPlayer only = null)
        {
            FlatBufferBuilder b = new FlatBufferBuilder(1024);
            Offset<GameRoom> info = room.Write(b);
            b.Finish(LS2C_NOTIFY_CHANGE_ROOM_INFO.CreateLS2C_NOTIFY_CHANGE_ROOM_INFO(b, info).Value);
            byte[] body = b.SizedByteArray();
            if (only != null) only.Session.Send(MessageId.LS2C_NotifyChangeRoomInfo, body);
            else SendToRoom(room, MessageId.LS2C_NotifyChangeRoomInfo, body, null);
        }

        void SendSlot(Room room, MessageId id, LobbyPlayer player, LobbyPlayer except)
        {
            FlatBufferBuilder b = new FlatBufferBuilder(256);
            Offset<GamePlayer> p = player.Write(b);
            int root = id == MessageId.LS2C_CharacterSlotAppear
                ? LS2C_CHARACTER_SLOT_APPEAR.CreateLS2C_CHARACTER_SLOT_APPEAR(b, p).Value
                : LS2C_CHARACTER_SLOT_CHANGE.CreateLS2C_CHARACTER_SLOT_CHANGE(b, p).Value;
            b.Finish(root);
            SendToRoom(room, id, b.SizedByteArray(), except);
        }

        static void SendToRoom(Room room, MessageId id, byte[] body, LobbyPlayer except)
        {
            foreach (LobbyPlayer p in room.Players)
                if (p != except && p.Session != null) p.Session.Send(id, body);
        }

        static void Error(Session session, int code)
        {
            FlatBufferBuilder b = new FlatBufferBuilder(32);
            b.Finish(LS2C_NOTIFY_ERROR.CreateLS2C_NOTIFY_ERROR(b, code).Value);
            session.Send(MessageId.LS2C_NotifyError, b.SizedByteArray());
        }
    }
}
