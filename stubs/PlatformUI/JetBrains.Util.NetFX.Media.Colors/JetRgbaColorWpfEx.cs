// Stand-in for the platform's WPF brushes of colours: a frozen solid brush of the colour.
using System.Windows.Media;
using JetBrains.Util.Media;

namespace JetBrains.Util.NetFX.Media.Colors
{
  public static class JetRgbaColorWpfEx
  {
    public static Brush ToAvalonBrush(this JetRgbaColor color)
    {
      var brush = new SolidColorBrush(Color.FromArgb(color.A, color.R, color.G, color.B));
      brush.Freeze();
      return brush;
    }
  }
}
