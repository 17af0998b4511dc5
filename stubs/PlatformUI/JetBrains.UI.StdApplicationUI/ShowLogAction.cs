// Stand-in for the platform's action that shows the product's log (the host's own, not rebuilt: only an entry of the menus here).
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionsRevised.Menu;

namespace JetBrains.UI.StdApplicationUI
{
  [Action("Show &Log")]
  public class ShowLogAction : IAction
  {
  }
}
