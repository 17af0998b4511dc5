/*
 * Declares an empty class that implements IAction and is marked as an action group with no insert
 * style, serving only as a grouping target.
 */
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;

namespace JetBrains.dotCover.Interactive.Presentation.Infrastructure.Actions.Groups
{
  [ActionGroup(ActionGroupInsertStyles.None)]
  public class WindowsActionGroup: IAction
  {
  }
}
