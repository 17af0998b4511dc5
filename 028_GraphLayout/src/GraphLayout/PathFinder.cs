/*
 * Finds every path from a set of start nodes to a set of end nodes in a graph, optionally
 * restricted by node and edge filters. FindPaths calls Check to resolve the filters and endpoints
 * into a ResolvedEndpoints, builds a SubgraphView over the selected elements, and hands it to
 * PathFinderResult. PathFinderResult and its query methods drive PathEnumerable, whose
 * PathEnumerator steps an AlgorithmCore.PathSearch and turns each edge collection it yields into a
 * Paths object through CreatePath. The IsDirected flag travels as path_profile from the finder
 * through every result and enumerator into PathSearch.Create.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using GraphCore;
using INode = zaldaNia.Graph.INode;
using Paths = zaldaNia.Analysis.Path;

namespace GraphLayout
{
    /// <summary>
    /// Algorithm for finding the paths between start nodes and end nodes in a graph.
    /// </summary>
    public sealed class PathFinder
    {
        #region PathExtensions
        /// <summary>
        /// Converts one edge collection of the subgraph into a Paths object over the original
        /// graph. The length passed is the edge count of skeletonPath, so a path of three edges
        /// gets length 3. The node list is built by EndpointNodes from the original edges,
        /// beginning at start.
        /// </summary>
        internal static Paths CreatePath(SubgraphView graph, AlgorithmCore.EdgeCollection skeletonPath, INode start, INode end)
        {
            // A null or empty edge collection yields null instead of a Paths object, so
            // PathEnumerator.Current returns null in that case.
            if (skeletonPath == null || skeletonPath.IsEmpty()) return null;
            // grapec holds the original graph edges for the subgraph edges, and both the edge list
            // and the node list below are built from it.
            var grapec = graph.ToOriginalEdges(skeletonPath);
            var nodes = new EndpointNodes(grapec, start);

            return new Paths(skeletonPath.Count, ListWrapper<IEdge>.FromListEnumerable(grapec), ListWrapper<INode>.FromEnumerable(nodes), start, end);
        }
        #endregion

        /// <summary>
        /// Selection state for one FindPaths call: the inherited node and edge selection plus the
        /// start and end nodes that Check resolves against it.
        /// </summary>
        private sealed class ResolvedEndpoints : ElementSelection
        {
            public List<INode> ResolvedStarts;
            public List<INode> ResolvedEnds;
        }
        /// <summary>
        /// Backs IsDirected; the initial true matches the DefaultValue attribute and is handed on
        /// to every path search.
        /// </summary>
        private bool path_profile = true;

        private ItemFilter<INode> startNodes;
        [NotNull]
        public ItemFilter<INode> StartNodes
        {
            // Created on first read so callers can add filters without assigning one; Check still
            // treats a filter without any filters as missing.
            get { return startNodes ?? (startNodes = new ItemFilter<INode>()); }
            set
            {
                // Null is rejected so the property keeps returning a filter; the getter only
                // creates one when the field is null.
                if (value == null)
                    throw new ArgumentNullException(nameof(value));
                startNodes = value;
            }
        }

        private ItemFilter<INode> endNodes;
        [NotNull]
        public ItemFilter<INode> EndNodes
        {
            // Same lazy creation as StartNodes; Check requires it to hold filters whenever
            // StartNodes does.
            get { return endNodes ?? (endNodes = new ItemFilter<INode>()); }
            set
            {
                if (value == null)
                    throw new ArgumentNullException(nameof(value));
                endNodes = value;
            }
        }
        
        /// <summary>
        /// Chooses whether paths follow edge direction. FindPaths passes the current value into the
        /// result, so changing it later does not alter results already returned.
        /// </summary>
        [DefaultValue(true)]
        public bool IsDirected
        {
            get { return path_profile; }
            set { path_profile = value; }
        }

        [NotNull]
        public PathFinderResult FindPaths([NotNull] IGraph graph)
        {
            // A fresh selection for each call, so one finder can be run on several graphs.
            ResolvedEndpoints data = new ResolvedEndpoints();

            // Check throws InvalidOperationException when StartNodes or EndNodes has no filters,
            // before any subgraph is built.
            Check(graph, data);

            PathFinderResult q;
            try
            {
                // The SubgraphView receives node and edge lists only when the selection says
                // filtering applies; null stands for all nodes or all edges of the graph. The
                // constructor also collects AllPaths for every start and end pair.
                q = new PathFinderResult(new SubgraphView(graph, data.filterNodes ? data.Nodes : null, data.filterEdges ? data.Edges : null),
                    data.ResolvedStarts, data.ResolvedEnds, path_profile);
            }
            catch (Exception ex)
            {
                // Any failure while building the result, including inside the path search, is
                // rethrown as InvalidOperationException with the same message and the original as
                // inner exception.
                throw new InvalidOperationException(ex.Message, ex);
            }

            return q;

        }

        private ItemFilter<INode> nodeFilter;
        [NotNull]
        public ItemFilter<INode> NodeFilter
        {
            get { return nodeFilter ?? (nodeFilter = new ItemFilter<INode>()); }
            set { nodeFilter = value; }
        }

        private ItemFilter<IEdge> edgeFilter;
        [NotNull]
        public ItemFilter<IEdge> EdgeFilter
        {
            get { return edgeFilter ?? (edgeFilter = new ItemFilter<IEdge>()); }
            set
            {
                edgeFilter = value;
            }
        }

        /// <summary>
        /// Resolves the node and edge selection and the start and end nodes for the given graph.
        /// </summary>
        private void Check(IGraph graph, ResolvedEndpoints data)
        {
            // Initialize must run first, because ApplyExcludes below resolves the endpoints
            // against data.Nodes.
            data.Initialize(graph, nodeFilter, edgeFilter);

            // Start nodes are checked before end nodes, so when both are missing the message names
            // StartNodes.
            if (startNodes != null && startNodes.HasFilters())
            {
                if (endNodes != null && endNodes.HasFilters())
                {
                    // The endpoints are resolved against the selected nodes and stored as lists,
                    // which PathFinderResult later searches with Contains.
                    data.ResolvedStarts = startNodes.ApplyExcludes(data.Nodes).ToList();
                    data.ResolvedEnds = endNodes.ApplyExcludes(data.Nodes).ToList();

                }
                else
                {
                    throw new InvalidOperationException("EndNodes has to be specified.");
                }
            }
            else
            {
                throw new InvalidOperationException("StartNodes has to be specified.");
            }
        }

        /// <summary>
        /// The paths found between the start nodes and the end nodes.
        /// </summary>
        public sealed class PathFinderResult
        {
            private readonly SubgraphView binder;
            private readonly List<INode> start;
            private readonly List<INode> end;
            private readonly bool path_profile;

            private ListWrapper<Paths> paths;

            /// <summary>
            /// Gets all paths from each start node to each end node.
            /// </summary>
            [NotNull]
            public ListWrapper<Paths> AllPaths
            {
                get { return paths; }
                private set { paths = value; }
            }

            /// <summary>
            /// Gets the paths between two given nodes
            /// <paramref name="start"/> and <paramref name="end"/>.
            /// </summary>
            /// <param name="start">The starting <see cref="INode"/>.</param>
            /// <param name="end">The ending <see cref="INode"/> to connect to start.</param>
            /// <returns>The paths if <paramref name="start"/> is a start node and <paramref name="end"/> an end node, else
            /// an empty collection.</returns>
            [NotNull]
            public ListWrapper<Paths> GetPaths([NotNull] INode start, [NotNull] INode end)
            {
                // An unknown start or end returns the shared empty wrapper without running any
                // search.
                if (!(this.start.Contains(start) && this.end.Contains(end)))
                    return ListWrapper<Paths>.Empty;
                // Each call builds a new PathEnumerable and so runs a new search; both nodes are
                // first mapped into the subgraph.
                return ListWrapper<Paths>.FromEnumerable(new PathEnumerable(binder, binder.ToSubNode(start), binder.ToSubNode(end), path_profile));
            }

            /// <summary>
            /// Gets the first path between two given nodes
            /// <paramref name="start"/> and <paramref name="end"/>.
            /// </summary>
            /// <param name="start">The starting <see cref="INode"/>.</param>
            /// <param name="end">The ending <see cref="INode"/> to connect to start.</param>
            /// <returns>The first path if there is one, else <see langword="null"/>.</returns>
            [Nullable]
            public Paths FirstPath([NotNull] INode start, [NotNull] INode end)
            {
                // FirstOrDefault stops after the first path and returns null when the search
                // yields none.
                if (!(this.start.Contains(start) && this.end.Contains(end)))
                    return null;
                return new PathEnumerable(binder, binder.ToSubNode(start), binder.ToSubNode(end), path_profile).FirstOrDefault();
            }

            /// <summary>
            /// Determines whether between two <see cref="INode"/>s <paramref name="start"/> and <paramref name="end"/>
            /// exists a path.
            /// </summary>
            /// <param name="start">The starting <see cref="INode"/>.</param>
            /// <param name="end">The ending <see cref="INode"/> to connect to start.</param>
            public bool HasPath([NotNull] INode start, [NotNull] INode end)
            {
                if (!(this.start.Contains(start)&& this.end.Contains(end))) 
                    return false;

                // Any needs a single MoveNext, so the search stops at the first path found.
                return new PathEnumerable(binder, binder.ToSubNode(start), binder.ToSubNode(end), path_profile).Any();
            }

            /// <summary>
            /// c and d are the resolved start and end lists and e the directed flag. AllPaths is
            /// the cross product in nested order: with starts s1, s2 and ends e1, e2 the pairs are
            /// searched as (s1,e1), (s1,e2), (s2,e1), (s2,e2), and each pair adds all its paths in
            /// search order.
            /// </summary>
            internal PathFinderResult(SubgraphView b, List<INode> c, List<INode> d, bool e)
            {
                binder = b;
                start = c;
                end = d;
                path_profile = e;
                var starttts = binder.ToSubNodeList(c);
                var endnnnn = binder.ToSubNodeList(d);

                paths = ListWrapper<Paths>.FromEnumerable(from start in starttts from end in endnnnn from path in new PathEnumerable(b, start, end, path_profile) select path);
            }
                
        }

        #region ShortestPathQuery

        /// <summary>
        /// Enumerable that yields all paths from one node to another.
        /// </summary>
        internal class PathEnumerable : IEnumerable<Paths> 
        {
            private readonly SubgraphView binder;
            private readonly AlgorithmCore.NodeRef start;
            private readonly AlgorithmCore.NodeRef end;
            private readonly bool path_profile;

            /// <summary>
            /// Only stores its inputs; no search runs until GetEnumerator is called.
            /// </summary>
            public PathEnumerable(SubgraphView b, AlgorithmCore.NodeRef c, AlgorithmCore.NodeRef d, bool e)
            {
                binder = b;
                start = c;
                end = d;
                path_profile = e;   
            }

            #region NextPath
            /// <summary>
            /// Adapts the cursor-style NodeIdIterator to IEnumerator: ToFirst, Next, IsValid and
            /// GetCurrent are mapped onto Reset, MoveNext and Current.
            /// </summary>
            private sealed class PathEnumerator : IEnumerator<Paths>
            {
                private AlgorithmCore.NodeIdIterator algo;

                private SubgraphView binder;

                private readonly AlgorithmCore.NodeRef _start;

                private readonly AlgorithmCore.NodeRef _end;

                /// <summary>
                /// False until the first MoveNext, which must not advance because ToFirst already
                /// placed the iterator on the first result.
                /// </summary>
                private bool started;

                internal PathEnumerator(AlgorithmCore.NodeIdIterator b, SubgraphView c, AlgorithmCore.NodeRef d, AlgorithmCore.NodeRef e)
                {
                    algo = b;
                    binder = c;
                    _start = d;
                    _end = e;
                    // Reset positions the iterator on its first result and clears started, so the
                    // first MoveNext reports that result.
                    Reset();
                }

                #region IntEnumerator
                /// <summary>
                /// Drops the references to the iterator and the subgraph view.
                /// </summary>
                public void Dispose()
                {
                    algo = null;
                    binder = null;
                }

                /// <summary>
                /// Advances only on the second and later calls. With two results the calls return
                /// true, true, false: the first reads the position set by ToFirst, the next two
                /// call Next.
                /// </summary>
                public bool MoveNext()
                {
                    if (started)
                        algo.Next();
                    started = true;
                    return algo.IsValid();
                }


                public void Reset()
                {
                    algo.ToFirst();
                    started = false;
                }

                #endregion

                #region IntEnumerator<Paths>
                /// <summary>
                /// Each read converts the iterator's current edge collection anew and maps start
                /// and end back to original nodes, so two reads give two distinct Paths objects.
                /// </summary>
                public Paths Current
                {
                    get
                    {
                        var skelpath = (AlgorithmCore.EdgeCollection)algo.GetCurrent();
                        return PathFinder.CreatePath(binder, skelpath, binder.ToOriginalNode(_start), binder.ToOriginalNode(_end));
                    }
                }
                #endregion

                #region IntEnumerator
                object IEnumerator.Current
                {
                    get { return Current; }
                }
                #endregion
            }
            #endregion

            #region IntEnumerator
            public IEnumerator<Paths> GetEnumerator()
            {
                // Each enumeration creates its own PathSearch over the subgraph, so enumerating
                // the same PathEnumerable twice runs the search twice, independently.
                return new PathEnumerator(AlgorithmCore.PathSearch.Create(binder.Subgraph, start, end, path_profile), binder, start, end);
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }
            #endregion
        }
        #endregion
    }
}
