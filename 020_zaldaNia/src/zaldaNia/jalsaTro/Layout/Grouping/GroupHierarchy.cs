using System;
using System.Collections.Generic;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Util;
using zaldaNia.jalsaTro.Util;
using zaldaNia.jalsaTro.Util.Geom;
using zaldaNia.jalsaTro.Layout;

namespace zaldaNia.jalsaTro.Layout.Grouping
{
    /// <summary>
    /// Utility class for querying the grouping information of graphs supporting
    /// the Grouping feature.
    /// <para>
    /// Note that not all graphs are valid Grouping graphs and the result of using this class with
    /// an invalid Grouping graph is unpredictable.
    /// </para>
    /// </summary>
    public class GroupHierarchy : System.IDisposable
    {
        /// <summary>
        /// the graph this object refers to
        /// </summary>
        private Graph graph;

        /// <summary>
        /// provides auxiliary data about parent child relationships
        /// </summary>
        private INodeMap groupMap;

        /// <summary>
        /// Holds the children of the virtual root, which is represented by null; nodes whose parent
        /// id maps to no node end up here.
        /// </summary>
        private GroupInfo rootInfo;

        public GroupHierarchy(Graph graph)
        {
            this.graph = graph;
            BuildHierarchy();
        }

        /// <summary>
        /// Builds the tree in two passes: ids are mapped to nodes first, so a parent may appear
        /// after its child in node order. Missing providers fall back to the node itself as id, no
        /// parent and no group.
        /// </summary>
        protected virtual void BuildHierarchy()
        {
            IDataAccessor nodeIdDp = graph.GetDataProvider(GroupingKeys.NodeIdDpKey);
            if (nodeIdDp == null)
            {
                nodeIdDp = new IdentityMapper();
            }

            IDataAccessor parentIdDp = graph.GetDataProvider(GroupingKeys.ParentNodeIdDpKey);
            if (parentIdDp == null)
            {
                parentIdDp = DataProviderFactory.CreateConstantDataProvider(null);
            }

            IDataAccessor dataProviderFromGraph = graph.GetDataProvider(GroupingKeys.GroupDpKey);
            if (dataProviderFromGraph == null) dataProviderFromGraph = DataProviderFactory.CreateConstantDataProvider(false);

            groupMap = CreateNodeInfoMap(graph);
            rootInfo = new GroupInfo(null, new NodeList());
            DataMap idToNode = new HashMapping();
            for (INodeCursor cursor = graph.CreateNodeCursor(); cursor.Ok; cursor.Next())
            {
                Node node = cursor.Node;
                object id = nodeIdDp.Get(node);
                if (id == null)
                {
                    // Every node needs a non-null id; with the identity fallback the node itself
                    // is the id, so this only triggers for a registered provider returning null.
                    throw new ArgumentException("no id defined for node " + node);
                }
                // A duplicate id overwrites the earlier entry, so children naming that id attach
                // to the last node seen with it.
                idToNode.Put(id, node);
            }

            // determine parent - child relationships
            for (INodeCursor cursor = graph.CreateNodeCursor(); cursor.Ok; cursor.Next())
            {
                Node node = cursor.Node;
                // An unknown or null parent id yields null, which makes the node a child of the
                // virtual root.
                Node parentNode = (Node)idToNode.Get(parentIdDp.Get(node));
                GroupInfo nodeinfo = this.GetInfo(node);
                GroupInfo info = this.GetInfo(parentNode);
                AddChild(info, node);
                nodeinfo.Parent = parentNode;
                // A node flagged as group gets an empty child list even without children; a
                // non-null Children list is what marks a group node.
                if (dataProviderFromGraph.GetBool(node) && nodeinfo.Children == null)
                {
                    nodeinfo.Children = new NodeList();
                }
            }
            // Runs only after every parent link is set, since the recursion asks GetParent for
            // both ends of each edge.
            AddGroupInfo(Root, rootInfo);
        }

