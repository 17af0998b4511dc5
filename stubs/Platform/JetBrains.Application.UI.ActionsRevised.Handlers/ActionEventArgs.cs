// Stand-in for the platform's arguments of an action system's event: the action's definition.
using JetBrains.Application.UI.ActionsRevised.Loader;

namespace JetBrains.Application.UI.ActionsRevised.Handlers
{
  public sealed class ActionEventArgs
  {
    public ActionEventArgs(IActionDefWithId actionDef)
    {
      ActionDef = actionDef;
    }

    public IActionDefWithId ActionDef { get; }
  }
}
