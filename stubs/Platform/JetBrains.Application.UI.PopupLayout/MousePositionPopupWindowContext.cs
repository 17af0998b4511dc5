// Stand-in for the platform's context of a popup shown at the mouse pointer: its layouter lays it out there.
using System.Drawing;
using JetBrains.Lifetimes;

namespace JetBrains.Application.UI.PopupLayout
{
  public class MousePositionPopupWindowContext : PopupWindowContext
  {
    public MousePositionPopupWindowContext(Lifetime lifetime) : base(lifetime)
    {
    }

    public override IPopupLayouter CreateLayouter(Lifetime lifetime) => new MousePositionLayouter();

    /// <summary>Lays a popup out at the pointer's position when it was made.</summary>
    private sealed class MousePositionLayouter : IPopupLayouter
    {
      public MousePositionLayouter() =>
        ((IPopupLayouter) this).Layout.Value = new LayoutResult(new Rectangle(System.Windows.Forms.Control.MousePosition, Size.Empty));
    }
  }
}
