// Stand-in for the protocol framework's reader and writer of one type, kept together: typed delegates
// (CtxReadDelegate<T>, CtxWriteDelegate<T>), also used on values whose type is known only at run time.
using System;
using System.Reflection;
using JetBrains.Serialization;

namespace JetBrains.Rd.Reflection
{
  public class SerializerPair
  {
    /// <summary>The reader and writer are a CtxReadDelegate and a CtxWriteDelegate of one type; a polymorphic pair
    /// writes the class of each value with it.</summary>
    public SerializerPair(object reader, object writer, bool polymorphic = false)
    {
      Reader = reader ?? throw new ArgumentNullException(nameof(reader));
      Writer = writer ?? throw new ArgumentNullException(nameof(writer));
      IsPolymorphic = polymorphic;
      var type = reader.GetType().GetGenericArguments()[0];
      typeof(SerializerPair).GetMethod(nameof(MakeUntyped), BindingFlags.NonPublic | BindingFlags.Instance).MakeGenericMethod(type).Invoke(this, null);
    }

    public object Reader { get; }

    public object Writer { get; }

    public bool IsPolymorphic { get; }

    internal Func<SerializationCtx, UnsafeReader, object> ReadObject { get; private set; }

    internal Action<SerializationCtx, UnsafeWriter, object> WriteObject { get; private set; }

    public static SerializerPair FromMarshaller<T>(IBuiltInMarshaller<T> marshaller) =>
      new SerializerPair(new CtxReadDelegate<T>(marshaller.Read), new CtxWriteDelegate<T>(marshaller.Write));

    /// <summary>The reader as one of the type asked for: values of the pair's own type are cast to it.</summary>
    public CtxReadDelegate<T> GetReader<T>()
    {
      if (Reader is CtxReadDelegate<T> reader)
        return reader;
      var read = ReadObject;
      return (ctx, unsafeReader) => (T) read(ctx, unsafeReader);
    }

    public CtxWriteDelegate<T> GetWriter<T>()
    {
      if (Writer is CtxWriteDelegate<T> writer)
        return writer;
      var write = WriteObject;
      return (ctx, unsafeWriter, value) => write(ctx, unsafeWriter, value);
    }

    /// <summary>A pair of the type from readers and writers of objects.</summary>
    internal static SerializerPair Create(Type type, Func<SerializationCtx, UnsafeReader, object> read, Action<SerializationCtx, UnsafeWriter, object> write, bool polymorphic) =>
      (SerializerPair) typeof(SerializerPair).GetMethod(nameof(CreateTyped), BindingFlags.NonPublic | BindingFlags.Static).MakeGenericMethod(type).Invoke(null, new object[] {read, write, polymorphic});

    private static SerializerPair CreateTyped<T>(Func<SerializationCtx, UnsafeReader, object> read, Action<SerializationCtx, UnsafeWriter, object> write, bool polymorphic) =>
      new SerializerPair(new CtxReadDelegate<T>((ctx, reader) => (T) read(ctx, reader)), new CtxWriteDelegate<T>((ctx, writer, value) => write(ctx, writer, value)), polymorphic);

    private void MakeUntyped<T>()
    {
      var reader = (CtxReadDelegate<T>) Reader;
      var writer = (CtxWriteDelegate<T>) Writer;
      ReadObject = (ctx, unsafeReader) => reader(ctx, unsafeReader);
      WriteObject = (ctx, unsafeWriter, value) => writer(ctx, unsafeWriter, (T) value);
    }
  }
}
