// Stand-in for the platform's action that opens the product's help (the host's own, not rebuilt: only an entry of the menus here).
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionsRevised.Menu;

namespace JetBrains.Application.UI.ActionSystem.Actions
{
  [Action("&Help")]
  public class ShowHelpAction : IAction
  {
  }
}
