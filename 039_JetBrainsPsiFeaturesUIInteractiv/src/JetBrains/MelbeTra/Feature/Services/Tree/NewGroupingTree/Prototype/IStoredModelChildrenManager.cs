namespace JetBrains.MelbeTra.Feature.Services.Tree.NewGroupingTree.Prototype
{
  /// <summary>The stored model as the tree model tells it of its children: added, removed, all cleared.</summary>
  public interface IStoredModelChildrenManager
  {
    /// <summary>A null parent is the root.</summary>
    void OnChildAdded(object childDataValue, NodeId id, NodeId parentId);

    void OnChildRemoved(object childDataValue, NodeId id, NodeId parentId);

    void Clear();
  }
}
