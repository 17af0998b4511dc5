/*
 * Seven sbyte-backed edge kinds, numbered 0 to 6; Normal holds zero and is the default.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental {
	public enum EdgeKind : sbyte {
		Normal = 0,
		SourceGroupNodeConnector = 1,
		TargetGroupNodeConnector = 2,
		GroupNodeInterconnector = 3,
		DirectSameLayerEdge = 4,
		NonDirectSameLayerEdge = 5,
		BorderEdge = 6
	}
}
