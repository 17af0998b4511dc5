// Stand-in for the platform's group of internal actions on the out-of-process mode in the internal menu.
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;

namespace JetBrains.Application.UI.Actions.InternalMenu
{
  [ActionGroup("InternalOopMenu", ActionGroupInsertStyles.Submenu, Text = "Out-of-process")]
  public class InternalOopMenu : IAction
  {
  }
}
