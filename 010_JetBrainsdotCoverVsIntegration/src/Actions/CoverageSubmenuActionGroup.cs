/*
 * Declares the coverage submenu group, inserted first into the integrated tools coverage group,
 * holding the coverage provider actions, a separator and the coverage explorer actions.
 */
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Application.UI.Actions.MenuGroups;
using JetBrains.dotCover.Interactive.Presentation.Infrastructure.Actions.Groups;

namespace JetBrains.dotCover.Vs.Integration.Actions
{
    [ActionGroup(ActionGroupInsertStyles.VisualElements)]
    internal class CoverageSubmenuActionGroup : IAction, IInsertFirst<MainMenuIntegratedToolsCoverGoup>
    {
        /// <summary>
        /// The body stays empty; the parameters alone supply the group's children.
        /// </summary>
        public CoverageSubmenuActionGroup(
            CoverageProviderActionGroup coverageProviderActionGroup,
            Separator separator, CoverageExplorerActionGroup coverageExplorerActionGroup)
        {
        }
    }
}
