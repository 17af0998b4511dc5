// Stand-in for the platform's group of internal tools in the internal menu.
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;

namespace JetBrains.IDE.Internal
{
  [ActionGroup("InternalToolsMenu", ActionGroupInsertStyles.Submenu, Text = "Tools")]
  public class InternalToolsMenu : IAction
  {
  }
}
