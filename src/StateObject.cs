using System.Net.Sockets;

/// <summary>
/// The state of one asynchronous read: the socket read from and the buffer the bytes land in.
/// SocketConnector reads up to 32768 bytes at a time into buffer.
/// </summary>
public class StateObject
{
	public const int BufferSize = 32768;

	public Socket workSocket = null;
	public byte[] buffer = new byte[BufferSize];
}
