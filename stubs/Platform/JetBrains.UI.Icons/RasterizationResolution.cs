// Stand-in for the platform's resolution that an icon is rasterized at: the screen's.
namespace JetBrains.UI.Icons
{
  public enum RasterizationResolution
  {
    ScreenDpi
  }
}
