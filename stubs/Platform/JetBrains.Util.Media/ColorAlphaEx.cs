// Stand-in for the platform's colour with another opacity, of a WinForms colour.
namespace JetBrains.Util.Media
{
  public static class ColorAlphaEx
  {
    public static System.Drawing.Color WithA(this System.Drawing.Color color, byte a) => System.Drawing.Color.FromArgb(a, color);
  }
}
