/*
 * Action group for the tracker's tree browser: the standard tree browser actions, followed by the
 * recalculate action.
 */
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Application.UI.Actions.ActionManager;
using JetBrains.Application.UI.TreeBrowser;
using JetBrains.Util;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Internal.ProjectTracking.ViewModel
{
  public class ProjectsChangingTrackerTreeDescriptorActionGroup : IAction
  {
    public ProjectsChangingTrackerTreeDescriptorActionGroup(TreeModelBrowserStandardActionGroup treeModelBrowserStandardActionGroup, RecalculateChangedProjectsAction recalculateChangedecalculateChangedProjectsAction)
    {
    }
  }
}
