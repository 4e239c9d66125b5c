// Stand-in for the game's web API server: the one player's account, kept in memory as the JSON
// tree of the account file, and what a request changes in it. Changed entries are noted and go
// back in the reply's C_ maps (C_PlayerDatas, C_CharacterDatas, ...), which the client merges.
// Reward strings are "TYPE:n" joined by ',': a currency, GXP, CARD (n cards of random objects),
// an object id (n of its cards) or a costume code (the costume opens).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    /// <summary>A request the account does not allow; the text goes back as the errorPopup.</summary>
    public class Refusal : Exception
    {
        public Refusal(string text) : base(text) { }
    }

    public class Account
    {
        /// <summary>The account's maps and the reply maps that carry their entries.</summary>
        public static readonly Dictionary<string, string> Maps = new Dictionary<string, string>
        {
            { "player", "C_PlayerDatas" }, { "characters", "C_CharacterDatas" }, { "rides", "C_RideDatas" },
            { "pets", "C_PetDatas" }, { "capsules", "C_CapsuleDatas" }, { "prices", "C_PriceDatas" },
            { "unlockMissions", "C_ObjectUnlockMissionDatas" }, { "missions", "C_MissionDatas" },
            { "achievements", "C_AchievementDatas" }, { "events", "C_EventDatas" },
        };
        static readonly string[] Currencies = { "GOLD", "RUBY", "CRYSTAL", "SHOE", "EXP", "BESTBOXTICKET" };
        static readonly string[] ObjectMaps = { "characters", "rides", "pets", "capsules" };

        public JsonObject data;
        readonly string file;
        JsonNode backup;
        readonly Random random = new Random(1);
        readonly List<KeyValuePair<string, string>> changed = new List<KeyValuePair<string, string>>();

        public Account(string file_p) { file = file_p; Reset(); }

        /// <summary>Back to the account file's data.</summary>
        public void Reset() { data = JsonNode.Parse(File.ReadAllText(file)).AsObject(); }

        public JsonObject Section(string key)
        {
            JsonObject o = data[key] as JsonObject;
            if (o == null) data[key] = o = new JsonObject();
            return o;
        }

        public static int Int(JsonNode n) { return n == null ? 0 : int.Parse(n.ToString()); }
        public static long Long(JsonNode n) { return n == null ? 0 : long.Parse(n.ToString()); }
        public static string Str(JsonNode n) { return n == null ? "" : n.ToString(); }
        public static JsonArray Strings(IEnumerable<string> list) { return new JsonArray(list.Select(x => (JsonNode)x).ToArray()); }
        public static long DailyLeftSec { get { return 86400 - (long)DateTime.UtcNow.TimeOfDay.TotalSeconds; } }

        /// <summary>A request starts: a refusal puts the account back as it was here. What changed since the
        /// last reply (e.g. a match's start on the Lobby server) goes out with this one.</summary>
        public void Begin() { backup = data.DeepClone(); }
        public void Undo() { data = backup.AsObject(); changed.Clear(); }

        public void Touch(string map, string id) { changed.Add(new KeyValuePair<string, string>(map, id)); }

        /// <summary>Puts every changed entry (null when removed) into the reply's C_ maps.</summary>
        public void Flush(JsonObject reply)
        {
            foreach (KeyValuePair<string, string> c in changed.Distinct())
            {
                JsonObject target = reply[Maps[c.Key]] as JsonObject;
                if (target == null) reply[Maps[c.Key]] = target = new JsonObject();
                JsonNode value = Section(c.Key)[c.Value];
                if (value != null && c.Key == "player") value = value.ToString();
                else if (value != null) value = value.DeepClone();
                if (value != null && c.Key == "missions") value["leftSec"] = DailyLeftSec;
                target[c.Value] = value;
            }
            changed.Clear();
        }

        public long Get(string key)
        {
            JsonNode v = Section("player")[key];
            return v == null ? 0 : long.Parse(v.ToString());
        }

        public void Add(string key, long n)
        {
            Section("player")[key] = Get(key) + n;
            Touch("player", key);
        }

        /// <summary>Pays a price: FREE, or "TYPE:n" in a currency the player holds enough of.</summary>
        public void Spend(string price)
        {
            if (price == "FREE") return;
            string[] p = (price ?? "").Split(':');
            if (p.Length != 2 || Array.IndexOf(Currencies, p[0]) < 0) throw new Refusal("This is not sold for game currency (" + price + ").");
            long n = long.Parse(p[1]), held = Get(p[0]);
            if (n < 0) throw new Refusal("Wrong price " + price + ".");
            if (held < n) throw new Refusal(string.Format("Not enough {0}: {1} needed, {2} held.", p[0], n, held));
            Add(p[0], -n);
        }

        public static string MapOf(string id)
        {
            int kind = "CRPK".IndexOf(string.IsNullOrEmpty(id) ? ' ' : id[0]);
            if (kind < 0) throw new Refusal("Unknown object " + id + ".");
            return ObjectMaps[kind];
        }

        public JsonObject Object(string id)
        {
            JsonObject o = Section(MapOf(id))[id] as JsonObject;
            if (o == null) throw new Refusal("Unknown object " + id + ".");
            return o;
        }

        static List<string> List(JsonNode list) { return list == null ? new List<string>() : list.AsArray().Select(Str).ToList(); }

        /// <summary>Refuses a costume code (or object id) whose object is locked or costume not open.</summary>
        public void CheckOwned(string code)
        {
            if (string.IsNullOrEmpty(code)) return;
            JsonObject o = Object(code.Split('_')[0]);
            if (Int(o["level"]) == 0) throw new Refusal(code.Split('_')[0] + " is locked.");
            if (code.Contains('_') && !code.EndsWith("_C1") && !List(o["openCostumes"]).Contains(code)) throw new Refusal(code + " is not open.");
        }

        public string Cards(string id, int n)
        {
            JsonObject o = Object(id);
            bool isNew = Int(o["level"]) == 0 && Int(o["card"]) == 0;
            o["card"] = Int(o["card"]) + n;
            Touch(MapOf(id), id);
            return string.Format("CARD@{0}*{1}={2}{3}", id, n, o["card"], isNew ? "#NEW" : "");
        }

        public string OpenCostume(string code)
        {
            JsonObject o = Object(code.Split('_')[0]);
            if (List(o["openCostumes"]).Contains(code)) return "COSTUME@" + code + "*1=1";
            if (o["openCostumes"] == null) o["openCostumes"] = new JsonArray();
            o["openCostumes"].AsArray().Add(code);
            Touch(MapOf(code), code.Split('_')[0]);
            return "COSTUME@" + code + "*1=1#NEW";
        }

        /// <summary>Costumes of unlocked objects that are not open yet.</summary>
        public List<string> ClosedCostumes()
        {
            return ObjectMaps.SelectMany(m => Section(m)).Where(o => Int(o.Value["level"]) > 0 && o.Value["costumes"] != null)
                .SelectMany(o => o.Value["costumes"].AsObject().Select(c => c.Key).Except(List(o.Value["openCostumes"]))).ToList();
        }

        public string Pick(List<string> list) { return list[random.Next(list.Count)]; }

        public List<string> Grant(string reward)
        {
            List<string> results = new List<string>();
            foreach (string part in (reward ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries))
            {
                string[] p = part.Split(':');
                string type = p[0];
                int n = p.Length > 1 ? int.Parse(p[1]) : 1;
                if (Array.IndexOf(Currencies, type) >= 0) { Add(type, n); results.Add(part); }
                else if (type == "GXP") AddGxp(n);
                else if (type == "GCOIN") { if (data["guild"]?["me"] is JsonObject me) me["guildGold"] = Int(me["guildGold"]) + n; }
                else if (type == "CARD")
                    for (int i = 0; i < n; i++) results.Add(Cards(Pick(ObjectMaps.SelectMany(m => Section(m).Select(o => o.Key)).ToList()), 1));
                else if (type.Contains('_')) results.Add(OpenCostume(type));
                else results.Add(Cards(type, n));
            }
            return results;
        }

        void AddGxp(int n)
        {
            JsonObject guild = data["guild"] as JsonObject;
            if (guild == null) return;
            foreach (string key in new[] { "gxp", "weeklyGXP" }) guild[key] = Int(guild[key]) + n;
            JsonObject me = guild["me"] as JsonObject;
            if (me != null) me["gxp"] = Int(me["gxp"]) + n;
        }

        /// <summary>A done mission's or achievement's reward, once.</summary>
        public List<string> Claim(string map, string id)
        {
            Touch(map, id);
            return Claim(Section(map), id);
        }

        /// <summary>A done mission of the given missions (the guild's, say), its reward once.</summary>
        public List<string> Claim(JsonObject missions, string id)
        {
            JsonObject m = missions[id ?? ""] as JsonObject;
            if (m == null) throw new Refusal("No such mission " + id + ".");
            string[] reward = Str(m["reward"]).Split(';');
            if (reward.Length > 1 && reward[1] == "COMPLETE") throw new Refusal("This reward was already received.");
            if (Int(m["prog"]) < Int(m["goal"])) throw new Refusal("This mission is not done yet.");
            m["reward"] = reward[0] + ";COMPLETE";
            return Grant(reward[0]);
        }
    }
}
