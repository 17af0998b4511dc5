// Stand-in for the platform's helpers of GDI+ sizes: a size kept within a limit.
using System.Drawing;

namespace JetBrains.Util.NetFX.Interop
{
  public static class GdiSizeEx
  {
    public static Size Constrained(this Size size, Size limit) =>
      new Size(System.Math.Min(size.Width, limit.Width), System.Math.Min(size.Height, limit.Height));
  }
}
