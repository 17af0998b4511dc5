/*
 * Lays out a graph that a path decomposition splits into several components. Simple cases go
 * straight to the component layouter: one component holding every node, a graph that passes
 * IsOrientable, or one full component after decomposing with all edges reversed. Otherwise each
 * component of more than two nodes is laid out alone, with the other nodes hidden. It is then
 * replaced by a dummy node of its bounding size, joined by a dummy edge to the component's first
 * node. The core layouter lays out the reduced graph while a data provider marks the dummy nodes.
 * Each component is then shifted, and mirrored per axis, onto its dummy's position, and the dummy
 * edge and node are removed. Optionally the whole drawing is finally mirrored.
 */
using System;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Algorithms.Util;
using zaldaNia.jalsaTro.Util;
using zaldaNia.jalsaTro.Util.Geom;
using Rectangle = zaldaNia.jalsaTro.Util.Geom.Rectangle;

namespace zaldaNia.jalsaTro.Layout.Tree
{
    /// <summary>
    /// Lays out the larger components of a graph separately, replaces each by a
    /// dummy node, lays out the whole graph and then moves the components back
    /// into the place of their dummy nodes.
    /// </summary>
    public class TreeComponentLayouter : ICoreLayoutStage
    {
        /// <summary>
        /// Layouter for the reduced graph holding dummy nodes. The constructor does not set it, so
        /// it must be assigned through CoreLayouter.
        /// </summary>
        private ILayoutStage _coreLayouter;
        /// <summary>
        /// Layouter for single components, also used for the whole graph in the simple cases.
        /// </summary>
        private ILayoutStage _treeComponentCoreLayouter;
        /// <summary>
        /// When set, the final pass may mirror the entire layout.
        /// </summary>
        private bool _orientationOptimizationActive;

        /// <summary>
        /// Creates a new TreeComponentLayouter instance that uses the given layouter for the components.
        /// </summary>
        /// <param name="treeCoreLayouter">the core layouter for the components</param>
        public TreeComponentLayouter(ILayoutStage treeCoreLayouter)
        {
            _treeComponentCoreLayouter = treeCoreLayouter;
        }

        /// <summary>
        /// Only checks that both layouters are set. The graph itself is not inspected.
        /// </summary>
        public virtual bool CanLayout(LayoutGraph graph)
        {
            return _coreLayouter != null && _treeComponentCoreLayouter != null;
        }

