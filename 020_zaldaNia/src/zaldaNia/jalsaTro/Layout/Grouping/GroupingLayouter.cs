using System;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Util;
using zaldaNia.jalsaTro.Layout;
using zaldaNia.jalsaTro.Util;
using zaldaNia.jalsaTro.Util.Geom;

namespace zaldaNia.jalsaTro.Layout.Grouping
{
    /// <summary>
    /// A layout stage that hides group nodes and removes the grouping information from the
    /// graph while the core layouter runs.
    /// </summary>
    public class GroupingLayouter : CoreDelegatingLayouter
    {
        /// <summary>
        /// hides the group nodes from the core layouter
        /// </summary>
        private GraphHider hider;

        /// <summary>
        /// The data provider registered under <see cref="GroupingKeys.GroupDpKey"/>
        /// that is removed from the graph while the core layouter runs.
        /// </summary>
        private IDataAccessor oldIsGroupDataProvider;

        /// <summary>
        /// The data provider registered under <see cref="GroupingKeys.NodeIdDpKey"/>
        /// that is removed from the graph while the core layouter runs.
        /// </summary>
        private IDataAccessor oldNodeIdDataProvider;

        /// <summary>
        /// The data provider registered under <see cref="GroupingKeys.ParentNodeIdDpKey"/>
        /// that is removed from the graph while the core layouter runs.
        /// </summary>
        private IDataAccessor oldParentNodeIdDataProvider;

        /// <summary>
        /// handles the group nodes after they have been restored
        /// </summary>
        private EmptyGroupRemover hideEmptyGroupNodesHandler;

        /// <summary>
        /// Gets or sets the group bounds calculator used by this layouter.
        /// </summary>
        public virtual IGroupBoundsCalculator GroupBoundsCalculator
        {
            get
            {
                return hideEmptyGroupNodesHandler.GroupBoundsCalculator;
            }
            set
            {
                hideEmptyGroupNodesHandler.GroupBoundsCalculator = value;
            }
        }

        /// <summary>
        /// Determines whether or not the layouter's work graph should contain empty groups. Those groups
        /// will thus be virtualized during a layout run.
        /// </summary>
        public virtual bool HidingEmptyGroupNodes
        {
            get
            {
                return hideEmptyGroupNodesHandler.ConsiderEmptyGroups;
            }
            set
            {
                hideEmptyGroupNodesHandler.ConsiderEmptyGroups = value;
            }
        }
 
        public GroupingLayouter()
        {
            hideEmptyGroupNodesHandler = new EmptyGroupRemover();
            hideEmptyGroupNodesHandler.ConsiderEmptyGroups = true;
        }

        /// <summary>
        /// Instantiates an instance with an explicit core layouter.
        /// </summary>
        /// <param name="coreLayouter">the layouter to delegate the core layouting to. The layouter will
        /// then receive a group virtualized version of the input graph in its apply methods.
        /// </param>
        public GroupingLayouter(ILayoutStage coreLayouter) : this()
        {
            CoreLayouter = coreLayouter;
        }

        /// <summary>
        /// Order matters: groups are hidden while the grouping providers are still present, because
        /// HideEmptyGroups reads them.
        /// </summary>
        public virtual void PrepareGraph(LayoutGraph graph)
        {
            HideEmptyGroups(graph);
            RemoveGroupingKeys(graph);
        }

        /// <summary>
        /// Reverse order of PrepareGraph: keys come back before the hidden groups are restored and
        /// handled.
        /// </summary>
        public virtual void RestoreGraph(LayoutGraph graph)
        {
            RestoreGroupingKeys(graph);
            RestoreHiddenGroups();
        }

