/*
 * Defines the popup menu of the simple coverage indicator. Its items are listed as constructor
 * parameters: next and previous uncovered statement, a separator, then the highlighting toggle.
 * The body is therefore empty.
 */
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Application.UI.Actions.MenuGroups;
using JetBrains.dotCover.Vs.Presentation.Highlighting.Actions;

namespace JetBrains.dotCover.Vs.Presentation.DocumentSummary.Actions
{
    [ActionGroup("DocumentCoverageErrorStripeIndicator.SimpleCoverage.Popup")]
    internal class SimpleCoverageIndicatorPopupActionGroup : IAction
    {
        /// <summary>
        /// Matches the id in the attribute, so other code can refer to this group without repeating
        /// the string.
        /// </summary>
        public const string ActionGroupId = "DocumentCoverageErrorStripeIndicator.SimpleCoverage.Popup";

        public SimpleCoverageIndicatorPopupActionGroup(
            GotoNextUncoveredStatementAction gotoNextUncoveredStatement,
            GotoPreviousUncoveredStatementAction gotoPreviousUncoveredStatement,
            Separator separator,
            ToggleHighlightingAction toggleHighlighting)
        {
        }
    }
}
