/*
 * Single-method stage applied to a graph, its layer list and the layout data provider.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental {
    public interface ILayerStage{ void Apply(LayoutGraph graph, ILayerList layers, ILayoutDataProvider ldp); }
}
