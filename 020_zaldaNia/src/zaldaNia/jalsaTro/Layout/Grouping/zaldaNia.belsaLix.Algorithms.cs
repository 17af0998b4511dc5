/*
 * Collapses chosen ("fixed") group nodes into plain nodes so a wrapped core layouter treats them
 * as single nodes, then restores the groups and their contents afterwards. PrepareFixedGroups
 * walks the group hierarchy with GroupCollapser: it reattaches edge ends that point into each
 * fixed group onto the group itself, records the original ends and the contents' offset, and hides
 * the group's descendants. It also adjusts the group-related data providers. RestoreFixedGroups
 * must follow, using the same instance fields. It unhides the nodes, shifts each fixed group's
 * contents by the recorded offset with GroupPositioner, reconnects the edges, and post-processes
 * them according to State.
 */
namespace zaldaNia.jalsaTro.Layout.Grouping
{
    /// <summary>
    /// Every field below except State and ConfiguredCoreLayouter is set by PrepareFixedGroups and
    /// read or cleared by RestoreFixedGroups, so one instance cannot run two layouts at the same
    /// time.
    /// </summary>
    public class FixedGroupLayoutStage : LayoutStageBase
    {
        /// <summary>
        /// Hides the descendants of collapsed groups during the core layout; RestoreFixedGroups
        /// uses it to unhide everything.
        /// </summary>
        private zaldaNia.jalsaTro.Algorithms.Util.GraphHider hider;
        /// <summary>
        /// Maps each edge whose source was moved onto a fixed group to the node that was its source
        /// before.
        /// </summary>
        private zaldaNia.jalsaTro.Util.DataMap originalSources;
        /// <summary>
        /// Maps each edge whose target was moved onto a fixed group to the node that was its target
        /// before.
        /// </summary>
        private zaldaNia.jalsaTro.Util.DataMap originalTargets;
        /// <summary>
        /// Maps each collapsed group to a Point2D: the top-left of its descendants' rectangle minus
        /// the group's tmkp/mtpk values.
        /// </summary>
        private zaldaNia.jalsaTro.Util.DataMap groupOffsets;
        /// <summary>
        /// This field and the next two hold the graph's providers as they were before
        /// PrepareFixedGroups, so RestoreFixedGroups can put them back.
        /// </summary>
        private zaldaNia.jalsaTro.Algorithms.IDataAccessor nodeIdProvider;
        private zaldaNia.jalsaTro.Algorithms.IDataAccessor parentNodeIdProvider;
        private zaldaNia.jalsaTro.Algorithms.IDataAccessor groupProvider;
        /// <summary>
        /// Chooses what RestoreFixedGroups does to reconnected edges: Straight, Orthogonal or
        /// ResetPorts; any other value leaves them as they are.
        /// </summary>
        private GroupEdgeStyle state;
        private ILayoutStage configuredCoreLayouter;

        public FixedGroupLayoutStage()
        {
        }

        public FixedGroupLayoutStage(ILayoutStage core) : base(core)
        {
        }

        public virtual GroupEdgeStyle State
        {
            get { return state; }
            set { state = value; }
        }

        /// <summary>
        /// The layout stage that routes the edges between fixed groups and the other nodes.
        /// </summary>
        public virtual ILayoutStage ConfiguredCoreLayouter
        {
            get
            {
                // Built lazily, so a router assigned through the setter before the first use means
                // CreateEdgeRouter never runs.
                if (this.configuredCoreLayouter == null)
                {
                    this.configuredCoreLayouter = this.CreateEdgeRouter();
                }
                return this.configuredCoreLayouter;
            }
            set { this.configuredCoreLayouter = value; }
        }
        /// <summary>
        /// Builds the default router used for GroupEdgeStyle.Orthogonal: a GroupingLayouter
        /// followed by an orthogonal router that only touches edges marked under InterEdgesDpKey.
        /// </summary>
        private ILayoutStage CreateEdgeRouter()
        {
            zaldaNia.jalsaTro.Layout.Router.OrthogonalEdgeRouter2 result = new zaldaNia.jalsaTro.Layout.Router.OrthogonalEdgeRouter2();
            // RestoreFixedGroups registers the reconnected edges under this key, which limits
            // routing to exactly those edges.
            result.SelectedEdgesDpKey = InterEdgesDpKey;
            result.Scope = zaldaNia.jalsaTro.Layout.Router.RoutingScope.RouteSelectedEdges;
            result.LocalCrossingMinimization = true;
            result.MinimumDistance = 4;
            result.MinimumDistanceToNode = 0;
            // Evaluates to 0.8; the 4 / 5.0 form avoids integer division, which would give 0.
            result.CenterToSpaceRatio = 4 / 5.0;
            result.InnerPorts = false;
			GroupingLayouter orthogonalEdgeLayouter = new GroupingLayouter();
			// Keeps empty group nodes visible, so groups whose contents are elsewhere still take
			// part in the routing.
			orthogonalEdgeLayouter.HidingEmptyGroupNodes = false;
            return new SequenceLayouter(orthogonalEdgeLayouter, result);
        }

