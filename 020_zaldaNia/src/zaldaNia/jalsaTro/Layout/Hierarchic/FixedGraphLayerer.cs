using zaldaNia.jalsaTro.Algorithms;

namespace zaldaNia.jalsaTro.Layout.Hierarchic
{
	/// <summary>
	/// Static helpers that make every edge point from a lower layer to a higher or equal one, using
	/// a layer map already filled in.
	/// </summary>
	public class FixedGraphLayerer
	{
		// returns the reversedEdges
		public static EdgeList FindReversedEdges(Graph g, INodeMap layerMap)
		{
			EdgeList reversedEdges = new EdgeList();
			// iterate the edges, if the edge src layer id is > the 
			// target layer id, reverse it and store it in the returned edge list
			var ec = g.CreateEdgeCursor();
			while (ec.Ok)
			{
				Edge edge = ec.Edge;
				// Equal layers are left alone, so edges within one layer keep their direction.
				if (layerMap.GetInt(edge.Source) > layerMap.GetInt(edge.Target))
				{
					// reverse this edge
					g.ReverseEdge(edge);
					// The same edge objects are returned, so passing this list to RemoveEdges
					// turns them back.
					reversedEdges.Push(edge);
				}
				// goto next edge
				ec.Next();
			}

			return reversedEdges;
		}

		/// <summary>
		/// Reverses all edges contained in the given edge list
		/// </summary>
		/// <param name="g">the graph to operate on</param>
		/// <param name="edgeList">the edges to be reversed</param>
		public virtual void RemoveEdges(Graph g, EdgeList edgeList)
		{
			var ec = edgeList.Edges();
			while (ec.Ok)
			{
				// reverse this edge
				g.ReverseEdge(ec.Edge);
				// goto next edge
				ec.Next();
			}
		}

		public FixedGraphLayerer()
		{
		}
	}
}
