/*
 * Shell component that changes how asynchronous action availability updates are pushed: a pushed
 * list is queued and processed at once.
 */
using JetBrains.Application;
using JetBrains.Application.DataContext;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Actions.ActionManager;
using JetBrains.Application.UI.ActionSystem.ActionBar;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Handlers;
using JetBrains.Lifetimes;

namespace JetBrains.TestFramework.Components
{
    [ShellComponent]
    public class TestActionsAsyncAvailability : ActionsAsyncAvailability
    {
        public TestActionsAsyncAvailability(IShellLocks locks, Lifetime lifetime, IActionManager actionManager, RequirementsManager actionsAsyncEvaluator, DataContexts dataContexts) : base(locks, lifetime, actionManager, actionsAsyncEvaluator, dataContexts) { }

        public override void PushAsyncUpdate(AsyncUpdateList asyncUpdateList)
        {
          // While an update is running, the pushed list is neither queued nor processed, so that
          // request is lost.
          if (myIsUpdateInProgress)
            return;

          // Queues the list, then runs the update directly from this call.
          myAsyncUpdateList.Add(asyncUpdateList);
          UpdateAsyncCore();
        }
    }
}
