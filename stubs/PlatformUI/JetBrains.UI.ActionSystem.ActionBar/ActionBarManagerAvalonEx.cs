// Stand-in for the platform's context menu of a WPF element, filled with an action group's actions (the host shows it):
// the element's context menu is the group's while the lifetime lasts.
using System.Windows;
using System.Windows.Controls;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.ActionSystem.ActionBar;
using JetBrains.Lifetimes;

namespace JetBrains.UI.ActionSystem.ActionBar
{
  public static class ActionBarManagerAvalonEx
  {
    public static void AttachPopupMenuToAvalonElement(this IActionBarManager actionBarManager, Lifetime lifetime, FrameworkElement element,
      string actionGroupId, IThreading threading)
    {
      var menu = new ContextMenu {Tag = actionGroupId};
      element.ContextMenu = menu;
      lifetime.OnTermination(() =>
      {
        if (element.ContextMenu == menu)
          element.ContextMenu = null;
      });
    }
  }
}
