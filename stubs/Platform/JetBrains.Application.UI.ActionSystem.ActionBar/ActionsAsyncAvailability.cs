// Stand-in for the IDE's asynchronous update of actions' availability (a host, not rebuilt): the pushed lists are
// kept, and an update runs the updates of each.
using System.Collections.Generic;
using JetBrains.Application.DataContext;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Actions.ActionManager;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Handlers;
using JetBrains.Lifetimes;

namespace JetBrains.Application.UI.ActionSystem.ActionBar
{
  public class ActionsAsyncAvailability
  {
    protected readonly List<AsyncUpdateList> myAsyncUpdateList = new List<AsyncUpdateList>();
    protected bool myIsUpdateInProgress;

    public ActionsAsyncAvailability(IShellLocks locks, Lifetime lifetime, IActionManager actionManager, RequirementsManager actionsAsyncEvaluator, DataContexts dataContexts)
    {
    }

    public virtual void PushAsyncUpdate(AsyncUpdateList asyncUpdateList) => myAsyncUpdateList.Add(asyncUpdateList);

    protected void UpdateAsyncCore()
    {
      myIsUpdateInProgress = true;
      try
      {
        var lists = myAsyncUpdateList.ToArray();
        myAsyncUpdateList.Clear();
        foreach (var list in lists)
          foreach (var update in list.Updates)
            update();
      }
      finally
      {
        myIsUpdateInProgress = false;
      }
    }
  }
}
