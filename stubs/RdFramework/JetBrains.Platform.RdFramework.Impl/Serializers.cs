// Stand-in for the protocol framework's serializers: readers and writers of plain values, and a registry of
// classes by name for values whose class is known only at run time.
using System;
using System.Collections.Generic;
using System.IO;

namespace JetBrains.Platform.RdFramework.Impl
{
  public class Serializers : ISerializers
  {
    private readonly Dictionary<string, Func<SerializationCtx, BinaryReader, object>> myReaders = new Dictionary<string, Func<SerializationCtx, BinaryReader, object>>();
    private readonly Dictionary<Type, Action<SerializationCtx, BinaryWriter, object>> myWriters = new Dictionary<Type, Action<SerializationCtx, BinaryWriter, object>>();

    public void Register<T>(CtxReadDelegate<T> read, CtxWriteDelegate<T> write)
    {
      lock (myReaders)
      {
        myReaders[typeof(T).FullName] = (ctx, reader) => read(ctx, reader);
        myWriters[typeof(T)] = (ctx, writer, value) => write(ctx, writer, (T) value);
      }
    }

    public void RegisterEnum<T>() where T : struct => Register(ReadEnum<T>, WriteEnum<T>);

    public T Read<T>(SerializationCtx ctx, BinaryReader reader)
    {
      if (!reader.ReadBoolean())
        return default(T);
      var name = reader.ReadString();
      Func<SerializationCtx, BinaryReader, object> read;
      lock (myReaders)
        if (!myReaders.TryGetValue(name, out read))
          throw new InvalidOperationException("No serializer registered for " + name);
      return (T) read(ctx, reader);
    }

    public void Write<T>(SerializationCtx ctx, BinaryWriter writer, T value)
    {
      writer.Write(value != null);
      if (value == null)
        return;
      Action<SerializationCtx, BinaryWriter, object> write;
      lock (myReaders)
        if (!myWriters.TryGetValue(value.GetType(), out write))
          throw new InvalidOperationException("No serializer registered for " + value.GetType().FullName);
      writer.Write(value.GetType().FullName);
      write(ctx, writer, value);
    }

    public static bool ReadBool(SerializationCtx ctx, BinaryReader reader) => reader.ReadBoolean();

    public static void WriteBool(SerializationCtx ctx, BinaryWriter writer, bool value) => writer.Write(value);

    public static int ReadInt(SerializationCtx ctx, BinaryReader reader) => reader.ReadInt32();

    public static void WriteInt(SerializationCtx ctx, BinaryWriter writer, int value) => writer.Write(value);

    public static DateTime ReadDateTime(SerializationCtx ctx, BinaryReader reader) => DateTime.FromBinary(reader.ReadInt64());

    public static void WriteDateTime(SerializationCtx ctx, BinaryWriter writer, DateTime value) => writer.Write(value.ToBinary());

    /// <summary>Text that may be null.</summary>
    public static string ReadString(SerializationCtx ctx, BinaryReader reader) => reader.ReadBoolean() ? reader.ReadString() : null;

    public static void WriteString(SerializationCtx ctx, BinaryWriter writer, string value)
    {
      writer.Write(value != null);
      if (value != null)
        writer.Write(value);
    }

    /// <summary>An enum as the number of its member, so both sides must list the members in one order.</summary>
    public static T ReadEnum<T>(SerializationCtx ctx, BinaryReader reader) where T : struct => (T) Enum.ToObject(typeof(T), reader.ReadInt32());

    public static void WriteEnum<T>(SerializationCtx ctx, BinaryWriter writer, T value) where T : struct => writer.Write(Convert.ToInt32(value));

    public static T? ReadNullable<T>(SerializationCtx ctx, BinaryReader reader, CtxReadDelegate<T> read) where T : struct => reader.ReadBoolean() ? read(ctx, reader) : (T?) null;

    public static void WriteNullable<T>(SerializationCtx ctx, BinaryWriter writer, T? value, CtxWriteDelegate<T> write) where T : struct
    {
      writer.Write(value.HasValue);
      if (value.HasValue)
        write(ctx, writer, value.Value);
    }

    public static List<T> ReadList<T>(SerializationCtx ctx, BinaryReader reader, CtxReadDelegate<T> read)
    {
      var count = reader.ReadInt32();
      var list = new List<T>(count);
      for (var i = 0; i < count; i++)
        list.Add(read(ctx, reader));
      return list;
    }

    public static void WriteList<T>(SerializationCtx ctx, BinaryWriter writer, List<T> list, CtxWriteDelegate<T> write)
    {
      writer.Write(list.Count);
      foreach (var item in list)
        write(ctx, writer, item);
    }
  }
}
