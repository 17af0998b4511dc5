// Stand-in for the navigation engine's menu group of the go-to actions of recent places (an engine, not rebuilt).
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;

namespace JetBrains.MelbeTra.Feature.Services.Menu
{
  [ActionGroup(ActionGroupInsertStyles.Separated)]
  public class NavigateRecentGroup : IAction
  {
  }
}
