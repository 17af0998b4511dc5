// Stand-in for the platform's conversion of a GDI+ colour to its own.
using JetBrains.Util.Media;

namespace JetBrains.Util.NetFX.Media.Colors
{
  public static class GdiColorEx
  {
    public static JetRgbaColor ToJetRgbaColor(this System.Drawing.Color color) => new JetRgbaColor(color.R, color.G, color.B, color.A);
  }
}
