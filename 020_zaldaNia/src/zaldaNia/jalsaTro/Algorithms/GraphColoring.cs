namespace zaldaNia.jalsaTro.Algorithms
{
	/// <summary>
	/// This class provides methods for computing a partition of the node set of a conflict graph.
	/// </summary>
	/// <remarks>
	/// All these algorithms are based on greedy heuristics. Each node belongs to exactly one group.
	/// Two nodes of a group are not adjacent.
	/// </remarks>
	public class GraphColoring
	{
		private GraphColoring()
		{
		}

		/// <summary>
		/// Computes a partition into independent sets.
		/// </summary>
		/// <param name="conflictGraph">
		/// The input graph.
		/// </param>
		/// <returns>
		/// The <tt>NodeList</tt>
		/// instances each of them<p style="white-space:normal;">
		/// representing a group of mutually non-adjacent nodes
		/// </p>
		/// </returns>
		public static NodeList[] ComputeColorClasses(Graph conflictGraph)
		{
			DoublyLinkedList cliques = new DoublyLinkedList();
			zaldaNia.jalsaTro.Algorithms.Util.GraphHider removedEdges = new zaldaNia.jalsaTro.Algorithms.Util.GraphHider(conflictGraph);

			// Each pass hides one independent set, so the loop ends once every node is hidden.
			// UnhideAll afterwards restores the input graph.
			while (!conflictGraph.Empty)
			{
				NodeList clq = FindIndependentSet(conflictGraph);
				cliques.Add(clq);

				for (INodeCursor en = clq.Nodes(); en.Ok; en.Next())
				{
					// Hides each node's edges explicitly before hiding the nodes, so the remaining
					// graph has no edges that point at hidden nodes.
					removedEdges.HideEdges(en.Node.CreateEdgeCursor());
				}
				removedEdges.HideNodes(clq);
			}
			removedEdges.UnhideAll();

			return (NodeList[]) cliques.ToArray(new NodeList[cliques.Count]);
		}

		/// <summary>
		/// Computes an independent set of a conflict graph.
		/// </summary>
		/// <param name="conflictGraph">
		/// The input graph.
		/// </param>
		/// <returns>
		/// A set of mutually non-adjacent nodes
		/// </returns>
		public static NodeList FindIndependentSet(Graph conflictGraph)
		{
			NodeList clique = new NodeList();

			zaldaNia.jalsaTro.Algorithms.Util.NodeBucketQueue pq = new zaldaNia.jalsaTro.Algorithms.Util.NodeBucketQueue(conflictGraph, conflictGraph.NodeCount);

			for (INodeCursor ne = conflictGraph.CreateNodeCursor(); ne.Ok; ne.Next())
			{
				Node n = ne.Node;
				// Greedy choice: nodes with the lowest degree are taken first, which tends to
				// leave more nodes available for the set.
				pq.Add(n, n.Degree);
			}

			INodeMap visited = zaldaNia.jalsaTro.Algorithms.Util.MapFactory.CreateIndexNodeMap(new bool[conflictGraph.NodeCount]);

			while (!pq.Empty)
			{
				// get node with minimum priority
				Node u = pq.RemoveMin();
				clique.Add(u);
				visited.SetBool(u, true);
				INodeCursor outEdges = u.CreateNeighborCursor();

				// lower the priority of the nodes next to the neighbors of u
				while (outEdges.Ok)
				{
					Node v = outEdges.Node;
					if (!visited.GetBool(v))
					{
						for (INodeCursor next = v.CreateNeighborCursor(); next.Ok; next.Next())
						{
							Node w = next.Node;
							if (!visited.GetBool(w))
							{
								// Each neighbour v of u will be excluded, so the nodes next to v
								// lose one remaining neighbour, and their priority drops to match.
								pq.DecreasePriority(w, pq.GetPriority(w) - 1);
							}
						}
					}
					outEdges.Next();
				}

				// remove and mark its adjacent nodes
				for (INodeCursor enu = u.CreateNeighborCursor(); enu.Ok; enu.Next())
				{
					Node v = enu.Node;
					if (!visited.GetBool(v))
					{
						// Removing the neighbours of u keeps every node added later non-adjacent
						// to u.
						pq.Remove(v);
						visited.SetBool(v, true);
					}
				}
			}

			return clique;
		}
	}
}
