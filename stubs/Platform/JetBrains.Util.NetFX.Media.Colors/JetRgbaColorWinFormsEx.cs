// Stand-in for the platform's colour of red, green, blue and opacity as a WinForms colour.
using JetBrains.Util.Media;

namespace JetBrains.Util.NetFX.Media.Colors
{
  public static class JetRgbaColorWinFormsEx
  {
    public static System.Drawing.Color ToWinFormsColor(this JetRgbaColor color) => color.ToColor();
  }
}
