namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental {
	using zaldaNia.jalsaTro.Algorithms;
	using zaldaNia.jalsaTro.Util;
	/// <summary>
	/// Builds the layered hierarchy from the graph into the given layers.
	/// </summary>
	public interface IIncrementalHierarchyBuilder {
		void Build(LayoutGraph graph, ILayerList layers, ILayoutDataProvider ldp, IHierarchicItemFactory itemFactory);
	}
}
