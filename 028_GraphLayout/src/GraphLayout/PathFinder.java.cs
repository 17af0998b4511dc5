using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using zaldaNia.Graph;

namespace GraphLayout
{
	/// <summary>
	/// Finds the shortest path in a graph.
	/// </summary>
	public sealed class ShortestPathFinder3
	{
		private DataMap<GraphCore.IEdge, int> edgeLengths;
		private ItemFilter<INode> nodeFilter;
		private ItemFilter<GraphCore.IEdge> edgeFilter;

		/// <summary>
		/// Gets or sets the edge lengths.
		/// </summary>
		/// <value>
		/// The data provider associated with the edge lengths.
		/// </value>
		[GraphCore.NotNull]
		public DataMap<GraphCore.IEdge, int> EdgeLengths
		{
			get
			{
				// The getter creates an empty map on first access, so it never returns null. The
				// setter rejects null.
				return edgeLengths ?? (edgeLengths = new DataMap<GraphCore.IEdge, int>());
			}
			set
			{
				if (value == null)
					throw new ArgumentNullException(nameof(value));
				edgeLengths = value;
			}
		}

		/// <summary>
		/// Runs the shortest path algorithm on the specified graph.
		/// </summary>
		/// <param name="graph">The to be analyzed graph.</param>
		/// <returns>Information about the shortest path.</returns>
		[GraphCore.NotNull]
		public PathResult FindShortestPath([GraphCore.NotNull] GraphCore.IGraph graph)
		{
			PathContext context = new PathContext();
			// Prepare runs before the task is started, in both variants, so the filters and maps
			// are captured once. Later changes to this instance do not affect a run already in
			// progress.
			Prepare(graph, context);
			return Run(graph, context);
		}

		[GraphCore.NotNull]
		public Task<PathResult> FindShortestPathAsync([GraphCore.NotNull] GraphCore.IGraph graph)
		{
			PathContext context = new PathContext();
			Prepare(graph, context);
			// Only Run executes on the background task. The graph must not be changed until the
			// task has finished.
			return GraphCore.TaskRunner<PathResult>.CVyG(() => Run(graph, context));
		}

		private PathResult Run(GraphCore.IGraph graph, PathContext context)
		{
			try
			{
				SubgraphView view = new SubgraphView(graph, context.filterNodes ? context.Nodes : null, context.filterEdges ? context.Edges : null);
				AlgorithmCore.Capacity lengths = MappingExtensions.ToEdgeProvider<int>(view, context.LengthMap);
				AlgorithmCore.EdgeCollection path = AlgorithmCore.axS4.xxSq(view.Subgraph, lengths);
				// if path does not exist, return empty result.
				if (path.wcBK())
					return new PathResult();

				// The nodes are derived from the edge sequence, so the first and last of them are
				// the endpoints of the path.
				zaldaNia.Utils.IListEnumerable<INode> nodes = view.ToOriginalNodes(AlgorithmCore.axS4.ixSO(path));
				zaldaNia.Utils.IListEnumerable<GraphCore.IEdge> edges = view.ToOriginalEdges(path);
				int length = 0;
				// When lengths are missing, each edge counts as 1. For example, a path of 3 edges
				// has length 3.
				if (lengths != null)
				{
					foreach (zaldaNia.Algorithms.Edge edge in path)
						length += lengths.JSZN(edge);
				}
				else
					length = path.Count;

				return new PathResult()
				{
					Path = new zaldaNia.Analysis.Path(length, ListWrapper<GraphCore.IEdge>.FromListEnumerable(edges), ListWrapper<INode>.FromListEnumerable(nodes), System.Linq.Enumerable.FirstOrDefault(nodes), System.Linq.Enumerable.LastOrDefault(nodes))
				};
			}
			catch (Exception ex)
			{
				// Any failure inside the algorithm is rethrown as InvalidOperationException. The
				// original exception is kept as the inner exception.
				throw new InvalidOperationException(ex.Message, ex);
			}
		}

		/// <summary>
		/// Gets or sets the nodes that are considered by the algorithm.
		/// </summary>
		[GraphCore.NotNull]
		public ItemFilter<INode> NodeFilter
		{
			get
			{
				// The filter is created on first get. The setter accepts null, and Prepare then
				// passes null through to Initialize.
				return nodeFilter ?? (nodeFilter = new ItemFilter<INode>());
			}
			set
			{
				nodeFilter = value;
			}
		}

