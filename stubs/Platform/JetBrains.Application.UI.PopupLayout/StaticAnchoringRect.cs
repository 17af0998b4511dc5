// Stand-in for the platform's anchor of a popup at a fixed point of the screen.
using System.Windows;

namespace JetBrains.Application.UI.PopupLayout
{
  public class StaticAnchoringRect : IAnchoringRect
  {
    public StaticAnchoringRect(Point point)
    {
      Rect = new Rect(point, new Size(0, 0));
    }

    /// <summary>An anchor at a fixed rectangle of the screen, for as long as the lifetime lasts.</summary>
    public StaticAnchoringRect(JetBrains.Lifetimes.Lifetime lifetime, Rect rect)
    {
      Rect = rect;
    }

    /// <summary>An anchor at a fixed point of the screen, for as long as the lifetime lasts.</summary>
    public StaticAnchoringRect(JetBrains.Lifetimes.Lifetime lifetime, Point point) : this(point)
    {
    }

    public Rect Rect { get; }

    /// <summary>An anchor where the mouse pointer is now, on the screen.</summary>
    public static StaticAnchoringRect FromCurrentMousePosition(JetBrains.Lifetimes.Lifetime lifetime)
    {
      var position = System.Windows.Forms.Control.MousePosition;
      return new StaticAnchoringRect(new Point(position.X, position.Y));
    }
  }
}
