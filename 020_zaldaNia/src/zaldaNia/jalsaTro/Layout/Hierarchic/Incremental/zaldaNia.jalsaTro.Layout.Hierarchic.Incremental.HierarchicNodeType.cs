/*
 * Sixteen sbyte-backed node kinds for the hierarchic layout, numbered in declaration order from
 * Normal at 0 to ProxyForEdgeAtGroup at 15.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	public enum HierarchicNodeType : sbyte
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
		ProxyForEdgeAtGroup,
	}
}
