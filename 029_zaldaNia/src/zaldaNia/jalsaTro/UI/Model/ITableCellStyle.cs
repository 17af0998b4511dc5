using System.Collections.Generic;
using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.UI.Model
{
  /// <summary>
  /// Creates the dummy edges of a folded graph that stand in for one or more master edges.
  /// </summary>
  public interface IDummyEdgeFactory
  {
    /// <summary>
    /// Returns null when no dummy edge should be created for the master edge. The flags tell
    /// whether each local end node is a dummy node.
    /// </summary>
    [CanBeNull]
    IEdge AddDummyEdge([NotNull]IDummyEdgeCallback callback, [NotNull]IFoldedGraph foldedGraph, [NotNull]IEdge masterEdge, [NotNull]INode localSourceNode, bool sourceDummy, [NotNull]INode localTargetNode, bool targetDummy);

    /// <summary>
    /// Links a dummy edge to all master edges it represents; a single dummy edge can stand for
    /// several master edges.
    /// </summary>
    void LinkMasterEdges([NotNull]IDummyCallback callback, [NotNull]IFoldedGraph foldedGraph, [NotNull]IEdge localDummyEdge, [NotNull]IList<IEdge> masterEdges);

    /// <summary>
    /// Fills in style and layout for a dummy edge that stands for the given master edges.
    /// </summary>
    void CreateDummyEdgeAppearance([NotNull]IDummyCallback callback, [NotNull]IFoldedGraph foldedGraph, [NotNull]IEdge localDummyEdge, [NotNull]IList<IEdge> masterEdges);
  }


  /// <summary>
  /// Links the dummy nodes of a folded graph to the master nodes they represent.
  /// </summary>
  public interface IDummyNodeLinker
  {
    /// <summary>
    /// Links a dummy node to its master node.
    /// </summary>
    /// <param name="callback">The appearance to fill.</param>
    /// <param name="foldedGraph">The folded graph.</param>
    /// <param name="dummyNode">The dummy node.</param>
    /// <param name="masterNode">The master node represented by the dummy node.</param>
    void LinkDummyNode(IFoldedNodeAppearance callback, IFoldedGraph foldedGraph, INode dummyNode, INode masterNode);

    /// <summary>
    /// Validates and links a dummy node to its master node.
    /// </summary>
    /// <param name="callback">The appearance to fill.</param>
    /// <param name="foldedGraph">The folded graph.</param>
    /// <param name="dummyNode">The dummy node.</param>
    /// <param name="masterNode">The master node represented by the dummy node.</param>
    void ValidateAndLinkDummyNode([NotNull]IFoldedNodeAppearance callback, [NotNull]IFoldedGraph foldedGraph, [NotNull]INode dummyNode, [NotNull]INode masterNode);
  }
}
