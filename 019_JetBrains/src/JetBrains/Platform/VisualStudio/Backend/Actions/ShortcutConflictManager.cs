using System.Collections.Generic;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.DataContext;
using JetBrains.Application.Parts;
using JetBrains.Application.UI.ActionsRevised.Handlers;
using JetBrains.Application.UI.ActionsRevised.Loader;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.Actions;
using JetBrains.Collections.Viewable;
using JetBrains.Lifetimes;
using JetBrains.Platform.VisualStudio.Protocol.Frontend.Actions;
using JetBrains.Util.Logging;

namespace JetBrains.Platform.VisualStudio.Backend.Actions
{
  /// <summary>
  /// This component provides the ability for VS actions to be called from Rider.
  /// This is to accommodate keyboard shortcuts that VS already bound to actions that Rider would like to override,
  /// or where VS has a context-aware action bound that Rider supports.
  /// Rider registers a shortcut to be handled after the VS action, optionally passing the event back to Rider if
  /// it is executed, and passing execution to the VS action.
  /// <see cref="IShortcutConflictHandlerInterop"/>
  /// </summary>
  [ShellComponent(Instantiation.ContainerAsyncAnyThreadSafe)]
  public class ShortcutConflictManager
  {
    private readonly IActionDefs myActionDefs;
    private readonly IActionHandlers myActionHandlers;
    private readonly IShortcutConflictHandlerInterop myShortcutConflictHandleInterop;
    /// <summary>
    /// Keyed by action id; an entry exists exactly while that id is present in the interop's
    /// ConflictActionIds collection.
    /// </summary>
    private readonly Dictionary<string, ShortcutConflictHandler> myShortcutConflictHandlers;

    public ShortcutConflictManager(Lifetime lifetime, IActionDefs actionDefs,
                                   IActionHandlers actionHandlers,
                                   IShortcutConflictHandlerInterop shortcutConflictHandleInterop)
    {
      myActionDefs = actionDefs;
      myActionHandlers = actionHandlers;
      myShortcutConflictHandleInterop = shortcutConflictHandleInterop;
      myShortcutConflictHandlers = new Dictionary<string, ShortcutConflictHandler>();

      // Each id added to the viewable collection gets its own lifetime, so removing the id from
      // the collection or ending the component lifetime unregisters its handler.
      shortcutConflictHandleInterop.ConflictActionIds.View(lifetime, (actionIdLifetime, i, actionId) =>
      {
        AddShortcutConflictHandler(actionId);
        actionIdLifetime.OnTermination(() => RemoveShortcutConflictHandler(actionId));
      });
    }

    /// <summary>
    /// Registers an action handler that will call through to the VS action when Rider doesn't handle the Action.
    /// Will also call back into Rider when the action is executed.
    /// </summary>
    private void AddShortcutConflictHandler(string actionId)
    {
      // Adding the same id twice would throw from Dictionary.Add after the handler was already
      // added to the action handlers.
      var actionDef = myActionDefs.GetActionDefById(actionId);
      var handler = new ShortcutConflictHandler(actionDef, myShortcutConflictHandleInterop, myActionHandlers);
      myActionHandlers.AddHandler(actionDef, handler);
      myShortcutConflictHandlers.Add(actionId, handler);
    }

    private void RemoveShortcutConflictHandler(string actionId)
    {
      // Removal is a no-op for an id that was never registered, so the termination callback may
      // run for any id.
      if (myShortcutConflictHandlers.TryGetValue(actionId, out var handler))
      {
        var actionDef = myActionDefs.GetActionDefById(actionId);
        myActionHandlers.RemoveHandler(actionDef, handler);
        myShortcutConflictHandlers.Remove(actionId);
      }
    }

    private class ShortcutConflictHandler : IExecutableAction
    {
      private readonly IActionDefWithId myAction;
      private readonly IActionHandlers myHandlers;
      private readonly IShortcutConflictHandlerInterop myInterop;
      /// <summary>
      /// Set only while this handler is re-running the action through the handler chain, so the
      /// nested Update and Execute reach the next handler instead of looping back to the frontend.
      /// </summary>
      private bool myPassUpdateAndExecute;

      public ShortcutConflictHandler(IActionDefWithId action, IShortcutConflictHandlerInterop interop,
                                     IActionHandlers handlers)
      {
        myAction = action;
        myHandlers = handlers;
        myInterop = interop;
      }

      public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
      {
        if (myPassUpdateAndExecute)
          return nextUpdate();

        // Reports the action as available when the frontend says the shortcut invoked it, even if
        // the next handler would disable it.
        return myInterop.IsActionCalledByShortcut(myAction.ActionId) || nextUpdate();
      }

      public void Execute(IDataContext context, DelegateExecute nextExecute)
      {
        if (myPassUpdateAndExecute)
        {
          nextExecute();
          return;
        }

        // Asks the frontend whether to run the next handler, re-run the action with this handler
        // bypassed, or drop the event; any other value does nothing.
        switch (myInterop.OnConflictingAction(myAction.ActionId))
        {
          case ShortcutConflictHandlerContinuation.NextExecute:
            nextExecute();
            break;

          case ShortcutConflictHandlerContinuation.ExecuteAction:
            // The flag is reset in finally so an exception from the nested execution cannot leave
            // this handler permanently bypassed.
            try
            {
              myPassUpdateAndExecute = true;
              myHandlers.Evaluate(myAction, context).Execute();
            }
            finally
            {
              myPassUpdateAndExecute = false;
            }
            break;

          case ShortcutConflictHandlerContinuation.Stop:
            break;
        }
      }
    }
  }
}
