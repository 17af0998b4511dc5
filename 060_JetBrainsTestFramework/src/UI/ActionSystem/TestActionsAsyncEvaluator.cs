/*
 * Replaces the asynchronous requirement handling of RequirementsManager with one that finishes
 * synchronously, so tests see action results without waiting.
 */
using System;
using JetBrains.Application;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.ActionSystem;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Handlers;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Lifetimes;
using JetBrains.Util;

namespace JetBrains.TestFramework.UI.ActionSystem
{
  [ShellComponent]
  public class TestActionsAsyncEvaluator : RequirementsManager
  {
    public TestActionsAsyncEvaluator(IShellLocks locks, Lifetime lifetime, ILogger logger) : base(locks, lifetime, logger)
    {
    }

    /// <summary>
    /// Readies the requirement if needed, then calls continueWith on the same thread before
    /// returning; failWith is never invoked and the last flag is ignored.
    /// </summary>
    public override void ExecuteActionAsync(IActionRequirement requirement, Action continueWith, Action failWith, bool showMelbeTraIsThinking)
    {
      if (!requirement.IsReady)
        requirement.GetReady();
      continueWith();
    }
  }
}
