// Stand-in for the platform's internal action that dumps the state of its tool windows (the tool window manager is not
// stood in: only an entry of the menus here).
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionsRevised.Menu;

namespace JetBrains.Application.UI.ToolWindowManagement
{
  [Action("Dump Tool Window State")]
  public class DumpToolWindowStateActionHandler : IAction
  {
  }
}
