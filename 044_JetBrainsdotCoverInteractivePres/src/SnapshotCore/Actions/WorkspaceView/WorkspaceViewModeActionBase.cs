/*
 * Base for the checkable buttons that switch the workspace view mode. Each subclass names one
 * SnapshotViewMode; Update checks the button whose mode equals the presenter's current mode, and
 * Execute writes that mode into the presenter. Without a workspace presenter in the context, the
 * button is hidden and clicking it does nothing.
 */
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Presenters.Interface;

namespace JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Actions.WorkspaceView
{
  public abstract class WorkspaceViewModeActionBase : ICheckableAction
  {
    protected abstract SnapshotViewMode ViewMode { get; }

    public virtual bool Update(IDataContext context, CheckedActionPresentation presentation)
    {
      IWorkspacePresenter workspacePresenter = context.GetData(WorkspaceDataConstants.WorkspacePresenter);

      if (workspacePresenter == null)
      {
        presentation.Visible = false;
        return false;
      }

      // The button is shown as an icon only, without text.
      presentation.DisplayStyle = ActionPresentation.DisplayStyles.Icon;
      presentation.Checked = workspacePresenter.ViewMode.Value == ViewMode;

      return true;
    }

    public virtual void Execute(IDataContext context)
    {
      IWorkspacePresenter workspacePresenter = context.GetData(WorkspaceDataConstants.WorkspacePresenter);
      if (workspacePresenter == null)
      {
        return;
      }

      workspacePresenter.ViewMode.Value = ViewMode;
    }
  }
}
