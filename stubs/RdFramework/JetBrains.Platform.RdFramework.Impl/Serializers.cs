// Stand-in for the protocol framework's serializers: readers and writers of plain values, and a registry of
// classes by name for values whose class is known only at run time.
using System;
using System.Collections.Generic;
using System.IO;
using JetBrains.Util.PersistentMap;

namespace JetBrains.Platform.RdFramework.Impl
{
  public class Serializers : ISerializers
  {
    private readonly Dictionary<string, Func<SerializationCtx, UnsafeReader, object>> myReaders = new Dictionary<string, Func<SerializationCtx, UnsafeReader, object>>();
    private readonly Dictionary<Type, Action<SerializationCtx, UnsafeWriter, object>> myWriters = new Dictionary<Type, Action<SerializationCtx, UnsafeWriter, object>>();

    /// <summary>Plain values are known from the start, for members whose values are read through the registry.</summary>
    public Serializers()
    {
      Register(ReadBool, WriteBool);
      Register(ReadInt, WriteInt);
      Register(ReadLong, WriteLong);
      Register(ReadDouble, WriteDouble);
      Register(ReadString, WriteString);
      Register(ReadVoid, WriteVoid);
      Register(ReadByteArray, WriteByteArray);
    }

    /// <summary>Serializers made with the reflection facade's catalog of the classes that values are read as.</summary>
    public Serializers(JetBrains.Rd.Reflection.TypesCatalog registrar) : this()
    {
      Registrar = registrar;
    }

    /// <summary>Null for serializers made without a catalog.</summary>
    public JetBrains.Rd.Reflection.TypesCatalog Registrar { get; }

    public void Register<T>(CtxReadDelegate<T> read, CtxWriteDelegate<T> write)
    {
      lock (myReaders)
      {
        myReaders[typeof(T).FullName] = (ctx, reader) => read(ctx, reader);
        myWriters[typeof(T)] = (ctx, writer, value) => write(ctx, writer, (T) value);
      }
    }

    public void RegisterEnum<T>() where T : struct => Register(ReadEnum<T>, WriteEnum<T>);

    public T Read<T>(SerializationCtx ctx, UnsafeReader reader)
    {
      if (!reader.ReadBoolean())
        return default(T);
      var name = reader.ReadString();
      Func<SerializationCtx, UnsafeReader, object> read;
      lock (myReaders)
        if (!myReaders.TryGetValue(name, out read))
          throw new InvalidOperationException("No serializer registered for " + name);
      return (T) read(ctx, reader);
    }

    public void Write<T>(SerializationCtx ctx, UnsafeWriter writer, T value)
    {
      writer.Write(value != null);
      if (value == null)
        return;
      Action<SerializationCtx, UnsafeWriter, object> write;
      lock (myReaders)
        if (!myWriters.TryGetValue(value.GetType(), out write))
          throw new InvalidOperationException("No serializer registered for " + value.GetType().FullName);
      writer.Write(value.GetType().FullName);
      write(ctx, writer, value);
    }

    // The readers and writers of plain values are delegates, so that helpers such as SerializersEx.List can take
    // them as they are and know the value's type.
    public static readonly CtxReadDelegate<bool> ReadBool = (ctx, reader) => reader.ReadBoolean();

    public static readonly CtxWriteDelegate<bool> WriteBool = (ctx, writer, value) => writer.Write(value);

    public static readonly CtxReadDelegate<int> ReadInt = (ctx, reader) => reader.ReadInt32();

    public static readonly CtxWriteDelegate<int> WriteInt = (ctx, writer, value) => writer.Write(value);

    public static readonly CtxReadDelegate<long> ReadLong = (ctx, reader) => reader.ReadInt64();

    public static readonly CtxWriteDelegate<long> WriteLong = (ctx, writer, value) => writer.Write(value);

    public static readonly CtxReadDelegate<double> ReadDouble = (ctx, reader) => reader.ReadDouble();

    public static readonly CtxWriteDelegate<double> WriteDouble = (ctx, writer, value) => writer.Write(value);

    public static readonly CtxReadDelegate<DateTime> ReadDateTime = (ctx, reader) => DateTime.FromBinary(reader.ReadInt64());

    public static readonly CtxWriteDelegate<DateTime> WriteDateTime = (ctx, writer, value) => writer.Write(value.ToBinary());

    /// <summary>Text that may be null.</summary>
    public static readonly CtxReadDelegate<string> ReadString = (ctx, reader) => reader.ReadBoolean() ? reader.ReadString() : null;

    public static readonly CtxWriteDelegate<string> WriteString = (ctx, writer, value) =>
    {
      writer.Write(value != null);
      if (value != null)
        writer.Write(value);
    };

    /// <summary>An address as its text; null stays null.</summary>
    public static readonly CtxReadDelegate<Uri> ReadUri = (ctx, reader) =>
    {
      var text = ReadString(ctx, reader);
      return text == null ? null : new Uri(text, UriKind.RelativeOrAbsolute);
    };

    public static readonly CtxWriteDelegate<Uri> WriteUri = (ctx, writer, value) => WriteString(ctx, writer, value?.OriginalString);

    public static readonly CtxReadDelegate<RdVoid> ReadVoid = (ctx, reader) => RdVoid.Instance;

    public static readonly CtxWriteDelegate<RdVoid> WriteVoid = (ctx, writer, value) => { };

    public static readonly CtxReadDelegate<byte[]> ReadByteArray = (ctx, reader) => reader.ReadBytes(reader.ReadInt32());

    public static readonly CtxWriteDelegate<byte[]> WriteByteArray = (ctx, writer, value) =>
    {
      writer.Write(value.Length);
      writer.Write(value);
    };

    /// <summary>An enum as the number of its member, so both sides must list the members in one order.</summary>
    public static T ReadEnum<T>(SerializationCtx ctx, UnsafeReader reader) where T : struct => (T) Enum.ToObject(typeof(T), reader.ReadInt32());

    public static void WriteEnum<T>(SerializationCtx ctx, UnsafeWriter writer, T value) where T : struct => writer.Write(Convert.ToInt32(value));

    public static T? ReadNullable<T>(SerializationCtx ctx, UnsafeReader reader, CtxReadDelegate<T> read) where T : struct => reader.ReadBoolean() ? read(ctx, reader) : (T?) null;

    public static void WriteNullable<T>(SerializationCtx ctx, UnsafeWriter writer, T? value, CtxWriteDelegate<T> write) where T : struct
    {
      writer.Write(value.HasValue);
      if (value.HasValue)
        write(ctx, writer, value.Value);
    }

    public static List<T> ReadList<T>(SerializationCtx ctx, UnsafeReader reader, CtxReadDelegate<T> read)
    {
      var count = reader.ReadInt32();
      var list = new List<T>(count);
      for (var i = 0; i < count; i++)
        list.Add(read(ctx, reader));
      return list;
    }

    public static void WriteList<T>(SerializationCtx ctx, UnsafeWriter writer, List<T> list, CtxWriteDelegate<T> write)
    {
      writer.Write(list.Count);
      foreach (var item in list)
        write(ctx, writer, item);
    }
  }
}
