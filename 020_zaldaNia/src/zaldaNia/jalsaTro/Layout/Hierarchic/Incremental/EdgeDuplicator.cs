using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Util;

namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	/// <summary>
	/// The run's edge duplication step (the grouped layerer's <c>CreateEdgeRouteCalculator</c>):
	/// the run asks it for copies of edges before sequencing and has the nodes of the copies
	/// removed after routing. Every edge is laid out as itself, so it makes no copy; the nodes
	/// the run hands back are removed from the graph.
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
