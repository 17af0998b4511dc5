/*
 * Declares the Internal menu group, which wraps an internal action group and exists only while the
 * internal toolkit zone is active.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.dotCover.Interactive.Presentation.Infrastructure.Actions.Groups;
using JetBrains.dotCover.Interactive.Presentation.InternalToolkit;
using JetBrains.dotCover.Workspace.Project.BuildScript.Application.Zones;

namespace JetBrains.dotCover.StandaloneRunner.Backend.Actions
{
  [ActionGroup(
    ActionGroupInsertStyles.First,
    Id = 9359,
    Text = "&Internal")]
  [ZoneMarker(typeof(IDotCoverInternalToolkitZone))]
  //insert last in main menu to place last
  class InternalStandaloneActionGroup : IAction, IInsertLast<MainMenuStandaloneActionGroup>
  {
    /// <summary>
    /// The single parameter of this empty constructor is how the wrapped group is placed under this
    /// menu.
    /// </summary>
    public InternalStandaloneActionGroup(InternalActionGroup internalActionGroup)
    {
    }
  }
}
