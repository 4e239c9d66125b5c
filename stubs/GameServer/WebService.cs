// Stand-in for the game's web API server: HTTP on a loopback port. POST /auth signs a player in
// (ToS_AUTH -> ToC_AUTH: the game URL, a new access token, the Comm server's address and key);
// every other request (ToS_ packet JSON, by cmd, with userId and that token) is POSTed to /game
// and answered from the account and the request, one at a time under the server's lock. A
// refusal is {"errorPopup": {"title", "text", "link", "options"}} and leaves the account as it was.
// A shop price may carry "then": the price it becomes after a FREE use or when the player can no
// longer pay it (a FREE one without it becomes SOLD_OUT). PAYMENT grants a real-money product once
// per store order; it trusts the order, as no store stands behind it. FINISH_STORY grades a story
// stage by the game's story table (Resources/data_story.json, copied beside the program).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using static GameServer.Account;

namespace GameServer
{
    public class WebService
    {
        readonly Server server;
        readonly Dictionary<string, string> tokens = new Dictionary<string, string>();
        HttpListener listener;
        Account account;

        /// <summary>"http://host:port", the game's GAME_SERVER.</summary>
        public string Address { get; private set; }
        /// <summary>The player signed in last; the account is his.</summary>
        public string UserId { get; private set; }

        /// <summary>The shoes a championship start takes (the game's UIStartShoe.SHOE_COST).</summary>
        const int ShoeCost = 1;

        public WebService(Server server_p) { server = server_p; }

