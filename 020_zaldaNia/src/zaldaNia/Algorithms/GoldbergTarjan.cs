/*
 * Computes a maximum flow with a two-phase highest-label preflow-push method. calculateMaximumFlow
 * calls init, which saturates the source's out-edges and runs globalRelabel to set exact sink
 * distances and queue active nodes. The main loop then pushes excess along residual edges to
 * lower-labelled nodes, relabels, and cuts off gaps. Phase 1 ends when no active node can reach
 * the sink. Phase 2 relabels the cut-off nodes relative to the source through relabelToSource so
 * their leftover excess flows back, and the edge flows and the sink's excess are then reported.
 */
using System;

namespace zaldaNia.Algorithms
{
	/// <summary>
	/// This Class is the implementation of the Preflow-Push-Algorithm for MaximumFlow calculation.
	/// </summary>
	internal class GoldbergTarjan
	{
		private Node[] nodes;
		private Edge[] edges;
		/// <summary>
		/// Per-node labels indexed by Node.Index. In phase 1 a value below nodeCount is a residual
		/// distance to the sink and nodeCount marks a cut-off node; maxLabel marks source-side
		/// nodes that relabelToSource has not yet reached.
		/// </summary>
		private int[] distance;
		/// <summary>
		/// The source's entry goes negative in init, so an excess[...] == 0 test never activates it
		/// at that point.
		/// </summary>
		private int[] excess;
		private int[] flow;
		private int[] capacity;
		/// <summary>
		/// Number of nodes per phase-1 label, rebuilt by every globalRelabel and kept in step by
		/// relabels and gap cuts.
		/// </summary>
		private int[] labelCount;
		private int nodeCount;
		private int edgeCount;
		private Node source;
		private Node sink;
		private int maxLabel;
		private int phase;
		/// <summary>
		/// The largest finite capacity, later scaled so that it exceeds any finite flow total
		/// whenever an edge has capacity int.MaxValue.
		/// </summary>
		private int infinity;
		private INodeBucketQueue activeNodes;
		/// <summary>
		/// Cleared by SetActiveNodes so that init keeps the supplied queue instead of creating a
		/// NodeBucketQueue.
		/// </summary>
		private bool createActiveNodes;
		private NodeList sourceSideNodes;
		private NodeList bfsQueue;
		private PerformanceStatistics statistics;
		private bool hasInfiniteCapacity;
		/// <summary>
		/// The inspection budget between global relabels, equal to updateInterval times edgeCount;
		/// with 5 and 1000 edges, a global relabel runs after every 5000 inspections.
		/// </summary>
		private int globalRelabelInterval;
		private int updateInterval;
		private int nextGlobalRelabel;

		/// <summary>
		/// Constructs a <code>GoldbergTarjan</code> Algorithmobject.
		/// </summary>
		public GoldbergTarjan ()
		{
			// Default factor for globalRelabelInterval; it is read only in init, so changing it
			// affects only later calculations.
			updateInterval    = 5;
			statistics        = new PerformanceStatistics();
			createActiveNodes = true;
		}

		/// <summary>
		/// returns the statistics for <CODE>GoldbergTarjan</CODE> Algorithm.
		/// </summary>
		public virtual string Perfomancestatistics
		{
			get
			{
				return statistics.ToString();
			}
		}

		/// <summary>
		/// Factor of the edge count after which a global relabeling is done.
		/// </summary>
		public virtual int UpdateInterval
		{
			get
			{
				return updateInterval;
			}
			set
			{
				this.updateInterval = value;
			}
		}

		/// <summary>
		/// Sets an external structure for the active nodes.
		/// </summary>
		internal virtual void SetActiveNodes(INodeBucketQueue queue)
		{
			// The supplied queue must accept labels up to 2 * nodeCount - 1, because init does not
			// resize or replace it.
			createActiveNodes = false;
			activeNodes       = queue;
		}

