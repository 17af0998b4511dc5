using zaldaNia.Support;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Drawing;
using Size = System.Windows.Size;
using Point = System.Windows.Point;
using System.Diagnostics.CodeAnalysis;

namespace zaldaNia.jalsaTro.UI.Model {

  /// <summary>
  /// Creates and maintains the dummy edges of a folded graph.
  /// </summary>
  /// <seealso cref="IGraph"/>
  /// <seealso cref="IFoldedGraph"/>
  public interface IDummyEdgeFactory
  {

    /// <summary>
    /// Adds a dummy edge that represents the given master edge to the folded graph.
    /// </summary>
    /// <param name="callback">The factory that creates the edge. The value cannot be <see langword="null"/>.</param>
    /// <param name="foldedGraph">The local view that removes all folded groups. The value cannot be <see langword="null"/>.</param>
    /// <param name="masterEdge">The master edge that the dummy edge represents. The value cannot be <see langword="null"/>.</param>
    /// <param name="localSourceNode">The local source node of the dummy edge. The value cannot be <see langword="null"/>.</param>
    /// <param name="sourceDummy">Whether the source end of the edge is a dummy.</param>
    /// <param name="localTargetNode">The local target node of the dummy edge. The value cannot be <see langword="null"/>.</param>
    /// <param name="targetDummy">Whether the target end of the edge is a dummy.</param>
    /// <returns>The edge that was added as a dummy edge.</returns>
    [CanBeNull]
    IEdge AddDummyEdge([NotNull] IEdgeFactory callback, [NotNull] IFoldedGraph foldedGraph, [NotNull] IEdge masterEdge, [NotNull] INode localSourceNode,
                                            bool sourceDummy, [NotNull] INode localTargetNode, bool targetDummy);

    /// <summary>
    /// Binds the given master edges to the given local dummy edge.
    /// </summary>
    /// <param name="callback">The controller instance</param>
    /// <param name="foldedGraph">This graph.</param>
    /// <param name="localDummyEdge">The local dummy edge.</param>
    /// <param name="masterEdges">The list of master edges of the given local dummy edge.</param>
    void BindMasterEdges([NotNull] IDummyEdgeCallback callback, [NotNull] IFoldedGraph foldedGraph,
                                   [NotNull] IEdge localDummyEdge, [NotNull] System.Collections.Generic.IList<IEdge> masterEdges);

    /// <summary>
    /// Refreshes the edge appearance of a dummy edge with the master edge's appearance.
    /// </summary>
    /// <param name="callback">The controller instance.</param>
    /// <param name="foldedGraph">This graph.</param>
    /// <param name="localDummyEdge">The local edge that serves as a disguise.</param>
    /// <param name="masterEdges">The list of master edges to merge.</param>
    void CreateDummyEdgeAppearance([NotNull] IDummyEdgeCallback callback, [NotNull] IFoldedGraph foldedGraph,
                                   [NotNull] IEdge localDummyEdge, [NotNull] System.Collections.Generic.IList<IEdge> masterEdges);
  }
}
