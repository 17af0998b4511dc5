/*
 * Stage that connects a source layer list to a target layer list within a graph, given the layout
 * data provider.
 */
using System;using zaldaNia.jalsaTro.Algorithms;

namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental {
    public interface IInterLayerStage{ void ConnectLayers(LayoutGraph graph, ILayoutDataProvider ldp, ILayerList srcLayers, ILayerList targetLayers); }
}
