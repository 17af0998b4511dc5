// Stand-in for the platform's result of laying out a control: the bounds it was given.
using System.Drawing;

namespace JetBrains.Application.UI.PopupLayout
{
  public class LayoutResult
  {
    public LayoutResult(Rectangle bounds)
    {
      Bounds = bounds;
    }

    public Rectangle Bounds { get; }

    public Point Location => Bounds.Location;
  }
}
