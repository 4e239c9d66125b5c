/*
 * Describes a FlatBuffers table holding one optional GameRoom under RoomInfo. Decoding goes
 * GetRootAs, then __assign, then the Table in __p, and RoomInfo returns a GameRoom view into the
 * same buffer, or null when the field is missing. Encoding takes a GameRoom offset that was
 * finished earlier, then runs StartTable with one slot, AddRoomInfo and EndTable, in that order.
 */
namespace WR3.Protocol
{

using global::System;
using global::System.Collections.Generic;
using global::Google.FlatBuffers;

public struct LS2C_NOTIFY_CHANGE_ROOM_INFO : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static LS2C_NOTIFY_CHANGE_ROOM_INFO GetRootAsLS2C_NOTIFY_CHANGE_ROOM_INFO(ByteBuffer _bb) { return GetRootAsLS2C_NOTIFY_CHANGE_ROOM_INFO(_bb, new LS2C_NOTIFY_CHANGE_ROOM_INFO()); }
  /// <summary>
  /// The root offset read at Position is relative to Position, so adding Position turns it into an
  /// absolute index for the table.
  /// </summary>
  public static LS2C_NOTIFY_CHANGE_ROOM_INFO GetRootAsLS2C_NOTIFY_CHANGE_ROOM_INFO(ByteBuffer _bb, LS2C_NOTIFY_CHANGE_ROOM_INFO obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p = new Table(_i, _bb); }
  public LS2C_NOTIFY_CHANGE_ROOM_INFO __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  /// <summary>
  /// Slot 4 maps to field 0. A zero vtable entry means RoomInfo was left out when the table was
  /// built.
  /// </summary>
  public GameRoom? RoomInfo { get { int o = __p.__offset(4); return o != 0 ? (GameRoom?)(new GameRoom()).__assign(__p.__indirect(o + __p.bb_pos), __p.bb) : null; } }

  public static Offset<WR3.Protocol.LS2C_NOTIFY_CHANGE_ROOM_INFO> CreateLS2C_NOTIFY_CHANGE_ROOM_INFO(FlatBufferBuilder builder,
      Offset<WR3.Protocol.GameRoom> roomInfoOffset = default(Offset<WR3.Protocol.GameRoom>)) {
    builder.StartTable(1);
    LS2C_NOTIFY_CHANGE_ROOM_INFO.AddRoomInfo(builder, roomInfoOffset);
    return LS2C_NOTIFY_CHANGE_ROOM_INFO.EndLS2C_NOTIFY_CHANGE_ROOM_INFO(builder);
  }

  public static void StartLS2C_NOTIFY_CHANGE_ROOM_INFO(FlatBufferBuilder builder) { builder.StartTable(1); }
  /// <summary>
  /// With a default of 0, a zero roomInfoOffset is not stored, and readers then see RoomInfo as
  /// null.
  /// </summary>
  public static void AddRoomInfo(FlatBufferBuilder builder, Offset<WR3.Protocol.GameRoom> roomInfoOffset) { builder.AddOffset(0, roomInfoOffset.Value, 0); }
  public static Offset<WR3.Protocol.LS2C_NOTIFY_CHANGE_ROOM_INFO> EndLS2C_NOTIFY_CHANGE_ROOM_INFO(FlatBufferBuilder builder) {
    int o = builder.EndTable();
    return new Offset<WR3.Protocol.LS2C_NOTIFY_CHANGE_ROOM_INFO>(o);
  }
};


}
