// Stand-in for the platform's themed icon of an icon class (its static Id) and the WPF image of a themed icon (from its
// bitmap; none where it has none).
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using JetBrains.UI.Icons;

namespace JetBrains.Application.Icons
{
  public static class ThemedIconManagerGetIconEx
  {
    public static ThemedIconImage GetIcon<TIcon>(this IThemedIconManager manager) =>
      manager.Icons[(IconId) typeof(TIcon).GetProperty("Id")?.GetValue(null) ?? new IconId(typeof(TIcon).Name)];

    extension(ThemedIconImage image)
    {
      public ImageSource CurrentImageSource
      {
        get
        {
          var bitmap = image.CurrentGdipBitmapNotSure();
          if (bitmap == null) return null;
          using (var stream = new MemoryStream())
          {
            bitmap.Save(stream, ImageFormat.Png);
            stream.Position = 0;
            return BitmapFrame.Create(stream, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
          }
        }
      }
    }
  }
}
