// Stand-in for the platform's handlers of the actions loaded: an action's handler (its class, made once), after the
// handlers added to the action (the last added first), evaluated in a data context.
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionsRevised.Loader;

namespace JetBrains.Application.UI.ActionsRevised.Handlers
{
  public class ActionHandlers : IActionHandlers
  {
    private readonly Dictionary<Type, object> myHandlers = new Dictionary<Type, object>();
    private readonly Dictionary<IActionDefWithId, List<IAction>> myAdded = new Dictionary<IActionDefWithId, List<IAction>>();

    public EvaluatedAction Evaluate(IActionDefWithId action, IDataContext context) => new EvaluatedAction(HandlersOf(action), context);

    public ActionExecutor BindActionDef(IActionDefWithId action) => new ActionExecutor(HandlersOf(action));

    public void AddHandler(IActionDefWithId action, IAction handler)
    {
      lock (myAdded)
      {
        if (!myAdded.TryGetValue(action, out var added))
          myAdded[action] = added = new List<IAction>();
        added.Insert(0, handler);
      }
    }

    public void RemoveHandler(IActionDefWithId action, IAction handler)
    {
      lock (myAdded)
        if (myAdded.TryGetValue(action, out var added))
          added.Remove(handler);
    }

    private IReadOnlyList<object> HandlersOf(IActionDefWithId action)
    {
      var handlers = new List<object>();
      lock (myAdded)
        if (myAdded.TryGetValue(action, out var added))
          handlers.AddRange(added);
      var type = ((ActionDefs.ActionDef) action).HandlerType;
      object handler;
      lock (myHandlers)
        if (!myHandlers.TryGetValue(type, out handler))
          myHandlers[type] = handler = Activator.CreateInstance(type);
      handlers.Add(handler);
      return handlers;
    }
  }
}
