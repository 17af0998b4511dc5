/*
 * Declares an empty action group under the explicit id "DotCoverInternal" with no insert style;
 * the class adds no behaviour of its own.
 */
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;

namespace JetBrains.dotCover.Interactive.Presentation.Infrastructure.Actions.Groups
{
  [ActionGroup(
    "DotCoverInternal",
    ActionGroupInsertStyles.None)]
  public class InternalActionGroup: IAction
  {
  }
}
