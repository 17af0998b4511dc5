// Stand-in for the protocol framework's serializers built from others: lists, and values that may be null.
using System.Collections.Generic;

namespace JetBrains.Platform.RdFramework.Impl
{
  /// <summary>
  /// Wraps item readers and writers into list serializers (count, then items) and nullable ones
  /// that put a presence flag first.
  /// </summary>
  public static class SerializersEx
  {
    public static CtxReadDelegate<List<T>> List<T>(CtxReadDelegate<T> read) => (ctx, reader) => Serializers.ReadList(ctx, reader, read);

    public static CtxWriteDelegate<List<T>> List<T>(CtxWriteDelegate<T> write) => (ctx, writer, value) => Serializers.WriteList(ctx, writer, value, write);

    public static CtxReadDelegate<T> NullableClass<T>(CtxReadDelegate<T> read) where T : class => (ctx, reader) => reader.ReadBoolean() ? read(ctx, reader) : null;

    public static CtxWriteDelegate<T> NullableClass<T>(CtxWriteDelegate<T> write) where T : class => (ctx, writer, value) =>
    {
      writer.Write(value != null);
      if (value != null)
        write(ctx, writer, value);
    };

    public static CtxReadDelegate<T?> NullableStruct<T>(CtxReadDelegate<T> read) where T : struct => (ctx, reader) => Serializers.ReadNullable(ctx, reader, read);

    public static CtxWriteDelegate<T?> NullableStruct<T>(CtxWriteDelegate<T> write) where T : struct => (ctx, writer, value) => Serializers.WriteNullable(ctx, writer, value, write);
  }
}
