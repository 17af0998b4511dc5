/*
 * Defines the popup menu of the unit-testing coverage indicator. Its items are listed as
 * constructor parameters: next and previous uncovered statement, a separator, the covering-tests
 * action, another separator, and the highlighting toggle.
 */
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Application.UI.Actions.MenuGroups;
using JetBrains.dotCover.Vs.Presentation.Highlighting.Actions;

namespace JetBrains.dotCover.Vs.Presentation.DocumentSummary.Actions.UnitTesting
{
    [ActionGroup("DocumentCoverageErrorStripeIndicator.UnitTesting.Popup")]
    internal class UnitTestsCoverageIndicatorPopupActionGroup : IAction
    {
        /// <summary>
        /// Matches the id in the attribute, so other code can refer to this group by constant.
        /// </summary>
        public const string ActionGroupId = "DocumentCoverageErrorStripeIndicator.UnitTesting.Popup";

        public UnitTestsCoverageIndicatorPopupActionGroup(
            GotoNextUncoveredStatementAction gotoNextUncoveredStatement,
            GotoPreviousUncoveredStatementAction gotoPreviousUncoveredStatement,
            Separator separator,
            ShowTestsCoveringDocumentAction showCoveringTests,
            Separator separator1,
            ToggleHighlightingAction toggleHighlighting)
        {
        }
    }
}