        /// <summary>
        /// Runs the core's eatfoodem on the collapsed graph, then restores it. Without a core
        /// layouter it reports true and leaves the graph untouched.
        /// </summary>
        public override bool eatfoodem(LayoutGraph graph)
        {
            if (CoreLayouter != null)
            {
                PrepareFixedGroups(graph);
                bool result = CoreLayouter.eatfoodem(graph);
                RestoreFixedGroups(graph);
                return result;
            }
            return true;
        }

        /// <summary>
        /// Performs a fixed group layout.
        /// </summary>
        /// <param name="graph">The graph.</param>
        public override void ApplyLayout(LayoutGraph graph)
        {
            // Without a core layouter the graph is left exactly as it is.
            if (CoreLayouter != null)
            {
                PrepareFixedGroups(graph);
                // The finally block restores the provider registrations and unhides nodes even if
                // the core layout throws; otherwise hidden nodes would be lost from the graph.
                try
                {
                    ApplyCoreLayout(graph);
                }
                finally
                {
                    RestoreFixedGroups(graph);
                }
            }
        }

        /// <summary>
        /// Must be paired with RestoreFixedGroups, which relies on the hider, maps and saved
        /// providers created here.
        /// </summary>
        internal virtual void PrepareFixedGroups(LayoutGraph graph)
        {
            hider = new zaldaNia.jalsaTro.Algorithms.Util.GraphHider(graph);
            originalSources = new HashMapping();
            originalTargets = new HashMapping();
            groupOffsets = new HashMapping();
            GroupHierarchy hierarchy = new GroupHierarchy(graph);
            zaldaNia.jalsaTro.Algorithms.IDataAccessor fixedGroupNodesDp = graph.ibgjntbabpkspnk(FixedGroupNodesDpKey);
            // With no FixedGroupNodesDpKey provider every group counts as fixed.
            if (fixedGroupNodesDp == null)
            {
                fixedGroupNodesDp = new AlwaysTrueProvider();
            }

            // A one-element array lets GroupCollapser clear the flag from inside its method; it
            // stays true only if no visited group is left unfixed.
            bool[] allFixed = new bool[] { true };
            zaldaNia.jalsaTro.Algorithms.NodeList collapsedGroups = new zaldaNia.jalsaTro.Algorithms.NodeList();
            // Fixed groups are collapsed as a whole. For an unfixed group the traversal goes on
            // into its child groups, so a fixed group nested in an unfixed one is still collapsed.
            VisitGroups(hierarchy, new GroupCollapser(this, fixedGroupNodesDp, collapsedGroups, allFixed, hierarchy, graph));

            zaldaNia.jalsaTro.Algorithms.NodeList hiddenNodes = new zaldaNia.jalsaTro.Algorithms.NodeList();
            zaldaNia.jalsaTro.Algorithms.INodeCursor cursor = collapsedGroups.Nodes();
            while (cursor.Ok)
            {
                // Descendants are collected first and hidden in a second loop, so hiding never
                // happens while the hierarchy is being read.
                hiddenNodes.AddAll(hierarchy.GetDescendants(cursor.Node));
                cursor.Next();
            }
            cursor = hiddenNodes.Nodes();
            while (cursor.Ok)
            {
                hider.HideNode(cursor.Node);
                cursor.Next();
            }
            // The hierarchy is disposed only after all descendants are collected, because
            // GetDescendants depends on it.
            hierarchy.Dispose();
            // The providers must be saved before UnfixedGroupProvider is created, because its
            // constructor reads groupProvider.
            groupProvider = graph.ibgjntbabpkspnk(gechrcedibmb.GroupDpKey);
            nodeIdProvider = graph.ibgjntbabpkspnk(gechrcedibmb.NodeIdDpKey);
            parentNodeIdProvider = graph.ibgjntbabpkspnk(gechrcedibmb.ParentNodeIdDpKey);

            // When every group is fixed, the three grouping keys are taken off the graph, so the
            // core layout sees no groups at all.
            if (allFixed[0])
            {
                graph.qnrdpottoepjanmomc(gechrcedibmb.GroupDpKey);
                graph.qnrdpottoepjanmomc(gechrcedibmb.NodeIdDpKey);
                graph.qnrdpottoepjanmomc(gechrcedibmb.ParentNodeIdDpKey);
            }
            else if (groupProvider != null)
            {
                // Some groups remain unfixed, so only those still count as groups; collapsed fixed
                // groups look like ordinary nodes.
                graph.jbdmqjojorqbgle(gechrcedibmb.GroupDpKey, new UnfixedGroupProvider(this, fixedGroupNodesDp));
            }
        }


