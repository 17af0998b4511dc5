using System.Windows;

namespace JetBrains.MelbeTra.Feature.Services.Tree.NewGroupingTree.Prototype
{
  /// <summary>
  /// What the view sees of a node of the stored model: its id (the value it hands back), and its view, as the rendering
  /// service gives it.
  /// </summary>
  public class TreeModelNodeWrapper : IRefreshableViewModel
  {
    private readonly NodeRenderingService myRenderingService;

    public TreeModelNodeWrapper(NodeId id, NodeRenderingService renderingService)
    {
      Id = id;
      myRenderingService = renderingService;
    }

    public NodeId Id { get; }

    public object DataValue => Id;

    public UIElement View => myRenderingService.GetView(Id, this);

    public override string ToString() => Id.ToString();
  }
}
