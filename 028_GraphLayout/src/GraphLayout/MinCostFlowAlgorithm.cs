using System;
using System.Threading.Tasks;
using AlgorithmCore;
using GraphCore;
using Edge = zaldaNia.Algorithms.Edge;
using INode = zaldaNia.Graph.INode;

namespace GraphLayout
{
    /// <summary>
    /// Computes a minimum cost flow on a graph.
    /// </summary>
    /// <remarks>
    /// Either lower bounds, a source and a target node, or node balances have to be specified in addition to the capacities.
    /// </remarks>
    public class MinCostFlowAlgorithm
    {
        private DataMap<IEdge, int> lowerBounds;
        private DataMap<IEdge, int> capacities;
        private DataMap<IEdge, int> costs;
        private DataMap<INode, int> nodeBalances;
        private ItemSelector<INode> source;
        private ItemSelector<INode> target;
        private ItemFilter<INode> excludedNodes;
        private ItemFilter<IEdge> excludedEdges;

        /// <summary>
        /// Gets or sets the lower bound constraints of all edges.
        /// </summary>
        [NotNull]
        public DataMap<IEdge, int> LowerBounds
        {
            get { return lowerBounds ?? (lowerBounds = new DataMap<IEdge, int>()); }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                lowerBounds = value;
            }
        }

