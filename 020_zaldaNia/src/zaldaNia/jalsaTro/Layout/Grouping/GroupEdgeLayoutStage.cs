/*
 * Makes the grouping hierarchy visible to the core layouter as ordinary edges: for each node whose
 * parent id names an existing node, an edge from the node to that parent is added, the core runs,
 * and exactly those added edges are removed again. CanLayout and PerformLayout follow the same
 * steps, differing only in which core method they call in between. Without grouping data, both
 * delegate directly to the core. With no core set, CanLayout returns true and PerformLayout does
 * nothing.
 */
namespace zaldaNia.jalsaTro.Layout.Grouping
{
    public class GroupEdgeLayoutStage : CoreDelegatingLayouter
    {
        public GroupEdgeLayoutStage()
        {
        }

        public override bool CanLayout(LayoutGraph graph)
        {
            bool ret = true;

            if (GroupHierarchy.HasGroupingData(graph))
            {
                ILayoutStage layouter = this.CoreLayouter;

                if (layouter != null)
                {
                    // The id accessor gives each node's own id and the parent accessor gives the
                    // id of its enclosing group; both are read for every node below.
                    zaldaNia.jalsaTro.Algorithms.IDataAccessor nodeIdDP = graph.GetDataProvider(
                        GroupingKeys.NodeIdDpKey);
                    zaldaNia.jalsaTro.Algorithms.IDataAccessor parentNodeIdDP = graph.GetDataProvider(
                        GroupingKeys.ParentNodeIdDpKey);

                    // Lookup from id to node, filled before any edge is created so that a parent
                    // listed later in cursor order is still found.
                    zaldaNia.jalsaTro.Util.DataMap nodeIdMap = new zaldaNia.jalsaTro.Util.HashMapping();
                    zaldaNia.jalsaTro.Algorithms.INodeCursor nc = graph.CreateNodeCursor();
                    while (nc.Ok)
                    {
                        nodeIdMap.Put(nodeIdDP.Get(nc.Node), nc.Node);
                        nc.Next();
                    }

                    // Holds only the edges created here, so the cleanup loop removes these and
                    // leaves the graph's own edges alone; each node adds at most one edge, hence
                    // capacity N.
                    ObjectList edges = new ObjectList(graph.N);

                    zaldaNia.jalsaTro.Algorithms.INodeCursor nc2 = graph.CreateNodeCursor();
                    while (nc2.Ok)
                    {
                        zaldaNia.jalsaTro.Algorithms.Node n = nc2.Node;
                        object parentId = parentNodeIdDP.Get(n);
                        // A node with no parent id, or whose parent id matches no node, gets no
                        // edge; a node with a matching parent gets an edge pointing from itself to
                        // that parent.
                        if (parentId != null)
                        {
                            zaldaNia.jalsaTro.Algorithms.Node parent = (zaldaNia.jalsaTro.Algorithms.Node)
                                                                   nodeIdMap.Get(parentId);
                            if (parent != null)
                            {
                                edges.Add(graph.CreateEdge(n, parent));
                            }
                        }
                        nc2.Next();
                    }

                    // ret is still true here, so the result equals the core's answer; the check
                    // runs while the temporary edges exist, so the core judges the graph with the
                    // hierarchy included.
                    ret &= layouter.CanLayout(graph);
                    // Removing the edges restores the edge set the caller passed in.
                    for (int i = 0; i < edges.Count; i++)
                    {
                        graph.RemoveEdge((zaldaNia.jalsaTro.Algorithms.Edge)edges.Get(i));
                    }
                }
            }
            else
            {
                // Without grouping data no edges are added, so the core sees the graph unchanged.
                ILayoutStage layouter = this.CoreLayouter;
                if (layouter != null)
                {
                    ret = layouter.CanLayout(graph);
                }
            }

            return ret;
        }

        /// <summary>
        /// Same edge insertion as CanLayout; node positions computed by the core with the temporary
        /// edges present stay in place after those edges are removed.
        /// </summary>
        public override void PerformLayout(LayoutGraph graph)
        {
            if (GroupHierarchy.HasGroupingData(graph))
            {
                ILayoutStage layouter = this.CoreLayouter;

                if (layouter != null)
                {
                    zaldaNia.jalsaTro.Algorithms.IDataAccessor nodeIdDP = graph.GetDataProvider(
                        GroupingKeys.NodeIdDpKey);
                    zaldaNia.jalsaTro.Algorithms.IDataAccessor parentNodeIdDP = graph.GetDataProvider(
                        GroupingKeys.ParentNodeIdDpKey);

                    zaldaNia.jalsaTro.Util.DataMap nodeIdMap = new zaldaNia.jalsaTro.Util.HashMapping();
                    zaldaNia.jalsaTro.Algorithms.INodeCursor nc = graph.CreateNodeCursor();
                    while (nc.Ok)
                    {
                        nodeIdMap.Put(nodeIdDP.Get(nc.Node), nc.Node);
                        nc.Next();
                    }

                    ObjectList edges = new ObjectList(graph.N);
                    zaldaNia.jalsaTro.Algorithms.INodeCursor nc2 = graph.CreateNodeCursor();
                    while (nc2.Ok)
                    {
                        zaldaNia.jalsaTro.Algorithms.Node n = nc2.Node;
                        object parentId = parentNodeIdDP.Get(n);
                        if (parentId != null)
                        {
                            zaldaNia.jalsaTro.Algorithms.Node parent = (zaldaNia.jalsaTro.Algorithms.Node)
                                                                   nodeIdMap.Get(parentId);
                            if (parent != null)
                            {
                                edges.Add(graph.CreateEdge(n, parent));
                            }
                        }
                        nc2.Next();
                    }

                    // The removal loop runs only after the core returns, so if PerformLayout
                    // throws, the added edges remain in the graph.
                    layouter.PerformLayout(graph);
                    for (int i = 0; i < edges.Count; i++)
                    {
                        graph.RemoveEdge((zaldaNia.jalsaTro.Algorithms.Edge)edges.Get(i));
                    }
                }
            }
            else
            {
                ILayoutStage layouter = this.CoreLayouter;
                if (layouter != null)
                {
                    layouter.PerformLayout(graph);
                }
            }
        }
    }
}
