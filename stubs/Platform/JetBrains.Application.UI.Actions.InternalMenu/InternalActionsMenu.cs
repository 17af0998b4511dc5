// Stand-in for the platform's group of internal actions in the internal menu.
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;

namespace JetBrains.Application.UI.Actions.InternalMenu
{
  [ActionGroup("InternalActionsMenu", ActionGroupInsertStyles.Submenu, Text = "Actions")]
  public class InternalActionsMenu : IAction
  {
  }
}
