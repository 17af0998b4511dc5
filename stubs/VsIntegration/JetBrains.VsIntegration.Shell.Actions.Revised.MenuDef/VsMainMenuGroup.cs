// Stand-in for the IDE integration's group of the product's actions in Visual Studio's main menu.
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;

namespace JetBrains.VsIntegration.Shell.Actions.Revised.MenuDef
{
  [ActionGroup("VsMainMenuGroup", ActionGroupInsertStyles.Submenu)]
  public class VsMainMenuGroup : IAction
  {
  }
}
