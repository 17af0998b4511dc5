/*
 * Checkable action, inserted first in the workspace view features group, that toggles matching
 * coverage results with the solution structure. Update and Execute each fetch the coverage tree
 * feature presenter from the data context. Update mirrors the presenter's flag as the checked
 * state, and Execute inverts that flag.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.Actions;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Actions.WorkspaceView;
using JetBrains.dotCover.Vs.Presentation.Resources;
using JetBrains.dotCover.Vs.Presentation.SolutionBasedCoverageTree.Presenters.Interface;

namespace JetBrains.dotCover.Vs.Presentation.SolutionBasedCoverageTree.Actions;

[Action("Match coverage results with current project structure", Icon = typeof(SolutionBasedCoverageTreePrivateThemedIcons.Match))]
public class MatchWithSolutionStructureAction : ICheckableAction,
  IInsertFirst<WorkspaceViewFeaturesActionGroup>
{
  public bool Update(IDataContext context, CheckedActionPresentation presentation)
  {
    var feature = context.GetData(SolutionBasedCoverageTreeWorkspaceDataConstants.FeaturePresenter);

    // Without a presenter in the context, the action is hidden and reported as unavailable.
    if (feature == null)
    {
      presentation.Visible = false;
      return false;
    }

    presentation.Checked = feature.SolutionStructureMatchingEnabled;
    return true;
  }

  public void Execute(IDataContext context)
  {
    var feature = context.GetData(SolutionBasedCoverageTreeWorkspaceDataConstants.FeaturePresenter);

    // Skips silently when no presenter is present, matching the hidden state from Update.
    if (feature == null) return;

    feature.SolutionStructureMatchingEnabled = !feature.SolutionStructureMatchingEnabled;
  }
}