        public virtual void PerformLayout(LayoutGraph graph)
        {
            // If one component already covers every node, no reduction is needed.
            NodeList[] components = TreeAlgorithms.GetPathDecomposition(graph);
            if(components.Length == 1 && components[0].Count == graph.NodeCount)
            {
                if(GraphPredicates.HasNoSelfLoops(graph))
                {
                    _treeComponentCoreLayouter.PerformLayout(graph);
                    return;
                }
                // Wraps the component layouter so that self-loops are handled around it.
                new SelfLoopLayouter(_treeComponentCoreLayouter).PerformLayout(graph);
                return;
            }
            if (GraphPredicates.IsOrientable(graph))
            {
                _treeComponentCoreLayouter.PerformLayout(graph);
                return;
            }

            // decompose the graph with all edges reversed
            IEdgeCursor ec = graph.CreateEdgeCursor();
            // Edges are reversed here and restored below, so the graph leaves this step with its
            // original directions.
            while(ec.Ok)
            {
                graph.ReverseEdge(ec.Edge);
                ec.Next();
            }

            // A second decomposition with all edges reversed, used only to test for the
            // single-component case.
            NodeList[] biconnectedComponents = TreeAlgorithms.GetPathDecomposition(graph);

            // now reverse the edges back
            ec = graph.CreateEdgeCursor();
            while(ec.Ok)
            {
                graph.ReverseEdge(ec.Edge);
                ec.Next();
            }

            if(biconnectedComponents.Length == 1
               && biconnectedComponents[0].Count == graph.NodeCount)
            {
                if (GraphPredicates.HasNoSelfLoops(graph))
                {
                    _treeComponentCoreLayouter.PerformLayout(graph);
                    return;
                }
                new SelfLoopLayouter(_treeComponentCoreLayouter).PerformLayout(graph);
                return;
            }
            // The hider records what it hides, so UnhideAll can restore the graph between the
            // phases.
            GraphHider hider = new GraphHider(graph);
            ISet dummyNodes = new NodeSet();
            // componentEdges[i] holds the edges belonging to components[i].
            EdgeList[] componentEdges = TreeAlgorithms.PartitionEdges(graph, components);
            IList nodeRects = new ObjectList();
            // Hides the whole graph so each component is laid out with only its own edges and
            // endpoints visible.
            hider.HideNodes();
            //during this step each larger component is laid out on its own
            //and replaced by a dummy node of its dimensions
            for(int i = 0; i < components.Length; ++i)
            {
                NodeList nodes = components[i];
                EdgeList edges = componentEdges[i];
                // Components of one or two nodes keep no dummy and are placed directly by the main
                // layout.
                if(nodes.Count > 2)
                {
                    GraphHider.UnhideEdgesAndEndpoints(graph, edges.Edges());
                    // Bounds are taken before the component layout and later serve as the dummy
                    // node's start location.
                    Rectangle bounds = graph.GetBounds();
                    _treeComponentCoreLayouter.PerformLayout(graph);

                    //calculate the dimensions of the component after layout
                    double minX = double.MaxValue, minY = minX;
                    double maxX = double.MinValue, maxY = maxX;
                    INodeCursor nc = nodes.Nodes();
                    nc.Next();
                    while(nc.Ok)
                    {
                        INodeLayout nodeLayout = graph.GetNodeLayout(nc.Node);
                        minX = Math.Min(minX, nodeLayout.X);
                        minY = Math.Min(minY, nodeLayout.Y);
                        maxX = Math.Max(maxX, nodeLayout.X + nodeLayout.Width);
                        maxY = Math.Max(maxY, nodeLayout.Y + nodeLayout.Height);
                        nc.Next();
                    }
                    // Bend points widen the box too, so the dummy node is large enough for the
                    // component's edge routes.
                    IEdgeCursor ce = edges.Edges();
                    while(ce.Ok)
                    {
                        IEdgeLayout points = graph.GetEdgeLayout(ce.Edge);
                        for(int j = 0; j < points.GetPointCount(); j++)
                        {
                            Point2D hp = points.GetPoint(j);
                            minX = Math.Min(minX, hp.XValue);
                            minY = Math.Min(minY, hp.YValue);
                            maxX = Math.Max(maxX, hp.XValue);
                            maxY = Math.Max(maxY, hp.YValue);
                        }
                        ce.Next();
                    }
                    // The dummy node gets the component's size. It is recorded in dummyNodes,
                    // which the data provider checks.
                    Node representative = graph.CreateNode();
                    dummyNodes.Add(representative);
                    INodeLayout niceRealizer = graph.GetNodeLayout(representative);
                    niceRealizer.SetSize(maxX - minX, maxY - minY);
                    niceRealizer.SetLocation(bounds.x, bounds.y);

                    // Ties the dummy to the component's first node. After the main layout this
                    // edge's geometry gives the position and the mirroring.
                    Edge niceEdge = graph.CreateEdge(nodes.FirstNode(), representative);
                    // Hides the component and then everything else, so the next component starts
                    // from an empty visible graph.
                    hider.HideNodes(nodes);
                    hider.HideNodes();

                    //hold the information about the component and its dimensions
                    DummyNodeInfo bean = new DummyNodeInfo();
                    bean.DummyEdge = niceEdge;
                    bean.DummyNode = representative;
                    // The component's own bounding box before it is moved. Its center is the
                    // reference for relocating nodes and bends.
                    bean.Bounds = new RectangleBase.Double(minX, minY, maxX - minX, maxY - minY);
                    bean.Component = nodes;
                    bean.ComponentEdges = componentEdges[i];
                    nodeRects.Add(bean); 
                }
            }
            // Unhides everything and then hides the component nodes, so the main layout sees dummy
            // nodes in their place.
            hider.UnhideAll();
            for(int j = 0; j < nodeRects.Count; j++)
            {
                DummyNodeInfo bean = (DummyNodeInfo) nodeRects.Get(j);
                INodeCursor nc = bean.Component.Nodes();
                nc.Next();
                while(nc.Ok)
                {
                    hider.HideNode(nc.Node);
                    nc.Next();
                }
            }
            // GetBool on this accessor is true exactly for the dummy nodes created above.
            IDataAccessor predicate = new DummyNodeSetProvider(dummyNodes);
            //do layout again with the dummy nodes in place of the components
            LayoutWithDummyNodeDp(graph, predicate);
            hider.UnhideAll();
            // Signed tallies weighted by component size: a mirrored component subtracts its node
            // count and any other adds it.
            int yOffset = 0;
            int xOffset = 0;
            for(int j = 0; j < nodeRects.Count; j++)
            {
                DummyNodeInfo bean = (DummyNodeInfo) nodeRects.Get(j);
                Edge matchEdge = bean.DummyEdge;
                // The dummy edge's source point is kept before the edge is removed, for reuse on
                // the component's edges.
                Point2D outerPoint = graph.GetEdgeLayout(matchEdge).SourcePoint;
                IEdgeLayout matchLayout = graph.GetEdgeLayout(matchEdge);
                bool xDiff;
                // xDiff is true when the segment from the target to the first bend (or to the
                // source, if there is no bend) is wider than it is tall.
                if(matchLayout.GetPointCount() > 0)
                {
                    Point2D targetPoint = graph.GetAbsoluteTargetPoint(matchEdge);
                    Point2D innerPoint = matchLayout.GetPoint(0);
                    xDiff =
                        Math.Abs(targetPoint.XValue - innerPoint.XValue) >
                        Math.Abs(targetPoint.YValue - innerPoint.YValue);
                }
                else
                {
                    Point2D targetPoint = graph.GetAbsoluteTargetPoint(matchEdge);
                    Point2D sourcePoint = graph.GetAbsoluteSourcePoint(matchEdge);
                    xDiff =
                        Math.Abs(targetPoint.XValue - sourcePoint.XValue) >
                        Math.Abs(targetPoint.YValue - sourcePoint.YValue);
                }

                INodeLayout representativeRect = graph.GetNodeLayout(bean.DummyNode);
                double cx = bean.Bounds.CenterX;
                double cy = bean.Bounds.CenterY;
                double rcx = representativeRect.X + representativeRect.Width / 2;
                double rcy = representativeRect.Y + representativeRect.Height / 2;
                INodeCursor nc = bean.Component.Nodes();
                //check also if component is mirrored
                bool mirrorX = graph.GetAbsoluteSourcePoint(matchEdge).XValue < graph.GetAbsoluteTargetPoint(matchEdge).XValue;
                bool mirrorY = graph.GetAbsoluteSourcePoint(matchEdge).YValue < graph.GetAbsoluteTargetPoint(matchEdge).YValue;
                graph.RemoveEdge(matchEdge);
                // For example, a mirrored five-node component and an unmirrored three-node one
                // leave xOffset at -2.
                xOffset += mirrorX ? -bean.Component.Count : bean.Component.Count;
                yOffset += mirrorY ? -bean.Component.Count : bean.Component.Count;
                nc.Next();
                while(nc.Ok)
                {
                    INodeLayout r = graph.GetNodeLayout(nc.Node);
                    double dx = r.X + r.Width / 2;
                    double dy = r.Y + r.Height / 2;
                    // Maps the node's center from the component box to the dummy's center. For
                    // example, with cx 50 and rcx 200, a center at 70 goes to 220, or to 180 when
                    // mirrored.
                    if(mirrorX)
                    {
                        dx = rcx - (dx - cx);
                    }
                    else
                    {
                        dx = rcx + (dx - cx);
                    }
                    if(mirrorY)
                    {
                        dy = rcy - (dy - cy);
                    }
                    else
                    {
                        dy = rcy + (dy - cy);
                    }
                    r.SetLocation(dx - r.Width / 2, dy - r.Height / 2);
                    nc.Next();
                }

                // Bend points get the same mapping. They are collected first and then written back
                // after ClearPoints.
                IList newPathPoints = new ObjectList(6);
                IEdgeCursor ece = bean.ComponentEdges.Edges();
                while(ece.Ok)
                {
                    newPathPoints.Clear();
                    IEdgeLayout re = graph.GetEdgeLayout(ece.Edge);
                    newPathPoints.Clear();
                    for(int k = 0; k < re.GetPointCount(); k++)
                    {
                        Point2D p = re.GetPoint(k);
                        double px = p.XValue;
                        double py = p.YValue;
                        if(mirrorX)
                        {
                            px = rcx - (px - cx);
                        }
                        else
                        {
                            px = rcx + (px - cx);
                        }
                        if(mirrorY)
                        {
                            py = rcy - (py - cy);
                        }
                        else
                        {
                            py = rcy + (py - cy);
                        }
                        newPathPoints.Add(new Point2D(px, py));
                    }
                    re.ClearPoints();
                    for(int k = 0; k < newPathPoints.Count; k++)
                    {
                        Point2D p = (Point2D) newPathPoints.Get(k);
                        re.AddPoint(p.XValue, p.YValue);
                    }
                    // Edges leaving the first node take over the dummy edge's source point, and
                    // their target point is negated on each mirrored axis.
                    if(ece.Edge.Source == bean.Component.FirstNode())
                    {
                        Point2D p = re.TargetPoint;
                        re.TargetPoint = new Point2D(mirrorX ? -p.XValue : p.XValue, mirrorY ? -p.YValue : p.YValue);
                        re.SourcePoint = outerPoint;
                        Point2D op = graph.GetAbsoluteTargetPoint(ece.Edge);
                        Point2D points = re.GetPointCount() > 0 ? re.GetPoint(0) : graph.GetAbsoluteSourcePoint(ece.Edge);
                        DoublyLinkedList newPoints = graph.GetFullPathPoints(ece.Edge);
                        // Inserts a corner point in front of the path. For example, a first point
                        // (10,0) and target (40,30) give (10,30) when xDiff is set, and (40,0)
                        // otherwise.
                        if(xDiff)
                        {
                            newPoints.AddFirst(new Point2D(points.XValue, op.YValue));
                        }
                        else
                        {
                            newPoints.AddFirst(new Point2D(op.XValue, points.YValue));
                        }
                        graph.SetPath(ece.Edge, newPoints);
                    }
                    else
                    {
                        // Other edges only have their source point negated on each mirrored axis.
                        Point2D p = re.SourcePoint;
                        re.SourcePoint = new Point2D(mirrorX ? -p.XValue : p.XValue, mirrorY ? -p.YValue : p.YValue);
                    }
                    ece.Next();
                }
                // Removing the dummy node restores the original node set.
                graph.RemoveNode(bean.DummyNode);
            }
            // Mirroring is done per axis, only when that axis's weighted tally is negative.
            if(OrientationOptimizationActive)
            {
                //mirror the whole layout if most components were mirrored
                if(xOffset < 0 || yOffset < 0)
                {
                    INodeCursor nc = graph.CreateNodeCursor();
                    while(nc.Ok)
                    {
                        Node node = nc.Node;
                        INodeLayout r = graph.GetNodeLayout(node);
                        if(xOffset < 0)
                        {
                            // Reflects the box about x = 0. For example, x 10 and width 20 become
                            // x -30, so [10,30] becomes [-30,-10].
                            r.SetLocation(-r.X - r.Width, r.Y);
                        }
                        if(yOffset < 0)
                        {
                            r.SetLocation(r.X, -r.Y - r.Height);
                        }
                        // Out-edges only, so each edge is handled once, at its source node.
                        IEdgeCursor outEdges = node.CreateOutEdgeCursor();
                        while(outEdges.Ok)
                        {
                            Edge edge = outEdges.Edge;
                            IEdgeLayout edgeLayout = graph.GetEdgeLayout(edge);
                            Point2D p = edgeLayout.SourcePoint;
                            edgeLayout.SourcePoint = new Point2D(xOffset < 0 ? -p.XValue : p.XValue, yOffset < 0 ? -p.YValue : p.YValue);
                            p = edgeLayout.TargetPoint;
                            edgeLayout.TargetPoint = new Point2D(xOffset < 0 ? -p.XValue : p.XValue, yOffset < 0 ? -p.YValue : p.YValue);
                            DoublyLinkedList edgePath = graph.GetFullPathPoints(edge);
                            for(LinkedNode aHead = edgePath.FirstCell; aHead != null; aHead = aHead.Previous())
                            {
                                Point2D pathPoint = (Point2D) aHead.Info;
                                aHead.Info = new Point2D(xOffset < 0 ? -pathPoint.XValue : pathPoint.XValue, yOffset < 0 ? -pathPoint.YValue : pathPoint.YValue);
                            }
                            graph.SetPath(edge, edgePath);
                            outEdges.Next();
                        }
                        nc.Next();
                    }
                }
            }
            nodeRects.Clear();
        }

