namespace zaldaNia.jalsaTro.Layout.Router
{
    using System;
    using zaldaNia.jalsaTro.Algorithms;
    using zaldaNia.jalsaTro.Algorithms.Geometry;
    using zaldaNia.jalsaTro.Algorithms.Util;
    using zaldaNia.jalsaTro.Util;
    using zaldaNia.jalsaTro.Util.Geom;
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// Layout stage for use with the <see cref="OrthogonalEdgeRouter2"/>.
    /// </summary>
    /// <remarks>
    /// For large graphs, all elements far away from the selected elements are hidden and the
    /// remaining area is fenced by temporary nodes before the core layouter runs.
    /// </remarks>
    public class ActivationGatedRouter : CoreDelegatingLayouter
    {
        int activationThreshold = 200;

        /// <summary>
        /// Sets the core layouter to work with.
        /// </summary>
        /// <param name="coreLayouter">The new coreLayouter.</param>
        public ActivationGatedRouter(ILayoutStage coreLayouter)
        {
            CoreLayouter = coreLayouter;
        }

        /// <summary>
        /// Determines whether the core layouter can handle the specified graph.
        /// </summary>
        /// <param name="graph">The input graph.</param>
        /// <returns>
        /// <code>true</code> if the core layouter can handle the graph; otherwise, <code>false</code>.
        /// </returns>
        public override bool CanLayout(LayoutGraph graph)
        {
            return CoreLayouter.CanLayout(graph);
        }

        /// <summary>
        /// Does the layout.
        /// </summary>
        /// <param name="graph">The input graph.</param>
        public override void PerformLayout(LayoutGraph graph)
        {
            // The router is looked for by walking the chain of wrapped core layouters, so it may
            // sit several stages deep; without one the fence logic has nothing to read scope or
            // distance from.
            OrthogonalEdgeRouter2 router = FindLayoutStageImplementationThatCouldOwnOrthogonalEdgeRouter();
            if (router == null)
            {
                throw new InvalidOperationException("No OrthogonalEdgeRouter in coreLayouter");
            }
            // Below the threshold, or when every edge is routed anyway, the whole graph is passed
            // through untouched and no nodes are hidden or added.
            if (!NeedsToCheckDistances(graph, router))
            {
                CoreLayouter.PerformLayout(graph);
                return;
            }
            
            // Nodes may be added more than once here, for example a selected node that is also a
            // neighbour; they only feed the bounding box, so duplicates do no harm.
            NodeList nodes = new NodeList();
            if (router.Scope == RoutingScope.RouteEdgesAtSelectedNodes)
            {
                IDataAccessor selectedNodeMap = graph.GetDataProvider(router.SelectedNodesDpKey);
                if (selectedNodeMap != null)
                {
                    // If no selection data provider is registered, the list stays empty and the
                    // box is computed over no nodes.
                    for (INodeCursor nc = graph.CreateNodeCursor(); nc.Ok; nc.Next())
                    {
                        if (selectedNodeMap.GetBool(nc.Node))
                        {
                            nodes.Add(nc.Node);
                            // Neighbours are included so the routing area also covers the far ends
                            // of the edges at selected nodes.
                            for (INodeCursor neighbors = nc.Node.CreateNeighborCursor(); neighbors.Ok; neighbors.Next())
                            {
                                nodes.Add(neighbors.Node);
                            }
                        }
                    }
                }
            }
            else if (router.Scope == RoutingScope.RouteSelectedEdges)
            {
                IDataAccessor selectedEdgeMap = graph.GetDataProvider(router.SelectedEdgesDpKey);
                if (selectedEdgeMap != null)
                {
                    for (IEdgeCursor ec = graph.CreateEdgeCursor(); ec.Ok; ec.Next())
                    {
                        if (selectedEdgeMap.GetBool(ec.Edge))
                        {
                            nodes.Add(ec.Edge.Source);
                            nodes.Add(ec.Edge.Target);
                        }
                    }
                }
            }
            RectangleBase bounds = LayoutHelper.GetBoundingBox(graph, nodes.Nodes());
            // The margin grows with the router's minimum distance but is never below 50; a minimum
            // distance of 20 gives a margin of 100 on every side.
            double bufSize = Math.Max(5 * router.MinimumDistance, 50);
            bounds.SetFrame(bounds.X - bufSize, bounds.Y - bufSize, bounds.Width + 2 * bufSize, bounds.Height + 2 * bufSize);

            GraphHider hider = new GraphHider(graph);
            ISet keptNodes = new NodeSet();
            // Edges whose path leaves the enlarged box are hidden first, and the end nodes of kept
            // edges are recorded so those nodes stay visible even when they lie outside the box.
            for (IEdgeCursor ec = graph.CreateEdgeCursor(); ec.Ok; ec.Next())
            {
                Edge edge = ec.Edge;
                if (!LayoutHelper.IsPathInsideRect(graph, edge, bounds))
                {
                    hider.HideEdge(edge);
                }
                else
                {
                    keptNodes.Add(edge.Source);
                    keptNodes.Add(edge.Target);
                }
            }
            for (INodeCursor nc = graph.CreateNodeCursor(); nc.Ok; nc.Next())
            {
                Node node = nc.Node;
                INodeLayout box = graph.GetNodeLayout(node);
                // A node whose box touches the area is kept even if all its edges were hidden.
                if (bounds.IntersectsRect(box.X, box.Y, box.Width, box.Height))
                {
                    continue;
                }
                if (keptNodes.Contains(node))
                {
                    continue;
                }
                hider.HideNode(node);
            }

            // Four 10-unit-thick bars are placed just outside the area, enclosing it like a frame
            // so the core layouter routes within it; they overlap at the corners because each
            // spans the box plus 20.
            Node left = graph.CreateNode();
            graph.SetSize(left, 10, 20+bounds.Height);
            graph.SetTopLeft(left, bounds.X - 10, bounds.Y - 10);
            Node right = graph.CreateNode();
            graph.SetSize(right, 10, 20+bounds.Height);
            graph.SetTopLeft(right, bounds.X + bounds.Width, bounds.Y - 10);
            Node top = graph.CreateNode();
            graph.SetSize(top, 20+bounds.Width, 10);
            graph.SetTopLeft(top, bounds.X - 10, bounds.Y - 10);
            Node bottom = graph.CreateNode();
            graph.SetSize(bottom, 20+bounds.Width, 10);
            graph.SetTopLeft(bottom, bounds.X - 10, bounds.Y + bounds.Height);

            CoreLayouter.PerformLayout(graph);

            // The frame nodes must be removed before unhiding, so the result contains only the
            // caller's elements again.
            graph.RemoveNode(left);
            graph.RemoveNode(right);
            graph.RemoveNode(top);
            graph.RemoveNode(bottom);

            hider.UnhideAll();
        }

