// Stand-in for the platform's events of the action system: a handler added to an action, or removed from it, with the
// action's definition; an action executed.
using System;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionsRevised.Loader;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;

namespace JetBrains.Application.UI.ActionsRevised.Handlers
{
  [ShellComponent]
  public class ActionEvents
  {
    private readonly Signal<(IAction, IActionDefWithId)> myHandlerAdded = new Signal<(IAction, IActionDefWithId)>();
    private readonly Signal<(IAction, IActionDefWithId)> myHandlerRemoved = new Signal<(IAction, IActionDefWithId)>();

    private readonly Signal<ActionEventArgs> myExecuted = new Signal<ActionEventArgs>();

    public void AdviseAddHandler(Lifetime lifetime, Action<(IAction, IActionDefWithId)> handler) => myHandlerAdded.Advise(lifetime, handler);

    public void AdviseRemoveHandler(Lifetime lifetime, Action<(IAction, IActionDefWithId)> handler) => myHandlerRemoved.Advise(lifetime, handler);

    /// <summary>Tells the handlers that the action's handler was added.</summary>
    public void OnHandlerAdded(IAction handler, IActionDefWithId action) => myHandlerAdded.Fire((handler, action));

    /// <summary>Tells the handlers that the action's handler was removed.</summary>
    public void OnHandlerRemoved(IAction handler, IActionDefWithId action) => myHandlerRemoved.Fire((handler, action));

    public void AdviseExecuteAction(Lifetime lifetime, Action<ActionEventArgs> handler) => myExecuted.Advise(lifetime, handler);

    /// <summary>Tells the handlers that the action was executed.</summary>
    public void OnActionExecuted(IActionDefWithId action) => myExecuted.Fire(new ActionEventArgs(action));
  }
}
