// Stand-in for the platform's named colours.
namespace JetBrains.Util.Media
{
  public static class JetRgbaColors
  {
    public static readonly JetRgbaColor Blue = new JetRgbaColor(0, 0, 255);
    public static readonly JetRgbaColor Navy = new JetRgbaColor(0, 0, 128);
    public static readonly JetRgbaColor Olive = new JetRgbaColor(128, 128, 0);
    public static readonly JetRgbaColor Red = new JetRgbaColor(255, 0, 0);
    public static readonly JetRgbaColor DarkRed = new JetRgbaColor(139, 0, 0);
    public static readonly JetRgbaColor Gray = new JetRgbaColor(128, 128, 128);
    public static readonly JetRgbaColor LightBlue = new JetRgbaColor(173, 216, 230);
    public static readonly JetRgbaColor DarkBlue = new JetRgbaColor(0, 0, 139);
    public static readonly JetRgbaColor Transparent = new JetRgbaColor(255, 255, 255, 0);
  }
}
