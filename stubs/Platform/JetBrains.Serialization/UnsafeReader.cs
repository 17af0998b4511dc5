// Stand-in for the platform's binary reader of what its UnsafeWriter wrote (the newer serialization namespace), read
// from a stream.
using System;
using System.IO;
using System.Text;

using JetBrains.Util.PersistentMap;

namespace JetBrains.Serialization
{
  public class UnsafeReader : BinaryReader
  {
    public UnsafeReader(Stream stream) : base(stream, Encoding.UTF8, true)
    {
    }

    public bool ReadBool() => ReadBoolean();

    public int ReadInt() => ReadInt32();

    public uint ReadUInt() => ReadUInt32();

    public long ReadLong() => ReadInt64();

    public ulong ReadULong() => ReadUInt64();

    /// <summary>Whether a value follows (what UnsafeWriter.WriteNullness wrote).</summary>
    public bool ReadNullness() => ReadBoolean();

    /// <summary>The length (-1 for null), then the text.</summary>
    public override string ReadString()
    {
      var length = ReadInt32();
      return length < 0 ? null : Encoding.UTF8.GetString(ReadBytes(length));
    }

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
