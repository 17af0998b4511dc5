/*
 * Declares the edge style choices for grouped layout, whose explicit values skip 1 and 2. It also
 * declares a callback that computes a group node's bounds from the graph, the group node and its
 * children.
 */
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Util.Geom;
namespace zaldaNia.jalsaTro.Layout.Grouping {
    public enum GroupingEdgeStyle : sbyte {
        Adopt = 0,
        Orthogonal = 3,
        Straightline = 4
    }

    public interface IGroupBoundsCalculator {
        Rectangle2D CalculateBounds(IGraph graph, Node groupNode, NodeList children);
    }
}
