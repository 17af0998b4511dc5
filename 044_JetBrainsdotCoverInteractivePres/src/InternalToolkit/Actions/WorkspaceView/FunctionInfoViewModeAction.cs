/*
 * Adds a menu action that selects the FunctionInfo view mode, placed directly after the
 * EnvironmentSection action in WorkspaceViewModeActionGroup. Visibility and execution are gated by
 * the internal toolkit availability check in InternalToolkitViewModeActionBase.
 */
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.dotCover.Interactive.Presentation.InternalToolkit.Presenters.Interface;
using JetBrains.dotCover.Interactive.Presentation.Resources;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Actions.WorkspaceView;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Presenters.Interface;

// MelbeTra disable once CheckNamespace
namespace JetBrains.dotCover.Interactive.Presentation.InternalToolkit.Actions.WorkspaceView
{
  [Action("Function Info",
    Icon = typeof(InternalToolkitPrivateThemedIcons.Tool))]
  internal class FunctionInfoViewModeAction : InternalToolkitViewModeActionBase, IInsertAfter<WorkspaceViewModeActionGroup, EnvironmentSectionViewModeAction>
  {
    protected override SnapshotViewMode ViewMode => InternalToolkitViewModes.FunctionInfo;
  }
}
