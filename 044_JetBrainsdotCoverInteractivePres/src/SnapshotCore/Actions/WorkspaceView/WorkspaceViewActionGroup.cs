/*
 * Declares two action groups for the workspace view, identified by their string ids. The main
 * group takes the view-mode and features groups as constructor parameters and keeps no state of
 * its own.
 */
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.dotCover.Interactive.Presentation.Resources;

namespace JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Actions.WorkspaceView
{
  [ActionGroup(Id, default(ActionGroupInsertStyles))]
  public class WorkspaceViewActionGroup : IAction
  {
    public const string Id = "WorkspaceView.ActionGroup";

    public WorkspaceViewActionGroup(WorkspaceViewModeActionGroup viewModeGroup,
      WorkspaceViewFeaturesActionGroup featuresGroup)
    {

    }
  }
  
  [ActionGroup(Id, default(ActionGroupInsertStyles))]
  public class WorkspaceViewFeaturesActionGroup : IAction
  {
    public const string Id = "WorkspaceView.FeaturesActionGroup";
  }
}
