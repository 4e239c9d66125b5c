// Stand-in for the game's servers: the web API and the socket servers (Comm, Lobby, Game) on
// loopback ports, sharing one in-memory state. Start(options)/Stop(); the web replies give the
// socket servers' addresses and keys (ToC_AUTH.commSvrAddr/commSvrKey,
// ToC_FIND_LOBBY_SERVER.lobbySvrAddr/lobbySvrKey).
using System;
using System.IO;
using System.Net;

namespace GameServer
{
    public class Server
    {
        /// <summary>Every message and disconnect of every socket server is handled under this lock.</summary>
        public readonly object sync = new object();
        public readonly CommService comm = new CommService();
        public readonly LobbyService lobby = new LobbyService();
        public readonly GameService game;
        public readonly WebService web;

        SocketListener commListener, lobbyListener, gameListener;
        IPAddress host;

        public string CommKey { get; private set; }
        public string LobbyKey { get; private set; }
        public string GameKey { get; private set; }

        /// <summary>"host:port", as the web replies give a server.</summary>
        public string CommAddress { get { return Address(commListener); } }
        public string LobbyAddress { get { return Address(lobbyListener); } }
        public string GameAddress { get { return Address(gameListener); } }

        public Server()
        {
            game = new GameService(sync);
            lobby.onMatchStart = game.StartMatch;
            game.onMatchEnd = lobby.EndMatch;
            web = new WebService(this);
            comm.guildOf = web.GuildOf;
            comm.botsOf = web.LeagueFriends;
            lobby.botsFor = web.BattleBots;
            lobby.payMatch = web.PayMatch;
        }

        public void Start(ServerOptions options)
        {
            host = options.Host;
            CommKey = options.CommKey ?? ServerOptions.NewKey();
            LobbyKey = options.LobbyKey ?? ServerOptions.NewKey();
            GameKey = options.GameKey ?? ServerOptions.NewKey();
            web.Start(host, options.PortOrFree(options.WebPort, "web"), options.AccountFile ?? Path.Combine(AppContext.BaseDirectory, "account.json"));
            commListener = new SocketListener("comm", host, options.PortOrFree(options.CommPort, "comm"), CommKey, sync, comm.OnMessage, comm.OnClose);
            lobbyListener = new SocketListener("lobby", host, options.PortOrFree(options.LobbyPort, "lobby"), LobbyKey, sync, lobby.OnMessage, lobby.OnClose);
            gameListener = new SocketListener("game", host, options.PortOrFree(options.GamePort, "game"), GameKey, sync, game.OnMessage, game.OnClose);
            commListener.Start();
            lobbyListener.Start();
            gameListener.Start();
        }

        /// <summary>Stops listening and closes every connection.</summary>
        public void Stop()
        {
            if (commListener != null) commListener.Stop();
            if (lobbyListener != null) lobbyListener.Stop();
            if (gameListener != null) gameListener.Stop();
            game.Stop();
            web.Stop();
        }

        string Address(SocketListener listener)
        {
            string h = host.AddressFamily == System.Net.Sockets.AddressFamily.InterNetworkV6 ? "[" + host + "]" : host.ToString();
            return h + ":" + listener.Port;
        }
    }
}
