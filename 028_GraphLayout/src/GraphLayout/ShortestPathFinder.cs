using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using GraphCore;
using AlgorithmDispatch = AlgorithmCore.AlgorithmDispatch;
using Edge = zaldaNia.Algorithms.Edge;
using INode = zaldaNia.Graph.INode;
using Path = zaldaNia.Analysis.Path;
using NotNullAttribute = GraphCore.NotNullAttribute;
using NullableAttribute = GraphCore.NullableAttribute;

namespace GraphLayout
{
    /// <summary>
    /// Provides a means to compute shortest routes through graphs.
    /// </summary>
    /// <see cref="PathResult"/>
    [SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable")]
	public sealed class ShortestPathFinder
	{
		private ItemSelector<INode> _source;
		private ItemSelector<INode> _target;
		private DataMap<IEdge, double> _weights;
		private Func<INode, INode, double> _weightFunction;
		private ItemFilter<INode> _excludedNodes;
		private ItemFilter<IEdge> _excludedEdges;
		private bool _directed = true;

		#region Nested Types

		/// <summary>
		/// Carries the nodes, edges, endpoints and weights fixed before the search, so a background
		/// run does not read the finder's settings while they may change.
		/// </summary>
		private sealed class RunContext : ElementSelection
		{
			public INode SourceNode;
			public INode TargetNode;
			public EdgeBoundMap<IEdge, double> WeightMap;
		}

		/// <summary>
		/// Holds the outcome of a path search.
		/// </summary>
		public sealed class PathResult
		{
	        private Path _path;

			private ReadOnlyMap<INode, IEdge> _distances;

			internal PathResult() { }

            /// <summary>
            /// Gets the path that has been discovered.
            /// </summary>
            /// <value>The path that has been discovered or <code>null</code> if no path has been discovered.</value>
            [Nullable]
            public Path Path
            {
                get { return _path; }
                internal set
                {
                    _path = value;
                }
            }

            /// <summary>
            /// Gets the node list of the shortest path.
            /// </summary>
            /// <value>The shortest path or an empty collection if no path has been found.</value>
            [NotNull]
            public ListWrapper<INode> Nodes
            {
                get
                {
                    if (Path == null)
                    {
                        return ListWrapper<INode>.Empty;
                    }
                    return Path.Nodes;
                }
            }

            /// <summary>
            /// Gets the edge list of the shortest path.
            /// </summary>
            /// <value>The shortest path or an empty collection if no path has been found.</value>
            [NotNull]
            public ListWrapper<IEdge> Edges
            {
                get
                {
                    if (Path == null)
                    {
                        return ListWrapper<IEdge>.Empty;
                    }
                    return Path.Edges;
                }
            }


            /// <summary>
            /// Gets the length of the path that has been discovered.
            /// </summary>
            /// <returns>The length of the path or positive infinity if no path has been found.</returns>
            public double GetCost()
            {
                // Without a path the cost is positive infinity, matching the value that marks an
                // unreachable target.
                if (Path == null)
                {
                    return double.PositiveInfinity;
                }
                return Path.GetLength();
            }

			/// <summary>
			/// Gets a mapper from nodes to edges that provides for each node visited the respective edge
			/// that was traversed to reach it.
			/// </summary>
			/// <value>The predecessor mapper.</value>
			[NotNull]
			public ReadOnlyMap<INode, IEdge> Distances {
			    get { return _distances; }
			    internal set
			    {
			        _distances = value;
			    }
			}
		}

		/// <summary>
		/// Exposes the guiding function as a per-node value that is always measured against the one
		/// target node; writes are ignored.
		/// </summary>
		private class NodeWeightAdapter : EdgeBoundMap<INode, double>
		{
			private readonly Func<INode, INode, double> _weightFunction;
			private readonly INode _target;

			public NodeWeightAdapter(Func<INode, INode, double> weightFunction, INode target)
			{
				_weightFunction = weightFunction;
				_target = target;
			}

			public double this[INode index]
			{
				get
				{
					return _weightFunction(index, _target);
				}
				set { }
			}
		}

	    [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses")]
		internal class EdgeWeightAdapter<TK> : EdgeBoundMap<TK, Edge>
		{
			private readonly EdgeBoundMap<TK, IEdge> _inner;
			private readonly SubgraphView _subgraph;

			public EdgeWeightAdapter(EdgeBoundMap<TK, IEdge> inner, SubgraphView subgraph)
			{
				_inner = inner;
				_subgraph = subgraph;
			}

            /// <summary>
            /// Gets or sets the element with the specified key.
            /// </summary>
            public Edge this[TK index]
            {
                get
                {
                    return _subgraph.ToSubEdge(_inner[index]);
                }
                set { _inner[index] = _subgraph.ToOriginalEdge(value); }
            }
		}
		#endregion


		#region Properties


        /// <summary>
        /// Gets or sets the nodes which will be used as origin of the path.
        /// </summary>
        /// <value>The source nodes.</value>
        /// <exception cref="ArgumentNullException">If the argument is <code>null</code>.</exception>
        [NotNull]
        public ItemSelector<INode> Source
        {
            get { return _source ?? (_source = new ItemSelector<INode>()); }
            set
            {
                if (value == null) { throw new ArgumentNullException("value"); }

                _source = value;
            }
        }

        /// <summary>
        /// Gets or sets the nodes which will be used as destination of the path.
        /// </summary>
        /// <value>The target nodes.</value>
        /// <exception cref="ArgumentNullException">If the argument is <code>null</code>.</exception>
        [NotNull]
        public ItemSelector<INode> TargetNodes
        {
            get { return _target ?? (_target = new ItemSelector<INode>()); }
            set
            {
                if (value == null) { throw new ArgumentNullException("value"); }

                _target = value;
            }
        }

        /// <summary>
        /// Gets or sets the edge weights used to compute the path.
        /// </summary>
        /// <value>The edge weight mapper.</value>
        /// <exception cref="ArgumentNullException">If the argument is <code>null</code>.</exception>
        [NotNull]
        public DataMap<IEdge, double> Weights
        {
            get { return _weights ?? (_weights = new DataMap<IEdge, double>()); }
            set
            {
                if (value == null) { throw new ArgumentNullException("value"); }

                _weights = value;
            }
        }
		#endregion

		/// <summary>
		/// Gets or sets the function that yields for a node and the target node the value that guides the search.
		/// </summary>
		/// <remarks>
		/// If this is <code>null</code> the search is not guided.
		/// </remarks>
        [Nullable]
		public Func<INode, INode, double> WeightFunction { get { return _weightFunction; } set { _weightFunction = value; } }

		/// <summary>
		/// Sets or gets whether the edges are treated as directed.
		/// </summary>
        [DefaultValue(true)]
		public bool Directed { get { return _directed; } set { _directed = value; } }

		/// <summary>
		/// Gets or sets the filter that is applied to the nodes of the graph before searching.
		/// </summary>
		[NotNull]
		public ItemFilter<INode> ExcludedNodes
		{
			get { return _excludedNodes ?? (_excludedNodes = new ItemFilter<INode>()); }
			// The setter accepts null; the getter then creates a fresh empty filter on next read.
			set { _excludedNodes = value; }
		}

		/// <summary>
		/// Gets or sets the filter that is applied to the edges of the graph before searching.
		/// </summary>
		[NotNull]
		public ItemFilter<IEdge> ExcludedEdges
		{
			get { return _excludedEdges ?? (_excludedEdges = new ItemFilter<IEdge>()); }
			set { _excludedEdges = value; }
		}


		#region Path search

		/// <summary>
		/// Determines the shortest path in the specified graph.
		/// </summary>
        /// <remarks>
        /// <para>
        /// This method computes the shortest path taking the <see cref="Weights"/>,
        /// the <see cref="Source"/> and <see cref="TargetNodes"/> nodes into account.
        /// </para>
        /// <para>
        /// Note that this method can perform arbitrary long running computations. It's therefore good practice to execute this
        /// method using <see cref="FindPathAsync"/> instead.
        /// </para>
        /// <para>
        /// This method returns a result container instance that provides the computed path. Its path is <code>null</code>
        /// if no path was found.
        /// </para>
        /// </remarks>
		/// <param name="graph">The graph to search.</param>
		/// <exception cref="InvalidOperationException">If no source and/or sink have been specified or the search fails.</exception>
        [NotNull]
        public PathResult FindPath([NotNull] IGraph graph)
		{
            var context = new RunContext();
            // Initialization runs before the search so that missing endpoints throw at once
            // instead of inside the search.
            Initialize(graph, context);
            return RunSearch(graph, context);
		}


        /// <summary>
        /// Asynchronously determines the shortest path in the specified graph.
        /// </summary>
        /// <remarks>
        /// This method computes the shortest path taking the <see cref="Weights"/>,
        /// the <see cref="Source"/> and <see cref="TargetNodes"/> nodes into account.
        /// </remarks>
        /// <param name="graph">The graph to search.</param>
        /// <exception cref="InvalidOperationException">If no source and/or sink have been specified.</exception>
        /// <returns>A task that represents the asynchronous task. This task provides access to the results upon completion.</returns>
        [NotNull]
        public Task<PathResult> FindPathAsync([NotNull] IGraph graph)
        {
            var context = new RunContext();
            // Initialize runs on the calling thread, so an invalid source or target throws here
            // rather than faulting the returned task.
            Initialize(graph, context);
            return TaskRunner<PathResult>.CVyG(() => RunSearch(graph, context));
        }


        private void Initialize(IGraph graph, RunContext context)
        {
            context.Initialize(graph, _excludedNodes, _excludedEdges);

			// The endpoints are chosen from the nodes left after filtering, so an excluded node
			// cannot be a source or target.
			context.SourceNode = (_source != null) ? _source.SelectFrom(context.Nodes) : null;
		    if (context.SourceNode == null) { throw new InvalidOperationException("Source has to specify a node."); }

            context.TargetNode = (_target != null) ? _target.SelectFrom(context.Nodes) : null;
            if (context.TargetNode == null)
            {
                throw new InvalidOperationException("Sink has to specify a node.");
            }

            // Weights are copied for the included edges now, so edits to Weights after the call do
            // not affect a running search.
            context.WeightMap = MappingExtensions.CopyMapperValues<IEdge, double>(_weights, context.Edges);
        }


        private PathResult RunSearch(IGraph graph, RunContext context)
        {
			try
			{
				var g = graph;

				// The subgraph is restricted only when a filter was applied; otherwise the whole
				// graph is searched.
				IEnumerable<INode> nodes = context.filterNodes ? context.Nodes : null;
				IEnumerable<IEdge> edges = context.filterEdges ? context.Edges : null;
				var subgraph = new SubgraphView(g, nodes, edges);

				var source = subgraph.ToSubNode(context.SourceNode);
				var target = subgraph.ToSubNode(context.TargetNode);
				var edgeWeights = MappingExtensions.ToEdgeProvider<double>(subgraph, context.WeightMap);
				var predecessors = new NodeDictionary<INode, IEdge>();
				var predecessorMap = subgraph.AsNodeDataMap<Edge>(new EdgeWeightAdapter<INode>(predecessors, subgraph));

				double distance;
				if (WeightFunction != null) {
					var heuristic = subgraph.AsDataProvider<INode, double>(new NodeWeightAdapter(WeightFunction, context.TargetNode));
					// With a guiding function but no edge weights, a substitute cost map from the
					// subgraph is used instead.
					var costs = edgeWeights ?? subgraph.Subgraph.xSor();
					distance = AlgorithmDispatch.Hx0R(subgraph.Subgraph, source, target, _directed, costs, heuristic, predecessorMap);
				} else if (edgeWeights != null) {
					distance = AlgorithmDispatch.dx0f(subgraph.Subgraph, source, target, _directed, edgeWeights, predecessorMap);
				} else {
					// Without weights or a guiding function, the search uses integer distances,
					// which are then read for the target.
					var intDist = subgraph.Subgraph.ISol();
					AlgorithmDispatch.Uniform(subgraph.Subgraph, source, _directed, intDist, predecessorMap);
					distance = intDist.xSZI(target);
				}

				// Positive infinity means the target is unreachable; the result then has no path
				// and an empty predecessor map.
				if (double.PositiveInfinity.Equals(distance)) {
					return new PathResult {
						Distances = ReadOnlyMap<INode, IEdge>.Empty
					};
				}

				var sourceNode = context.SourceNode;
				var targetNode = context.TargetNode;
			    var path = new Path(distance, ListWrapper<IEdge>.FromList(Path.BuildEdgePath(targetNode, predecessors)),
			                        ListWrapper<INode>.FromList(Path.BuildNodePath(targetNode, predecessors)), sourceNode, targetNode);

				// The paths are built from the predecessor map before it is modified, since both
				// builders walk the predecessor entries back from the target.
				predecessors.p3YL(null);

				return new PathResult {
					Path = path,
					Distances = new ReadOnlyMap<INode, IEdge>(predecessors, context.Nodes)
				};
			}
			catch (Exception ex)
			{
				// Every failure is rethrown as InvalidOperationException, keeping the original as
				// inner exception, to match the documented exception.
				throw new InvalidOperationException(ex.Message, ex);
			}
		}

		#endregion
	}
}