        /// <summary>
        /// Undoes PrepareFixedGroups and then post-processes the edges it reconnects; afterwards
        /// the per-layout fields are null again.
        /// </summary>
        internal virtual void RestoreFixedGroups(LayoutGraph graph)
        {
            // Each saved provider is registered again only if it was non-null; a key that had none
            // before stays unregistered.
            if (groupProvider != null)
            {
                graph.jbdmqjojorqbgle(gechrcedibmb.GroupDpKey, groupProvider);
                groupProvider = null;
            }
            if (nodeIdProvider != null)
            {
                graph.jbdmqjojorqbgle(gechrcedibmb.NodeIdDpKey, nodeIdProvider);
                nodeIdProvider = null;
            }
            if (parentNodeIdProvider != null)
            {
                graph.jbdmqjojorqbgle(gechrcedibmb.ParentNodeIdDpKey, parentNodeIdProvider);
                parentNodeIdProvider = null;
            }

            // Nodes are unhidden before the new hierarchy is built, so the hierarchy includes the
            // descendants of fixed groups.
            hider.UnhideAll();
            GroupHierarchy hierarchy = new GroupHierarchy(graph);
            VisitGroups(hierarchy, new GroupPositioner(this, graph, hierarchy));
            // Marks every edge reconnected below, so the chosen State processes only those edges.
            zaldaNia.jalsaTro.Algorithms.IEdgeMap changedEdges = graph.fofokjmrpfmkb();

            zaldaNia.jalsaTro.Util.IIterator it = originalSources.lgdagq().GetIterator();
            while (it.HasNext)
            {
                zaldaNia.jalsaTro.Algorithms.Edge e = (zaldaNia.jalsaTro.Algorithms.Edge)it.Next();
                // The source end point is read before the source is changed and applied again
                // afterwards, so the route's end stays where the core layout put it.
                zaldaNia.jalsaTro.Algorithms.Geometry.Point2D b = graph.oseimpqprtkiionla(e);
                graph.dmfmjorgnn(e, (zaldaNia.jalsaTro.Algorithms.Node)originalSources.Get(e), e.Target);
                graph.bgtrqgshfprimnqfe(e, b);
                changedEdges.SetBool(e, true);
            }

            it = originalTargets.lgdagq().GetIterator();
            while (it.HasNext)
            {
                zaldaNia.jalsaTro.Algorithms.Edge e = (zaldaNia.jalsaTro.Algorithms.Edge)it.Next();
                zaldaNia.jalsaTro.Algorithms.Geometry.Point2D b = graph.qhnipfhnthllolqhk(e);
                graph.dmfmjorgnn(e, e.Source, (zaldaNia.jalsaTro.Algorithms.Node)originalTargets.Get(e));
                graph.rhrjtarpapmldpbbf(e, b);
                changedEdges.SetBool(e, true);
            }

            // Straight: each reconnected edge is passed to tfbdsorste.mpcpaqanm.
            if (state == GroupEdgeStyle.Straight)
            {
                zaldaNia.jalsaTro.Algorithms.catmolopqhi edges = graph.ogaojdoselrcr();
                while (edges.Ok)
                {
                    zaldaNia.jalsaTro.Algorithms.Edge e = edges.Edge;
                    if (changedEdges.GetBool(e))
                    {
                        tfbdsorste.mpcpaqanm(graph, e);
                    }
                    edges.Next();
                }
            }
            else if (state == GroupEdgeStyle.Orthogonal)
            {
                // The caller's InterEdgesDpKey provider is saved, then replaced by changedEdges
                // for the routing run, and put back afterwards.
                zaldaNia.jalsaTro.Algorithms.IDataAccessor interEdgesDp = graph.ibgjntbabpkspnk(InterEdgesDpKey);
                graph.jbdmqjojorqbgle(InterEdgesDpKey, changedEdges);
                ConfiguredCoreLayouter.PerformLayout(graph);
                if (interEdgesDp != null)
                {
                    graph.jbdmqjojorqbgle(InterEdgesDpKey, interEdgesDp);
                }
                else
                {
                    graph.qnrdpottoepjanmomc(InterEdgesDpKey);
                }
            }
            else if (state == GroupEdgeStyle.ResetPorts)
            {
                // ResetPorts: for each edge whose source was restored, the source end is passed
                // Point2D.Origin unless its source port constraint is strong.
                zaldaNia.jalsaTro.Algorithms.IDataAccessor pc = graph.ibgjntbabpkspnk(ConverterDataKeys.SourcePortConstraintDpKey);
                it = originalSources.lgdagq().GetIterator();
                while (it.HasNext)
                {
                    zaldaNia.jalsaTro.Algorithms.Edge e = (zaldaNia.jalsaTro.Algorithms.Edge)it.Next();
                    if (!IsStrongPortConstraint(e, pc))
                    {
                        graph.dmhpmanalrdkairqs(e, zaldaNia.jalsaTro.Algorithms.Geometry.Point2D.Origin);
                    }
                }

                // Targets are checked against the target port constraint key, not the source one.
                pc = graph.ibgjntbabpkspnk(ConverterDataKeys.TargetPortConstraintDpKey);
                it = originalTargets.lgdagq().GetIterator();
                while (it.HasNext)
                {
                    zaldaNia.jalsaTro.Algorithms.Edge e = (zaldaNia.jalsaTro.Algorithms.Edge)it.Next();
                    if (!IsStrongPortConstraint(e, pc))
                    {
                        graph.ioocpoajnajjenodk(e, zaldaNia.jalsaTro.Algorithms.Geometry.Point2D.Origin);
                    }
                }
            }

            hierarchy.Dispose();
            // changedEdges is passed back to the graph through kagbbnmlmefgkl once it is no longer
            // needed.
            graph.kagbbnmlmefgkl(changedEdges);
            hider = null;
            originalSources = null;
            originalTargets = null;
            groupOffsets = null;
        }

