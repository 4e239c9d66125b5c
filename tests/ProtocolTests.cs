/*
 * Round-trips each FlatBuffers message of the WR3 protocol. A builder writes the message with the
 * generated Create or Start/Add/End helpers, Wire finishes it into a fresh ByteBuffer, and
 * GetRootAs reads it back as the receiving side would. BuildPlayer and AssertPlayer write and
 * check one GamePlayer the same way for every message that nests a player. The last two tests
 * check Crypt.MakeHash and Base62 decoding.
 */
using System.Linq;
using System.Text;
using Google.FlatBuffers;
using WR3.CommServer.lib;
using WR3.Protocol;
using Xunit;

public class ProtocolTests
{
	// Finishes the message and hands back a fresh buffer over the bytes, as the socket body arrives.
	static ByteBuffer Wire<T>(FlatBufferBuilder b, Offset<T> root) where T : struct
	{
		// Without Finish there is no root offset to read. SizedByteArray copies only the used part
		// of the builder's buffer, so the new ByteBuffer starts at position 0 with the root offset
		// first.
		b.Finish(root.Value);
		return new ByteBuffer(b.SizedByteArray());
	}

	/// <summary>
	/// FlatBuffers needs every string, vector and child table finished before the table that refers
	/// to it is started. The Create helpers take offsets as arguments, so all children here are
	/// written while those arguments are evaluated. The fixed level 42, state Ready and start stage
	/// 7 are what AssertPlayer expects.
	/// </summary>
	static Offset<GamePlayer> BuildPlayer(FlatBufferBuilder b, string id, bool leader)
	{
		var setting = PlayerSetting.CreatePlayerSetting(b, b.CreateString("C1"), b.CreateString("R2"), b.CreateString("P3"), b.CreateString("K4"));
		var options = GamePlayer.CreateOptionsVector(b, new[] { KeyValuePair.CreateKeyValuePair(b, b.CreateString("photo"), b.CreateString("http://p/" + id)) });
		return GamePlayer.CreateGamePlayer(b, b.CreateString(id), b.CreateString("nick" + id), b.CreateString("guild"), 42L, leader,
			PlayerState.PlayerState_Ready, setting, 7, options);
	}

	static void AssertPlayer(GamePlayer p, string id, bool leader)
	{
		// Mirrors BuildPlayer field for field, so any message that carries a player is checked for
		// all of them, down to the setting's four slots and the one option.
		Assert.Equal(id, p.PlayerId);
		Assert.Equal("nick" + id, p.NickName);
		Assert.Equal("guild", p.GuildName);
		Assert.Equal(42L, p.Level);
		Assert.Equal(leader, p.IsLeader);
		Assert.Equal(PlayerState.PlayerState_Ready, p.PlayerState);
		Assert.Equal(7, p.StartStage);
		PlayerSetting s = p.PlayerSetting.Value;
		Assert.Equal(new[] { "C1", "R2", "P3", "K4" }, new[] { s.Character, s.Ride, s.Pet, s.Capsule });
		Assert.Equal(1, p.OptionsLength);
		Assert.Equal("photo", p.Options(0).Value.Key);
		Assert.Equal("http://p/" + id, p.Options(0).Value.Value);
	}

