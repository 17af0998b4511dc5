// Stand-in for the platform's WPF element of an action bar, which a view puts where the bar shows (the host draws the
// bar's actions into it).
using System.Runtime.CompilerServices;
using System.Windows.Controls;

namespace JetBrains.Application.UI.ActionSystem.ActionBar
{
  public static class ActionBarControlEx
  {
    private static readonly ConditionalWeakTable<IActionBar, ToolBar> ourControls = new ConditionalWeakTable<IActionBar, ToolBar>();

    extension(IActionBar actionBar)
    {
      public ToolBar Control => ourControls.GetValue(actionBar, _ => new ToolBar());
    }
  }
}
