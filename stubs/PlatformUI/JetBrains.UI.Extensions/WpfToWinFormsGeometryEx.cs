// Stand-in for the platform's conversions of WPF's device-independent geometry to WinForms' pixels at a resolution, and
// a WinForms rectangle grown by a padding.
using System;
using System.Windows;
using JetBrains.Util.Interop;

namespace JetBrains.UI.Extensions
{
  public static class WpfToWinFormsGeometryEx
  {
    private static int Pixels(double units, double dpi) => (int) Math.Round(units * dpi / 96.0);

    public static System.Windows.Forms.Padding ToWinFormsPadding(this Thickness thickness, DpiResolution dpi) =>
      new System.Windows.Forms.Padding(Pixels(thickness.Left, dpi.DpiX), Pixels(thickness.Top, dpi.DpiY), Pixels(thickness.Right, dpi.DpiX),
        Pixels(thickness.Bottom, dpi.DpiY));

    public static System.Drawing.Point ToWinFormsPointRounded(this Point point, DpiResolution dpi) =>
      new System.Drawing.Point(Pixels(point.X, dpi.DpiX), Pixels(point.Y, dpi.DpiY));

    public static System.Drawing.Size ToWinFormsSize(this Size size, DpiResolution dpi) =>
      new System.Drawing.Size(Pixels(size.Width, dpi.DpiX), Pixels(size.Height, dpi.DpiY));

    public static System.Drawing.Rectangle Inflated(this System.Drawing.Rectangle rectangle, System.Windows.Forms.Padding padding) =>
      System.Drawing.Rectangle.FromLTRB(rectangle.Left - padding.Left, rectangle.Top - padding.Top, rectangle.Right + padding.Right,
        rectangle.Bottom + padding.Bottom);
  }
}
