using zaldaNia.jalsaTro.Algorithms.Util;
using zaldaNia.jalsaTro.Algorithms;

namespace zaldaNia.jalsaTro.Algorithms
{
 	/// <summary>
 	/// Bipartite Graph Check. This algorithm determines whether the undirected version of the graph
 	/// is bipartite or not. It performs a Dfs of the graph and colors the nodes with two colors:
 	/// a node reached through a tree edge gets the color opposite to the one of its parent.
 	/// The graph is not bipartite if and only if an edge connects two nodes of the same color.
 	/// </summary>
	public class BipartiteCheck
	{
		/// <summary>
		/// Checks whether the graph is bipartite. The graph itself is treated as undirected Graph
		/// since the bipartiteness property is determined on the undirected version of the graph.
		/// </summary>
		/// <param name="graph">the input graph</param>
		public static bool IsBipartite(Graph graph)
		{
			INodeMap isRedMap = graph.CreateNodeMap();
			var result = CheckBipartite(graph, isRedMap);
			// The temporary color map is disposed before returning, so the colors are not visible
			// to the caller; use CheckBipartite to keep them.
			graph.DisposeNodeMap(isRedMap);
			return result;
		}


		/// <summary>
		/// Checks whether the graph is bipartite.
		/// This function colors the nodes of the undirected
		/// version of the graph using Dfs and checks for <see cref="Edge"/>s violating the
		/// bipartiteness property.
		/// </summary>
		/// <param name="graph">the input graph</param>
		/// <param name="markMap">the map that receives the color of each node</param>
		/// <returns><code>true</code> iff graph is bipartite</returns>
		public static bool CheckBipartite(Graph graph, INodeMap markMap)
		{
			var dfs = new ColoringVisitor(markMap);
			dfs.Start(graph);
			return dfs.isBipartite;
		}	
		/// <summary>
		/// The colors are compared by reference (==), so only these two instances count as colors.
		/// </summary>
		public readonly static object Red = "RED";
		public readonly static object Blue = "BLUE";

		internal class ColoringVisitor : Dfs
		{
			internal INodeMap colorMap;
			internal bool isBipartite = true;

			internal ColoringVisitor (INodeMap markMap) 
			{
				colorMap = markMap;
			}

			protected override void OnNodeDiscovered(Node v, int dfsNum)
			{
				// Only the root of each DFS tree is still uncolored when it is discovered; for
				// every other node, OnEdgeVisited runs first and has already colored it.
				if (colorMap.Get(v) == null)
				{
					colorMap.Set(v, Red);
				}
			}

			protected override void OnEdgeVisited(Edge e, Node v, bool treeEdge)
			{
				var opposite = e.GetOpposite(v);
				// On a tree edge, v is still uncolored because OnEdgeVisited runs before
				// OnNodeDiscovered. It gets the color opposite to the parent's.
				if (colorMap.Get(v) == null)
				{
					// v is reached for the first time --> give it the other color
					colorMap.Set(v, colorMap.Get(opposite) == Red ? Blue : Red);
					return;
				}
				// same color at both endpoints --> not bipartite
				if (colorMap.Get(v) == colorMap.Get(opposite))
				{
					isBipartite = false;
				}
			}
		}
	}
}
