/*
 * Checkable button in the workspace view that shows and flips the highlighting state of the
 * snapshot behind that view. It reads the presenter that HighlightingFeaturePresenter publishes
 * under HighlightingWorkspaceDataConstants.FeaturePresenter, so it works only where that data rule
 * is in the context.
 */
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Actions.WorkspaceView;
using JetBrains.dotCover.Vs.Presentation.Highlighting.WorkspaceView;
using JetBrains.dotCover.Vs.Presentation.Highlighting.WorkspaceView.Presenters.Interface;
using JetBrains.dotCover.Vs.Presentation.Resources;
using JetBrains.dotCover.Vs.Presentation.SolutionBasedCoverageTree.Actions;

namespace JetBrains.dotCover.Vs.Presentation.Highlighting.WorkspaceView.Actions
{
  [Action("Highlight code", Icon = typeof (HighlightingPrivateThemedIcons.Highlighting))]
  internal class ToggleWorkspaceHighlightingAction : ICheckableAction, IAction, IInsertAfter <WorkspaceViewFeaturesActionGroup, MatchWithSolutionStructureAction>
  {
    public bool Update(IDataContext context, CheckedActionPresentation presentation)
    {
      var presenter = context.GetData(HighlightingWorkspaceDataConstants.FeaturePresenter);
      if (presenter == null)
      {
        // Without a presenter in the context, the button is hidden, not just disabled.
        presentation.Visible = false;
        return false;
      }
      presentation.Checked = presenter.HighlightingEnabled;
      return true;
    }

    public void Execute(IDataContext context)
    {
      var presenter = context.GetData(HighlightingWorkspaceDataConstants.FeaturePresenter);
      if (presenter == null)
        return;
      // This goes through the presenter's setter, which also saves the value as the global
      // default.
      presenter.HighlightingEnabled = !presenter.HighlightingEnabled;
    }
  }
}
