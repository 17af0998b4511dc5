/*
 * Read-only view of one incremental hierarchic item: its edge type, its associated node or edge,
 * the port constraints and candidates at each end, its group membership, its reversal and
 * same-layer flags, and its orientation. FallbackUpperSameLayerEdge is the only member that also
 * has a setter.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
  using zaldaNia.jalsaTro.Algorithms;
  using zaldaNia.jalsaTro.Util;

  public interface IIncrementalItem
  {
    HierarchicEdgeType Type { get; }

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

    ospfrdpplintpertqjrn Orientation { get; }

    bool FallbackUpperSameLayerEdge { get; set; }
  }
}
