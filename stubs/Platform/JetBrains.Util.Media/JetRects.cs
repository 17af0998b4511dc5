// Stand-in for the platform's helpers of rectangles: one inflated by a thickness on each side.
namespace JetBrains.Util.Media
{
  public static class JetRects
  {
    public static JetPhysicalRect Inflated(JetPhysicalRect rect, JetPhysicalThickness thickness) =>
      new JetPhysicalRect(rect.X - thickness.Uniform, rect.Y - thickness.Uniform, rect.Width + 2 * thickness.Uniform, rect.Height + 2 * thickness.Uniform);
  }
}
