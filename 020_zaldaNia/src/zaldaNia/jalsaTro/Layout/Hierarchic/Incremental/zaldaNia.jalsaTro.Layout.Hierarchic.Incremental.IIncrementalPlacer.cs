using zaldaNia.jalsaTro.Algorithms;
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental {
    /// <summary>
    /// Strategy interface for placing the nodes of the given layers.
    /// </summary>
    public interface IIncrementalPlacer {
        /// <summary>
        /// Assigns coordinates to the nodes of the given layers, using the layout data from ldp.
        /// </summary>
        void PlaceNodes(LayoutGraph graph, ILayerList layers, ILayoutDataProvider ldp);
    }
}
