namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental {
	/// <summary>
	/// Stage applied during incremental layout
	/// </summary>
	public interface IIncrementalStage {
		/// <summary>
		/// Takes the same parameter list as IIncrementalLayering.Apply.
		/// </summary>
		void Process(LayoutGraph graph, ILayerList layers, ILayoutDataProvider ldp, IIncrementalItemFactory itemFactory);
	}
}
