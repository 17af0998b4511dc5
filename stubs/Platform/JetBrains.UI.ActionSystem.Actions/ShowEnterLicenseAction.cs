// Stand-in for the platform's action that opens the licence dialog (the host's own, not rebuilt: only an entry of the menus here).
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionsRevised.Menu;

namespace JetBrains.UI.ActionSystem.Actions
{
  [Action("&License Information...")]
  public class ShowEnterLicenseAction : IAction
  {
  }
}
