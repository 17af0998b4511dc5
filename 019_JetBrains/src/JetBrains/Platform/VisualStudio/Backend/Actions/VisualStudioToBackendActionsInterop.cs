/*
 * Serves Visual Studio's Rd calls to execute an action, to evaluate its state and to ask whether
 * it should fall back. ExecuteAsync hands back its request object at once and fills in Available
 * and Result later, on the Rd dispatcher. ShouldFallBack asks the action's primary handler under a
 * read lock. EvaluateAsync delegates to RdActions.Update inside a temporary lifetime.
 */
using JetBrains.Application;
using JetBrains.Application.DataContext;
using JetBrains.Application.Parts;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.ActionsRevised.Handlers;
using JetBrains.Application.UI.ActionsRevised.Loader;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Collections.Viewable;
using JetBrains.Lifetimes;
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Actions;
using JetBrains.Platform.RdFramework.Actions.Backend;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Platform.RdFramework.Impl;
using JetBrains.Platform.RdFramework.RdVerification;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Platform.VisualStudio.Protocol.Backend.Actions;
using JetBrains.Rd;
using JetBrains.Rd.Reflection;
using JetBrains.Rider.Model;
using JetBrains.Util;
using JetBrains.Util.Logging;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace JetBrains.Platform.VisualStudio.Backend.Actions
{
  [ShellComponent(Instantiation.ContainerAsyncAnyThreadSafe)]
  [RdExt]
  public class VisualStudioToBackendActionsInterop : RdExtReflectionBindableBase, IVisualStudioToBackendActionsInterop
  {
    private readonly Lifetime myLifetime;
    private readonly ILogger myLogger;
    private readonly IShellLocks myLocks;
    private readonly RdDispatcher myRdDispatcher;
    private readonly RdActions myRdActions;
    private readonly RdDataContextFactory myDataContextFactory;
    private readonly IActionDefs myActionDefs;
    private readonly IActionHandlers myActionHandlers;

    public VisualStudioToBackendActionsInterop(Lifetime lifetime, ILogger logger,
      IShellLocks locks, RdDispatcher rdDispatcher,
      IProtocol protocol, RdShell rd,
      RdActions rdActions, RdDataContextFactory dataContextFactory,
      IActionDefs actionDefs, IActionHandlers actionHandlers)
    {
      myLifetime = lifetime;
      myLogger = logger;
      myLocks = locks;
      myRdDispatcher = rdDispatcher;

      myRdActions = rdActions;
      myDataContextFactory = dataContextFactory;
      myActionDefs = actionDefs;
      myActionHandlers = actionHandlers;

      // The serializers must be registered before InitBind so the bound calls can read and write
      // these model types.
      ActionsModel.RegisterDeclaredTypesSerializers(protocol.Serializers);
      protocol.Serializers.Register(ActionExecuteRequest.Read, ActionExecuteRequest.Write);

// MelbeTra disable once VirtualMemberCallInConstructor
      rd.InitBind(this, lifetime);
    }

    public Task<ActionExecuteRequest> ExecuteAsync(Lifetime lt, string actionId, List<RdDataConstant> dataContext)
    {
      // This same object is returned to the caller and filled in afterwards, so the caller sees
      // Available and Result as they get set.
      var request = new ActionExecuteRequest(dataContext, actionId);

      // Ensure action is registered in ActionDefs
      myRdActions.GetActionDefById(actionId);

      // Execution is queued and not awaited; the task returned below completes before the action
      // has run.
      myRdDispatcher.Queue(() =>
      {
        Logger.CatchAsyncNoAwait(async () =>
        {
          try
          {
            var b = await myRdActions.TryExecuteAsync(lt, request);

            // Example: if the action returns false without setting Available itself, both
            // Available and Result end up false.
            if (!request.Available.HasValue())
              request.Available.Value = b; // > we dont know the availble status, maybe the action is not defined

            request.Result.Value = b;
          }
          catch
          {
            // dont know the state
            if (!request.Available.HasValue())
              request.Available.Value = false;
            // On failure, any property still unset is set to false so the caller sees a value, and
            // the exception is then rethrown to CatchAsyncNoAwait.
            if (!request.Result.HasValue())
              request.Result.Value = false;

            throw;
          }
        });
      });
      return Task.FromResult(request);
    }

    public Task<bool> ShouldFallBack(string actionId, List<RdDataConstant> dataContext)
    {
      using (myLocks.UsingReadLock())
      {
        // An unknown id is logged and answered with false, meaning no fallback.
        var actionDefWithId = myActionDefs.TryGetActionDefById(actionId);
        if (actionDefWithId == null)
        {
          myLogger.Error($"Action '{actionId}' not found for ShouldFallBack check");
          return Task.FromResult(false);
        }

        var actionExecutor = myActionHandlers.BindActionDef(actionDefWithId);
        // Only the primary handler is consulted; a definition whose primary handler does not
        // implement IActionWithFallback is logged and answered with false.
        if (actionExecutor.PrimaryHandler is IActionWithFallback actionWithFallback)
        {
          // The data context built from the sent constants lives only for this synchronous call.
          return Lifetime.Using(lifetime =>
          {
            var context = myDataContextFactory.CreateDataContextFrom(lifetime, dataContext);
            var result = actionWithFallback.ShouldFallBack(context);
            return Task.FromResult(result);
          });
        }

        myLogger.Error($"Action '{actionId}' is not IActionWithFallback");
        return Task.FromResult(false);
      }
    }

    public Task<EvaluatedActionDescriptor> EvaluateAsync(ActionUpdateRequest request)
    {
      // The temporary lifetime ends once the Update task completes.
      return Lifetime.UsingAsync(lifetime => myRdActions.Update(lifetime, request));
    }
  }
}
