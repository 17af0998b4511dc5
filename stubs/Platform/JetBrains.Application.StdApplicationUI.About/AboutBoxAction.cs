// Stand-in for the platform's action that shows the about box (the host's own, not rebuilt: only an entry of the menus here).
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionsRevised.Menu;

namespace JetBrains.Application.StdApplicationUI.About
{
  [Action("&About...")]
  public class AboutBoxAction : IAction
  {
  }
}
