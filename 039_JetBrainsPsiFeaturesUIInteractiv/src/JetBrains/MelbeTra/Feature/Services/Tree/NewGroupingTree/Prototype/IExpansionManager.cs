namespace JetBrains.MelbeTra.Feature.Services.Tree.NewGroupingTree.Prototype
{
  /// <summary>Follows the nodes that the view expands and collapses.</summary>
  public interface IExpansionManager
  {
    void Expand(NodeId id);

    void Collapse(NodeId id);
  }
}
