/*
 * Adds a "Coverage Results" action that opens the coverage results tool window. All of its
 * behaviour comes from the generic ActivateToolWindowActionHandler base, typed with
 * CoverageResultsBrowserToolWindowDescriptor. IInsertLast places the action at the end of the
 * Windows action group.
 */
#nullable enable
using JetBrains.Application;
using JetBrains.Application.UI.Icons.CommonThemedIcons;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.dotCover.Interactive.Presentation.Infrastructure.Actions.Groups;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Application.UI.Icons;
using JetBrains.Application.UI.ToolWindowManagement;
using JetBrains.DataFlow;
using JetBrains.dotCover.Core.Workspaces.Model.Interface;
using JetBrains.dotCover.Ide.Core.Workspaces.Model.Interface;
using JetBrains.dotCover.Interactive.Presentation.Infrastructure.Actions;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Services.Interface;
using JetBrains.dotCover.Workspace;
using JetBrains.Util;

namespace JetBrains.dotCover.Vs.Presentation.CoverageResultsBrowser.Actions
{
  /// <summary>
  /// The Visual Studio and IDEA schemes bind the same two chord sequences, so the shortcut works
  /// the same in either keymap.
  /// </summary>
  [Action("Coverage Results",
    Id = 2854,
    VsShortcuts = new[] {"Control+Alt+K B", "Control+Alt+K Control+Alt+B"}
    , IdeaShortcuts = new []{"Control+Alt+K B", "Control+Alt+K Control+Alt+B"}
    , Icon = typeof(CommonThemedIcons.DotCoverExecute))]
  class ShowCoverageResultsBrowserAction : ActivateToolWindowActionHandler<CoverageResultsBrowserToolWindowDescriptor>, IInsertLast<WindowsActionGroup>
  {
  }
}
