/*
 * Places the manual update-check action, taken as its constructor parameter, in the Help menu just
 * before the About box action.
 */
using JetBrains.Application.UI.Actions.MenuGroups;
using JetBrains.Application.UI.ActionSystem;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Application.StdApplicationUI.About;
using JetBrains.UI.Updates;

namespace JetBrains.Platform.VisualStudio.Backend.Actions.Defs.Shell.Updates
{
  internal class IntoHelpMenu(
    CheckUpdatesManuallyAction checkUpdates) : IAction, IInsertBefore<HelpMenu, AboutBoxAction>;
}
