namespace JetBrains.MelbeTra.Feature.Services.Tree.NewGroupingTree.Prototype
{
  /// <summary>Told of each parent whose children changed.</summary>
  public interface IStoredModelChildrenChangedNotifier
  {
    void Notify(NodeId parentId);
  }
}
