// Stand-in for the platform's handlers of an action bound to its definition, in the order they run: the first is the
// primary one.
using System.Collections.Generic;
using System.Linq;

namespace JetBrains.Application.UI.ActionsRevised.Handlers
{
  public class ActionExecutor
  {
    public ActionExecutor(IReadOnlyList<object> handlers)
    {
      Handlers = handlers;
    }

    public IReadOnlyList<object> Handlers { get; }

    /// <summary>Null when the action has no handler.</summary>
    public object PrimaryHandler => Handlers.FirstOrDefault();
  }
}
