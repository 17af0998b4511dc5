/*
 * Declares the errors tree toolbar group, whose contents are only its constructor parameters: the
 * solution-wide analysis group, then tree export.
 */
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Application.UI.TreeBrowser;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.View
{
  public class ErrorsTreeViewToolbarActionGroup : IAction
  {
    public ErrorsTreeViewToolbarActionGroup(SweaActionGroup sweaActionGroup, TreeModelBrowserExportGroup exportTreeViewAction)
    {
    }
  }
}
