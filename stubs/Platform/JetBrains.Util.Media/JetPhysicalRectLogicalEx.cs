// Stand-in for the platform's conversion of a rectangle in physical pixels to logical units at a resolution.
using JetBrains.Util.Interop;

namespace JetBrains.Util.Media
{
  public static class JetPhysicalRectLogicalEx
  {
    public static JetLogicalRect ToLogicalRect(this JetPhysicalRect rect, DpiResolution dpi) =>
      new JetLogicalRect(rect.X * 96 / dpi.DpiX, rect.Y * 96 / dpi.DpiY, rect.Width * 96 / dpi.DpiX, rect.Height * 96 / dpi.DpiY);
  }
}
