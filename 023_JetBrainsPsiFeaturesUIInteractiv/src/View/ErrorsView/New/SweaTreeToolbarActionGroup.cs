/*
 * Toolbar action group whose constructor takes the Swea action group, a separator and the standard
 * tree-browser group, in that order. The constructor body is empty.
 */
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Application.UI.Actions.MenuGroups;
using JetBrains.Application.UI.TreeBrowser;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.View.ErrorsView.New
{
  public class SweaTreeToolbarActionGroup : IAction
  {
    public SweaTreeToolbarActionGroup(
      SweaActionGroup sweaActionGroup,
      Separator separator,
      TreeModelBrowserStandardActionGroup treeModelBrowserStandardActionGroup
    )
    {
    }
  }
}
