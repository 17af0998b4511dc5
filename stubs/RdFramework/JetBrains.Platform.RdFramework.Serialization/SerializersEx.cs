// Stand-in for the platform's protocol serializers of its own collections: immutable arrays and frugal lists, each as
// the count (-1 for a missing array) and the items. (The context, readers and writers of the newer namespace are named in
// full: this namespace sits under the older one.)
using System.Collections.Immutable;
using JetBrains.Serialization;
using JetBrains.Util.dataStructures;

namespace JetBrains.Platform.RdFramework.Serialization
{
  public static class SerializersEx
  {
    public static ImmutableArray<T> ReadImmutableArray<T>(UnsafeReader reader, JetBrains.Rd.SerializationCtx ctx, JetBrains.Util.PersistentMap.UnsafeReaderWriterEx.ReadDelegate<T, JetBrains.Rd.SerializationCtx> readItem)
    {
      var count = reader.ReadInt32();
      if (count < 0)
        return default(ImmutableArray<T>);
      var builder = ImmutableArray.CreateBuilder<T>(count);
      for (var i = 0; i < count; i++)
        builder.Add(readItem(reader, ctx));
      return builder.MoveToImmutable();
    }

    public static void WriteImmutableArray<T>(UnsafeWriter writer, JetBrains.Rd.SerializationCtx ctx, ImmutableArray<T> value, JetBrains.Util.PersistentMap.UnsafeReaderWriterEx.WriteDelegate<T, JetBrains.Rd.SerializationCtx> writeItem)
    {
      if (value.IsDefault)
      {
        writer.Write(-1);
        return;
      }
      writer.Write(value.Length);
      foreach (var item in value)
        writeItem(writer, item, ctx);
    }

    public static FrugalLocalList<T> ReadFrugalLocalList<T>(UnsafeReader reader, JetBrains.Rd.CtxReadDelegate<T> readItem, JetBrains.Rd.SerializationCtx ctx)
    {
      var count = reader.ReadInt32();
      var list = new FrugalLocalList<T>();
      for (var i = 0; i < count; i++)
        list.Add(readItem(ctx, reader));
      return list;
    }

    public static void WriteArray<T>(UnsafeWriter writer, JetBrains.Rd.CtxWriteDelegate<T> writeItem, JetBrains.Rd.SerializationCtx ctx, FrugalLocalList<T> value)
    {
      writer.Write(value.Count);
      foreach (var item in value)
        writeItem(ctx, writer, item);
    }
  }
}
