/*
 * Wraps a one-field FlatBuffers table carrying an optional GamePlayer, both for decoding in place
 * and for encoding with a FlatBufferBuilder. GetRootAs or __assign must run before Player is read,
 * since Player resolves positions through the Table stored in __p. When encoding, the GamePlayer
 * offset has to come from a table that was already ended, and only then can this table be started.
 */
namespace WR3.Protocol
{

using global::System;
using global::System.Collections.Generic;
using global::Google.FlatBuffers;

public struct LS2C_CHARACTER_SLOT_CHANGE : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static LS2C_CHARACTER_SLOT_CHANGE GetRootAsLS2C_CHARACTER_SLOT_CHANGE(ByteBuffer _bb) { return GetRootAsLS2C_CHARACTER_SLOT_CHANGE(_bb, new LS2C_CHARACTER_SLOT_CHANGE()); }
  public static LS2C_CHARACTER_SLOT_CHANGE GetRootAsLS2C_CHARACTER_SLOT_CHANGE(ByteBuffer _bb, LS2C_CHARACTER_SLOT_CHANGE obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p = new Table(_i, _bb); }
  public LS2C_CHARACTER_SLOT_CHANGE __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  /// <summary>
  /// The nested GamePlayer shares this struct's ByteBuffer and is located by following the stored
  /// relative offset from field 0.
  /// </summary>
  public GamePlayer? Player { get { int o = __p.__offset(4); return o != 0 ? (GamePlayer?)(new GamePlayer()).__assign(__p.__indirect(o + __p.bb_pos), __p.bb) : null; } }

  public static Offset<WR3.Protocol.LS2C_CHARACTER_SLOT_CHANGE> CreateLS2C_CHARACTER_SLOT_CHANGE(FlatBufferBuilder builder,
      Offset<WR3.Protocol.GamePlayer> playerOffset = default(Offset<WR3.Protocol.GamePlayer>)) {
    builder.StartTable(1);
    LS2C_CHARACTER_SLOT_CHANGE.AddPlayer(builder, playerOffset);
    return LS2C_CHARACTER_SLOT_CHANGE.EndLS2C_CHARACTER_SLOT_CHANGE(builder);
  }

  public static void StartLS2C_CHARACTER_SLOT_CHANGE(FlatBufferBuilder builder) { builder.StartTable(1); }
  /// <summary>
  /// The default of 0 lets the builder drop a zero offset, which leaves the field absent, so Player
  /// then reads null.
  /// </summary>
  public static void AddPlayer(FlatBufferBuilder builder, Offset<WR3.Protocol.GamePlayer> playerOffset) { builder.AddOffset(0, playerOffset.Value, 0); }
  public static Offset<WR3.Protocol.LS2C_CHARACTER_SLOT_CHANGE> EndLS2C_CHARACTER_SLOT_CHANGE(FlatBufferBuilder builder) {
    int o = builder.EndTable();
    return new Offset<WR3.Protocol.LS2C_CHARACTER_SLOT_CHANGE>(o);
  }
};


}
