// Stand-in for the game's servers: one client connection to a socket server of the stand-in.
// Reads the framing the client's SocketConnector writes ([u16 length][u16 MessageId][FlatBuffers
// body][20-byte hash], little-endian as BitConverter, length = body + hash), drops a message whose
// hash (Crypt.MakeHash over the id's name and the body, with the server's key) does not match,
// and writes replies the same way.
using System;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading.Tasks;
using WR3.CommServer.lib;
using WR3.Protocol;

namespace GameServer
{
    public class Session
    {
        const int HashSize = 20;

        readonly TcpClient client;
        readonly NetworkStream stream;
        readonly string key;
        readonly object writeLock = new object();
        bool closed;

        public readonly string Name;

        internal Session(TcpClient client_p, string key_p, string name_p)
        {
            client = client_p;
            client.NoDelay = true;
            stream = client.GetStream();
            key = key_p;
            Name = name_p;
        }

        /// <summary>Reads messages until the connection ends; each whole, untampered one goes to onMessage.</summary>
        internal async Task Run(Action<Session, MessageId, byte[]> onMessage, Action<Session> onClose)
        {
            byte[] header = new byte[4];
            try
            {
                while (true)
                {
                    await stream.ReadExactlyAsync(header, 0, 4);
                    int length = BitConverter.ToUInt16(header, 0);
                    MessageId id = (MessageId)BitConverter.ToUInt16(header, 2);
                    byte[] rest = new byte[length];
                    await stream.ReadExactlyAsync(rest, 0, length);
                    if (length < HashSize) { Log("short message " + id + " dropped"); continue; }
                    byte[] body = rest.Take(length - HashSize).ToArray();
                    if (!rest.Skip(length - HashSize).SequenceEqual(Crypt.MakeHash(id.ToString(), body, key)))
                    {
                        Log("hash mismatch on " + id + ", dropped");
                        continue;
                    }
                    onMessage(this, id, body);
                }
            }
            catch (Exception ex) when (ex is IOException || ex is EndOfStreamException || ex is ObjectDisposedException || ex is SocketException)
            {
            }
            Close();
            onClose(this);
        }

        public void Send(MessageId id, byte[] body)
        {
            byte[] hash = Crypt.MakeHash(id.ToString(), body, key);
            byte[] frame = new byte[4 + body.Length + HashSize];
            BitConverter.GetBytes((ushort)(body.Length + HashSize)).CopyTo(frame, 0);
            BitConverter.GetBytes((ushort)id).CopyTo(frame, 2);
            body.CopyTo(frame, 4);
            hash.CopyTo(frame, 4 + body.Length);
            lock (writeLock)
            {
                if (closed) return;
                try { stream.Write(frame, 0, frame.Length); }
                catch (Exception ex) when (ex is IOException || ex is ObjectDisposedException) { }
            }
        }

        public void Close()
        {
            lock (writeLock)
            {
                if (closed) return;
                closed = true;
            }
            client.Close();
        }

        void Log(string text) { Console.Error.WriteLine("[" + Name + "] " + text); }
    }
}
