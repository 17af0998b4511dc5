using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Util;

namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	/// <summary>
	/// The run's edge duplication step (the grouped layerer's <c>CreateEdgeRouteCalculator</c>):
	/// the run asks it for copies of edges before sequencing and has the nodes of the copies
	/// removed after routing. The run reads back only the nodes <see cref="CollectDuplicates"/>
	/// puts in its set, to remove them; no key, property or setting asks for a copy of an edge
	/// (the item factory holds this step but never calls it), so it makes none and collects none,
	/// and the nodes handed back are removed from the graph.
	/// </summary>
	internal sealed class EdgeDuplicator
	{
		private LayerSequenceCalculator sequenceCalculator;

		internal void SetSequenceCalculator(LayerSequenceCalculator calculator)
		{
			sequenceCalculator = calculator;
		}

		internal void DuplicateEdges(LayoutGraph graph, ILayerList layers, IItemDataProvider ldp, ILayeredItemFactory itemFactory, IEdgeMap labelLayouts, DataProviderWrapper labelLayoutWrapper)
		{
		}

		internal void CollectDuplicates(LayoutGraph graph, ILayerList layers, IItemDataProvider ldp, NodeSet duplicates)
		{
		}

		internal void RemoveDuplicates(LayoutGraph graph, IItemDataProvider ldp, NodeSet duplicates)
		{
			foreach (object node in duplicates.ToArray())
			{
				if (((Node) node).Graph == graph)
				{
					graph.RemoveNode((Node) node);
				}
			}
		}

		internal void Release(LayoutGraph graph)
		{
			sequenceCalculator = null;
		}
	}
}