		/// <summary>
		/// Gets or sets the edges that are considered by the algorithm.
		/// </summary>
		[GraphCore.NotNull]
		public ItemFilter<GraphCore.IEdge> EdgeFilter
		{
			get
			{
				return edgeFilter ?? (edgeFilter = new ItemFilter<GraphCore.IEdge>());
			}
			set
			{
				edgeFilter = value;
			}
		}

		/// <summary>
		/// Initializes the algorithm settings.
		/// </summary>
		/// <param name="graph">The input graph.</param>
		/// <param name="context">The algorithm settings.</param>
		private void Prepare(GraphCore.IGraph graph, PathContext context)
		{
			context.Initialize(graph, nodeFilter, edgeFilter);
			// The lengths are copied for the selected edges only. This context value may be null,
			// and Run then falls back to counting edges.
			context.LengthMap = MappingExtensions.CopyMapperValues<GraphCore.IEdge, int>(edgeLengths, context.Edges);
		}

		/// <summary>
		/// This holds one run's selection and copied lengths, so each call works on its own
		/// snapshot.
		/// </summary>
		private sealed class PathContext : ElementSelection
		{
			public GraphCore.EdgeBoundMap<GraphCore.IEdge, int> LengthMap;
		}

		/// <summary>
		/// Represents the result of the shortest path algorithm.
		/// </summary>
		public sealed class PathResult
		{
			private zaldaNia.Analysis.Path path;

			internal PathResult()
			{
			}

			/// <summary>
			/// Gets the shortest path.
			/// </summary>
			[GraphCore.Nullable]
			public zaldaNia.Analysis.Path Path
			{
				get
				{
					return path;
				}
				internal set
				{
					path = value;
				}
			}

			/// <summary>
			/// Gets the nodes on the path.
			/// </summary>
			[GraphCore.NotNull]
			public ListWrapper<INode> Nodes
			{
				get
				{
					if (Path == null)
						return ListWrapper<INode>.Empty;
					return Path.Nodes;
				}
			}

			/// <summary>
			/// Gets the edges on the path.
			/// </summary>
			[GraphCore.NotNull]
			public ListWrapper<GraphCore.IEdge> Edges
			{
				get
				{
					if (Path == null)
						return ListWrapper<GraphCore.IEdge>.Empty;
					return Path.Edges;
				}
			}

			/// <summary>
			/// Gets the length of the path.
			/// </summary>
			public double GetLength()
			{
				// Returns 0 when no path was found.
				if (Path == null)
					return 0d;
				return Path.GetLength();
			}
		}
	}

	/// <summary>
	/// Splits the nodes of a graph into groups.
	/// </summary>
	public class NodeGrouper
	{
		private DataMap<GraphCore.IEdge, double> edgeWeights;
		private ItemFilter<INode> nodeFilter;
		private ItemFilter<GraphCore.IEdge> edgeFilter;

		/// <summary>
		/// Gets or sets the edge weights.
		/// </summary>
		[GraphCore.NotNull]
		public DataMap<GraphCore.IEdge, double> EdgeWeights
		{
			get
			{
				return edgeWeights ?? (edgeWeights = new DataMap<GraphCore.IEdge, double>());
			}
			set
			{
				if (value == null)
					throw new ArgumentNullException(nameof(value));
				edgeWeights = value;
			}
		}

		[GraphCore.NotNull]
		public GroupingResult ComputeGroups([GraphCore.NotNull] GraphCore.IGraph graph)
		{
			GroupingContext context = new GroupingContext();
			Prepare(graph, context);
			return Run(graph, context);
		}

		[GraphCore.NotNull]
		public Task<GroupingResult> ComputeGroupsAsync([GraphCore.NotNull] GraphCore.IGraph graph)
		{
			GroupingContext context = new GroupingContext();
			Prepare(graph, context);
			return GraphCore.TaskRunner<GroupingResult>.CVyG(() => Run(graph, context));
		}