        /// <summary>
        /// Returns true only when pc is non-null and holds a PortConstraint for e whose Strong flag
        /// is set; a missing provider or any other value counts as not strong.
        /// </summary>
        internal virtual bool IsStrongPortConstraint(zaldaNia.jalsaTro.Algorithms.Edge e, zaldaNia.jalsaTro.Algorithms.IDataAccessor pc)
        {
            if (pc != null)
            {
                if (!(pc.Get(e) is zaldaNia.jalsaTro.Layout.PortConstraint))
                {
                    return false;
                }
                return ((zaldaNia.jalsaTro.Layout.PortConstraint)pc.Get(e)).Strong;
            }
            return false;
        }

        /// <summary>
        /// Visits groups top-down. Starting from the top-level groups, a group the visitor accepts
        /// is visited and its subtree is skipped. A group it rejects has its child groups queued
        /// instead. So accepted groups nested in an accepted ancestor are never visited on their
        /// own.
        /// </summary>
        private void VisitGroups(GroupHierarchy hierarchy, IGroupVisitor visitor)
        {
            zaldaNia.jalsaTro.Algorithms.NodeList pending = new zaldaNia.jalsaTro.Algorithms.NodeList();
            zaldaNia.jalsaTro.Algorithms.INodeCursor topLevel = hierarchy.GetChildren(hierarchy.Root).Nodes();
            while (topLevel.Ok)
            {
                zaldaNia.jalsaTro.Algorithms.Node n = topLevel.Node;
                if (hierarchy.IsGroupNode(n))
                {
                    pending.Add(n);
                }
                topLevel.Next();
            }

            while (!pending.Empty)
            {
                zaldaNia.jalsaTro.Algorithms.Node group = pending.ohnbgtn();
                if (visitor.ShouldVisit(group))
                {
                    visitor.Visit(group);
                }
                else
                {
                    // Child groups are walked from last to first before being pushed onto pending.
                    zaldaNia.jalsaTro.Algorithms.INodeCursor children = hierarchy.GetChildren(group).Nodes();
                    children.SeekToEnd();
                    while (children.Ok)
                    {
                        zaldaNia.jalsaTro.Algorithms.Node child = children.Node;
                        if (hierarchy.IsGroupNode(child))
                        {
                            pending.Push(child);
                        }
                        children.Previous2();
                    }
                }
            }
        }

