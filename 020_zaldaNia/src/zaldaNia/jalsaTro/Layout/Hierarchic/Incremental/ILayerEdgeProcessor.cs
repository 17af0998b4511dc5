using zaldaNia.jalsaTro.Algorithms;

namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental {
    /// <summary>
    /// Strategy interface for same layer edge integration.
    /// </summary>
    public interface ILayerEdgeProcessor {
        /// <param name="graph">the graph to work on.</param>
        /// <param name="ldp">the <see cref="ILayoutDataProvider"/> instance that maintains the layer indices.</param>
        void PrepareEdges(LayoutGraph graph, ILayoutDataProvider ldp);

        /// <summary>
        /// Informs that the specified edge has been reversed.
        /// </summary>
        void Reverse(LayoutGraph graph, ILayoutDataProvider ldp, Edge edge);

        /// <summary>
        /// Called after the edges have been prepared and processed, using the same ldp.
        /// </summary>
        void CleanupEdges(LayoutGraph graph, ILayoutDataProvider ldp);
    }
}