		private GroupingResult Run(GraphCore.IGraph graph, GroupingContext context)
		{
			try
			{
				SubgraphView view = new SubgraphView(graph, context.filterNodes ? context.Nodes : null, context.filterEdges ? context.Edges : null);
				GraphCore.NodeDictionary<INode, int> groupIds = new GraphCore.NodeDictionary<INode, int>();
				// Nodes the grouping does not reach keep the group id -1.
				groupIds.p3YL(-1);
				AlgorithmCore.Cost groupMap = view.AsNodeDataMap<int>(groupIds);
				int groupCount;
				double cost;
				// Without weights the algorithms get null in place of a weight provider.
				if (context.Weights == null)
				{
					groupCount = zaldaNia.Algorithms.Groups.Ic1C(view.Subgraph, groupMap, null);
					cost = zaldaNia.Algorithms.Groups.Yc1q(view.Subgraph, groupMap, null);
				}
				else
				{
					AlgorithmCore.Capacity weights = MappingExtensions.ToEdgeProvider<double>(view, context.Weights);
					groupCount = zaldaNia.Algorithms.Groups.Ic1C(view.Subgraph, groupMap, weights);
					cost = zaldaNia.Algorithms.Groups.Yc1q(view.Subgraph, groupMap, weights);
				}
				return new GroupingResult(groupCount, new ReadOnlyMap<INode, int>(groupIds), cost);
			}
			catch (Exception ex)
			{
				throw new InvalidOperationException(ex.Message, ex);
			}
		}

		[GraphCore.NotNull]
		public ItemFilter<INode> NodeFilter
		{
			get
			{
				return nodeFilter ?? (nodeFilter = new ItemFilter<INode>());
			}
			set
			{
				nodeFilter = value;
			}
		}

		[GraphCore.NotNull]
		public ItemFilter<GraphCore.IEdge> EdgeFilter
		{
			get
			{
				return edgeFilter ?? (edgeFilter = new ItemFilter<GraphCore.IEdge>());
			}
			set
			{
				edgeFilter = value;
			}
		}

		private void Prepare(GraphCore.IGraph graph, GroupingContext context)
		{
			context.Initialize(graph, nodeFilter, edgeFilter);
			context.Weights = MappingExtensions.CopyMapperValues<GraphCore.IEdge, double>(edgeWeights, context.Edges);
		}

		private sealed class GroupingContext : ElementSelection
		{
			public GraphCore.EdgeBoundMap<GraphCore.IEdge, double> Weights;
		}

		/// <summary>
		/// Represents the result of the grouping algorithm.
		/// </summary>
		public sealed class GroupingResult
		{
			private ReadOnlyMap<INode, int> nodeGroup;
			private ReadOnlyMap<INode, Cluster> groupNodes;
			private ListWrapper<Cluster> groupList;
			private double cost;

			/// <summary>
			/// This constructor builds the id map, the per-group node lists, and the node-to-group
			/// map in a single pass each over groupIds.
			/// </summary>
			internal GroupingResult(int groupCount, ReadOnlyMap<INode, int> groupIds, double totalCost)
			{
				NodeGroup = groupIds;
				List<List<INode>> lists = new List<List<INode>>(groupCount);
				for (int i = 0; i < groupCount; i++)
					lists.Add(new List<INode>());
				// With zero groups the loops are skipped, so an id of -1 is never used as a list
				// index.
				if (groupCount > 0)
				{
					// Every id is assumed to lie in the range 0 to groupCount - 1. Any other value
					// would throw here.
					foreach (KeyValuePair<INode, int> pair in groupIds)
						lists[pair.Value].Add(pair.Key);
				}
				// All nodes in one group share a single Cluster instance, so GroupNodes and
				// GroupList refer to the same objects.
				List<Cluster> groups = lists.Select(list => new Cluster() { Nodes = ListWrapper<INode>.FromList(list) }).ToList();
				GraphCore.NodeDictionary<INode, Cluster> clusters = new GraphCore.NodeDictionary<INode, Cluster>();
				if (groupCount > 0)
				{
					foreach (KeyValuePair<INode, int> pair in groupIds)
						clusters[pair.Key] = groups[pair.Value];
				}
				GroupNodes = new ReadOnlyMap<INode, Cluster>(clusters);
				GroupList = ListWrapper<Cluster>.FromList(groups);
				SetCost(totalCost);
			}

