namespace JetBrains.MelbeTra.Feature.Services.Tree.NewGroupingTree.Prototype
{
  /// <summary>The view models of the stored nodes.</summary>
  public interface INodeViewModelStorage
  {
    /// <summary>The node's view model (a placeholder while it is not calculated yet); null for a node not stored.</summary>
    INodeViewModel TryGetViewModel(NodeId id);

    /// <summary>Renders the node's view model and keeps it; null for a node not stored.</summary>
    INodeViewModel CalculateViewModel(NodeId id);
  }
}
