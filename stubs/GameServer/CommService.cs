// Stand-in for the game's Comm server: presence and guild chat in memory. A player logs in with
// his status ("LB" in the lobby) and changes it with C2CS_UPDATE_STATUS; every change reaches the
// other players online, and a newcomer hears everyone's, the Game server's bots ("LB") among them.
// Guild chat goes to the guild's players online and is kept for C2CS_REQ_GUILD_ROOM. Both travel as
// CS2C_GUILD_CHAT, whose chatData is JSON: {"type":"STATUS","playerId","status"} or
// {"type":"CHAT","playerId","msg"}.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using Google.FlatBuffers;
using WR3.Protocol;

namespace GameServer
{
    public class CommService
    {
        public const string ERR_NOT_LOGGED_IN = "101";
        const int HistorySize = 50;

        class CommPlayer { public string PlayerId; public string Status; }

        readonly Dictionary<Session, CommPlayer> players = new Dictionary<Session, CommPlayer>();
        readonly Dictionary<string, List<string>> history = new Dictionary<string, List<string>>();

        /// <summary>
        /// The guild of a player; the server takes it from the web part's account. Players in no
        /// guild share one room.
        /// </summary>
        public Func<string, string> guildOf = id => "";

        /// <summary>The players that the Game server's bots run for (the league friends): in the lobby.</summary>
        public Func<IEnumerable<string>> botsOf = () => new string[0];

        public void OnMessage(Session session, MessageId id, byte[] body)
        {
            ByteBuffer bb = new ByteBuffer(body);
            CommPlayer player;
            players.TryGetValue(session, out player);
            if (id == MessageId.C2CS_ReqLogin)
            {
                C2CS_REQ_LOGIN req = C2CS_REQ_LOGIN.GetRootAsC2CS_REQ_LOGIN(bb);
                if (string.IsNullOrEmpty(req.PlayerId)) { Error(session, id); return; }
                player = new CommPlayer { PlayerId = req.PlayerId, Status = req.Status ?? "LB" };
                foreach (CommPlayer other in players.Values)
                    Send(session, Status(other.PlayerId, other.Status));
                foreach (string bot in botsOf())
                    if (bot != player.PlayerId && !players.Values.Any(p => p.PlayerId == bot)) Send(session, Status(bot, "LB"));
                players[session] = player;
                Broadcast(Status(player.PlayerId, player.Status), session);
                return;
            }
            if (id == MessageId.C2CS_Heartbeat) return;
            if (player == null) { Error(session, id); return; }

            switch (id)
            {
                case MessageId.C2CS_UpdateStatus:
                    player.Status = C2CS_UPDATE_STATUS.GetRootAsC2CS_UPDATE_STATUS(bb).Status ?? "LB";
                    Broadcast(Status(player.PlayerId, player.Status), session);
                    break;
                case MessageId.C2CS_GuildChat:
                {
                    string guild = guildOf(player.PlayerId);
                    string chat = Json("CHAT", player.PlayerId, "msg", C2CS_GUILD_CHAT.GetRootAsC2CS_GUILD_CHAT(bb).Msg ?? "");
                    List<string> kept;
                    if (!history.TryGetValue(guild, out kept)) history[guild] = kept = new List<string>();
                    kept.Add(chat);
                    if (kept.Count > HistorySize) kept.RemoveAt(0);
                    foreach (KeyValuePair<Session, CommPlayer> p in players)
                        if (guildOf(p.Value.PlayerId) == guild) Send(p.Key, chat);
                    break;
                }
                case MessageId.C2CS_ReqGuildRoom:
                {
                    List<string> kept;
                    if (history.TryGetValue(guildOf(player.PlayerId), out kept))
                        foreach (string chat in kept) Send(session, chat);
                    break;
                }
            }
        }

        public void OnClose(Session session)
        {
            CommPlayer player;
            if (!players.TryGetValue(session, out player)) return;
            players.Remove(session);
            if (!players.Values.Any(p => p.PlayerId == player.PlayerId))
                Broadcast(Status(player.PlayerId, "OFF"), session);
        }

        void Broadcast(string chatData, Session except)
        {
            foreach (Session s in players.Keys)
                if (s != except) Send(s, chatData);
        }

        static string Status(string playerId, string status) { return Json("STATUS", playerId, "status", status); }

        static string Json(string type, string playerId, string name, string value)
        {
            return JsonSerializer.Serialize(new Dictionary<string, string> { { "type", type }, { "playerId", playerId }, { name, value } });
        }

        static void Send(Session session, string chatData)
        {
            FlatBufferBuilder b = new FlatBufferBuilder(128);
            b.Finish(CS2C_GUILD_CHAT.CreateCS2C_GUILD_CHAT(b, b.CreateString(chatData)).Value);
            session.Send(MessageId.CS2C_GuildChat, b.SizedByteArray());
        }

        static void Error(Session session, MessageId command)
        {
            FlatBufferBuilder b = new FlatBufferBuilder(64);
            StringOffset cmd = b.CreateString(command.ToString()), code = b.CreateString(ERR_NOT_LOGGED_IN), data = b.CreateString("not logged in");
            b.Finish(CS2C_ERROR.CreateCS2C_ERROR(b, cmd, code, data).Value);
            session.Send(MessageId.CS2C_Error, b.SizedByteArray());
        }
    }
}
