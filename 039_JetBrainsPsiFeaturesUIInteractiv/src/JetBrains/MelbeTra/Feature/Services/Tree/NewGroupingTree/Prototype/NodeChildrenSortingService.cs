/*
 * Queue adds a parent's id to a shared list only once, with the list itself as the lock, and fires
 * a grouping event. When the event goes off, it does not sort; it asks the commit service for a
 * run with a new SortClient. That client's Run drains the list in the order the ids were queued
 * and sorts each node through NodeChildrenSorter, which also asks for the node's children to be
 * shown.
 */
using System.Collections.Generic;
using JetBrains.Application;
using JetBrains.Application.Threading;
using JetBrains.Application.Threading.GroupingEvents;
using JetBrains.DataFlow;
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.Feature.Services.Tree.NewGroupingTree.Prototype
{
  /// <summary>
  /// Sorts the children of the nodes queued, together, once the documents are committed (a burst of queuings makes one
  /// sort, 50 ms after the first), each under the stored model's lock.
  /// </summary>
  public class NodeChildrenSortingService
  {
    private readonly Lifetime myLifetime;
    private readonly IPrototypeTreeModelLock myBackendLock;
    private readonly IShellLocks myLocks;
    private readonly NodeChildrenSorter mySorter;
    private readonly IAbstractAsyncCommitService myCommitService;
    private readonly List<NodeId> myQueue = new List<NodeId>();
    private readonly IGroupingEvent mySortEvent;

    public NodeChildrenSortingService(Lifetime lifetime, IPrototypeTreeModelLock backendLock, IShellLocks locks, IGroupingEventFactory groupingEventFactory,
      NodeChildrenSorter sorter, IAbstractAsyncCommitService commitService)
    {
      myLifetime = lifetime;
      myBackendLock = backendLock;
      myLocks = locks;
      mySorter = sorter;
      myCommitService = commitService;
      // The handler only requests a commit, so sorting happens in SortClient.Run once the commit
      // service runs that client.
      mySortEvent = groupingEventFactory.CreateEvent(lifetime, nameof(NodeChildrenSortingService) + "::Sort", System.TimeSpan.FromMilliseconds(50),
        () => myCommitService.RequestCommit(new SortClient(this)));
    }

    public void Queue(NodeId id)
    {
      // A parent that is queued again before it is sorted stays in the list once, but the event is
      // fired on every call.
      lock (myQueue)
        if (!myQueue.Contains(id))
          myQueue.Add(id);
      mySortEvent.Fire();
    }

    private bool TryDequeue(out NodeId id)
    {
      lock (myQueue)
      {
        id = myQueue.Count > 0 ? myQueue[0] : null;
        if (id != null)
          myQueue.RemoveAt(0);
        return id != null;
      }
    }

    private sealed class SortClient : AsyncCommitClientBase
    {
      private readonly NodeChildrenSortingService myService;

      public SortClient(NodeChildrenSortingService service) : base(service.myLifetime, service.mySortEvent, service.myLocks)
      {
        myService = service;
      }

      protected override void Run()
      {
        while (myService.TryDequeue(out var id))
        {
          using (myService.myBackendLock.UsingWriting())
            myService.mySorter.Sort(id);
          // An interruption throws after the current node is sorted, and the ids not yet dequeued
          // stay in the list.
          InterruptableActivityCookie.CheckAndThrow();
        }
      }
    }
  }
}
