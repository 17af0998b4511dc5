/*
 * Adds an "Export coverage report..." menu group to the workspace view and a base class for the
 * format-specific export commands. Each command looks up a report presenter in the data context,
 * hides itself when there is none, and hands the export to that presenter.
 */
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionSystem.ActionsRevised;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.dotCover.Interactive.Presentation.Reporting.Presenters.Interface;
using JetBrains.dotCover.Interactive.Presentation.Resources;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Actions.WorkspaceView;

namespace JetBrains.dotCover.Interactive.Presentation.Reporting.Actions
{
  /// <summary>
  /// Placed as a separated group directly after the snapshot-management group inside the features
  /// group; the class has no members of its own.
  /// </summary>
  [ActionGroup(
    "ExportCoverageReportActionGroup",
    ActionGroupInsertStyles.Separated,
    Text = "Export coverage report...",
    Icon = typeof(ReportingPrivateThemedIcons.Export))]
  internal class ExportCoverageReportActionGroup :
    IAction,
    IInsertAfter<WorkspaceViewFeaturesActionGroup, WorkspaceViewSnapshotManagementActionGroup>
  {
  }

  public abstract class ExportCoverageReportActionBase : IExecutableAction
  {
    protected abstract IReportBuilderPresenter TryGetReportBuilderPresenter(IDataContext context);

    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      IReportBuilderPresenter presenter = TryGetReportBuilderPresenter(context);
      
      if(presenter != null) return true;
      
      // With no presenter in the context, the command is hidden and reported as unavailable.
      presentation.Visible = false;
      return false;
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      IReportBuilderPresenter presenter = TryGetReportBuilderPresenter(context);

      // The presenter is fetched again rather than cached from Update; a null presenter makes this
      // call do nothing.
      presenter?.Build();
    }
  }
}
