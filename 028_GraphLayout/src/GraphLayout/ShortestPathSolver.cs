/*
 * Finds shortest paths from one source node to a set of sink nodes on the part of a graph left
 * after exclusions. It also exposes the distance and predecessor maps used for the run. Run and
 * RunAsync call Prepare to resolve the source, sinks and costs into a fresh ShortestPathState.
 * Solve then builds a SubgraphView, runs RunAlgorithm and turns the predecessor edges into a Path
 * per sink. RunAlgorithm is internal and static so MultiSourceShortestPaths can run the same
 * routine per source; it picks one of three AlgorithmDispatch methods depending on whether costs
 * exist and whether any cost is negative.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AlgorithmCore;
using GraphCore;
using INode = zaldaNia.Graph.INode;

namespace GraphLayout
{
	/// <summary>
	/// Calculates the shortest paths from a single source node to a set of sink nodes.
	/// This algorithm works on directed or undirected graphs.
	/// </summary>
	/// <remarks>
	/// <para>
	/// If an edge cost mapping is provided the algorithm considers the given mapping for calculating the shortest paths. Otherwise it will treat all edges as having equal
	/// costs, essentially calculating shortest paths where the number of edges on those shortest paths is minimized.
	/// </para>
	/// <para>
	/// Negative costs are only supported on directed graphs. If the graph contains a negative-costs cycle, an exception is thrown.
	/// </para>
	/// </remarks>
	public sealed class ShortestPathSolver
	{
		private DataMap<IEdge, double> edgeCosts;
		private ItemSelector<INode> source;
		private ItemFilter<INode> sinks;
		private ItemFilter<INode> excludedNodes;
		private ItemFilter<IEdge> excludedEdges;

		/// <summary>
		/// Per-run state: the selection, the chosen source, the sink list and the costs for the
		/// selected edges.
		/// </summary>
		private sealed class ShortestPathState : ElementSelection
		{
			public INode SourceNode;
			public System.Collections.Generic.List<INode> SinkNodes;
			public EdgeBoundMap<IEdge, double> Costs;
		}

		private sealed class ShortestPathRunner
		{
			public ShortestPathSolver Owner;
			public IGraph Graph;
			public ShortestPathState State;

			internal ShortestPathResult Execute()
			{
				return this.Owner.Solve(this.Graph, this.State);
			}
		}
		
		public ShortestPathSolver()
		{
		}
		
		/// <summary>
		/// Lazily creates an empty selector. Prepare reads the field directly, so a selector that
		/// was never created or set fails the source check.
		/// </summary>
		[NotNull]
		public ItemSelector<INode> Source
		{
			get
			{
				return this.source = ((this.source != null) ? this.source : new ItemSelector<INode>());
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("value");
				}
				this.source = value;
			}
		}
		
		[NotNull]
		public ItemFilter<INode> Sinks
		{
			get
			{
				return this.sinks = ((this.sinks != null) ? this.sinks : new ItemFilter<INode>());
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("value");
				}
				this.sinks = value;
			}
		}

		[NotNull]
		public DataMap<IEdge, double> EdgeCosts
		{
			get
			{
				return this.edgeCosts = ((this.edgeCosts != null) ? this.edgeCosts : new DataMap<IEdge, double>());
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("value");
				}
				this.edgeCosts = value;
			}
		}

		[System.ComponentModel.DefaultValue(true)]
		public bool Directed
		{
			get
			{
				return directed;
			}
			set
			{
				this.directed = value;
			}
		}

		[NotNull]
		public ItemFilter<INode> ExcludedNodes
		{
			get
			{
				return this.excludedNodes = ((this.excludedNodes != null) ? this.excludedNodes : new ItemFilter<INode>());
			}
			set
			{
				this.excludedNodes = value;
			}
		}

		[NotNull]
		public ItemFilter<IEdge> ExcludedEdges
		{
			get
			{
				return this.excludedEdges = ((this.excludedEdges != null) ? this.excludedEdges : new ItemFilter<IEdge>());
			}
			set
			{
				this.excludedEdges = value;
			}
		}

		[NotNull]
		public ShortestPathResult Run([NotNull] IGraph graph)
		{
			ShortestPathState state = new ShortestPathState();
			{
				Prepare(graph, state);
				return Solve(graph, state);
			}
		}

		[NotNull]
		public System.Threading.Tasks.Task<ShortestPathResult> RunAsync([NotNull] IGraph graph)
		{
			ShortestPathRunner runner = new ShortestPathRunner();
			{
				runner.Owner = this;
				runner.Graph = graph;
				runner.State = new ShortestPathState();
				{
					Prepare(runner.Graph, runner.State);
					return TaskRunner<ShortestPathResult>.CVyG(new System.Func<ShortestPathResult>(runner.Execute));
				}
			}
		}

		private void Prepare(IGraph a, ShortestPathState c)
		{
			c.Initialize(a, this.excludedNodes, this.excludedEdges);
			// The source is chosen only from nodes that survived the exclusions, so an excluded
			// source leaves SourceNode null and fails the check below.
			c.SourceNode = (this.source != null) ? this.source.SelectFrom(c.Nodes) : null;
			if (c.SourceNode == null)
			{
				throw new System.InvalidOperationException("SourceNode has to be specified.");
			}
			// Both a null field and a filter with nothing configured count as missing sinks. The
			// field is null when Sinks was never read or set.
			if (this.sinks == null)
			{
				throw new System.InvalidOperationException("SinkNodes have to be specified.");
			}
			if (!this.sinks.HasFilters())
			{
				throw new System.InvalidOperationException("SinkNodes have to be specified.");
			}
			// The sink filter is applied to the node selection, and the result is materialized
			// once as a list for Solve to iterate.
			c.SinkNodes = System.Linq.Enumerable.ToList<INode>(this.sinks.ApplyExcludes(c.Nodes));
			c.Costs = MappingExtensions.CopyMapperValues<IEdge, double>(this.edgeCosts, c.Edges);
		}

		private ShortestPathResult Solve(IGraph a, ShortestPathState c)
		{
			try
			{
				IGraph graph = a;
				System.Collections.Generic.IEnumerable<INode> nodes = c.filterNodes ? c.Nodes : null;
				System.Collections.Generic.IEnumerable<IEdge> edges = c.filterEdges ? c.Edges : null;
				SubgraphView subgraph = new SubgraphView(graph, nodes, edges);
				// The source is translated into the subgraph for the algorithm, then mapped back
				// with ToOriginalNode below so each Path names the original node.
				NodeRef sourceNode = subgraph.ToSubNode(c.SourceNode);
				Capacity costs = MappingExtensions.ToEdgeProvider<double>(subgraph, c.Costs);
				NodeDictionary<INode, double> distances = new NodeDictionary<INode, double>();
				Cost distanceMap = subgraph.AsNodeDataMap<double>(distances);
				NodeDictionary<INode, IEdge> predecessors = new NodeDictionary<INode, IEdge>();
				Cost predecessorMap = subgraph.AsNodeDataMap<zaldaNia.Algorithms.Edge>(new ShortestPathFinder.EdgeWeightAdapter<INode>(predecessors, subgraph));
				// A false return occurs for negative costs when Directed is false, or when the
				// directed dispatch reports failure. The catch below rewraps this exception with
				// the same message.
				if (!ShortestPathSolver.RunAlgorithm(subgraph, sourceNode, Directed, costs, distanceMap, predecessorMap))
				{
					throw new System.InvalidOperationException("Graph contains a negative-costs cycle");
				}
				distances.p3YL(double.PositiveInfinity);
				predecessors.p3YL((IEdge) null);
				ReadOnlyMap<INode, IEdge> predecessorEdges = new ReadOnlyMap<INode, IEdge>(predecessors);
				INode originalSource = subgraph.ToOriginalNode(sourceNode);
				NodeDictionary<INode, zaldaNia.Analysis.Path> pathsByNode = new NodeDictionary<INode, zaldaNia.Analysis.Path>();
				System.Collections.Generic.List<zaldaNia.Analysis.Path> paths = new System.Collections.Generic.List<zaldaNia.Analysis.Path>();
				using (System.Collections.Generic.List<INode>.Enumerator enumerator = c.SinkNodes.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						INode current = enumerator.Current;
						ListWrapper<IEdge> pathEdges = ListWrapper<IEdge>.FromList(zaldaNia.Analysis.Path.BuildEdgePath(current, predecessors));
						// Sinks with an empty edge path get no Path, so they are missing from both
						// Paths and the per-node map.
						if (pathEdges.Count <= 0)
						{
							continue;
						}
						// The path length is the recorded distance for the sink, not a sum
						// recomputed here.
						zaldaNia.Analysis.Path path = new zaldaNia.Analysis.Path(distances[current], pathEdges, ListWrapper<INode>.FromList(zaldaNia.Analysis.Path.BuildNodePath(current, predecessors)), originalSource, current);
						pathsByNode[current] = path;
						paths.Add(path);
					}
				}
				// PredecessorEdges and Distances wrap the whole dictionaries used for the run, not
				// just the sinks. Paths holds only the sinks that got a Path.
				ShortestPathResult result = new ShortestPathResult
				{
					PredecessorEdges = predecessorEdges,
					Distances = new ReadOnlyMap<INode, double>(distances),
					Paths = ListWrapper<zaldaNia.Analysis.Path>.FromList(paths)
				};
				result.SetPathsByNode(pathsByNode);
				return result;
			}
			catch (System.Exception ex)
			{
				throw new System.InvalidOperationException(ex.Message, ex);
			}
		}

		private bool directed = true;

		public sealed class ShortestPathResult
		{
			private ReadOnlyMap<INode, IEdge> predecessorEdges;
			private ReadOnlyMap<INode, double> distances;
			private ListWrapper<zaldaNia.Analysis.Path> paths;
			private NodeDictionary<INode, zaldaNia.Analysis.Path> pathsByNode;
			
			internal ShortestPathResult()
			{
			}
			
			[NotNull]
			public ReadOnlyMap<INode, IEdge> PredecessorEdges
			{
				get
				{
					return this.predecessorEdges;
				}
				internal set
				{
					this.predecessorEdges = value;
				}
			}
			
			[NotNull]
			public ReadOnlyMap<INode, double> Distances
			{
				get
				{
					return this.distances;
				}
				internal set
				{
					this.distances = value;
				}
			}
			
			[NotNull]
			public ListWrapper<zaldaNia.Analysis.Path> Paths
			{
				get
				{
					return this.paths;
				}
				internal set
				{
					this.paths = value;
				}
			}
			
			internal NodeDictionary<INode, zaldaNia.Analysis.Path> GetPathsByNode()
			{
				return this.pathsByNode;
			}
			
			internal void SetPathsByNode(NodeDictionary<INode, zaldaNia.Analysis.Path> a)
			{
				this.pathsByNode = a;
			}

			[Nullable]
			public zaldaNia.Analysis.Path GetPath([NotNull] INode sink)
			{
				// For a sink that got no Path, the result is whatever the per-node map yields for
				// a missing key.
				return GetPathsByNode()[sink];
			}
		}
		
		/// <summary>
		/// Returns false only when some cost is negative and the graph is undirected, or when Ex0L
		/// returns false for a directed graph. Every other branch returns true after calling its
		/// dispatch method with the same distance and predecessor maps.
		/// </summary>
		internal static bool RunAlgorithm(SubgraphView a, [NotNull] NodeRef source, bool directed, [Nullable] Capacity costs, [NotNull] Cost distances, [NotNull] Cost predecessors)
		{
			// Without a cost provider every edge counts alike, so the Uniform dispatch is used and
			// the call reports success.
			if (costs == null)
			{
				AlgorithmDispatch.Uniform(a.Subgraph, source, directed, distances, predecessors);
				return true;
			}
			bool nonNegative = true;
			System.Collections.Generic.IEnumerator<zaldaNia.Algorithms.Edge> enumerator = a.Subgraph.GPG0().GetEnumerator();
			try
			{
				// The scan stops at the first negative cost. For example, with costs 3, -1 and 2
				// it stops at -1 and never reads the 2.
				while (enumerator.MoveNext())
				{
					zaldaNia.Algorithms.Edge current = enumerator.Current;
					if (costs.xSZI(current) < 0.0)
					{
						nonNegative = false;
						break;
					}
				}
			}
			finally
			{
				if (enumerator != null)
				{
					enumerator.Dispose();
				}
			}
			// When all costs are zero or more, ox0K is used and the call reports success.
			if (nonNegative)
			{
				AlgorithmDispatch.ox0K(a.Subgraph, source, directed, (IDataProvider) costs, distances, predecessors);
				return true;
			}
			// Negative costs on an undirected graph are refused, and both callers turn this false
			// into the negative-costs cycle exception.
			if (!directed)
			{
				return false;
			}
			// For a directed graph with a negative cost, the result is whatever Ex0L reports.
			return AlgorithmDispatch.Ex0L(a.Subgraph, source, directed, (IDataProvider) costs, distances, predecessors);
		}
	}
}
