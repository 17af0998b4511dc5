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

    public static bool operator ==(DpiResolution left, DpiResolution right) => left.DpiX == right.DpiX && left.DpiY == right.DpiY;

    public static bool operator !=(DpiResolution left, DpiResolution right) => !(left == right);

    public override bool Equals(object obj) => obj is DpiResolution other && this == other;

    public override int GetHashCode() => DpiX.GetHashCode() ^ DpiY.GetHashCode();
  }
}
