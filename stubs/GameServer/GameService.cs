// Stand-in for the game's Game server: the players of a started match (from the Lobby server's
// room) log in, and each one's actions and positions (C2GS_NOTIFY_ACTION) and system actions
// (C2GS_NOTIFY_SYSTEM_ACTION, e.g. a retire) go to the others as GS2C_NOTIFY_ACTION /
// GS2C_NOTIFY_SYSTEM_ACTION with the same body. A player is out of the match once he finishes,
// goes down (the action's Finish/Die), retires or goes; when all are out (and the bots are done),
// the match is over and the room waits again.
// The room's bots (players with no session) run the stage themselves, sending their place every
// tick: once every player has loaded (C2GS_NOTIFY_LOAD_FINISH) a bot comes in where the first player
// to tell of himself (the lead) stands and runs at BotPace of his speed by his clock (his actions'
// TIME), by its own once he is out; it finishes at the stage's end the players tell (END), or
// retires FinishCountdownSec after someone else finished.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using Google.FlatBuffers;
using WR3.Protocol;

namespace GameServer
{
    public class GameService
    {
        public const int ERR_NO_MATCH = 201;
        public const int TickMs = 100;
        public const float BotPace = 0.9f;
        public const float FinishCountdownSec = 10f;

        class Bot
        {
            public string PlayerId;
            public float X, Speed, Time;
            public bool Done;
            public DateTime Deadline = DateTime.MaxValue;
        }

        class Match
        {
            public Room Room;
            public HashSet<string> Playing = new HashSet<string>();
            public HashSet<string> Loaded = new HashSet<string>();
            public Dictionary<Session, string> Sessions = new Dictionary<Session, string>();
            public List<Bot> Bots = new List<Bot>();
            public Timer Timer;
            // The lead: where he stood, his running speed, his play time; the stage's end.
            public string LeadId;
            public float LeadX, LeadY, LeadSpeed, LeadTime, End;
        }

        readonly List<Match> matches = new List<Match>();
        readonly object sync;

        /// <summary>Called when a match is over.</summary>
        public Action<Room> onMatchEnd;

        /// <summary>sync_p: the lock the socket servers handle messages under; the bots' ticks take it too.</summary>
        public GameService(object sync_p) { sync = sync_p; }

        public void StartMatch(Room room)
        {
            Match match = new Match { Room = room };
            foreach (LobbyPlayer p in room.Players)
            {
                if (p.Session == null) match.Bots.Add(new Bot { PlayerId = p.PlayerId });
                else match.Playing.Add(p.PlayerId);
            }
            if (match.Bots.Count > 0) match.Timer = new Timer(_ => { lock (sync) Tick(match); }, null, TickMs, TickMs);
            matches.Add(match);
        }

        /// <summary>Stops the bots of every match.</summary>
        public void Stop()
        {
            lock (sync)
                foreach (Match match in matches)
                    if (match.Timer != null) match.Timer.Dispose();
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
                case MessageId.C2GS_NotifyLoadFinish:
                    match.Loaded.Add(match.Sessions[session]);
                    break;
                case MessageId.C2GS_NotifyAction:
                {
                    Relay(match, session, MessageId.GS2C_NotifyAction, body);
                    C2GS_NOTIFY_ACTION action = C2GS_NOTIFY_ACTION.GetRootAsC2GS_NOTIFY_ACTION(bb);
                    if (match.LeadId == null) match.LeadId = match.Sessions[session];
                    if (match.LeadId == match.Sessions[session])
                    {
                        if (match.LeadSpeed == 0)
                        {
                            match.LeadX = action.Pos.Value.X;
                            match.LeadY = action.Pos.Value.Y;
                            match.LeadSpeed = action.Speed;
                        }
                        match.LeadTime = Option(action, "TIME");
                    }
                    match.End = Option(action, "END");
                    if (action.Action == ActionType.Finish)
                        foreach (Bot bot in match.Bots.Where(b => b.Deadline == DateTime.MaxValue)) bot.Deadline = DateTime.Now.AddSeconds(FinishCountdownSec);
                    if (action.Action != ActionType.None) Out(match, match.Sessions[session]);
                    break;
                }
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
            CheckEnd(match);
        }

