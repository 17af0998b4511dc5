using System.Collections;
using zaldaNia.jalsaTro.Algorithms.Util;
using zaldaNia.jalsaTro.Util;

namespace zaldaNia.jalsaTro.Algorithms
{
	/// <summary>
	/// This class provides methods for grouping the nodes of a graph.
	/// </summary>
	public class Clustering
	{
		private Clustering()
		{
		}

		/// <summary>
		/// Finds groups of nodes in a graph.
		/// </summary>
		/// <param name="graph">
		/// The input graph.
		/// </param>
		/// <param name="clusterIDs">
		/// A data provider that, on return, stores for every node of the graph the group
		/// the node belongs to.
		/// </param>
		/// <param name="directed">
		/// Whether the edges are treated as directed.
		/// </param>
		/// <param name="minGroupCount">
		/// The minimum number of groups that shall be computed.
		/// </param>
		/// <param name="maxGroupCount">
		/// The maximum number of groups that shall be computed.
		/// </param>
		/// <param name="edgeCosts">
		/// A data provider containing the costs of the edges, or null.
		/// </param>
		/// <returns>
		/// The number of computed groups.
		/// </returns>
		/// <exception cref="System.ArgumentException">
		/// If maxGroupCount is less than one.
		/// If minGroupCount is larger than the number of nodes or larger than maxGroupCount.
		/// </exception>
		public static int PartitionGraphByCount(Graph graph, INodeMap clusterIDs, bool directed, int minGroupCount, int maxGroupCount, IDataAccessor edgeCosts)
		{
			int i;

			// An empty graph returns 0 groups before the arguments are checked, so invalid counts
			// are not rejected on an empty graph.
			if (graph.Empty)
			{
				return 0;
			}

			if (minGroupCount > maxGroupCount)
			{
				throw new System.ArgumentException("minGroupCount (" + minGroupCount + ") must not be greater than maxGroupCount (" + maxGroupCount + ")");
			}

			// minGroupCount may equal the node count, since each node can then form its own group.
			if (minGroupCount > graph.N)
			{
				throw new System.ArgumentException("minGroupCount (" + minGroupCount + ") must not be greater than graph.N() (" + graph.N + ")");
			}

			if (maxGroupCount < 1)
			{
				throw new System.ArgumentException("maxGroupCount (" + maxGroupCount + ") must be greater than 0");
			}

			// The solver works on a copy, so the input graph and its maps are left untouched until
			// the results are copied back at the end.
			ClusterNetwork gWCopy = new ClusterNetwork(graph);

			IEdgeMap costs = null;

			if (edgeCosts != null)
			{
				costs = gWCopy.CreateEdgeMap();
				// Costs are copied only when a provider is given; otherwise the solver receives
				// null costs.
				gWCopy.CopyEdgeData(gWCopy.CreateEdgeCursor(), edgeCosts, costs);
			}

			//setup helper data
			INodeMap idsCopy = gWCopy.CreateNodeMap();
			// Copies the caller's current IDs into the working map, so any IDs already present
			// reach the solver as its starting assignment.
			gWCopy.CopyNodeData(gWCopy.CreateNodeCursor(), clusterIDs, idsCopy);

			GroupingSolver algo = new GroupingSolver();
			i = algo.Solve(gWCopy, idsCopy, minGroupCount, maxGroupCount, directed, costs);

			//store in clusterIDs
			gWCopy.CopyNodeDataToOriginal(graph.CreateNodeCursor(), idsCopy, clusterIDs);
			return i;
		}

