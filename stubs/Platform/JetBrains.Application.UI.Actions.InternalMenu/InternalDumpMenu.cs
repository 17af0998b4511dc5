// Stand-in for the platform's group of internal dump actions in the internal menu.
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;

namespace JetBrains.Application.UI.Actions.InternalMenu
{
  [ActionGroup("InternalDumpMenu", ActionGroupInsertStyles.Submenu, Text = "Dump")]
  public class InternalDumpMenu : IAction
  {
  }
}
