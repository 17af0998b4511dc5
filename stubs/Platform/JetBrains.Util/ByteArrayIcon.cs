// Stand-in for the platform's icon held as the bytes of an .ico file, made into a Windows Forms icon on demand.
using System.Drawing;
using System.IO;

namespace JetBrains.Util
{
  public sealed class ByteArrayIcon
  {
    private readonly byte[] myBytes;

    public ByteArrayIcon(byte[] bytes)
    {
      myBytes = bytes;
    }

    public static explicit operator ByteArrayIcon(byte[] bytes) => new ByteArrayIcon(bytes);

    public static explicit operator Icon(ByteArrayIcon icon) => new Icon(new MemoryStream(icon.myBytes));
  }
}
