// Stand-in for the platform's colour helpers: a foreground colour made to stand out against a background.
using System;
using System.Drawing;

namespace JetBrains.Util.Colors
{
  public static class ColorManagement
  {
    /// <summary>The foreground, its brightness moved away from the background's in steps until the two differ by at
    /// least the minimal contrast, and kept within the maximal brightness shift from the foreground's own.</summary>
    public static Color GetContrastedForeground(Color background, Color foreground, double minContrast, double step, double maxShift)
    {
      var back = background.GetBrightness();
      var fore = foreground.GetBrightness();
      var direction = back > 0.5 ? -1 : 1;
      var shift = 0.0;
      while (Math.Abs(fore + direction * shift - back) < minContrast && shift + step <= maxShift && step > 0)
        shift += step;
      if (shift == 0) return foreground;
      var factor = direction * shift;
      int Move(int channel) => (int) Math.Max(0, Math.Min(255, Math.Round(channel + factor * 255)));
      return Color.FromArgb(foreground.A, Move(foreground.R), Move(foreground.G), Move(foreground.B));
    }

    /// <summary>As above, of colours of red, green, blue and opacity.</summary>
    public static JetBrains.Util.Media.JetRgbaColor GetContrastedForeground(JetBrains.Util.Media.JetRgbaColor background,
      JetBrains.Util.Media.JetRgbaColor foreground, double minContrast, double step, double maxShift)
    {
      var color = GetContrastedForeground(background.ToColor(), foreground.ToColor(), minContrast, step, maxShift);
      return new JetBrains.Util.Media.JetRgbaColor(color.R, color.G, color.B, color.A);
    }
  }
}
