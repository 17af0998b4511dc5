/*
 * Seven sbyte-backed item kinds, numbered 0 to 6, covering normal items, group connectors,
 * same-layer edges and border edges.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	public enum LayerItemKind : sbyte
	{
		Normal,
		SourceGroupNodeConnector,
		TargetGroupNodeConnector,
		GroupNodeInterconnector,
		DirectSameLayerEdge,
		NonDirectSameLayerEdge,
		BorderEdge
	}
}
