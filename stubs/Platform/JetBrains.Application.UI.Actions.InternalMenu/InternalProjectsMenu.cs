// Stand-in for the platform's group of internal actions on projects in the internal menu.
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;

namespace JetBrains.Application.UI.Actions.InternalMenu
{
  [ActionGroup("InternalProjectsMenu", ActionGroupInsertStyles.Submenu, Text = "Projects")]
  public class InternalProjectsMenu : IAction
  {
  }
}
