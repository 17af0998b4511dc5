// Stand-in for the platform's helpers of WPF rectangles.
using System;
using System.Windows;

namespace JetBrains.UI.Extensions
{
  public static class RectEx
  {
    /// <summary>The rectangle grown by each side's amount (shrunk where negative; no less than empty).</summary>
    public static Rect Inflate(this Rect rect, double left, double top, double right, double bottom) =>
      new Rect(rect.X - left, rect.Y - top, Math.Max(0, rect.Width + left + right), Math.Max(0, rect.Height + top + bottom));
  }
}
