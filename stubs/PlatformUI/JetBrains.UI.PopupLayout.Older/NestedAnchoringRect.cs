// Stand-in for the platform's older anchor of a popup nested in another: the inner rectangle, given relative to the
// outer one, moved to where the outer one stands; empty while either is.
using System.Windows;
using JetBrains.Lifetimes;

namespace JetBrains.UI.PopupLayout.Older
{
  public class NestedAnchoringRect : AnchoringRect
  {
    public NestedAnchoringRect(Lifetime lifetime, AnchoringRect inner, AnchoringRect outer) : base(lifetime)
    {
      void Update(Rect _)
      {
        Rect innerRect = inner.Rectangle.Value, outerRect = outer.Rectangle.Value;
        Rectangle.Value = IsNone(innerRect) || IsNone(outerRect)
          ? new Rect()
          : new Rect(outerRect.X + innerRect.X, outerRect.Y + innerRect.Y, innerRect.Width, innerRect.Height);
      }
      inner.Rectangle.Change.Advise(lifetime, Update);
      outer.Rectangle.Change.Advise(lifetime, Update);
      Update(Rect.Empty);
    }

    private static bool IsNone(Rect rect) => rect.IsEmpty || rect.Width == 0 && rect.Height == 0;
  }
}
