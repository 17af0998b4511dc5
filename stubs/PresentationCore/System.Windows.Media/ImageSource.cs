// Stand-in for WPF's image source (PresentationCore), what an image shows; made from a stream by its converter.
using System.ComponentModel;

namespace System.Windows.Media
{
  [TypeConverter(typeof(ImageSourceConverter))]
  public abstract class ImageSource
  {
  }
}
