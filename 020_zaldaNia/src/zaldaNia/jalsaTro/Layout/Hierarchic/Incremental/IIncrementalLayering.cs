/*
 * A single Apply step receives the graph, the layers, the data provider and the item factory
 * together.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental {
	public interface IIncrementalLayering {
		void Apply(LayoutGraph graph, ILayerList layers, ILayoutDataProvider ldp, IIncrementalItemFactory itemFactory);
	}
}
