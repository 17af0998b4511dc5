// Stand-in for the platform's manager of action bars (a host part, not rebuilt): the action manager whose actions the
// bars show.
using JetBrains.Application.UI.Actions.ActionManager;

namespace JetBrains.Application.UI.ActionSystem.ActionBar
{
  [ShellComponent]
  public class ActionBarManager : IActionBarManager
  {
    public ActionBarManager(IActionManager actionManager)
    {
      ActionManager = actionManager;
    }

    public IActionManager ActionManager { get; }
  }
}
