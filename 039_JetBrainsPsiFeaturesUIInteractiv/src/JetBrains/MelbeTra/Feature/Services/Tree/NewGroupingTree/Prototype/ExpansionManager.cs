namespace JetBrains.MelbeTra.Feature.Services.Tree.NewGroupingTree.Prototype
{
  /// <summary>
  /// Keeps the nodes' expanded states; a node expanded whose children are not sorted yet has them sorted.
  /// </summary>
  public class ExpansionManager<T> : IExpansionManager where T : INodeViewModel
  {
    private readonly StoredModel<T> myStoredModel;
    private readonly NodeChildrenSortingService mySortingService;

    public ExpansionManager(StoredModel<T> storedModel, NodeChildrenSortingService sortingService)
    {
      myStoredModel = storedModel;
      mySortingService = sortingService;
    }

    public void Expand(NodeId id)
    {
      if (myStoredModel.NodeStates.TryGetValue(id, out var state))
        state.Expanded = true;
      if (!myStoredModel.NodesChildren.Get(id).ChildrenSorted)
        mySortingService.Queue(id);
    }

    public void Collapse(NodeId id)
    {
      if (myStoredModel.NodeStates.TryGetValue(id, out var state))
        state.Expanded = false;
    }
  }
}
