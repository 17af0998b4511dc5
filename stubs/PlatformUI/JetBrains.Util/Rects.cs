// Stand-in for the platform's helpers of sizes and rectangles.
using System;
using System.Windows;

namespace JetBrains.Util
{
  public static class Rects
  {
    /// <summary>The larger width and the larger height of the two.</summary>
    public static Size Max(Size a, Size b) => new Size(Math.Max(a.Width, b.Width), Math.Max(a.Height, b.Height));

    /// <summary>The rectangle with its corners swapped as needed, so its width and height are not negative.</summary>
    public static System.Drawing.Rectangle Normalize(System.Drawing.Rectangle rectangle) =>
      System.Drawing.Rectangle.FromLTRB(Math.Min(rectangle.Left, rectangle.Right), Math.Min(rectangle.Top, rectangle.Bottom),
        Math.Max(rectangle.Left, rectangle.Right), Math.Max(rectangle.Top, rectangle.Bottom));
  }
}
