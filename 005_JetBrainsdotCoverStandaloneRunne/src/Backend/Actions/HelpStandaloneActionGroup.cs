/*
 * Declares the Help menu group of the standalone runner's action system. The group has no
 * behaviour of its own; what it holds is declared through its constructor parameters.
 */
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionSystem.Actions;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.Actions.MenuGroups;
using JetBrains.UI.ActionSystem.Actions;
using JetBrains.UI.StdApplicationUI;

namespace JetBrains.dotCover.StandaloneRunner.Backend.Actions
{
    [ActionGroup(ActionGroupInsertStyles.First, Id = 4658, Text = "&Help")]
    internal class HelpStandaloneActionGroup : IAction
    {
        /// <summary>
        /// The parameter order sets the item order in the menu, and the three Separator parameters
        /// split it into four sections.
        /// </summary>
        public HelpStandaloneActionGroup(ShowHelpAction showHelpAction, Separator separator,
            ShowEnterLicenseAction showEnterLicenseAction, ProductPageAction productPageAction,
            SubmitFeedbackAction submitFeedbackAction, Separator separator2,
            ShowLogAction showLogAction, OpenExceptionReporterAction openExceptionReporterAction, Separator separator3, JetBrains.Application.StdApplicationUI.About.AboutBoxAction aboutBoxAction)
        {
        }
    }
}
