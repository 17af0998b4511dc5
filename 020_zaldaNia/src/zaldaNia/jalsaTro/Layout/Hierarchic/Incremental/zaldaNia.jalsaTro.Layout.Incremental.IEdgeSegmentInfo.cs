/*
 * A read-only description of an edge for incremental layout: its EdgeKind, associated node and
 * edge, source and target port constraints with candidate collections, group ids, and the reversal
 * and same-layer flags.
 */
using zaldaNia.jalsaTro.Algorithms;

namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental {
    /// <summary>
    /// General information about an edge including the type of the edge.
    /// </summary>
    public interface IEdgeSegmentInfo {
        EdgeKind Type { get; }

        Node AssociatedNode { get; }

        Edge AssociatedEdge { get; }

        PortConstraint Spc { get; }

        zaldaNia.jalsaTro.Util.ICollection SourceCandidates { get; }

        PortConstraint Tpc { get; }

        zaldaNia.jalsaTro.Util.ICollection TargetCandidates { get; }

        object SourceGroup { get; }

        object TargetGroup { get; }

        object Group { get; }

        bool Reversed { get; }

        bool UpperSameLayerEdge { get; }

        EdgeConstraint ConstraintInfo { get; }

        /// <summary>
        /// This is the only settable member, so the fallback same-layer side can change after the
        /// info object exists.
        /// </summary>
        bool FallbackUpperSameLayerEdge { get; set; }
    }
}
