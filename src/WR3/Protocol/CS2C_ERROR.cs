/*
 * Reads and writes a FlatBuffers table with three optional strings: Command, ErrCode and ErrData.
 * Reading wraps a Table over a ByteBuffer and finds each field through its vtable slot. Writing
 * needs the strings already created in the builder, then start, adds and end in that order, or the
 * one-shot create method.
 */
namespace WR3.Protocol
{

using System;
using Google.FlatBuffers;

public struct CS2C_ERROR : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static CS2C_ERROR GetRootAsCS2C_ERROR(ByteBuffer _bb) { return GetRootAsCS2C_ERROR(_bb, new CS2C_ERROR()); }
  /// <summary>
  /// The root offset is an int stored at the buffer's current position and counted from it, so
  /// adding Position gives the absolute table start.
  /// </summary>
  public static CS2C_ERROR GetRootAsCS2C_ERROR(ByteBuffer _bb, CS2C_ERROR obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p = new Table(_i, _bb); }
  public CS2C_ERROR __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  /// <summary>
  /// Slot 4 is field index 0 (vtable offset 4 + 2 × index, so 6 and 8 are indices 1 and 2);
  /// __offset returns 0 when the field was never written, and Command then reads null.
  /// </summary>
  public string Command { get { int o = __p.__offset(4); return o != 0 ? __p.__string(o + __p.bb_pos) : null; } }
  public ArraySegment<byte>? GetCommandBytes() { return __p.__vector_as_arraysegment(4); }
  public string ErrCode { get { int o = __p.__offset(6); return o != 0 ? __p.__string(o + __p.bb_pos) : null; } }
  public ArraySegment<byte>? GetErrCodeBytes() { return __p.__vector_as_arraysegment(6); }
  public string ErrData { get { int o = __p.__offset(8); return o != 0 ? __p.__string(o + __p.bb_pos) : null; } }
  public ArraySegment<byte>? GetErrDataBytes() { return __p.__vector_as_arraysegment(8); }

  public static Offset<CS2C_ERROR> CreateCS2C_ERROR(FlatBufferBuilder builder,
      StringOffset commandOffset = default(StringOffset),
      StringOffset errCodeOffset = default(StringOffset),
      StringOffset errDataOffset = default(StringOffset)) {
    // The string offsets must be created before StartTable, because the builder does not allow
    // nested object creation inside an open table.
    builder.StartTable(3);
    CS2C_ERROR.AddErrData(builder, errDataOffset);
    CS2C_ERROR.AddErrCode(builder, errCodeOffset);
    CS2C_ERROR.AddCommand(builder, commandOffset);
    return CS2C_ERROR.EndCS2C_ERROR(builder);
  }

  public static void StartCS2C_ERROR(FlatBufferBuilder builder) { builder.StartTable(3); }
  /// <summary>
  /// AddOffset skips the field when the value equals the default 0, so passing
  /// default(StringOffset) leaves it absent and readers get null.
  /// </summary>
  public static void AddCommand(FlatBufferBuilder builder, StringOffset commandOffset) { builder.AddOffset(0, commandOffset.Value, 0); }
  public static void AddErrCode(FlatBufferBuilder builder, StringOffset errCodeOffset) { builder.AddOffset(1, errCodeOffset.Value, 0); }
  public static void AddErrData(FlatBufferBuilder builder, StringOffset errDataOffset) { builder.AddOffset(2, errDataOffset.Value, 0); }
  public static Offset<CS2C_ERROR> EndCS2C_ERROR(FlatBufferBuilder builder) {
    int o = builder.EndTable();
    return new Offset<CS2C_ERROR>(o);
  }
};


}
