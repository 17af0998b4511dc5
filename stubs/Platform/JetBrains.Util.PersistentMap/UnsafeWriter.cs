// Stand-in for the platform's binary writer of plain values, written over a stream.
using System;
using System.IO;
using System.Text;

namespace JetBrains.Util.PersistentMap
{
  public class UnsafeWriter : BinaryWriter
  {
    public UnsafeWriter(Stream stream) : base(stream, Encoding.UTF8, true)
    {
    }

    /// <summary>The length (-1 for null), then the text.</summary>
    public override void Write(string value)
    {
      if (value == null)
      {
        Write(-1);
        return;
      }
      var bytes = Encoding.UTF8.GetBytes(value);
      Write(bytes.Length);
      Write(bytes);
    }

    public void Write(DateTime value) => Write(value.ToBinary());

    public void Write(Guid value) => Write(value.ToByteArray());

    /// <summary>Whether a value follows; true when the value is not null.</summary>
    public bool WriteNullness<T>(T value)
    {
      Write(value != null);
      return value != null;
    }
  }
}
