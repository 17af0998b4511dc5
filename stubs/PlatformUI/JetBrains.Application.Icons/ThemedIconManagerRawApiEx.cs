// Stand-in for the raw access to the themed icons' images as WPF image sources: an empty image of the icon's size, since
// the icons are not drawn here.
using System.Windows;
using System.Windows.Media;
using JetBrains.UI.Icons;

namespace JetBrains.Application.Icons
{
  public static class ThemedIconManagerRawApiEx
  {
    public static RawApi GetRawApi(this IThemedIconManager manager) => new RawApi();

    public sealed class RawApi
    {
      public ImageSource GetIconImageSource(IconId icon) =>
        new DrawingImage(new GeometryDrawing(Brushes.Transparent, null, new RectangleGeometry(new Rect(0, 0, 16, 16))));
    }
  }
}
