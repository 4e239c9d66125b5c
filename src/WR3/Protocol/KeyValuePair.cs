namespace WR3.Protocol
{

using global::System;
using global::System.Collections.Generic;
using global::Google.FlatBuffers;

public struct KeyValuePair : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static KeyValuePair GetRootAsKeyValuePair(ByteBuffer _bb) { return GetRootAsKeyValuePair(_bb, new KeyValuePair()); }
  public static KeyValuePair GetRootAsKeyValuePair(ByteBuffer _bb, KeyValuePair obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p = new Table(_i, _bb); }
  public KeyValuePair __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  public string Key { get { int o = __p.__offset(4); return o != 0 ? __p.__string(o + __p.bb_pos) : null; } }
#if ENABLE_SPAN_T
  public Span<byte> GetKeyBytes() { return __p.__vector_as_span(4); }
#else
  public ArraySegment<byte>? GetKeyBytes() { return __p.__vector_as_arraysegment(4); }
#endif
  public string Value { get { int o = __p.__offset(6); return o != 0 ? __p.__string(o + __p.bb_pos) : null; } }
#if ENABLE_SPAN_T
  public Span<byte> GetValueBytes() { return __p.__vector_as_span(6); }
#else
  public ArraySegment<byte>? GetValueBytes() { return __p.__vector_as_arraysegment(6); }
#endif

  public static Offset<WR3.Protocol.KeyValuePair> CreateKeyValuePair(FlatBufferBuilder builder,
      StringOffset keyOffset = default(StringOffset),
      StringOffset valueOffset = default(StringOffset)) {
    builder.StartTable(2);
    KeyValuePair.AddValue(builder, valueOffset);
    KeyValuePair.AddKey(builder, keyOffset);
    return KeyValuePair.EndKeyValuePair(builder);
  }

  public static void StartKeyValuePair(FlatBufferBuilder builder) { builder.StartTable(2); }
  public static void AddKey(FlatBufferBuilder builder, StringOffset keyOffset) { builder.AddOffset(0, keyOffset.Value, 0); }
  public static void AddValue(FlatBufferBuilder builder, StringOffset valueOffset) { builder.AddOffset(1, valueOffset.Value, 0); }
  public static Offset<WR3.Protocol.KeyValuePair> EndKeyValuePair(FlatBufferBuilder builder) {
    int o = builder.EndTable();
    return new Offset<WR3.Protocol.KeyValuePair>(o);
  }
};


}
