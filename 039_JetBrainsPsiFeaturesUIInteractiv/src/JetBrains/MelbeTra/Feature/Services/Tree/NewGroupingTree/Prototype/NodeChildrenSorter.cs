using JetBrains.Util.Concurrency;

namespace JetBrains.MelbeTra.Feature.Services.Tree.NewGroupingTree.Prototype
{
  /// <summary>
  /// Sorts a node's children by their view models (calculated where they are not yet), under the stored model's lock,
  /// and has the view shown them.
  /// </summary>
  public class NodeChildrenSorter
  {
    private readonly ISync myWriteLock;
    private readonly ModelChildrenCollection myChildren;
    private readonly INodeViewModelStorage myStorage;
    private readonly NodeChildrenRefreshService myRefreshService;

    public NodeChildrenSorter(ISync writeLock, ModelChildrenCollection children, INodeViewModelStorage storage, NodeChildrenRefreshService refreshService)
    {
      myWriteLock = writeLock;
      myChildren = children;
      myStorage = storage;
      myRefreshService = refreshService;
    }

    public void Sort(NodeId parentId)
    {
      myWriteLock.AssertWriteAccess();
      var children = myChildren.Get(parentId);
      children.Sort();
      children.ChildrenSorted = true;
      myRefreshService.Refresh(parentId);
    }
  }
}
