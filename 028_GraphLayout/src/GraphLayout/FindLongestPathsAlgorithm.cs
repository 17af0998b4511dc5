/*
 * Finds simple paths in the selected part of a graph and turns each one into a Path. Each Path
 * holds its edge count, its edges, its nodes in walking order, and its first and last node, all
 * mapped back to the input graph. FindPaths and FindPathsAsync both run Preprocess to build the
 * selection, then GetPaths, which builds a SubgraphView and calls axS4.vxSN with the directed
 * flag. The node order comes from PathEdgeEnumerable: it starts at a chosen end of the first edge,
 * then steps to the far end of each edge in turn. For undirected paths, that start end is chosen
 * by inspecting the first two edges.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using AlgorithmCore;
using GraphCore;
using Edge = zaldaNia.Algorithms.Edge;
using INode = zaldaNia.Graph.INode;
using Path = zaldaNia.Analysis.Path;

namespace GraphLayout
{
    /// <summary>
    /// Finds the simple paths of a graph and reports their edges and nodes.
    /// </summary>
    public 
         sealed 
        class PathAnalyzer
	{
        /// <summary>
        /// Node filter. It is null until NodeSelection is read or set, and the setter accepts null.
        /// </summary>
        private ItemFilter<INode> nodeSelection;

        private ItemFilter<IEdge> edgeSelection;

		/// <summary>
		/// Gets or sets whether the edge direction is taken into account.
		/// </summary>
		[DefaultValue( true )]
        public 
                bool 
            Directed
		{
			get
			{
				return directed;
			}
			set
			{
				directed = value;
			}
		}

	    /// <summary>
        /// Returns the paths of the given graph.
        /// </summary>
        /// <param name="graph">The graph to analyze.</param>
        /// <returns>The paths in the graph.</returns>
        [NotNull]
        public 
                   PathResult 
                FindPaths( [NotNull] IGraph graph)
	    {
	        EndpointSelection pre = new EndpointSelection();
	        Preprocess(graph, pre);
	        return GetPaths(graph, pre);
	    }

        [NotNull]
        public 
                               Task<PathResult> 
                FindPathsAsync( [NotNull] IGraph graph)
        {
            // The selection is built on the calling thread. Only GetPaths is deferred through
            // TaskRunner.CVyG.
            var pre = new EndpointSelection();
            Preprocess(graph, pre);
            return TaskRunner<PathResult>.CVyG(() => GetPaths(graph, pre));
        }

	    private PathResult GetPaths( IGraph graph, EndpointSelection pre)
	    {
	        try
	        {
	            var dataProvider = new SubgraphView(graph,
	                pre.filterNodes ? pre.Nodes : null,
	                pre.filterEdges ? pre.Edges : null);

	            // The same directed flag decides both which paths vxSN returns and how
	            // PathEdgeEnumerable later walks their nodes.
	            EdgeCollection[] simplePaths = axS4.vxSN(dataProvider.Subgraph, directed);

	            var paths = new List<Path>(simplePaths.Length);

	            foreach (EdgeCollection individualPath in simplePaths)
	            {
	                // Each path's node sequence is enumerated three separate times: once in full,
	                // once for its first node, and once for its last. For an empty path all three
	                // are empty, so source and target are null.
	                paths.Add(new Path(individualPath.Count,
	                        // actual edges that are part of this path
	                        ListWrapper<IEdge>.FromList(dataProvider.ToOriginalEdges(individualPath).ToList()),
                            // nodes along the path
                            ListWrapper<INode>.FromEnumerable(MapPathEnumerable(individualPath, dataProvider)),
                            // source
                            MapPathEnumerable(individualPath, dataProvider).FirstOrDefault(),
                            // target
                            MapPathEnumerable(individualPath, dataProvider).LastOrDefault()));
	            }
	            
	            return new PathResult()
	                {
	                    Paths = ListWrapper<Path>.FromList(paths)
	                };
	        }
	        catch ( Exception exception)
	        {
	            // Failures, including the plain Exception a walk can throw, are rethrown as
	            // InvalidOperationException with the same message and the caught exception as
	            // inner exception.
	            throw new InvalidOperationException(exception.Message, exception);
	        }
	    }

	    /// <summary>
	    /// Builds a fresh PathEdgeEnumerable on every call, so each enumeration restarts at the
	    /// first edge. Nodes are mapped back with ToOriginalNode.
	    /// </summary>
	    private IEnumerable<INode> MapPathEnumerable(EdgeCollection individualPath, SubgraphView dataProvider)
	    {
	        return new PathEdgeEnumerable(individualPath, directed).Select<NodeRef, INode>(dataProvider.ToOriginalNode); 
	    }

        /// <summary>
        /// Gets or sets the filter that selects the nodes to analyze.
        /// </summary>
        [NotNull]
        public ItemFilter<INode> NodeSelection
        {
            get
            {
                return nodeSelection ?? (nodeSelection = new ItemFilter<INode>());
            }
            set
            {
                nodeSelection = value;
            }
        }

        /// <summary>
        /// Gets or sets the filter that selects the edges to analyze.
        /// </summary>
        [NotNull]
        public ItemFilter<IEdge> EdgeSelection
        {
            get
            {
                return edgeSelection ?? (edgeSelection = new ItemFilter<IEdge>());
            }
            set
            {
                edgeSelection = value;
            }
        }

	    /// <summary>
	    /// Only the selection is prepared here. The directed flag is read later, when GetPaths
	    /// runs.
	    /// </summary>
	    private void Preprocess(IGraph graph, EndpointSelection p)
	    {
	        p.Initialize(graph, nodeSelection, edgeSelection);
	    }

        /// <summary>
        /// Defaults to true, matching the DefaultValue attribute on Directed.
        /// </summary>
        private 
                     bool 
                   directed = true;

        private 
                     sealed 
                    class EndpointSelection : ElementSelection
        {
        }

        /// <summary>
        /// The result object that holds the paths found by the algorithm.
        /// </summary>
        public 
             sealed 
            class PathResult
        {
            private 
                 ListWrapper<Path> paths;

            internal PathResult()
            {
            }

            /// <summary>
            /// Gets the paths found in the graph.
            /// </summary>
            [NotNull]
            public 
                     ListWrapper<Path> 
                Paths {
                 get {
                    return paths;
                }
                internal set {
                    paths = value;
                }
            }
        }

	    /// <summary>
	    /// Yields the nodes along an edge sequence: k edges produce k+1 nodes. Example: edges (a,b)
	    /// and (b,c) in a directed walk, with a as the TPh9 end of the first edge, yield a, b, c.
	    /// </summary>
	    private sealed class PathEdgeEnumerable : IEnumerable<NodeRef>
	    {
	        private readonly EdgeCollection path;
	        private readonly bool directed;

	        public PathEdgeEnumerable(EdgeCollection path, bool directed)
	        {
	            this.path = path;
	            this.directed = directed;
	        }

	        public IEnumerator<NodeRef> GetEnumerator()
	        {
	            // Only undirected paths with at least two edges work this flag out. A single edge
	            // or a directed path leaves it false.
	            bool startsAtTarget = false;
	            if (!directed && path.Count > 1)
	            {
	                var first = (Edge) path.ocBX().FxV6();
	                // The second edge is consulted only when both ends of the first edge have
	                // qPGU() equal to 2. Otherwise the enumerator picks the start from the first
	                // edge alone.
	                if (first.TPh9().qPGU() == 2 && first.hPhQ().qPGU() == 2)
	                {
	                    var second = (Edge) path.ocBX().txVI().FxV6();
	                    // If the first edge's TPh9 end is also an end of the second edge, the walk
	                    // continues through it, so it must begin at the hPhQ end. Example: first
	                    // edge with TPh9 y and hPhQ x, second edge (y,z): the walk yields x, y, z.
	                    startsAtTarget = first.TPh9() == second.TPh9() || first.TPh9() == second.hPhQ();
	                }
	            }
	            // The wrapping enumerator takes the edge enumerator and disposes it when it is
	            // itself disposed.
	            return new PathEdgeEnumerator(path.GetEnumerator(), directed, startsAtTarget);
	        }

	        IEnumerator IEnumerable.GetEnumerator()
	        {
	            return GetEnumerator();
	        }

            private sealed class PathEdgeEnumerator : IEnumerator<NodeRef>
            {
                private readonly IEnumerator<Edge> enumerator;

                private readonly bool directed;

                private readonly bool startsAtTarget;

                /// <summary>
                /// The node last yielded. Each step moves from it to the other end of the current
                /// edge.
                /// </summary>
                private NodeRef current;

                /// <summary>
                /// -1 before the first node and 0 after it. The edge enumerator advances on -1 and
                /// from 1 on, but not on 0, because the second node still lies on the first edge.
                /// </summary>
                private int counter = -1;

                public PathEdgeEnumerator( IEnumerator<Edge> enumerator, bool directed, bool startsAtTarget)
                {
                    this.enumerator = enumerator;
                    this.directed = directed;
                    this.startsAtTarget = startsAtTarget;
                }

                public void Dispose()
                {
                    enumerator.Dispose();
                }

                public bool MoveNext()
                {
                    switch (counter)
                    {
                        case -1:
                            // first element
                            if (!enumerator.MoveNext())
                            {
                                // empty path
                                return false;
                            }
                            Edge first = enumerator.Current;
                            // Directed walks always start at the TPh9 end of the first edge.
                            if (directed)
                            {
                                current = first.TPh9();
                            }
                            else if (startsAtTarget)
                            {
                                current = first.hPhQ();
                            }
                            else if (first.hPhQ().qPGU() == 2)
                            {
                                // Without startsAtTarget, the walk starts at TPh9 when hPhQ has
                                // qPGU() of 2, and otherwise at hPhQ when TPh9 has it.
                                current = first.TPh9();
                            }
                            else if (first.TPh9().qPGU() == 2)
                            {
                                current = first.hPhQ();
                            }
                            else
                            {
                                // When neither end of the first edge has qPGU() of 2, no start is
                                // chosen and a plain Exception is thrown.
                                throw new Exception();
                            }
                            break;

                        case 0:
                            // second element: the other end of the first edge
                            current = enumerator.Current.BPhr(current);
                            break;

                        default:
                            // third and more element
                            if (!enumerator.MoveNext())
                            {
                                return false;
                            }
                            // Each new edge is entered from the node it shares with the previous
                            // edge. When the edges run out, false is returned and counter is left
                            // unchanged.
                            current = enumerator.Current.BPhr(current);
                            break;
                    }
                    // Counts successful steps from -1. For a path of two edges, it reaches 2 after
                    // the three nodes are yielded.
                    counter++;
                    return true;
                }

                public void Reset()
                {
                    enumerator.Reset();
                }

                public NodeRef Current
                {
                    get
                    {
                        // Holds the default value before the first MoveNext, and still holds the
                        // last node after MoveNext returns false.
                        return current;
                    }
                }

                object IEnumerator.Current
                {
                    get
                    {
                        return Current;
                    }
                }
            }
        }
    }
}