		/// <summary>
		/// Computes the maxflow in a flow  network.
		/// </summary>
		public virtual int calculateMaximumFlow(Graph grid, Node source, Node sink, IDataProvider capacities, IEdgeMap flowMap)
		{
			// When the source or sink has no edges, the early return leaves flowMap unwritten.
			statistics.Start();
			if (sink == source)
			{
				throw new InvalidGraphStructureException("source == sink");
			}
			if (source.OutDegree == 0 || sink.InDegree == 0)
			{
				statistics.Stop();
				return 0;
			}

			init(grid, source, sink, capacities);

			while (true)
			{
				// Taking the highest label first drains nodes nearest the cut before lower ones.
				var node = activeNodes.RemoveHighest();
				if (node == null)
				{
					if (phase == 2)
					{
						break;
					}

					// no active node can reach the sink any more
					for (int i = 0; i < nodeCount; i++)
					{
						// globalRelabel labels only nodes whose distance is at least nodeCount, so
						// every label is reset first.
						distance[i] = nodeCount;
					}
					globalRelabel();
					for (int i = 0; i < nodeCount; i++)
					{
						if (distance[i] == nodeCount)
						{
							sourceSideNodes.Add(nodes[i]);
							// maxLabel is the marker relabelToSource looks for when it chooses
							// which nodes to relabel.
							distance[i] = maxLabel;
						}
					}
					phase = 2;
					relabelToSource();
					continue;
				}

				int nodeIndex = node.Index;
				if (node == sink)
				{
					continue;
				}
				if (distance[nodeIndex] == nodeCount && phase == 1)
				{
					// Nodes cut off in phase 1, for example by a gap search, keep their excess
					// until phase 2 brings them back through relabelToSource.
					continue;
				}

				int nodeExcess   = excess[nodeIndex];
				int nodeDistance = distance[nodeIndex];
				int minDistance  = int.MaxValue;

				// Phase-2 labels are at least nodeCount, so the forward scan is skipped and excess
				// can only return over in-edges.
				if (nodeDistance < nodeCount)
				{
					for (var cursor = node.OutEdges(null); cursor.Ok(); cursor.Next())
					{
						statistics.Inspections++;
						var edge = cursor.Edge;
						int edgeIndex = edge.Index;
						int residual = capacity[edgeIndex] - flow[edgeIndex];
						if (residual == 0)
						{
							continue;
						}

						var target = edge.Target;
						int targetIndex = target.Index;
						int targetDistance = distance[targetIndex];
						// An edge is admissible when the target's label is strictly lower;
						// otherwise the target's label is only recorded as a candidate for the
						// next relabel.
						if (targetDistance >= nodeDistance)
						{
							if (targetDistance < minDistance)
							{
								minDistance = targetDistance;
							}
							continue;
						}

						statistics.Pushes++;
						if (excess[targetIndex] == 0)
						{
							// A target becomes active only on its first unit of excess, so a node
							// with excess is never queued twice.
							activeNodes.Activate(target, targetDistance);
						}
						if (nodeExcess > residual)
						{
							excess[targetIndex] += residual;
							flow[edgeIndex]     += residual;
							nodeExcess          -= residual;
						}
						else
						{
							excess[targetIndex] += nodeExcess;
							flow[edgeIndex]     += nodeExcess;
							nodeExcess = 0;
							// Leaving the loop here keeps the cursor from scanning edges that can
							// no longer receive anything.
							break;
						}
					}
				}

				if (nodeExcess > 0)
				{
					for (var cursor = node.InEdges(null); cursor.Ok(); cursor.Next())
					{
						statistics.Inspections++;
						var edge = cursor.Edge;
						int edgeIndex = edge.Index;
						// Flow on an in-edge is residual capacity back to its origin; pushing
						// there cancels flow instead of adding it.
						if (flow[edgeIndex] == 0)
						{
							continue;
						}

						var origin = edge.Source;
						int originIndex = origin.Index;
						int originDistance = distance[originIndex];
						if (originDistance >= nodeDistance)
						{
							if (originDistance < minDistance)
							{
								minDistance = originDistance;
							}
							continue;
						}

						statistics.Pushes++;
						if (excess[originIndex] == 0)
						{
							activeNodes.Activate(origin, originDistance);
						}
						if (nodeExcess > flow[edgeIndex])
						{
							excess[originIndex] += flow[edgeIndex];
							nodeExcess          -= flow[edgeIndex];
							flow[edgeIndex] = 0;
						}
						else
						{
							flow[edgeIndex]     -= nodeExcess;
							excess[originIndex] += nodeExcess;
							nodeExcess = 0;
							break;
						}
					}
				}

				excess[nodeIndex] = nodeExcess;
				if (nodeExcess <= 0)
				{
					continue;
				}

				// The inspection counter drives this timing, so statistics.Inspections is part of
				// the algorithm, not only a report.
				if (statistics.Inspections > nextGlobalRelabel)
				{
					nextGlobalRelabel += globalRelabelInterval;
					statistics.GlobalRelabels++;
					// The queue is emptied because the relabel BFS re-adds every node with excess
					// that it reaches, including the current node.
					activeNodes.Clear();
					if (phase == 1)
					{
						for (int i = 0; i < nodeCount; i++)
						{
							distance[i] = nodeCount;
						}
						globalRelabel();
						// An empty queue after the exact relabel means no node with excess can
						// reach the sink, so phase 2 starts at once.
						if (activeNodes.IsEmpty())
						{
							for (int i = 0; i < nodeCount; i++)
							{
								if (distance[i] == nodeCount)
								{
									sourceSideNodes.Add(nodes[i]);
									distance[i] = maxLabel;
								}
							}
							phase = 2;
							relabelToSource();
						}
					}
					else
					{
						for (var cursor = sourceSideNodes.Nodes(); cursor.Ok(); cursor.Next())
						{
							distance[cursor.Node.Index] = maxLabel;
						}
						relabelToSource();
					}
					continue;
				}

				statistics.Relabels++;
				if (phase != 1)
				{
					// In phase 2 the node takes one more than its lowest residual neighbour; no
					// gap counting applies there.
					distance[nodeIndex] = ++minDistance;
					activeNodes.Add(node, minDistance);
					continue;
				}

				// Relabelling is normal only while other nodes still hold the old label and the
				// new label stays below nodeCount. For example, with nodeCount 10 and minDistance
				// 8 the candidate label would be 9, so the node is instead cut off.
				if (--labelCount[nodeDistance] != 0 && minDistance < nodeCount - 1)
				{
					distance[nodeIndex] = ++minDistance;
					labelCount[minDistance]++;
					activeNodes.Add(node, minDistance);
					continue;
				}

				// gap: the node and all nodes reachable from it are cut off from the sink
				distance[nodeIndex] = nodeCount;
				// With no residual neighbour below nodeCount, nothing else is marked, so the gap
				// search is skipped.
				if (minDistance >= nodeCount)
				{
					continue;
				}

				// The search follows residual edges in both directions, meaning out-edges with
				// spare capacity and in-edges carrying flow. Each marked node loses its labelCount
				// entry and is set to nodeCount, so it is queued only once.
				bfsQueue.Add(node);
				while (!bfsQueue.IsEmpty())
				{
					var gapNode = bfsQueue.Pop();
					statistics.Gaps++;

					for (var cursor = gapNode.OutEdges(null); cursor.Ok(); cursor.Next())
					{
						var edge = cursor.Edge;
						int edgeIndex = edge.Index;
						var target = edge.Target;
						int targetIndex = target.Index;
						if (flow[edgeIndex] < capacity[edgeIndex] && distance[targetIndex] < nodeCount)
						{
							bfsQueue.Add(target);
							labelCount[distance[targetIndex]]--;
							distance[targetIndex] = nodeCount;
						}
					}

					for (var cursor = gapNode.InEdges(null); cursor.Ok(); cursor.Next())
					{
						var edge = cursor.Edge;
						int edgeIndex = edge.Index;
						var origin = edge.Source;
						int originIndex = origin.Index;
						if (flow[edgeIndex] > 0 && distance[originIndex] < nodeCount)
						{
							bfsQueue.Add(origin);
							labelCount[distance[originIndex]]--;
							distance[originIndex] = nodeCount;
						}
					}
				}
			}

			for (int i = 0; i < edgeCount; i++)
			{
				// Flows equal to the scaled infinity are reported as int.MaxValue, matching how
				// such capacities were given.
				if (hasInfiniteCapacity && flow[i] == infinity)
				{
					flowMap.SetInt(edges[i], int.MaxValue);
				}
				else
				{
					flowMap.SetInt(edges[i], flow[i]);
				}
			}

			statistics.Stop();
			int sinkIndex = sink.Index;
			if (hasInfiniteCapacity && excess[sinkIndex] >= infinity)
			{
				return int.MaxValue;
			}
			return excess[sinkIndex];
		}

