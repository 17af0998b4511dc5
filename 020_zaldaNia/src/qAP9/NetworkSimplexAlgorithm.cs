/*
 * Two cVTp solvers for a minimum-cost flow of requiredFlow units from source to sink, where edges
 * are bundled in zV6L groups that share one capacity. TVEk hides every group edge but the first,
 * puts the group capacity on that edge and delegates to phGr.chGL. DVE5 runs successive shortest
 * paths with node potentials over arrays indexed by nAyb and mApJ. After each augmentation it
 * calls a(), which raises costs on partner edges to steer later paths. Any exception in DVE5 makes
 * it rerun the whole problem through TVEk.
 */
using System;
using zaldaNia.Algorithms;
using Edge = zaldaNia.Algorithms.Edge;

namespace qAP9
{
	internal class TVEk : cVTp
	{
		public virtual int NjoT(Graph graph, rAp6 source, rAp6 sink, XqXT costs, XqXT flowResult, int requiredFlow, Lqf3 groups, Lqf3 groupLists, XqXT cyclicNextEdges, XqXT nextEdges)
		{
			// Hidden edges are restored in the finally block even when chGL throws.
			chOO hider = new chOO(graph);

			XqXT capacities = uhOT.ahOd();

			for (int groupIndex = 0; groupIndex < groups.Count; groupIndex++)
			{
				zV6L group = (zV6L) groups[groupIndex];
				Edge[] groupEdges = group.c();
				// Only a group's first edge carries the group capacity; the rest are hidden during
				// the solve.
				capacities.SetInt(groupEdges[0], group.a());

				for (int i = 1; i < groupEdges.Length; i++)
				{
					hider.xjbP(groupEdges[i]);
				}
			}

			NqCc lowerBounds = uhOT.chOk();

			IDataProvider supply = new SupplyProvider(source, requiredFlow, sink);

			int result;
			try
			{
				result = phGr.chGL(graph, capacities, costs, supply, flowResult, lowerBounds);
			}
			finally
			{
				hider.xY6i();
			}

			return result;
		}

		private sealed class SupplyProvider : DataProviderBase
		{
			private readonly rAp6 source;

			private readonly int amount;

			private readonly rAp6 sink;

			public SupplyProvider(rAp6 source, int amount, rAp6 sink)
			{
				this.source = source;
				this.amount = amount;
				this.sink = sink;
			}

			/// <summary>
			/// Source is checked first, so if source equals sink that node reports +amount.
			/// </summary>
			public override int GetInt(object node)
			{
				if (source.Equals(node))
				{
					return amount;
				}
				if (sink.Equals(node))
				{
					return -amount;
				}
				return 0;
			}
		}
	}

	internal class DVE5 : cVTp
	{
		public virtual int NjoT(Graph graph, rAp6 source, rAp6 sink, XqXT costs, XqXT flowResult, int requiredFlow, Lqf3 groups, Lqf3 groupLists, XqXT cyclicNextEdges, XqXT nextEdges)
		{
			try
			{
				return Solve(graph, source, sink, costs, flowResult, requiredFlow, groups, groupLists, cyclicNextEdges, nextEdges);
			}
			catch (Exception)
			{
				// Any exception from Solve, including a negative capacity or too many intervals,
				// restarts the problem with TVEk on the same inputs.
				return new TVEk().NjoT(graph, source, sink, costs, flowResult, requiredFlow, groups, groupLists, cyclicNextEdges, nextEdges);
			}
		}

