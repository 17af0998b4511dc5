namespace JetBrains.MelbeTra.Feature.Services.Tree.NewGroupingTree.Prototype
{
  /// <summary>Renders the view model of a node from its data value.</summary>
  public interface INodeViewModelRenderer<out T> where T : INodeViewModel
  {
    T Render(NodeId id, object dataValue);
  }
}
