// Stand-in for the platform's adjusting of a WPF colour: the colour with another opacity (0 to 1).
namespace JetBrains.Util.Colors
{
  public readonly struct AvalonColorAdjuster
  {
    private readonly System.Windows.Media.Color myColor;

    public AvalonColorAdjuster(System.Windows.Media.Color color)
    {
      myColor = color;
    }

    public System.Windows.Media.Color Opacity(double opacity) =>
      System.Windows.Media.Color.FromArgb((byte) System.Math.Round(System.Math.Max(0, System.Math.Min(1, opacity)) * 255), myColor.R, myColor.G, myColor.B);
  }
}
