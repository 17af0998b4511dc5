// Stand-in for the platform's blending of colours for GDI+ painting: the blend of the platform's colours, as a GDI+
// colour.
using JetBrains.Util.Media;

namespace JetBrains.UI.Utils
{
  public static class ColorManagement
  {
    /// <summary>The foreground over the background with the foreground's opacity of alpha out of 255.</summary>
    public static System.Drawing.Color GetAlphaBlendedColor(JetRgbaColor foreground, JetRgbaColor background, int alpha) =>
      JetBrains.Util.NetFX.Media.ColorManagement.GetAlphaBlendedColor(foreground, background, alpha).ToColor();
  }
}
