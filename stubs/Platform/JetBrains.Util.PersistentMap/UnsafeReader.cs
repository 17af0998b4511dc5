// Stand-in for the platform's binary reader of what UnsafeWriter wrote, read from a stream.
using System;
using System.IO;
using System.Text;

namespace JetBrains.Util.PersistentMap
{
  public class UnsafeReader
  {
    private readonly BinaryReader myReader;

    public UnsafeReader(Stream stream)
    {
      myReader = new BinaryReader(stream, Encoding.UTF8, true);
    }

    public bool ReadBool() => myReader.ReadBoolean();

    public byte ReadByte() => myReader.ReadByte();

    public int ReadInt() => myReader.ReadInt32();

    public string ReadString()
    {
      var length = myReader.ReadInt32();
      return length < 0 ? null : Encoding.UTF8.GetString(myReader.ReadBytes(length));
    }

    public DateTime ReadDateTime() => DateTime.FromBinary(myReader.ReadInt64());
  }
}
