// Stand-in for WPF's dock panel (Mono has no WPF), for the tests' output only: a panel that keeps its children, each with
// the side it is docked to, and draws nothing.
using System.Runtime.CompilerServices;

namespace System.Windows.Controls
{
  public class DockPanel : Panel
  {
    private static readonly ConditionalWeakTable<UIElement, object> ourDocks = new ConditionalWeakTable<UIElement, object>();

    public static void SetDock(UIElement element, Dock dock)
    {
      ourDocks.Remove(element);
      ourDocks.Add(element, dock);
    }

    public static Dock GetDock(UIElement element) => ourDocks.TryGetValue(element, out var dock) ? (Dock) dock : Dock.Left;
  }
}
