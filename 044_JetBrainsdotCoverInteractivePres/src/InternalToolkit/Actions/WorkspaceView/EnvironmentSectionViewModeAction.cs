/*
 * Adds a menu action that selects the EnvironmentSection view mode and is inserted last in
 * WorkspaceViewModeActionGroup. It inherits the availability gate from
 * InternalToolkitViewModeActionBase, so it stays hidden and inert unless the internal toolkit
 * tracker reports it available.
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
  [Action("Environment Section",
    Icon = typeof(InternalToolkitPrivateThemedIcons.Tool))]
  internal class EnvironmentSectionViewModeAction : InternalToolkitViewModeActionBase, IInsertLast<WorkspaceViewModeActionGroup>
  {
    protected override SnapshotViewMode ViewMode => InternalToolkitViewModes.EnvironmentSection;
  }
}