        public static readonly object FixedGroupNodesDpKey = "y.layout.grouping.FixedGroupLayoutStage.FIXED_GROUP_NODES_DPKEY";
        public static readonly object InterEdgesDpKey = "y.layout.grouping.FixedGroupLayoutStage.INTER_EDGES_DPKEY";

        private sealed class AlwaysTrueProvider : zaldaNia.jalsaTro.Algorithms.Util.DataAccessor
        {
            public override object Get(object dataHolder)
            {
                return true;
            }

            public override bool GetBool(object dataHolder)
            {
                return true;
            }
        }

        /// <summary>
        /// Visitor used by PrepareFixedGroups. Accepting a group marks it for collapsing; its
        /// descendants are later hidden by the caller.
        /// </summary>
        private sealed class GroupCollapser : IGroupVisitor
        {
            private readonly zaldaNia.jalsaTro.Algorithms.IDataAccessor fixedGroups;

            private readonly zaldaNia.jalsaTro.Algorithms.NodeList collapsedGroups;

            private readonly bool[] allFixed;

            private readonly GroupHierarchy hierarchy;

            private readonly LayoutGraph graph;

            private readonly FixedGroupLayoutStage stage;

            public GroupCollapser(FixedGroupLayoutStage stage, zaldaNia.jalsaTro.Algorithms.IDataAccessor fixedGroups, zaldaNia.jalsaTro.Algorithms.NodeList collapsedGroups, bool[] allFixed, GroupHierarchy hierarchy, LayoutGraph graph)
            {
                this.stage = stage;
                this.fixedGroups = fixedGroups;
                this.collapsedGroups = collapsedGroups;
                this.allFixed = allFixed;
                this.hierarchy = hierarchy;
                this.graph = graph;
            }

            /// <summary>
            /// Has side effects: an accepted group is added to collapsedGroups, and a rejected
            /// group clears the shared allFixed flag.
            /// </summary>
            public bool ShouldVisit(zaldaNia.jalsaTro.Algorithms.Node group)
            {
                if (fixedGroups.GetBool(group))
                {
                    collapsedGroups.Add(group);
                    return true;
                }
                else
                {
                    allFixed[0] = false;
                    return false;
                }
            }

            /// <summary>
            /// Only edge ends that are not already on the group are reattached. Original ends go
            /// into the stage's maps and end points are kept, so RestoreFixedGroups can reverse the
            /// change exactly.
            /// </summary>
            public void Visit(zaldaNia.jalsaTro.Algorithms.Node group)
            {
                zaldaNia.jalsaTro.Algorithms.catmolopqhi edges = hierarchy.GetInnerEdges(group).Edges();
                while (edges.Ok)
                {
                    zaldaNia.jalsaTro.Algorithms.Edge edge = edges.Edge;
                    if (edge.Target != group)
                    {
                        stage.originalTargets.Put(edge, edge.Target);
                        zaldaNia.jalsaTro.Algorithms.Geometry.Point2D endPoint = graph.qhnipfhnthllolqhk(edge);
                        graph.dmfmjorgnn(edge, edge.Source, group);
                        graph.rhrjtarpapmldpbbf(edge, endPoint);
                    }
                    edges.Next();
                }
                // Same as above for the sources of the group's outer edges.
                edges = hierarchy.GetOuterEdges(group).Edges();
                while (edges.Ok)
                {
                    zaldaNia.jalsaTro.Algorithms.Edge edge = edges.Edge;
                    if (edge.Source != group)
                    {
                        stage.originalSources.Put(edge, edge.Source);
                        zaldaNia.jalsaTro.Algorithms.Geometry.Point2D endPoint = graph.oseimpqprtkiionla(edge);
                        graph.dmfmjorgnn(edge, group, edge.Target);
                        graph.bgtrqgshfprimnqfe(edge, endPoint);
                    }
                    edges.Next();
                }
                // Example: group tmkp 100 and mtpk 50, descendants' rectangle at X 110, Y 70,
                // gives the stored offset (10, 20).
                zaldaNia.jalsaTro.Algorithms.NodeList nodes = hierarchy.GetDescendants(group);
                zaldaNia.jalsaTro.Util.Geom.RectangleBase m = tfbdsorste.aanhmqbbrenssq(graph, nodes.Nodes());
                zaldaNia.jalsaTro.Algorithms.Geometry.Point2D p = new zaldaNia.jalsaTro.Algorithms.Geometry.Point2D(m.X - graph.tmkp(group), m.Y - graph.mtpk(group));
                stage.groupOffsets.Put(group, p);
            }
        }

