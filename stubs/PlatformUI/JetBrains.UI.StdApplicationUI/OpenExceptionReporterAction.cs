// Stand-in for the platform's action that opens the report of the exceptions the product met (the host's own, not rebuilt: only an entry of the menus here).
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionsRevised.Menu;

namespace JetBrains.UI.StdApplicationUI
{
  [Action("&Exceptions...")]
  public class OpenExceptionReporterAction : IAction
  {
  }
}
