// Stand-in for the platform's foreground of a colour made readable on a background: moved away from the background's
// brightness until the two differ enough.
using System.Drawing;

namespace JetBrains.Util.Colors
{
  public static class ColorContrastEx
  {
    public static Color GetContrastedForeground(this Color background, Color foreground) =>
      ColorManagement.GetContrastedForeground(background, foreground, 0.4, 0.05, 0.6);
  }
}
