/*
 * Seven sbyte edge routing kinds, numbered 0 to 6; IEdgeRoutingInfo.Type returns one of them.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	public enum EdgeRoutingKind : sbyte
	{
		Normal = 0,
		SourceGroupNodeConnector = 1,
		TargetGroupNodeConnector = 2,
		GroupNodeInterconnector = 3,
		DirectSameLayerEdge = 4,
		NonDirectSameLayerEdge = 5,
		BorderEdge = 6,
	}
}