		/// <summary>
		/// Initializes the calculation process.
		/// </summary>
		private void init(Graph grid, Node s, Node t, IDataProvider capacities)
		{
			source    = s;
			sink      = t;
			nodeCount = grid.NodeCount;
			edgeCount = grid.EdgeCount;
			// Labels go up to 2n - 1 because phase-2 labels start at n for the source and grow by
			// one along each path of up to n - 1 edges. With 10 nodes, maxLabel is 19.
			maxLabel  = 2 * nodeCount - 1;
			phase     = 1;
			nodes     = grid.GetNodeArray();
			edges     = new Edge[edgeCount];
			distance  = new int[nodeCount];
			excess    = new int[nodeCount];
			flow      = new int[edgeCount];
			capacity  = new int[edgeCount];

			if (createActiveNodes)
			{
				activeNodes = new NodeBucketQueue(maxLabel);
			}

			bfsQueue              = new NodeList();
			sourceSideNodes       = new NodeList();
			// With zero edges, the interval is zero.
			globalRelabelInterval = updateInterval * edgeCount;
			nextGlobalRelabel     = globalRelabelInterval;
			infinity              = 0;
			hasInfiniteCapacity   = false;

			for (var cursor = grid.GetEdgeCursor(); cursor.Ok(); cursor.Next())
			{
				var edge = cursor.Edge;
				int edgeIndex = edge.Index;
				int edgeCapacity = capacities.GetInt(edge);
				if (edgeCapacity < 0)
				{
					throw new InvalidGraphStructureException("found negative capacity");
				}
				if (edgeCapacity == int.MaxValue)
				{
					hasInfiniteCapacity = true;
				}
				else if (edgeCapacity > infinity)
				{
					infinity = edgeCapacity;
				}
				edges[edgeIndex]    = edge;
				capacity[edgeIndex] = edgeCapacity;
			}

			if (hasInfiniteCapacity)
			{
				// Example: a largest finite capacity of 50 and 20 edges give 1001, which is more
				// than 20 * 50. The product is computed in long so that overflow is caught before
				// the cast.
				long scaledInfinity = (long)infinity * edgeCount + 1;
				if (scaledInfinity > int.MaxValue)
				{
					throw new Exception("MaxFlow Error:  Integer-Overflow by infinity scaling!");
				}
				infinity = (int)scaledInfinity;
				for (int i = 0; i < edgeCount; i++)
				{
					if (capacity[i] == int.MaxValue)
					{
						capacity[i] = infinity;
					}
				}
			}

			// saturate all edges leaving the source
			for (var cursor = source.OutEdges(null); cursor.Ok(); cursor.Next())
			{
				var edge = cursor.Edge;
				int edgeIndex = edge.Index;
				int edgeCapacity = capacity[edgeIndex];
				if (edgeCapacity != 0)
				{
					// Every outgoing source edge starts saturated, so the source's excess becomes
					// minus the total, and only the heads of these edges start with excess.
					flow[edgeIndex] = edgeCapacity;
					excess[edge.Target.Index] += edgeCapacity;
					excess[source.Index]      -= edgeCapacity;
				}
			}

			for (int i = 0; i < nodeCount; i++)
			{
				distance[i] = nodeCount;
			}

			// This first exact labelling also fills labelCount and queues every node that has
			// excess and can reach the sink.
			globalRelabel();
		}

