/*
 * Adds a menu action that selects the ModuleStatSection view mode, placed after the FunctionInfo
 * action and so last of the three toolkit entries in WorkspaceViewModeActionGroup. It is hidden
 * and inert unless the internal toolkit availability check passes.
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
  [Action("ModuleStat Section",
    Icon = typeof(InternalToolkitPrivateThemedIcons.Tool))]
  internal class ModuleStatSectionViewModeAction : InternalToolkitViewModeActionBase, IInsertAfter<WorkspaceViewModeActionGroup, FunctionInfoViewModeAction>
  {
    protected override SnapshotViewMode ViewMode => InternalToolkitViewModes.ModuleStatSection;
  }
}