			/// <summary>
			/// Gets the group index of each node.
			/// </summary>
			[GraphCore.NotNull]
			public ReadOnlyMap<INode, int> NodeGroup
			{
				get
				{
					return nodeGroup;
				}
				internal set
				{
					nodeGroup = value;
				}
			}

			/// <summary>
			/// Gets the group of each node.
			/// </summary>
			[GraphCore.NotNull]
			public ReadOnlyMap<INode, Cluster> GroupNodes
			{
				get
				{
					return groupNodes;
				}
				internal set
				{
					groupNodes = value;
				}
			}

			/// <summary>
			/// Gets all groups.
			/// </summary>
			[GraphCore.NotNull]
			public ListWrapper<Cluster> GroupList
			{
				get
				{
					return groupList;
				}
				internal set
				{
					groupList = value;
				}
			}

			public double GetCost()
			{
				return cost;
			}

			internal void SetCost(double value)
			{
				cost = value;
			}
		}
	}

	/// <summary>
	/// Computes the maximum flow and the minimum cut of a graph.
	/// </summary>
	public class MaxFlowSolver
	{
		private DataMap<GraphCore.IEdge, int> edgeCapacities;
		private ItemFilter<INode> sources;
		private ItemFilter<INode> sinks;
		private ItemFilter<INode> nodeFilter;
		private ItemFilter<GraphCore.IEdge> edgeFilter;

		/// <summary>
		/// Gets or sets the edge capacities.
		/// </summary>
		/// <value>
		/// The data provider associated with the edge capacities.
		/// </value>
		[GraphCore.NotNull]
		public DataMap<GraphCore.IEdge, int> EdgeCapacities
		{
			get
			{
				return edgeCapacities ?? (edgeCapacities = new DataMap<GraphCore.IEdge, int>());
			}
			set
			{
				if (value == null)
					throw new ArgumentNullException(nameof(value));
				edgeCapacities = value;
			}
		}

		/// <summary>
		/// Gets or sets the source nodes.
		/// </summary>
		/// <value>
		/// The data provider associated with the subsets of nodes that we consider as sources.
		/// </value>
		[GraphCore.NotNull]
		public ItemFilter<INode> Sources
		{
			get
			{
				return sources ?? (sources = new ItemFilter<INode>());
			}
			set
			{
				if (value == null)
					throw new ArgumentNullException(nameof(value));
				sources = value;
			}
		}

		/// <summary>
		/// Gets or sets the sink nodes.
		/// </summary>
		/// <value>
		/// The data provider associated with the subset of nodes that we consider as sinks.
		/// </value>
		[GraphCore.NotNull]
		public ItemFilter<INode> Sinks
		{
			get
			{
				return sinks ?? (sinks = new ItemFilter<INode>());
			}
			set
			{
				if (value == null)
					throw new ArgumentNullException(nameof(value));
				sinks = value;
			}
		}

		/// <summary>
		/// Runs the maximum-flow algorithm on the specified graph.
		/// </summary>
		/// <param name="graph">The graph.</param>
		/// <returns>Information about the maximum-flow.</returns>
		/// <exception cref="InvalidOperationException">Not all sources are specified.</exception>
		/// <exception cref="InvalidOperationException">Not all sinks are specified.</exception>
		/// <exception cref="InvalidOperationException">Capacities are not specified.</exception>
		[GraphCore.NotNull]
		public FlowResult ComputeMaxFlow([GraphCore.NotNull] GraphCore.IGraph graph)
		{
			FlowContext context = new FlowContext();
			Prepare(graph, context);
			return Run(graph, context);
		}

		[GraphCore.NotNull]
		public Task<FlowResult> ComputeMaxFlowAsync([GraphCore.NotNull] GraphCore.IGraph graph)
		{
			FlowContext context = new FlowContext();
			Prepare(graph, context);
			return GraphCore.TaskRunner<FlowResult>.CVyG(() => Run(graph, context));
		}

