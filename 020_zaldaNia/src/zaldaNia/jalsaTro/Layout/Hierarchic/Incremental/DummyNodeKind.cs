/*
 * Sixteen sbyte-backed kinds, numbered 0 to 15, that tell dummy nodes apart, such as bends,
 * proxies, labels and group markers.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	public enum DummyNodeKind : sbyte
	{
		Normal,
		Bend,
		SideProxy,
		SameLayerSideProxy,
		Label,
		Group,
		SourceGroupNode,
		TargetGroupNode,
		SourceBackloopProxy,
		TargetBackloopProxy,
		SameLayerCenterNode,
		DistanceNode,
		GroupBegin,
		GroupEnd,
		GroupLayerDummy,
		ProxyForEdgeAtGroup
	}
}
