// Stand-in for the platform's separator line between the actions of a menu, taken as a group's content.
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;

namespace JetBrains.Application.UI.Actions.MenuGroups
{
  [ActionGroup(ActionGroupInsertStyles.Separated)]
  public class Separator : IAction
  {
  }
}
