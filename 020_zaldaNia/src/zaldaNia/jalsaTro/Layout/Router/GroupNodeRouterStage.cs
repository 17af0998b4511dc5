/*
 * Routes the edges of a grouped graph through an orthogonal edge router found in the delegating
 * chain. PerformLayout hides every group node, can add a loop edge for each group's border, and
 * routes the other edges once. It then brings group-node edges back in rounds; a round does not
 * show a group together with its ancestors or descendants. Each routed group end is moved onto a
 * small stub node, so the route survives the group being hidden again. At the end it restores the
 * original endpoints, the router scope and the selected-edges provider, and removes the temporary
 * nodes and maps. CanLayout runs the same pass through CoreLayouterSwapper, which asks the inner
 * CanLayout instead of routing.
 */
namespace zaldaNia.jalsaTro.Layout.Router
{
    using System;
    using zaldaNia.jalsaTro.Algorithms;
    using zaldaNia.jalsaTro.Algorithms.Geometry;
    using zaldaNia.jalsaTro.Algorithms.Util;
    using zaldaNia.jalsaTro.Layout;
    using zaldaNia.jalsaTro.Layout.Grouping;
    using zaldaNia.jalsaTro.Util;

    public class GroupNodeRouterStage : CoreDelegatingLayouter
    {
        /// <summary>
        /// Key under which the border-node map is published during a layout, only when border loops
        /// are built; PerformLayout removes it again before returning.
        /// </summary>
        internal static readonly object GroupBorderNodeDpKey = "GroupNodeRouterStage#GROUP_BORDER_NODE_DBKEY";
        internal bool HasRoutedEdges;
        /// <summary>
        /// When true, and the router's crossing cost is above zero, each group's border is added as
        /// a self-loop edge during routing. With a zero or negative crossing cost this setting has
        /// no effect.
        /// </summary>
        internal bool AllowCrossings = true;

        public GroupNodeRouterStage()
        {
        }

        /// <summary>
        /// FindEdgeRouter searches for the router starting from coreLayouter and following the
        /// chain below it.
        /// </summary>
        public GroupNodeRouterStage(ILayoutStage coreLayouter) : base(coreLayouter)
        {
        }

        /// <summary>
        /// Hooks a CoreLayouterSwapper into the chain and runs PerformLayout. Reaching the swapper then
        /// runs CanLayout on the inner layouter in place of routing, so the answer reflects the
        /// graph as this stage changes it. With no core layouter the result is always true.
        /// </summary>
        public override bool CanLayout(LayoutGraph graph)
        {
            if (CoreLayouter == null)
            {
                return true;
            }
            // The constructor installs the swapper as this stage's core layouter, so it must exist
            // before PerformLayout. Its CanLayout puts the previous layouter back, so it has to be
            // called afterwards even just to read the answer.
            GroupNodeRouterStage.CoreLayouterSwapper swapper = new GroupNodeRouterStage.CoreLayouterSwapper(this);
            // The swapper can be reached more than once, once per routing pass, and a single false
            // answer from the inner layouter makes the whole result false.
            this.PerformLayout(graph);
            return swapper.CanLayout(graph);
        }

