// Stand-in for the platform's blending of colours: a colour drawn over another with an opacity.
using JetBrains.Util.Media;

namespace JetBrains.Util.NetFX.Media
{
  public static class ColorManagement
  {
    /// <summary>The foreground over the background with the foreground's opacity of alpha out of 255.</summary>
    public static JetRgbaColor GetAlphaBlendedColor(JetRgbaColor foreground, JetRgbaColor background, int alpha)
    {
      byte Blend(byte fore, byte back) => (byte) ((fore * alpha + back * (255 - alpha)) / 255);
      return new JetRgbaColor(Blend(foreground.R, background.R), Blend(foreground.G, background.G), Blend(foreground.B, background.B));
    }
  }
}
