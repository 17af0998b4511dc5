// Stand-in for the platform's binary reader of what its UnsafeWriter wrote (the newer serialization namespace), read
// from a stream.
using System;
using System.IO;

using JetBrains.Util.PersistentMap;

namespace JetBrains.Serialization
{
  /// <summary>The older namespace's reader, with what the newer one adds.</summary>
  public class UnsafeReader : JetBrains.Util.PersistentMap.UnsafeReader
  {
    public UnsafeReader(Stream stream) : base(stream)
    {
    }

    public uint ReadUInt() => ReadUInt32();

    public ulong ReadULong() => ReadUInt64();

    public Guid ReadGuid() => new Guid(ReadBytes(16));

    /// <summary>The count (-1 for null), then each item as the item reader reads it, into the collection that the
    /// factory makes for that count.</summary>
    public TCollection ReadCollection<T, TContext, TCollection>(TContext context, UnsafeReaderWriterEx.ReadDelegate<T, TContext> readItem, Func<int, TCollection> create)
      where TCollection : System.Collections.Generic.ICollection<T>
    {
      var count = ReadInt32();
      if (count < 0)
        return default(TCollection);
      var collection = create(count);
      for (var i = 0; i < count; i++)
        collection.Add(readItem(this, context));
      return collection;
    }
  }
}
