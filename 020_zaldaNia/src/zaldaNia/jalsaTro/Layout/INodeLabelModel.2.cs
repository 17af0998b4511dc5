/*
 * Node counterpart of IEdgeLabelModel. It maps a label size, a node layout and a parameter to an
 * oriented box, lists placements as a DoublyLinkedList, and builds a parameter back from a given
 * box. DefaultParameter gives the starting value.
 */
namespace zaldaNia.jalsaTro.Layout
{
  using zaldaNia.jalsaTro.Algorithms;
  using zaldaNia.jalsaTro.Algorithms.Geometry;

  public interface INodeLabelModel
  {
    object DefaultParameter { get; }

    zaldaNia.jalsaTro.Algorithms.Geometry.OrientedRectangle CalculateLabelBox(zaldaNia.jalsaTro.Algorithms.Geometry.Dimension2D labelSize, INodeLayout nodeLayout, object param);

    zaldaNia.jalsaTro.Algorithms.DoublyLinkedList CalculateLabelPlacement(INodeLabelLayout nl, INodeLayout nodeLayout);

    object CreateParameter(zaldaNia.jalsaTro.Algorithms.Geometry.OrientedRectangle labelBounds, INodeLayout nodeLayout);
  }
}
