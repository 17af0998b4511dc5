// Stand-in for the platform's action manager: the data contexts that actions run in and the actions' definitions.
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.ActionsRevised.Loader;

namespace JetBrains.Application.UI.Actions.ActionManager
{
  [ShellComponent]
  public class ActionManager : IActionManager
  {
    public DataContexts DataContexts { get; } = new DataContexts();

    public IActionDefs Defs { get; } = new ActionDefs();
  }
}
