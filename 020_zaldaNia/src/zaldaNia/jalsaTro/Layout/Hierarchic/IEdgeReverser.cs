/*
 * Takes a graph, a per-node layer map and a ppahagme collector for reversed edges, and returns an
 * int.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic
{
  using zaldaNia.jalsaTro.Algorithms;

  public interface IEdgeReverser
  {
    int ReverseEdges(LayoutGraph g, INodeMap layer, ppahagme reversedEdges);
  }
}
