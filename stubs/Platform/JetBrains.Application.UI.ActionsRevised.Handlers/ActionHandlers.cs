// Stand-in for the platform's handlers of the actions loaded: an action's handler (its class, made once) evaluated in a
// data context.
using System;
using System.Collections.Generic;
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.ActionsRevised.Loader;

namespace JetBrains.Application.UI.ActionsRevised.Handlers
{
  public class ActionHandlers
  {
    private readonly Dictionary<Type, object> myHandlers = new Dictionary<Type, object>();

    public EvaluatedAction Evaluate(IActionDefWithId action, IDataContext context)
    {
      var type = ((ActionDefs.ActionDef) action).HandlerType;
      object handler;
      lock (myHandlers)
        if (!myHandlers.TryGetValue(type, out handler))
          myHandlers[type] = handler = Activator.CreateInstance(type);
      return new EvaluatedAction(handler, context);
    }
  }
}
