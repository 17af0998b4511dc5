using zaldaNia.jalsaTro.Util;

namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	/// <summary>
	/// The default support of same-layer edges inside groups. Its steps do nothing: the run reads
	/// nothing back from them. They return nothing, and what the run reads after each (the layers
	/// and their order, the node positions, the routes) is already made by the stages around them:
	/// the same-layer edge handler keeps those edges out of sequencing and placement and routes
	/// them when it restores them, the group layering manager keeps the groups' nodes together, and
	/// <see cref="OptimizeNodePositions"/>, which gets the rest of the time budget, only improves
	/// positions the node placer has already given. The item factory holds it but never calls it.
	/// It takes the layerer's properties and a time budget as the run hands them on.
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