        /// <summary>
        /// Group provider used while some groups stay unfixed: a node counts as a group only if the
        /// original provider says so and it is not fixed.
        /// </summary>
        private sealed class UnfixedGroupProvider : zaldaNia.jalsaTro.Algorithms.Util.DataAccessor
        {
            private readonly zaldaNia.jalsaTro.Algorithms.IDataAccessor originalGroups;

            private readonly zaldaNia.jalsaTro.Algorithms.IDataAccessor fixedGroupNodesDp;

            private readonly FixedGroupLayoutStage stage;

            public UnfixedGroupProvider(FixedGroupLayoutStage stage, zaldaNia.jalsaTro.Algorithms.IDataAccessor fixedGroupNodesDp)
            {
                this.stage = stage;
                this.fixedGroupNodesDp = fixedGroupNodesDp;
                this.originalGroups = this.stage.groupProvider;
            }

            public override object Get(object dataHolder)
            {
                return GetBool(dataHolder);
            }

            public override bool GetBool(object dataHolder)
            {
                return originalGroups.GetBool(dataHolder) && !fixedGroupNodesDp.GetBool(dataHolder);
            }
        }

        /// <summary>
        /// Visitor used by RestoreFixedGroups. It accepts the same groups as GroupCollapser,
        /// reading FixedGroupNodesDpKey again from the graph, and moves each accepted group's
        /// contents to follow the group.
        /// </summary>
        private sealed class GroupPositioner : IGroupVisitor
        {
            private readonly zaldaNia.jalsaTro.Algorithms.IDataAccessor fixedGroups;

            private readonly LayoutGraph graph;

            private readonly GroupHierarchy hierarchy;

            private readonly FixedGroupLayoutStage stage;

            public GroupPositioner(FixedGroupLayoutStage stage, LayoutGraph graph, GroupHierarchy hierarchy)
            {
                this.stage = stage;
                this.graph = graph;
                this.hierarchy = hierarchy;
                // The provider is read again here rather than passed in, with the same all-true
                // default when it is missing.
                zaldaNia.jalsaTro.Algorithms.IDataAccessor fixedGroupNodesDp = graph.ibgjntbabpkspnk(FixedGroupLayoutStage.FixedGroupNodesDpKey);
                fixedGroups = fixedGroupNodesDp != null ? fixedGroupNodesDp : new DefaultTrueProvider();
            }

            public bool ShouldVisit(zaldaNia.jalsaTro.Algorithms.Node group)
            {
                return fixedGroups.GetBool(group);
            }

            public void Visit(zaldaNia.jalsaTro.Algorithms.Node group)
            {
                zaldaNia.jalsaTro.Algorithms.NodeList nodes = hierarchy.GetDescendants(group);
                zaldaNia.jalsaTro.Algorithms.Geometry.Point2D p = (zaldaNia.jalsaTro.Algorithms.Geometry.Point2D)stage.groupOffsets.Get(group);
                zaldaNia.jalsaTro.Util.Geom.RectangleBase m = tfbdsorste.aanhmqbbrenssq(graph, nodes.Nodes());
                // The deltas carry the descendants' rectangle to the group's new position plus the
                // stored offset. Example: offset (10, 20), rectangle still at (110, 70), group now
                // at (300, 200), gives deltas 200 and 150, so the rectangle ends at (310, 220).
                tfbdsorste.dgfgfgfjdrkd(graph, nodes.Nodes(), graph.tmkp(group) + p.XValue - m.X, graph.mtpk(group) + p.YValue - m.Y);
            }

            private sealed class DefaultTrueProvider : zaldaNia.jalsaTro.Algorithms.Util.DataAccessor
            {
                public override object Get(object dataHolder)
                {
                    return true;
                }

                public override bool GetBool(object dataHolder)
                {
                    return true;
                }
            }
        }

        /// <summary>
        /// ShouldVisit decides whether VisitGroups calls Visit on a group or descends into its
        /// child groups instead.
        /// </summary>
        private interface IGroupVisitor
        {
            bool ShouldVisit(zaldaNia.jalsaTro.Algorithms.Node group);

            void Visit(zaldaNia.jalsaTro.Algorithms.Node group);
        }
    }
}
