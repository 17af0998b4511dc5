// Stand-in for the platform's making of an action bar of an action group, whose actions run in a data context of the
// rules given (the host draws the bar).
using System;
using System.Collections.Generic;
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.ActionsRevised.Loader;
using JetBrains.Lifetimes;

namespace JetBrains.Application.UI.ActionSystem.ActionBar
{
  public static class ActionBarManagerCreateEx
  {
    public static IActionBar CreateActionBar(this IActionBarManager manager, Lifetime lifetime, IActionGroupDef actionGroup, bool horizontal,
      Func<IEnumerable<IDataRule>> getDataRules) => new ActionBar(actionGroup);

    /// <summary>The control of the bar of the group's actions, whose data context is that of the WPF control (the host
    /// draws the actions).</summary>
    public static System.Windows.UIElement CreateActionBarForAvalonControl(this IActionBarManager manager, Lifetime lifetime,
      string actionGroupId, System.Windows.UIElement control) => new System.Windows.Controls.ToolBar();
  }
}
