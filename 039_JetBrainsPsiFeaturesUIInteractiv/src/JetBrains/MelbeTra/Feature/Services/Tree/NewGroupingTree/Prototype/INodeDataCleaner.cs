namespace JetBrains.MelbeTra.Feature.Services.Tree.NewGroupingTree.Prototype
{
  /// <summary>Drops what is stored of a node removed from the tree.</summary>
  public interface INodeDataCleaner
  {
    void CleanData(NodeId id);
  }
}