		/// <summary>
		/// Sets the distances to the exact residual distances to the sink.
		/// </summary>
		private void globalRelabel()
		{
			// The search runs backwards from the sink through the residual graph. bfsQueue is
			// empty here because every earlier loop that uses it drains it.
			bfsQueue.Add(sink);
			distance[sink.Index] = 0;
			labelCount = new int[nodeCount];
			labelCount[0] = 1;

			while (!bfsQueue.IsEmpty())
			{
				var current = bfsQueue.Pop();
				int newDistance = distance[current.Index] + 1;

				for (var cursor = current.OutEdges(null); cursor.Ok(); cursor.Next())
				{
					var edge = cursor.Edge;
					int edgeIndex = edge.Index;
					// A forward edge carrying flow gives its target a residual edge back to
					// current.
					if (flow[edgeIndex] == 0)
					{
						continue;
					}
					var target = edge.Target;
					int targetIndex = target.Index;
					if (distance[targetIndex] < nodeCount)
					{
						continue;
					}
					distance[targetIndex] = newDistance;
					bfsQueue.Add(target);
					labelCount[newDistance]++;
					if (excess[targetIndex] > 0)
					{
						activeNodes.Add(target, newDistance);
					}
				}

				for (var cursor = current.InEdges(null); cursor.Ok(); cursor.Next())
				{
					var edge = cursor.Edge;
					int edgeIndex = edge.Index;
					// An in-edge with spare capacity lets its origin reach current.
					if (capacity[edgeIndex] == flow[edgeIndex])
					{
						continue;
					}
					var origin = edge.Source;
					int originIndex = origin.Index;
					if (distance[originIndex] < nodeCount)
					{
						continue;
					}
					distance[originIndex] = newDistance;
					bfsQueue.Add(origin);
					labelCount[newDistance]++;
					if (excess[originIndex] > 0)
					{
						activeNodes.Add(origin, newDistance);
					}
				}
			}
		}

