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
  }
}
