/*
 * Declares a factory for dummy edges in a folded graph: adding one for a master edge, then
 * configuring it and its appearance.
 */
using System.Collections.Generic;
using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.UI.Model {
    public interface IDummyEdgeFactory {
        /// <summary>
        /// May return null. Each end is given a local node plus a flag that marks whether that end
        /// is a dummy.
        /// </summary>
        [CanBeNull]
        IEdge AddDummyEdge([NotNull] IDummyEdgeCallback callback,
                           [NotNull] IFoldedGraph foldedGraph,
                           [NotNull] IEdge masterEdge,
                           [NotNull] INode localSourceNode, bool sourceDummy,
                           [NotNull] INode localTargetNode, bool targetDummy);
                             
        /// <summary>
        /// Takes exactly the same parameters as CreateDummyEdgeAppearance; both receive every
        /// master edge that the local dummy edge stands for.
        /// </summary>
        void ConfigureDummyEdge(
            [NotNull] IDummyEdgeEditor callback,
            [NotNull] IFoldedGraph foldedGraph, 
            [NotNull] IEdge localDummyEdge, 
            [NotNull] IList<IEdge> masterEdges);
        
        void CreateDummyEdgeAppearance(
            [NotNull] IDummyEdgeEditor callback,
            [NotNull] IFoldedGraph foldedGraph,
            [NotNull] IEdge localDummyEdge,
            [NotNull] IList<IEdge> masterEdges);
    }
}
