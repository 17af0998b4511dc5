/*
 * Declares two submenu action groups for the workspace view. The snapshot-management group goes
 * last in the features group, and the reporting export group follows it.
 */
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;

namespace JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Actions.WorkspaceView
{
  [ActionGroup(Id, ActionGroupInsertStyles.Submenu)]
  public class WorkspaceViewModeActionGroup : IAction
  {
    public const string Id = "WorkspaceView.ModeActionGroup";
  }

  [ActionGroup(Id, ActionGroupInsertStyles.Submenu)]
  public class WorkspaceViewSnapshotManagementActionGroup :
    IAction,
    IInsertLast<WorkspaceViewFeaturesActionGroup>
  {
    public const string Id = "WorkspaceView.SnapshotManagementActionGroup";
  }
}
