namespace WR3.Protocol
{

using global::System;
using global::System.Collections.Generic;
using global::Google.FlatBuffers;

public struct LS2C_CHARACTER_SLOT_DISAPPEAR : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static LS2C_CHARACTER_SLOT_DISAPPEAR GetRootAsLS2C_CHARACTER_SLOT_DISAPPEAR(ByteBuffer _bb) { return GetRootAsLS2C_CHARACTER_SLOT_DISAPPEAR(_bb, new LS2C_CHARACTER_SLOT_DISAPPEAR()); }
  public static LS2C_CHARACTER_SLOT_DISAPPEAR GetRootAsLS2C_CHARACTER_SLOT_DISAPPEAR(ByteBuffer _bb, LS2C_CHARACTER_SLOT_DISAPPEAR obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p = new Table(_i, _bb); }
  public LS2C_CHARACTER_SLOT_DISAPPEAR __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  public string PlayerId { get { int o = __p.__offset(4); return o != 0 ? __p.__string(o + __p.bb_pos) : null; } }
#if ENABLE_SPAN_T
  public Span<byte> GetPlayerIdBytes() { return __p.__vector_as_span(4); }
#else
  public ArraySegment<byte>? GetPlayerIdBytes() { return __p.__vector_as_arraysegment(4); }
#endif

  public static Offset<WR3.Protocol.LS2C_CHARACTER_SLOT_DISAPPEAR> CreateLS2C_CHARACTER_SLOT_DISAPPEAR(FlatBufferBuilder builder,
      StringOffset playerIdOffset = default(StringOffset)) {
    builder.StartTable(1);
    LS2C_CHARACTER_SLOT_DISAPPEAR.AddPlayerId(builder, playerIdOffset);
    return LS2C_CHARACTER_SLOT_DISAPPEAR.EndLS2C_CHARACTER_SLOT_DISAPPEAR(builder);
  }

  public static void StartLS2C_CHARACTER_SLOT_DISAPPEAR(FlatBufferBuilder builder) { builder.StartTable(1); }
  public static void AddPlayerId(FlatBufferBuilder builder, StringOffset playerIdOffset) { builder.AddOffset(0, playerIdOffset.Value, 0); }
  public static Offset<WR3.Protocol.LS2C_CHARACTER_SLOT_DISAPPEAR> EndLS2C_CHARACTER_SLOT_DISAPPEAR(FlatBufferBuilder builder) {
    int o = builder.EndTable();
    return new Offset<WR3.Protocol.LS2C_CHARACTER_SLOT_DISAPPEAR>(o);
  }
};


}
