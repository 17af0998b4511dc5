namespace zaldaNia.jalsaTro.Layout.Hierarchic {
	using zaldaNia.jalsaTro.Algorithms;
	using zaldaNia.jalsaTro.Util;
	/// <summary>
	/// Counts crossings for a given layering; reversedEdges lists the edges turned against the
	/// flow.
	/// </summary>
	public interface ICrossingCounter {
		int CountCrossings(LayoutGraph g, zaldaNia.jalsaTro.Algorithms.INodeMap layer, zaldaNia.jalsaTro.Algorithms.EdgeList reversedEdges);
	}
}