		/// <summary>
		/// Every edge that is reached must belong to some group in groups, because its edgeGroups
		/// entry is read without a null check.
		/// </summary>
		private int Solve(Graph inputGraph, rAp6 source, rAp6 sink, XqXT costProvider, XqXT flowResult, int requiredFlow, Lqf3 groups, Lqf3 groupListsToUse, XqXT cyclicNextProvider, XqXT nextProvider)
		{
			edgeCount = inputGraph.vAmy();
			nodeCount = inputGraph.yAmf();
			graph = inputGraph;
			capacities = new int[edgeCount];
			costs = new int[edgeCount];
			distances = new int[nodeCount];
			edgeGroups = new zV6L[edgeCount];
			potentials = new int[nodeCount];
			flows = new int[edgeCount];
			object[] predecessors = new object[nodeCount];
			int[] residuals = new int[edgeCount];
			nextEdges = new Edge[edgeCount];
			cyclicNextEdges = new Edge[edgeCount];
			intervalStarts = new Edge[][]
			{
				new Edge[4],
				new Edge[4]
			};
			intervalEnds = new Edge[][]
			{
				new Edge[4],
				new Edge[4]
			};
			groupLists = groupListsToUse;
			visitedNodes = new Lqf3(inputGraph.yAmf());
			queue = new WqaV(inputGraph);
			for (int groupIndex = 0; groupIndex < groups.Count; groupIndex++)
			{
				zV6L group = (zV6L) groups[groupIndex];
				for (fqJR cursor = group.b(); cursor.vj5N(); cursor.fj57())
				{
					int edgeIndex = cursor.SjnK.nAyb();
					edgeGroups[edgeIndex] = group;
					capacities[edgeIndex] = group.a();
					if (capacities[edgeIndex] < 0)
					{
						throw new InvalidInputException("found negative capacity");
					}
				}
			}
			int remaining = requiredFlow;
			for (fqJR cursor = graph.Cjbp(); cursor.vj5N(); cursor.fj57())
			{
				Edge edge = cursor.SjnK;
				int edgeIndex = edge.nAyb();
				costs[edgeIndex] = costProvider.GetInt(edge);
				residuals[edgeIndex] = capacities[edgeIndex];
				nextEdges[edge.nAyb()] = (Edge) nextProvider.Get(edge);
				cyclicNextEdges[edge.nAyb()] = (Edge) cyclicNextProvider.Get(edge);
			}
			khli abortHandler = khli.shl7(graph);
			// Each round finds a cheapest residual path, sends its bottleneck along it, then lets
			// a() update costs; the loop ends once remaining reaches 0.
			while (remaining >= 1)
			{
				abortHandler.nYq9();
				ComputeShortestPath(source, sink, costs, residuals, flows, predecessors);
				int amount = remaining;
				rAp6 node = sink;
				// The first walk, from sink back to source, finds the bottleneck. An edge entered
				// at its Target is a forward step limited by its residual; otherwise it is a
				// reverse step limited by its current flow.
				while (node != source)
				{
					Edge edge = predecessors[node.mApJ()] as Edge;
					if (edge == null)
					{
						throw new Exception("Unknown predecesor type !");
					}
					int edgeIndex = edge.nAyb();
					int available;
					if (node == edge.Target)
					{
						available = residuals[edgeIndex];
						node = edge.Source;
					}
					else
					{
						available = flows[edgeIndex];
						node = edge.Target;
					}
					if (available < amount)
					{
						amount = available;
					}
				}
				// The second walk applies amount along the same path, and forward steps also add
				// to the group's qV68. The first walk has already thrown if a predecessor was not
				// an Edge.
				node = sink;
				while (node != source)
				{
					Edge edge = predecessors[node.mApJ()] as Edge;
					if (edge == null)
					{
						continue;
					}
					int edgeIndex = edge.nAyb();
					if (node == edge.Target)
					{
						flows[edgeIndex] += amount;
						edgeGroups[edgeIndex].qV68 += amount;
						residuals[edgeIndex] -= amount;
						node = edge.Source;
					}
					else
					{
						flows[edgeIndex] -= amount;
						residuals[edgeIndex] += amount;
						node = edge.Target;
					}
				}
				remaining -= amount;
				a();
			}
			// The total uses costProvider rather than the costs array, so the 10000 penalties from
			// a() steer paths but never enter the returned cost.
			int totalCost = 0;
			for (fqJR cursor = graph.Cjbp(); cursor.vj5N(); cursor.fj57())
			{
				Edge edge = cursor.SjnK;
				int edgeIndex = edge.nAyb();
				totalCost += flows[edgeIndex] * costProvider.GetInt(edge);
				flowResult.SetInt(edge, flows[edgeIndex]);
			}
			return totalCost;
		}

