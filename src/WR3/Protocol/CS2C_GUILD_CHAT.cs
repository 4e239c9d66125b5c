/*
 * Reads and writes a FlatBuffers table whose only field is the string ChatData, in vtable slot 4
 * (field index 0). Readers locate the table from the root offset stored at the buffer position.
 * Writers create the string first, then call StartTable(1), AddChatData and the end method, or use
 * the create method.
 */
namespace WR3.Protocol
{

using System;
using Google.FlatBuffers;

public struct CS2C_GUILD_CHAT : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static CS2C_GUILD_CHAT GetRootAsCS2C_GUILD_CHAT(ByteBuffer _bb) { return GetRootAsCS2C_GUILD_CHAT(_bb, new CS2C_GUILD_CHAT()); }
  public static CS2C_GUILD_CHAT GetRootAsCS2C_GUILD_CHAT(ByteBuffer _bb, CS2C_GUILD_CHAT obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p = new Table(_i, _bb); }
  public CS2C_GUILD_CHAT __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  /// <summary>
  /// Returns null when the field is absent; GetChatDataBytes gives the raw UTF-8 bytes without
  /// allocating a string, and is likewise null when absent.
  /// </summary>
  public string ChatData { get { int o = __p.__offset(4); return o != 0 ? __p.__string(o + __p.bb_pos) : null; } }
  public ArraySegment<byte>? GetChatDataBytes() { return __p.__vector_as_arraysegment(4); }

  public static Offset<CS2C_GUILD_CHAT> CreateCS2C_GUILD_CHAT(FlatBufferBuilder builder,
      StringOffset chatDataOffset = default(StringOffset)) {
    builder.StartTable(1);
    CS2C_GUILD_CHAT.AddChatData(builder, chatDataOffset);
    return CS2C_GUILD_CHAT.EndCS2C_GUILD_CHAT(builder);
  }

  public static void StartCS2C_GUILD_CHAT(FlatBufferBuilder builder) { builder.StartTable(1); }
  /// <summary>
  /// A zero offset, as from default(StringOffset), matches the default and is not written.
  /// </summary>
  public static void AddChatData(FlatBufferBuilder builder, StringOffset chatDataOffset) { builder.AddOffset(0, chatDataOffset.Value, 0); }
  public static Offset<CS2C_GUILD_CHAT> EndCS2C_GUILD_CHAT(FlatBufferBuilder builder) {
    int o = builder.EndTable();
    return new Offset<CS2C_GUILD_CHAT>(o);
  }
};


}
