// Stand-in for the platform's helpers of rectangles' centres, and of WPF rectangles that are not numbers or infinite.
using System.Windows;
using JetBrains.Util.Media;

namespace JetBrains.Util
{
  public static class RectCenterEx
  {
    public static Point GetCenter(this Rect rect) => new Point(rect.X + rect.Width / 2, rect.Y + rect.Height / 2);

    public static Point GetCenter(this JetPhysicalRect rect) => new Point(rect.X + rect.Width / 2.0, rect.Y + rect.Height / 2.0);

    public static System.Drawing.Point GetCenter(this System.Drawing.Rectangle rect) => new System.Drawing.Point(rect.X + rect.Width / 2, rect.Y + rect.Height / 2);

    public static bool IsNanOrInf(this Rect rect) =>
      double.IsNaN(rect.X) || double.IsNaN(rect.Y) || double.IsNaN(rect.Width) || double.IsNaN(rect.Height) ||
      double.IsInfinity(rect.X) || double.IsInfinity(rect.Y) || double.IsInfinity(rect.Width) || double.IsInfinity(rect.Height);
  }
}
