// Stand-in for the platform's helpers of WPF sizes: a size scaled by a factor.
using System.Windows;

namespace JetBrains.UI.Extensions
{
  public static class SizeEx
  {
    public static Size Mul(this Size size, double factor) => new Size(size.Width * factor, size.Height * factor);
  }
}
