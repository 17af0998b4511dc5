// Stand-in for the platform's group of internal actions on Visual Studio in the internal menu.
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;

namespace JetBrains.Application.UI.Actions.InternalMenu
{
  [ActionGroup("InternalVisualStudioMenu", ActionGroupInsertStyles.Submenu, Text = "Visual Studio")]
  public class InternalVisualStudioMenu : IAction
  {
  }
}
