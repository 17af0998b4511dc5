// Stand-in for the navigation engine's menu group of the go-to actions over the whole solution (an engine, not rebuilt).
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;

namespace JetBrains.MelbeTra.Feature.Services.Menu
{
  [ActionGroup(ActionGroupInsertStyles.Separated)]
  public class NavigateGlobalGroup : IAction
  {
  }
}
