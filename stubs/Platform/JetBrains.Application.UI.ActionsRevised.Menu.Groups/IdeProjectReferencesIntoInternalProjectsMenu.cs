// Stand-in for the platform's group of internal actions on projects' references, inserted into the internal projects
// menu.
using JetBrains.Application.UI.Actions.InternalMenu;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;

namespace JetBrains.Application.UI.ActionsRevised.Menu.Groups
{
  [ActionGroup("IdeProjectReferencesIntoInternalProjectsMenu", ActionGroupInsertStyles.Submenu, Text = "References")]
  public class IdeProjectReferencesIntoInternalProjectsMenu : IAction, IInsertLast<InternalProjectsMenu>
  {
  }
}
