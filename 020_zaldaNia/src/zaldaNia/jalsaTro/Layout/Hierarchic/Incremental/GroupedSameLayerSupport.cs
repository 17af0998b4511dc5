namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	/// <summary>
	/// The steps of the run around same-layer edges inside groups (the grouped layerer's
	/// <c>CreateGroupedSameLayerSupport</c>), each called once at its point of the run.
	/// </summary>
	internal abstract class GroupedSameLayerSupport
	{
		internal abstract void AfterLayering(LayoutGraph graph, ILayerList layers, IItemDataProvider ldp, ILayeredItemFactory itemFactory);

		internal abstract void AfterLayerArrangement(LayoutGraph graph, ILayerList layers, IItemDataProvider ldp, ILayeredItemFactory itemFactory);

		internal abstract void AfterNodePlacement(LayoutGraph graph, ILayerList layers, IItemDataProvider ldp, ILayeredItemFactory itemFactory);

		internal abstract void OptimizeNodePositions(LayoutGraph graph, ILayerList layers, IItemDataProvider ldp);

		internal abstract void BeforeEdgeRouting(LayoutGraph graph, ILayerList layers, IItemDataProvider ldp, ILayeredItemFactory itemFactory);

		internal abstract void AfterEdgeRouting(LayoutGraph graph, ILayerList layers, IItemDataProvider ldp, ILayeredItemFactory itemFactory);

		internal abstract void Cleanup(LayoutGraph graph, ILayerList layers, IItemDataProvider ldp, ILayeredItemFactory itemFactory);
	}
}
