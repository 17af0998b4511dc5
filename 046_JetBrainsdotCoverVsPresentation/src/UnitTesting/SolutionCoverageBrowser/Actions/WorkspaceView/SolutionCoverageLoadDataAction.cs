/*
 * Defines a menu action that loads coverage data from a snapshot file, placed last in the snapshot
 * management group. Update hides the action unless a snapshot management presenter flagged as
 * solution coverage is in the data context. Execute checks that again and then calls the
 * presenter's LoadData, which asks the user for the file.
 */
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Actions.WorkspaceView;
using JetBrains.dotCover.Vs.Presentation.UnitTesting.SolutionCoverageBrowser.Presenters.Interface;

namespace JetBrains.dotCover.Vs.Presentation.UnitTesting.SolutionCoverageBrowser.Actions.WorkspaceView
{
  public class SolutionCoverageLoadDataAction : IExecutableAction, IInsertLast<WorkspaceViewSnapshotManagementActionGroup>
  {
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      var snapshotManagementFeaturePresenter = context.GetData(SolutionCoverageWorkspaceDataConstants.SnapshotManagementFeaturePresenter);
      if (snapshotManagementFeaturePresenter != null && snapshotManagementFeaturePresenter.IsSolutionCoverage)
      {
        return true;
      }

      // Hidden, not merely disabled, for presenters that are not solution coverage.
      presentation.Visible = false;
      return false;
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      var snapshotManagementFeaturePresenter = context.GetData(SolutionCoverageWorkspaceDataConstants.SnapshotManagementFeaturePresenter);
      // Same gate as Update, so a missing presenter makes Execute a no-op.
      if (snapshotManagementFeaturePresenter == null || !snapshotManagementFeaturePresenter.IsSolutionCoverage)
      {
        return;
      }
      
      snapshotManagementFeaturePresenter.LoadData();
    }
  }
}
