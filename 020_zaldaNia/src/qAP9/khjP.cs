using System;
using zaldaNia.Algorithms;

namespace qAP9{
	/// <summary>
	/// Contains static algorithm methods that operate on <see cref="T:zaldaNia.Algorithms.Graph" />.
	/// </summary>
	public static class khjP{
		/// <summary>
		/// Checks if the graph is acyclic.
		/// </summary>
		/// <param name="graph">
		/// The <see cref="T:zaldaNia.Algorithms.Graph" /> to test.
		/// </param>
		/// <param name="order"> Array used for storing the topological index for every node. </param>
		/// <returns>
		/// <c>true</c> if the graph is acyclic. Otherwise, <c>false</c>.
		/// </returns>
		/// <remarks>
		/// The ordering is also written into <paramref name="order" />, indexed by node index.
		/// Nodes that could not be ordered keep the value <c>-1</c>.
		/// </remarks>
		public static bool Bhjj ([NotNull] Graph graph ,[NotNull] int[] order){
			return TryTopologicalOrder(graph,order);
		}
		
		/// <summary>
		/// Computes a topological ordering of the nodes in the graph.
		/// </summary>
		/// <remarks>
		/// <p>
		/// Node <c>v</c> comes before node <c>w</c>, if there is an edge from <c>v</c> to <c>w</c>.
		/// </p>
		/// <p>Runtime: O(V+E).</p>
		/// </remarks>
		/// <param name="graph">The graph to work on.</param>
		/// <returns>
		/// A node list that contains the graph's nodes in topological order.
		/// </returns>
		/// <exception cref="T:System.ArgumentException">Graph is not acyclic.</exception>
		[NotNull]
		public static Cqsf HhjY ([NotNull] Graph graph){
			int[] num = new int[graph.qAm8()];
			if (!Bhjj(graph, num)){
				throw new ArgumentException("Graph is not acyclic");
			}
			return Khjm(graph, num);
		}
		
		/// <summary>
		/// Assigns a depth-first finishing number to every node and writes it into an integer array.
		/// </summary>
		/// <remarks>
		/// <p>
		/// For an acyclic graph, the target of every edge receives a smaller number than its source.
		/// The array passed as <paramref name="order" /> is indexed by node index.
		/// </p>
		/// </remarks>
		/// <param name="graph">The graph to work on.</param>
		/// <param name="order">
		/// An array that has enough space available to store a number
		/// for all the nodes in graph <paramref name="graph" />.
		/// </param>
		public static void Rhju ([NotNull] Graph graph ,[NotNull] int[] order){
			DepthFirstOrder sorter = new DepthFirstOrder();
			sorter.Number(graph, order);
		}
		
		/// <summary>
		/// Returns the nodes of the graph in depth-first finishing order.
		/// </summary>
		/// <remarks>
		/// For an acyclic graph, the target of every edge comes before its source.
		/// </remarks>
		/// <param name="graph">The graph to work on.</param>
		/// <returns>
		/// A node list that contains the graph's nodes in depth-first finishing order.
		/// </returns>
		[NotNull]
		public static Cqsf mhj3 ([NotNull] Graph graph){
			return new DepthFirstOrder().Collect(graph);
		}
		
		/// <summary>
		/// Calculates an st-ordering of the nodes in a biconnected graph and writes the
		/// position of each node into <paramref name="stOrder" />.
		/// </summary>
		/// <param name="graph">
		/// An undirected graph that is biconnected.
		/// </param>
		/// <param name="stOrder">An array to write the positions to, indexed by node index.</param>
		/// <param name="stEdge">
		/// An optional edge connecting the nodes s and t.
		/// </param>
		public static void BhjO ([NotNull] Graph graph ,[NotNull] int[] stOrder ,[CanBeNull] Edge stEdge = null){
			if (stEdge == null){
				WriteOrder(new zqL9(graph).a(), stOrder);
				return;
			}
			WriteOrder(new zqL9(graph).a(stEdge), stOrder);
		}
		
