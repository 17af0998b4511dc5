using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Util.Geom;
namespace zaldaNia.jalsaTro.Layout.Grouping {
	/// <summary>
	/// Strategy to use for calculating the bounding box of a group node cluster. 
	/// </summary>
	public interface IGroupBoundsCalculator 
	{
		/// <summary>
		/// Computes the bounds of a group node from its children.
		/// </summary>
		RectangleBase CalculateBounds(LayoutGraph graph, Node groupNode, NodeList children);
	}
}
