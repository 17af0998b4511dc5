// Stand-in for the platform's conversion of a colour of red, green, blue and opacity to a WinForms colour.
using JetBrains.Util.Media;

namespace JetBrains.Util.NetFX.Media.Colors
{
  public static class ColorsWinEx
  {
    public static System.Drawing.Color ToWinFormsColor(JetRgbaColor color) => color.ToColor();
  }
}
