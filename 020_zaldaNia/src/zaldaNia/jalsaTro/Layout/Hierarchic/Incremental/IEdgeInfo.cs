/*
 * Read-only view of an edge's layout data: its type, the node or edge it stands for, source and
 * target port constraints and candidates, its groups, reversal and same-layer state.
 * FallbackUpperSameLayerEdge is the only settable member.
 */
using System;
using System.Collections;
using zaldaNia.jalsaTro.Algorithms;
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	public interface IEdgeInfo
	{
		EdgeInfoType Type
		{ get; }
		Node AssociatedNode
		{ get; }
		Edge AssociatedEdge
		{ get; }
		PortConstraint Spc
		{ get; }
		zaldaNia.jalsaTro.Util.ICollection SourceCandidates
		{ get; }
		PortConstraint Tpc
		{ get; }
		zaldaNia.jalsaTro.Util.ICollection TargetCandidates
		{ get; }
		Object SourceGroup
		{ get; }
		Object TargetGroup
		{ get; }
		Object Group
		{ get; }
		bool Reversed
		{ get; }
		bool UpperSameLayerEdge
		{ get; }
		SameLayerInfoType SameLayerInfo
		{ get; }
		bool FallbackUpperSameLayerEdge
		{ get; set; }
	}
}
