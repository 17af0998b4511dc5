// Stand-in for the platform's action that opens the options dialog (the host's own, not rebuilt: only an entry of the menus here).
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionsRevised.Menu;

namespace JetBrains.Application.UI.Options.Actions
{
  [Action("&Options...")]
  public class ShowOptionsAction : IAction
  {
  }
}
