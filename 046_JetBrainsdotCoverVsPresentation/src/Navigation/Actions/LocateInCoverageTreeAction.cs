/*
 * Declares two menu actions backed by the same LocateInCoverageTreeProvider. One goes last in the
 * coverage explorer group and has global shortcuts. The other goes last in the navigate open-in
 * group under the label Coverage Tree.
 */
using JetBrains.Application.Shortcuts.ShortcutManager;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.dotCover.Interactive.Presentation.Infrastructure.Actions.Groups;
using JetBrains.MelbeTra.Feature.Services.Menu;
using JetBrains.MelbeTra.Feature.Services.Navigation.ContextNavigation;

namespace JetBrains.dotCover.Vs.Presentation.Navigation.Actions
{
  [Action(
    // MelbeTra disable once StringLiteralTypo
    "Locate &In Coverage Tree",
    ShortcutScope = ShortcutScope.Global,
    VsShortcuts = new[] {@"Control+Alt+K L", @"Control+Alt+K Control+Alt+L"},
    IdeaShortcuts = new[] {@"Control+Alt+K L", @"Control+Alt+K Control+Alt+L"},
    Id = 7797)]
  internal class LocateInCoverageTreeAction : ContextNavigationActionBase<LocateInCoverageTreeProvider>, IInsertLast<CoverageExplorerActionGroup>
  {
  }

  /// <summary>
  /// Has no shortcuts and depends only on its placement in the open-in navigation group.
  /// </summary>
  [Action("Coverage Tree", Id = 7798)]
  internal class OpenInCoverageTreeAction : ContextNavigationActionBase<LocateInCoverageTreeProvider>, IInsertLast<ContextNavigateOpenInGroup>
  {
  }
}