        /// <summary>
        /// Computes, bottom-up, the edges entering (InnerEdges) and leaving (OuterEdges) the group.
        /// Edges between two nodes of the same group never appear; an edge listed both as leaving
        /// one child and entering another cancels out, so only edges crossing this group's border
        /// remain. The per-edge maps hold list cells so a cancelled edge is removed in constant
        /// time.
        /// </summary>
        private void AddGroupInfo(Node groupNode, GroupInfo groupInfo)
        {
            if (groupInfo.Children == null)
            {
                return;
            }
            DataMap outCells = new HashMapping();
            DataMap inCells = new HashMapping();
            EdgeList outEdges = new EdgeList();
            EdgeList inEdges = new EdgeList();
            // Children are walked via Previous() starting from FirstCell.
            for (LinkedNode cell = groupInfo.Children.FirstCell; cell != null; cell = cell.Previous())
            {
                Node child = (Node)cell.Info;
                for (Edge edge = child.FirstInEdge; edge != null; edge = edge.NextInEdge)
                {
                    if (GetParent(edge.Source) != groupNode)
                    {
                        inCells.Put(edge, inEdges.AddLast(edge));
                    }
                }
                for (Edge edge = child.FirstOutEdge; edge != null; edge = edge.NextOutEdge)
                {
                    if (GetParent(edge.Target) != groupNode)
                    {
                        outCells.Put(edge, outEdges.AddLast(edge));
                    }
                }
                // Recurse before the second loop reads the child's edge lists; a non-group child
                // returns at once and keeps null lists.
                AddGroupInfo(child, (GroupInfo)groupMap.Get(child));
            }
            for (LinkedNode cell = groupInfo.Children.FirstCell; cell != null; cell = cell.Previous())
            {
                GroupInfo childInfo = (GroupInfo)groupMap.Get((Node)cell.Info);
                // Null OuterEdges means the child is a plain node; its edges were already handled
                // in the first loop.
                if (childInfo.OuterEdges == null)
                {
                    continue;
                }
                for (LinkedNode edgeCell = childInfo.OuterEdges.FirstCell; edgeCell != null; edgeCell = edgeCell.Previous())
                {
                    Edge edge = (Edge)edgeCell.Info;
                    LinkedNode inCell = (LinkedNode)inCells.Get(edge);
                    if (inCell == null)
                    {
                        outCells.Put(edge, outEdges.AddLast(edge));
                    }
                    else
                    {
                        inEdges.RemoveCell(inCell);
                        inCells.Remove(edge);
                    }
                }
                for (LinkedNode edgeCell = childInfo.InnerEdges.FirstCell; edgeCell != null; edgeCell = edgeCell.Previous())
                {
                    Edge edge = (Edge)edgeCell.Info;
                    LinkedNode outCell = (LinkedNode)outCells.Get(edge);
                    if (outCell == null)
                    {
                        inCells.Put(edge, inEdges.AddLast(edge));
                    }
                    else
                    {
                        outEdges.RemoveCell(outCell);
                        outCells.Remove(edge);
                    }
                }
            }
            groupInfo.InnerEdges = inEdges;
            groupInfo.OuterEdges = outEdges;
        }

        public virtual LayoutGraph LayoutGraph
        {
            get
            {
                return (LayoutGraph)graph;
            }
        }

        public virtual Graph Graph
        {
            get
            {
                return this.graph;
            }
        }

        /// <summary>
        /// Creates the child list lazily, which also turns the parent into a group node.
        /// </summary>
        private void AddChild(GroupInfo parentInfo, Node child)
        {
            if (parentInfo.Children == null)
            {
                parentInfo.Children = new NodeList();
            }
            parentInfo.Children.Add(child);
        }

        /// <summary>
        /// Null stands for the virtual root. Missing entries are created on demand, so every node
        /// visited in BuildHierarchy gets a GroupInfo.
        /// </summary>
        private GroupInfo GetInfo(Node node)
        {
            if (node == null)
            {
                return rootInfo;
            }
            GroupInfo info = (GroupInfo)groupMap.Get(node);
            if (info == null)
            {
                info = new GroupInfo(null, null);
                groupMap.Set(node, info);
            }
            return info;
        }

