// Stand-in for the platform's anchor of a popup at a WPF element: the element's bounds on the screen, taken again each
// time its layout is updated while the lifetime lasts; empty while the element is not shown.
using System.Windows;
using JetBrains.Application.Interop.NativeHook;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.Util.Media;

namespace JetBrains.UI.PopupLayout
{
  public class AvalonAnchoringRect : IPopupAnchor
  {
    public AvalonAnchoringRect(Lifetime lifetime, UIElement element, IWindowsHookManager hookManager)
    {
      Rectangle = new Property<JetPhysicalRect>(lifetime, "AvalonAnchoringRect.Rectangle");
      void Follow(object sender, System.EventArgs args)
      {
        if (PresentationSource.FromVisual(element) == null)
          return;
        var topLeft = element.PointToScreen(new Point(0, 0));
        var bottomRight = element.PointToScreen(new Point(element.RenderSize.Width, element.RenderSize.Height));
        Rectangle.Value = new JetPhysicalRect((int) topLeft.X, (int) topLeft.Y, (int) (bottomRight.X - topLeft.X), (int) (bottomRight.Y - topLeft.Y));
      }
      lifetime.Bracket(() => element.LayoutUpdated += Follow, () => element.LayoutUpdated -= Follow);
    }

    public IProperty<JetPhysicalRect> Rectangle { get; }
  }
}
