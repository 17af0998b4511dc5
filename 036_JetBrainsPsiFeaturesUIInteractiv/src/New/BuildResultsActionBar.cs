/*
 * An action whose constructor receives, in sequence, the dashboard actions, a separator, the
 * standard tree browser action group, a second separator and the build results filter actions. The
 * constructor body itself is empty.
 */
using JetBrains.ProjectModel.Features.SolutionBuilders.Prototype.Actions;
using JetBrains.Application.UI.Actions.MenuGroups;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Application.UI.TreeBrowser;
using JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.New.Actions;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.New
{
  public class BuildResultsActionBar : IAction
  {
    public BuildResultsActionBar(SolutionBuilderDashboardActions solutionBuilderDashboardActions, Separator sep1, TreeModelBrowserStandardActionGroup treeModelBrowserStandardActionGroup, Separator sep2, BuildResultsFilterActions buildResultsFilterActions)
    {
    }
  }
}