		/// <summary>
		/// Finds groups of nodes in a graph trying to optimize for a
		/// certain quality/time ratio.
		/// </summary>
		/// <param name="graph">
		/// The input graph.
		/// </param>
		/// <param name="clusterIDs">
		/// A data provider that, on return, stores for every node of the graph the group
		/// the node belongs to.
		/// </param>
		/// <param name="qualityTimeRatio">
		/// The quality/time ratio. This is a number between 0 and 1; values outside this
		/// range are replaced by 0.5.
		/// This number determines the trade-off between "high quality, long running time"
		/// (near 1) and "lower quality, shorter running time" (near 0) of the algorithm.
		/// </param>
		/// <param name="minGroupCount">
		/// The minimum number of groups that shall be computed.
		/// </param>
		/// <param name="maxGroupCount">
		/// The maximum number of groups that shall be computed.
		/// </param>
		/// <param name="refine">
		/// Set to true if edges between nodes of different initial groups are to be ignored.
		/// </param>
		/// <returns>
		/// The number of computed groups.
		/// </returns>
		/// <exception cref="System.ArgumentException">
		/// If maxGroupCount is less than one.
		/// If minGroupCount is larger than the number of nodes or larger than maxGroupCount.
		/// </exception>
		/// <seealso cref="T:zaldaNia.jalsaTro.Algorithms.Util.GraphHider"/>
		public static int PartitionGraphByQuality(Graph graph, INodeMap clusterIDs, double qualityTimeRatio, int minGroupCount, int maxGroupCount, bool refine)
		{
			int i;

			// As in PartitionGraphByCount, an empty graph returns 0 before any argument is
			// checked.
			if (graph.Empty)
			{
				return 0;
			}

			if (minGroupCount > maxGroupCount)
			{
				throw new System.ArgumentException("minGroupCount (" + minGroupCount + ") must not be greater than maxGroupCount (" + maxGroupCount + ")");
			}

			if (minGroupCount > graph.N)
			{
				throw new System.ArgumentException("minGroupCount (" + minGroupCount + ") must not be greater than graph.N() (" + graph.N + ")");
			}

			if (maxGroupCount < 1)
			{
				throw new System.ArgumentException("maxGroupCount (" + maxGroupCount + ") must be greater than 0");
			}

			ClusterNetwork gWCopy = new ClusterNetwork(graph);

			//setup helper data
			INodeMap idsCopy = gWCopy.CreateNodeMap();
			gWCopy.CopyNodeData(gWCopy.CreateNodeCursor(), clusterIDs, idsCopy);

			zaldaNia.jalsaTro.Algorithms.Util.GraphHider algo = new zaldaNia.jalsaTro.Algorithms.Util.GraphHider(gWCopy);
			// Hides self-loops and parallel edges before optimizing, so the optimizer sees at most
			// one edge between each pair of nodes.
			algo.HideSelfLoopsAndParallelEdges();

			// With refine set, edges whose end nodes start with different IDs are hidden, so
			// groups can only split the incoming groups and never merge them.
			if(refine)
			{
			IEdgeCursor eit = gWCopy.CreateEdgeCursor();

			while (eit.Ok)
			{
				Edge e = eit.Edge;
				if (idsCopy.GetInt(e.Source) != idsCopy.GetInt(e.Target))
				{
					algo.HideEdge(e);
				}
				eit.Next();
			}
			}

			// Any ratio outside [0, 1] becomes 0.5, not the nearest bound; for example, 1.2 gives
			// 0.5, not 1.
			double tempRatio = (qualityTimeRatio < 0) ? 0.5 : ((qualityTimeRatio > 1) ? 0.5 : qualityTimeRatio);
			ClusterOptimizer acyclicOptions = new ClusterOptimizer();
			acyclicOptions.SetQualityTimeRatio(tempRatio);
			acyclicOptions.SetMinGroupCount(minGroupCount);
			acyclicOptions.SetMaxGroupCount(maxGroupCount);
			i = acyclicOptions.Optimize(gWCopy, idsCopy);

			//store in clusterIDs
			gWCopy.CopyNodeDataToOriginal(graph.CreateNodeCursor(), idsCopy, clusterIDs);
			return i;
		}

