/*
 * Declares a menu group appended last to the Windows menu that holds the dotCover window actions.
 */
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Application.UI.Actions.MenuGroups;
using JetBrains.dotCover.Interactive.Presentation.Infrastructure.Actions.Groups;

namespace JetBrains.dotCover.Vs.Integration.Actions
{
    [ActionGroup(ActionGroupInsertStyles.VisualElements)]
    internal class WindowsSubmenuActionGroup : IAction, IInsertLast<WindowsMenu>
    {
        /// <summary>
        /// The injected group is the only child, and nothing is stored.
        /// </summary>
        public WindowsSubmenuActionGroup(WindowsActionGroup windowsActionGroup)
        {
        }
    }
}
