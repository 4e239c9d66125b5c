// Stand-in for the game's servers: one socket server of the stand-in (Comm, Lobby or Game),
// listening on a loopback port and handing each connection's messages to its service, one at a
// time under the server's lock.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using WR3.Protocol;

namespace GameServer
{
    public class SocketListener
    {
        readonly TcpListener listener;
        readonly string key;
        readonly string name;
        readonly object sync;
        readonly Action<Session, MessageId, byte[]> onMessage;
        readonly Action<Session> onClose;
        readonly List<Session> sessions = new List<Session>();

        public SocketListener(string name_p, IPAddress host_p, int port_p, string key_p, object sync_p,
            Action<Session, MessageId, byte[]> onMessage_p, Action<Session> onClose_p)
        {
            name = name_p;
            key = key_p;
            sync = sync_p;
            onMessage = onMessage_p;
            onClose = onClose_p;
            listener = new TcpListener(host_p, port_p);
        }

        public int Port { get { return ((IPEndPoint)listener.LocalEndpoint).Port; } }

        public void Start()
        {
            listener.Start();
            Task.Run(AcceptLoop);
        }

        async Task AcceptLoop()
        {
            while (true)
            {
                TcpClient client;
                try { client = await listener.AcceptTcpClientAsync(); }
                catch (Exception) { return; }
                Session session = new Session(client, key, name);
                lock (sessions) sessions.Add(session);
                _ = Task.Run(() => session.Run(
                    (s, id, body) => { lock (sync) onMessage(s, id, body); },
                    s => { lock (sessions) sessions.Remove(s); lock (sync) onClose(s); }));
            }
        }

        /// <summary>Stops listening and closes every connection.</summary>
        public void Stop()
        {
            listener.Stop();
            Session[] open;
            lock (sessions) open = sessions.ToArray();
            foreach (Session s in open) s.Close();
        }
    }
}
