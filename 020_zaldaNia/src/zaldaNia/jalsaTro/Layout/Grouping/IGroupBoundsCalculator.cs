namespace zaldaNia.jalsaTro.Layout.Grouping {
	/// <summary>
	/// Declares one method that returns a MutableRectangle for a group node from the LayoutGraph
	/// and its child NodeList.
	/// </summary>
	public interface IGroupBoundsCalculator {
		zaldaNia.jalsaTro.Util.Geom.MutableRectangle CalculateBounds(LayoutGraph graph, zaldaNia.jalsaTro.Algorithms.Node groupNode, zaldaNia.jalsaTro.Algorithms.NodeList children);
	}
}
