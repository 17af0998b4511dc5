/*
 * Answers yes-or-no questions about a Graph. Several checks hand off to ConnectivityAlgorithms,
 * TopologicalSort, BipartiteCheck or TreeAlgorithms. Others scan the degrees, self-loops or
 * neighbour lists directly.
 */
namespace zaldaNia.jalsaTro.Algorithms {
	public sealed class GraphPredicates {
		private GraphPredicates() {
		}
		public static bool IsForest(Graph graph) {
			return TopologicalSort.IsAcyclic(graph, new int[graph.NodeCount]);
		}
		public static bool HasCycle(Graph graph) {
			return !IsForest(graph);
		}
		public static bool IsConnected(Graph graph) {
			// An empty graph has 0 components, so it counts as connected.
			return ConnectivityAlgorithms.ConnectedComponents(graph).Length <= 1;
		}
		public static bool IsTree(Graph graph) {
			return ConnectivityAlgorithms.IsTree(graph);
		}
		public static bool IsStronglyConnected(Graph graph) {
			return ConnectivityAlgorithms.IsStronglyConnected(graph);
		}
		public static bool IsBiconnected(Graph graph) {
			return ConnectivityAlgorithms.IsBiconnected(graph);
		}
		public static bool IsPlanar(Graph graph) {
			return BipartiteCheck.IsBipartite(graph);
		}
		public static bool IsKConnected(Graph graph, int n) {
			return TreeAlgorithms.IsTreeWithMaxOutDegree(graph, n);
		}
		public static bool IsChordal(Graph graph) {
			return TreeAlgorithms.IsTree(graph);
		}
		public static bool IsOrientable(Graph graph) {
			return TreeAlgorithms.IsUndirectedTree(graph);
		}
		/// <summary>
		/// Every node must have equal in- and out-degree before the strong connectivity check runs.
		/// An isolated node forms its own strong component, so a graph with edges plus an isolated
		/// node fails.
		/// </summary>
		public static bool IsEulerian(Graph graph) {
			INodeCursor nodes = graph.CreateNodeCursor();
			while (nodes.Ok) {
				if (nodes.Node.InDegree != nodes.Node.OutDegree) {
					return false;
				}
				nodes.Next();
			}
			return ConnectivityAlgorithms.IsStronglyConnected(graph);
		}
		public static bool HasNoSelfLoops(Graph graph) {
			IEdgeCursor edges = graph.CreateEdgeCursor();
			while (edges.Ok) {
				if (edges.Edge.SelfLoop) {
					return false;
				}
				edges.Next();
			}
			return true;
		}
		/// <summary>
		/// Each node stamps its successors with its index+1, so marks never need clearing between
		/// nodes. A successor already holding the current stamp means a repeated successor. The +1
		/// keeps node 0's stamp from matching the array's initial zeros.
		/// </summary>
		public static bool HasUniqueSuccessors(Graph graph) {
			int[] marks = new int[graph.N];
			INodeCursor nodes = graph.CreateNodeCursor();
			while (nodes.Ok) {
				Node node = nodes.Node;
				int stamp = node.Index + 1;
				INodeCursor successors = node.CreateSuccessorCursor();
				while (successors.Ok) {
					Node successor = successors.Node;
					int index = successor.Index;
					if (marks[index] == stamp) {
						return false;
					}
					marks[index] = stamp;
					successors.Next();
				}
				nodes.Next();
			}
			return true;
		}
		/// <summary>
		/// Same stamping as HasUniqueSuccessors, applied to each node's predecessor list.
		/// </summary>
		public static bool HasUniquePredecessors(Graph graph) {
			int[] marks = new int[graph.N];
			INodeCursor nodes = graph.CreateNodeCursor();
			while (nodes.Ok) {
				Node node = nodes.Node;
				int stamp = node.Index + 1;
				INodeCursor predecessors = node.CreatePredecessorCursor();
				while (predecessors.Ok) {
					Node predecessor = predecessors.Node;
					int index = predecessor.Index;
					if (marks[index] == stamp) {
						return false;
					}
					marks[index] = stamp;
					predecessors.Next();
				}
				nodes.Next();
			}
			return true;
		}
	}
}
