/*
 * Pairs a node id with its not-yet-calculated view model, as pushed onto the rendering stack for
 * later calculation.
 */
namespace JetBrains.MelbeTra.Feature.Services.Tree.NewGroupingTree.Prototype
{
  public class NodeWithAutomation
  {
    public NodeWithAutomation(NodeId id, NotCalculatedViewModel notCalculatedViewModel)
    {
      Id = id;
      NotCalculatedViewModel = notCalculatedViewModel;
    }

    public NodeId Id { get; private set; }
    public NotCalculatedViewModel NotCalculatedViewModel { get; private set; }
  }
}
