// Stand-in for WPF's value serializer of image sources (PresentationCore; test-only WPF under Mono): a file's path or URI
// gives the frame of the image that the file holds.
using System.IO;
using System.Windows.Markup;
using System.Windows.Media.Imaging;

namespace System.Windows.Media
{
  public class ImageSourceValueSerializer : ValueSerializer
  {
    public override bool CanConvertFromString(string value, IValueSerializerContext context) => !string.IsNullOrEmpty(value);

    public override object ConvertFromString(string value, IValueSerializerContext context)
    {
      using (Stream stream = File.OpenRead(new Uri(value, UriKind.RelativeOrAbsolute) is Uri uri && uri.IsAbsoluteUri ? uri.LocalPath : value))
        return BitmapFrame.Create(stream);
    }
  }
}
