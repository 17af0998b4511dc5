/*
 * Declares the embedded Outlining action group, which gathers six outlining handlers through
 * constructor parameters and keeps no state of its own.
 */
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Standalone.TextControl.TextControl.Actions.Outlining;

namespace JetBrains.Standalone.TextControl.TextControl.Actions
{
    /// <summary>
    /// Embedded insert style with menu text "Out&amp;lining", where the ampersand marks the access
    /// key.
    /// </summary>
    [ActionGroup(ActionGroupInsertStyles.Embedded, Id = 3032, Text = "Out&lining")]
    public class OutliningActionGroup : IAction
    {
        /// <summary>
        /// The empty constructor only lists the six outlining handlers that make up the group.
        /// </summary>
        public OutliningActionGroup(CollapseToDefinitionsActionHandler collapseToDefinitionsActionHandler,
            ToggleOutliningExpansionActionHandler toggleOutliningExpansionActionHandler,
            ToggleAllOutliningActionHandler toggleAllOutliningActionHandler,
            StopOutliningActionHandler stopOutliningActionHandler,
            StopHidingCurrentActionHandler stopHidingCurrentActionHandler,
            StartAutomaticOutliningActionHandler startAutomaticOutliningActionHandler)
        {
        }
    }
}