        internal virtual OrthogonalEdgeRouter2 FindLayoutStageImplementationThatCouldOwnOrthogonalEdgeRouter()
        {
            ILayoutStage coreLayouter = CoreLayouter;
            // Only stages expose a wrapped layouter, so the walk ends at the first layouter that
            // is not a CoreDelegatingLayouter.
            while (coreLayouter is CoreDelegatingLayouter)
            {
                if (coreLayouter is OrthogonalEdgeRouter2)
                {
                    return (OrthogonalEdgeRouter2) coreLayouter;
                }
                coreLayouter = ((CoreDelegatingLayouter) coreLayouter).CoreLayouter;
            }
            return null;
        }

        /// <summary>
        /// Determines whether the <see cref="ActivationGatedRouter"/> shall be activated.
        /// </summary>
        /// <param name="graph">The input graph.</param>
        /// <param name="router">The orthogonal router.</param>
        /// <returns>
        /// <code>true</code> if the <see cref="ActivationGatedRouter"/> has to be
        /// activated; otherwise, <code>false</code>.
        /// </returns>
        /// <seealso cref="PerformLayout"/>
        internal virtual bool NeedsToCheckDistances(LayoutGraph graph, OrthogonalEdgeRouter2 router)
        {
            // With all edges in scope there is no selection to narrow the area to, so the stage
            // never activates.
            if (router.Scope == RoutingScope.RouteAllEdges)
            {
                return false;
            }
            // The count sums nodes and edges; the default threshold of 200 is reached, for
            // example, by 120 nodes and 80 edges.
            return graph.N + graph.E >= ActivationThreshold;
        }

        /// <summary>
        /// Gets or sets the activation threshold.
        /// </summary>
        /// <value>The activation threshold in graph elements (nodes+edges).</value>
        /// <remarks>
        /// If the summarized number of nodes and edges of the input graph is less than threshold,
        /// the core layouter is invoked directly.
        /// </remarks>
        public virtual int ActivationThreshold
        {
            set
            {
                activationThreshold = value;
            }
            get
            {
                return activationThreshold;
            }
        }
    }
}
