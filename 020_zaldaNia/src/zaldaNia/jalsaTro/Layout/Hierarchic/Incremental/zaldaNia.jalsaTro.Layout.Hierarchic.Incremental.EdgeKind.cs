using zaldaNia.jalsaTro.Algorithms;
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental {
	/// <summary>
	/// Special edge type as defined by
	/// <see cref="IEdgeSegmentInfo.Type"/>.
	/// </summary>
	public enum EdgeKind : sbyte {
		/// <summary>
		/// Normal edges have the value 0; the other kinds mark group or same-layer helpers.
		/// </summary>
		Normal = 0,

		SourceGroupNodeConnector = 1,

		TargetGroupNodeConnector = 2,

		GroupNodeInterconnector = 3,

		DirectSameLayerEdge = 4,

		NonDirectSameLayerEdge = 5,

		BorderEdge = 6
	}
}
