// Stand-in for the platform's stream helpers.
using System.IO;

namespace JetBrains.Extension
{
  public static class StreamEx
  {
    /// <summary>The rest of the stream, from its current position.</summary>
    public static byte[] ReadAllBytes(this Stream stream)
    {
      using (var memory = new MemoryStream())
      {
        stream.CopyTo(memory);
        return memory.ToArray();
      }
    }
      /// <summary>Writes the whole array.</summary>
    public static void Write(this Stream stream, byte[] buffer) => stream.Write(buffer, 0, buffer.Length);
}
}
