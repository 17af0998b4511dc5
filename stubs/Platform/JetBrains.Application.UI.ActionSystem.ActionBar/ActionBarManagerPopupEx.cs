// Stand-in for the platform's context menu of an action group shown over a WPF element at a point (the host shows it):
// no menu is shown here, so it closes at once, ending its lifetime.
using JetBrains.Application.Threading;
using JetBrains.Lifetimes;

namespace JetBrains.Application.UI.ActionSystem.ActionBar
{
  public static class ActionBarManagerPopupEx
  {
    public static void ShowPopupMenuInAvalonElement(this IActionBarManager manager, LifetimeDefinition menuLifetime, IShellLocks locks,
      System.Windows.DependencyObject element, string actionGroupId, System.Windows.Point point) =>
      menuLifetime.Terminate();

    /// <summary>As above, at a point of the screen.</summary>
    public static void ShowPopupMenuInAvalonElementAtAbsolutePosition(this IActionBarManager manager, LifetimeDefinition menuLifetime, IShellLocks locks,
      System.Windows.DependencyObject element, string actionGroupId, System.Drawing.Point screenPoint) =>
      menuLifetime.Terminate();
  }
}