        public void Start(IPAddress host, int port, string accountFile)
        {
            account = new Account(accountFile);
            if (port == 0)
            {
                TcpListener probe = new TcpListener(host, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            Address = "http://" + (host.AddressFamily == AddressFamily.InterNetworkV6 ? "[" + host + "]" : host.ToString()) + ":" + port;
            listener = new HttpListener();
            listener.Prefixes.Add(Address + "/");
            listener.Start();
            new Thread(Loop) { IsBackground = true }.Start();
        }

        public void Stop() { if (listener != null) listener.Close(); }

        /// <summary>The guild room of a player on the Comm server: the account's guild for its members.</summary>
        public string GuildOf(string playerId)
        {
            JsonObject guild = account == null ? null : account.data["guild"] as JsonObject;
            if (guild == null || (playerId != UserId && guild["members"]?[playerId] == null)) return "";
            return Str(guild["guildId"]);
        }

        public IEnumerable<string> LeagueFriends()
        {
            JsonObject users = account == null ? null : account.Section("league")["users"] as JsonObject;
            return users == null ? new List<string>() : users.Select(u => u.Key).Where(id => id != UserId).ToList();
        }

        /// <summary>A league user as the Lobby server's bot, run by the Game server; null when there is none of that id.</summary>
        LobbyPlayer Bot(string id)
        {
            JsonNode u = account.Section("league")["users"]?[id];
            return u == null ? null : new LobbyPlayer { PlayerId = id, NickName = Str(u["nickname"]), GuildName = Str(u["ext"]?["GDNAME"]),
                Level = Int(u["rank"]), Character = Str(u["character"]), Options = { new KeyValuePair<string, string>("photoUrl", Str(u["picture"])) } };
        }

        /// <summary>The bots that fill a new room of one of today's special battle types (not the championship's): the league friends.</summary>
        public IEnumerable<LobbyPlayer> BattleBots(string gameType)
        {
            return IsBattle(gameType) ? LeagueFriends().Select(Bot).ToList() : new List<LobbyPlayer>();
        }

        bool IsBattle(string gameType)
        {
            return account != null && (account.Section("special")["todayBattleList"]?.AsArray() ?? new JsonArray()).Any(b => Str(b["battleType"]) == gameType);
        }

        /// <summary>
        /// A championship room's match starts: its host pays the shoe that the start shows (the account's
        /// player; a special battle's room was paid by its play). False when he has none.
        /// </summary>
        public bool PayMatch(Room room)
        {
            if (IsBattle(room.GameType) || room.Leader.PlayerId != UserId) return true;
            if (account.Get("SHOE") < ShoeCost) return false;
            account.Add("SHOE", -ShoeCost);
            return true;
        }

        void Loop()
        {
            while (true)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (Exception) { return; }
                try
                {
                    string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
                    string path = context.Request.Url.AbsolutePath;
                    string reply;
                    lock (server.sync) reply = Handle(path, body);
                    if (reply == null) { context.Response.StatusCode = 404; reply = Error("No such page " + path).ToJsonString(); }
                    byte[] bytes = Encoding.UTF8.GetBytes(reply);
                    context.Response.ContentType = "application/json";
                    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    context.Response.Close();
                }
                catch (Exception ex) when (ex is IOException || ex is HttpListenerException || ex is ObjectDisposedException) { }
            }
        }

        static JsonObject Error(string text)
        {
            return new JsonObject { ["errorPopup"] = new JsonObject { ["title"] = "", ["text"] = text, ["link"] = "", ["options"] = new JsonObject() } };
        }

        string Handle(string path, string body)
        {
            if (path != "/auth" && path != "/game") return null;
            account.Begin();
            try
            {
                JsonObject q = JsonNode.Parse(body).AsObject();
                string cmd = Str(q["cmd"]), userId = Str(q["userId"]), token;
                JsonObject r;
                if (path == "/auth") r = Auth(cmd, userId);
                else if (tokens.TryGetValue(userId, out token) && token == Str(q["accessToken"])) r = Answer(cmd, q, userId);
                else throw new Refusal("Not signed in: sign in again.");
                account.Flush(r);
                return r.ToJsonString();
            }
            catch (Exception ex)
            {
                account.Undo();
                if (!(ex is Refusal)) Console.Error.WriteLine("[web] " + path + ": " + ex.GetType().Name + ": " + ex.Message);
                return Error(ex is Refusal ? ex.Message : "Bad request.").ToJsonString();
            }
        }

        JsonObject Auth(string cmd, string userId)
        {
            if (cmd != "AUTH" || userId == "") throw new Refusal("Sign in first.");
            tokens[userId] = ServerOptions.NewKey();
            UserId = userId;
            JsonObject r = account.Section("auth").DeepClone().AsObject();
            r["gameUrl"] = Address + "/game";
            r["accessToken"] = tokens[userId];
            r["commSvrAddr"] = server.CommAddress;
            r["commSvrKey"] = server.CommKey;
            return r;
        }

        static readonly string[] InitKeys = { "playSetting", "selectPlaySetting", "memberGrade", "guildInviteCount", "battleInfo",
            "themeRunInfo", "gameNotices", "eventNotices", "leftBannerIcons", "bannerIcons", "sentMsgFriendList", "sendMsgLeftCount",
            "completedTutorials" };

        JsonObject Answer(string cmd, JsonObject q, string userId)
        {
            JsonObject a = account.data, r = new JsonObject();
            switch (cmd)
            {
                case "INIT":
                    foreach (string map in Account.Maps.Keys)
                        foreach (string id in account.Section(map).Select(e => e.Key).ToList()) account.Touch(map, id);
                    foreach (string key in InitKeys) r[key] = a[key]?.DeepClone();
                    r["C_PlayerDatas"] = new JsonObject { ["MSGCNT"] = account.Section("messages").Count.ToString() };
                    r["initOptions"] = account.Section("options").DeepClone();
                    // Where the matches are played.
                    r["initOptions"]["GAME_SVR_ADDR"] = server.GameAddress;
                    r["initOptions"]["GAME_SVR_KEY"] = server.GameKey;
                    r["guildInfo"] = GuildInfo(userId);
                    r["bossStage"] = account.Section("story")["bossStage"]?.DeepClone();
                    break;
                case "CHANGE_PLAY_SETTING":
                {
                    JsonArray settings = q["playSetting"].AsArray(), costumes = q["costumeSetting"]?.AsArray() ?? new JsonArray();
                    foreach (JsonNode s in settings) foreach (KeyValuePair<string, JsonNode> code in s.AsObject()) account.CheckOwned(Str(code.Value));
                    for (int team = 0; team < costumes.Count; team++)
                        foreach (KeyValuePair<string, JsonNode> list in costumes[team].AsObject())
                            foreach (JsonNode code in list.Value?.AsArray() ?? new JsonArray()) SelectCostume(team, Str(code));
                    a["playSetting"] = settings.DeepClone();
                    a["selectPlaySetting"] = Int(q["selectPlaySetting"]);
                    r["playSetting"] = settings.DeepClone();
                    r["selectPlaySetting"] = a["selectPlaySetting"].DeepClone();
                    r["costumeSetting"] = costumes.DeepClone();
                    break;
                }
                case "TUTORIAL_COMPLETE":
                {
                    if (a["completedTutorials"] == null) a["completedTutorials"] = new JsonArray();
                    JsonArray done = a["completedTutorials"].AsArray();
                    if (!done.Any(t => Str(t) == Str(q["tutorialStep"]))) done.Add(Str(q["tutorialStep"]));
                    r["completedTutorials"] = done.DeepClone();
                    break;
                }
                case "CHAMP_INVITE_FRIEND":
                case "CHAMP_INVITE_GUILD_MEMBER":
                {
                    Room room = server.lobby.FindRoom(Str(q["roomNumber"]));
                    if (room == null) throw new Refusal("No room " + Str(q["roomNumber"]) + ".");
                    if (cmd == "CHAMP_INVITE_GUILD_MEMBER" && a["guild"] == null) throw new Refusal("You are in no guild.");
                    // Invited friends of the league come in, run by the Game server.
                    foreach (JsonNode id in q["inviteList"]?.AsArray() ?? new JsonArray())
                    {
                        LobbyPlayer bot = Bot(Str(id));
                        if (bot != null) server.lobby.AddBot(room, bot);
                    }
                    break;
                }
                case "USERINFO_DETAIL":
                    r["infoType"] = Str(q["infoType"]);
                    r["reqUserId"] = Str(q["reqUserId"]);
                    r["userInfo"] = League(userId, false, (id, u) => true)[Str(q["reqUserId"])]?.DeepClone();
                    break;
                case "SEND_MESSAGE":
                {
                    string friend = Str(q["friendId"]);
                    if (a["sentMsgFriendList"] == null) a["sentMsgFriendList"] = new JsonArray();
                    if (friend == userId) throw new Refusal("A gift can not go to yourself.");
                    if (a["sentMsgFriendList"].AsArray().Any(f => Str(f) == friend)) throw new Refusal("A gift already went to this friend today.");
                    if (Int(a["sendMsgLeftCount"]) <= 0) throw new Refusal("No gifts left to send today.");
                    a["sentMsgFriendList"].AsArray().Add(friend);
                    a["sendMsgLeftCount"] = Int(a["sendMsgLeftCount"]) - 1;
                    r["friendId"] = friend;
                    r["msgType"] = Str(q["msgType"]);
                    break;
                }
                case "MESSAGE_LIST":
                    r["messages"] = account.Section("messages").DeepClone();
                    break;
                case "ACCEPT_MESSAGE":
                {
                    // Each message's reward, once: the message goes with it.
                    List<string> ids = (q["msgIdList"]?.AsArray() ?? new JsonArray()).Select(Str).Distinct().ToList();
                    JsonObject messages = account.Section("messages");
                    if (ids.Count == 0 || ids.Any(id => messages[id] == null)) throw new Refusal("This message is no longer in the inbox.");
                    List<string> rewards = new List<string>();
                    foreach (string id in ids)
                    {
                        rewards.AddRange(account.Grant(Str(messages[id]["reward"])));
                        messages.Remove(id);
                    }
                    r["reward"] = Strings(rewards);
                    r["deletedMsgIdList"] = string.Join(",", ids);
                    break;
                }
                case "GUILD_INFO_DETAIL":
                {
                    JsonObject guild = Guilds(userId).FirstOrDefault(g => Str(g["guildId"]) == Str(q["guildId"]));
                    if (guild == null) throw new Refusal("No such guild.");
                    r["guildInfo"] = guild;
                    if (a["guild"] != null && Str(a["guild"]["guildId"]) == Str(q["guildId"]))
                        foreach (string key in new[] { "memberGrade", "guildInviteCount" }) r[key] = a[key]?.DeepClone();
                    break;
                }
                case "RECEIVE_GUILD_MISSION_REWARD":
                    r["result"] = Strings(account.Claim(a["guild"]?["missions"] as JsonObject ?? new JsonObject(), Str(q["missionId"])));
                    r["guildInfo"] = GuildInfo(userId);
                    break;
                case "QUIT_GUILD":
                    if (a["guild"] == null) throw new Refusal("You are in no guild.");
                    a.Remove("guild");
                    a["memberGrade"] = "";
                    break;
                case "CHANGE_GUILD_INFO":
                {
                    JsonObject guild = a["guild"] as JsonObject;
                    if (guild == null || Str(guild["guildId"]) != Str(q["guildId"])) throw new Refusal("You are in no such guild.");
                    if (Str(a["memberGrade"]) != "master" && Str(a["memberGrade"]) != "manager") throw new Refusal("Only the master and managers change the guild.");
                    foreach (string key in new[] { "guildDesc", "guildType", "requireRank" }) guild[key] = q[key]?.DeepClone();
                    r["guildInfo"] = GuildInfo(userId);
                    break;
                }
                case "WEEKLY_GUILD_DATAS":
                    r["guildList"] = new JsonArray(Guilds(userId).Where(g => Str(g["guildName"]).Contains(Str(q["searchQuery"])))
                        .OrderByDescending(g => Int(g["weeklyGXP"])).ToArray());
                    break;
                case "PURCHASE_PRODUCT":
                {
                    JsonObject price = account.Section("prices")[Str(q["productType"])]?[Str(q["productId"])] as JsonObject;
                    if (price == null) throw new Refusal("No such product.");
                    string was = Str(price["price"]);
                    if (was == "SOLD_OUT") throw new Refusal("Sold out.");
                    if (was != Str(q["price"])) throw new Refusal("The price has changed.");
                    account.Spend(was);
                    r["resultDatas"] = Strings(account.Grant(Str(price["product"])));
                    string[] p = was.Split(':');
                    if (price["then"] != null && (was == "FREE" || account.Get(p[0]) < long.Parse(p[1])))
                    {
                        price["price"] = Str(price["then"]);
                        price.Remove("then");
                    }
                    else if (was == "FREE") price["price"] = "SOLD_OUT";
                    account.Touch("prices", Str(q["productType"]));
                    break;
                }
                case "PURCHASE_CARD":
                case "SALE_CARD":
                {
                    string id = Str(q["objectId"]);
                    bool buy = cmd == "PURCHASE_CARD";
                    int count = Int(q[buy ? "purchaseCount" : "saleCount"]);
                    int each = Int(Str(account.Section("prices")["CARD_TRADE"]?[buy ? "PURCHASE" : "SELL"]?["price"]).Split(':').Last());
                    JsonObject o = account.Object(id);
                    if (count <= 0) throw new Refusal("Wrong card count.");
                    if (buy && Str(q["price"]) != "CRYSTAL:" + count * each) throw new Refusal("The price has changed.");
                    if (!buy && Int(o["card"]) < count) throw new Refusal("Not enough cards.");
                    if (buy) account.Spend("CRYSTAL:" + count * each);
                    else account.Add("CRYSTAL", count * each);
                    account.Cards(id, buy ? count : -count);
                    r["reward"] = new JsonArray(id, MapOf(id).TrimEnd('s').ToUpper(), count.ToString());
                    break;
                }
                case "UNLOCK_OBJECT":
                {
                    string id = Str(q["objectId"]);
                    JsonObject o = account.Object(id);
                    JsonNode mission = account.Section("unlockMissions")[id];
                    if (Int(o["level"]) > 0) throw new Refusal(id + " is already unlocked.");
                    string[] progress = Str(mission).Split(':').Last().Split('/');
                    if (mission == null) TakeCards(id, o, "levelUpCard");
                    else if (int.Parse(progress[0]) < int.Parse(progress[1])) throw new Refusal("The unlock mission is not done yet.");
                    o["level"] = 1;
                    account.OpenCostume(id + "_C1");
                    Grow(id, o);
                    break;
                }
                case "OBJECT_LEVEL_UP":
                {
                    string id = Str(q["objectId"]);
                    JsonObject o = account.Object(id);
                    if (Int(o["level"]) == 0) throw new Refusal(id + " is locked.");
                    if (Int(o["level"]) >= Int(o["maxLevel"])) throw new Refusal(id + " is at its top level.");
                    if (Str(o["needAwaken"]) == "true") throw new Refusal(id + " needs its awakening first.");
                    if (Str(q["price"]) != Str(o["levelUpPrice"])) throw new Refusal("The price has changed.");
                    TakeCards(id, o, "levelUpCard");
                    account.Spend(Str(o["levelUpPrice"]));
                    o["level"] = Int(o["level"]) + 1;
                    Grow(id, o);
                    break;
                }
                case "OBJECT_AWAKEN":
                {
                    string id = Str(q["objectId"]);
                    JsonObject o = account.Object(id);
                    if (Str(o["needAwaken"]) != "true") throw new Refusal(id + " needs no awakening.");
                    TakeCards(id, o, "awakenCard");
                    o["needAwaken"] = false;
                    string costume = account.ClosedCostumes().Where(c => c.StartsWith(id + "_")).OrderBy(c => c).FirstOrDefault();
                    r["reward"] = Strings(costume == null ? new string[0] : new[] { account.OpenCostume(costume) });
                    break;
                }
                case "OPEN_COSTUME":
                {
                    string code = Str(q["costumeId"]);
                    JsonNode price = account.Section("prices")["COSTUME"]?[code];
                    if (price == null) throw new Refusal(code + " is not sold.");
                    account.CheckOwned(code.Split('_')[0]);
                    if (Str(q["price"]) != Str(price["price"])) throw new Refusal("The price has changed.");
                    account.Spend(Str(price["price"]));
                    if (!account.OpenCostume(code).EndsWith("#NEW")) throw new Refusal(code + " is already yours.");
                    break;
                }
                case "EVENT":
                    r["eventId"] = Str(q["eventId"]);
                    r["eventVal"] = Str(q["eventVal"]);
                    r["reward"] = Strings(Event(Str(q["eventId"]), Str(q["eventVal"])));
                    break;
                case "CHECK_RUBYPRODUCT":
                {
                    JsonNode price = account.Section("prices")["RUBY_PRODUCT"]?[Str(q["productId"])];
                    if (price != null && Str(price["price"]) != "SOLD_OUT") r["productId"] = Str(q["productId"]);
                    break;
                }
                case "PAYMENT":
                    Pay(Str(q["productId"]), Str(q["orderId"]));
                    break;
                case "REFRESH_MISSION_DATA":
                    foreach (string id in account.Section("missions").Select(e => e.Key).ToList()) account.Touch("missions", id);
                    r["dailyLeftSec"] = DailyLeftSec;
                    break;
                case "RECEIVE_MISSION_REWARD":
                    r["result"] = Strings(account.Claim("missions", Str(q["missionId"])));
                    break;
                case "RECEIVE_ACHIEVEMENT_REWARD":
                    r["result"] = Strings(account.Claim("achievements", Str(q["achievementId"])));
                    break;
                case "TOP_RANKING":
                {
                    JsonObject top = new JsonObject();
                    foreach (KeyValuePair<string, JsonNode> u in League(userId, false, (id, x) => true).OrderByDescending(u => Int(u.Value["termScore"])).Take(100).ToList())
                        top[u.Key] = u.Value.DeepClone();
                    r["rankUserDatas"] = top;
                    r["guildList"] = new JsonArray(Guilds(userId).OrderByDescending(g => Int(g["gxp"])).ToArray());
                    break;
                }
                case "REFRESH_TERMRECORD":
                {
                    JsonObject league = account.Section("league");
                    foreach (KeyValuePair<string, JsonNode> e in league) if (e.Key != "users" && e.Key != "friends") r[e.Key] = e.Value?.DeepClone();
                    List<string> friends = (league["friends"]?.AsArray() ?? new JsonArray()).Select(Str).ToList();
                    r["termLeagueDatas"] = League(userId, false, (id, u) => Int(u["termClass"]) == Int(league["termGrade"]));
                    r["lastTermLeagueDatas"] = League(userId, true, (id, u) => Int(u["lastTermClass"]) == Int(league["lastTermGrade"]));
                    r["termFriendDatas"] = League(userId, false, (id, u) => friends.Contains(id));
                    r["lastTermFriendDatas"] = League(userId, true, (id, u) => friends.Contains(id));
                    r["termGuildMemberDatas"] = GuildInfo(userId)?["members"]?.DeepClone();
                    // How the last term ended is told once, and its reward given with it.
                    if (Str(league["tierResult"]) != "") account.Grant(string.Join(",", (league["lastTermReward"]?.AsArray() ?? new JsonArray()).Select(Str)));
                    league["tierResult"] = "";
                    break;
                }
                case "COUPON_REWARD":
                {
                    // A code of the account's coupons gives its reward once.
                    JsonObject coupons = account.Section("coupons");
                    string code = Str(q["couponCode"]);
                    if (coupons[code] == null) throw new Refusal("No such coupon.");
                    if (Str(coupons[code]) == "") throw new Refusal("This coupon was already used.");
                    r["reward"] = Strings(account.Grant(Str(coupons[code])));
                    coupons[code] = "";
                    break;
                }
                case "DELETE_ACCOUNT":
                    // The player starts again with the account file's data.
                    account.Reset();
                    break;
                case "CHANGE_OPTION":
                    foreach (KeyValuePair<string, JsonNode> o in q["options"]?.AsObject() ?? new JsonObject()) account.Section("options")[o.Key] = Str(o.Value);
                    break;
                case "CHANGE_PROFILE":
                    account.Section("player")["PHOTO"] = Str(q["userpic"]);
                    account.Touch("player", "PHOTO");
                    r["userpic"] = Str(q["userpic"]);
                    r["nickname"] = Str(account.Section("player")["NICKNAME"]);
                    break;
                case "FIND_LOBBY_SERVER":
                {
                    string room = Str(q["roomNumber"]);
                    if (room != "-1" && server.lobby.FindRoom(room) == null) throw new Refusal("No room " + room + ".");
                    r["lobbySvrAddr"] = server.LobbyAddress;
                    r["lobbySvrKey"] = server.LobbyKey;
                    r["battleType"] = Str(q["battleType"]);
                    break;
                }
                case "PLAY_GAME":
                {
                    JsonObject setting = q["playerSetting"].AsObject();
                    int team = Int(q["selectPlaySetting"]);
                    foreach (KeyValuePair<string, JsonNode> code in setting) account.CheckOwned(Str(code.Value));
                    JsonArray settings = a["playSetting"]?.AsArray();
                    if (settings == null || team < 0 || team >= settings.Count) throw new Refusal("No team " + team + ".");
                    settings[team] = setting.DeepClone();
                    a["selectPlaySetting"] = team;
                    // A championship play ("NORMAL") takes the shoe its start shows.
                    if (Str(q["mode"]) == "NORMAL") account.Spend("SHOE:" + ShoeCost);
                    // A special mode's play takes a ticket; without one the paid play costs 10 rubies more each time.
                    if (Str(q["mode"]) == "BATTLE" || Str(q["mode"]) == "THEMA_RUN")
                    {
                        JsonObject special = account.Section("special");
                        if (Int(special["specialTicket"]) > 0) special["specialTicket"] = Int(special["specialTicket"]) - 1;
                        else if (Int(special["specialTicket"]) == 0)
                        {
                            account.Spend("RUBY:" + (Int(special["specialModeOverPlayCount"]) + 1) * 10);
                            special["specialModeOverPlayCount"] = Int(special["specialModeOverPlayCount"]) + 1;
                        }
                    }
                    r["mode"] = Str(q["mode"]);
                    r["playerSetting"] = setting.DeepClone();
                    r["selectPlaySetting"] = team;
                    break;
                }
                case "FINISH_GAME":
                {
                    // What the run earned goes to the account; the reply keeps the run's score under mode_sq.
                    JsonObject result = q["playResult"].AsObject();
                    foreach (string currency in new[] { "GOLD", "CRYSTAL", "RUBY" }) account.Add(currency, Int(result[currency]));
                    // A battle's place (RANK, from 0) earns that place's reward.
                    if (result["RANK"] != null && !Str(q["mode"]).StartsWith("CHAMPIONSHIP"))
                        account.Grant(Str(account.Section("options")["BATTLE_REWARD_" + (Int(result["RANK"]) + 1)]));
                    r["mode"] = Str(q["mode"]);
                    r["playResult"] = new JsonObject { [Str(q["mode"]) + "_" + Int(q["sq"])] = Str(result["SCORE"]) };
                    break;
                }
                case "PLAY_STORY":
                    foreach (KeyValuePair<string, JsonNode> code in q["playerSetting"]?.AsObject() ?? new JsonObject()) account.CheckOwned(Str(code.Value));
                    account.Spend("SHOE:" + Int(q["useShoe"]));
                    r["stageId"] = Str(q["stageId"]);
                    r["playerSetting"] = q["playerSetting"]?.DeepClone();
                    r["bossStage"] = account.Section("story")["bossStage"]?.DeepClone();
                    break;
                case "FINISH_STORY":
                {
                    // What the stage earned goes to the account; a boss stage's damage is added to its region's boss.
                    JsonObject result = q["playResult"].AsObject(), story = account.Section("story");
                    foreach (string currency in new[] { "GOLD", "CRYSTAL", "RUBY" }) account.Add(currency, Int(result[currency]));
                    JsonArray bosses = story["bossStage"].AsArray();
                    string stageId = Str(q["stageId"]);
                    int region = stageId[0] - 'A';
                    if (result["BOSS_DAMAGE"] != null && region < bosses.Count)
                        bosses[region]["damagedHP"] = Math.Min(Long(bosses[region]["bossHP"]), Long(bosses[region]["damagedHP"]) + Long(result["BOSS_DAMAGE"]));
                    // A clear is graded by the story table's cut lines; the best grade and score stay, the first clear earns the stage's REWARD.
                    Dictionary<string, string> row = StoryRow(stageId);
                    JsonArray stages = story["stageInfo"].AsArray()[region].AsArray();
                    JsonNode stage = stages.FirstOrDefault(x => Str(x["stageId"]) == stageId);
                    if (stage == null) throw new Refusal("Stage " + stageId + " is not open.");
                    long score = Long(result["SCORE"]);
                    string grade = Str(result["CLEAR"]) != "Y" ? "" : new[] { "S", "A", "B", "C" }.FirstOrDefault(g => score >= long.Parse(row["RANK" + g])) ?? "";
                    if (grade != "" && Str(stage["grade"]) == "") r["reward"] = Strings(account.Grant(row["REWARD"]));
                    if (Array.IndexOf(Grades, grade) > Array.IndexOf(Grades, Str(stage["grade"]))) stage["grade"] = grade;
                    stage["bestScore"] = Math.Max(Long(stage["bestScore"]), score);
                    // A region reward tier opens once every stage of the region has its rank or a better one.
                    foreach (JsonNode tier in story["regionReward"].AsArray()[region].AsArray())
                        if (Str(tier["state"]) == "LOCK" && stages.All(x => Array.IndexOf(Grades, Str(x["grade"])) >= Array.IndexOf(Grades, Str(tier["rank"]))))
                            tier["state"] = "OPEN";
                    r["stageId"] = stageId;
                    r["region"] = stageId.Substring(0, 1);
                    r["playResult"] = result.DeepClone();
                    foreach (string key in new[] { "stageInfo", "regionReward", "bossStage" }) r[key] = story[key].DeepClone();
                    break;
                }
                case "STORY_REGION_DATAS":
                    foreach (KeyValuePair<string, JsonNode> e in account.Section("story")) r[e.Key] = e.Value?.DeepClone();
                    break;
                case "RECEIVE_REGION_REWARD":
                {
                    int region = Str(q["region"]).FirstOrDefault() - 'A';
                    JsonArray regions = account.Section("story")["regionReward"]?.AsArray() ?? new JsonArray();
                    JsonArray tiers = region >= 0 && region < regions.Count ? regions[region].AsArray() : new JsonArray();
                    JsonNode tier = tiers.FirstOrDefault(t => Str(t["rank"]) == Str(q["rank"]));
                    if (tier == null || Str(tier["state"]) != "OPEN") throw new Refusal("This reward cannot be received.");
                    tier["state"] = "DONE";
                    r["result"] = Strings(account.Grant(Str(tier["reward"])));
                    r["regionReward"] = tiers.DeepClone();
                    break;
                }
                case "SPECIAL_MODE_DATAS":
                {
                    JsonObject themeRun = account.Section("themeRun");
                    foreach (KeyValuePair<string, JsonNode> e in account.Section("special")) r[e.Key] = e.Value?.DeepClone();
                    r["battleInfo"] = a["battleInfo"]?.DeepClone();
                    r["themeRunInfo"] = a["themeRunInfo"]?.DeepClone();
                    JsonObject league = (themeRun["league"] ?? new JsonObject()).DeepClone().AsObject();
                    league[userId] = new JsonObject { ["nickname"] = Str(account.Section("player")["NICKNAME"]),
                        ["picture"] = Str(account.Section("player")["PHOTO"]), ["trTermScore"] = Int(themeRun["score"]) };
                    r["themeRunLeagueDatas"] = league;
                    break;
                }
                case "THEME_RUN_HISTORY":
                    r["themeRunHistory"] = account.Section("themeRun")["history"]?.DeepClone();
                    break;
                case "RECEIVE_THEME_RUN_REWARD":
                {
                    JsonNode run = (account.Section("themeRun")["history"]?.AsArray() ?? new JsonArray()).FirstOrDefault(h => Str(h["themeRunId"]) == Str(q["themeRunId"]));
                    if (run == null) throw new Refusal("No theme run " + Str(q["themeRunId"]) + ".");
                    if (Str(run["reward"]) == "") throw new Refusal("This reward was already received.");
                    r["result"] = Strings(account.Grant(Str(run["reward"])));
                    run["reward"] = "";
                    break;
                }
                default:
                    throw new Refusal("Unknown request " + cmd + ".");
            }
            return r;
        }

        static readonly string[] Grades = { "", "C", "B", "A", "S" };

        /// <summary>A stage's row of the game's story table (data_story, beside the program), by column.</summary>
        static Dictionary<string, string> StoryRow(string stageId)
        {
            JsonArray table = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "data_story.json"))).AsArray();
            JsonNode row = table.FirstOrDefault(x => Str(x[0]) == stageId);
            if (row == null) throw new Refusal("No story stage " + stageId + ".");
            return table[0].AsArray().Select((column, i) => new KeyValuePair<string, string>(Str(column), Str(row[i]))).ToDictionary(x => x.Key, x => x.Value);
        }

        void SelectCostume(int team, string code)
        {
            if (code == "") return;
            account.CheckOwned(code);
            JsonObject o = account.Object(code.Split('_')[0]);
            if (o["selectedCostumes"] == null) o["selectedCostumes"] = new JsonArray();
            JsonArray selected = o["selectedCostumes"].AsArray();
            while (selected.Count <= team) selected.Add("");
            selected[team] = code;
            account.Touch(MapOf(code), code.Split('_')[0]);
        }

        void TakeCards(string id, JsonObject o, string need)
        {
            if (Int(o["card"]) < Int(o[need])) throw new Refusal(string.Format("Not enough cards: {0} needed, {1} held.", Int(o[need]), Int(o["card"])));
            account.Cards(id, -Int(o[need]));
        }

        /// <summary>After an unlock or level up (account "growth"): the next level takes more cards and
        /// gold, and every awakenEvery levels an awakening is due first.</summary>
        void Grow(string id, JsonObject o)
        {
            JsonObject growth = account.Section("growth");
            int level = Int(o["level"]);
            o["levelUpCard"] = Int(o["levelUpCard"]) + Int(growth["levelUpCard"]);
            o["levelUpPrice"] = "GOLD:" + level * Int(growth["levelUpGold"]);
            o["needAwaken"] = level % Math.Max(1, Int(growth["awakenEvery"])) == 0 && level < Int(o["maxLevel"]);
            account.Touch(MapOf(id), id);
        }

        /// <summary>The account's guild as P_GuildInfoData, the player among its members; null when in none.</summary>
        JsonObject GuildInfo(string userId)
        {
            JsonObject guild = account.data["guild"]?.DeepClone() as JsonObject;
            if (guild == null) return null;
            JsonObject me = guild["me"] as JsonObject ?? new JsonObject();
            guild.Remove("me");
            me["nickname"] = Str(account.Section("player")["NICKNAME"]);
            me["picture"] = Str(account.Section("player")["PHOTO"]);
            me["memberGrade"] = Str(account.data["memberGrade"]);
            if (guild["members"] == null) guild["members"] = new JsonObject();
            guild["members"][userId] = me;
            return guild;
        }

        List<JsonObject> Guilds(string userId)
        {
            List<JsonObject> list = (account.data["guilds"]?.AsArray() ?? new JsonArray()).Select(g => g.DeepClone().AsObject()).ToList();
            if (account.data["guild"] != null) list.Insert(0, GuildInfo(userId));
            return list;
        }

        /// <summary>League users (P_LeagueData by id) this term or last that match, and the player.</summary>
        JsonObject League(string userId, bool last, Func<string, JsonObject, bool> match)
        {
            JsonObject league = account.Section("league"), player = account.Section("player"), list = new JsonObject();
            foreach (KeyValuePair<string, JsonNode> u in league["users"]?.AsObject() ?? new JsonObject())
            {
                if (!match(u.Key, u.Value.AsObject())) continue;
                JsonObject user = u.Value.DeepClone().AsObject();
                if (last) { user["termScore"] = user["lastTermScore"]?.DeepClone(); user["termClass"] = user["lastTermClass"]?.DeepClone(); }
                user.Remove("lastTermScore");
                user.Remove("lastTermClass");
                list[u.Key] = user;
            }
            list[userId] = new JsonObject
            {
                ["nickname"] = Str(player["NICKNAME"]), ["picture"] = Str(player["PHOTO"]), ["rank"] = account.Get("LEVEL"),
                ["termScore"] = Int(league[last ? "lastTermScore" : "termScore"]),
                ["termClass"] = Int(league[last ? "lastTermGrade" : "termGrade"]),
                ["ext"] = new JsonObject { ["GDNAME"] = Str(account.data["guild"]?["guildName"]), ["BSTSCR_S1"] = Str(league["bestScores"]?[0]), ["BSTSCR_S2"] = Str(league["bestScores"]?[1]) },
            };
            return list;
        }

        /// <summary>
        /// Grants a real-money product that the store was paid for, once an order: a ruby product, or
        /// an event's package ("ID=..|PRICE=..|PACKAGE=rewards"), which the event then marks bought.
        /// </summary>
        void Pay(string productId, string orderId)
        {
            JsonArray orders = (account.data["paidOrders"] ?? (account.data["paidOrders"] = new JsonArray())).AsArray();
            if (orderId == "" || orders.Any(o => Str(o) == orderId)) throw new Refusal("This payment was already used.");
            orders.Add(orderId);
            JsonNode ruby = account.Section("prices")["RUBY_PRODUCT"]?[productId];
            if (ruby != null)
            {
                account.Grant(Str(ruby["product"]));
                return;
            }
            foreach (KeyValuePair<string, JsonNode> e in account.Section("events"))
                foreach (KeyValuePair<string, JsonNode> f in e.Value.AsObject())
                {
                    Dictionary<string, string> product = Str(f.Value).Split('|').Select(x => x.Split('=')).Where(x => x.Length == 2).ToDictionary(x => x[0], x => x[1]);
                    if (!product.ContainsKey("ID") || product["ID"] != productId) continue;
                    JsonObject evt = e.Value.AsObject();
                    string key = f.Key;
                    switch (e.Key)
                    {
                        case "EVT_CHAMPIONPACKAGE":
                            string tier = key.Replace("_PRD", ""), state = Str(evt[tier]);
                            if (new[] { "PURCHASED", "LOCKED", "EXPIRED" }.Contains(state) || state.StartsWith("LEFTSEC:-")) throw new Refusal("This package can not be bought now.");
                            evt[tier] = "PURCHASED";
                            break;
                        case "EVT_RANKUPBONUS":
                            if (Str(evt["RUBY_OWNED"]) == "Y") throw new Refusal("The ruby track is already bought.");
                            evt["RUBY_OWNED"] = "Y";
                            break;
                        case "EVT_SEASON2PACKAGE":
                            evt[key] = "";
                            break;
                        default:
                            if (Int(evt["COUNT"]) <= 0) throw new Refusal("Sold out.");
                            evt["COUNT"] = (Int(evt["COUNT"]) - 1).ToString();
                            break;
                    }
                    account.Touch("events", e.Key);
                    account.Grant(product.ContainsKey("PACKAGE") ? product["PACKAGE"] : "");
                    return;
                }
            throw new Refusal("No such product.");
        }

        /// <summary>Receives an event's reward or buys its box; refused when there is nothing (more) to receive.</summary>
        List<string> Event(string eventId, string value)
        {
            JsonObject e = account.Section("events")[eventId] as JsonObject;
            if (e == null) throw new Refusal("No such event.");
            account.Touch("events", eventId);
            switch (eventId)
            {
                case "EVT_ATTENDANCE":
                case "EVT_SEASONATTENDANCE":
                {
                    int day = Int(value), received = Int(e["RCVD"]);
                    if (day <= received) throw new Refusal("This day's reward was already received.");
                    if (day != received + 1 || day > Int(e["DAYS"])) throw new Refusal("This day's reward is not due yet.");
                    e["RCVD"] = day.ToString();
                    return account.Grant(Str(e["REWARDS"]).Split('&')[day - 1].Split('=').Last());
                }
                case "EVT_COSTUMEBOX":
                case "EVT_SPECIALBOX":
                {
                    string[] round = Str(e[value]).Split(':');
                    List<string> closed = account.ClosedCostumes();
                    if (value != "GOLD" && value != "RUBY" || round.Length < 2 || closed.Count == 0) throw new Refusal("Sold out.");
                    account.Spend(value + ":" + round[1]);
                    List<string> results = new List<string> { account.OpenCostume(account.Pick(closed)) };
                    e[value] = Int(round[0]) + 1 + ":" + round[1];
                    if (closed.Count == 1) foreach (string key in new[] { "GOLD", "RUBY" }) e[key] = "SOLD_OUT";
                    return results;
                }
                case "EVT_SEASON2PACKAGE":
                    if (new[] { "CHAR", "RIDE", "PET", "CAPSULE" }.Any(p => Str(e[p]) != "")) throw new Refusal("Buy all four packages first.");
                    if (Str(e["RCVD"]) == "Y") throw new Refusal("This reward was already received.");
                    e["RCVD"] = "Y";
                    return account.Grant(Str(e["FINAL"]));
                case "EVT_RANKUPBONUS":
                {
                    string[] v = value.Split(':');
                    string track = v[0];
                    int step = v.Length > 1 ? Int(v[1]) : 0, index = Int(e[track + "_IDX"]);
                    string[] bonuses = Str(e["BONUSES"]).Split(',');
                    if (track != "GOLD" && track != "RUBY") throw new Refusal("No such track.");
                    if (step <= index) throw new Refusal("This reward was already received.");
                    if (step != index + 1 || step > bonuses.Length) throw new Refusal("This reward is not due yet.");
                    if (track == "RUBY" && Str(e["RUBY_OWNED"]) != "Y") throw new Refusal("The ruby track is not bought.");
                    string[] bonus = bonuses[step - 1].Split(':');
                    if (account.Get("LEVEL") < Int(bonus[0])) throw new Refusal("Rank " + bonus[0] + " is not reached yet.");
                    e[track + "_IDX"] = step.ToString();
                    return account.Grant(track + ":" + bonus[track == "GOLD" ? 1 : 2]);
                }
            }
            throw new Refusal("Nothing to receive here.");
        }
    }
}
