// Stand-in for the platform's group of internal tool windows in the internal menu.
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;

namespace JetBrains.Application.UI.Actions.InternalMenu
{
  [ActionGroup("InternalWindowsMenu", ActionGroupInsertStyles.Submenu, Text = "Windows")]
  public class InternalWindowsMenu : IAction
  {
  }
}
