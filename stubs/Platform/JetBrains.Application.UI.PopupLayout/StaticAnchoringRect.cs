// Stand-in for the platform's anchor of a popup at a fixed point of the screen.
using System.Windows;

namespace JetBrains.Application.UI.PopupLayout
{
  public class StaticAnchoringRect
  {
    public StaticAnchoringRect(Point point)
    {
      Rect = new Rect(point, new Size(0, 0));
    }

    public Rect Rect { get; }
  }
}
