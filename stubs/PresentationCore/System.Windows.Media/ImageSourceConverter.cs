// Stand-in for WPF's converter of image sources (PresentationCore): a stream becomes the frame of the image it holds.
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Windows.Media.Imaging;

namespace System.Windows.Media
{
  public class ImageSourceConverter : TypeConverter
  {
    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) =>
      typeof(Stream).IsAssignableFrom(sourceType) || base.CanConvertFrom(context, sourceType);

    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value) =>
      value is Stream stream ? BitmapFrame.Create(stream) : base.ConvertFrom(context, culture, value);
  }
}
