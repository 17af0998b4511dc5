// Stand-in for the platform's group of the host's Help menu, which actions insert themselves into.
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;

namespace JetBrains.Application.UI.Actions.MenuGroups
{
  [ActionGroup(ActionGroupInsertStyles.Submenu)]
  public class HelpMenu : IAction
  {
  }
}
