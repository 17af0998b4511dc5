// Stand-in for the platform's colours of the system's theme: those of Windows' default theme.
using JetBrains.Util.Media;

namespace JetBrains.Util.NetFX.Media.Colors
{
  public static class JetSystemColors
  {
    public static JetRgbaColor GrayText => new JetRgbaColor(109, 109, 109);

    public static JetRgbaColor HotTrack => new JetRgbaColor(0, 102, 204);

    public static JetRgbaColor Highlight => new JetRgbaColor(0, 120, 215);

    public static JetRgbaColor HighlightText => new JetRgbaColor(255, 255, 255);
  }
}
