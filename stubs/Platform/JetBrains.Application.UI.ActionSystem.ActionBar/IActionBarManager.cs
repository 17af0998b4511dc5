// Stand-in for the platform's manager of action bars (tool bars and context menus filled with actions).
using JetBrains.Application.UI.Actions.ActionManager;

namespace JetBrains.Application.UI.ActionSystem.ActionBar
{
  public interface IActionBarManager
  {
    IActionManager ActionManager { get; }
  }
}
