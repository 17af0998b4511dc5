/*
 * Edge label model. It turns a label size, the edge and end-node layouts and a model parameter
 * into an oriented label box. It lists placements as a DoublyLinkedList and builds a parameter
 * from a given box, which is the reverse direction of CalculateLabelBox. DefaultParameter supplies
 * a starting parameter.
 */
namespace zaldaNia.jalsaTro.Layout
{
  using zaldaNia.jalsaTro.Algorithms;
  using zaldaNia.jalsaTro.Algorithms.Geometry;

  public interface IEdgeLabelModel
  {
    object DefaultParameter { get; }

    zaldaNia.jalsaTro.Algorithms.Geometry.OrientedRectangle CalculateLabelBox(zaldaNia.jalsaTro.Algorithms.Geometry.Dimension2D labelSize, IEdgeLayout edgeLayout, INodeLayout sourceLayout, INodeLayout targetLayout, object param);

    zaldaNia.jalsaTro.Algorithms.DoublyLinkedList CalculateLabelPlacement(IEdgeLabelLayout labelLayout, IEdgeLayout edgeLayout, INodeLayout sourceLayout, INodeLayout targetLayout);

    object CreateParameter(zaldaNia.jalsaTro.Algorithms.Geometry.OrientedRectangle labelBounds, IEdgeLayout edgeLayout, INodeLayout sourceLayout, INodeLayout targetLayout);
  }
}
