using zaldaNia.jalsaTro.Algorithms;
using AlgorithmLcl=zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Layout;
using zaldaNia.jalsaTro.Util;
using zaldaNia.jalsaTro.Util.Geom;
namespace zaldaNia.jalsaTro.Layout.Grouping
{
	/// <summary>
	/// Interface for calculators of group node bounds.
	/// </summary>
	public interface IGroupBoundsCalculator
	{
		/// <summary>
		/// Returns the bounds of the group node.
		/// </summary>
		/// <param name="graph">the graph containing the group node and its children</param>
		/// <param name="groupNode">the group node to calculate bounds of</param>
		/// <param name="children">the child node of the specified group node</param>
		/// <returns>the calculated bounds for the group node</returns>
		zaldaNia.jalsaTro.Util.Geom.BoundingRectangle
		CalculateBounds(LayoutGraph graph, zaldaNia.jalsaTro.Algorithms.Node groupNode, zaldaNia.jalsaTro.Algorithms.NodeList children);
	}
}
