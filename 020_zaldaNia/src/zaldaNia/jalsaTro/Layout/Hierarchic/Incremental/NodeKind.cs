/*
 * Kinds of layout node, as sbyte values 0 to 15. The layer spacing calculator compares a node's
 * Type against Bend.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	public enum NodeKind : sbyte
	{
		Normal = 0,
		Bend = 1,
		SideProxy = 2,
		SameLayerSideProxy = 3,
		Label = 4,
		Group = 5,
		SourceGroupNode = 6,
		TargetGroupNode = 7,
		SourceBackloopProxy = 8,
		TargetBackloopProxy = 9,
		SameLayerCenterNode = 10,
		DistanceNode = 11,
		GroupBegin = 12,
		GroupEnd = 13,
		GroupLayerDummy = 14,
		ProxyForEdgeAtGroup = 15,
	}
}