        public override void PerformLayout(LayoutGraph graph)
        {
            // This is looked up before anything changes. A null here means there is no orthogonal
            // router in the chain, and the graph then goes to the core layouter untouched.
            OrthogonalEdgeRouter2 router = this.FindEdgeRouter();
            IDataAccessor groupNodes = graph.GetDataProvider(GroupingKeys.GroupDpKey);
            if (GroupHierarchy.IsFlat(graph) || router == null)
            {
                this.CoreLayouter.PerformLayout(graph);
                return;
            }

            // A local copy keeps the crossing-cost check from changing the field. For example,
            // AllowCrossings true with CrossingCost 0 skips border loops for this run only.
            bool allowCrossings = this.AllowCrossings;
            if (router.CrossingCost <= 0.0)
            {
                allowCrossings = false;
            }

            // These record the group node an edge pointed at before that end was moved to a stub.
            // A null entry means that end was never moved.
            IEdgeMap originalSources = graph.CreateEdgeMap();
            IEdgeMap originalTargets = graph.CreateEdgeMap();
            EdgeList groupEdges = new EdgeList();
            NodeList groupNodeList = new NodeList();
            INodeMap borderNodes = graph.CreateNodeMap();
            // The map is published only in this case. borderNodes itself is always created,
            // because both filters read it.
            if (allowCrossings)
            {
                graph.AddDataProvider(GroupBorderNodeDpKey, borderNodes);
            }
            GroupHierarchy hierarchy = new GroupHierarchy(graph);
            // Without this set, an edge reached from both of its ends, as between two group nodes,
            // would be listed twice in groupEdges.
            NodeSet seenEdges = new NodeSet();

            for (INodeCursor nc = graph.GetNodeCursor(); nc.Ok; nc.Next())
            {
                Node node = nc.Node;
                if (!groupNodes.GetBool(node))
                {
                    continue;
                }
                for (IEdgeCursor ec = node.CreateEdgeCursor(); ec.Ok; ec.Next())
                {
                    Edge edge = ec.Edge;
                    if (seenEdges.Add(edge))
                    {
                        groupEdges.Add(edge);
                    }
                }
                groupNodeList.Add(node);
                if (allowCrossings)
                {
                    // The border node is a square of the router's minimum distance, centered on
                    // the box corner (X, Y). Its self-loop bends through the other three corners,
                    // so the loop traces the box outline. A box at (0,0) sized 100x50 gives bends
                    // (100,0), (100,50) and (0,50).
                    Node borderNode = graph.CreateNode();
                    INodeLayout box = graph.GetLayout(node);
                    graph.SetSize(borderNode, router.MinimumDistance, router.MinimumDistance);
                    graph.SetCenter(borderNode, box.X, box.Y);
                    DoublyLinkedList points = new DoublyLinkedList();
                    points.Add(new Point2D(box.X + box.Width, box.Y));
                    points.Add(new Point2D(box.X + box.Width, box.Y + box.Height));
                    points.Add(new Point2D(box.X, box.Y + box.Height));
                    Edge loop = graph.CreateEdge(borderNode, borderNode);
                    graph.SetEdgeBends(loop, points);
                    borderNodes.SetBool(borderNode, true);
                }
                // Once hidden, graph.Contains reports false for the group; the rounds below use
                // that test to find which nodes and edges to bring back.
                graph.Hide(node);
            }

            // The caller's provider, selected nodes and scope are kept so the filters still honour
            // the caller's selection and the end of the method can restore them.
            object selectedEdgesKey = router.SelectedEdgesDpKey;
            IDataAccessor selectedEdges = graph.GetDataProvider(selectedEdgesKey);
            IDataAccessor selectedNodes = graph.GetDataProvider(router.SelectedNodesDpKey);
            RoutingScope scope = router.Scope;
            IDataAccessor filter = new SelectedEdgeFilter(scope, selectedEdges, selectedNodes, borderNodes);
            // The router is told to route only the edges the filter marks. The filter carries the
            // caller's scope, so the caller's selection still decides.
            router.Scope = RoutingScope.RouteSelectedEdges;
            graph.AddDataProvider(selectedEdgesKey, filter);
            this.CoreLayouter.PerformLayout(graph);
            // From here on the filter also demands a group-node end. Once both group ends of an
            // edge sit on stubs, that edge no longer qualifies in later passes.
            filter = new GroupAwareEdgeFilter(scope, selectedEdges, selectedNodes, borderNodes, groupNodes);
            graph.AddDataProvider(selectedEdgesKey, filter);

            // pendingEdges is a copy, so removing cells from it leaves groupEdges whole for the
            // final restore.
            EdgeList pendingEdges = new EdgeList(groupEdges.Edges());
            ISet blockedNodes = new NodeSet();
            EdgeList routableEdges = new EdgeList();
            // Each round picks edges, shows their ends and routes them. The blocked set is empty
            // when the first edge is looked at, so a round always takes at least one pending edge,
            // and the loop ends once none are left.
            while (true)
            {
                routableEdges.Clear();
                blockedNodes.Clear();
                for (LinkedNode cell = pendingEdges.FirstCell; cell != null; cell = cell.Previous())
                {
                    Edge edge = (Edge) cell.Info;
                    if (blockedNodes.Contains(edge.Source) || blockedNodes.Contains(edge.Target))
                    {
                        continue;
                    }
                    // An end not in the graph is a hidden group. Blocking its ancestors and
                    // descendants stops this round from showing two nested groups at once. The
                    // group itself is not blocked, so more edges at the same group can join the
                    // round.
                    if (!graph.Contains(edge.Source))
                    {
                        for (Node parent = hierarchy.GetParent(edge.Source); parent != null; parent = hierarchy.GetParent(parent))
                        {
                            blockedNodes.Add(parent);
                        }
                        blockedNodes.AddAll(hierarchy.GetDescendants(edge.Source));
                    }
                    if (!graph.Contains(edge.Target))
                    {
                        for (Node parent = hierarchy.GetParent(edge.Target); parent != null; parent = hierarchy.GetParent(parent))
                        {
                            blockedNodes.Add(parent);
                        }
                        blockedNodes.AddAll(hierarchy.GetDescendants(edge.Target));
                    }
                    routableEdges.Add(edge);
                    pendingEdges.RemoveCell(cell);
                }

                if (routableEdges.Empty)
                {
                    break;
                }

                // Ends and edges are reinserted only if hidden, since an end may be an ordinary
                // node or a group already shown for an earlier edge in this loop.
                for (IEdgeCursor ec = routableEdges.Edges(); ec.Ok; ec.Next())
                {
                    Edge edge = ec.Edge;
                    if (!graph.Contains(edge.Source))
                    {
                        graph.ReinsertNode(edge.Source);
                    }
                    if (!graph.Contains(edge.Target))
                    {
                        graph.ReinsertNode(edge.Target);
                    }
                    if (!graph.Contains(edge))
                    {
                        graph.ReinsertEdge(edge);
                    }
                }

                // This pass routes group edges only, as decided by GroupAwareEdgeFilter.
                this.CoreLayouter.PerformLayout(graph);

                // Each group end of an edge taken this round moves onto a new 5x5 stub placed at
                // that end of its route. The path is read before ChangeEdge and set again
                // afterwards, so the edge keeps the route just computed. A loop on one group gets
                // two separate stubs, the source stub first.
                for (IEdgeCursor ec = routableEdges.Edges(); ec.Ok; ec.Next())
                {
                    Edge edge = ec.Edge;
                    if (groupNodes.GetBool(edge.Source))
                    {
                        Node sourceStub = graph.CreateNode();
                        graph.SetSize(sourceStub, 5.0, 5.0);
                        DoublyLinkedList path = graph.GetFullPathPoints(edge);
                        graph.SetCenter(sourceStub, (Point2D) path.First);
                        Node source = edge.Source;
                        graph.ChangeEdge(edge, sourceStub, edge.Target);
                        graph.SetPath(edge, path);
                        originalSources.Set(edge, source);
                    }
                    if (groupNodes.GetBool(edge.Target))
                    {
                        Node targetStub = graph.CreateNode();
                        graph.SetSize(targetStub, 5.0, 5.0);
                        DoublyLinkedList path = graph.GetFullPathPoints(edge);
                        graph.SetCenter(targetStub, (Point2D) path.Last);
                        Node target = edge.Target;
                        graph.ChangeEdge(edge, edge.Source, targetStub);
                        graph.SetPath(edge, path);
                        originalTargets.Set(edge, target);
                    }
                }

                // Groups shown for this round are hidden again, so the next round starts with
                // every group hidden; routed edges stay visible through their stubs.
                for (INodeCursor nc = groupNodeList.Nodes(); nc.Ok; nc.Next())
                {
                    if (graph.Contains(nc.Node))
                    {
                        graph.Hide(nc.Node);
                    }
                }
            }

            // Every group comes back before any edge is reconnected to it.
            for (INodeCursor nc = groupNodeList.Nodes(); nc.Ok; nc.Next())
            {
                if (!graph.Contains(nc.Node))
                {
                    graph.ReinsertNode(nc.Node);
                }
            }

            // Each collected edge returns to its original ends and keeps its routed path. A stub
            // is removed only after ChangeEdge has detached it from the edge. A null map entry
            // means that end was an ordinary node and stays where it is.
            for (IEdgeCursor ec = groupEdges.Edges(); ec.Ok; ec.Next())
            {
                Edge edge = ec.Edge;
                Node source = (Node) originalSources.Get(edge);
                Node sourceStub = null;
                Node targetStub = null;
                if (source != null)
                {
                    sourceStub = edge.Source;
                }
                else
                {
                    source = edge.Source;
                }
                Node target = (Node) originalTargets.Get(edge);
                if (target != null)
                {
                    targetStub = edge.Target;
                }
                else
                {
                    target = edge.Target;
                }
                DoublyLinkedList path = graph.GetFullPathPoints(edge);
                graph.ChangeEdge(edge, source, target);
                graph.SetPath(edge, path);
                if (sourceStub != null)
                {
                    graph.RemoveNode(sourceStub);
                }
                if (targetStub != null && targetStub != sourceStub)
                {
                    graph.RemoveNode(targetStub);
                }
            }

            // Border nodes are removed once all routing passes are done.
            for (INodeCursor nc = graph.GetNodeCursor(); nc.Ok; nc.Next())
            {
                if (borderNodes.GetBool(nc.Node))
                {
                    graph.RemoveNode(nc.Node);
                }
            }

            // Restores the caller's scope and, if there was one, the caller's selected-edges
            // provider; otherwise the key is left without a provider.
            router.Scope = scope;
            graph.RemoveDataProvider(selectedEdgesKey);
            if (allowCrossings)
            {
                graph.RemoveDataProvider(GroupBorderNodeDpKey);
            }
            if (selectedEdges != null)
            {
                graph.AddDataProvider(selectedEdgesKey, selectedEdges);
            }
            // Only the maps and the hierarchy created in this method are disposed here.
            graph.DisposeEdgeMap(originalSources);
            graph.DisposeEdgeMap(originalTargets);
            graph.DisposeNodeMap(borderNodes);
            hierarchy.Dispose();
        }

