/*
 * Blends two colors channel by channel, weighting first by ratio and second by 1 − ratio, and
 * rounds each channel to a byte. With ratio 0.25, alpha 200 and 0 give 50.
 */
using System;
using System.Windows.Media;

namespace zxGs {
  internal static class pViN {
    public static Color dViI(Color first, Color second, double ratio) {
      var inverse = 1.0 - ratio;
      var alpha = first.A * ratio + second.A * inverse;
      var red = first.R * ratio + second.R * inverse;
      var green = first.G * ratio + second.G * inverse;
      var blue = first.B * ratio + second.B * inverse;
      return Color.FromArgb((byte)Math.Round(alpha), (byte)Math.Round(red), (byte)Math.Round(green), (byte)Math.Round(blue));
    }
  }
}