		/// <summary>
		/// Shortest-path search on reduced costs, cost + potential of the tail - potential of the
		/// head, that stops once sink leaves the queue. Only visitedNodes hold final distances, and
		/// predecessors record the edge used, forward or reverse.
		/// </summary>
		private void ComputeShortestPath(rAp6 source, rAp6 sink, int[] edgeCosts, int[] residualCapacities, int[] edgeFlows, object[] predecessors)
		{
			queue.ljnD();
			for (int i = 0; i < nodeCount; i++)
			{
				distances[i] = int.MaxValue;
				predecessors[i] = null;
			}
			visitedNodes.Clear();
			distances[source.mApJ()] = 0;
			queue.BjnI(source, 0);
			while (!queue.dr())
			{
				rAp6 node = queue.ojnw();
				int nodeIndex = node.mApJ();
				visitedNodes.Add(node);
				if (sink == node)
				{
					break;
				}
				int reducedDistance = distances[nodeIndex] + potentials[nodeIndex];
				for (Edge edge = node.GApt; edge != null; edge = edge.gAyd)
				{
					int edgeIndex = edge.nAyb();
					if (residualCapacities[edgeIndex] < 1)
					{
						continue;
					}
					// A forward edge is also closed once its group's qV68 reaches CV6a.
					if (edgeGroups[edgeIndex].qV68 == edgeGroups[edgeIndex].CV6a)
					{
						continue;
					}
					rAp6 target = edge.Target;
					int targetIndex = target.mApJ();
					int distance = reducedDistance - potentials[targetIndex] + edgeCosts[edgeIndex];
					if (distance >= distances[targetIndex])
					{
						continue;
					}
					if (distances[targetIndex] != int.MaxValue)
					{
						queue.Yjnf(target, distance);
					}
					else
					{
						queue.BjnI(target, distance);
					}
					distances[targetIndex] = distance;
					predecessors[targetIndex] = edge;
				}
				for (Edge edge = node.CApn; edge != null; edge = edge.cAyg)
				{
					int edgeIndex = edge.nAyb();
					if (edgeFlows[edgeIndex] < 1)
					{
						continue;
					}
					// Reverse steps use incoming edges that carry flow, only when the group's b()
					// reports lj5o of at most 1, and count their cost negatively.
					if (edgeGroups[edgeIndex].b().lj5o > 1)
					{
						continue;
					}
					rAp6 origin = edge.Source;
					int originIndex = origin.mApJ();
					int distance = reducedDistance - potentials[originIndex] - edgeCosts[edgeIndex];
					if (distance >= distances[originIndex])
					{
						continue;
					}
					if (distances[originIndex] != int.MaxValue)
					{
						queue.Yjnf(origin, distance);
					}
					else
					{
						queue.BjnI(origin, distance);
					}
					distances[originIndex] = distance;
					predecessors[originIndex] = edge;
				}
			}
			int sinkDistance = distances[sink.mApJ()];
			// Each settled node gains its distance minus the sink's distance; distance 3 with sink
			// distance 5 adds -2. A zero sink distance leaves potentials unchanged.
			if (sinkDistance == 0)
			{
				return;
			}
			for (int i = 0; i < visitedNodes.Count; i++)
			{
				int index = ((rAp6) visitedNodes[i]).mApJ();
				potentials[index] += distances[index] - sinkDistance;
			}
		}