        /// <summary>
        /// Creates the node map that holds the grouping information of each node.
        /// </summary>
        /// <param name="graph">the graph the map is created for</param>
        /// <returns>the new node map</returns>
        protected virtual INodeMap CreateNodeInfoMap(Graph graph)
        {
            return graph.CreateNodeMap();
        }

        /// <summary>
        /// Disposes the node map that was created by <see cref="CreateNodeInfoMap(Graph)"/>.
        /// </summary>
        /// <param name="graph">the graph the map was created for</param>
        /// <param name="infoMap">the map to dispose</param>
        protected virtual void UnregisterNodeInfoMap(Graph graph, INodeMap infoMap)
        {
            if (graph != null && infoMap != null)
            {
                graph.DisposeNodeMap(infoMap);
            }
        }

        /// <summary>
        /// Gets the parent node of the given node.
        /// </summary>
        /// <param name="node">the node the parent should be retrieved</param>
        /// <returns>the parent node of the give node</returns>
        /// <exception cref="ArgumentException">if node is the graph's <see cref="Root"/></exception>
        public virtual Node GetParent(Node node)
        {
            if (node == null)
                throw new ArgumentException("node is root!");
            // Throws on a node from another graph or added after construction, since no GroupInfo
            // exists for it.
            return ((GroupInfo)groupMap.Get(node)).Parent;
        }

        /// <summary>
        /// The virtual root is always null; all null checks in this class depend on that.
        /// </summary>
        public virtual Node Root
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Gets the children of the given parent node.
        /// </summary>
        /// <param name="parent">the node the children shall be retrieved</param>
        /// <returns>the children</returns>
        public virtual NodeList GetChildren(Node parent)
        {
            if (parent == null)
            {
                return rootInfo.Children;
            }
            return ((GroupInfo)groupMap.Get(parent)).Children;
        }

        /// <summary>
        /// Gets all nodes that are contained in the given group node, directly or in nested groups.
        /// </summary>
        /// <param name="parent">the group node</param>
        /// <returns>the descendants</returns>
        public virtual NodeList GetDescendants(Node parent)
        {
            NodeList list = new NodeList();
            AddChildren(parent, list);
            return list;
        }

        /// <summary>
        /// Depth-first, each node listed before its own descendants. Throws if groupNode is not a group,
        /// since Children is then null.
        /// </summary>
        private void AddChildren(Node groupNode, NodeList result)
        {
            GroupInfo info;
            if (groupNode == null)
            {
                info = rootInfo;
            }
            else
            {
                info = (GroupInfo)groupMap.Get(groupNode);
            }
            LinkedNode cell = info.Children.FirstCell;
            while (cell != null)
            {
                Node info2 = (Node)cell.Info;
                result.Add(info2);
                if(IsGroupNode(info2))
                    AddChildren(info2, result);
                cell = cell.Previous();
            }
        }

        /// <summary>
        /// Determines if a node is a group node.
        /// </summary>
        /// <param name="node">the node to be checked</param>
        /// <returns><c>true</c> if the node is a group node, <c>false</c> otherwise</returns>
        public virtual bool IsGroupNode(Node node)
        {
            // Null, the root, always counts as a group.
            return node == null || ((GroupInfo)groupMap.Get(node)).Children != null;
        }

        public virtual bool IsNonEmptyGroup(Node v)
        {
            // Checks group first, since GetChildren returns null for plain nodes.
            return IsGroupNode(v) && !GetChildren(v).Empty;
        }

        /// <summary>
        /// Determines if an edge runs between two nodes at the same level, i.e. if their
        /// <see cref="GetParent(Node)"/> parents are equal.
        /// </summary>
        /// <param name="e">the edge to be checked</param>
        /// <returns><c>true</c> if the nodes of the edge are on the same level, <c>false</c> otherwise</returns>
        public virtual bool IsInSameGroup(Edge e)
        {
            return this.GetParent(e.Source) == this.GetParent(e.Target);
        }