        /// <summary>
        /// Lays out the graph with the core layouter while the given
        /// data accessor marks the dummy nodes.
        /// </summary>
        /// <param name="graph">the graph to be laid out</param>
        /// <param name="dummyDp">the accessor that marks the dummy nodes</param>
        protected virtual void LayoutWithDummyNodeDp(LayoutGraph graph, IDataAccessor dummyDp)
        {
            // The dummy-node accessor is registered under DummyNodeDpKey only for the duration of
            // the core layout and removed afterwards.
            ILayoutStage oldCore = CoreLayouter;
            graph.AddDataProvider(DummyNodeDpKey, dummyDp);
            oldCore.PerformLayout(graph);
            graph.RemoveDataProvider(DummyNodeDpKey);
        }

        /// <summary>
        /// the core layouter used for the graph with dummy nodes
        /// </summary>
        public virtual ILayoutStage CoreLayouter
        {
            get { return _coreLayouter; }
            set { _coreLayouter = value; }
        }

        /// <summary>
        /// the core layouter used for the components
        /// </summary>
        public virtual ILayoutStage TreeComponentCoreLayouter
        {
            get { return _treeComponentCoreLayouter; }
            set { _treeComponentCoreLayouter = value; }
        }

        /// <summary>
        /// Whether the whole layout is mirrored when most components were placed mirrored.
        /// </summary>
        public virtual bool OrientationOptimizationActive
        {
            get { return _orientationOptimizationActive; }
            set { _orientationOptimizationActive = value; }
        }

