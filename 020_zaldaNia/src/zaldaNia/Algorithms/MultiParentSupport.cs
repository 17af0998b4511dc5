/*
 * Lets a tree layout handle nodes with several parents by treating each set of parents that share
 * a child as one group, placed as a single unit. The constructor runs PrepareGraph right away. It
 * takes the first parent of each set as the group's representative, records all members and hides
 * the others, and links groups that have no parent to one virtual root, so the rest of the graph
 * can be laid out as a tree. The placer from WrapNodePlacer has its processor lay out each group's
 * members side by side before placement, store the merged shape and offset, and afterwards move
 * the members back, route bus-style edges and restore ports and data providers. The nested classes
 * share the group maps, shapes, offsets and the hider, and RestoreGraph undoes the changes to the
 * graph.
 */
namespace zaldaNia.Algorithms
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Handles groups of parent nodes that share the same children during a tree layout.
    /// </summary>
    internal class MultiParentSupport
    {
        /// <summary>
        /// Maps each group's representative, the first parent found, to a NodeList of all parents
        /// in the group, the representative included; every list has at least two entries because a
        /// group forms only when a node's in-degree is above one.
        /// </summary>
        private readonly IDictionary<object, object> groupParents;
        /// <summary>
        /// Every member of every group, representatives included; IsSharedParent reads this set.
        /// </summary>
        private readonly ISet<object> sharedParents;
        /// <summary>
        /// Maps a representative to the merged group shape built in Processor.PreProcess;
        /// ShapeProvider hands this shape to the wrapped placer in place of the representative's
        /// own shape.
        /// </summary>
        private readonly ObjectHashMap subtreeShapes;
        /// <summary>
        /// Keeps the non-representative members hidden between steps. Several methods briefly
        /// unhide a group, then call Hide on the whole list followed by UnhideNode on the
        /// representative, which returns to the state where only the representative is visible.
        /// </summary>
        private readonly GraphHider hider;
        /// <summary>
        /// Holds true for every node the node cursor visited in PrepareGraph; GetRepresentative
        /// treats any other node as added and steps to one of its neighbors.
        /// </summary>
        private readonly IDictionary<object, object> originalNodes;
        /// <summary>
        /// Maps a representative to the offset, in unrotated coordinates, by which PreProcess
        /// centered the group shape; PostProcess moves the representative by it and GetGroupBounds
        /// adds it.
        /// </summary>
        private readonly IDictionary<object, object> groupOffsets;
        /// <summary>
        /// Created at most once, the first time a group's representative has no in-edge, and
        /// connected to all members of each such group; RestoreGraph removes it.
        /// </summary>
        private Node virtualRoot;
        /// <summary>
        /// Node id provider found when the virtual root was created; NodeIdProvider delegates to it
        /// and RestoreGraph registers it again.
        /// </summary>
        private IDataProvider originalNodeIds;

        /// <summary>
        /// Builds the shared state and runs PrepareGraph at once, so the graph is already changed
        /// when the constructor returns and RestoreGraph has to follow the layout.
        /// </summary>
        public MultiParentSupport(LayoutGraph graph)
        {
            groupParents = new ObjectHashMap();
            sharedParents = new ObjectHashSet();
            subtreeShapes = new ObjectHashMap();
            originalNodes = new ObjectHashMap();
            hider = new GraphHider(graph);
            virtualRoot = null;
            groupOffsets = new ObjectHashMap();
            PrepareGraph(graph);
        }

        /// <summary>
        /// Nodes currently hidden by this instance's hider.
        /// </summary>
        internal virtual INodeCursor GetHiddenNodes()
        {
            return hider.GetHiddenNodes();
        }

        internal virtual IEdgeCursor GetHiddenEdges()
        {
            return hider.GetHiddenEdges();
        }

        /// <summary>
        /// Reads the node's descriptor from the graph's data provider. It returns a new default
        /// descriptor when the node has no graph, the provider is missing or the provider holds
        /// nothing for the node.
        /// </summary>
        internal static MultiParentDescriptor GetMultiParentDescriptor(Node node)
        {
            IDataProvider descriptors = node.Graph == null
                ? null
                : node.Graph.GetDataProvider(TreeLayout.MultiParentDescriptorDpKey);
            if (descriptors != null && descriptors.Get(node) != null)
            {
                return (MultiParentDescriptor)descriptors.Get(node);
            }
            return new MultiParentDescriptor();
        }

        /// <summary>
        /// Collects the parent groups, hides all parents of a group but the first one
        /// and adds a virtual root above groups without a parent.
        /// </summary>
        public virtual void PrepareGraph(LayoutGraph graph)
        {
            // visited keeps a node from starting a second group; once a group forms, its members,
            // the first parent's other children and the virtual root are added here.
            ISet<object> visited = new ObjectHashSet();
            // Hiding waits until the end of the method so that the predecessor cursors read below
            // still return every member of a group.
            NodeList toHide = new NodeList();
            for (INodeCursor nc = graph.GetNodeCursor(); nc.IsOk(); nc.Next())
            {
                Node node = nc.Node;
                // Add reports whether the node was new, and a group forms only when a new node has
                // more than one in-edge. Example: C has parents A and B, and A→C is C's first
                // in-edge; then A is the representative, B is hidden and A maps to [A, B].
                if (CollectionUtil.Add<object>(visited, node) && node.InDegree() > 1)
                {
                    Node firstParent = node.FirstInEdge.Source;
                    for (INodeCursor pc = node.GetPredecessorCursor(); pc.IsOk(); pc.Next())
                    {
                        Node parent = pc.Node;
                        // Every parent but the first is hidden later, and marking it visited keeps
                        // it from forming a group of its own when the cursor reaches it.
                        if (parent != firstParent)
                        {
                            visited.Add(parent);
                            toHide.Add(parent);
                        }
                        sharedParents.Add(parent);
                    }
                    // The first parent's other children are marked visited, so none of them starts
                    // a group of its own.
                    for (INodeCursor sc = firstParent.GetSuccessorCursor(); sc.IsOk(); sc.Next())
                    {
                        visited.Add(sc.Node);
                    }
                    // A group whose representative has no parent would leave several roots, so one
                    // shared virtual root becomes the parent of all members of every such group.
                    if (firstParent.InDegree() == 0)
                    {
                        bool rootCreated = virtualRoot == null;
                        if (rootCreated)
                        {
                            virtualRoot = graph.CreateNode();
                        }
                        for (INodeCursor pc = node.GetPredecessorCursor(); pc.IsOk(); pc.Next())
                        {
                            graph.CreateEdge(virtualRoot, pc.Node);
                        }
                        // Marks the new root visited so it cannot form a group if the cursor
                        // reaches it.
                        visited.Add(virtualRoot);
                        // The id provider is swapped only when the root is created. NodeIdProvider
                        // returns the virtual root itself as its id and asks the saved provider
                        // for every other node.
                        if (rootCreated && graph.GetDataProvider(GroupingKeys.NodeIdDpKey) != null)
                        {
                            originalNodeIds = graph.GetDataProvider(GroupingKeys.NodeIdDpKey);
                            graph.AddDataProvider(GroupingKeys.NodeIdDpKey, new NodeIdProvider(this));
                        }
                    }
                    // The list is read from the predecessor cursor before any member is hidden, so
                    // it holds the whole group.
                    groupParents[firstParent] = new NodeList(node.GetPredecessorCursor());
                }
                // Recorded for every node the cursor visits, grouped or not; GetRepresentative
                // relies on this.
                originalNodes[node] = true;
            }
            hider.Hide(toHide);
        }

        /// <summary>
        /// Returns whether the graph is a tree once nodes with equal parents and children are merged.
        /// </summary>
        public static bool IsMultiParentTree(LayoutGraph graph)
        {
            // Hiding is temporary: UnhideAll restores the graph before the result is returned.
            // Example: parents A and B, both below R and above C, share a signature, so B is
            // hidden and R→A→C is left, which is a tree.
            GraphHider graphHider = new GraphHider(graph);
            HideEquivalentNodes(graph, graphHider, null);
            bool result = Trees.IsTree(graph);
            graphHider.UnhideAll();
            return result;
        }

        /// <summary>
        /// Sorts nodes into buckets by a signature made of sorted predecessors, sorted successors
        /// and group id, keeps the first node of each bucket and hides the rest. When a map is
        /// given, each node in a bucket of two or more maps to the bucket's first node, and that
        /// node maps to itself. Nodes without edges never go into a bucket.
        /// </summary>
        internal static void HideEquivalentNodes(LayoutGraph graph, GraphHider graphHider, INodeMap representatives)
        {
            ObjectHashMap signatureToNodes = new ObjectHashMap();
            // The list keeps signatures in the order they first appear, so the representative is
            // the earliest node in the graph's node order and the result does not depend on hash
            // order.
            ObjectList signatures = new ObjectList();
            IDataProvider groupIds = graph.GetDataProvider(GroupingKeys.GroupDpKey);
            for (INodeCursor nc = graph.GetNodeCursor(); nc.IsOk(); nc.Next())
            {
                Node node = nc.Node;
                if (node.Degree() > 0)
                {
                    // With no group provider every id is null, and null ids compare equal in
                    // NodeSignature, so grouping then depends on neighbors alone.
                    object groupId = groupIds == null ? null : groupIds.Get(node);
                    NodeSignature signature = new NodeSignature(node.GetPredecessorCursor(), node.GetSuccessorCursor(), groupId);
                    NodeList nodes = (NodeList)signatureToNodes[signature];
                    if (nodes == null)
                    {
                        nodes = new NodeList();
                        signatures.Add(signature);
                        signatureToNodes[signature] = nodes;
                    }
                    nodes.Add(node);
                }
            }
            for (int i = 0; i < signatures.Count; i++)
            {
                NodeList nodes = (NodeList)signatureToNodes[signatures[i]];
                // Buckets holding one node are left alone and get no entry in the representatives
                // map.
                if (nodes.Count > 1)
                {
                    INodeCursor nc = nodes.Nodes();
                    Node representative = nc.Node;
                    if (representatives != null)
                    {
                        representatives.Set(representative, representative);
                    }
                    nc.Next();
                    for (; nc.IsOk(); nc.Next())
                    {
                        Node other = nc.Node;
                        if (representatives != null)
                        {
                            representatives.Set(other, representative);
                        }
                        graphHider.Hide(other);
                    }
                }
            }
        }

        /// <summary>
        /// Nodes for which PreProcess stored nothing yield the origin, so callers can add the
        /// result without a check.
        /// </summary>
        internal virtual YPoint GetGroupOffset(Node node)
        {
            if (!groupOffsets.ContainsKey(node))
            {
                return YPoint.Origin;
            }
            return (YPoint)groupOffsets[node];
        }

        /// <summary>
        /// Returns the bounds of all parents of the group of the given parent, optionally including labels.
        /// </summary>
        public virtual YRectangle GetGroupBounds(LayoutGraph graph, Node parent, Node localRoot, TreeLayout.SubtreeShape shape,
            bool includeNodeLabels, bool includeEdgeLabels, ISet<object> subtreeNodes, IDataProvider nodeShapes)
        {
            IDataProvider nodeLabels = graph.GetDataProvider(LabelLayoutKeys.NodeLabelLayoutDpKey);
            IDataProvider edgeLabels = graph.GetDataProvider(LabelLayoutKeys.EdgeLabelLayoutDpKey);
            // parent must be a group representative; its list includes parent itself, which the
            // loop handles separately.
            NodeList parents = (NodeList)groupParents[parent];
            // Starting at the extreme values lets the first member set the box.
            double minX = double.MaxValue;
            double maxX = double.MinValue;
            double minY = double.MaxValue;
            double maxY = double.MinValue;
            for (INodeCursor nc = parents.Nodes(); nc.IsOk(); nc.Next())
            {
                Node node = nc.Node;
                double x;
                double y;
                // The representative's position is its shape offset plus its group offset. Other
                // members hold locations relative to the representative, as PreProcess stores
                // them, so their stored location is added to the representative's offsets.
                if (node == parent)
                {
                    YPoint shapeOffset = GetOffset(graph, localRoot, shape, nodeShapes, node);
                    YPoint groupOffset = GetGroupOffset(node);
                    x = shapeOffset.X + groupOffset.X;
                    y = shapeOffset.Y + groupOffset.Y;
                }
                else
                {
                    YPoint shapeOffset = GetOffset(graph, localRoot, shape, nodeShapes, parent);
                    YPoint groupOffset = GetGroupOffset(parent);
                    x = graph.GetX(node) + shapeOffset.X + groupOffset.X;
                    y = graph.GetY(node) + shapeOffset.Y + groupOffset.Y;
                }
                double width = graph.GetWidth(node);
                double height = graph.GetHeight(node);
                // The halo widens the box on each side, and node labels are added on top of that.
                NodeHalo halo = NodeHalo.GetHalo(graph, node);
                minX = Math.Min(minX, x - halo.Left);
                maxX = Math.Max(maxX, x + width + halo.Right);
                minY = Math.Min(minY, y - halo.Top);
                maxY = Math.Max(maxY, y + height + halo.Bottom);
                if (includeNodeLabels && nodeLabels != null)
                {
                    LabelLayout[] labels = (LabelLayout[])nodeLabels.Get(node);
                    if (labels != null)
                    {
                        for (int i = 0; i < labels.Length; i++)
                        {
                            // Label boxes are taken as relative to the node center. Example: a
                            // member at (10, 20) sized 30 by 10 has center (25, 25), so a label
                            // box at (-5, 8) sized 10 by 4 covers x 20 to 30 and y 33 to 37.
                            YRectangle box = labels[i].Box.Bounds;
                            double centerX = x + width * 0.5;
                            double centerY = y + height * 0.5;
                            minX = Math.Min(minX, box.X + centerX);
                            maxX = Math.Max(maxX, box.X + centerX + box.Width);
                            minY = Math.Min(minY, box.Y + centerY);
                            maxY = Math.Max(maxY, box.Y + centerY + box.Height);
                        }
                    }
                }
            }
            if (includeEdgeLabels && edgeLabels != null)
            {
                // Edge labels need the members' edges, so the whole group is unhidden for this
                // part and hidden again at the end.
                hider.UnhideNodes(parents, true);
                NodeList unhidden = new NodeList();
                ISet<object> sharedTargets = new ObjectHashSet();
                EdgeList edges = new EdgeList();
                IDictionary<object, object> groupOf = new ObjectHashMap();
                for (IEdgeCursor ec = parent.GetOutEdgeCursor(null); ec.IsOk(); ec.Next())
                {
                    Edge edge = ec.Edge;
                    // Only children inside the given subtree add labels.
                    if (!subtreeNodes.Contains(edge.Target))
                    {
                        continue;
                    }
                    // For an ordinary child, the labels of all its in-edges count.
                    if (!IsSharedParent(edge.Target))
                    {
                        for (IEdgeCursor ic = edge.Target.GetInEdgeCursor(null); ic.IsOk(); ic.Next())
                        {
                            edges.Add(ic.Edge);
                        }
                        continue;
                    }
                    // A child that is itself a group representative brings in its members as well;
                    // groupOf maps each of them to that representative for the offset lookup
                    // below.
                    Node target = edge.Target;
                    sharedTargets.Add(target);
                    for (INodeCursor nc = ((NodeList)groupParents[target]).Nodes(); nc.IsOk(); nc.Next())
                    {
                        Node node = nc.Node;
                        unhidden.Add(node);
                        if (node != target)
                        {
                            hider.UnhideNode(node, true);
                            groupOf[node] = target;
                        }
                    }
                    // Collects the in-edges of every member unhidden so far.
                    for (INodeCursor nc = unhidden.Nodes(); nc.IsOk(); nc.Next())
                    {
                        for (IEdgeCursor ic = nc.Node.GetInEdgeCursor(null); ic.IsOk(); ic.Next())
                        {
                            edges.Add(ic.Edge);
                        }
                    }
                }
                for (IEdgeCursor ec = edges.Edges(); ec.IsOk(); ec.Next())
                {
                    Edge edge = ec.Edge;
                    LabelLayout[] labels = (LabelLayout[])edgeLabels.Get(edge);
                    if (labels == null)
                    {
                        continue;
                    }
                    for (int i = 0; i < labels.Length; i++)
                    {
                        YRectangle box = labels[i].Box.Bounds;
                        Node target = edge.Target;
                        YPoint targetOffset = GetOffset(graph, localRoot, shape, nodeShapes, target);
                        double dx;
                        double dy;
                        // The offset depends on the edge's target. A child group representative
                        // adds its group offset. Another member of such a group adds its
                        // representative's shape and group offsets to its own. An ordinary child
                        // uses only its own shape offset.
                        if (sharedTargets.Contains(target))
                        {
                            YPoint groupOffset = GetGroupOffset(target);
                            dx = targetOffset.X + groupOffset.X;
                            dy = targetOffset.Y + groupOffset.Y;
                        }
                        else if (IsSharedParent(target))
                        {
                            Node groupTarget = (Node)groupOf[target];
                            YPoint shapeOffset = GetOffset(graph, localRoot, shape, nodeShapes, groupTarget);
                            YPoint groupOffset = GetGroupOffset(groupTarget);
                            dx = targetOffset.X + shapeOffset.X + groupOffset.X;
                            dy = targetOffset.Y + shapeOffset.Y + groupOffset.Y;
                        }
                        else
                        {
                            dx = targetOffset.X;
                            dy = targetOffset.Y;
                        }
                        minX = Math.Min(minX, box.X + dx);
                        maxX = Math.Max(maxX, box.X + dx + box.Width);
                        minY = Math.Min(minY, box.Y + dy);
                        maxY = Math.Max(maxY, box.Y + dy + box.Height);
                    }
                }
                // Hides the members of the child groups again but keeps each representative
                // visible, then hides this group's members except parent.
                if (!unhidden.IsEmpty())
                {
                    for (INodeCursor nc = unhidden.Nodes(); nc.IsOk(); nc.Next())
                    {
                        Node node = nc.Node;
                        if (!sharedTargets.Contains(node))
                        {
                            hider.Hide(node);
                        }
                    }
                }
                for (INodeCursor nc = parents.Nodes(); nc.IsOk(); nc.Next())
                {
                    Node node = nc.Node;
                    if (node != parent)
                    {
                        hider.Hide(node);
                    }
                }
            }
            // Width and height come from the extremes; the box is in the frame of the offsets from
            // GroupOffsetCalculator.
            return new YRectangle(minX, minY, maxX - minX, maxY - minY);
        }

        /// <summary>
        /// Offset of node inside the subtree of localRoot, as GroupOffsetCalculator computes it
        /// with this instance passed along.
        /// </summary>
        private YPoint GetOffset(LayoutGraph graph, Node localRoot, TreeLayout.SubtreeShape shape, IDataProvider nodeShapes, Node node)
        {
            return GroupOffsetCalculator.Calculate(node, localRoot, graph, shape, nodeShapes, this);
        }

        /// <summary>
        /// Wraps the given node placer so that parent groups are placed as one unit.
        /// </summary>
        public virtual INodePlacer WrapNodePlacer(INodePlacer placer)
        {
            // Chooses the matrix that the wrapper and its processor work with. Rotatable placers
            // keep their own matrix. Directional placers map Right, Up and Left to Rot270, Rot180
            // and Rot90, and any other direction to Default. Orientable placers use Default when
            // horizontal and Rot270 otherwise. Every other placer gets Default.
            RotatableNodePlacerBase.Matrix matrix;
            if (placer is RotatableNodePlacerBase)
            {
                matrix = ((RotatableNodePlacerBase)placer).ModificationMatrix;
            }
            else if (placer is DirectionalNodePlacer)
            {
                switch (((DirectionalNodePlacer)placer).GetDirection())
                {
                    case PlacerDirection.Right:
                        matrix = RotatableNodePlacerBase.Matrix.Rot270;
                        break;
                    case PlacerDirection.Up:
                        matrix = RotatableNodePlacerBase.Matrix.Rot180;
                        break;
                    case PlacerDirection.Left:
                        matrix = RotatableNodePlacerBase.Matrix.Rot90;
                        break;
                    default:
                        matrix = RotatableNodePlacerBase.Matrix.Default;
                        break;
                }
            }
            else if (placer is OrientableNodePlacer)
            {
                matrix = ((OrientableNodePlacer)placer).Horizontal
                    ? RotatableNodePlacerBase.Matrix.Default
                    : RotatableNodePlacerBase.Matrix.Rot270;
            }
            else
            {
                matrix = RotatableNodePlacerBase.Matrix.Default;
            }
            return new NodePlacerWrapper(this, placer, matrix);
        }

        /// <summary>
        /// Restores the graph to its state before <see cref="PrepareGraph"/>.
        /// </summary>
        public virtual void RestoreGraph(LayoutGraph graph)
        {
            // Unhiding comes first so that the hidden members and their edges, including edges
            // from the virtual root, are back in the graph before that root is removed.
            hider.UnhideAll();
            if (virtualRoot != null)
            {
                graph.RemoveNode(virtualRoot);
                virtualRoot = null;
            }
            groupParents.Clear();
            sharedParents.Clear();
            subtreeShapes.Clear();
            originalNodes.Clear();
            // Set only when creating the virtual root replaced the node id provider.
            if (originalNodeIds != null)
            {
                graph.AddDataProvider(GroupingKeys.NodeIdDpKey, originalNodeIds);
            }
        }

        /// <summary>
        /// Adds labels to the shape of a subtree whose root hangs below a group but is not a member
        /// itself. The parent group is unhidden while LabelShapeBuilder runs, so the builder works
        /// with the whole group in place, and it is hidden again afterwards except for the
        /// representative.
        /// </summary>
        internal virtual void AddLabelsToShape(TreeLayout.SubtreeShape shape, sbyte direction, double distance,
            ILabelUpdater labelUpdater, IDataProvider labelLayouts, IDataAccessor labelLayoutMap)
        {
            Node root = shape.GetRoot();
            // The parent goes through GetRepresentative, so an added node is replaced by its
            // neighbor.
            Node parent = root.InDegree() > 0 ? GetRepresentative(root.FirstInEdge.Source, false) : null;
            if (root.InDegree() > 0 && IsSharedParent(parent) && !IsSharedParent(root))
            {
                NodeList parents = (NodeList)groupParents[parent];
                hider.UnhideNodes(parents, true);
                new LabelShapeBuilder(root, (LayoutGraph)root.Graph).AddLabels(shape, direction, distance, labelUpdater, true, labelLayouts, labelLayoutMap);
                for (INodeCursor nc = parents.Nodes(); nc.IsOk(); nc.Next())
                {
                    Node node = nc.Node;
                    if (node != parent)
                    {
                        hider.Hide(node);
                    }
                }
            }
        }

        public virtual bool IsSharedParent(Node node)
        {
            return sharedParents.Contains(node);
        }

        /// <summary>
        /// Returns null for a root. For several in-edges it returns the first one whose source is a
        /// group representative, and otherwise the first in-edge.
        /// </summary>
        internal virtual Edge GetParentEdge(Node node)
        {
            if (node.InDegree() < 1)
            {
                return null;
            }
            if (node.InDegree() >= 2)
            {
                for (IEdgeCursor ec = node.GetInEdgeCursor(null); ec.IsOk(); ec.Next())
                {
                    Edge edge = ec.Edge;
                    if (groupParents.ContainsKey(edge.Source))
                    {
                        return edge;
                    }
                }
                return node.FirstInEdge;
            }
            return node.FirstInEdge;
        }

        /// <summary>
        /// True when the node's parent, after GetRepresentative, belongs to a group.
        /// </summary>
        public virtual bool HasSharedParent(Node node)
        {
            return node.InDegree() > 0 && sharedParents.Contains(GetRepresentative(node.FirstInEdge.Source, false));
        }

        /// <summary>
        /// Nodes recorded by PrepareGraph map to themselves. Any other node is replaced by a
        /// neighbor: on the successor side by the target of its first out-edge, otherwise by the
        /// source of its first in-edge, each only when its degree check passes. A missing key reads
        /// as null, which true.Equals rejects.
        /// </summary>
        internal Node GetRepresentative(Node node, bool successorSide)
        {
            Node result = node;
            if (!true.Equals(originalNodes[node]))
            {
                if (successorSide)
                {
                    result = node.InDegree() > 0 ? node.FirstOutEdge.Target : node;
                }
                else
                {
                    result = node.OutDegree() > 0 ? node.FirstInEdge.Source : node;
                }
            }
            return result;
        }

        /// <summary>
        /// True when the node's first parent or any of its children belongs to a group.
        /// </summary>
        public virtual bool IsNextToSharedParent(Node node)
        {
            if (node.InDegree() > 0 && IsSharedParent(node.FirstInEdge.Source))
            {
                return true;
            }
            for (INodeCursor nc = node.GetSuccessorCursor(); nc.IsOk(); nc.Next())
            {
                if (IsSharedParent(nc.Node))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Answers node id queries while the virtual root exists: the root is its own id, and every
        /// other holder goes to the saved provider.
        /// </summary>
        private sealed class NodeIdProvider : DataProviderAdapter
        {
            private readonly MultiParentSupport support;

            public NodeIdProvider(MultiParentSupport support)
            {
                this.support = support;
            }

            public override object Get(object dataHolder)
            {
                if (dataHolder != (object)support.virtualRoot)
                {
                    return support.originalNodeIds.Get(dataHolder);
                }
                return dataHolder;
            }
        }

        /// <summary>
        /// Identifies nodes by their sorted predecessors, successors and group.
        /// </summary>
        internal class NodeSignature
        {
            private NodeList predecessors;
            private NodeList successors;
            private object groupId;

            /// <summary>
            /// Copies both neighbor lists and sorts them by node index, so two nodes with the same
            /// neighbors in a different edge order get lists in the same order.
            /// </summary>
            internal NodeSignature(INodeCursor predecessorCursor, INodeCursor successorCursor, object groupId)
            {
                this.groupId = groupId;
                predecessors = new NodeList(predecessorCursor);
                predecessors.Sort(new PredecessorComparer());
                successors = new NodeList(successorCursor);
                successors.Sort(new SuccessorComparer());
            }

            /// <summary>
            /// Equal only for the same runtime type with matching group ids (two nulls count as
            /// equal), predecessors and successors. The cheap group test runs first.
            /// </summary>
            public override bool Equals(object obj)
            {
                if ((object)this == obj)
                {
                    return true;
                }
                if (obj == null || GetType() != obj.GetType())
                {
                    return false;
                }
                NodeSignature other = (NodeSignature)obj;
                bool groupDiffers = groupId != null ? !groupId.Equals(other.groupId) : other.groupId != null;
                if (groupDiffers)
                {
                    return false;
                }
                if (!predecessors.Equals(other.predecessors))
                {
                    return false;
                }
                return successors.Equals(other.successors);
            }

            /// <summary>
            /// Combines the three parts with factor 31, matching what Equals compares; overflow
            /// wraps in C#'s default unchecked context.
            /// </summary>
            public override int GetHashCode()
            {
                int result = predecessors.GetHashCode();
                result = 31 * result + successors.GetHashCode();
                result = 31 * result + (groupId == null ? 0 : groupId.GetHashCode());
                return result;
            }

            /// <summary>
            /// Both comparers order nodes by ascending index and differ only in name.
            /// </summary>
            private sealed class PredecessorComparer : IComparer<object>
            {
                public int Compare(object x, object y)
                {
                    return Comparers.Compare(((Node)x).Index(), ((Node)y).Index());
                }
            }

            private sealed class SuccessorComparer : IComparer<object>
            {
                public int Compare(object x, object y)
                {
                    return Comparers.Compare(((Node)x).Index(), ((Node)y).Index());
                }
            }
        }

        /// <summary>
        /// Node placer that delegates to another placer and places parent groups as one unit.
        /// </summary>
        internal class NodePlacerWrapper : RotatableNodePlacerBase
        {
            /// <summary>
            /// The placer that does the real work; the wrapper only changes the shapes it sees and
            /// wraps its processor.
            /// </summary>
            private readonly INodePlacer inner;
            private readonly MultiParentSupport support;

            public NodePlacerWrapper(MultiParentSupport support, INodePlacer inner, RotatableNodePlacerBase.Matrix matrix) : base(matrix)
            {
                this.support = support;
                this.inner = inner;
            }

            public override void DetermineChildConnectors([NotNull] Node localRoot, [NotNull] IDataMap connectorMap)
            {
                inner.DetermineChildConnectors(localRoot, connectorMap);
            }

            /// <summary>
            /// Throws because the public DetermineChildConnectors hands the work to the inner
            /// placer and never reaches this method; the protected PlaceSubtree below is the same.
            /// </summary>
            protected override ParentConnectorDirection DetermineChildConnector(Node child)
            {
                throw new NotSupportedException("This method should not be reached since the wrapped NodePlacer determines the child connector.");
            }

            [NotNull]
            public override TreeLayout.SubtreeShape PlaceSubtree([NotNull] IDataProvider nodeShapeProvider, [NotNull] IDataProvider subtreeShapeProvider,
                [NotNull] LayoutGraph graph, [NotNull] Node localRoot, ParentConnectorDirection parentConnectorDirection)
            {
                // Wrapping the node shapes makes the inner placer see each group representative as
                // the merged group shape from PreProcess.
                IDataProvider shapes = new ShapeProvider(this, nodeShapeProvider);
                return inner.PlaceSubtree(shapes, subtreeShapeProvider, graph, localRoot, parentConnectorDirection);
            }

            protected override RotatedSubtreeShape PlaceSubtree(Node localRoot, ParentConnectorDirection parentConnectorDirection)
            {
                throw new NotSupportedException("This method should not be reached since the wrapped NodePlacer places the subtree.");
            }

            [CanBeNull]
            public override IProcessor CreateProcessor([NotNull] TreeLayout layouter, [NotNull] LayoutGraph graph, [NotNull] Node currentRoot)
            {
                // The inner processor may be null, and Processor checks for that before each call.
                // The matrix goes along for the direction tests.
                return new Processor(this, inner.CreateProcessor(layouter, graph, currentRoot), layouter, graph, currentRoot, modificationMatrix);
            }

            private sealed class ShapeProvider : DataProviderAdapter
            {
                private readonly IDataProvider fallback;
                private readonly NodePlacerWrapper wrapper;

                public ShapeProvider(NodePlacerWrapper wrapper, IDataProvider fallback)
                {
                    this.wrapper = wrapper;
                    this.fallback = fallback;
                }

                /// <summary>
                /// Returns the stored group shape when the node has one, and otherwise the original
                /// provider's shape.
                /// </summary>
                public override object Get(object dataHolder)
                {
                    if (!wrapper.support.subtreeShapes.ContainsKey(dataHolder))
                    {
                        return fallback.Get((Node)dataHolder);
                    }
                    return wrapper.support.subtreeShapes[dataHolder];
                }
            }

            /// <summary>
            /// Runs before and after the inner placer for one local root. When that root is a group
            /// representative, PreProcess lays out the group and PostProcess expands it again, and
            /// the fields below carry state from one call to the other.
            /// </summary>
            private class Processor : IProcessor
            {
                private readonly LayoutGraph graph;
                private readonly Node root;
                private readonly IProcessor innerProcessor;
                private readonly TreeLayout layouter;
                private readonly RotatableNodePlacerBase.Matrix matrix;
                private readonly MultiParentDescriptor descriptor;
                /// <summary>
                /// Original constraint providers. PreProcess may register overriding providers that
                /// fall back to these, and PostProcess registers these again.
                /// </summary>
                private IDataProvider sourcePortConstraints;
                private IDataProvider targetPortConstraints;
                /// <summary>
                /// Group offset from PreProcess in unrotated coordinates; PostProcess moves the
                /// root and its labels by it.
                /// </summary>
                private YPoint offset;
                /// <summary>
                /// Half the group shape height; the bus points in PostProcess lie this far from the
                /// root center.
                /// </summary>
                private double halfHeight;
                /// <summary>
                /// Port points saved by AssignPorts for a shared-parent node and restored by
                /// ApplyPath for the root.
                /// </summary>
                private YPoint inEdgeSourcePoint;
                private YPoint outEdgeTargetPoint;
                /// <summary>
                /// Port assignment map received in PreProcess. originalPortAssignments holds the
                /// entries that SharedParentPortAssignment replaced, and PostProcess writes them
                /// back.
                /// </summary>
                private IDataMap portAssignments;
                private IDataAccessor originalPortAssignments;
                /// <summary>
                /// Relative target point of the edge into an added parent, set in CreateBusPaths
                /// and applied to in-edges in ApplyPath; it stays null when there is no such edge.
                /// </summary>
                private YPoint parentTargetPoint;
                private readonly NodePlacerWrapper wrapper;

                public Processor(NodePlacerWrapper wrapper, IProcessor innerProcessor, TreeLayout layouter, LayoutGraph graph, Node root,
                    RotatableNodePlacerBase.Matrix matrix)
                {
                    this.wrapper = wrapper;
                    this.graph = graph;
                    this.root = root;
                    this.innerProcessor = innerProcessor;
                    this.layouter = layouter;
                    this.matrix = matrix;
                    descriptor = MultiParentSupport.GetMultiParentDescriptor(root);
                }

                public virtual void PreProcess(IDataMap nodePlacerMap, IDataMap portAssignmentMap, IDataMap childComparatorMap)
                {
                    MultiParentSupport support = wrapper.support;
                    targetPortConstraints = graph.GetDataProvider(PortConstraintKeys.TargetPortConstraintDpKey);
                    sourcePortConstraints = graph.GetDataProvider(PortConstraintKeys.SourcePortConstraintDpKey);
                    portAssignments = portAssignmentMap;
                    originalPortAssignments = Maps.CreateHashedDataMap();
                    // Port constraints on member edges are rewritten only for a group
                    // representative. Source constraints become South and target constraints North
                    // unless they allow any side, and strength is kept. Example: a strong East
                    // source constraint becomes a strong South one.
                    if (support.groupParents.ContainsKey(root) && (sourcePortConstraints != null || targetPortConstraints != null))
                    {
                        ObjectHashMap sourceConstraints = new ObjectHashMap();
                        ObjectHashMap targetConstraints = new ObjectHashMap();
                        NodeList parents = (NodeList)support.groupParents[root];
                        // Members must be visible for their edges to be reached. Afterwards all
                        // members are hidden and the representative is brought back.
                        support.hider.UnhideNodes(parents, true);
                        if (sourcePortConstraints != null)
                        {
                            for (INodeCursor nc = parents.Nodes(); nc.IsOk(); nc.Next())
                            {
                                for (IEdgeCursor ec = nc.Node.GetOutEdgeCursor(null); ec.IsOk(); ec.Next())
                                {
                                    Edge edge = ec.Edge;
                                    PortConstraint constraint = (PortConstraint)sourcePortConstraints.Get(edge);
                                    if (constraint != null)
                                    {
                                        PortSide side = constraint.IsAtAnySide() ? PortSide.Any : PortSide.South;
                                        sourceConstraints[edge] = PortConstraint.Create(side, constraint.IsStrong());
                                    }
                                }
                            }
                            graph.AddDataProvider(PortConstraintKeys.SourcePortConstraintDpKey, new SourceConstraintProvider(this, sourceConstraints));
                        }
                        if (targetPortConstraints != null)
                        {
                            for (INodeCursor nc = parents.Nodes(); nc.IsOk(); nc.Next())
                            {
                                for (IEdgeCursor ec = nc.Node.GetInEdgeCursor(null); ec.IsOk(); ec.Next())
                                {
                                    Edge edge = ec.Edge;
                                    PortConstraint constraint = (PortConstraint)targetPortConstraints.Get(edge);
                                    if (constraint != null)
                                    {
                                        PortSide side = !constraint.IsAtAnySide() ? PortSide.North : PortSide.Any;
                                        targetConstraints[edge] = PortConstraint.Create(side, constraint.IsStrong());
                                    }
                                }
                            }
                            graph.AddDataProvider(PortConstraintKeys.TargetPortConstraintDpKey, new TargetConstraintProvider(this, targetConstraints));
                        }
                        support.hider.Hide(parents);
                        support.hider.UnhideNode(root, true);
                    }
                    // Port positions set here are read for the bus extents, and for a
                    // shared-parent root they are saved for PostProcess.
                    AssignPorts(portAssignmentMap, root);
                    if (support.groupParents.ContainsKey(root))
                    {
                        // parent is the node above the group and may be an added one. Its other
                        // children are hidden and the group members unhidden, so for the temporary
                        // placement its children are exactly the group members.
                        Node parent = root.FirstInEdge.Source;
                        IDataProvider shapes = CreateShapeProvider(parent, true);
                        NodeList siblings = new NodeList();
                        for (INodeCursor nc = parent.GetSuccessorCursor(); nc.IsOk(); nc.Next())
                        {
                            Node node = nc.Node;
                            if (node != root)
                            {
                                siblings.Add(node);
                            }
                        }
                        support.hider.Hide(siblings);
                        NodeList groupNodes = (NodeList)support.groupParents[root];
                        support.hider.UnhideNodes(groupNodes, true);
                        // grandParent is parent itself unless parent is an added node. Its group
                        // is unhidden during placement only when integrated node labeling is on
                        // and grandParent is a shared parent.
                        Node grandParent = support.GetRepresentative(parent, false);
                        NodeList grandParents = (NodeList)support.groupParents[grandParent];
                        bool unhideGrandParents;
                        if (grandParents == null || grandParents.IsEmpty() || !layouter.IsIntegratedNodeLabeling())
                        {
                            unhideGrandParents = false;
                        }
                        else
                        {
                            unhideGrandParents = support.IsSharedParent(grandParent);
                        }
                        if (unhideGrandParents)
                        {
                            support.hider.UnhideNodes(grandParents, true);
                        }
                        // Target points of the root's out-edges are reset to the origin in the
                        // placer frame before the members are placed; ApplyPath later restores
                        // them from the saved point.
                        for (IEdgeCursor ec = root.GetOutEdgeCursor(null); ec.IsOk(); ec.Next())
                        {
                            SetTargetPointRel(ec.Edge, YPoint.Origin);
                        }
                        layouter.SortChildNodes(parent);
                        // A SimpleNodePlacer with a centered root arranges the members as children
                        // of parent, taking spacing and vertical alignment from parent's
                        // descriptor.
                        INodePlacer placer = CreateGroupNodePlacer(matrix, parent);
                        // The placer may move parent, so its location is restored after placement.
                        YPoint parentLocation = graph.GetLocation(parent);
                        EdgeList temporaryEdges = new EdgeList();
                        // When parent is not recorded as original, each member other than the root
                        // gets a temporary edge from parent, and these edges are removed right
                        // after PlaceSubtree.
                        if (!true.Equals(support.originalNodes[parent]))
                        {
                            for (INodeCursor nc = groupNodes.Nodes(); nc.IsOk(); nc.Next())
                            {
                                Node node = nc.Node;
                                if (node != root)
                                {
                                    temporaryEdges.Add(graph.CreateEdge(parent, node));
                                }
                            }
                        }
                        placer.PlaceSubtree(shapes, shapes, graph, parent, ParentConnectorDirection.None);
                        if (!temporaryEdges.IsEmpty())
                        {
                            for (IEdgeCursor ec = temporaryEdges.Edges(); ec.IsOk(); ec.Next())
                            {
                                graph.RemoveEdge(ec.Edge);
                            }
                        }
                        graph.SetLocation(parent, parentLocation);
                        // The merged group shape is built from shapes with no excluded node and no
                        // extension.
                        IDataProvider plainShapes = CreateShapeProvider(parent, false);
                        RotatedSubtreeShape groupShape = new RotatedSubtreeShape(matrix, (TreeLayout.SubtreeShape)plainShapes.Get(root));
                        double minInX = double.MaxValue;
                        double maxInX = double.MinValue;
                        double minOutX = double.MaxValue;
                        double maxOutX = double.MinValue;
                        // Merges each member's shape into the group shape. It also tracks, in the
                        // placer frame, the horizontal extent of the members' in-edge ports and
                        // out-edge ports for the bus segments.
                        for (INodeCursor nc = groupNodes.Nodes(); nc.IsOk(); nc.Next())
                        {
                            Node node = nc.Node;
                            RotatedSubtreeShape nodeShape = new RotatedSubtreeShape(matrix, (TreeLayout.SubtreeShape)plainShapes.Get(node));
                            groupShape.MergeWith(nodeShape);
                            RectD rectangle = nodeShape.GetRectangle();
                            groupShape.GetBounds().Add(rectangle.GetX(), rectangle.GetY(), rectangle.GetWidth(), rectangle.GetHeight());
                            double inX = GetTargetPointAbs(node.FirstInEdge).X;
                            minInX = Math.Min(minInX, inX);
                            maxInX = Math.Max(maxInX, inX);
                            for (IEdgeCursor ec = node.GetOutEdgeCursor(null); ec.IsOk(); ec.Next())
                            {
                                double outX = GetSourcePointAbs(ec.Edge).X;
                                minOutX = Math.Min(minOutX, outX);
                                maxOutX = Math.Max(maxOutX, outX);
                            }
                            // From here on, non-root members are stored relative to the root, and
                            // PostProcess and GetGroupBounds add the root position back. Example:
                            // a member at (150, 40) with the root at (100, 40) is stored at (50,
                            // 0).
                            if (node != root)
                            {
                                graph.SetLocation(node, graph.GetX(node) - graph.GetX(root), graph.GetY(node) - graph.GetY(root));
                            }
                        }
                        AddBusSegments(groupShape, minInX, maxInX, minOutX, maxOutX);
                        // Centers the shape: dx and dy are the distance from the core center to
                        // the center of the full bounds. Example: a bounds centerX of 60 and a
                        // core centerX of 40 give dx 20. Each border line is moved along its own
                        // axis by one of the two values and offset by the other.
                        RectD bounds = groupShape.GetRectangle();
                        double dx = bounds.CenterX - groupShape.GetCoreBounds().GetCenterX();
                        double dy = bounds.CenterY - groupShape.GetCenterY();
                        groupShape.GetBorderLine(0).MoveBy(dx);
                        groupShape.GetBorderLine(2).MoveBy(dx);
                        groupShape.GetBorderLine(1).AddOffset(dx);
                        groupShape.GetBorderLine(3).AddOffset(dx);
                        groupShape.GetBorderLine(0).AddOffset(dy);
                        groupShape.GetBorderLine(2).AddOffset(dy);
                        groupShape.GetBorderLine(1).MoveBy(dy);
                        groupShape.GetBorderLine(3).MoveBy(dy);
                        groupShape.GetCoreBounds().Move(dx, dy);
                        groupShape.GetBounds().Move(dx, dy);
                        // The connector goes to the top middle of the shifted core.
                        groupShape.SetConnectorPoint(groupShape.GetCoreBounds().GetCenterX(), groupShape.GetMinY());
                        groupShape.AdjustConnector();
                        groupShape.UpdateBounds();
                        // Stored before the bounds are reset to the core, so that ShapeProvider
                        // can hand it to the inner placer.
                        support.subtreeShapes[root] = groupShape.GetShape();
                        TreeLayout.SubtreeShape.ShapeBounds coreBounds = groupShape.GetCoreBounds();
                        groupShape.GetBounds().SetBounds(coreBounds.GetX(), coreBounds.GetY(), coreBounds.GetWidth(), coreBounds.GetHeight());
                        RotatableNodePlacerBase.Matrix inverse = matrix.Invert();
                        // The placer-frame shift is rotated back with the inverse matrix so
                        // PostProcess can apply it in graph coordinates.
                        offset = RotatableNodePlacerBase.Translate(inverse, new YPoint(dx, dy));
                        support.groupOffsets[root] = offset;
                        halfHeight = groupShape.GetHeight() * 0.5;
                        // Restores visibility: members hidden except the root, the grandparent
                        // group likewise, and the siblings shown again.
                        support.hider.Hide(groupNodes);
                        support.hider.UnhideNode(root, true);
                        if (unhideGrandParents)
                        {
                            support.hider.Hide(grandParents);
                            support.hider.UnhideNode(grandParent, true);
                        }
                        support.hider.UnhideNodes(siblings, true);
                    }
                    if (innerProcessor != null)
                    {
                        innerProcessor.PreProcess(nodePlacerMap, portAssignmentMap, childComparatorMap);
                    }
                }

                /// <summary>
                /// excludedNode gets no integrated labels, and extendToSuccessor adds a long
                /// segment below each node at its out-edge port.
                /// </summary>
                private DataProviderAdapter CreateShapeProvider(Node excludedNode, bool extendToSuccessor)
                {
                    return new ShapeWithLabelsProvider(this, excludedNode, extendToSuccessor);
                }

                /// <summary>
                /// Sorts children and assigns ports for node and each of its neighbors through the
                /// wrapped assignments. For a shared-parent node it also saves, in the placer
                /// frame, its first in-edge source point and first out-edge target point for
                /// ApplyPath.
                /// </summary>
                private void AssignPorts(IDataMap portAssignmentMap, Node node)
                {
                    SortChildren(node);
                    GetPortAssignment(portAssignmentMap, node).AssignPorts(graph, node);
                    for (INodeCursor nc = node.GetNeighborCursor(); nc.IsOk(); nc.Next())
                    {
                        Node neighbor = nc.Node;
                        SortChildren(neighbor);
                        GetPortAssignment(portAssignmentMap, neighbor).AssignPorts(graph, neighbor);
                    }
                    if (wrapper.support.IsSharedParent(node))
                    {
                        inEdgeSourcePoint = GetSourcePointRel(node.FirstInEdge);
                        outEdgeTargetPoint = GetTargetPointRel(node.FirstOutEdge);
                    }
                }

                private void SortChildren(Node node)
                {
                    if (node.OutDegree() > 0)
                    {
                        layouter.SortChildNodes(node);
                    }
                }

                /// <summary>
                /// Uses the node's own assignment from the map if there is one, otherwise the
                /// layouter's default, and wraps it according to whether the node is a group
                /// member.
                /// </summary>
                private IPortAssignment GetPortAssignment(IDataMap portAssignmentMap, Node node)
                {
                    IPortAssignment assignment;
                    if (portAssignmentMap != null && portAssignmentMap.Get(node) != null)
                    {
                        assignment = (IPortAssignment)portAssignmentMap.Get(node);
                    }
                    else
                    {
                        assignment = layouter.PortAssignment;
                    }
                    if (wrapper.support.IsSharedParent(node))
                    {
                        return new SharedParentPortAssignment(this, assignment, portAssignmentMap);
                    }
                    return new MemberPortAssignment(this, assignment);
                }

                /// <summary>
                /// Adds obstacle segments for the buses. Above the shape, a line runs from the
                /// center up at minInX, across to maxInX at busDistance above the shape, and back
                /// down. Below, the same is done for the out ports. Polyline style replaces the
                /// straight crossing with a peak at the center another busDistance further out.
                /// Example: MinY 0 and distance 10 give top -10 and a peak at -20.
                /// </summary>
                private void AddBusSegments(RotatedSubtreeShape shape, double minInX, double maxInX, double minOutX, double maxOutX)
                {
                    double busDistance = descriptor.GetMinimumBusDistance();
                    double top = shape.GetMinY() - busDistance;
                    double bottom = shape.GetMaxY() + busDistance;
                    double centerX = shape.GetCenterX();
                    double centerY = shape.GetCenterY();
                    shape.AddLineSegment(minInX, centerY, minInX, top);
                    if (descriptor.GetEdgeStyle() != MultiParentRoutingStyle.Polyline)
                    {
                        shape.AddLineSegment(minInX, top, maxInX, top);
                    }
                    else
                    {
                        shape.AddLineSegment(minInX, top, centerX, top - busDistance);
                        shape.AddLineSegment(centerX, top - busDistance, maxInX, top);
                    }
                    shape.AddLineSegment(maxInX, top, maxInX, centerY);
                    shape.AddLineSegment(minOutX, centerY, minOutX, bottom);
                    if (descriptor.GetEdgeStyle() != MultiParentRoutingStyle.Polyline)
                    {
                        shape.AddLineSegment(minOutX, bottom, maxOutX, bottom);
                    }
                    else
                    {
                        shape.AddLineSegment(minOutX, bottom, centerX, bottom + busDistance);
                        shape.AddLineSegment(centerX, bottom + busDistance, maxOutX, bottom);
                    }
                    shape.AddLineSegment(maxOutX, bottom, maxOutX, centerY);
                    shape.UpdateBounds();
                }

                /// <summary>
                /// These helpers convert edge points into the placer frame with the wrapper's
                /// matrix; the setters convert back with its inverse.
                /// </summary>
                private YPoint GetSourcePointAbs(Edge edge)
                {
                    return RotatableNodePlacerBase.Translate(wrapper.ModificationMatrix, graph.GetSourcePointAbs(edge));
                }

                private YPoint GetTargetPointAbs(Edge edge)
                {
                    return RotatableNodePlacerBase.Translate(wrapper.ModificationMatrix, graph.GetTargetPointAbs(edge));
                }

                private YPoint GetTargetPointRel(Edge edge)
                {
                    return RotatableNodePlacerBase.Translate(wrapper.ModificationMatrix, graph.GetTargetPointRel(edge));
                }

                private YPoint GetSourcePointRel(Edge edge)
                {
                    return RotatableNodePlacerBase.Translate(wrapper.ModificationMatrix, graph.GetSourcePointRel(edge));
                }

                private void SetTargetPointRel(Edge edge, YPoint point)
                {
                    graph.SetTargetPointRel(edge, RotatableNodePlacerBase.Translate(wrapper.ModificationMatrix.Invert(), point));
                }

                private void SetSourcePointRel(Edge edge, YPoint point)
                {
                    graph.SetSourcePointRel(edge, RotatableNodePlacerBase.Translate(wrapper.ModificationMatrix.Invert(), point));
                }

                /// <summary>
                /// Placer for a group's members: centered root, with node distance and vertical
                /// alignment from the node's descriptor.
                /// </summary>
                public virtual INodePlacer CreateGroupNodePlacer(RotatableNodePlacerBase.Matrix placerMatrix, Node node)
                {
                    SimpleNodePlacer placer = new SimpleNodePlacer(placerMatrix, RotatableNodePlacerBase.RootAlignment.Center);
                    MultiParentDescriptor nodeDescriptor = MultiParentSupport.GetMultiParentDescriptor(node);
                    placer.MinimumNodeDistance = nodeDescriptor.MinimumNodeDistance;
                    placer.SetVerticalAlignment(nodeDescriptor.GetVerticalAlignment());
                    return placer;
                }

                public virtual void PostProcess()
                {
                    // The inner processor runs first, so the group is expanded after the regular
                    // postprocessing.
                    if (innerProcessor != null)
                    {
                        innerProcessor.PostProcess();
                    }
                    MultiParentSupport support = wrapper.support;
                    if (support.groupParents.ContainsKey(root))
                    {
                        // Records what is hidden and unhides everything so members and their edges
                        // can be handled; the same nodes are hidden again at the end.
                        NodeList hidden = new NodeList(support.hider.GetHiddenNodes());
                        support.hider.UnhideAll();
                        double centerX = graph.GetCenterX(root);
                        double centerY = graph.GetCenterY(root);
                        YPoint parentBusPoint;
                        YPoint childBusPoint;
                        // The bus points lie halfHeight from the root center, one on the parent
                        // side and one on the child side, according to the direction. Example:
                        // center (100, 50), halfHeight 20 and direction 0 give a parent bus at
                        // (100, 30) and a child bus at (100, 70).
                        switch (GetDirection(matrix))
                        {
                            case 1:
                                parentBusPoint = new YPoint(centerX + halfHeight, centerY);
                                childBusPoint = new YPoint(centerX - halfHeight, centerY);
                                break;
                            case 2:
                                parentBusPoint = new YPoint(centerX, centerY + halfHeight);
                                childBusPoint = new YPoint(centerX, centerY - halfHeight);
                                break;
                            case 3:
                                parentBusPoint = new YPoint(centerX - halfHeight, centerY);
                                childBusPoint = new YPoint(centerX + halfHeight, centerY);
                                break;
                            default:
                                parentBusPoint = new YPoint(centerX, centerY - halfHeight);
                                childBusPoint = new YPoint(centerX, centerY + halfHeight);
                                break;
                        }
                        // The root and its node labels move by the group offset from PreProcess.
                        graph.SetLocation(root, graph.GetX(root) + offset.X, graph.GetY(root) + offset.Y);
                        IDataProvider nodeLabels = graph.GetDataProvider(LabelLayoutKeys.NodeLabelLayoutDpKey);
                        if (nodeLabels != null && nodeLabels.Get(root) != null)
                        {
                            LabelLayout[] labels = (LabelLayout[])nodeLabels.Get(root);
                            for (int i = 0; i < labels.Length; i++)
                            {
                                LabelLayout label = labels[i];
                                label.SetLocation(label.X + offset.X, label.Y + offset.Y);
                            }
                        }
                        INodeMap paths = CreateBusPaths(parentBusPoint, childBusPoint);
                        NodeList parents = (NodeList)support.groupParents[root];
                        // Read after the move, so members are placed relative to the shifted root.
                        double rootX = graph.GetX(root);
                        double rootY = graph.GetY(root);
                        for (INodeCursor nc = parents.Nodes(); nc.IsOk(); nc.Next())
                        {
                            Node node = nc.Node;
                            if (node != root)
                            {
                                graph.SetLocation(node, graph.GetX(node) + rootX, graph.GetY(node) + rootY);
                            }
                            ApplyPath(paths, node);
                        }
                        MoveLabels(parents);
                        support.hider.Hide(hidden);
                    }
                    // Writes back, for each node in the graph, the port assignments that
                    // SharedParentPortAssignment replaced.
                    for (INodeCursor nc = graph.GetNodeCursor(); nc.IsOk(); nc.Next())
                    {
                        Node node = nc.Node;
                        if (originalPortAssignments.Get(node) != null)
                        {
                            portAssignments.Set(node, originalPortAssignments.Get(node));
                        }
                    }
                    // Registers the original constraint providers again, replacing any overriding
                    // ones.
                    if (sourcePortConstraints != null)
                    {
                        graph.AddDataProvider(PortConstraintKeys.SourcePortConstraintDpKey, sourcePortConstraints);
                    }
                    if (targetPortConstraints != null)
                    {
                        graph.AddDataProvider(PortConstraintKeys.TargetPortConstraintDpKey, targetPortConstraints);
                    }
                }

                /// <summary>
                /// For each member other than the root, labels on all its edges except those into
                /// shared parents move by the location delta the graph reports for the edge's
                /// target, and the label updater is told. Labels on the root's first in-edge move
                /// by the group offset only; labels on its other in-edges move by the root's
                /// location delta and are updated.
                /// </summary>
                private void MoveLabels(NodeList parents)
                {
                    IDataProvider edgeLabels = graph.GetDataProvider(LabelLayoutKeys.EdgeLabelLayoutDpKey);
                    if (edgeLabels != null)
                    {
                        for (INodeCursor nc = parents.Nodes(); nc.IsOk(); nc.Next())
                        {
                            Node node = nc.Node;
                            if (node == root)
                            {
                                continue;
                            }
                            for (IEdgeCursor ec = node.GetEdgeCursor(); ec.IsOk(); ec.Next())
                            {
                                Edge edge = ec.Edge;
                                if (edge.Source == node && wrapper.support.IsSharedParent(edge.Target))
                                {
                                    continue;
                                }
                                YVector delta = graph.GetLocationDelta(edge.Target);
                                LabelLayout[] labels = (LabelLayout[])edgeLabels.Get(edge);
                                if (labels == null)
                                {
                                    continue;
                                }
                                for (int i = 0; i < labels.Length; i++)
                                {
                                    LabelLayout label = labels[i];
                                    label.SetLocation(label.X + delta.X, label.Y + delta.Y);
                                    layouter.GetLabelUpdater().Update(graph, label);
                                }
                            }
                        }
                        double dx = offset.X;
                        double dy = offset.Y;
                        for (IEdgeCursor ec = root.GetInEdgeCursor(null); ec.IsOk(); ec.Next())
                        {
                            Edge edge = ec.Edge;
                            LabelLayout[] labels = (LabelLayout[])edgeLabels.Get(edge);
                            if (labels == null)
                            {
                                continue;
                            }
                            if (root.FirstInEdge != edge)
                            {
                                for (int i = 0; i < labels.Length; i++)
                                {
                                    LabelLayout label = labels[i];
                                    label.SetLocation(label.X + graph.GetLocationDelta(root).X, label.Y + graph.GetLocationDelta(root).Y);
                                    layouter.GetLabelUpdater().Update(graph, label);
                                }
                            }
                            else
                            {
                                for (int i = 0; i < labels.Length; i++)
                                {
                                    LabelLayout label = labels[i];
                                    label.SetLocation(label.X + dx, label.Y + dy);
                                }
                            }
                        }
                    }
                }

                /// <summary>
                /// Builds one point list per neighbor representative. For each in-edge of the root
                /// it holds the edge's bends followed by the parent bus point, keyed by the
                /// source's representative. For each out-edge it holds the child bus point followed
                /// by the edge's bends, keyed by the target's representative.
                /// </summary>
                private INodeMap CreateBusPaths(YPoint parentBusPoint, YPoint childBusPoint)
                {
                    INodeMap paths = Maps.CreateHashedNodeMap();
                    for (IEdgeCursor ec = root.GetInEdgeCursor(null); ec.IsOk(); ec.Next())
                    {
                        Edge edge = ec.Edge;
                        YList points = new YList();
                        // When the source is an added node, the path starts with the bends and end
                        // point of the edge into it, and that edge's relative target point is
                        // saved for ApplyPath.
                        if (wrapper.support.GetRepresentative(edge.Source, false) != edge.Source)
                        {
                            Edge parentEdge = edge.Source.FirstInEdge;
                            parentTargetPoint = graph.GetTargetPointRel(parentEdge);
                            points.Splice(graph.GetPoints(parentEdge));
                            points.Add(graph.GetTargetPointAbs(parentEdge));
                        }
                        points.Splice(graph.GetPoints(edge));
                        points.Add(parentBusPoint);
                        Node source = wrapper.support.GetRepresentative(edge.Source, false);
                        paths.Set(source, points);
                    }
                    for (IEdgeCursor ec = root.GetOutEdgeCursor(null); ec.IsOk(); ec.Next())
                    {
                        Edge edge = ec.Edge;
                        YList points = graph.GetPoints(edge);
                        points.Insert(0, childBusPoint);
                        Node target = wrapper.support.GetRepresentative(edge.Target, true);
                        paths.Set(target, points);
                    }
                    return paths;
                }

                /// <summary>
                /// Gives each edge of a member a copy of the shared path, plus one point so that
                /// the edge reaches the bus from its own port.
                /// </summary>
                private void ApplyPath(INodeMap paths, Node node)
                {
                    if (node == root)
                    {
                        // For the root, the ports saved in AssignPorts are restored first.
                        SetSourcePointRel(root.FirstInEdge, inEdgeSourcePoint);
                        for (IEdgeCursor ec = root.GetOutEdgeCursor(null); ec.IsOk(); ec.Next())
                        {
                            SetTargetPointRel(ec.Edge, outEdgeTargetPoint);
                        }
                    }
                    MultiParentRoutingStyle style = descriptor.GetEdgeStyle();
                    for (IEdgeCursor ec = node.GetOutEdgeCursor(null); ec.IsOk(); ec.Next())
                    {
                        Edge edge = ec.Edge;
                        YPoint source = graph.GetSourcePointAbs(edge);
                        double sourceX = source.X;
                        double sourceY = source.Y;
                        Node target = wrapper.support.GetRepresentative(edge.Target, true);
                        YList points = new YList(((YList)paths.Get(target)).Cursor());
                        if (!points.IsEmpty())
                        {
                            // Orthogonal style adds a point in line with the port and level with
                            // the bus end. Polyline style moves that point busDistance further, on
                            // a side set by the direction. Example, vertical and orthogonal: a
                            // port at (80, 60) and a child bus at (100, 70) add (80, 70).
                            YPoint first = (YPoint)points.First;
                            if (IsVertical(matrix))
                            {
                                if (style == MultiParentRoutingStyle.Orthogonal)
                                {
                                    points.Insert(0, new YPoint(sourceX, first.Y));
                                }
                                else if (style == MultiParentRoutingStyle.Polyline)
                                {
                                    if (GetDirection(matrix) != 0)
                                    {
                                        points.Insert(0, new YPoint(sourceX, first.Y + descriptor.GetMinimumBusDistance()));
                                    }
                                    else
                                    {
                                        points.Insert(0, new YPoint(sourceX, first.Y - descriptor.GetMinimumBusDistance()));
                                    }
                                }
                            }
                            else
                            {
                                if (style == MultiParentRoutingStyle.Orthogonal)
                                {
                                    points.Insert(0, new YPoint(first.X, sourceY));
                                }
                                else if (style == MultiParentRoutingStyle.Polyline)
                                {
                                    if (GetDirection(matrix) != 3)
                                    {
                                        points.Insert(0, new YPoint(first.X + descriptor.GetMinimumBusDistance(), sourceY));
                                    }
                                    else
                                    {
                                        points.Insert(0, new YPoint(first.X - descriptor.GetMinimumBusDistance(), sourceY));
                                    }
                                }
                            }
                        }
                        if (!points.IsEmpty())
                        {
                            graph.SetPoints(edge, points);
                        }
                    }
                    // In-edges end at this member's first in-edge target point, which is read once
                    // before the loop.
                    YPoint targetPoint = graph.GetTargetPointAbs(node.FirstInEdge);
                    double targetX = targetPoint.X;
                    double targetY = targetPoint.Y;
                    for (IEdgeCursor ec = node.GetInEdgeCursor(null); ec.IsOk(); ec.Next())
                    {
                        Edge edge = ec.Edge;
                        if (parentTargetPoint != null)
                        {
                            graph.SetTargetPointRel(edge, parentTargetPoint);
                        }
                        Node source = wrapper.support.GetRepresentative(edge.Source, false);
                        YList points = new YList(((YList)paths.Get(source)).Cursor());
                        if (!points.IsEmpty())
                        {
                            // The last path point is the parent bus point. A point in line with
                            // the member's target port is appended as for out-edges, with the
                            // polyline offset on the opposite side.
                            YPoint last = (YPoint)points.Last;
                            if (IsVertical(matrix))
                            {
                                if (style == MultiParentRoutingStyle.Orthogonal)
                                {
                                    points.Add(new YPoint(targetX, last.Y));
                                }
                                else if (style == MultiParentRoutingStyle.Polyline)
                                {
                                    if (GetDirection(matrix) != 0)
                                    {
                                        points.Add(new YPoint(targetX, last.Y - descriptor.GetMinimumBusDistance()));
                                    }
                                    else
                                    {
                                        points.Add(new YPoint(targetX, last.Y + descriptor.GetMinimumBusDistance()));
                                    }
                                }
                            }
                            else
                            {
                                if (style == MultiParentRoutingStyle.Orthogonal)
                                {
                                    points.Add(new YPoint(last.X, targetY));
                                }
                                else if (style == MultiParentRoutingStyle.Polyline)
                                {
                                    if (GetDirection(matrix) != 3)
                                    {
                                        points.Add(new YPoint(last.X - descriptor.GetMinimumBusDistance(), targetY));
                                    }
                                    else
                                    {
                                        points.Add(new YPoint(last.X + descriptor.GetMinimumBusDistance(), targetY));
                                    }
                                }
                            }
                        }
                        if (!points.IsEmpty())
                        {
                            graph.SetPoints(edge, points);
                        }
                    }
                }

                /// <summary>
                /// Maps the matrix to a direction index: Default and MirHor give 0, MirVert and
                /// Rot180 give 2, Rot270 and MirHorRot90 give 3, and any other matrix gives 1.
                /// PostProcess, ApplyPath and the label builder use it.
                /// </summary>
                private int GetDirection(RotatableNodePlacerBase.Matrix placerMatrix)
                {
                    if (placerMatrix.IsEqual(RotatableNodePlacerBase.Matrix.Default) || placerMatrix.IsEqual(RotatableNodePlacerBase.Matrix.MirHor))
                    {
                        return 0;
                    }
                    if (placerMatrix.IsEqual(RotatableNodePlacerBase.Matrix.MirVert) || placerMatrix.IsEqual(RotatableNodePlacerBase.Matrix.Rot180))
                    {
                        return 2;
                    }
                    if (placerMatrix.IsEqual(RotatableNodePlacerBase.Matrix.Rot270) || placerMatrix.IsEqual(RotatableNodePlacerBase.Matrix.MirHorRot90))
                    {
                        return 3;
                    }
                    return 1;
                }

                /// <summary>
                /// True for Default, MirHor, MirVert and Rot180, the matrices GetDirection maps to
                /// 0 or 2.
                /// </summary>
                private bool IsVertical(RotatableNodePlacerBase.Matrix placerMatrix)
                {
                    if (placerMatrix.IsEqual(RotatableNodePlacerBase.Matrix.Default)
                        || placerMatrix.IsEqual(RotatableNodePlacerBase.Matrix.MirHor)
                        || placerMatrix.IsEqual(RotatableNodePlacerBase.Matrix.MirVert))
                    {
                        return true;
                    }
                    return placerMatrix.IsEqual(RotatableNodePlacerBase.Matrix.Rot180);
                }

                /// <summary>
                /// Returns the rewritten constraint for edges in the override map. For other edges
                /// it asks the original provider kept by the processor, so the lookup never comes
                /// back to this provider.
                /// </summary>
                private sealed class SourceConstraintProvider : DataProviderAdapter
                {
                    private readonly ObjectHashMap overrides;
                    private readonly Processor processor;

                    public SourceConstraintProvider(Processor processor, ObjectHashMap overrides)
                    {
                        this.processor = processor;
                        this.overrides = overrides;
                    }

                    public override object Get(object dataHolder)
                    {
                        if (!overrides.ContainsKey(dataHolder))
                        {
                            return processor.sourcePortConstraints.Get(dataHolder);
                        }
                        return overrides[dataHolder];
                    }
                }

                /// <summary>
                /// Same as SourceConstraintProvider, for target constraints.
                /// </summary>
                private sealed class TargetConstraintProvider : DataProviderAdapter
                {
                    private readonly ObjectHashMap overrides;
                    private readonly Processor processor;

                    public TargetConstraintProvider(Processor processor, ObjectHashMap overrides)
                    {
                        this.processor = processor;
                        this.overrides = overrides;
                    }

                    public override object Get(object dataHolder)
                    {
                        if (!overrides.ContainsKey(dataHolder))
                        {
                            return processor.targetPortConstraints.Get(dataHolder);
                        }
                        return overrides[dataHolder];
                    }
                }

                private sealed class ShapeWithLabelsProvider : DataProviderAdapter
                {
                    private readonly Node excludedNode;
                    private readonly bool extendToSuccessor;
                    private readonly Processor processor;

                    public ShapeWithLabelsProvider(Processor processor, Node excludedNode, bool extendToSuccessor)
                    {
                        this.processor = processor;
                        this.excludedNode = excludedNode;
                        this.extendToSuccessor = extendToSuccessor;
                    }

                    public override object Get(object dataHolder)
                    {
                        Node node = (Node)dataHolder;
                        TreeLayout.SubtreeShape shape = processor.layouter.GetNodeShape(node);
                        // Labels are added at distance 2 in the processor's direction, except on
                        // the excluded node.
                        if (processor.layouter.IsIntegratedNodeLabeling() && node != excludedNode)
                        {
                            new LabelShapeBuilder(node, processor.graph).AddLabels(shape, (sbyte)processor.GetDirection(processor.matrix), 2d,
                                processor.layouter.GetLabelUpdater(), false, processor.layouter.GetLabelLayoutProvider(), processor.layouter.GetLabelLayoutMap());
                        }
                        // Adds a vertical segment 1000 long, running from the connector at the x
                        // of the node's first out-edge port; the node needs an out-edge here.
                        if (extendToSuccessor)
                        {
                            YPoint source = processor.graph.GetSourcePointAbs(node.FirstOutEdge);
                            shape.AddLineSegment(source.X, shape.GetConnectorY(), source.X, shape.GetConnectorY() + 1000d);
                        }
                        return shape;
                    }
                }

                /// <summary>
                /// Assigns the ports of a parent group and aligns the ports of all its members.
                /// </summary>
                private sealed class SharedParentPortAssignment : IPortAssignment
                {
                    private readonly IPortAssignment inner;
                    private readonly IDataMap portAssignmentMap;
                    private readonly Processor processor;

                    public SharedParentPortAssignment(Processor processor, IPortAssignment inner, IDataMap portAssignmentMap)
                    {
                        this.processor = processor;
                        this.inner = inner;
                        this.portAssignmentMap = portAssignmentMap;
                    }

                    public void AssignPorts(LayoutGraph graph, Node node)
                    {
                        MultiParentSupport support = processor.wrapper.support;
                        // A distributed-north default assignment is used as it is. Any other
                        // assignment is replaced for this node by a centered mode-None one, and
                        // the map entry is swapped as well, with the old value saved for
                        // PostProcess.
                        if (inner is DefaultPortAssignment && ((DefaultPortAssignment)inner).Mode == PortAssignmentMode.DistributedNorth)
                        {
                            inner.AssignPorts(graph, node);
                        }
                        else
                        {
                            new DefaultPortAssignment(PortAssignmentMode.None, 0.5).AssignPorts(graph, node);
                            if (portAssignmentMap != null)
                            {
                                processor.originalPortAssignments.Set(node, portAssignmentMap.Get(node));
                                portAssignmentMap.Set(node, new DefaultPortAssignment(PortAssignmentMode.None, 0.5));
                            }
                        }
                        // Unhides this group, the group above it (found through the representative
                        // of the node's first parent) and every group below it, so all member
                        // edges exist while ports are assigned.
                        NodeList parents = (NodeList)support.groupParents[node];
                        support.hider.UnhideNodes(parents, true);
                        NodeList upperParents = new NodeList();
                        Node upperParent = support.GetRepresentative(node.FirstInEdge.Source, false);
                        if (support.groupParents.ContainsKey(upperParent))
                        {
                            upperParents.Splice((NodeList)support.groupParents[upperParent]);
                            support.hider.UnhideNodes(upperParents, true);
                        }
                        NodeList lowerParents = new NodeList();
                        NodeList lowerRepresentatives = new NodeList();
                        for (IEdgeCursor ec = node.GetOutEdgeCursor(null); ec.IsOk(); ec.Next())
                        {
                            Edge edge = ec.Edge;
                            Node target = support.GetRepresentative(edge.Target, true);
                            lowerRepresentatives.Add(target);
                            if (support.groupParents.ContainsKey(target))
                            {
                                NodeList targetParents = (NodeList)support.groupParents[target];
                                lowerParents.Splice(targetParents);
                            }
                        }
                        if (!lowerParents.IsEmpty())
                        {
                            support.hider.UnhideNodes(lowerParents, true);
                        }
                        // Each member gets ports from the inner assignment. Then all its in-edges
                        // take the source point of its first in-edge and all its out-edges the
                        // target point of its first out-edge, so its edges meet each neighbor at
                        // the same relative point.
                        for (INodeCursor nc = parents.Nodes(); nc.IsOk(); nc.Next())
                        {
                            Node parent = nc.Node;
                            inner.AssignPorts(graph, parent);
                            YPoint sourcePoint = graph.GetSourcePointRel(parent.FirstInEdge);
                            YPoint targetPoint = graph.GetTargetPointRel(parent.FirstOutEdge);
                            for (IEdgeCursor ec = parent.GetInEdgeCursor(null); ec.IsOk(); ec.Next())
                            {
                                graph.SetSourcePointRel(ec.Edge, sourcePoint);
                            }
                            for (IEdgeCursor ec = parent.GetOutEdgeCursor(null); ec.IsOk(); ec.Next())
                            {
                                graph.SetTargetPointRel(ec.Edge, targetPoint);
                            }
                        }
                        // Hides the neighbor groups and this group again, leaving only the
                        // representatives visible.
                        if (!upperParents.IsEmpty())
                        {
                            support.hider.Hide(upperParents);
                            support.hider.UnhideNode(upperParent, true);
                        }
                        if (!lowerParents.IsEmpty())
                        {
                            support.hider.Hide(lowerParents);
                            support.hider.UnhideNodes(lowerRepresentatives, true);
                        }
                        support.hider.Hide(parents);
                        support.hider.UnhideNode(node, true);
                    }
                }

                /// <summary>
                /// Assigns the ports of an ordinary node and aligns the edges to parent groups.
                /// </summary>
                private sealed class MemberPortAssignment : IPortAssignment
                {
                    private readonly IPortAssignment inner;
                    private readonly Processor processor;

                    public MemberPortAssignment(Processor processor, IPortAssignment inner)
                    {
                        this.processor = processor;
                        this.inner = inner;
                    }

                    public void AssignPorts(LayoutGraph graph, Node node)
                    {
                        MultiParentSupport support = processor.wrapper.support;
                        inner.AssignPorts(graph, node);
                        // When the node's parent is a group representative, all in-edges, now
                        // including those from the unhidden members, take the source point of the
                        // first in-edge.
                        if (node.InDegree() > 0)
                        {
                            Node parent = support.GetRepresentative(node.FirstInEdge.Source, false);
                            if (support.groupParents.ContainsKey(parent))
                            {
                                NodeList parents = (NodeList)support.groupParents[parent];
                                support.hider.UnhideNodes(parents, true);
                                YPoint sourcePoint = graph.GetSourcePointRel(node.FirstInEdge);
                                for (IEdgeCursor ec = node.GetInEdgeCursor(null); ec.IsOk(); ec.Next())
                                {
                                    graph.SetSourcePointRel(ec.Edge, sourcePoint);
                                }
                                support.hider.Hide(parents);
                                support.hider.UnhideNode(parent, true);
                            }
                        }
                        // The out-edges are copied first because unhiding a child group adds edges
                        // to this node inside the loop.
                        EdgeList outEdges = new EdgeList(node.GetOutEdgeCursor(null));
                        for (IEdgeCursor ec = outEdges.Edges(); ec.IsOk(); ec.Next())
                        {
                            Edge edge = ec.Edge;
                            Node target = support.GetRepresentative(edge.Target, true);
                            if (!support.groupParents.ContainsKey(target))
                            {
                                continue;
                            }
                            NodeList targetParents = (NodeList)support.groupParents[target];
                            support.hider.UnhideNodes(targetParents, true);
                            // The target point of the edge into the representative is set on the
                            // first in-edge of every other member of that group.
                            YPoint targetPoint = graph.GetTargetPointRel(edge);
                            for (INodeCursor nc = targetParents.Nodes(); nc.IsOk(); nc.Next())
                            {
                                Node member = nc.Node;
                                if (member != target)
                                {
                                    graph.SetTargetPointRel(member.FirstInEdge, targetPoint);
                                }
                            }
                            support.hider.Hide(targetParents);
                            support.hider.UnhideNode(target, true);
                        }
                    }
                }
            }
        }
    }
}
