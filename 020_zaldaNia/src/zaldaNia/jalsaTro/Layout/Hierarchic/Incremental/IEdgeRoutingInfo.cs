/*
 * Read-only routing record for one edge, returned by ILayoutDataProvider.GetEdgeData and by the
 * item factory. It holds the routing kind, the associated node and edge, a port constraint and
 * candidate set for each end, group ids, flags and routing details.
 */
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Util;

namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	public interface IEdgeRoutingInfo
	{
		EdgeRoutingKind Type { get; }
		Node AssociatedNode { get; }
		Edge AssociatedEdge { get; }
		PortConstraint SourcePortConstraint { get; }
		ICollection SourceCandidates { get; }
		PortConstraint TargetPortConstraint { get; }
		ICollection TargetCandidates { get; }
		object SourceGroup { get; }
		object TargetGroup { get; }
		object Group { get; }
		bool Reversed { get; }
		bool UpperSameLayerEdge { get; }
		EdgeRoutingDetails RoutingDetails { get; }
		/// <summary>
		/// The only member with a setter; every other member is read-only.
		/// </summary>
		bool FallbackUpperSameLayerEdge { get; set; }
	}
}
