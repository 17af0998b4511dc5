// Stand-in for the platform's helpers of WinForms sizes: the largest size, and a size within a limit.
using System;
using System.Drawing;

namespace JetBrains.Util.NetFX.Interop
{
  public static class RectsW
  {
    public static Size MaxSize => new Size(int.MaxValue, int.MaxValue);

    public static Size Constrained(Size size, Size limit) => new Size(Math.Min(size.Width, limit.Width), Math.Min(size.Height, limit.Height));
  }
}