        /// <summary>
        /// Returns a list holding the incoming edges of a group node from outside the group.
        /// </summary>
        /// <param name="groupNode">the group node the incoming edges are of</param>
        /// <returns>the incoming edges of the group</returns>
        public virtual EdgeList GetInnerEdges(Node groupNode)
        {
            return GetInfo(groupNode).InnerEdges;
        }

        /// <summary>
        /// Returns a list holding the outgoing edges of a group node to outside the group.
        /// </summary>
        /// <param name="groupNode">the group node the outgoing edges are of</param>
        /// <returns>the outgoing edges of the group</returns>
        public virtual EdgeList GetOuterEdges(Node groupNode)
        {
            return GetInfo(groupNode).OuterEdges;
        }

        /// <summary>
        /// Gets a representative node, i.e. either the node itself or an ancestor node such
        /// that the represented node is also a child of <c>inGroup</c>.
        /// </summary>
        /// <param name="node">the node to be represented</param>
        /// <param name="inGroup">the group node whose children are the representatives</param>
        /// <returns>the representative or <c>null</c> if <c>inGroup</c> is no ancestor of the node</returns>
        /// <exception cref="ArgumentException">if node refers to the virtual root</exception>
        public virtual Node GetRepresentativeInGroup(Node node, Node inGroup)
        {
            if(node == null) throw new ArgumentException("no representative for virtual root!");
            
            Node parent = GetParent(node);
            // Walks upward until inGroup is reached or the root is passed.
            while (parent != inGroup)
            {
                if (parent == null)
                {
                    break;
                }
                node = parent;
                parent = GetParent(node);
            }
            // Reaching the root counts as success only when the root was the group asked for.
            if (parent != null || inGroup == null)
            {
                return node;
            }
            return null;
        }

        /// <summary>
        /// Removes all references this object holds to instances of type
        /// <see cref="Graph"/> and <see cref="INodeMap"/>.
        /// </summary>
        public virtual void Dispose()
        {
            UnregisterNodeInfoMap(graph, groupMap);
            graph = null;
            groupMap = null;
            rootInfo = null;
        }

        /// <summary>
        /// Determines whether the given graph provides grouping information, i.e. whether
        /// the group, node id and parent node id data providers are registered.
        /// </summary>
        /// <param name="graph">the graph that is to be analyzed</param>
        /// <returns><c>true</c> if all grouping data providers are registered, <c>false</c> otherwise</returns>
        public static bool HasGroupingData(Graph graph)
        {
            return graph.GetDataProvider(GroupingKeys.GroupDpKey) != null &&
                    graph.GetDataProvider(GroupingKeys.NodeIdDpKey) != null &&
                    graph.GetDataProvider(GroupingKeys.ParentNodeIdDpKey) != null;
        }

