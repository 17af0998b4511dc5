/*
 * Declares an action group identified by the "Breakpoints.ActionBar" id. Its constructor takes the
 * standard tree-browser action group and keeps nothing from it.
 */
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Application.UI.TreeBrowser;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger.Navigation
{
  public class BreakpointsActionBarActionGroup : IAction
  {
    public const string BreakpointsActionbar = "Breakpoints.ActionBar";

    public BreakpointsActionBarActionGroup(TreeModelBrowserStandardActionGroup standardActionGroup)
    {
    }
  }
}
