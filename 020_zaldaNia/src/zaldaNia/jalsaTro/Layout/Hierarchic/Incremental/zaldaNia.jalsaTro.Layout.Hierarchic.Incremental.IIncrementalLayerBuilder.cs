using zaldaNia.jalsaTro.Algorithms;
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental {
	/// <summary>
	/// Interface for a strategy that builds the layers of a graph.
	/// </summary>
	public interface IIncrementalLayerBuilder {
		/// <summary>
		/// Builds the layers, using itemFactory to create helper items.
		/// </summary>
		void Build(LayoutGraph graph, ILayerList layers, ILayoutDataProvider ldp, IItemFactory itemFactory);
	}
}
