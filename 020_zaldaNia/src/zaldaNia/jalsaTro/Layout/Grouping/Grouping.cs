/*
 * Declares a contract that computes a group node's bounds from the layout graph and the group's
 * child list, and the styles for laying out groups.
 */
namespace zaldaNia.jalsaTro.Layout.Grouping
{
    using zaldaNia.jalsaTro.Algorithms;

    public interface IGroupBoundsCalculator
    {
        zaldaNia.jalsaTro.Util.Geom.GroupBounds CalculateBounds(LayoutGraph graph, Node groupNode, NodeList children);
    }

    public enum GroupLayoutStyle : sbyte
    {
        Adopt = 0,
        Orthogonal = 3,
        Straightline = 4,
    }
}