		private static FlowResult Run(GraphCore.IGraph graph, FlowContext context)
		{
			int sourceCount = context.SourceNodes.Count;
			int sinkCount = context.SinkNodes.Count;
			// With no sources or no sinks left after node filtering, an all-empty result with flow
			// value 0 is returned and the solver is never called.
			if (sourceCount == 0 || sinkCount == 0)
			{
				FlowResult empty = new FlowResult()
				{
					Flow = ReadOnlyMap<GraphCore.IEdge, int>.Empty,
					SourceSide = ListWrapper<INode>.Empty,
					SinkSide = ListWrapper<INode>.Empty,
					CutEdges = ListWrapper<GraphCore.IEdge>.Empty
				};
				empty.SetFlowValue(0);
				return empty;
			}

			try
			{
				SubgraphView network = new SubgraphView(graph, context.filterNodes ? context.Nodes : null, context.filterEdges ? context.Edges : null);
				bool superNodeAdded = false;

				AlgorithmCore.NodeRef source;
				// Several sources are merged under one new node joined to each of them, because
				// the solver takes a single source. The same applies to sinks below.
				if (sourceCount != 1)
				{
					IEnumerable<AlgorithmCore.NodeRef> sourceNodes = context.SourceNodes.Select(node => network.ToSubNode(node));
					source = network.Subgraph.ASoV();
					foreach (AlgorithmCore.NodeRef node in sourceNodes)
						network.Subgraph.lSog(source, node);
					superNodeAdded = true;
				}
				else
					source = network.ToSubNode(context.SourceNodes.First());

				AlgorithmCore.NodeRef sink;
				if (sinkCount != 1)
				{
					IEnumerable<AlgorithmCore.NodeRef> sinkNodes = context.SinkNodes.Select(node => network.ToSubNode(node));
					sink = network.Subgraph.ASoV();
					foreach (AlgorithmCore.NodeRef node in sinkNodes)
						network.Subgraph.lSog(node, sink);
					superNodeAdded = true;
				}
				else
					sink = network.ToSubNode(context.SinkNodes.First());

				AlgorithmCore.Capacity capacities;
				// An added super node brings new edges that have no entry in the copied
				// capacities, so they get int.MaxValue and can never be the bottleneck. Without
				// super nodes the capacities are passed through unchanged.
				if (superNodeAdded)
					capacities = MappingExtensions.CreateEdgeDataProvider<int>(network, context.Capacities, int.MaxValue, false);
				else
					capacities = network.AsEdgeDataMap<int>(context.Capacities);

				GraphCore.NodeDictionary<GraphCore.IEdge, int> edgeFlow = new GraphCore.NodeDictionary<GraphCore.IEdge, int>();
				AlgorithmCore.Capacity flowMap = network.AsEdgeDataMap<int>(edgeFlow);
				AlgorithmCore.Cost cut = network.Subgraph.ISol();
				int flowValue = AlgorithmCore.FlowSolver.exVD(network.Subgraph, source, sink, capacities, flowMap, cut);
				GraphCore.EdgeBoundMap<INode, bool> sourceSide = network.AsNodeMap<bool>(cut);

				GraphCore.NodeDictionary<GraphCore.IEdge, int> flow = new GraphCore.NodeDictionary<GraphCore.IEdge, int>();
				// Edges that are not reported in the flow read as -1, not 0, so a caller can tell
				// them apart from edges that carry no flow.
				flow.p3YL(-1);
				// Flow is copied back only for edges of the selection, which leaves out any edge
				// joining a super node.
				foreach (GraphCore.IEdge edge in context.Edges)
					flow[edge] = edgeFlow[edge];

				ReadOnlyMap<GraphCore.IEdge, int> flowResult = new ReadOnlyMap<GraphCore.IEdge, int>(flow, context.Edges);
				FlowResult result = new FlowResult()
				{
					Flow = flowResult,
					SourceSide = ListWrapper<INode>.Where(sourceSide, context.Nodes),
					SinkSide = ListWrapper<INode>.FromList(context.Nodes.Where(node => !sourceSide[node]).ToList()),
					CutEdges = ListWrapper<GraphCore.IEdge>.FromList(context.Edges.Where(edge => sourceSide[GraphCore.EdgeEndpoints.GetSourceIndex(edge)] != sourceSide[GraphCore.EdgeEndpoints.GetTargetIndex(edge)]).ToList())
				};
				result.SetFlowValue(flowValue);
				return result;
			}
			catch (Exception ex)
			{
				throw new InvalidOperationException(ex.Message, ex);
			}
		}

