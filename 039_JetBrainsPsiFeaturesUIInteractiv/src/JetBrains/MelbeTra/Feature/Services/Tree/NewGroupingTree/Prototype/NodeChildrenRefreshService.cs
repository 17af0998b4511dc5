using JetBrains.Application.Threading;
using JetBrains.DataFlow;

namespace JetBrains.MelbeTra.Feature.Services.Tree.NewGroupingTree.Prototype
{
  /// <summary>
  /// Shows the view a node's children as they are now: on the main thread, under the tree model's and the stored
  /// model's locks, the children removed are cleaned from the stored model and the children are published.
  /// </summary>
  public class NodeChildrenRefreshService
  {
    private readonly Lifetime myLifetime;
    private readonly IPrototypeTreeModelLock myBackendLock;
    private readonly TreeModelLockWrapper myTreeLock;
    private readonly IShellLocks myLocks;
    private readonly ModelChildrenCollection myChildren;
    private readonly INodeDataCleaner myCleaner;

    public NodeChildrenRefreshService(Lifetime lifetime, IPrototypeTreeModelLock backendLock, TreeModelLockWrapper treeLock, IShellLocks locks,
      ModelChildrenCollection children, INodeDataCleaner cleaner)
    {
      myLifetime = lifetime;
      myBackendLock = backendLock;
      myTreeLock = treeLock;
      myLocks = locks;
      myChildren = children;
      myCleaner = cleaner;
    }

    public void Refresh(NodeId parentId) => myLocks.ExecuteOrQueue(myLifetime, "NodeChildrenRefreshService.Refresh", () =>
    {
      using (myTreeLock.UsingWriting())
      using (myBackendLock.UsingWriting())
      {
        var children = myChildren.Get(parentId);
        foreach (var removed in children.TakeRemoved())
          myCleaner.CleanData(removed);
        children.Publish();
      }
    });
  }
}