		/// <summary>
		/// Calculates an st-ordering of the nodes in a biconnected graph.
		/// </summary>
		/// <param name="graph">
		/// An undirected graph that is biconnected.
		/// </param>
		/// <returns>
		/// A node list containing the st-ordering of this graph.
		/// </returns>
		[NotNull]
		public static Cqsf Ohj1 ([NotNull] Graph graph){
			return new zqL9(graph).a();
		}

		/// <summary>
		/// Computes a node list from an array of position numbers.
		/// </summary>
		/// <remarks>
		/// <p>
		/// Each node is placed at the position stored for it in <paramref name="order" />.
		/// </p>
		/// <p>Runtime: O(V).</p>
		/// </remarks>
		/// <param name="graph">The graph to work on.</param>
		/// <param name="order">
		/// An array that has position numbers as array values. Indexing into the array happens
		/// with the node indices of the nodes in graph <paramref name="graph" />.
		/// </param>
		/// <returns>
		/// A node list that contains the nodes in the given order.
		/// </returns>
		[NotNull]
		public static Cqsf Khjm ([NotNull] Graph graph ,[NotNull] int[] order){
			rAp6[] nodes = new rAp6[graph.yAmf()];
			gqJh cursor = graph.Vjbm();
			do{
				if (!cursor.vj5N()){
					break;
				}
				rAp6 node = cursor.qjnJ;
				int num = node.mApJ();
				nodes[order[num]] = node;
				cursor.fj57();
			} while (true);
			return new Cqsf(nodes);
		}
		
		/// <summary>
		/// Copies values from an array containing node properties to a map.
		/// </summary>
		/// <remarks>
		/// <p>Runtime: O(V).</p>
		/// </remarks>
		/// <param name="graph">The graph to work on.</param>
		/// <param name="order">An array containing values for each node of graph <paramref name="graph" />,
		/// in the order in which the nodes of the graph are enumerated.</param>
		/// <param name="result">The map to copy the values to.</param>
		public static void khjp ([NotNull] Graph graph ,[NotNull] int[] order ,[NotNull] NqCc result){
			int num = 0;
			gqJh cursor = graph.Vjbm();
			do{
				if (!cursor.vj5N()){
					break;
				}
				result.SetInt(cursor.qjnJ, order[num]);
				cursor.fj57();
				num++;
			} while (true);
		}
		
		/// <summary>
		/// Stores the position of every node of a node order in a map.
		/// </summary>
		/// <param name="order">A node order, for example a result of <see cref="M:qAP9.khjP.HhjY(zaldaNia.Algorithms.Graph)" />.</param>
		/// <param name="result">The map to copy the positions to.</param>
		/// <remarks>
		/// <p>Runtime: O(V).</p>
		/// </remarks>
		public static void Jhj9 ([NotNull] Cqsf order ,[NotNull] NqCc result){
			int num = 0;
			gqJh cursor = order.iqsw();
			do{
				if (!cursor.vj5N()){
					break;
				}
				result.SetInt(cursor.qjnJ, num);
				cursor.fj57();
				num++;
			} while (true);
		}
		
		/// <summary>
		/// Writes the position of every node of a node order into an array.
		/// </summary>
		/// <remarks>
		/// The positions are written at the node index of each node.
		/// </remarks>
		private static void WriteOrder(Cqsf order, int[] result){
			int num = 0;
			gqJh cursor = order.iqsw();
			do{
				if (!cursor.vj5N()){
					break;
				}
				result[cursor.qjnJ.mApJ()] = num;
				cursor.fj57();
				num++;
			} while (true);
		}
		
		/// <summary>
		/// Computes a topological ordering by repeatedly removing nodes without incoming edges.
		/// </summary>
		/// <param name="graph">The graph to test.</param>
		/// <param name="order">
		/// An array to use for storing the topological number of each node, indexed by node index.
		/// </param>
		/// <returns>True if the graph is acyclic. Otherwise, False.</returns>
		private static bool TryTopologicalOrder(Graph graph, int[] order){
			int[] inDegree = new int[graph.yAmf()];
			pqnz sources = new pqnz(graph.yAmf());
			int num = 0;
			gqJh cursor = graph.Vjbm();
			while (cursor.vj5N()){
				rAp6 node = cursor.qjnJ;
				int index = node.mApJ();
				inDegree[index] = node.YAp5();
				if (inDegree[index] == 0){
					sources.b(node);
				}
				order[index] = -1;
				cursor.fj57();
			}
			while (!sources.g()){
				rAp6 source = (rAp6)sources.c();
				order[source.mApJ()] = num++;
				for (Edge edge = source.GApt; edge != null; edge = edge.gAyd){
					if (--inDegree[edge.Target.mApJ()] == 0){
						sources.b(edge.Target);
					}
				}
			}
			return num == graph.yAmf();
		}
		