	[Fact]
	public void LoginRequestsCarryLogin()
	{
		// 64 bytes is only a starting size, and the builder grows as strings are added. Each
		// message gets a new builder because one builder is finished with one root.
		var b = new FlatBufferBuilder(64);
		var lobby = C2LS_REQUEST_LOGIN.GetRootAsC2LS_REQUEST_LOGIN(Wire(b, C2LS_REQUEST_LOGIN.CreateC2LS_REQUEST_LOGIN(b,
			Login.CreateLogin(b, b.CreateString("u1"), b.CreateString("tok")))));
		Assert.Equal("u1", lobby.LoginInfo.Value.PlayerId);
		Assert.Equal("tok", lobby.LoginInfo.Value.AccessToken);

		b = new FlatBufferBuilder(64);
		var game = C2GS_REQUEST_LOGIN.GetRootAsC2GS_REQUEST_LOGIN(Wire(b, C2GS_REQUEST_LOGIN.CreateC2GS_REQUEST_LOGIN(b,
			Login.CreateLogin(b, b.CreateString("u2")))));
		Assert.Equal("u2", game.LoginInfo.Value.PlayerId);
		// Leaving out the access token writes no field, and the accessor returns null for a
		// missing string.
		Assert.Null(game.LoginInfo.Value.AccessToken);

		b = new FlatBufferBuilder(64);
		var ss = C2SS_REQUEST_LOGIN.GetRootAsC2SS_REQUEST_LOGIN(Wire(b, C2SS_REQUEST_LOGIN.CreateC2SS_REQUEST_LOGIN(b,
			Login.CreateLogin(b, b.CreateString("u3"), b.CreateString("t3")))));
		Assert.Equal("t3", ss.LoginInfo.Value.AccessToken);

		b = new FlatBufferBuilder(64);
		// The comm server's login holds the player id and status as its own fields, not inside a
		// Login table.
		var comm = C2CS_REQ_LOGIN.GetRootAsC2CS_REQ_LOGIN(Wire(b, C2CS_REQ_LOGIN.CreateC2CS_REQ_LOGIN(b, b.CreateString("u4"), b.CreateString("LB"))));
		Assert.Equal("u4", comm.PlayerId);
		Assert.Equal("LB", comm.Status);
	}

	[Fact]
	public void CommMessages()
	{
		var b = new FlatBufferBuilder(64);
		Assert.Equal("LB", C2CS_UPDATE_STATUS.GetRootAsC2CS_UPDATE_STATUS(Wire(b, C2CS_UPDATE_STATUS.CreateC2CS_UPDATE_STATUS(b, b.CreateString("LB")))).Status);
		b = new FlatBufferBuilder(64);
		Assert.Equal("hi", C2CS_GUILD_CHAT.GetRootAsC2CS_GUILD_CHAT(Wire(b, C2CS_GUILD_CHAT.CreateC2CS_GUILD_CHAT(b, b.CreateString("hi")))).Msg);
		b = new FlatBufferBuilder(64);
		Assert.Equal("{}", CS2C_GUILD_CHAT.GetRootAsCS2C_GUILD_CHAT(Wire(b, CS2C_GUILD_CHAT.CreateCS2C_GUILD_CHAT(b, b.CreateString("{}")))).ChatData);

		b = new FlatBufferBuilder(64);
		var err = CS2C_ERROR.GetRootAsCS2C_ERROR(Wire(b, CS2C_ERROR.CreateCS2C_ERROR(b, b.CreateString("cmd"), b.CreateString("E1"), b.CreateString("data"))));
		Assert.Equal(new[] { "cmd", "E1", "data" }, new[] { err.Command, err.ErrCode, err.ErrData });
	}

	[Fact]
	public void ChatAndPing()
	{
		var b = new FlatBufferBuilder(64);
		var c2ls = C2LS_CHAT.GetRootAsC2LS_CHAT(Wire(b, C2LS_CHAT.CreateC2LS_CHAT(b, ChatType.ChatType_Emoticon, b.CreateString("HAPPY"))));
		Assert.Equal(ChatType.ChatType_Emoticon, c2ls.Type);
		Assert.Equal("HAPPY", c2ls.Msg);

		b = new FlatBufferBuilder(64);
		var c2ss = C2SS_CHAT.GetRootAsC2SS_CHAT(Wire(b, C2SS_CHAT.CreateC2SS_CHAT(b, ChatType.ChatType_Normal, b.CreateString("yo"))));
		Assert.Equal(ChatType.ChatType_Normal, c2ss.Type);
		Assert.Equal("yo", c2ss.Msg);

		b = new FlatBufferBuilder(64);
		var ls2c = LS2C_CHAT.GetRootAsLS2C_CHAT(Wire(b, LS2C_CHAT.CreateLS2C_CHAT(b, b.CreateString("u1"), ChatType.ChatType_Normal, b.CreateString("hey"))));
		Assert.Equal(new[] { "u1", "hey" }, new[] { ls2c.PlayerId, ls2c.Msg });
		Assert.Equal(ChatType.ChatType_Normal, ls2c.Type);

		b = new FlatBufferBuilder(64);
		// A value beyond 32 bits shows the ping time is kept as a full long, and the negative one
		// below shows the sign survives.
		Assert.Equal(1234567890123L, C2LS_PING.GetRootAsC2LS_PING(Wire(b, C2LS_PING.CreateC2LS_PING(b, 1234567890123L))).PingSendTime);
		b = new FlatBufferBuilder(64);
		Assert.Equal(5L, C2GS_PING.GetRootAsC2GS_PING(Wire(b, C2GS_PING.CreateC2GS_PING(b, 5L))).PingSendTime);
		b = new FlatBufferBuilder(64);
		Assert.Equal(-6L, C2SS_PING.GetRootAsC2SS_PING(Wire(b, C2SS_PING.CreateC2SS_PING(b, -6L))).PingSendTime);
	}

