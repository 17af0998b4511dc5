/*
 * Declares a standalone action group for the text control's context menu, built from the cut,
 * copy, paste and delete handlers.
 */
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.TextControl.Actions;

namespace JetBrains.Standalone.TextControl.TextControl.Actions
{
    [ActionGroup("ContextMenuTextControlActions", ActionGroupInsertStyles.Standalone, Id = 3034)]
    public class ContextMenuTextControlActionsActionGroup : IAction
    {
        /// <summary>
        /// The body is empty: the parameters only name the four clipboard and edit handlers the
        /// group holds, and nothing is stored.
        /// </summary>
        public ContextMenuTextControlActionsActionGroup(TextControl_Cut cutActionHandler,
            TextControl_Copy copyActionHandler, TextControl_Paste pasteActionHandler,
            TextControl_Delete deleteActionHandler)
        {
        }
    }
}
