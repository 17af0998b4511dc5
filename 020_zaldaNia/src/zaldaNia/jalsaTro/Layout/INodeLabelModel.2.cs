namespace zaldaNia.jalsaTro.Layout
{
  using zaldaNia.jalsaTro.Algorithms;
  using zaldaNia.jalsaTro.Algorithms.Geometry;

  /// <summary>
  /// CreateParameter takes a box and returns a parameter, the opposite direction of
  /// CalculateLabelBox.
  /// </summary>
  public interface INodeLabelModel
  {
    object DefaultParameter { get; }

    fmcpgrapdatierlbis CalculateLabelBox(sfklhncdsd labelSize, INodeLayout nodeLayout, object param);

    ectbh CalculateLabelPlacement(INodeLabelLayout nl, INodeLayout nodeLayout);

    object CreateParameter(fmcpgrapdatierlbis labelBounds, INodeLayout nodeLayout);
  }
}
