using zaldaNia.jalsaTro.Algorithms;

namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental {
    /// <summary>
    /// Interface for merging the source and target layer lists of a layer
    /// structure to a common layer structure.
    /// </summary>
    public interface ILayerConnector {
        /// <summary>
        /// Merges the source and target layer lists into one structure.
        /// </summary>
        void ConnectLayers(LayoutGraph graph, ILayoutDataProvider ldp, ILayerList srcLayers, ILayerList targetLayers);
    }
}
