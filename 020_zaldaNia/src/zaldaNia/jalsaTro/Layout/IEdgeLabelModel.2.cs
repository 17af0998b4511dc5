namespace zaldaNia.jalsaTro.Layout
{
  using zaldaNia.jalsaTro.Algorithms;
  using zaldaNia.jalsaTro.Algorithms.Geometry;

  /// <summary>
  /// Works like the node label model, but every call also needs the source and target node layouts
  /// of the edge.
  /// </summary>
  public interface IEdgeLabelModel
  {
    object DefaultParameter { get; }

    fmcpgrapdatierlbis CalculateLabelBox(sfklhncdsd labelSize, IEdgeLayout edgeLayout, INodeLayout sourceLayout, INodeLayout targetLayout, object param);

    ectbh CalculateLabelPlacement(IEdgeLabelLayout labelLayout, IEdgeLayout edgeLayout, INodeLayout sourceLayout, INodeLayout targetLayout);

    object CreateParameter(fmcpgrapdatierlbis labelBounds, IEdgeLayout edgeLayout, INodeLayout sourceLayout, INodeLayout targetLayout);
  }
}
