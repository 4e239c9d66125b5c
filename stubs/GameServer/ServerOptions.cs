// Stand-in for the game's servers: the settings of the stand-in server (where it listens, the
// hash keys), from arguments or environment variables. No address or port is built in.
using System;
using System.Net;
using System.Security.Cryptography;

namespace GameServer
{
    public class ServerOptions
    {
        public IPAddress Host = IPAddress.Loopback;
        public int CommPort = -1;
        public int LobbyPort = -1;
        public int GamePort = -1;
        public int WebPort = -1;
        /// <summary>The account file; the account.json beside the program when unset.</summary>
        public string AccountFile;
        public string CommKey;
        public string LobbyKey;
        public string GameKey;
        /// <summary>Any port left unset is picked free by the system.</summary>
        public bool FreePorts;

        public const string Usage =
            "options (or environment):\n" +
            "  --host ADDR        GAME_SERVER_HOST        loopback address to listen on (default the IPv4 loopback)\n" +
            "  --comm-port N      GAME_SERVER_COMM_PORT   Comm server port\n" +
            "  --lobby-port N     GAME_SERVER_LOBBY_PORT  Lobby server port\n" +
            "  --game-port N      GAME_SERVER_GAME_PORT   Game server port\n" +
            "  --web-port N       GAME_SERVER_WEB_PORT    web API port (the game's GAME_SERVER is http://host:N)\n" +
            "  --account FILE     GAME_SERVER_ACCOUNT     the player's account (default: account.json beside the program)\n" +
            "  --free-ports       GAME_SERVER_FREE_PORTS=1  pick free ports for those not set\n" +
            "  --comm-key K       GAME_SERVER_COMM_KEY    hash keys (default: random, printed at start)\n" +
            "  --lobby-key K      GAME_SERVER_LOBBY_KEY\n" +
            "  --game-key K       GAME_SERVER_GAME_KEY";

        /// <summary>Environment first, then the arguments over it.</summary>
        public static ServerOptions Parse(string[] args)
        {
            ServerOptions o = new ServerOptions();
            o.Set("host", Environment.GetEnvironmentVariable("GAME_SERVER_HOST"));
            o.Set("comm-port", Environment.GetEnvironmentVariable("GAME_SERVER_COMM_PORT"));
            o.Set("lobby-port", Environment.GetEnvironmentVariable("GAME_SERVER_LOBBY_PORT"));
            o.Set("game-port", Environment.GetEnvironmentVariable("GAME_SERVER_GAME_PORT"));
            o.Set("web-port", Environment.GetEnvironmentVariable("GAME_SERVER_WEB_PORT"));
            o.Set("account", Environment.GetEnvironmentVariable("GAME_SERVER_ACCOUNT"));
            o.Set("comm-key", Environment.GetEnvironmentVariable("GAME_SERVER_COMM_KEY"));
            o.Set("lobby-key", Environment.GetEnvironmentVariable("GAME_SERVER_LOBBY_KEY"));
            o.Set("game-key", Environment.GetEnvironmentVariable("GAME_SERVER_GAME_KEY"));
            o.FreePorts = Environment.GetEnvironmentVariable("GAME_SERVER_FREE_PORTS") == "1";
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--free-ports") { o.FreePorts = true; continue; }
                if (!args[i].StartsWith("--") || i + 1 >= args.Length) throw new ArgumentException("unknown option " + args[i]);
                o.Set(args[i].Substring(2), args[++i]);
            }
            return o;
        }

        void Set(string name, string value)
        {
            if (string.IsNullOrEmpty(value)) return;
            switch (name)
            {
                case "host":
                    Host = IPAddress.Parse(value);
                    if (!IPAddress.IsLoopback(Host)) throw new ArgumentException("the stand-in listens on loopback only: " + value);
                    break;
                case "comm-port": CommPort = int.Parse(value); break;
                case "lobby-port": LobbyPort = int.Parse(value); break;
                case "game-port": GamePort = int.Parse(value); break;
                case "web-port": WebPort = int.Parse(value); break;
                case "account": AccountFile = value; break;
                case "comm-key": CommKey = value; break;
                case "lobby-key": LobbyKey = value; break;
                case "game-key": GameKey = value; break;
                default: throw new ArgumentException("unknown option --" + name);
            }
        }

        internal int PortOrFree(int port, string name)
        {
            if (port >= 0) return port;
            if (FreePorts) return 0;
            throw new ArgumentException("no " + name + " port: set it or use --free-ports");
        }

        internal static string NewKey()
        {
            return Convert.ToHexString(RandomNumberGenerator.GetBytes(16));
        }
    }
}
