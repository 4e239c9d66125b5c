namespace WR3.Protocol
{

using global::System;
using global::System.Collections.Generic;
using global::Google.FlatBuffers;

public struct LS2C_CHAT : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static LS2C_CHAT GetRootAsLS2C_CHAT(ByteBuffer _bb) { return GetRootAsLS2C_CHAT(_bb, new LS2C_CHAT()); }
  public static LS2C_CHAT GetRootAsLS2C_CHAT(ByteBuffer _bb, LS2C_CHAT obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p = new Table(_i, _bb); }
  public LS2C_CHAT __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  public string PlayerId { get { int o = __p.__offset(4); return o != 0 ? __p.__string(o + __p.bb_pos) : null; } }
#if ENABLE_SPAN_T
  public Span<byte> GetPlayerIdBytes() { return __p.__vector_as_span(4); }
#else
  public ArraySegment<byte>? GetPlayerIdBytes() { return __p.__vector_as_arraysegment(4); }
#endif
  public ChatType Type { get { int o = __p.__offset(6); return o != 0 ? (ChatType)__p.bb.GetUshort(o + __p.bb_pos) : ChatType.ChatType_None; } }
  public string Msg { get { int o = __p.__offset(8); return o != 0 ? __p.__string(o + __p.bb_pos) : null; } }
#if ENABLE_SPAN_T
  public Span<byte> GetMsgBytes() { return __p.__vector_as_span(8); }
#else
  public ArraySegment<byte>? GetMsgBytes() { return __p.__vector_as_arraysegment(8); }
#endif

  public static Offset<WR3.Protocol.LS2C_CHAT> CreateLS2C_CHAT(FlatBufferBuilder builder,
      StringOffset playerIdOffset = default(StringOffset),
      WR3.Protocol.ChatType type = WR3.Protocol.ChatType.ChatType_None,
      StringOffset msgOffset = default(StringOffset)) {
    builder.StartTable(3);
    LS2C_CHAT.AddMsg(builder, msgOffset);
    LS2C_CHAT.AddPlayerId(builder, playerIdOffset);
    LS2C_CHAT.AddType(builder, type);
    return LS2C_CHAT.EndLS2C_CHAT(builder);
  }

  public static void StartLS2C_CHAT(FlatBufferBuilder builder) { builder.StartTable(3); }
  public static void AddPlayerId(FlatBufferBuilder builder, StringOffset playerIdOffset) { builder.AddOffset(0, playerIdOffset.Value, 0); }
  public static void AddType(FlatBufferBuilder builder, WR3.Protocol.ChatType type) { builder.AddUshort(1, (ushort)type, 0); }
  public static void AddMsg(FlatBufferBuilder builder, StringOffset msgOffset) { builder.AddOffset(2, msgOffset.Value, 0); }
  public static Offset<WR3.Protocol.LS2C_CHAT> EndLS2C_CHAT(FlatBufferBuilder builder) {
    int o = builder.EndTable();
    return new Offset<WR3.Protocol.LS2C_CHAT>(o);
  }
};


}
