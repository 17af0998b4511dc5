// Stand-in for the platform's conversions of colours between Windows Forms and WPF, and the adjusting of a WPF colour.
namespace JetBrains.Util.Colors
{
  public static class AvalonColorEx
  {
    public static System.Windows.Media.Color ToAvalonColor(this System.Drawing.Color color) =>
      System.Windows.Media.Color.FromArgb(color.A, color.R, color.G, color.B);

    public static AvalonColorAdjuster Adjust(this System.Windows.Media.Color color) => new AvalonColorAdjuster(color);
  }
}
