/*
 * Tests the socket connector against a TcpListener on an OS-chosen loopback port. Each test writes
 * raw frames to, or closes, the accepted socket itself. Connector callbacks push short strings
 * into a blocking queue, and Next takes them one at a time, so tests assert the exact order of
 * events. Dispose stops the listener and closes the connector after each test.
 */
using System;
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Google.FlatBuffers;
using WR3.CommServer.lib;
using WR3.Protocol;
using Xunit;

/// <summary>The connector against a bare loopback socket that the test writes to by hand.</summary>
public class SocketConnectorTests : IDisposable
{
	/// <summary>
	/// Port 0 lets the OS choose a free port, which Accept reads back from LocalEndpoint.
	/// </summary>
	readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
	readonly SocketConnector connector = new SocketConnector();
	/// <summary>
	/// A BlockingCollection lets callbacks add from any thread while the test thread waits in Next.
	/// </summary>
	readonly BlockingCollection<string> events = new BlockingCollection<string>();

	public SocketConnectorTests()
	{
		connector.onConnect = (type, ip) => events.Add("connect");
		connector.onDisconnect = (type, c) => events.Add("disconnect");
		connector.onException = (type, ex, c, log) => events.Add("exception " + ex.Message);
		// Every body is read as an error table, since Frame only writes that kind. The id prints
		// as the enum's name.
		connector.packetParser = (type, id, body) => events.Add("message " + id + " " + LS2C_NOTIFY_ERROR.GetRootAsLS2C_NOTIFY_ERROR(new ByteBuffer(body)).ErrorCode);
	}

	public void Dispose()
	{
		listener.Stop();
		connector.isClose = true;
		connector.Destroy();
	}

	string Next()
	{
		string e;
		// After five seconds with no event, returns "nothing" rather than blocking. A missing
		// event then fails the assertion with a readable value.
		return events.TryTake(out e, 5000) ? e : "nothing";
	}

	Socket Accept()
	{
		listener.Start();
		// Connect comes first because AcceptSocket blocks until the connector's connection
		// arrives.
		connector.Connect(SocketConnector.TYPE_LOBBY, "127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port, "key");
		Socket server = listener.AcceptSocket();
		Assert.Equal("connect", Next());
		return server;
	}

	// A hashed LS2C_NOTIFY_CHANGE_ROOM_INFO-id frame whose body is an error table carrying code_p.
	static byte[] Frame(int code_p, string key_p)
	{
		FlatBufferBuilder b = new FlatBufferBuilder(32);
		b.Finish(LS2C_NOTIFY_ERROR.CreateLS2C_NOTIFY_ERROR(b, code_p).Value);
		byte[] body = b.SizedByteArray();
		byte[] hash = Crypt.MakeHash(MessageId.LS2C_NotifyChangeRoomInfo.ToString(), body, key_p);
		// The layout is a 2-byte length, a 2-byte message id, the body, then a 20-byte hash. The
		// length counts body plus hash but not the 4 header bytes. For example, a 12-byte body
		// gives a 36-byte frame whose length field says 32.
		byte[] frame = new byte[4 + body.Length + 20];
		BitConverter.GetBytes((ushort)(body.Length + 20)).CopyTo(frame, 0);
		BitConverter.GetBytes((ushort)MessageId.LS2C_NotifyChangeRoomInfo).CopyTo(frame, 2);
		body.CopyTo(frame, 4);
		hash.CopyTo(frame, 4 + body.Length);
		return frame;
	}

	[Fact]
	public void TamperedMessageIsDroppedAndTheNextGoesThrough()
	{
		Socket server = Accept();
		byte[] tampered = Frame(5, "key");
		// Flips one bit at offset 8, inside the body, so the hash no longer matches.
		tampered[8] ^= 1;
		server.Send(tampered);
		Assert.Equal("exception HASH_CHECK_ERROR", Next());
		// A frame hashed with another key fails the same check.
		server.Send(Frame(6, "other key"));
		Assert.Equal("exception HASH_CHECK_ERROR", Next());
		server.Send(Frame(7, "key"));
		// A good frame after two rejected ones is still parsed, so a rejected frame leaves the
		// connection open.
		Assert.Equal("message LS2C_NotifyChangeRoomInfo 7", Next());
	}

	[Fact]
	public void ServerClosingIsReportedAsDisconnect()
	{
		Socket server = Accept();
		server.Close();
		Assert.Equal("disconnect", Next());
	}

	[Fact]
	public void ServerResettingIsReportedAsDisconnect()
	{
		Socket server = Accept();
		// A zero-second linger makes Close reset the connection instead of shutting it down
		// normally.
		server.LingerState = new LingerOption(true, 0);
		server.Close();
		Assert.Equal("disconnect", Next());
	}

	[Fact]
	public void RefusedConnectionIsReportedAsDisconnect()
	{
		// The listener is started and stopped only to get a port that nothing is listening on any
		// more.
		listener.Start();
		int port = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		connector.Connect(SocketConnector.TYPE_LOBBY, "127.0.0.1", port, "key");
		Assert.Equal("disconnect", Next());
	}
}
