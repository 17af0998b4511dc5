/*
 * Declares how a folding view builds, updates and styles the dummy edges that stand in for master
 * edges between local nodes.
 */
using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.UI.Model {
  public interface IDummyEdgeFactory {

    /// <summary>
    /// The result may be null, so callers must check it before using the edge.
    /// </summary>
    [CanBeNull]
    IEdge AddDummyEdge([NotNull] IEdgeFactory callback, [NotNull] IFoldingView foldedGraph,
        [NotNull] IEdge masterEdge, [NotNull] INode localSourceNode, bool sourceDummy, 
        [NotNull] INode localTargetNode, bool targetDummy);

    /// <summary>
    /// Both the update and the appearance step receive the full list of master edges that the dummy
    /// edge represents.
    /// </summary>
    void UpdateDummyEdge([NotNull] IEdgeEditor callback, [NotNull] IFoldingView foldedGraph,
        [NotNull] IEdge localDummyEdge, [NotNull] System.Collections.Generic.IList<IEdge>masterEdges);

    void CreateDummyEdgeAppearance([NotNull] IEdgeEditor callback, [NotNull] IFoldingView foldedGraph,
        [NotNull] IEdge localDummyEdge, [NotNull] System.Collections.Generic.IList<IEdge> masterEdges);
  }
}
