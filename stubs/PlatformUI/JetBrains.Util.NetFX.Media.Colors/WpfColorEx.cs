// Stand-in for the platform's mixing of WPF colours: a colour moved toward another by a factor from 0 (itself) to 1 (the
// other).
using System.Windows.Media;

namespace JetBrains.Util.NetFX.Media.Colors
{
  public static class WpfColorEx
  {
    public static Color MixWith(this Color color, Color other, float factor)
    {
      byte Mix(byte a, byte b) => (byte) (a + (b - a) * factor);
      return Color.FromArgb(Mix(color.A, other.A), Mix(color.R, other.R), Mix(color.G, other.G), Mix(color.B, other.B));
    }
  }
}