        /// <summary>
        /// Gets or sets the capacities of all edges.
        /// </summary>
        [NotNull]
        public DataMap<IEdge, int> Capacities
        {
            get { return capacities ?? (capacities = new DataMap<IEdge, int>()); }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                capacities = value;
            }
        }

        /// <summary>
        /// Gets or sets the edge costs of all edges.
        /// </summary>
        [NotNull]
        public DataMap<IEdge, int> Costs
        {
            get { return costs ?? (costs = new DataMap<IEdge, int>()); }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                costs = value;
            }
        }

        /// <summary>
        /// Gets or sets the supply and demand of the nodes.
        /// </summary>
        [NotNull]
        public DataMap<INode, int> NodeBalances
        {
            get { return nodeBalances ?? (nodeBalances = new DataMap<INode, int>()); }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                nodeBalances = value;
            }
        }

        /// <summary>
        /// Gets or sets the source node.
        /// </summary>
        [NotNull]
        public ItemSelector<INode> Source
        {
            get { return source ?? (source = new ItemSelector<INode>()); }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                source = value;
            }
        }

        /// <summary>
        /// Gets or sets the target node.
        /// </summary>
        [NotNull]
        public ItemSelector<INode> TargetNode
        {
            get { return target ?? (target = new ItemSelector<INode>()); }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                target = value;
            }
        }

        /// <summary>
        /// Gets or sets the nodes that are not taken into account.
        /// </summary>
        [NotNull]
        public ItemFilter<INode> ExcludedNodes
        {
            get { return excludedNodes ?? (excludedNodes = new ItemFilter<INode>()); }
            set { excludedNodes = value; }
        }

        /// <summary>
        /// Gets or sets the edges that are not taken into account.
        /// </summary>
        [NotNull]
        public ItemFilter<IEdge> ExcludedEdges
        {
            get { return excludedEdges ?? (excludedEdges = new ItemFilter<IEdge>()); }
            set { excludedEdges = value; }
        }

        /// <summary>
        /// Performs the actual computation.
        /// </summary>
        /// <param name="graph">the input graph; it determines the nodes and edges for which the flow should be calculated.</param>
        /// <returns>the calculated flow encapsulated in a <see cref="FlowResult"/> instance.</returns>
        /// <exception cref="InvalidOperationException">will be thrown if the action cannot be performed</exception>
        [NotNull]
        public FlowResult Solve([NotNull] IGraph graph)
        {
            // The context is filled on the calling thread so that later changes to the configured
            // maps and selectors cannot affect a computation already started.
            var context = new SolveContext();
            Prepare(graph, context);
            return Execute(graph, context);
        }

        /// <summary>
        /// Performs the actual computation in parallel.
        /// </summary>
        /// <param name="graph">the input graph; it determines the nodes and edges for which the flow should be calculated.</param>
        /// <returns>a task that holds the calculated flow encapsulated in a <see cref="FlowResult"/> instance.</returns>
        [NotNull]
        public Task<FlowResult> SolveAsync([NotNull] IGraph graph)
        {
            // Prepare runs before the task starts, so configuration errors and the snapshot of
            // maps happen synchronously; only Execute runs on the worker.
            var context = new SolveContext();
            Prepare(graph, context);
            return TaskRunner<FlowResult>.Run(() => Execute(graph, context));
        }

        private static FlowResult Execute(IGraph graph, SolveContext context)
        {
            try
            {
                // Filtering is applied only when the context reports that exclusions exist;
                // otherwise the whole graph is passed through.
                var view = new SubgraphView(graph, context.filterNodes ? context.Nodes : null, context.filterEdges ? context.Edges : null);

                Capacity edgeCapacities = MappingExtensions.ToEdgeProvider<int>(view, context.Capacities);
                if (edgeCapacities == null)
                {
                    throw new InvalidOperationException("MaximumCapacity has to be specified.");
                }

                // Without configured costs an empty edge map is used, so every edge counts with
                // that map's default cost.
                Capacity edgeCosts = MappingExtensions.ToEdgeProvider<int>(view, context.Costs) ?? view.Subgraph.CreateEdgeMap();

                var flowMap = new NodeDictionary<IEdge, int>();
                Capacity flow = view.AsEdgeDataMap<int>(flowMap);
                int totalCost;

                // Lower bounds take precedence: when they are set, Source, TargetNode and the
                // branch below are ignored and balances default to an empty map.
                Capacity edgeLowerBounds = MappingExtensions.ToEdgeProvider<int>(view, context.LowerBounds);
                if (edgeLowerBounds != null)
                {
                    Cost balances = MappingExtensions.ToNodeProvider<int>(view, context.NodeBalances) ?? view.Subgraph.CreateNodeMap();
                    totalCost = FlowSolver.MinCostFlowWithLowerBounds(view.Subgraph, edgeLowerBounds, edgeCapacities, edgeCosts, balances, flow, null);
                }
                else
                {
                    NodeRef sourceNode = view.ToSubNode(context.Source3);
                    NodeRef targetNode = view.ToSubNode(context.Target);
                    // Source and target are used only when both resolve to nodes inside the view;
                    // if either is missing or excluded, node balances are required instead.
                    if (sourceNode != null && targetNode != null)
                    {
                        totalCost = FlowSolver.MinCostFlowBetween(view.Subgraph, sourceNode, targetNode, edgeCapacities, edgeCosts, flow, null);
                    }
                    else
                    {
                        Cost balances = MappingExtensions.ToNodeProvider<int>(view, context.NodeBalances);
                        if (balances == null)
                        {
                            throw new InvalidOperationException("Insufficient configuration. Please see the class documentation to find out about the required configuration.");
                        }
                        // connect all supplying and demanding nodes to a common source and sink
                        NodeRef superSourceNode = view.Subgraph.CreateNode();
                        NodeRef superSinkNode = view.Subgraph.CreateNode();
                        EdgeBoundMap<IEdge, int> capacityMap = context.Capacities;
                        // A separate capacity provider is built so the added helper edges can get
                        // capacities without writing into the snapshot of user capacities.
                        Capacity augmentedCapacities = MappingExtensions.CreateEdgeDataProvider<int>(view, capacityMap, 0, true);
                        foreach (NodeRef node in view.Subgraph.GetNodes())
                        {
                            // The helper nodes were just added to the same subgraph, so they
                            // appear in this enumeration and must not be connected to themselves.
                            if (node == superSourceNode || node == superSinkNode)
                            {
                                continue;
                            }
                            int balance = balances.GetInt(node);
                            if (balance > 0)
                            {
                                Edge edge = view.Subgraph.CreateEdge(superSourceNode, node);
                                augmentedCapacities.SetInt(edge, balance);
                            }
                            else if (balance < 0)
                            {
                                Edge edge = view.Subgraph.CreateEdge(node, superSinkNode);
                                augmentedCapacities.SetInt(edge, -balance);
                            }
                        }
                        // calculate maximum flow
                        int maximumFlow = FlowSolver.MaxFlow(view.Subgraph, superSourceNode, superSinkNode, augmentedCapacities, FlowHelper.CreateEdgeMap());
                        Cost supplies = FlowHelper.CreateNodeMap();
                        supplies.SetInt(superSourceNode, maximumFlow);
                        supplies.SetInt(superSinkNode, -maximumFlow);
                        totalCost = FlowSolver.MinCostFlow(view.Subgraph, augmentedCapacities, edgeCosts, supplies, flow, null);
                    }
                }

                var edgeFlows = new NodeDictionary<IEdge, int>();
                // Edges without a computed flow report -1 so callers can tell them from edges
                // carrying zero flow.
                edgeFlows.SetDefaultValue(-1);
                // Only context edges are copied; edges added for the super source and sink never
                // appear in the result.
                foreach (IEdge edge in context.Edges)
                {
                    edgeFlows[edge] = flowMap[edge];
                }
                return new FlowResult(new ReadOnlyMap<IEdge, int>(edgeFlows, context.Edges), totalCost);
            }
            catch (Exception ex)
            {
                // Every failure, including ones from the solver, is surfaced as
                // InvalidOperationException, as documented on Solve.
                throw new InvalidOperationException(ex.Message, ex);
            }
        }

        private void Prepare(IGraph graph, SolveContext context)
        {
            context.Initialize(graph, excludedNodes, excludedEdges);
            context.Capacities = MappingExtensions.CopyMapperValues<IEdge, int>(capacities, context.Edges);
            context.LowerBounds = MappingExtensions.CopyMapperValues<IEdge, int>(lowerBounds, context.Edges);
            context.Costs = MappingExtensions.CopyMapperValues<IEdge, int>(costs, context.Edges);
            context.NodeBalances = MappingExtensions.CopyMapperValues<INode, int>(nodeBalances, context.Nodes);
            // A selector that picks no node among the non-excluded nodes leaves Source3 null,
            // which sends Execute to the balance branch.
            context.Source3 = source != null ? source.SelectFrom(context.Nodes) : null;
            context.Target = target != null ? target.SelectFrom(context.Nodes) : null;
        }

        private sealed class SolveContext : ElementSelection
        {
            public EdgeBoundMap<IEdge, int> Capacities;
            public EdgeBoundMap<IEdge, int> Costs;
            public EdgeBoundMap<IEdge, int> LowerBounds;
            public EdgeBoundMap<INode, int> NodeBalances;
            public INode Source3;
            public INode Target;
        }

        /// <summary>
        /// The result of a minimum cost flow computation.
        /// </summary>
        public sealed class FlowResult
        {
            private int totalCost;
            private ReadOnlyMap<IEdge, int> edgeFlows;

            internal FlowResult([NotNull] ReadOnlyMap<IEdge, int> edgeFlows, int totalCost)
            {
                EdgeFlows = edgeFlows;
                SetTotalCost(totalCost);
            }

            /// <summary>
            /// Gets the total cost of the computed flow.
            /// </summary>
            public int GetTotalCost()
            {
                return totalCost;
            }

            private void SetTotalCost(int value)
            {
                totalCost = value;
            }

            /// <summary>
            /// Gets the flow of each edge.
            /// </summary>
            [NotNull]
            public ReadOnlyMap<IEdge, int> EdgeFlows
            {
                get { return edgeFlows; }
                private set { edgeFlows = value; }
            }
        }
    }
}
