/*
 * Toolbar action that opens the coverage filtering options page. When filters currently hide
 * nodes, it switches to a highlighted icon and explanatory text. Update always keeps the action
 * available and only changes its appearance when the workspace has no communication issues and
 * both filter configurators are in the data context.
 */
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Application.UI.Automation;
using JetBrains.Application.UI.Options.OptionsDialog;
using JetBrains.dotCover.ClientCore.Workspaces.Model.Interface;
using JetBrains.dotCover.Interactive.Presentation.FilterableCoverageTree.Presenters.Interface;
using JetBrains.dotCover.Interactive.Presentation.Resources;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Presenters.Interface;
using JetBrains.dotCover.Workspace.Contract.Filtering;

namespace JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Actions.WorkspaceView
{
  [Action(
    "Coverage filter settings",
    Icon = typeof(WorkspaceViewThemedIcons.FilterSettings))]
  public class WorkspaceViewFilteringSettingsAction : IExecutableAction, IInsertAfter<WorkspaceViewActionGroup, WorkspaceViewModeActionGroup>
  {
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      IWorkspaceHealthTracker workspaceHealthTracker = context.GetData(WorkspaceDataConstants.WorkspaceHealthTracker);
      // With communication issues, the filter state is not queried, so the plain icon and text
      // stay.
      if (workspaceHealthTracker != null && workspaceHealthTracker.HasCommunicationIssues)
      {
        return true;
      }

      IAutoPropertiesFilterConfigurator autoPropertiesFilterConfigurator = context.GetData(FilterableCoverageTreeDataConstants.AutoPropertiesFilterConfigurator);
      IDocumentsFilterConfigurator documentsFilterConfigurator = context.GetData(FilterableCoverageTreeDataConstants.DocumentsFilterConfigurator);

      // Both configurators are needed to decide; if either is missing, the action keeps its
      // default look.
      if (autoPropertiesFilterConfigurator == null || documentsFilterConfigurator == null)
      {
        return true;
      }

      // One configurator with excluded nodes is enough: for example, auto-properties excluded
      // while no documents are still highlights the action.
      bool filtersAreSet = autoPropertiesFilterConfigurator.HasCurrentlyExcludedNodes() ||
                           documentsFilterConfigurator.HasCurrentlyExcludedNodes();

      if (filtersAreSet)
      {
        presentation.Image = WorkspaceViewThemedIcons.HighlightedFilterSettings.Id;
        presentation.Text = "The coverage tree is adjusted by filters. Click to see filter settings";
      }

      return true;
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      IOptionsDialogViewOwner optionsDialogOwner = context.TryGetComponent<IOptionsDialogViewOwner>();

      // Opens the options dialog non-modally on the "dotCoverFiltering" page; without an owner
      // component, nothing happens.
      optionsDialogOwner?.Show(WindowModality.None, "dotCoverFiltering");
    }
  }
}
