/*
 * Runs a core layouter on only part of a graph. Nodes and edges left out by the configured node
 * and edge selections are removed, the core layout runs on what remains, and the removed elements
 * are reinserted afterwards. ApplyLayout drives these three steps in order. hideEdges records
 * everything it removes in the two list fields, and unhideEdges drains those lists, so they are
 * empty again between calls. Without a core layouter the graph is left untouched.
 */
namespace zaldaNia.Layout
{
	using System;
	using Graph = zaldaNia.Algorithms.Graph;
	using Edge = zaldaNia.Algorithms.Edge;


    public class SubgraphLayouter : AbstractSubgraphLayouter
    {
        /// <summary>
        /// Keys for looking up the node and edge selections on the graph; they default to the
        /// library's selected-nodes key and SUBGRAPH_EDGES_DP_KEY, and the setters reject null, so
        /// they are never null.
        /// </summary>
        private object selectionDpKey;
        private object subgraphEdgesDpKey;
        private readonly EdgeList edgeAdapter;
        private readonly NodeList nodeAdapter;
        [Nonnull]
        public static readonly EdgeDpKey<bool> SUBGRAPH_EDGES_DP_KEY = new EdgeDpKey<bool>(typeof(SubgraphLayouter), "SubgraphLayout", "SubgraphEdgesDpKey");

        public SubgraphLayouter([Nullable] ILayouter coreLayouter = null) : base(null)
        {
            this.selectionDpKey = LayoutKeys.SelectedNodesDpKey;
            this.subgraphEdgesDpKey = SUBGRAPH_EDGES_DP_KEY;
            this.edgeAdapter = new EdgeList();
            this.nodeAdapter = new NodeList();
            this.coreLayouter = coreLayouter;
        }

        [Nonnull]
        public virtual object SubgraphNodesDpKey
        {
            get
            {
                return this.selectionDpKey;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentException("Subgraph nodes selection key must not be null!");
                }
                this.selectionDpKey = value;
            }
        }

        [Nonnull]
        public virtual object SubgraphEdgesDpKey
        {
            get
            {
                return this.subgraphEdgesDpKey;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentException("Subgraph edges selection key must not be null!");
                }
                this.subgraphEdgesDpKey = value;
            }
        }

        public override void ApplyLayout([Nonnull] LayoutGraph graph)
        {
            if (coreLayouter != null)
            {
                this.hideEdges(graph);
                this.runCoreLayout(graph);
                this.unhideEdges(graph);
            }
        }

        /// <summary>
        /// Hides the edges and nodes that do not belong to the subgraph and remembers them in
        /// <see cref="edgeAdapter"/> and <see cref="nodeAdapter"/>. A missing node or edge selection
        /// hides nothing on its own.
        /// </summary>
        private void hideEdges(Graph graph)
        {
            IDataProvider nodeSelection = graph.GetDataProvider(this.SubgraphNodesDpKey);
            IDataProvider edgeSelection = graph.GetDataProvider(this.SubgraphEdgesDpKey);
            if (nodeSelection != null || edgeSelection != null)
            {
                for (IEdgeCursor ec = graph.GetEdgeCursor(); ec.Ok(); ec.Next())
                {
                    Edge edge = ec.Edge;
                    // An edge is hidden when either end node is unselected or, if an edge
                    // selection exists, when the edge itself is unselected; e.g. a selected edge
                    // leading to an unselected node is still hidden.
                    bool hideEdge = nodeSelection != null && (!nodeSelection.GetBool(edge.Source) || !nodeSelection.GetBool(edge.Target));
                    if (edgeSelection != null)
                    {
                        hideEdge |= !edgeSelection.GetBool(edge);
                    }
                    if (hideEdge)
                    {
                        edgeAdapter.AddLast(edge);
                        graph.Remove(edge);
                    }
                }
                // Edges go first: the loop above has already removed and recorded every edge
                // touching an unselected node, so removing the node here leaves no edge
                // unrecorded.
                if (nodeSelection != null)
                {
                    for (INodeCursor nc = graph.GetNodeCursor(); nc.Ok(); nc.Next())
                    {
                        if (!nodeSelection.GetBool(nc.Node))
                        {
                            nodeAdapter.AddLast(nc.Node);
                            graph.Remove(nc.Node);
                        }
                    }
                }
            }
        }

        private void unhideEdges(Graph graph)
        {
            // Nodes are reinserted before edges so that each reinserted edge finds both of its end
            // nodes back in the graph.
            while (!nodeAdapter.IsEmpty())
            {
                graph.Reinsert(nodeAdapter.PopNode());
            }
            while (!edgeAdapter.IsEmpty())
            {
                graph.Reinsert(edgeAdapter.PopEdge());
            }
        }
    }
}
