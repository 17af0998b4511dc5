// Stand-in for the platform's screen resolution, in dots per inch on each axis.
namespace JetBrains.Util.Interop
{
  public readonly struct DpiResolution
  {
    public DpiResolution(double dpiX, double dpiY)
    {
      DpiX = dpiX;
      DpiY = dpiY;
    }

    public double DpiX { get; }

    public double DpiY { get; }
  }
}
