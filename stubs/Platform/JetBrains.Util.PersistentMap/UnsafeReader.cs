// Stand-in for the platform's binary reader of what UnsafeWriter wrote, read from a stream.
using System;
using System.IO;
using System.Text;

namespace JetBrains.Util.PersistentMap
{
  public class UnsafeReader : BinaryReader
  {
    public UnsafeReader(Stream stream) : base(stream, Encoding.UTF8, true)
    {
    }

    public bool ReadBool() => ReadBoolean();

    public int ReadInt() => ReadInt32();

    public Guid ReadGuid() => new Guid(ReadBytes(16));

    public long ReadLong() => ReadInt64();

    /// <summary>Whether a value follows (what UnsafeWriter.WriteNullness wrote).</summary>
    public bool ReadNullness() => ReadBoolean();

    public override string ReadString()
    {
      var length = ReadInt32();
      return length < 0 ? null : Encoding.UTF8.GetString(ReadBytes(length));
    }

    public DateTime ReadDateTime() => DateTime.FromBinary(ReadInt64());
  }
}
