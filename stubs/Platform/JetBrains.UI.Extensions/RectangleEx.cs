// Stand-in for the platform's helpers of GDI+ rectangles: a rectangle shrunk on each side.
using System.Drawing;

namespace JetBrains.UI.Extensions
{
  public static class RectangleEx
  {
    /// <summary>The rectangle less the size's width on the left and on the right, and its height on the top and on the
    /// bottom.</summary>
    public static Rectangle Deflated(this Rectangle rectangle, Size size)
    {
      rectangle.Inflate(-size.Width, -size.Height);
      return rectangle;
    }
  }
}