        /// <summary>
        /// Walks only ICoreLayoutStage links, so the router must be a delegating layouter itself
        /// and be reachable through that chain.
        /// </summary>
        internal virtual OrthogonalEdgeRouter2 FindEdgeRouter()
        {
            ILayoutStage layouter = this.CoreLayouter;
            while (layouter is ICoreLayoutStage)
            {
                // The first router found going down the chain is the one used.
                if (layouter is OrthogonalEdgeRouter2)
                {
                    return (OrthogonalEdgeRouter2) layouter;
                }
                layouter = ((ICoreLayoutStage) layouter).CoreLayouter;
            }
            return null;
        }

        /// <summary>
        /// Stands in for the owner's core layouter while CanLayout runs. The constructor wraps the
        /// owner's current core layouter and installs itself in its place. PerformLayout asks the
        /// wrapped layouter CanLayout instead of laying out, and CanLayout unhooks the swapper and
        /// reports whether every check passed.
        /// </summary>
        internal class CoreLayouterSwapper : CoreDelegatingLayouter
        {
            internal ILayoutStage previousLayouter;
            internal ICoreLayoutStage stage;
            /// <summary>
            /// Starts true and can only become false, so one failed check in any pass decides the
            /// answer.
            /// </summary>
            internal bool routingSucceeded = true;

