using zaldaNia.jalsaTro.Util;

namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	/// <summary>
	/// The default support of same-layer edges inside groups: the same-layer edge handler keeps
	/// those edges out of sequencing and placement and routes them when it restores them, and the
	/// group layering manager keeps the groups' nodes together, so its steps leave the layers and
	/// positions as they are. It takes the layerer's properties and a time budget as the run hands
	/// them on.
	/// </summary>
	internal sealed class GroupedSameLayerHandler : GroupedSameLayerSupport
	{
		private readonly FlatEdgeHandler sameLayerEdges;

		private readonly GroupLayeringManager grouping;

		private DataMap properties;

		private long maximalDuration = long.MaxValue;

		internal GroupedSameLayerHandler(FlatEdgeHandler sameLayerEdges, GroupLayeringManager grouping)
		{
			this.sameLayerEdges = sameLayerEdges;
			this.grouping = grouping;
		}

		internal void SetProperties(DataMap properties)
		{
			this.properties = properties;
		}

		internal void SetMaximalDuration(long duration)
		{
			maximalDuration = duration;
		}

		internal override void AfterLayering(LayoutGraph graph, ILayerList layers, IItemDataProvider ldp, ILayeredItemFactory itemFactory)
		{
		}

		internal override void AfterLayerArrangement(LayoutGraph graph, ILayerList layers, IItemDataProvider ldp, ILayeredItemFactory itemFactory)
		{
		}

		internal override void AfterNodePlacement(LayoutGraph graph, ILayerList layers, IItemDataProvider ldp, ILayeredItemFactory itemFactory)
		{
		}

		internal override void OptimizeNodePositions(LayoutGraph graph, ILayerList layers, IItemDataProvider ldp)
		{
		}

		internal override void BeforeEdgeRouting(LayoutGraph graph, ILayerList layers, IItemDataProvider ldp, ILayeredItemFactory itemFactory)
		{
		}

		internal override void AfterEdgeRouting(LayoutGraph graph, ILayerList layers, IItemDataProvider ldp, ILayeredItemFactory itemFactory)
		{
		}

		internal override void Cleanup(LayoutGraph graph, ILayerList layers, IItemDataProvider ldp, ILayeredItemFactory itemFactory)
		{
		}
	}
}
