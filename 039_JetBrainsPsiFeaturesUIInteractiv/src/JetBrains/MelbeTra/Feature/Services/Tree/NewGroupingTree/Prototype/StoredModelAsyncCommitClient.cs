/*
 * Drains a shared stack of nodes waiting to be rendered each time the base commit client runs.
 * Each node's view model is calculated under the tree write lock, and the result is stored on the
 * node's placeholder. Nodes are popped newest first, and a node whose view model is still
 * unavailable after calculation keeps its placeholder unchanged. The loop checks for interruption
 * after each node, so a stopped run leaves the unpopped nodes on the stack.
 */
using System.Collections.Concurrent;
using JetBrains.Application;
using JetBrains.Application.Threading;
using JetBrains.Application.Threading.GroupingEvents;
using JetBrains.DataFlow;
using JetBrains.Util.Concurrency;
using JetBrains.Util.Threading;

namespace JetBrains.MelbeTra.Feature.Services.Tree.NewGroupingTree.Prototype
{
  public class StoredModelAsyncCommitClient : AsyncCommitClientBase
  {
    private readonly ConcurrentStack<NodeWithAutomation> myNodesForRendering;
    private readonly ISync myTreeWriteLock;
    private readonly INodeViewModelStorage myNodeViewModelStorage;

    public StoredModelAsyncCommitClient(Lifetime lifetime,
      ConcurrentStack<NodeWithAutomation> nodesForRendering, IGroupingEvent refreshEvent,
      Application.Threading.IShellLocks locks, ISync treeWriteLock, INodeViewModelStorage nodeViewModelStorage)
      : base(lifetime, refreshEvent, locks)
    {
      myNodesForRendering = nodesForRendering;
      myTreeWriteLock = treeWriteLock;
      myNodeViewModelStorage = nodeViewModelStorage;
    }

    protected override void Run()
    {
      NodeWithAutomation node;

      while (myNodesForRendering.TryPop(out node))
      {
        using (myTreeWriteLock.Using())
        {
          var id = node.Id;
          myNodeViewModelStorage.CalculateViewModel(id);
          var vm = myNodeViewModelStorage.TryGetViewModel(id);
          if (vm != null)
          {
            node.NotCalculatedViewModel.CalculatedViewModel = vm;
          }
        }

        InterruptableActivityCookie.CheckAndThrow();
      }
    }
  }
}