		/// <summary>
		/// Sets the distances of the nodes cut off from the sink
		/// relative to the source, so that their excess flows back.
		/// </summary>
		private void relabelToSource()
		{
			bfsQueue.Add(source);
			// Source-side labels start at nodeCount, above every phase-1 label, so returning
			// excess cannot flow toward the sink side.
			distance[source.Index] = nodeCount;

			while (!bfsQueue.IsEmpty())
			{
				var current = bfsQueue.Pop();
				int newDistance = distance[current.Index] + 1;

				for (var cursor = current.OutEdges(null); cursor.Ok(); cursor.Next())
				{
					var edge = cursor.Edge;
					int edgeIndex = edge.Index;
					if (flow[edgeIndex] == 0)
					{
						continue;
					}
					var target = edge.Target;
					int targetIndex = target.Index;
					// Only nodes still marked maxLabel are labelled, so each node is visited at
					// most once per call.
					if (distance[targetIndex] != maxLabel)
					{
						continue;
					}
					distance[targetIndex] = newDistance;
					if (excess[targetIndex] > 0)
					{
						activeNodes.Add(target, newDistance);
					}
					bfsQueue.Add(target);
				}
			}
		}

		#region PerformanceStatistics

		/// <summary>
		/// Counters and running time of one maximum flow calculation.
		/// </summary>
		internal class PerformanceStatistics
		{
			private string time;
			private Timer timer;
			internal int Relabels;
			internal int Pushes;
			internal int Inspections;
			internal int GlobalRelabels;
			internal int Gaps;

			internal PerformanceStatistics()
			{
				timer = new Timer();
			}

			public virtual void Start()
			{
				Relabels       = 0;
				Pushes         = 0;
				Inspections    = 0;
				GlobalRelabels = 0;
				Gaps           = 0;
				// The time reads "0" until Stop copies the timer's text.
				time           = "0";
				timer.Reset();
				timer.Start();
			}

			public virtual void Stop()
			{
				time = timer.ToString();
			}

			public override string ToString()
			{
				return "\nMaxFlow-Statistics:\n   Time: " + time + "\n   Pushes: " + Pushes.ToString() + "\n   Inspections: " + Inspections.ToString() + "\n   Relabels: " + Relabels.ToString() + "\n   GlobalRelabels: " + GlobalRelabels.ToString() + "\n   Gaps: " + Gaps.ToString();
			}
		}

		#endregion
	}
}
