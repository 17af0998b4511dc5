// Stand-in for the platform's action that checks the maker's servers for updates (a service of the maker, not rebuilt:
// only an entry of the menus here).
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionsRevised.Menu;

namespace JetBrains.UI.Updates
{
  [Action("Check for Updates...")]
  public class CheckUpdatesManuallyAction : IAction
  {
  }
}
