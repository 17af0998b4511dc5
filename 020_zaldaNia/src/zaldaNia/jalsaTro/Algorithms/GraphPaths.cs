namespace zaldaNia.jalsaTro.Algorithms
{
	/// <summary>
	/// Paths between two nodes of a graph.
	/// </summary>
	public static class GraphPaths
	{
		/// <summary>
		/// A shortest path (fewest edges) from source to target, found breadth first; directed
		/// follows edges from source to target only, otherwise edges are walked both ways. Empty
		/// when target can't be reached or is the source.
		/// </summary>
		public static EdgeList FindPath(Graph graph, Node source, Node target, bool directed)
		{
			EdgeList path = new EdgeList();
			if (source == target)
			{
				return path;
			}
			INodeMap reachedBy = graph.CreateNodeMap();
			NodeList queue = new NodeList();
			queue.Add(source);
			reachedBy.Set(source, source);
			bool found = false;
			while (!queue.Empty && !found)
			{
				Node node = queue.PopNode();
				IEdgeCursor ec = directed ? node.CreateOutEdgeCursor() : node.CreateEdgeCursor();
				for (; ec.Ok && !found; ec.Next())
				{
					Edge edge = ec.Edge;
					Node next = edge.GetOpposite(node);
					if (reachedBy.Get(next) != null)
					{
						continue;
					}
					reachedBy.Set(next, edge);
					queue.Add(next);
					found = next == target;
				}
			}
			if (found)
			{
				for (Node node = target; node != source; )
				{
					Edge edge = (Edge) reachedBy.Get(node);
					path.AddFirst(edge);
					node = edge.GetOpposite(node);
				}
			}
			graph.DisposeNodeMap(reachedBy);
			return path;
		}
	}
}
