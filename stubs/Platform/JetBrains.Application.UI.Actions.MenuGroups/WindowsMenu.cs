// Stand-in for the platform's group of the host's Windows menu, which groups insert themselves into.
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;

namespace JetBrains.Application.UI.Actions.MenuGroups
{
  [ActionGroup(ActionGroupInsertStyles.Submenu)]
  public class WindowsMenu : IAction
  {
  }
}
