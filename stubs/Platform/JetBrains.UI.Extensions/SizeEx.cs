// Stand-in for the platform's helpers of WPF sizes: a size scaled by a factor, whether it fits in bounds, and where it
// stands in the middle of them.
using System.Windows;

namespace JetBrains.UI.Extensions
{
  public static class SizeEx
  {
    public static Size Mul(this Size size, double factor) => new Size(size.Width * factor, size.Height * factor);

    /// <summary>The size scaled by the factor's X across and its Y down.</summary>
    public static Size Mul(this Size size, Vector factor) => new Size(size.Width * factor.X, size.Height * factor.Y);

    /// <summary>Whether the size fits in the bounds.</summary>
    public static bool IsConstrained(this Size size, Size bounds) => size.Width <= bounds.Width && size.Height <= bounds.Height;

    /// <summary>The rectangle of the size in the middle of the bounds.</summary>
    public static Rect AlignedCenter(this Size size, Rect bounds) =>
      new Rect(bounds.X + (bounds.Width - size.Width) / 2, bounds.Y + (bounds.Height - size.Height) / 2, size.Width, size.Height);
  }
}
