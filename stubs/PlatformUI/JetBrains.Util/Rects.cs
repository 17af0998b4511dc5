// Stand-in for the platform's helpers of sizes and rectangles.
using System;
using System.Windows;

namespace JetBrains.Util
{
  public static class Rects
  {
    /// <summary>The larger width and the larger height of the two.</summary>
    public static Size Max(Size a, Size b) => new Size(Math.Max(a.Width, b.Width), Math.Max(a.Height, b.Height));
  }
}
