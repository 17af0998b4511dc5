/*
 * Adds the coverage tree to the workspace view's mode actions: the base class does the switching,
 * and this type names the mode it switches to and, through IInsertFirst, puts itself first in the
 * mode group.
 */
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.dotCover.Interactive.Presentation.CoverageTree.Presenters.Interface;
using JetBrains.dotCover.Interactive.Presentation.Resources;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Actions.WorkspaceView;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Presenters.Interface;

namespace JetBrains.dotCover.Interactive.Presentation.CoverageTree.Actions.WorkspaceView
{
  /// <summary>
  /// The first entry of the workspace view's modes: it switches to the coverage tree.
  /// </summary>
  [Action("Coverage Tree", Icon = typeof(CoverageTreeToolBarPrivateThemedIcons.CoverageTree))]
  public class CoverageTreeViewModeAction : WorkspaceViewModeActionBase, IInsertFirst<WorkspaceViewModeActionGroup>
  {
    /// <summary>
    /// Returns the one static instance, so every use of this action refers to the same mode object.
    /// </summary>
    protected override SnapshotViewMode ViewMode => CoverageTreeViewMode.Value;
  }
}
