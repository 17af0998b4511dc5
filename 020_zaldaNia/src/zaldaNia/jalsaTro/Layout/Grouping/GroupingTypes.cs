/*
 * Group edge styles and a contract that computes a group node's bounds from its child nodes,
 * returning a RectangleBase.
 */
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Util.Geom;

namespace zaldaNia.jalsaTro.Layout.Grouping
{
	public enum GroupEdgeStyle : sbyte
	{
		Adopt = 0,
		Orthogonal = 3,
		Straightline = 4,
	}

	public interface IGroupBoundsCalculator
	{
		RectangleBase CalculateBounds(LayoutGraph graph, Node groupNode, NodeList children);
	}
}
