// Stand-in for the game's Game server: the players of a started match (from the Lobby server's
// room) log in, and each one's actions and positions (C2GS_NOTIFY_ACTION) and system actions
// (C2GS_NOTIFY_SYSTEM_ACTION, e.g. a retire) go to the others as GS2C_NOTIFY_ACTION /
// GS2C_NOTIFY_SYSTEM_ACTION with the same body. When every player has retired or gone, the match
// is over and the room waits again.
using System;
using System.Collections.Generic;
using System.Linq;
using Google.FlatBuffers;
using WR3.Protocol;

namespace GameServer
{
    public class GameService
    {
        public const int ERR_NO_MATCH = 201;

        class Match
        {
            public Room Room;
            public HashSet<string> Playing = new HashSet<string>();
            public Dictionary<Session, string> Sessions = new Dictionary<Session, string>();
        }

        readonly List<Match> matches = new List<Match>();

        /// <summary>Called when a match is over.</summary>
        public Action<Room> onMatchEnd;

        public void StartMatch(Room room)
        {
            Match match = new Match { Room = room };
            foreach (LobbyPlayer p in room.Players) match.Playing.Add(p.PlayerId);
            matches.Add(match);
        }

        public void OnMessage(Session session, MessageId id, byte[] body)
        {
            ByteBuffer bb = new ByteBuffer(body);
            Match match = matches.FirstOrDefault(m => m.Sessions.ContainsKey(session));
            if (id == MessageId.C2GS_RequestLogin)
            {
                Login? login = C2GS_REQUEST_LOGIN.GetRootAsC2GS_REQUEST_LOGIN(bb).LoginInfo;
                string playerId = login.HasValue ? login.Value.PlayerId : null;
                match = matches.FirstOrDefault(m => playerId != null && m.Playing.Contains(playerId));
                if (match == null) { Error(session); return; }
                match.Sessions[session] = playerId;
                return;
            }
            if (match == null)
            {
                if (id != MessageId.C2GS_Ping) Error(session);
                return;
            }

            switch (id)
            {
                case MessageId.C2GS_NotifyAction:
                    Relay(match, session, MessageId.GS2C_NotifyAction, body);
                    break;
                case MessageId.C2GS_NotifySystemAction:
                    Relay(match, session, MessageId.GS2C_NotifySystemAction, body);
                    if (C2GS_NOTIFY_SYSTEM_ACTION.GetRootAsC2GS_NOTIFY_SYSTEM_ACTION(bb).Action == SystemActionType.SystemActionType_Retire)
                        Out(match, match.Sessions[session]);
                    break;
            }
        }

        public void OnClose(Session session)
        {
            Match match = matches.FirstOrDefault(m => m.Sessions.ContainsKey(session));
            if (match == null) return;
            string playerId = match.Sessions[session];
            match.Sessions.Remove(session);
            Out(match, playerId);
        }

        void Out(Match match, string playerId)
        {
            match.Playing.Remove(playerId);
            if (match.Playing.Count > 0) return;
            matches.Remove(match);
            if (onMatchEnd != null) onMatchEnd(match.Room);
        }

        static void Relay(Match match, Session from, MessageId id, byte[] body)
        {
            foreach (Session s in match.Sessions.Keys)
                if (s != from) s.Send(id, body);
        }

        static void Error(Session session)
        {
            FlatBufferBuilder b = new FlatBufferBuilder(32);
            b.Finish(GS2C_NOTIFY_ERROR.CreateGS2C_NOTIFY_ERROR(b, ERR_NO_MATCH).Value);
            session.Send(MessageId.GS2C_NotifyError, b.SizedByteArray());
        }
    }
}
