// Stand-in for the platform's resolution of a GDI+ surface.
using System.Drawing;
using JetBrains.Util.Interop;

namespace JetBrains.Util.NetFX.Interop.GraphicsContainers
{
  public static class GraphicsDpiResolutionEx
  {
    public static DpiResolution Dpi(this Graphics graphics) => new DpiResolution(graphics.DpiX, graphics.DpiY);

    public static DpiResolution Dpi(this IGraphicsContainer container) => container.Graphics.Dpi();
  }
}
