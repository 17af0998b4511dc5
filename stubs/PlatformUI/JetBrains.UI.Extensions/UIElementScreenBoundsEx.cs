// Stand-in for the platform's bounds of a WPF element on the screen in physical pixels, and whether such bounds hold a
// point.
using System.Windows;
using JetBrains.Util.Media;

namespace JetBrains.UI.Extensions
{
  public static class UIElementScreenBoundsEx
  {
    public static JetPhysicalRect GetElementBoundsInScreenPixels(this UIElement element)
    {
      var topLeft = element.PointToScreen(new Point(0, 0));
      var bottomRight = element.PointToScreen(new Point(element.RenderSize.Width, element.RenderSize.Height));
      return new JetPhysicalRect((int) topLeft.X, (int) topLeft.Y, (int) (bottomRight.X - topLeft.X), (int) (bottomRight.Y - topLeft.Y));
    }

    public static bool Contains(this JetPhysicalRect rect, Point point) =>
      point.X >= rect.X && point.Y >= rect.Y && point.X < rect.X + rect.Width && point.Y < rect.Y + rect.Height;
  }
}
