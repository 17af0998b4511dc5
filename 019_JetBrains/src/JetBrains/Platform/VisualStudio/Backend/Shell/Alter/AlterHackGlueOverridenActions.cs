/*
 * Keeps the shared AlterState.DisabledCommands set in step with intercept handlers that ask to
 * suppress text-control actions. Handler add and remove events from ActionEvents are advised for
 * the component's lifetime. Each event's (handler, action definition) pair is passed through
 * IsApplicable, and applicable pairs update a per-id CountingSet and then disable or re-enable the
 * command id.
 */
using System.Collections.Generic;
using JetBrains.Application;
using JetBrains.Application.Parts;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionSystem.Text;
using JetBrains.Application.UI.ActionsRevised.Handlers;
using JetBrains.Application.UI.ActionsRevised.Loader;
using JetBrains.Application.UI.Actions;
using JetBrains.Diagnostics;
using JetBrains.Lifetimes;
using JetBrains.Platform.VisualStudio.Protocol.Common.Alter;
using JetBrains.Util;
using JetBrains.Util.Collections;
using JetBrains.Util.Logging;
using JetBrains.Util.Util;

namespace JetBrains.Platform.VisualStudio.Backend.Shell.Alter
{
  [ShellComponent(Instantiation.ContainerAsyncAnyThreadSafe)]
  public class AlterHackGlueOverridenActions
  {
    private static readonly ILogger ourLog = Logger.GetLogger<AlterHackGlueOverridenActions>();

    public AlterHackGlueOverridenActions(
      Lifetime lifetime, ActionEvents events, AlterState state)
    {
      // Shared by both callbacks, so several suppressing handlers on one action id can be counted
      // together.
      var count = new CountingSet<string>();
      events.AdviseAddHandler(lifetime,
        t =>
        {
          // Every suppressing handler adds its id; a later one re-adds an id that is already disabled.
          if (IsApplicable(t) && count.Add(t.Item2.ActionId) != 0)
          {
            ourLog.WhenTrace()?.Log(
              $"Disabling command '{t.Item2.ActionId}' because intercept handler is added by '{t.Item1.GetType().ToString(false, true)}'");
            
            state.DisabledCommands.Add(t.Item2.ActionId);
          }
        });
      events.AdviseRemoveHandler(lifetime,
        t =>
        {
          // The command is enabled again only when Remove returns zero for this id, so removing
          // one handler does not undo suppression that the count still records.
          if (IsApplicable(t) && count.Remove(t.Item2.ActionId) == 0)
          {
            ourLog.WhenTrace()?.Log(
              $"Enabling command '{t.Item2.ActionId}' because intercept handler is removed by '{t.Item1.GetType().ToString(false, true)}'");

            state.DisabledCommands.Remove(t.Item2.ActionId);
          }
        });
    }

    /// <summary>
    /// Both conditions must hold: the id belongs to the text control action schema, and the handler
    /// is an IAlterInterceptHandler with AlterSuppress set to true. Any other handler leaves the
    /// count and DisabledCommands untouched.
    /// </summary>
    private static bool IsApplicable((IAction, IActionDefWithId) t)
    {
      return TextControlActions.Schema.IsTextControlAction(t.Item2.ActionId) &&
             t.Item1 is IAlterInterceptHandler handler && handler.AlterSuppress;
    }
  }
}
