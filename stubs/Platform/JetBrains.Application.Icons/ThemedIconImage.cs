// Stand-in for the platform's image of a themed icon: a GDI+ bitmap of the standard icon size, empty, since the
// icons are not drawn here.
using System.Drawing;
using JetBrains.DataFlow;
using JetBrains.UI.Icons;

namespace JetBrains.Application.Icons
{
  public class ThemedIconImage
  {
    private const int Size = 16;

    public ThemedIconImage(IconId icon)
    {
      Icon = icon;
      LiveGdipBitmapScreenDpi = new Property<Bitmap>("ThemedIconImage." + icon.Name, new Bitmap(Size, Size));
    }

    public IconId Icon { get; }

    /// <summary>The bitmap at the screen's resolution, which follows the icon theme.</summary>
    public IProperty<Bitmap> LiveGdipBitmapScreenDpi { get; }

    /// <summary>The bitmap now.</summary>
    public Bitmap CurrentGdipBitmapNotSure() => LiveGdipBitmapScreenDpi.Value;

    public System.Drawing.Size MeasureGdip() => LiveGdipBitmapScreenDpi.Value.Size;

    /// <summary>The bitmap at the screen's resolution now.</summary>
    public Bitmap CurrentGdipBitmapScreenDpi => LiveGdipBitmapScreenDpi.Value;

    /// <summary>The bitmap's size at the resolution (the screen's, the only one here).</summary>
    public System.Drawing.Size MeasureGdip(RasterizationResolution resolution) => MeasureGdip();
  }
}
