// Stand-in for the platform's action that opens the dialog of the settings layers (the host's own, not rebuilt: only an entry of the menus here).
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionsRevised.Menu;

namespace JetBrains.Application.UI.Options
{
  [Action("Manage Options...")]
  public class ShowSettingsLayersDialogAction : IAction
  {
  }
}