	[Fact]
	public void RoomRequests()
	{
		// Larger start size, as each player brings a setting, an options vector and ten strings.
		var b = new FlatBufferBuilder(256);
		var create = C2LS_REQUEST_CREATE_ROOM.GetRootAsC2LS_REQUEST_CREATE_ROOM(Wire(b, C2LS_REQUEST_CREATE_ROOM.CreateC2LS_REQUEST_CREATE_ROOM(b,
			BuildPlayer(b, "a", true), RoomType.RoomType_None, b.CreateString("CHAMP"))));
		AssertPlayer(create.Player.Value, "a", true);
		Assert.Equal(RoomType.RoomType_None, create.RoomType);
		Assert.Equal("CHAMP", create.GameType);

		b = new FlatBufferBuilder(256);
		var join = C2LS_REQUEST_JOIN_ROOM.GetRootAsC2LS_REQUEST_JOIN_ROOM(Wire(b, C2LS_REQUEST_JOIN_ROOM.CreateC2LS_REQUEST_JOIN_ROOM(b,
			BuildPlayer(b, "b", false), b.CreateString("1234"))));
		AssertPlayer(join.Player.Value, "b", false);
		Assert.Equal("1234", join.RoomNumber);

		b = new FlatBufferBuilder(256);
		var player = BuildPlayer(b, "c", false);
		// Only the character is given, so the setting's other slots read back as null.
		var setting = PlayerSetting.CreatePlayerSetting(b, b.CreateString("C9"));
		var change = C2LS_REQUEST_CHANGE_PLAYER_SETTING.GetRootAsC2LS_REQUEST_CHANGE_PLAYER_SETTING(Wire(b,
			C2LS_REQUEST_CHANGE_PLAYER_SETTING.CreateC2LS_REQUEST_CHANGE_PLAYER_SETTING(b, player, setting)));
		AssertPlayer(change.Player.Value, "c", false);
		Assert.Equal("C9", change.PlayerSetting.Value.Character);
		Assert.Null(change.PlayerSetting.Value.Ride);
	}