        /// <summary>
        /// Whether the graph has no groups: no grouping data, or no node marked as a group node.
        /// </summary>
        public static bool IsFlat(Graph graph)
        {
            if (!HasGroupingData(graph))
            {
                return true;
            }
            IDataAccessor groupDp = graph.GetDataProvider(GroupingKeys.GroupDpKey);
            for (INodeCursor nc = graph.GetNodeCursor(); nc.Ok; nc.Next())
            {
                if (groupDp.GetBool(nc.Node))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Checks if the given graph is a valid grouping graph.
        /// </summary>
        /// <param name="graph">the graph to be examined</param>
        /// <returns><c>true</c> if the graph is a valid grouping graph, <c>false</c> otherwise</returns>
        public static bool IsValidGrouping(Graph graph)
        {
            // A graph lacking any of the three providers counts as valid.
            if (!HasGroupingData(graph))
            {
                return true;
            }
            IDataAccessor identifierByNode = graph.GetDataProvider(GroupingKeys.NodeIdDpKey);
            IDataAccessor parentIdProvider = graph.GetDataProvider(GroupingKeys.ParentNodeIdDpKey);
            // Collects every node id; an id held by two nodes makes this return false, and so
            // does a parent id that names no node, which the second pass checks once all ids are
            // known, as a parent may come after its child.
            ISet idSet = new NodeSet();
            for (INodeCursor cursor = graph.CreateNodeCursor(); cursor.Ok; cursor.Next())
            {
                object id = identifierByNode.Get(cursor.Node);
                if (idSet.Contains(id))
                {
                    return false;
                }
                idSet.Add(id);
            }
            for (INodeCursor cursor = graph.CreateNodeCursor(); cursor.Ok; cursor.Next())
            {
                object parentId = parentIdProvider.Get(cursor.Node);
                if (parentId != null && !idSet.Contains(parentId))
                {
                    return false;
                }
            }
            return true;
        }
 
        internal virtual DoublyLinkedList GetAncestors(Node v)
        {
            DoublyLinkedList localList = new DoublyLinkedList();
            // The node itself is excluded; the list runs from the parent up to the topmost
            // non-root ancestor.
            Node node = GetParent(v);
            while (true)
            {
                if (node == null)
                {
                    break;
                }
                localList.Add(node);
                node = GetParent(node);
            }
            return localList;
        }

        /// <summary>
        /// Gets the common ancestor group node of the two given nodes.
        /// </summary>
        /// <remarks>
        /// If the two nodes are equal then the parent of the given node is returned.
        /// <c>null</c> is returned if one of the nodes is <c>null</c>.
        /// </remarks>
        /// <param name="n1">the first node the common ancestor should be computed of</param>
        /// <param name="n2">the second node the common ancestor should be computed of</param>
        /// <returns>the nearest common ancestor node or <see cref="Root"/> if no common ancestor exists</returns>
        public virtual Node GetLowestCommonAncestor(Node n1, Node n2)
        {
            if (n1 == n2)
            {
                return this.GetParent(n1);
            }
            if ((n1 != null) && (n2 != null))
            {
                // One counter per node index, so memory is proportional to the graph size per
                // call.
                int[] numArray = new int[n1.Graph.N];
                DoublyLinkedList localList = this.GetAncestors(n1);
                DoublyLinkedList list2 = this.GetAncestors(n2);
                // Marking n1 itself lets n2 find it when n1 is an ancestor of n2.
                numArray[n1.Index]++;
 
                ICursor cursor = localList.Cursor();
                while (cursor.Ok)
                {
                    object info = cursor.Current;
                    Node node = (info is Node) ? ((Node) info) : null;
                    if (node != null)
                    {
                        numArray[node.Index]++;
                    }
                    cursor.Next();
                }

                // n2 is marked only when it is an ancestor of n1, and is then the common one.
                if (numArray[n2.Index] > 0)
                {
                    return n2;
                }

                ICursor cursor2 = list2.Cursor();
                while (cursor2.Ok)
                {
                    object info = cursor2.Current;
                    Node node = (info is Node) ? ((Node)info) : null;
                    // Ancestors of n2 are checked nearest first, so the first marked one is the
                    // lowest common ancestor.
                    if ((node != null) && (numArray[node.Index] > 0))
                    {
                        return node;
                    }
                    cursor2.Next();
                }
                // No shared real ancestor means the virtual root is the common one.
                return Root;
            }
            return null;
        }

        private sealed class IdentityMapper : DataAccessor
        {
            public IdentityMapper()
            {
            }

            public override object Get(object o)
            {
                return o;
            }
        }

        internal sealed class GroupInfo
        {
            internal Node Parent;
            internal NodeList Children;
            internal EdgeList InnerEdges;
            internal EdgeList OuterEdges;

            internal GroupInfo(Node parent, NodeList children)
            {
                this.Parent = parent;
                this.Children = children;
            }
        }
    }
}
