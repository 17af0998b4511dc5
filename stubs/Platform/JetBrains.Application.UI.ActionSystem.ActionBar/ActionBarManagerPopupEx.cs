// Stand-in for the platform's context menu of an action group shown over a WPF element at a point (the host shows it):
// no menu is shown here, so it closes at once, ending its lifetime. Over a WinForms control, or a WPF element, for as long
// as a lifetime lasts: none is shown.
using JetBrains.Application.Threading;
using JetBrains.Lifetimes;

namespace JetBrains.Application.UI.ActionSystem.ActionBar
{
  public static class ActionBarManagerPopupEx
  {
    public static void ShowPopupMenuInAvalonElement(this IActionBarManager manager, LifetimeDefinition menuLifetime, IShellLocks locks,
      System.Windows.DependencyObject element, string actionGroupId, System.Windows.Point point) =>
      menuLifetime.Terminate();

    /// <summary>As above, for as long as the lifetime lasts, with the data rules of the menu's actions.</summary>
    public static void ShowPopupMenuInAvalonElement(this IActionBarManager manager, Lifetime lifetime, IShellLocks locks,
      System.Windows.DependencyObject element, string actionGroupId, System.Windows.Point point,
      System.Collections.Generic.IEnumerable<JetBrains.Application.DataContext.IDataRule> dataRules)
    {
    }

    /// <summary>As above, at a point of the screen.</summary>
    public static void ShowPopupMenuInAvalonElementAtAbsolutePosition(this IActionBarManager manager, LifetimeDefinition menuLifetime, IShellLocks locks,
      System.Windows.DependencyObject element, string actionGroupId, System.Drawing.Point screenPoint) =>
      menuLifetime.Terminate();

    public static void ShowPopupMenuInWinFormsControl(this IActionBarManager manager, Lifetime lifetime, IThreading threading,
      System.Windows.Forms.Control control, System.Windows.Forms.IWin32Window owner, string actionGroupId, System.Drawing.Point point)
    {
    }

    public static void ShowPopupMenuInAvalonElement(this IActionBarManager manager, Lifetime lifetime, IThreading threading,
      System.Windows.DependencyObject element, string actionGroupId, System.Windows.Point point)
    {
    }
  }
}