        /// <summary>
        /// Key under which the dummy-node accessor is registered during the core layout.
        /// </summary>
        public static readonly object DummyNodeDpKey = "y.layout.tree.TreeComponentLayouter.DUMMY_NODE_DPKEY";

        /// <summary>
        /// Everything needed to move a component back: its dummy node and edge, the bounds before
        /// relocation, and its nodes and edges.
        /// </summary>
        internal sealed class DummyNodeInfo
        {
            public Node DummyNode;
            public Edge DummyEdge;
            public RectangleBase Bounds;
            public NodeList Component;
            public EdgeList ComponentEdges;

            public DummyNodeInfo()
            {
            }
        }

        /// <summary>
        /// A boolean-only accessor: GetBool tests membership in the dummy set, and every other
        /// getter throws NotSupportedException.
        /// </summary>
        internal sealed class DummyNodeSetProvider : IDataAccessor
        {
            private ISet dummyNodes;

            internal DummyNodeSetProvider(ISet dummyNodes)
            {
                this.dummyNodes = dummyNodes;
            }

            public object Get(object dataHolder)
            {
                throw new NotSupportedException("Objects not supported!");
            }

            public bool GetBool(object dataHolder)
            {
                return dummyNodes.Contains(dataHolder);
            }

            public double GetDouble(object dataHolder)
            {
                throw new NotSupportedException("doubles not supported!");
            }

            public int GetInt(object dataHolder)
            {
                throw new NotSupportedException("ints not supported!");
            }
        }
    }
}
