/*
 * Saves the snapshot of the current workspace view through the save feature presenter found in the
 * data context.
 */
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Application.UI.Actions;
using JetBrains.dotCover.ClientCore.Workspaces.Model.Interface;
using JetBrains.dotCover.Interactive.Presentation.Resources;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Presenters.Interface;

namespace JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Actions.WorkspaceView
{
  [Action("Save coverage snapshot...", Icon = typeof(SnapshotManagementPrivateThemedIcons.Save))]
  public class SaveSnapshotAction: IExecutableAction, IInsertFirst<WorkspaceViewSnapshotManagementActionGroup>
  {
    /// <summary>
    /// Enabled only when a save presenter is present. Without one, the item stays visible but
    /// disabled if the health tracker reports communication issues, and is hidden otherwise.
    /// </summary>
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      var savableFeaturePresenter = context.GetData(WorkspaceDataConstants.SaveFeaturePresenter);

      if (savableFeaturePresenter != null)
      {
        return true;
      }

      var healthTracker = context.GetData(WorkspaceDataConstants.WorkspaceHealthTracker);
      if (healthTracker != null && healthTracker.HasCommunicationIssues)
      {
        return false;
      }

      presentation.Visible = false;

      return false;
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      var savableFeaturePresenter = context.GetData(WorkspaceDataConstants.SaveFeaturePresenter);
      // The presenter may be absent by the time Execute runs, in which case nothing happens.
      savableFeaturePresenter?.SaveSnapshot();
    }
  }
}
