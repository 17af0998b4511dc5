/*
 * Adds a Hot Spots entry to the workspace view mode group, placed right after the coverage tree
 * mode. The base class performs the switching. This class only supplies the hot spots view mode
 * value.
 */
using JetBrains.dotCover.Interactive.Presentation.CoverageTree.Actions.WorkspaceView;
using JetBrains.dotCover.Interactive.Presentation.HotSpots.Presenters.Interface;
using JetBrains.dotCover.Interactive.Presentation.Resources;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Actions.WorkspaceView;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Presenters.Interface;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionsRevised.Menu;

namespace JetBrains.dotCover.Interactive.Presentation.HotSpots.Actions.WorkspaceView
{
  [Application.UI.ActionsRevised.Menu.Action("Hot Spots", Icon = typeof(HotSpotsPrivateThemedIcons.HotSpots))]
  public class HotSpotsViewModeAction : WorkspaceViewModeActionBase, IInsertAfter<WorkspaceViewModeActionGroup, CoverageTreeViewModeAction>
  {
    #region WorkspaceViewModeActionBase Members

    /// <summary>
    /// Returns the one static instance, so every use refers to the same mode object.
    /// </summary>
    protected override SnapshotViewMode ViewMode => HotSpotsViewMode.Value;

    #endregion
  }
}