		[GraphCore.NotNull]
		public ItemFilter<INode> NodeFilter
		{
			get
			{
				return nodeFilter ?? (nodeFilter = new ItemFilter<INode>());
			}
			set
			{
				nodeFilter = value;
			}
		}

		[GraphCore.NotNull]
		public ItemFilter<GraphCore.IEdge> EdgeFilter
		{
			get
			{
				return edgeFilter ?? (edgeFilter = new ItemFilter<GraphCore.IEdge>());
			}
			set
			{
				edgeFilter = value;
			}
		}

		private void Prepare(GraphCore.IGraph graph, FlowContext context)
		{
			context.Initialize(graph, nodeFilter, edgeFilter);
			// This check happens in Prepare, on the calling thread, so the async variant throws at
			// once and does not return a faulted task.
			if (sources == null || !sources.HasFilters())
				throw new InvalidOperationException("Sources has to be specified.");
			if (sinks == null || !sinks.HasFilters())
				throw new InvalidOperationException("Sinks has to be specified.");
			context.Capacities = MappingExtensions.CopyMapperValues<GraphCore.IEdge, int>(edgeCapacities, context.Edges);
			// Capacities are required here, while lengths and weights in the other classes may be
			// absent.
			if (context.Capacities == null)
				throw new InvalidOperationException("Capacities has to be specified.");

			// Sources and sinks are narrowed to the selected nodes first, so a node removed by the
			// node filter can be neither.
			context.SourceNodes = sources.ApplyExcludes(context.Nodes).ToList();
			context.SinkNodes = sinks.ApplyExcludes(context.Nodes).ToList();
			HashSet<INode> sourceSet = new HashSet<INode>(context.SourceNodes);
			// A node that is both source and sink would make the cut undefined, so any overlap is
			// rejected before a run starts.
			foreach (INode sinkNode in context.SinkNodes)
			{
				if (sourceSet.Contains(sinkNode))
					throw new InvalidOperationException("There must be no intersection between sources and sinks.");
			}
		}

		private sealed class FlowContext : ElementSelection
		{
			public List<INode> SourceNodes;
			public List<INode> SinkNodes;
			public GraphCore.EdgeBoundMap<GraphCore.IEdge, int> Capacities;
		}

		/// <summary>
		/// Represents the result of the maximum-flow algorithm.
		/// </summary>
		public sealed class FlowResult
		{
			private int flowValue;
			private ReadOnlyMap<GraphCore.IEdge, int> flow;
			private ListWrapper<INode> sourceSide;
			private ListWrapper<INode> sinkSide;
			private ListWrapper<GraphCore.IEdge> cutEdges;

			internal FlowResult()
			{
			}

			/// <summary>
			/// Gets the value of the maximum flow.
			/// </summary>
			public int GetFlowValue()
			{
				return flowValue;
			}

			internal void SetFlowValue(int value)
			{
				flowValue = value;
			}

			/// <summary>
			/// Gets the flow on each edge.
			/// </summary>
			[GraphCore.NotNull]
			public ReadOnlyMap<GraphCore.IEdge, int> Flow
			{
				get
				{
					return flow;
				}
				internal set
				{
					flow = value;
				}
			}

			/// <summary>
			/// Gets the nodes on the source side of the minimum cut.
			/// </summary>
			[GraphCore.NotNull]
			public ListWrapper<INode> SourceSide
			{
				get
				{
					return sourceSide;
				}
				internal set
				{
					sourceSide = value;
				}
			}

			/// <summary>
			/// Gets the nodes on the sink side of the minimum cut.
			/// </summary>
			[GraphCore.NotNull]
			public ListWrapper<INode> SinkSide
			{
				get
				{
					return sinkSide;
				}
				internal set
				{
					sinkSide = value;
				}
			}

			/// <summary>
			/// Gets the edges of the minimum cut.
			/// </summary>
			[GraphCore.NotNull]
			public ListWrapper<GraphCore.IEdge> CutEdges
			{
				get
				{
					return cutEdges;
				}
				internal set
				{
					cutEdges = value;
				}
			}
		}
	}
}
