// Stand-in for the navigation engine's menu group of the find usages actions of a context menu (an engine, not
// rebuilt).
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;

namespace JetBrains.MelbeTra.Feature.Services.Menu
{
  [ActionGroup(ActionGroupInsertStyles.Separated)]
  public class FindUsagesContextualGroup : IAction
  {
  }
}
