// Stand-in for the platform's binary writer of plain values, written over a stream.
using System;
using System.IO;
using System.Text;

namespace JetBrains.Util.PersistentMap
{
  public class UnsafeWriter
  {
    private readonly BinaryWriter myWriter;

    public UnsafeWriter(Stream stream)
    {
      myWriter = new BinaryWriter(stream, Encoding.UTF8, true);
    }

    public void Write(bool value) => myWriter.Write(value);

    public void Write(byte value) => myWriter.Write(value);

    public void Write(int value) => myWriter.Write(value);

    /// <summary>The length (-1 for null), then the text.</summary>
    public void Write(string value)
    {
      if (value == null)
      {
        myWriter.Write(-1);
        return;
      }
      var bytes = Encoding.UTF8.GetBytes(value);
      myWriter.Write(bytes.Length);
      myWriter.Write(bytes);
    }

    public void Write(DateTime value) => myWriter.Write(value.ToBinary());
  }
}
