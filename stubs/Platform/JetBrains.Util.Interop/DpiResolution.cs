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

    /// <summary>The resolution of the screen now; the standard one where the screen tells none.</summary>
    public static DpiResolution CurrentScreenDpi
    {
      get
      {
        try
        {
          using (var graphics = System.Drawing.Graphics.FromHwnd(System.IntPtr.Zero))
            return new DpiResolution(graphics.DpiX, graphics.DpiY);
        }
        catch (System.Exception)
        {
          return new DpiResolution(96, 96);
        }
      }
    }

    public static bool operator ==(DpiResolution left, DpiResolution right) => left.DpiX == right.DpiX && left.DpiY == right.DpiY;

    public static bool operator !=(DpiResolution left, DpiResolution right) => !(left == right);

    public override bool Equals(object obj) => obj is DpiResolution other && this == other;

    public override int GetHashCode() => DpiX.GetHashCode() ^ DpiY.GetHashCode();
  }
}