        /// <summary>
        /// With HidingEmptyGroupNodes set, every group node is hidden; otherwise only groups whose
        /// id is some node's parent id, so empty groups stay visible to the core layouter.
        /// </summary>
        internal virtual void HideEmptyGroups(Graph graph)
        {
            IDataAccessor isGroupDp = graph.GetDataProvider(GroupingKeys.GroupDpKey);

            if (isGroupDp != null)
            {
                bool hideAllGroups = HidingEmptyGroupNodes;
                NodeSet parentIds = new NodeSet();

                if (!hideAllGroups)
                {
                    // collect the ids of all nodes that are the parent of some node
                    IDataAccessor parentIdDp = graph.GetDataProvider(GroupingKeys.ParentNodeIdDpKey);
                    for (INodeCursor nc = graph.CreateNodeCursor(); nc.Ok; nc.Next())
                    {
                        parentIds.Add(parentIdDp.Get(nc.Node));
                    }
                }

                // A new hider replaces any previous one; hiding without a matching restore loses
                // the earlier hidden nodes.
                this.hider = new GraphHider(graph);
                IDataAccessor groupIdDp = graph.GetDataProvider(GroupingKeys.NodeIdDpKey);
                for (INodeCursor nc = graph.CreateNodeCursor(); nc.Ok; nc.Next())
                {
                    Node node = nc.Node;
                    if (isGroupDp.GetBool(node) && (hideAllGroups || parentIds.Contains(groupIdDp.Get(node))))
                    {
                        hider.HideNode(node);
                    }
                }
            }
        }

        internal virtual void RestoreHiddenGroups()
        {
            if (hider != null)
            {
                hider.UnhideAll();
                // The empty-group handler runs on the restored graph so group bounds are set after
                // the core layout.
                hideEmptyGroupNodesHandler.PerformLayout((LayoutGraph)hider.Graph);
                // Clearing the hider makes a second call do nothing.
                hider = null;
            }
        }
 
        /// <summary>
        /// Removes the grouping related data providers from the given <see cref="Graph"/>
        /// and stores them. These data providers will be restored later on (see
        /// <see cref="RestoreGroupingKeys(Graph)"/>).
        /// </summary>
        /// <param name="graph">the graph on which the grouping related node data provider should be
        /// changed.</param>
        internal virtual void RemoveGroupingKeys(Graph graph)
        {
            // Stored even when null, so a restore only adds back providers that were present.
            this.oldIsGroupDataProvider = graph.GetDataProvider(GroupingKeys.GroupDpKey);
            this.oldNodeIdDataProvider = graph.GetDataProvider(GroupingKeys.NodeIdDpKey);
            this.oldParentNodeIdDataProvider = graph.GetDataProvider(GroupingKeys.ParentNodeIdDpKey);

            if (this.oldIsGroupDataProvider != null)
            {
                graph.RemoveDataProvider(GroupingKeys.GroupDpKey);
            }
            if (this.oldNodeIdDataProvider != null)
            {
                graph.RemoveDataProvider(GroupingKeys.NodeIdDpKey);
            }
            if (this.oldParentNodeIdDataProvider != null)
            {
                graph.RemoveDataProvider(GroupingKeys.ParentNodeIdDpKey);
            }
        }

        internal virtual void RestoreGroupingKeys(Graph graph)
        {
            if (oldIsGroupDataProvider != null)
            {
                graph.AddDataProvider(GroupingKeys.GroupDpKey, this.oldIsGroupDataProvider);
            }
            if (oldNodeIdDataProvider != null)
            {
                graph.AddDataProvider(GroupingKeys.NodeIdDpKey, this.oldNodeIdDataProvider);
            }
            if (oldParentNodeIdDataProvider != null)
            {
                graph.AddDataProvider(GroupingKeys.ParentNodeIdDpKey, this.oldParentNodeIdDataProvider);
            }

            // Cleared so a repeated restore never re-adds stale providers.
            oldIsGroupDataProvider = null;
            oldNodeIdDataProvider = null;
            oldParentNodeIdDataProvider = null;
        }
 
        /// <summary>
        /// Without a core layouter nothing is changed and true is returned.
        /// </summary>
        public override bool CanLayout(LayoutGraph graph)
        {
            bool canLayout = true;
            if (CoreLayouter != null)
            {
                HideEmptyGroups(graph);
                RemoveGroupingKeys(graph);
                // Not guarded by try/finally: an exception here leaves groups hidden and grouping
                // providers removed.
                canLayout = CoreLayouter.CanLayout(graph);
                RestoreGroupingKeys(graph);
                RestoreHiddenGroups();
            }
            return canLayout;
        }

        public override void PerformLayout(LayoutGraph graph)
        {
            if (CoreLayouter == null)
            {
                return;
            }
            HideEmptyGroups(graph);
            RemoveGroupingKeys(graph);
            CoreLayouter.PerformLayout(graph);
            RestoreGroupingKeys(graph);
            RestoreHiddenGroups();
        }
    }
}
