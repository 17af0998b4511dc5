// Stand-in for the platform's helper that makes a GDI+ graphics draw at a given resolution.
using JetBrains.Util.Interop;

namespace JetBrains.UI.Extensions
{
  public static class GraphicsDpiEx
  {
    /// <summary>Scales the drawing so that the graphics' own resolution draws at the given one.</summary>
    /// <summary>Draws at the resolution of the control's screen.</summary>
    public static System.Drawing.Graphics WithDpi(this System.Drawing.Graphics graphics, System.Windows.Forms.Control control)
    {
      using (var controlGraphics = control.CreateGraphics())
        return graphics.WithDpi(new DpiResolution(controlGraphics.DpiX, controlGraphics.DpiY));
    }

    public static System.Drawing.Graphics WithDpi(this System.Drawing.Graphics graphics, DpiResolution dpi)
    {
      if (dpi.DpiX > 0 && graphics.DpiX > 0)
        graphics.PageScale = (float) (dpi.DpiX / graphics.DpiX);
      return graphics;
    }
  }
}