		/// <summary>
		/// This method does some sort of "connectivity clustering": it
		/// partitions the given graph into groups of nodes that are
		/// connected by cycles.
		/// </summary>
		/// <param name="graph">input</param>
		/// <param name="groupIDs">INodeMap that maps each Node to its group</param>
		/// <returns>number of computed groups</returns>
		public static int ComputeGroups(Graph graph, INodeMap groupIDs)
		{
			// A tree has no cycles to split across components, so it is grouped directly without
			// labelling components first.
			if (GraphPredicates.IsTree(graph))
			{
				return ComputeCyclicGroups(graph, groupIDs);
			}

			ClusterNetwork workCopy = new ClusterNetwork(graph);
			INodeMap workGroups = workCopy.CreateNodeMap();
			INodeMap idsCopy = workCopy.CreateNodeMap();

			int components = ConnectivityAlgorithms.LabelComponents(workCopy, idsCopy);
			zaldaNia.jalsaTro.Algorithms.Util.PartitionedGraphRemover comp = new zaldaNia.jalsaTro.Algorithms.Util.PartitionedGraphRemover(workCopy, idsCopy);
			// Removes every node first; each loop pass then restores only the nodes of one
			// component.
			comp.RemoveAllNodes();

			int sizeOfCluster = 0;
			int groupCount = 0;
			int last = 0;
			while (last < components)
			{
				comp.RemoveNodesOutsidePartition(last);
				int processed = ComputeCyclicGroups(workCopy, workGroups);
				// A component with no biconnected component, such as a single isolated node, still
				// counts as one group.
				if (processed == 0)
				{
					processed = 1;
				}
				sizeOfCluster += processed;

				for (INodeCursor ne = workCopy.CreateNodeCursor(); ne.Ok; ne.Next())
				{
					Node n = ne.Node;
					// Offsets the local group IDs by the number of groups found so far; for
					// example, local IDs 0 and 1 after 3 groups become 3 and 4.
					workGroups.SetInt(n, workGroups.GetInt(n) + groupCount);
				}
				groupCount = sizeOfCluster;
				last++;
			}
			// Restores the nodes hidden during the loop before the results are copied back.
			comp.FlushPendingCells();

			workCopy.CopyNodeDataToOriginal(graph.CreateNodeCursor(), workGroups, groupIDs);

			return sizeOfCluster;
		}

		private static int ComputeCyclicGroups(Graph graph, INodeMap groupIDs)
		{
			INodeMap work = zaldaNia.jalsaTro.Algorithms.Util.MapFactory.CreateNodeMap(new object[graph.N]);
			INodeMap visited = zaldaNia.jalsaTro.Algorithms.Util.MapFactory.CreateNodeMap(new bool[graph.N]);
			IEdgeMap compMap = zaldaNia.jalsaTro.Algorithms.Util.MapFactory.CreateEdgeMap(new int[graph.E]);

			// A result below 1 means the graph has no edges, and then no groups are reported.
			int components = ConnectivityAlgorithms.RunBiconnectedDfs(graph, compMap, visited);

			if (components < 1)
			{
				return 0;
			}

			EdgeList[] comps = ConnectivityAlgorithms.GroupEdgesByComponent(graph, compMap, components);

			// Sorted by ascending edge count, so when components share a node, the larger
			// component written later wins that node.
			ArrayHelper.Sort(comps, new Clustering.ComponentSizeComparer());

			for (int i = 0; i < comps.Length; i++)
			{
				EdgeList comp = comps[i];

				// Components with a single edge, such as bridges, do not form a group; their end
				// nodes keep null unless another component claims them.
				if (comp.Count <= 1)
				{
					continue;
				}

				for (IEdgeCursor eit = comp.Edges(); eit.Ok; eit.Next())
				{
					Edge e = eit.Edge;
					work.Set(e.Source, comp);
					work.Set(e.Target, comp);
				}
			}

			HashMapping map = new HashMapping();
			int gcount = 0;

			for (INodeCursor ne = graph.CreateNodeCursor(); ne.Ok; ne.Next())
			{
				object o = work.Get(ne.Node);

				int? index;
				if (o == null)
				{
					// A node outside every multi-edge component gets a group of its own.
					index = gcount++;
				}
				else
				{
					index = (int?)map.Get(o);
					if (index == null)
					{
						index = gcount++;
						map.Put(o, index);
					}
				}
				groupIDs.SetInt(ne.Node, index.Value);
			}

			return gcount;
		}

		/// <summary>
		/// Comparator that compares two components by their number of edges.
		/// </summary>
		private sealed class ComponentSizeComparer : IComparer
		{
			public int Compare(object o1, object o2)
			{
				EdgeList p = (EdgeList) o1;
				EdgeList q = (EdgeList) o2;
				// Subtraction is safe from overflow here because both counts are non-negative.
				return p.Count - q.Count;
			}
		}
	}
}