		/// <summary>
		/// For each non-empty group list, it walks nextEdges for at most Count + 3 steps to find a
		/// start edge whose partner carries flow, after some edge with flow has been seen. It then
		/// goes once around cyclicNextEdges from start, switching between row 0 (the edge itself)
		/// and row 1 (its partner) whenever the other side carries flow. intervalCount grows only
		/// on a switch back to row 0. With exactly four intervals per row, the partners of edges
		/// inside each interval get cost 10000.
		/// </summary>
		public virtual void a()
		{
			for (int listIndex = 0; listIndex < groupLists.Count; listIndex++)
			{
				Lqf3 groupList = (Lqf3) groupLists[listIndex];
				if (groupList.Count == 0)
				{
					continue;
				}
				Edge edge = ((zV6L) groupList[0]).b().SjnK;
				Edge start = null;
				Edge flowEdge = null;
				int steps = 0;
				do
				{
					if (flows[edge.nAyb()] > 0)
					{
						flowEdge = edge;
					}
					if (flowEdge != null && flows[GetPartner(edge).nAyb()] > 0)
					{
						start = GetPartner(edge);
					}
					edge = nextEdges[edge.nAyb()];
					steps++;
				}
				while (start == null && steps < groupList.Count + 3);
				if (start == null)
				{
					continue;
				}
				int intervalCount = 0;
				intervalStarts[0][0] = start;
				intervalEnds[0][0] = start;
				int row = 0;
				for (edge = cyclicNextEdges[start.nAyb()]; edge != start; edge = cyclicNextEdges[edge.nAyb()])
				{
					Edge current;
					Edge other;
					if (row != 0)
					{
						other = edge;
						current = GetPartner(edge);
					}
					else
					{
						current = edge;
						other = GetPartner(edge);
					}
					if (flows[current.nAyb()] > 0)
					{
						intervalEnds[row][intervalCount] = current;
					}
					if (flows[other.nAyb()] > 0)
					{
						intervalCount += row;
						// More than four intervals per row throws, and NjoT turns that into the
						// TVEk fallback.
						if (intervalCount > 3)
						{
							throw new Exception("Too many intervals !!!!");
						}
						row = 1 - row;
						intervalStarts[row][intervalCount] = other;
						intervalEnds[row][intervalCount] = other;
					}
				}
				if (intervalCount != 3)
				{
					continue;
				}
				for (int interval = 0; interval < 4; interval++)
				{
					for (Edge penalized = intervalStarts[0][interval]; penalized != intervalEnds[0][interval]; penalized = cyclicNextEdges[penalized.nAyb()])
					{
						costs[GetPartner(penalized).nAyb()] = 10000;
					}
					for (Edge penalized = intervalEnds[1][interval]; penalized != intervalStarts[1][interval]; penalized = nextEdges[penalized.nAyb()])
					{
						costs[GetPartner(penalized).nAyb()] = 10000;
					}
				}
			}
		}

		/// <summary>
		/// Returns c()[0] unless that is the edge itself, else c()[1], so groups reached here must
		/// hold at least two edges.
		/// </summary>
		private Edge GetPartner(Edge edge)
		{
			Edge[] pair = edgeGroups[edge.nAyb()].c();
			if (pair[0] != edge)
			{
				return pair[0];
			}
			return pair[1];
		}

		private Graph graph;

		private int[] capacities;

		private int[] costs;

		private int[] distances;

		private int[] potentials;

		private int[] flows;

		private zV6L[] edgeGroups;

		private int edgeCount;

		private int nodeCount;

		private lqnD queue;

		private Lqf3 visitedNodes;

		private Lqf3 groupLists;

		private Edge[] nextEdges;

		private Edge[] cyclicNextEdges;

		/// <summary>
		/// Two rows of four interval bounds, reused by every call of a().
		/// </summary>
		private Edge[][] intervalStarts;

		private Edge[][] intervalEnds;
	}
}
