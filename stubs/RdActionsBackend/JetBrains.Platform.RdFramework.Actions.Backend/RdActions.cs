// Stand-in for the protocol framework's actions on the backend: an action that the IDE's side names by its id is
// evaluated (and run) by its handlers in the data context of the constants sent with it.
using System.Linq;
using System.Threading.Tasks;
using JetBrains.Application.UI.ActionsRevised.Handlers;
using JetBrains.Application.UI.ActionsRevised.Loader;
using JetBrains.Lifetimes;
using JetBrains.Rider.Model;

namespace JetBrains.Platform.RdFramework.Actions.Backend
{
  public class RdActions
  {
    private readonly IActionDefs myActionDefs;
    private readonly IActionHandlers myActionHandlers;
    private readonly RdDataContextFactory myDataContextFactory;

    public RdActions(IActionDefs actionDefs, IActionHandlers actionHandlers, RdDataContextFactory dataContextFactory)
    {
      myActionDefs = actionDefs;
      myActionHandlers = actionHandlers;
      myDataContextFactory = dataContextFactory;
    }

    /// <summary>Throws when no action has the id.</summary>
    public IActionDefWithId GetActionDefById(string actionId) => myActionDefs.GetActionDefById(actionId);

    /// <summary>Sets whether the action is available, and runs it when it is; true when it ran.</summary>
    public Task<bool> TryExecuteAsync(Lifetime lifetime, ActionExecuteRequest request)
    {
      var context = myDataContextFactory.CreateDataContextFrom(lifetime, request.DataContext.Cast<RdDataConstant>());
      var action = myActionHandlers.Evaluate(GetActionDefById(request.ActionId), context);
      request.Available.Value = action.IsAvailable;
      return Task.FromResult(action.Execute());
    }

    public Task<EvaluatedActionDescriptor> Update(Lifetime lifetime, ActionUpdateRequest request)
    {
      var context = myDataContextFactory.CreateDataContextFrom(lifetime, request.DataContext.Cast<RdDataConstant>());
      var action = myActionHandlers.Evaluate(GetActionDefById(request.ActionId), context);
      return Task.FromResult(new EvaluatedActionDescriptor(request.ActionId, action.IsAvailable, action.Text));
    }
  }
}
