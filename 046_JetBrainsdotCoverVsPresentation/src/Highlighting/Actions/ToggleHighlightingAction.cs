/*
 * Menu action, with a keyboard chord, that flips coverage highlighting for the focused workspace.
 * Update and Execute both require an open solution. They then pass the workspace id from the data
 * context to the shared ToggleHighlightingRoutine component, which resolves the workspace.
 */
using JetBrains.Application;
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.Actions;
using JetBrains.dotCover.Interactive.Presentation.Infrastructure.Actions.Groups;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Presenters.Interface;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.DataContext;

namespace JetBrains.dotCover.Vs.Presentation.Highlighting.Actions
{
  /// <summary>
  /// Each shortcut array lists a plain second keystroke and an all-Control variant, so either chord
  /// fires the action.
  /// </summary>
  [Action("Toggle Code &Highlighting", Id = 5353, VsShortcuts = new[] {"Control+Alt+K H", "Control+Alt+K Control+Alt+H"}, IdeaShortcuts = new[] {"Control+Alt+K H", "Control+Alt+K Control+Alt+H" })]
  internal class ToggleHighlightingAction : IExecutableAction, IAction, INeedMainThreadToUpdateAction, IInsertLast <CoverageExplorerActionGroup>
  {
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      var solution = context.GetData(ProjectModelDataConstants.SOLUTION);
      // The action is enabled only when a workspace can be resolved; a null workspace id falls
      // back to the active workspace inside the routine.
      return solution != null && context.GetComponent<ToggleHighlightingRoutine>().CanToggleHighlighting(context.GetData(WorkspaceDataConstants.ActiveWorkspaceId));
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      var solution = context.GetData(ProjectModelDataConstants.SOLUTION);
      if (solution == null)
        return;
      context.GetComponent<ToggleHighlightingRoutine>().ToggleHighlighting(context.GetData(WorkspaceDataConstants.ActiveWorkspaceId));
    }
  }
}