		/// <summary>
		/// Iterative depth-first search that numbers or collects the nodes in finishing order.
		/// </summary>
		/// <remarks>
		/// The search starts at the first node without incoming edges and is then
		/// continued at every node that has not been reached yet.
		/// </remarks>
		private class DepthFirstOrder{
		    
		    private int _nextNumber;
		    internal DepthFirstOrder(){}

			internal void Number(Graph graph, int[] order){
				for (int num = graph.qAm8() - 1; num >= 0; num--){
					order[num] = -1;
				}
				Edge[] path = new Edge[graph.qAm8()];
				_nextNumber = 0;
				gqJh sources = graph.Vjbm();
				while (sources.vj5N()){
					rAp6 node = sources.qjnJ;
					if (node.YAp5() == 0){
						Number(node, path, order);
						break;
					}
					sources.fj57();
				}
				gqJh nodes = graph.Vjbm();
				while (nodes.vj5N()){
					rAp6 node = nodes.qjnJ;
					if (order[node.mApJ()] == -1){
						Number(node, path, order);
					}
					nodes.fj57();
				}
			}

			internal Cqsf Collect(Graph graph){
				Cqsf result = new Cqsf();
				sbyte[] state = new sbyte[graph.qAm8()];
				Edge[] path = new Edge[graph.qAm8()];
				gqJh sources = graph.Vjbm();
				while (sources.vj5N()){
					rAp6 node = sources.qjnJ;
					if (node.YAp5() == 0){
						Collect(node, path, state, result);
						break;
					}
					sources.fj57();
				}
				gqJh nodes = graph.Vjbm();
				while (nodes.vj5N()){
					rAp6 node = nodes.qjnJ;
					if (state[node.mApJ()] == 0){
						Collect(node, path, state, result);
					}
					nodes.fj57();
				}
				return result;
			}

			private void Number(rAp6 start, Edge[] path, int[] order){
				if (start.XApW() == 0){
					order[start.mApJ()] = _nextNumber++;
					return;
				}
				int top = 0;
				order[start.mApJ()] = -2;
				path[top] = start.GApt;
				while (top >= 0){
					Edge edge = path[top];
					rAp6 target = edge.Target;
					int targetIndex = target.mApJ();
					if (order[targetIndex] == -1){
						if (target.XApW() != 0){
							order[targetIndex] = -2;
							path[++top] = target.GApt;
						}
						else{
							order[targetIndex] = _nextNumber++;
						}
						continue;
					}
					Edge next = edge.gAyd;
					if (next != null){
						path[top] = next;
					}
					else{
						order[edge.Source.mApJ()] = _nextNumber++;
						top--;
					}
				}
			}

			private void Collect(rAp6 start, Edge[] path, sbyte[] state, Cqsf result){
				if (start.XApW() == 0){
					state[start.mApJ()] = -2;
					result.Add(start);
					return;
				}
				int top = 0;
				state[start.mApJ()] = -1;
				path[top] = start.GApt;
				while (top >= 0){
					Edge edge = path[top];
					rAp6 target = edge.Target;
					int targetIndex = target.mApJ();
					if (state[targetIndex] == 0){
						if (target.XApW() != 0){
							state[targetIndex] = -1;
							path[++top] = target.GApt;
						}
						else{
							state[targetIndex] = -2;
							result.Add(target);
						}
						continue;
					}
					Edge next = edge.gAyd;
					if (next != null){
						path[top] = next;
					}
					else{
						state[edge.Source.mApJ()] = -2;
						result.Add(edge.Source);
						top--;
					}
				}
			}
		}
	}
}
