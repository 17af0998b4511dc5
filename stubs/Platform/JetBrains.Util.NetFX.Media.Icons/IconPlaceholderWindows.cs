// Stand-in for the platform's image drawn in place of an icon that can't be had: a clear 16 by 16 bitmap.
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace JetBrains.Util.NetFX.Media.Icons
{
  public static class IconPlaceholderWindows
  {
    private static ImageSource ourIconPlaceholderAvalon;

    public static ImageSource IconPlaceholderAvalon =>
      ourIconPlaceholderAvalon ?? (ourIconPlaceholderAvalon = BitmapSource.Create(16, 16, 96, 96, PixelFormats.Bgra32, null, new byte[16 * 16 * 4], 16 * 4));
  }
}
