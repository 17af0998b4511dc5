/*
 * Group edge styles with the non-contiguous values 0, 3 and 4, and a callback that computes a
 * group node's bounds from the graph, the group node and its child list.
 */
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Util.Geom;

namespace zaldaNia.jalsaTro.Layout.Grouping
{
  public enum GroupEdgeStyle : sbyte
  {
    Adopt = 0,
    Orthogonal = 3,
    Straightline = 4
  }

  public interface IGroupBoundsCalculator
  {
    GeomRect CalculateBounds(LayoutGraph graph, Node groupNode, NodeList children);
  }
}
