/*
 * Reads and writes a FlatBuffers table whose only field is an optional nested GamePlayer. Readers
 * start at GetRootAs, which points the Table cursor at the root, and Player then views the nested
 * table inside the same buffer. Writers must finish the GamePlayer before starting this table,
 * because the builder builds one table at a time.
 */
namespace WR3.Protocol
{

using global::System;
using global::System.Collections.Generic;
using global::Google.FlatBuffers;

public struct LS2C_CHARACTER_SLOT_APPEAR : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static LS2C_CHARACTER_SLOT_APPEAR GetRootAsLS2C_CHARACTER_SLOT_APPEAR(ByteBuffer _bb) { return GetRootAsLS2C_CHARACTER_SLOT_APPEAR(_bb, new LS2C_CHARACTER_SLOT_APPEAR()); }
  /// <summary>
  /// The int at Position is the root table's offset from Position, so a stored 12 at Position 0
  /// puts the table at byte 12.
  /// </summary>
  public static LS2C_CHARACTER_SLOT_APPEAR GetRootAsLS2C_CHARACTER_SLOT_APPEAR(ByteBuffer _bb, LS2C_CHARACTER_SLOT_APPEAR obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p = new Table(_i, _bb); }
  public LS2C_CHARACTER_SLOT_APPEAR __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  /// <summary>
  /// Vtable slot 4 is field 0. An offset of 0 means the field was never written, so null is
  /// returned instead.
  /// </summary>
  public GamePlayer? Player { get { int o = __p.__offset(4); return o != 0 ? (GamePlayer?)(new GamePlayer()).__assign(__p.__indirect(o + __p.bb_pos), __p.bb) : null; } }

  public static Offset<WR3.Protocol.LS2C_CHARACTER_SLOT_APPEAR> CreateLS2C_CHARACTER_SLOT_APPEAR(FlatBufferBuilder builder,
      Offset<WR3.Protocol.GamePlayer> playerOffset = default(Offset<WR3.Protocol.GamePlayer>)) {
    builder.StartTable(1);
    LS2C_CHARACTER_SLOT_APPEAR.AddPlayer(builder, playerOffset);
    return LS2C_CHARACTER_SLOT_APPEAR.EndLS2C_CHARACTER_SLOT_APPEAR(builder);
  }

  public static void StartLS2C_CHARACTER_SLOT_APPEAR(FlatBufferBuilder builder) { builder.StartTable(1); }
  public static void AddPlayer(FlatBufferBuilder builder, Offset<WR3.Protocol.GamePlayer> playerOffset) { builder.AddOffset(0, playerOffset.Value, 0); }
  public static Offset<WR3.Protocol.LS2C_CHARACTER_SLOT_APPEAR> EndLS2C_CHARACTER_SLOT_APPEAR(FlatBufferBuilder builder) {
    int o = builder.EndTable();
    return new Offset<WR3.Protocol.LS2C_CHARACTER_SLOT_APPEAR>(o);
  }
};


}
