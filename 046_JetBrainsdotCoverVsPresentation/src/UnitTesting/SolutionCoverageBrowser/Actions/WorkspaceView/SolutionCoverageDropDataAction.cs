/*
 * Defines a menu action that drops collected coverage data, placed last in the workspace view's
 * snapshot management group. Update hides the action unless the data context supplies a snapshot
 * management presenter that is flagged as solution coverage. Execute checks the same condition
 * again and then hands the work to the presenter's DropData, which asks the user to confirm first.
 */
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Actions.WorkspaceView;
using JetBrains.dotCover.Vs.Presentation.Resources;
using JetBrains.dotCover.Vs.Presentation.UnitTesting.SolutionCoverageBrowser.Presenters.Interface;

namespace JetBrains.dotCover.Vs.Presentation.UnitTesting.SolutionCoverageBrowser.Actions.WorkspaceView
{
  [Action("Drop coverage data", Icon = typeof(SnapshotManagementPrivateThemedIcons.Trash))]
  public class SolutionCoverageDropDataAction : IExecutableAction, IInsertLast<WorkspaceViewSnapshotManagementActionGroup>
  {
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      var snapshotManagementFeaturePresenter = context.GetData(SolutionCoverageWorkspaceDataConstants.SnapshotManagementFeaturePresenter);
      if (snapshotManagementFeaturePresenter != null && snapshotManagementFeaturePresenter.IsSolutionCoverage)
      {
        return true;
      }

      // The action is hidden, not just disabled, whenever no solution coverage presenter is
      // available.
      presentation.Visible = false;
      return false;
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      var snapshotManagementFeaturePresenter = context.GetData(SolutionCoverageWorkspaceDataConstants.SnapshotManagementFeaturePresenter);
      // Repeats the Update check, so the action does nothing if the presenter is missing or not
      // for solution coverage when it runs.
      if (snapshotManagementFeaturePresenter == null || !snapshotManagementFeaturePresenter.IsSolutionCoverage)
      {
        return;
      }

      snapshotManagementFeaturePresenter.DropData();
    }
  }
}