	[Fact]
	public void RoomNotifications()
	{
		var b = new FlatBufferBuilder(512);
		// The vectors are finished before CreateGameRoom starts its table, by the same ordering
		// rule BuildPlayer follows.
		var players = GameRoom.CreatePlayerListVector(b, new[] { BuildPlayer(b, "a", true), BuildPlayer(b, "b", false) });
		var maps = GameRoom.CreateMapListVector(b, new[] { b.CreateString("M1"), b.CreateString("M2"), b.CreateString("M3") });
		// The order list is independent of the player list: players are a, b while the order is b,
		// a.
		var order = GameRoom.CreatePlayerOrderListVector(b, new[] { b.CreateString("b"), b.CreateString("a") });
		var room = GameRoom.CreateGameRoom(b, b.CreateString("777"), RoomType.RoomType_None, RoomState.RoomState_None, true, b.CreateString("CHAMP"), maps, players, order);
		var info = LS2C_NOTIFY_CHANGE_ROOM_INFO.GetRootAsLS2C_NOTIFY_CHANGE_ROOM_INFO(Wire(b, LS2C_NOTIFY_CHANGE_ROOM_INFO.CreateLS2C_NOTIFY_CHANGE_ROOM_INFO(b, room)));
		GameRoom r = info.RoomInfo.Value;
		Assert.Equal("777", r.RoomNumber);
		Assert.True(r.RoomLock);
		Assert.Equal(RoomState.RoomState_None, r.RoomState);
		Assert.Equal("CHAMP", r.GameType);
		// MapList and PlayerOrderList are indexed accessors, so each is read by mapping every
		// index from 0 up to its length.
		Assert.Equal(new[] { "M1", "M2", "M3" }, Enumerable.Range(0, r.MapListLength).Select(r.MapList));
		Assert.Equal(new[] { "b", "a" }, Enumerable.Range(0, r.PlayerOrderListLength).Select(r.PlayerOrderList));
		Assert.Equal(2, r.PlayerListLength);
		AssertPlayer(r.PlayerList(0).Value, "a", true);
		AssertPlayer(r.PlayerList(1).Value, "b", false);

		b = new FlatBufferBuilder(256);
		AssertPlayer(LS2C_CHARACTER_SLOT_APPEAR.GetRootAsLS2C_CHARACTER_SLOT_APPEAR(Wire(b,
			LS2C_CHARACTER_SLOT_APPEAR.CreateLS2C_CHARACTER_SLOT_APPEAR(b, BuildPlayer(b, "d", false)))).Player.Value, "d", false);
		b = new FlatBufferBuilder(256);
		AssertPlayer(LS2C_CHARACTER_SLOT_CHANGE.GetRootAsLS2C_CHARACTER_SLOT_CHANGE(Wire(b,
			LS2C_CHARACTER_SLOT_CHANGE.CreateLS2C_CHARACTER_SLOT_CHANGE(b, BuildPlayer(b, "e", true)))).Player.Value, "e", true);
		b = new FlatBufferBuilder(64);
		Assert.Equal("f", LS2C_CHARACTER_SLOT_DISAPPEAR.GetRootAsLS2C_CHARACTER_SLOT_DISAPPEAR(Wire(b,
			LS2C_CHARACTER_SLOT_DISAPPEAR.CreateLS2C_CHARACTER_SLOT_DISAPPEAR(b, b.CreateString("f")))).PlayerId);
	}

	[Fact]
	public void ErrorNotifications()
	{
		var b = new FlatBufferBuilder(64);
		Assert.Equal(301, LS2C_NOTIFY_ERROR.GetRootAsLS2C_NOTIFY_ERROR(Wire(b, LS2C_NOTIFY_ERROR.CreateLS2C_NOTIFY_ERROR(b, 301))).ErrorCode);
		b = new FlatBufferBuilder(64);
		Assert.Equal(502, GS2C_NOTIFY_ERROR.GetRootAsGS2C_NOTIFY_ERROR(Wire(b, GS2C_NOTIFY_ERROR.CreateGS2C_NOTIFY_ERROR(b, 502))).ErrorCode);
	}

