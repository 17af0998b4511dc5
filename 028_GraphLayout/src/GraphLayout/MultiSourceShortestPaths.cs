/*
 * Finds shortest paths from each of several source nodes to each of several sink nodes by running
 * the shared single-source routine ShortestPathSolver.RunAlgorithm once per source. Each run works
 * on a SubgraphView that omits excluded elements. Run and RunAsync both call Prepare first, which
 * resolves sources, sinks and edge costs into a fresh MultiSourceState and rejects a run that has
 * no sources or no sinks. Solve then walks the sources in order and turns each source's
 * predecessor edges into a Path for each sink it can build one for. The results are kept both
 * keyed by source and sink and as one flat list in MultiSourceResult.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AlgorithmCore;
using GraphCore;
using INode = zaldaNia.Graph.INode;

namespace GraphLayout
{
	/// <summary>
	/// Calculates the shortest paths between each node of a set of source nodes and each node of a set of sink nodes.
	/// This algorithm works on directed or undirected graphs.
	/// </summary>
	/// <remarks>
	/// <para>
	/// This implementation solves the problem by invoking the single-source shortest paths algorithm for each source node iteratively.
	/// </para>
	/// <para>
	/// If an edge cost mapping is provided the algorithm considers the given mapping for calculating the shortest paths. Otherwise it will treat all edges as having equal
	/// costs, essentially calculating shortest paths where the number of edges on those shortest paths is minimized.
	/// </para>
	/// <para>
	/// Negative costs are only supported on directed graphs. If the graph contains a negative-costs cycle with respect to any source node, an exception is thrown.
	/// </para>
	/// </remarks>
	public sealed class MultiSourceShortestPaths
	{
		private ItemFilter<INode> sources;
		private ItemFilter<INode> sinks;
		private DataMap<IEdge, double> edgeCosts;
		private ItemFilter<INode> excludedNodes;
		private ItemFilter<IEdge> excludedEdges;

		/// <summary>
		/// State for one run: the selection, the costs for the selected edges, and the source and
		/// sink nodes restricted to that selection.
		/// </summary>
		private sealed class MultiSourceState : ElementSelection
		{
			public EdgeBoundMap<IEdge, double> Costs;
			public System.Collections.Generic.List<INode> SourceNodes;
			public System.Collections.Generic.List<INode> SinkNodes;
		}

		/// <summary>
		/// Bundles owner, graph and prepared state so Solve can run as a parameterless delegate on
		/// the task runner.
		/// </summary>
		private sealed class MultiSourceRunner
		{
			public MultiSourceShortestPaths Owner;
			public IGraph Graph;
			public MultiSourceState State;

			internal MultiSourceResult Execute()
			{
				return this.Owner.Solve(this.Graph, this.State);
			}
		}
		
		public MultiSourceShortestPaths()
		{
		}

		[NotNull]
		public ItemFilter<INode> Sources
		{
			get
			{
				// Lazily creates an empty filter and keeps it, so configuring the returned filter
				// affects later runs.
				return this.sources = ((this.sources != null) ? this.sources : new ItemFilter<INode>());
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("value");
				}
				this.sources = value;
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

		/// <summary>
		/// Backed by the directed field, which starts as true. The value is passed unchanged to
		/// RunAlgorithm, which accepts negative costs only when it is true.
		/// </summary>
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
		public MultiSourceResult Run([NotNull] IGraph graph)
		{
			MultiSourceState state = new MultiSourceState();
			{
				Prepare(graph, state);
				return Solve(graph, state);
			}
		}

		[NotNull]
		public System.Threading.Tasks.Task<MultiSourceResult> RunAsync([NotNull] IGraph graph)
		{
			MultiSourceRunner runner = new MultiSourceRunner();
			{
				runner.Owner = this;
				runner.Graph = graph;
				runner.State = new MultiSourceState();
				{
					Prepare(runner.Graph, runner.State);
					// Prepare runs synchronously, so a missing source or sink throws from RunAsync
					// itself rather than faulting the returned task.
					return TaskRunner<MultiSourceResult>.CVyG(new System.Func<MultiSourceResult>(runner.Execute));
				}
			}
		}

		private void Prepare(IGraph a, MultiSourceState c)
		{
			c.Initialize(a, this.excludedNodes, this.excludedEdges);
			c.Costs = MappingExtensions.CopyMapperValues<IEdge, double>(this.edgeCosts, c.Edges);
			// The Sources and Sinks getters are read here, which creates the filters if they were
			// never set. This keeps the direct field reads in the two checks below from meeting
			// null, so the order of these steps matters.
			c.SourceNodes = MappingExtensions.ToMappedList<INode>(this.Sources, c.Nodes);
			c.SinkNodes = MappingExtensions.ToMappedList<INode>(this.Sinks, c.Nodes);
			if (!this.sources.HasFilters())
			{
				throw new System.InvalidOperationException("Sources have to be specified.");
			}
			if (!this.sinks.HasFilters())
			{
				throw new System.InvalidOperationException("Sinks have to be specified.");
			}
		}

		private MultiSourceResult Solve(IGraph a, MultiSourceState c)
		{
			try
			{
				// The node and edge lists are passed only when the state reports filtering;
				// otherwise null is passed.
				SubgraphView subgraph = new SubgraphView(a, c.filterNodes ? c.Nodes : null, c.filterEdges ? c.Edges : null);
				System.Collections.Generic.List<INode> sourceNodes = c.SourceNodes;
				System.Collections.Generic.List<INode> sinkNodes = c.SinkNodes;
				Capacity costs = MappingExtensions.ToEdgeProvider<double>(subgraph, c.Costs);
				// These two maps are filled once per source and end up in the result. allPaths
				// collects every built Path across all sources.
				NodeDictionary<INode, ReadOnlyMap<INode, IEdge>> predecessorsBySource = new NodeDictionary<INode, ReadOnlyMap<INode, IEdge>>();
				NodeDictionary<INode, NodeDictionary<INode, zaldaNia.Analysis.Path>> pathsBySource = new NodeDictionary<INode, NodeDictionary<INode, zaldaNia.Analysis.Path>>();
				System.Collections.Generic.List<zaldaNia.Analysis.Path> allPaths = new System.Collections.Generic.List<zaldaNia.Analysis.Path>();
				using (System.Collections.Generic.List<INode>.Enumerator enumerator = sourceNodes.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						INode source = enumerator.Current;
						// Distances and predecessors are created fresh for each source and handed
						// to RunAlgorithm through subgraph views, so one source's results do not
						// mix with the next.
						NodeDictionary<INode, double> distances = new NodeDictionary<INode, double>();
						Cost distanceMap = subgraph.AsNodeDataMap<double>(distances);
						NodeDictionary<INode, IEdge> predecessors = new NodeDictionary<INode, IEdge>();
						Cost predecessorMap = subgraph.AsNodeDataMap<zaldaNia.Algorithms.Edge>(new ShortestPathFinder.EdgeWeightAdapter<INode>(predecessors, subgraph));
						// A false return occurs for negative costs when Directed is false, or when
						// the directed dispatch reports failure. The message thrown here is
						// wrapped again by the catch below, keeping the same text.
						if (!ShortestPathSolver.RunAlgorithm(subgraph, subgraph.ToSubNode(source), Directed, costs, distanceMap, predecessorMap))
						{
							throw new System.InvalidOperationException("Graph contains a negative-costs cycle");
						}
						predecessors.p3YL((IEdge) null);
						ReadOnlyMap<INode, IEdge> predecessorEdges = new ReadOnlyMap<INode, IEdge>(predecessors, c.Nodes);
						NodeDictionary<INode, zaldaNia.Analysis.Path> paths = new NodeDictionary<INode, zaldaNia.Analysis.Path>();
						using (System.Collections.Generic.List<INode>.Enumerator enumerator2 = sinkNodes.GetEnumerator())
						{
							while (enumerator2.MoveNext())
							{
								INode sink = enumerator2.Current;
								ListWrapper<IEdge> pathEdges = ListWrapper<IEdge>.FromList(zaldaNia.Analysis.Path.BuildEdgePath(sink, predecessors));
								// Sinks whose edge path is empty get no Path, and they are left
								// out of both the per-source map and AllPaths.
								if (pathEdges.Count <= 0)
								{
									continue;
								}
								// The path length is the distance the algorithm recorded for the
								// sink; it is not recomputed from the edges.
								zaldaNia.Analysis.Path path = new zaldaNia.Analysis.Path(distances[sink], pathEdges, ListWrapper<INode>.FromList(zaldaNia.Analysis.Path.BuildNodePath(sink, predecessors)), source, sink);
								paths[sink] = path;
								allPaths.Add(path);
							}
						}
						// Each processed source gets an entry even when none of its sinks produced
						// a Path, in which case its map is empty.
						pathsBySource[source] = paths;
						predecessorsBySource[source] = predecessorEdges;
					}
				}
				MultiSourceResult result = new MultiSourceResult();
				result.SetPathsBySource(pathsBySource);
				result.SetPredecessorsBySource(predecessorsBySource);
				result.AllPaths = ListWrapper<zaldaNia.Analysis.Path>.FromList(allPaths);
				return result;
			}
			catch (System.Exception ex)
			{
				throw new System.InvalidOperationException(ex.Message, ex);
			}
		}

		private bool directed = true;
		
		public sealed class MultiSourceResult
		{
			private NodeDictionary<INode, NodeDictionary<INode, zaldaNia.Analysis.Path>> pathsBySource;
			private NodeDictionary<INode, ReadOnlyMap<INode, IEdge>> predecessorsBySource;
			private ListWrapper<zaldaNia.Analysis.Path> allPaths;
			
			internal MultiSourceResult()
			{
			}
			
			internal NodeDictionary<INode, NodeDictionary<INode, zaldaNia.Analysis.Path>> GetPathsBySource()
			{
				return this.pathsBySource;
			}
			
			internal void SetPathsBySource(NodeDictionary<INode, NodeDictionary<INode, zaldaNia.Analysis.Path>> a)
			{
				this.pathsBySource = a;
			}
			
			internal NodeDictionary<INode, ReadOnlyMap<INode, IEdge>> GetPredecessorsBySource()
			{
				return this.predecessorsBySource;
			}
			
			internal void SetPredecessorsBySource(NodeDictionary<INode, ReadOnlyMap<INode, IEdge>> a)
			{
				this.predecessorsBySource = a;
			}
			
			[NotNull]
			public ListWrapper<zaldaNia.Analysis.Path> AllPaths
			{
				get
				{
					return this.allPaths;
				}
				internal set
				{
					this.allPaths = value;
				}
			}

			[Nullable]
			public zaldaNia.Analysis.Path GetPath([NotNull] INode source, [NotNull] INode sink)
			{
				// Yields null when no path map is found for the source; otherwise the sink lookup
				// decides the result.
				NodeDictionary<INode, zaldaNia.Analysis.Path> paths = GetPathsBySource()[source];
				if (paths == null)
				{
					return null;
				}
				return paths[sink];
			}
			
			[Nullable]
			public ReadOnlyMap<INode, IEdge> GetPredecessors([NotNull] INode source)
			{
				return GetPredecessorsBySource()[source];
			}
			
			public double GetDistance([NotNull] INode source, [NotNull] INode sink)
			{
				// Answered before any lookup, so the distance from a node to itself is 0.0 whether
				// or not a Path was stored.
				if (source == sink)
				{
					return 0.0;
				}
				NodeDictionary<INode, zaldaNia.Analysis.Path> paths = GetPathsBySource()[source];
				if (paths == null || paths[sink] == null)
				{
					// A pair without a stored Path is reported as positive infinity, so it
					// compares greater than every finite distance. Otherwise the stored Path's
					// length is returned.
					return double.PositiveInfinity;
				}
				return paths[sink].GetLength();
			}
		}
	}
}