            internal CoreLayouterSwapper(ICoreLayoutStage owner)
            {
                this.stage = owner;
                this.previousLayouter = owner.CoreLayouter;
                this.CoreLayouter = this.previousLayouter;
                owner.CoreLayouter = this;
            }

            public override bool CanLayout(LayoutGraph graph)
            {
                // After this the owner's chain is as it was before the swapper was built.
                this.stage.CoreLayouter = this.previousLayouter;
                return this.routingSucceeded;
            }

            public override void PerformLayout(LayoutGraph graph)
            {
                // Nothing is routed here, so the graph keeps whatever paths its edges already had.
                if (!this.CoreLayouter.CanLayout(graph))
                {
                    this.routingSucceeded = false;
                }
            }
        }

        /// <summary>
        /// Filter for the first pass, applying the caller's scope. With RouteSelectedEdges only
        /// selected edges pass. With RouteEdgesAtSelectedNodes an edge passes when either end is
        /// selected, and the border check is skipped. In all other cases, including selected edges,
        /// an edge passes unless its source is a border node, which keeps border loops from being
        /// routed.
        /// </summary>
        private sealed class SelectedEdgeFilter : DataAccessor
        {
            private readonly RoutingScope scope;
            private readonly IDataAccessor selectedEdges;
            private readonly IDataAccessor selectedNodes;
            private readonly INodeMap borderNodes;

