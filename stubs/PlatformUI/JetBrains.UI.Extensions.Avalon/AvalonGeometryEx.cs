// Stand-in for the platform's geometry of WPF elements: a logical rectangle as WPF's, a rectangle of the screen in an
// element's coordinates.
using System.Windows;
using System.Windows.Media;
using JetBrains.Util.Media;

namespace JetBrains.UI.Extensions.Avalon
{
  public static class AvalonGeometryEx
  {
    public static Rect ToAvalonRect(this JetLogicalRect rect) => new Rect(rect.X, rect.Y, rect.Width, rect.Height);

    public static Rect RectFromScreen(this Visual visual, Rect rect) =>
      new Rect(visual.PointFromScreen(rect.TopLeft), visual.PointFromScreen(rect.BottomRight));
  }
}
