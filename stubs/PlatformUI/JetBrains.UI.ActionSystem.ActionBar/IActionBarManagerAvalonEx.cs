// Stand-in for the platform's context menu of a WPF element filled with an action group's actions, called on the action
// bar manager's interface: the element's context menu is the group's while the lifetime lasts.
using System.Windows;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.ActionSystem.ActionBar;
using JetBrains.Lifetimes;

namespace JetBrains.UI.ActionSystem.ActionBar
{
  public static class IActionBarManagerAvalonEx
  {
    public static void AttachPopupMenuToAvalonElement(IActionBarManager actionBarManager, Lifetime lifetime, FrameworkElement element,
      string actionGroupId, IShellLocks locks) =>
      actionBarManager.AttachPopupMenuToAvalonElement(lifetime, element, actionGroupId, locks);
  }
}
