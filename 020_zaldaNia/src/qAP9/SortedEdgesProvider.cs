/*
 * Builds a new Phhn from the given edges, calls iqOg on it with an EdgeRoutingOrderComparer over
 * the stored graph and router, and returns it.
 */
namespace qAP9
{
	internal class SortedEdgesProvider
	{
		internal LqyC graph;
		internal YA7V router;
		private Phhn edges;

		public SortedEdgesProvider(LqyC graph, Phhn edges, YA7V router)
		{
			this.graph = graph;
			this.router = router;
			this.edges = edges;
		}

		public virtual Phhn CreateSortedEdges()
		{
			EdgeRoutingOrderComparer comparer = new EdgeRoutingOrderComparer(graph, router);
			Phhn result = new Phhn(edges);
			result.iqOg(comparer);
			return result;
		}
	}
}
