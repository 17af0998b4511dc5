/*
 * Defines a menu action that opens the coverage filter editor from the workspace view, inserted
 * before the match-with-solution-structure action. Update hides the action unless the data context
 * provides a filtering presenter flagged as solution coverage. Execute repeats that check and then
 * calls the EditFiltersRoutine component; the presenter only gates access and does not take part
 * in editing the filters.
 */
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.Icons.CommonThemedIcons;
using JetBrains.dotCover.Interactive.Presentation.FilterManagement.Actions;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Actions.WorkspaceView;
using JetBrains.dotCover.Vs.Presentation.SolutionBasedCoverageTree.Actions;
using JetBrains.dotCover.Vs.Presentation.UnitTesting.SolutionCoverageBrowser.Presenters.Interface;

namespace JetBrains.dotCover.Vs.Presentation.UnitTesting.SolutionCoverageBrowser.Actions.WorkspaceView
{
  [Action("Edit coverage filters...", Icon = typeof(CommonThemedIcons.Filter))]
  public class SolutionCoverageEditFiltersAction : IExecutableAction, IInsertBefore <WorkspaceViewFeaturesActionGroup, MatchWithSolutionStructureAction>
  {
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      var filteringFeaturePresenter = context.GetData(SolutionCoverageWorkspaceDataConstants.FilteringFeaturePresenter);
      if (filteringFeaturePresenter != null && filteringFeaturePresenter.IsSolutionCoverage)
      {
        return true;
      }

      // Hiding the action keeps it out of workspaces that are not solution coverage.
      presentation.Visible = false;
      return false;
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      var filteringFeaturePresenter = context.GetData(SolutionCoverageWorkspaceDataConstants.FilteringFeaturePresenter);
      // Guards against running without a solution coverage filtering presenter, even if Update was
      // skipped.
      if (filteringFeaturePresenter == null || !filteringFeaturePresenter.IsSolutionCoverage)
      {
        return;
      }

      // The routine is taken from the data context's component container, not from the presenter.
      context.GetComponent<EditFiltersRoutine>().EditFilters();
    }
  }
}
