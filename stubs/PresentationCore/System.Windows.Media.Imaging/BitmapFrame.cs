// Stand-in for WPF's frame of a bitmap image (PresentationCore): the encoded image read from a stream, not decoded.
using System.IO;

namespace System.Windows.Media.Imaging
{
  public class BitmapFrame : ImageSource
  {
    private BitmapFrame(byte[] data)
    {
      Data = data;
    }

    public byte[] Data { get; }

    public static BitmapFrame Create(Stream bitmapStream)
    {
      if (bitmapStream == null)
        throw new ArgumentNullException(nameof(bitmapStream));
      var data = new MemoryStream();
      bitmapStream.CopyTo(data);
      return new BitmapFrame(data.ToArray());
    }
  }
}