            public SelectedEdgeFilter(RoutingScope scope, IDataAccessor selectedEdges, IDataAccessor selectedNodes, INodeMap borderNodes)
            {
                this.scope = scope;
                this.selectedEdges = selectedEdges;
                this.selectedNodes = selectedNodes;
                this.borderNodes = borderNodes;
            }

            public override bool GetBool(object o)
            {
                Edge edge = (Edge) o;
                if (this.scope == RoutingScope.RouteSelectedEdges && !this.selectedEdges.GetBool(edge))
                {
                    return false;
                }
                if (this.scope == RoutingScope.RouteEdgesAtSelectedNodes)
                {
                    return this.selectedNodes.GetBool(edge.Source) || this.selectedNodes.GetBool(edge.Target);
                }
                return !this.borderNodes.GetBool(edge.Source);
            }
        }

        /// <summary>
        /// Filter for the group rounds. It makes the same scope tests as SelectedEdgeFilter, and an
        /// edge must also have an end that groupNodes marks. For example, a selected edge from an
        /// ordinary node to a group passes, but fails once its group end sits on a stub that
        /// groupNodes does not mark.
        /// </summary>
        private sealed class GroupAwareEdgeFilter : DataAccessor
        {
            private readonly RoutingScope scope;
            private readonly IDataAccessor selectedEdges;
            private readonly IDataAccessor selectedNodes;
            private readonly INodeMap borderNodes;
            private readonly IDataAccessor groupNodes;

            public GroupAwareEdgeFilter(RoutingScope scope, IDataAccessor selectedEdges, IDataAccessor selectedNodes, INodeMap borderNodes, IDataAccessor groupNodes)
            {
                this.scope = scope;
                this.selectedEdges = selectedEdges;
                this.selectedNodes = selectedNodes;
                this.borderNodes = borderNodes;
                this.groupNodes = groupNodes;
            }

            public override bool GetBool(object o)
            {
                Edge edge = (Edge) o;
                if (this.scope == RoutingScope.RouteSelectedEdges && !this.selectedEdges.GetBool(edge))
                {
                    return false;
                }
                if (this.scope == RoutingScope.RouteEdgesAtSelectedNodes)
                {
                    if (!this.selectedNodes.GetBool(edge.Source) && !this.selectedNodes.GetBool(edge.Target))
                    {
                        return false;
                    }
                }
                else if (this.borderNodes.GetBool(edge.Source))
                {
                    return false;
                }
                return this.groupNodes.GetBool(edge.Source) || this.groupNodes.GetBool(edge.Target);
            }
        }
    }
}
