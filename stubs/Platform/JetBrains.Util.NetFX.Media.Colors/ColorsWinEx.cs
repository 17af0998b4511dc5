// Stand-in for the platform's conversion of a colour of red, green, blue and opacity to a WinForms colour or a WPF one.
using JetBrains.Util.Media;

namespace JetBrains.Util.NetFX.Media.Colors
{
  public static class ColorsWinEx
  {
    public static System.Drawing.Color ToWinFormsColor(JetRgbaColor color) => color.ToColor();

    public static System.Windows.Media.Color ToAvalonColor(JetRgbaColor color) =>
      System.Windows.Media.Color.FromArgb(color.A, color.R, color.G, color.B);
  }
}
