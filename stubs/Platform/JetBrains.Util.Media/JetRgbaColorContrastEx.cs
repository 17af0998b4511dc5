// Stand-in for the platform's foreground of a colour made readable on a background: moved away from the background's
// brightness until the two differ enough.
using JetBrains.Util.Colors;

namespace JetBrains.Util.Media
{
  public static class JetRgbaColorContrastEx
  {
    public static JetRgbaColor GetContrastedForeground(this JetRgbaColor background, JetRgbaColor foreground) =>
      ColorManagement.GetContrastedForeground(background, foreground, 0.4, 0.05, 0.6);
  }
}
