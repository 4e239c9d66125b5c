/*
 * Keeps one TCP client connection, sends framed messages on it and rebuilds incoming bytes into
 * whole frames. Connect resolves the host and starts an asynchronous connect. On success it raises
 * onConnect and starts a receive loop. Each receive callback gathers bytes in byteArray and
 * tempArray until a frame of a 4-byte header plus its body is complete. It then hands the frame to
 * OnReceivedMessage for hash checking and dispatch to packetParser, and drains any further
 * complete frames before receiving again. Every failure goes through Exception, which either
 * raises onDisconnect and calls Destroy, or raises onException.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using WR3.CommServer.lib;
using WR3.Protocol;

public class SocketConnector
{
    public const string TYPE_COMM = "Comm";
    public const string TYPE_LOBBY = "Lobby";
    public const string TYPE_GAME = "Game";

    /// <summary>
    /// Receives the body with the 4-byte header removed and, except for the three error ids, with
    /// the trailing 20-byte hash removed as well.
    /// </summary>
    public delegate void PacketParser(string type_p, MessageId packetId_p, byte[] byteArray_p);

    public delegate void OnLog(string count);

    public delegate void OnConnect(string type_p, string ip_p);

    public delegate void OnDisconnect(string type_p, SocketConnector socketConnector_p);

    public delegate void OnException(string type_p, Exception ex_p, SocketConnector connector_p, string log_p = "");

    public delegate void OnSend(int bytesTransferred);

    private Socket client;
    private IPEndPoint endPoint;
    /// <summary>
    /// The label given to Connect, passed back as the first argument of every callback so a handler
    /// can tell connections apart.
    /// </summary>
    private string type;
    public bool isConnected;
    public bool isClose;
    public OnConnect onConnect;
    public OnDisconnect onDisconnect;
    public OnException onException;
    public PacketParser packetParser;
    public OnSend onSend;
    public OnLog onLog;

    /// <summary>
    /// A single receive state is reused for every BeginReceive; the code keeps at most one receive
    /// pending, so the shared frame fields below are not touched by two callbacks at once.
    /// </summary>
    private StateObject state = new StateObject();

    private int bytesRead;
    /// <summary>
    /// byteArray holds the frame being built; tempArray holds bytes received beyond the end of the
    /// last frame, which belong to the next one.
    /// </summary>
    private byte[] byteArray, tempArray;
    /// <summary>
    /// The length field from the header: the count of bytes after the 4-byte header, including the
    /// hash, so a whole frame is headerSize + packetBodySize bytes.
    /// </summary>
    private int packetBodySize;
    private int packetId;
    private Socket workClient;

    public const int headerSize = 4;
    public const int hashSize = 20;
    private MessageId messageId;
    private byte[] hashArray = new byte[hashSize];
    private byte[] bodyArray;
    private ushort sendDataLength;
    private byte[] sendData;
    /// <summary>
    /// The same key must be used on both ends, because it feeds the hash appended by Send and
    /// checked in OnReceivedMessage.
    /// </summary>
    public string secretKey = string.Empty;

    private Type exceptionType;
    private SocketException socketEx;


    public SocketConnector()
    {
    }

    /// <summary>
    /// Closes the socket only when a close was requested or it is still connected. It then drops
    /// partial frame data and clears the connect, send, exception and parser callbacks, so later
    /// events reach no handler.
    /// </summary>
    public void Destroy()
    {
        try
        {
            if (client != null)
            {
                if (isClose || client.Connected == true)
                {
                    client.Close();
                    client = null;
                }
            }
        }
        catch (Exception ex)
        {
            if (onException != null)
                onException(type, ex, this);
        }

        isConnected = false;
        Array.Clear(state.buffer, 0, state.buffer.Length);
        byteArray = null;
        tempArray = null;
        onConnect = null;
        onSend = null;
        onException = null;
        packetParser = null;
    }

    /// <summary>
    /// The flags are reset before anything can fail, so a failed attempt leaves the connector
    /// marked as not connected.
    /// </summary>
    public void Connect(string type_p, string ipAddress_p, int port_p, string secretKey_p)
    {
        isConnected = false;
        isClose = false;

        type = type_p;
        secretKey = secretKey_p;

        try
        {
            IPAddress[] addressList = Dns.GetHostAddresses(ipAddress_p);

            IPAddress ipAddress = null;
            // Takes the first IPv4 or IPv6 address in the order DNS returns them.
            for (int i = 0; i < addressList.Length; i++)
            {
                if (addressList[i].AddressFamily == AddressFamily.InterNetworkV6
                    || addressList[i].AddressFamily == AddressFamily.InterNetwork)
                {
                    ipAddress = addressList[i];
                    break;
                }
            }

            // No usable address becomes a plain Exception, which Exception reports through
            // onException rather than onDisconnect.
            if (ipAddress == null)
                throw new Exception();

            endPoint = new IPEndPoint(ipAddress, port_p);
            client = new Socket(ipAddress.AddressFamily, SocketType.Stream, ProtocolType.Tcp);

            client.BeginConnect(endPoint, new AsyncCallback(Connected), client);
        }
        catch (Exception ex)
        {
            Exception(ex);
        }
    }

    private void Connected(IAsyncResult iar)
    {
        if (iar.IsCompleted == false)
            return;

        try
        {
            Socket client = (Socket) iar.AsyncState;

            // EndConnect throws if the connect failed, sending the error to Exception instead of
            // ConnectComplete.
            client.EndConnect(iar);

            ConnectComplete(client.RemoteEndPoint.ToString());
        }
        catch (Exception ex)
        {
            Exception(ex);
        }
    }

    private void ConnectComplete(string ip)
    {
        isConnected = true;

        if (onConnect != null)
            onConnect(type, ip);

        // Starts the receive loop only after onConnect has run.
        Receive();
    }

    private void Receive()
    {
        try
        {
            Array.Clear(state.buffer, 0, state.buffer.Length);
            state.workSocket = client;

            // Once Destroy has cleared isConnected, the loop stops here without issuing another
            // receive.
            if (isConnected == true)
                client.BeginReceive(state.buffer, 0, 32768, SocketFlags.None,
                    new AsyncCallback(ReceiveCallback), state);
        }
        catch (Exception ex)
        {
            Exception(ex);
        }
    }

    private void ReceiveCallback(IAsyncResult ar)
    {
        try
        {
            state = (StateObject) ar.AsyncState;
            if (state == null || state.workSocket == null)
                return;

            workClient = state.workSocket;
            bytesRead = workClient.EndReceive(ar);

            // A read of zero bytes means the peer closed the connection; it is turned into a
            // connection-reset error so it takes the disconnect path in Exception.
            if (bytesRead > 0)
            {
                // Starting a new frame: bytes left over from the previous read are put in front of
                // the new data before the header is read.
                if (byteArray == null)
                {
                    if (tempArray == null)
                    {
                        tempArray = new byte[bytesRead];
                        Buffer.BlockCopy(state.buffer, 0, tempArray, 0, bytesRead);
                    }
                    else
                    {
                        tempArray = Combine(tempArray, state.buffer, bytesRead);
                    }

                    packetBodySize = (ushort) BitConverter.ToInt16(tempArray, 0);
                    packetId = (ushort) BitConverter.ToInt16(tempArray, sizeof(UInt16));

                    byteArray = new byte[tempArray.Length];
                    Buffer.BlockCopy(tempArray, 0, byteArray, 0, tempArray.Length);

                    tempArray = null;
                }
                else
                {
                    byteArray = Combine(byteArray, state.buffer, bytesRead);
                }

                // Frame incomplete: keep reading and append to byteArray. For example, a header
                // length of 30 needs 34 bytes, so a first read of 20 bytes waits for more.
                if (byteArray.Length < (headerSize + packetBodySize))
                {
                    workClient.BeginReceive(state.buffer, 0, 32768, SocketFlags.None,
                        new AsyncCallback(ReceiveCallback), state);
                }
                else
                {
                    // Bytes past the frame end start the next frame. For example, 50 bytes against
                    // a 34-byte frame leave 16 bytes in tempArray, and the first 34 are
                    // dispatched.
                    if (byteArray.Length > (headerSize + packetBodySize))
                    {
                        int backupSize = (headerSize + packetBodySize);
                        int remainderSize = byteArray.Length - backupSize;
                        tempArray = new byte[remainderSize];
                        Buffer.BlockCopy(byteArray, backupSize, tempArray, 0, remainderSize);

                        byte[] newByteArray = new byte[backupSize];
                        Buffer.BlockCopy(byteArray, 0, newByteArray, 0, backupSize);
                        byteArray = newByteArray;
                    }

                    OnReceivedMessage(packetId, byteArray);
                    byteArray = null;

                    // Dispatches any complete frames already in tempArray before the next read.
                    // Frames that are still incomplete stay in tempArray and are joined with the
                    // next read.
                    ProcessReceivedData();
                    Receive();
                }
            }
            else
                Exception(new SocketException((int) SocketError.ConnectionReset));
        }
        catch (Exception ex)
        {
            Exception(ex);
        }
    }

    private void OnReceivedMessage(int packetId_p, byte[] byteArray_p)
    {
        if (byteArray_p == null)
            return;

        // Ids below 1001 are dropped without any callback.
        if (packetId_p < 1001)
            return;

        // 24 is headerSize + hashSize; frames too short to hold both are dropped.
        if (byteArray_p.Length < 24)
            return;

        messageId = (MessageId) (ushort) packetId_p;

        // These error ids are passed on without a hash check, and their body is everything after
        // the header.
        if (messageId == MessageId.LS2C_NotifyError
            || messageId == MessageId.CS2C_Error
            || messageId == MessageId.GS2C_NotifyError)
        {
            bodyArray = new byte[byteArray_p.Length - 4];
            Array.Copy(byteArray_p, 4, bodyArray, 0, bodyArray.Length);
        }
        else
        {
            Array.Clear(hashArray, 0, hashArray.Length);
            // For a 34-byte frame the body is bytes 4 to 13 (10 bytes) and the hash is the last 20
            // bytes, 14 to 33.
            bodyArray = new byte[byteArray_p.Length - 24];

            Array.Copy(byteArray_p, byteArray_p.Length - hashSize, hashArray, 0, hashSize);
            Array.Copy(byteArray_p, 4, bodyArray, 0, bodyArray.Length);

            // The hash is rebuilt from the message id's name, the body and secretKey, just as Send
            // makes it; on a mismatch the frame is reported and not parsed.
            if (hashArray.SequenceEqual(Crypt.MakeHash(messageId.ToString(), bodyArray, secretKey)) == false)
            {
                if (onException != null)
                    onException(type, new Exception("HASH_CHECK_ERROR"), this);
                return;
            }
        }

        packetParser(type, messageId, bodyArray);
    }

    /// <summary>
    /// Works only on tempArray. It needs at least 24 bytes before it trusts a header, and it
    /// recurses once for each complete frame it splits off.
    /// </summary>
    private void ProcessReceivedData()
    {
        if (tempArray == null)
            return;

        if (tempArray.Length < (headerSize + hashSize))
            return;

        packetBodySize = (ushort) BitConverter.ToInt16(tempArray, 0);
        packetId = (ushort) BitConverter.ToInt16(tempArray, sizeof(UInt16));

        if (tempArray.Length < (headerSize + packetBodySize))
            return;

        if (tempArray.Length > (headerSize + packetBodySize))
        {
            byteArray = tempArray;

            int backupSize = (headerSize + packetBodySize);
            int remainderSize = byteArray.Length - backupSize;
            tempArray = new byte[remainderSize];
            Buffer.BlockCopy(byteArray, backupSize, tempArray, 0, remainderSize);

            byte[] newByteArray = new byte[backupSize];
            Buffer.BlockCopy(byteArray, 0, newByteArray, 0, backupSize);
            byteArray = newByteArray;

            OnReceivedMessage(packetId, byteArray);
            byteArray = null;

            ProcessReceivedData();
        }
        else if (tempArray.Length == (headerSize + packetBodySize))
        {
            OnReceivedMessage(packetId, tempArray);
            tempArray = null;
        }
    }

    /// <summary>
    /// Frame layout: a 2-byte length, a 2-byte message id, the body, then a 20-byte hash, all in
    /// BitConverter's machine byte order. For a 10-byte body the length field is 30 and the frame
    /// is 34 bytes.
    /// </summary>
    public void Send(MessageId key_p, byte[] body_p)
    {
        // Calls made while disconnected are dropped silently.
        if (isConnected == false)
        {
            return;
        }

        body_p = AppendByte(body_p, WR3.CommServer.lib.Crypt.MakeHash(key_p.ToString(), body_p, secretKey));
        sendDataLength = (ushort) body_p.Length;
        sendData = AppendByte(AppendByte(BitConverter.GetBytes(sendDataLength), GetBytes(key_p)), body_p);

        if (isConnected == true)
            try
            {
                client.BeginSend(sendData, 0, sendData.Length, SocketFlags.None, new AsyncCallback(Sent), client);
            }
            catch (Exception ex)
            {
                Exception(ex);
            }
    }

    private void Sent(IAsyncResult iar)
    {
        // Completions that arrive after disconnect are ignored.
        if (isConnected == false)
            return;

        try
        {
            Socket client = (Socket) iar.AsyncState;
            int byteCount = client.EndSend(iar);
        }
        catch (Exception ex)
        {
            Exception(ex);
        }
    }

    /// <summary>
    /// Four socket error codes always count as a disconnect. Other socket errors raise onException
    /// while the socket exists but is not connected, and otherwise count as a disconnect too. A
    /// NullReferenceException is dropped with no callback, and any other exception goes to
    /// onException.
    /// </summary>
    private void Exception(Exception ex_p)
    {
        exceptionType = ex_p.GetType();

        if (exceptionType == typeof(SocketException))
        {
            socketEx = ex_p as SocketException;
            if ((int) socketEx.SocketErrorCode == 10054 || (int) socketEx.SocketErrorCode == 10053 || (int) socketEx.SocketErrorCode == 10060 ||
                (int) socketEx.SocketErrorCode == 10061) //10054 : WSAECONNRESET
            {
                // isClose makes Destroy close the socket even though it is no longer connected.
                isClose = true;

                if (onDisconnect != null)
                    onDisconnect(type, this);

                Destroy();
            }
            else
            {
                if (client != null && client.Connected == false)
                {
                    if (onException != null)
                        onException(type, ex_p, this);
                }
                else
                {
                    if (onDisconnect != null)
                        onDisconnect(type, this);

                    Destroy();
                }
            }
        }
        else if (exceptionType == typeof(NullReferenceException))
        {
        }
        else
        {
            if (onException != null)
                onException(type, ex_p, this);
        }
    }

    private byte[] GetBytes(MessageId messageId_p)
    {
        return BitConverter.GetBytes((ushort) messageId_p);
    }

    private byte[] AppendByte(byte[] current_p, byte[] after_p)
    {
        byte[] combinedArr = new byte[current_p.Length + after_p.Length];
        current_p.CopyTo(combinedArr, 0);
        after_p.CopyTo(combinedArr, current_p.Length);
        return combinedArr;
    }

    private byte[] copyArr;

    /// <summary>
    /// Only the first length bytes of b are copied, because the receive buffer holds just bytesRead
    /// valid bytes; the result goes into copyArr, which is replaced on each call.
    /// </summary>
    private byte[] Combine(byte[] a, byte[] b, int length)
    {
        copyArr = new byte[a.Length + length];
        Buffer.BlockCopy(a, 0, copyArr, 0, a.Length);
        Buffer.BlockCopy(b, 0, copyArr, a.Length, length);
        return copyArr;
    }
}