	[Fact]
	public void GameActionsWithPos()
	{
		var b = new FlatBufferBuilder(128);
		var id = b.CreateString("u1");
		// With the Start/Add/End form every string and vector must exist before
		// StartC2GS_NOTIFY_ACTION. Only the Pos struct is made between Start and AddPos, since a
		// struct is written inline into the table right before it is added.
		var options = C2GS_NOTIFY_ACTION.CreateOptionsVector(b, new[] { KeyValuePair.CreateKeyValuePair(b, b.CreateString("k"), b.CreateString("v")) });
		C2GS_NOTIFY_ACTION.StartC2GS_NOTIFY_ACTION(b);
		C2GS_NOTIFY_ACTION.AddPos(b, Pos.CreatePos(b, 1.5f, -2.25f));
		C2GS_NOTIFY_ACTION.AddSpeed(b, 9.5f);
		// A scalar equal to its field's default may be left unwritten, and the reader still
		// returns that default.
		C2GS_NOTIFY_ACTION.AddAction(b, ActionType.None);
		C2GS_NOTIFY_ACTION.AddPlayerId(b, id);
		C2GS_NOTIFY_ACTION.AddOptions(b, options);
		var action = C2GS_NOTIFY_ACTION.GetRootAsC2GS_NOTIFY_ACTION(Wire(b, C2GS_NOTIFY_ACTION.EndC2GS_NOTIFY_ACTION(b)));
		Assert.Equal(1.5f, action.Pos.Value.X);
		Assert.Equal(-2.25f, action.Pos.Value.Y);
		Assert.Equal(9.5f, action.Speed);
		Assert.Equal(ActionType.None, action.Action);
		Assert.Equal("u1", action.PlayerId);
		Assert.Equal("v", action.Options(0).Value.Value);

		b = new FlatBufferBuilder(128);
		id = b.CreateString("u2");
		// No action or options are added, so the reader falls back to SystemActionType_None and an
		// options length of 0.
		C2GS_NOTIFY_SYSTEM_ACTION.StartC2GS_NOTIFY_SYSTEM_ACTION(b);
		C2GS_NOTIFY_SYSTEM_ACTION.AddPos(b, Pos.CreatePos(b, 3f, 4f));
		C2GS_NOTIFY_SYSTEM_ACTION.AddSpeed(b, 2f);
		C2GS_NOTIFY_SYSTEM_ACTION.AddPlayerId(b, id);
		var system = C2GS_NOTIFY_SYSTEM_ACTION.GetRootAsC2GS_NOTIFY_SYSTEM_ACTION(Wire(b, C2GS_NOTIFY_SYSTEM_ACTION.EndC2GS_NOTIFY_SYSTEM_ACTION(b)));
		Assert.Equal(new[] { 3f, 4f, 2f }, new[] { system.Pos.Value.X, system.Pos.Value.Y, system.Speed });
		Assert.Equal(SystemActionType.SystemActionType_None, system.Action);
		Assert.Equal("u2", system.PlayerId);
		Assert.Equal(0, system.OptionsLength);

		b = new FlatBufferBuilder(64);
		C2GS_TEST.StartC2GS_TEST(b);
		C2GS_TEST.AddPos(b, Pos.CreatePos(b, -7f, 8f));
		var test = C2GS_TEST.GetRootAsC2GS_TEST(Wire(b, C2GS_TEST.EndC2GS_TEST(b)));
		Assert.Equal(-7f, test.Pos.Value.X);
		Assert.Equal(8f, test.Pos.Value.Y);
	}

	[Fact]
	public void MakeHashIsKeyedAndStable()
	{
		byte[] body = Encoding.UTF8.GetBytes("body");
		// The message name, body and key all feed the hash, which is 20 bytes long. The enum's
		// ToString gives the same "C2LS_Chat" name that the later calls pass as a literal.
		byte[] hash = Crypt.MakeHash(MessageId.C2LS_Chat.ToString(), body, "key");
		Assert.Equal(20, hash.Length);
		// A cloned body gives the same hash, so only the bytes count and not the array instance.
		// Changing one letter's case, the key or the message name each gives another hash.
		Assert.Equal(hash, Crypt.MakeHash("C2LS_Chat", (byte[])body.Clone(), "key"));
		Assert.NotEqual(hash, Crypt.MakeHash("C2LS_Chat", Encoding.UTF8.GetBytes("bodY"), "key"));
		Assert.NotEqual(hash, Crypt.MakeHash("C2LS_Chat", body, "other"));
		Assert.NotEqual(hash, Crypt.MakeHash("C2LS_Ping", body, "key"));
		// Even an empty body with an empty key still gives 20 bytes.
		Assert.Equal(20, Crypt.MakeHash("CS2C_Error", new byte[0], string.Empty).Length);
	}

	[Fact]
	public void Base62Decodes()
	{
		// Digits run 0 to 9, then A to Z for 10 to 35, then a to z for 36 to 61, so "Aa" is 10 ×
		// 62 + 36 = 656.
		Assert.Equal(0L, Base62.FromBase62("0"));
		Assert.Equal(61L, Base62.FromBase62("z"));
		Assert.Equal(62L * 10 + 36, Base62.FromBase62("Aa"));
	}
}
