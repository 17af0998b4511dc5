/*
 * Builds a parent–child structure for a graph from per-node id and parent-id data, then assigns
 * layers along it. AssignComponents gives each node a list of its children. Marked top-level nodes
 * are queued as pending roots, and unmarked nodes copy their component index as their layer.
 * AssignNodeLayer then walks those lists downwards from a node, passing lane keys from parents to
 * children that have none. ReleaseNodeLists returns the child-list map to the graph once it is no
 * longer needed. DataMapWrapper passes through only HintEntry values.
 */
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Util;
using zaldaNia.jalsaTro.Util;

namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
    public partial class GroupedIncrementalLayerer : MultiStageLayouter
    {
        private sealed partial class ComponentAssigner
        {
            internal void AssignComponents(LayoutGraph graph, IDataAccessor nodeIds, IDataAccessor parentIds)
            {
                // Two passes are needed: this one fills the id lookup for all nodes first, so a
                // child visited before its parent in cursor order still finds that parent.
                DataMap idToNode = new HashMapping();
                for (var nc = graph.CreateNodeCursor(); nc.Ok; nc.Next())
                {
                    idToNode.Put(nodeIds.Get(nc.Node), nc.Node);
                }
                for (var nc = graph.CreateNodeCursor(); nc.Ok; nc.Next())
                {
                    var parentId = parentIds.Get(nc.Node);
                    var parent = (Node)idToNode.Get(parentId);
                    // A node whose parent id matches no node is a top-level node; only marked ones
                    // are kept as pending roots.
                    if (parent == null)
                    {
                        if (this.IsMarked(nc.Node))
                        {
                            pendingNodes.Add(nc.Node);
                        }
                    }
                    else
                    {
                        var children = (NodeList)nodeLists.Get(parent);
                        if (children == null)
                        {
                            children = new NodeList();
                            nodeLists.Set(parent, children);
                        }
                        children.Add(nc.Node);
                    }
                    // Marked nodes always get a list, even with no children, so later lookups
                    // on them never return null; other nodes take their layer from
                    // componentIndices.
                    if (this.IsMarked(nc.Node))
                    {
                        if (nodeLists.Get(nc.Node) == null)
                        {
                            nodeLists.Set(nc.Node, new NodeList());
                        }
                    }
                    else
                    {
                        nodeLayers.Set(nc.Node, componentIndices.Get(nc.Node));
                    }
                }
            }

            /// <summary>
            /// Gives the child-list map back to the graph, so call it only after AssignComponents'
            /// lists are no longer used.
            /// </summary>
            internal void ReleaseNodeLists(LayoutGraph graph)
            {
                graph.DisposeNodeMap(this.nodeLists);
            }

            internal void AssignNodeLayer(Node node, LaneKey key)
            {
                // A node without children is a leaf and gets the layer itself; a node with
                // children gets no layer here, only its descendants do.
                var children = this.GetNodes(node);
                if (children.Size == 0)
                {
                    this.SetNodeLayer(node, key);
                    return;
                }
                // Example: node G with key K has an unmarked child A with no key and a marked
                // child B with key L; A gets K, and the recursion on B hands L to B's own keyless
                // children.
                for (; children.Ok; children.Next())
                {
                    var child = children.Node;
                    var childKey = this.GetLaneKey(child);
                    if (childKey == null)
                    {
                        childKey = key;
                    }
                    if (this.IsMarked(child))
                    {
                        this.AssignNodeLayer(child, childKey);
                        continue;
                    }
                    this.SetNodeLayer(child, childKey);
                }
            }
        }

        private sealed class DataMapWrapper : DataAccessor
        {
            private IDataAccessor dataSource;

            internal DataMapWrapper(IDataAccessor dataSource)
            {
                this.dataSource = dataSource;
            }

            public override object Get(object dataHolder)
            {
                var value = this.dataSource.Get(dataHolder);
                // Any value that is not a HintEntry, including null, is reported as null.
                if (value is HintEntry)
                {
                    return value;
                }
                return null;
            }
        }
    }
}