        /// <summary>Over once no player plays and the bots are done (or nobody is left to see them).</summary>
        void CheckEnd(Match match)
        {
            if (match.Playing.Count > 0 || (match.Sessions.Count > 0 && match.Bots.Any(b => !b.Done))) return;
            if (match.Timer != null) match.Timer.Dispose();
            matches.Remove(match);
            if (onMatchEnd != null) onMatchEnd(match.Room);
        }

        static float Option(C2GS_NOTIFY_ACTION action, string key)
        {
            for (int i = 0; i < action.OptionsLength; i++)
                if (action.Options(i).Value.Key == key) return float.Parse(action.Options(i).Value.Value, CultureInfo.InvariantCulture);
            return 0f;
        }

        /// <summary>One step of the bots, once every player has loaded and the lead has told where he is.</summary>
        void Tick(Match match)
        {
            if (!matches.Contains(match) || match.LeadId == null || match.Playing.Any(id => !match.Loaded.Contains(id))) return;
            foreach (Bot bot in match.Bots.Where(b => !b.Done))
            {
                ActionType action = ActionType.None;
                bot.Speed = match.LeadSpeed * BotPace;
                bot.Time = match.Playing.Contains(match.LeadId) ? Math.Max(bot.Time, match.LeadTime) : bot.Time + TickMs / 1000f;
                bot.X = match.LeadX + bot.Speed * bot.Time;
                if (match.End > 0 && bot.X >= match.End)
                {
                    bot.X = match.End;
                    action = ActionType.Finish;
                }
                if (action == ActionType.None && DateTime.Now >= bot.Deadline)
                {
                    FlatBufferBuilder b = new FlatBufferBuilder(64);
                    StringOffset id = b.CreateString(bot.PlayerId);
                    C2GS_NOTIFY_SYSTEM_ACTION.StartC2GS_NOTIFY_SYSTEM_ACTION(b);
                    C2GS_NOTIFY_SYSTEM_ACTION.AddAction(b, SystemActionType.SystemActionType_Retire);
                    C2GS_NOTIFY_SYSTEM_ACTION.AddPlayerId(b, id);
                    b.Finish(C2GS_NOTIFY_SYSTEM_ACTION.EndC2GS_NOTIFY_SYSTEM_ACTION(b).Value);
                    Relay(match, null, MessageId.GS2C_NotifySystemAction, b.SizedByteArray());
                    bot.Done = true;
                }
                else
                {
                    Relay(match, null, MessageId.GS2C_NotifyAction, BotAction(bot, match.LeadY, action));
                    bot.Done = action == ActionType.Finish;
                }
            }
            CheckEnd(match);
        }

        static byte[] BotAction(Bot bot, float y, ActionType action)
        {
            FlatBufferBuilder b = new FlatBufferBuilder(128);
            StringOffset id = b.CreateString(bot.PlayerId);
            Offset<WR3.Protocol.KeyValuePair> time = WR3.Protocol.KeyValuePair.CreateKeyValuePair(b, b.CreateString("TIME"), b.CreateString(bot.Time.ToString(CultureInfo.InvariantCulture)));
            VectorOffset options = C2GS_NOTIFY_ACTION.CreateOptionsVector(b, new[] { time });
            C2GS_NOTIFY_ACTION.StartC2GS_NOTIFY_ACTION(b);
            C2GS_NOTIFY_ACTION.AddPos(b, Pos.CreatePos(b, bot.X, y));
            C2GS_NOTIFY_ACTION.AddSpeed(b, bot.Speed);
            C2GS_NOTIFY_ACTION.AddAction(b, action);
            C2GS_NOTIFY_ACTION.AddPlayerId(b, id);
            C2GS_NOTIFY_ACTION.AddOptions(b, options);
            b.Finish(C2GS_NOTIFY_ACTION.EndC2GS_NOTIFY_ACTION(b).Value);
            return b.SizedByteArray();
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
