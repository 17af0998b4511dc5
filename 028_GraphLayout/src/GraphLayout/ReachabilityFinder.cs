using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using GraphCore;
using INode = zaldaNia.Graph.INode;

namespace GraphLayout
{
    /// <summary>
    /// This class calculates the nodes that can be reached from a set of start nodes on a given graph.
    /// </summary>
    public class ReachabilityFinder
    {
        private ItemFilter<INode> startNodes;
        [NotNull]
        public ItemFilter<INode> StartNodes
        {
            get { return startNodes ?? (startNodes = new ItemFilter<INode>()); }
            set
            {
                // Null is rejected, because Check requires start nodes.
                if (value == null)
                    throw new ArgumentNullException(nameof(value));
                startNodes = value;
            }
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

        [DefaultValue(true)]
        public bool IsDirected
        {
            get { return isDirected; }
            set { isDirected = value; }
        }

        private bool isDirected = true;

        /// <summary>
        /// Finds the nodes reachable from the start nodes.
        /// </summary>
        /// <param name="graph">The <paramref name="graph"/> to operate on.</param>
        [NotNull]
        public ReachableSet FindReachable([NotNull] IGraph graph)
        {
            ReachabilityInput data = new ReachabilityInput();

            Check(graph, data);
            return Compute(graph, data);
        }

        /// <summary>
        /// Finds the nodes reachable from the start nodes on a background task.
        /// </summary>
        [NotNull]
        public Task<ReachableSet> FindReachableAsync([NotNull] IGraph graph)
        {
            ReachabilityInput data = new ReachabilityInput();

            Check(graph, data);

            return TaskRunner<ReachableSet>.Run(() => Compute(graph, data));
        }

        /// <summary>
        /// Checks the start nodes and resolves the node and edge selection.
        /// </summary>
        private void Check(IGraph graph, ReachabilityInput data)
        {
            // Checked before Initialize, so a missing start filter fails before any selection work
            // is done.
            if (startNodes == null || !startNodes.HasFilters())
                throw new InvalidOperationException("StartNodes must be specified.");

            data.Initialize(graph, nodeFilter, edgeFilter);

            // Start nodes outside the node selection are dropped. If none remain, Compute returns
            // an empty set.
            data.ResolvedStarts = startNodes.ApplyExcludes(data.Nodes).ToList();

        }

        private ReachableSet Compute(IGraph a, ReachabilityInput c)
        {
            ReachableSet result;
            try
            {
                IList<INode> starts = c.ResolvedStarts;
                // With no start nodes left, the layering step is skipped and the result is empty.
                if (starts.Any())
                {
                    var layering = new LayeringAlgorithm();
                    layering.CoreNodes.Source = starts;
                    if (IsDirected)
                    {
                        // Directed search follows only outgoing edges. Undirected search follows
                        // edges both ways.
                        layering.Direction = EdgeDirection.Out;
                    }
                    else
                    {
                        layering.Direction = EdgeDirection.Both;
                    }

                    // This is a reference comparison, so a selection that merely contains every
                    // node still sets a filter. The result is the same either way.
                    if (c.Nodes != a.GetNodes())
                    {
                        // Limit to the selected nodes.
                        layering.SourceNodes = new ItemFilter<INode>(c.Nodes, null);
                    }
                    if (c.Edges != a.GetEdges())
                    {
                        // Limit to these edges.
                        layering.EdgeData = new ItemFilter<IEdge>(c.Edges, null);
                    }

                    var reached = new HashSet<INode>();
                    // A node counts as reached only when it was given a layer. Nodes with a null
                    // layer were not reached.
                    foreach (var activation in layering.ComputeLayers(a).NodeLayers)
                    {
                        if (activation.Value != null)
                            reached.Add(activation.Key);
                    }

                    result = new ReachableSet()
                    {
                        Nodes = ListWrapper<INode>.FromEnumerable(reached)
                    };
                }
                else
                {
                    result = new ReachableSet { Nodes = ListWrapper<INode>.Empty };
                }
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException(ex.Message, ex);
            }

            return result;
        }

        private sealed class ReachabilityInput : ElementSelection
        {
            public IList<INode> ResolvedStarts;
        }

        /// <summary>
        /// A result returned from a <see cref="FindReachable"/> operation.
        /// </summary>
        public sealed class ReachableSet
        {
            internal ReachableSet()
            {
            }

            private ListWrapper<INode> SzX;

            /// <summary>
            /// Gets a sequence of all the nodes that are reachable from the start nodes.
            /// </summary>
            [NotNull]
            public ListWrapper<INode> Nodes
            {
                get { return SzX; }
                internal set { SzX = value; }
            }

            /// <summary>
            /// Determines whether a given node is reachable.
            /// </summary>
            /// <param name="node">The node</param>
            /// <returns>whether the node is reachable or not.</returns>
            /// <seealso cref="Nodes"/>
            public bool Contains([NotNull] INode node)
            {
                // This is a linear search through the list, so it costs time in proportion to the
                // number of reached nodes.
                return Nodes.Contains(node);
            }

        }
    }
}
