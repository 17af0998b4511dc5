namespace zaldaNia.jalsaTro.Layout.Grouping
{
    /// <summary>
    /// Instances of this class lay out the contents of each group separately and move each result
    /// back to the location of its group node.
    /// </summary>
    public class GroupNodeLayouter : AbstractLayoutStage
    {
        private GroupHierarchy internalGraph;
        private MinimumNodeSizeBoundsCalculator boundsCalculator;

        /// <summary>
        /// Creates a new instance of <see cref="GroupNodeLayouter"/> which
        /// will run the specified core.
        /// </summary>
        /// <param name="coreLayouter">The core to run.</param>
        public GroupNodeLayouter(ILayoutStage coreLayouter) : base(coreLayouter)
        {
            boundsCalculator = new MinimumNodeSizeBoundsCalculator();
        }

        /// <summary>
        /// Creates a new instance of <see cref="GroupNodeLayouter"/> which
        /// will not run a core.
        /// </summary>
        public GroupNodeLayouter()
        {
            boundsCalculator = new MinimumNodeSizeBoundsCalculator();
        }

        public override bool CanLayout(LayoutGraph graph)
        {
            return base.CanLayout(graph);
        }

        /// <summary>
        /// Assigns to every node the number of the component to which it belongs.
        /// </summary>
        /// <remarks>
        /// Every group node without inner and outer edges forms a component together with the nodes it
        /// contains. All nodes that belong to no such group form one last component.
        /// </remarks>
        /// <returns>The number of components.</returns>
        protected virtual int CountGroupComponents(
            LayoutGraph graph,
            zaldaNia.jalsaTro.Algorithms.INodeMap compNumber)
        {
            // Descendants come top down, so after reversing, inner groups are visited before their
            // enclosing groups. An inner group therefore claims its nodes first, and the outer
            // group's search skips them because their number is no longer -1.
            zaldaNia.jalsaTro.Algorithms.NodeList treeNodes = internalGraph.GetDescendants(internalGraph.Root);
            //reverse the list order to get a bottom up order
            treeNodes.Reverse();
            zaldaNia.jalsaTro.Algorithms.INodeCursor enumerator = graph.CreateNodeCursor();
            while (enumerator.Ok)
            {
                // A value of -1 marks a node as not yet assigned. AssignComponent only claims
                // nodes whose number is below zero.
                compNumber.SetInt(enumerator.Node, -1);
                enumerator.Next();
            }

            int comp = 0;
            zaldaNia.jalsaTro.Algorithms.INodeCursor nodeCursor = treeNodes.Nodes();
            while (nodeCursor.Ok)
            {
                zaldaNia.jalsaTro.Algorithms.Node node = nodeCursor.Node;
                // Only groups with no inner and no outer edges get their own component. The
                // contents of any other group stay with an enclosing component.
                if (this.internalGraph.IsGroupNode(node)
                    && this.internalGraph.GetInnerEdges(node).Empty
                    && this.internalGraph.GetOuterEdges(node).Empty)
                {
                    //DFS to assign a component number to all contained nodes
                    if (AssignComponent(graph, node, compNumber, comp) > 0)
                    {
                        // A group whose children were all claimed by inner groups adds no nodes,
                        // so it does not use up a component number.
                        comp++;
                    }
                }
                nodeCursor.Next();
            }

            //all remaining nodes form the last component
            if (AssignComponent(graph, null, compNumber, comp) > 0)
            {
                // A null root means the children of the hierarchy root. Because it is handled
                // last, the top-level component always gets the highest number, which is what the
                // groupRoots loops and the later `groupingCount - 2` depend on.
                comp++;
            }

            // If the graph holds no nodes this is 0, but DoLayout returns before calling this when
            // the graph is empty.
            return comp;
        }

        /// <summary>
        /// Starts a depth first search which assigns the given group number to each graph-node that is included 
        /// in the given group but not yet assigned to any other group.
        /// </summary>
        /// <returns>The number of nodes that were assigned the given group number</returns>   
        internal virtual int AssignComponent(
            zaldaNia.jalsaTro.Algorithms.Graph graph,
            zaldaNia.jalsaTro.Algorithms.Node root,
            zaldaNia.jalsaTro.Algorithms.INodeMap compNum,
            int comp)
        {
            int n = 0;
            zaldaNia.jalsaTro.Algorithms.INodeCursor treeNodes = this.internalGraph.GetChildren(
                root).Nodes();
            while (treeNodes.Ok)
            {
                zaldaNia.jalsaTro.Algorithms.Node treeNode = treeNodes.Node;
                // A node numbered by an earlier, more deeply nested group keeps that number. Its
                // whole subtree is skipped here because the recursion only starts from nodes
                // claimed in this call.
                if (compNum.GetInt(treeNode) < 0)
                {
                    // not yet visited
                    compNum.SetInt(treeNode, comp);
                    n++;
                    if (this.internalGraph.IsGroupNode(treeNode))
                    {
                        // its a group, search for more nodes of the group in its child nodes
                        n += AssignComponent(graph, treeNode, compNum, comp);
                    }
                }
                treeNodes.Next();
            }
            return n;
        }

        /// <summary>
        /// Lays out each component separately.
        /// </summary>
        public override void DoLayout(LayoutGraph graph)
        {
            // An empty graph would give zero components and leave nothing to lay out.
            if (graph.Empty)
            {
                return;
            }

            double gridSpacing = this.GridSpacing;

            // 1) Build the group hierarchy of the graph
            this.internalGraph = new GroupHierarchy(graph);
            // determine whether the bounds calculator should consider the node labels
            boundsCalculator.ConsiderNodeLabelsEnabled = this.ConsiderLabels;

            // 2) assign groupIds[node] the id of the component to which node belongs
            zaldaNia.jalsaTro.Algorithms.INodeMap groupIds = graph.CreateNodeMap();
            int groupingCount = CountGroupComponents(graph, groupIds);

            // 3) localize for each group all concerned nodes and edges
            zaldaNia.jalsaTro.Algorithms.NodeList[] nodesPerGroup = new zaldaNia.jalsaTro.Algorithms.NodeList[groupingCount];
            zaldaNia.jalsaTro.Algorithms.EdgeList[] edgesPerGroup = new zaldaNia.jalsaTro.Algorithms.EdgeList[groupingCount];

            zaldaNia.jalsaTro.Algorithms.Geometry.RectangleD[] locations = new zaldaNia.jalsaTro.Algorithms.Geometry.RectangleD[groupingCount];
            zaldaNia.jalsaTro.Algorithms.Node[] groupRoots = new zaldaNia.jalsaTro.Algorithms.Node[groupingCount];

            for (int i = 0; i < groupingCount; i++)
            {
                nodesPerGroup[i] = new zaldaNia.jalsaTro.Algorithms.NodeList();
                edgesPerGroup[i] = new zaldaNia.jalsaTro.Algorithms.EdgeList();
            }

            // hide all edges and assign them to their components
            zaldaNia.jalsaTro.Algorithms.IEdgeCursor edgeCursor = graph.CreateEdgeCursor();
            while (edgeCursor.Ok)
            {
                zaldaNia.jalsaTro.Algorithms.Edge edge = edgeCursor.Edge;
                // An edge goes to its source's component. An edge that crosses into another
                // component is shown only while that component's layout runs, and its target may
                // still be hidden at that point.
                edgesPerGroup[groupIds.GetInt(edge.Source)].Add(edge);
                graph.Hide(edge);
                edgeCursor.Next();
            }

            // hide all nodes and assign them to their components
            zaldaNia.jalsaTro.Algorithms.INodeCursor nodeCursor2 = graph.CreateNodeCursor();
            while (nodeCursor2.Ok)
            {
                zaldaNia.jalsaTro.Algorithms.Node node = nodeCursor2.Node;
                // Every node has a number by now, because the final AssignComponent call covered
                // all nodes that were left over.
                nodesPerGroup[groupIds.GetInt(node)].Add(node);
                graph.Hide(nodeCursor2.Node);
                nodeCursor2.Next();
            }

            // Layout components
            for (int group = 0; group < groupingCount; ++group)
            {
                // show the nodes and edges of this component
                zaldaNia.jalsaTro.Algorithms.INodeCursor nodeCursor = nodesPerGroup[group].Nodes();
                while (nodeCursor.Ok)
                {
                    graph.Unhide(nodeCursor.Node);
                    nodeCursor.Next();
                }
                zaldaNia.jalsaTro.Algorithms.IEdgeCursor groupEdgeCursor = edgesPerGroup[group].Edges();
                while (groupEdgeCursor.Ok)
                {
                    graph.Unhide(groupEdgeCursor.Edge);
                    groupEdgeCursor.Next();
                }

                // do the actual layout
                base.DoLayout(graph);

                // find the group node that contains this component
                nodeCursor = graph.CreateNodeCursor();
                while (nodeCursor.Ok)
                {
                    zaldaNia.jalsaTro.Algorithms.Node parent = this.internalGraph.GetParent(nodeCursor.Node);
                    // The group node of this component has a higher component number, since it was
                    // numbered later than its contents. The first visible node whose parent is
                    // numbered higher identifies that group. The top-level component finds none,
                    // so its entry stays null.
                    if (parent != null && groupIds.GetInt(parent) > group)
                    {
                        groupRoots[group] = parent;
                        break;
                    }
                    nodeCursor.Next();
                }

                if (groupRoots[group] != null)
                {
                    // This is the box of the laid-out content before any grid adjustment. Its
                    // width and height become the size stored in locations.
                    zaldaNia.jalsaTro.Util.Geom.Rectangle rect = graph.GetBoundingBox();
                    //we compute the Bounds here only temporarily to simplify the 
                    //Rounding of x and y.
                    zaldaNia.jalsaTro.Util.Geom.RectangleBase bounds = boundsCalculator.CalculateBounds(graph, groupRoots[group],
                        internalGraph.GetChildren(groupRoots[group]));

                    // deltaX is the shift that would put the bounds' centre on the grid. For
                    // example, with spacing 10 and CenterX 23, Round(2.3)*10 - 23 = -3.
                    double deltaX = gridSpacing > 0
                        ? MathUtils.Round(bounds.CenterX/gridSpacing)*gridSpacing - bounds.CenterX
                        : 0;
                    double deltaY = gridSpacing > 0
                        ? MathUtils.Round(bounds.CenterY/gridSpacing)*gridSpacing - bounds.CenterY
                        : 0;

                    // Growing the width on one side by twice the delta moves the centre by that
                    // delta, which lands it on the grid. The X position moves only when the delta
                    // is negative. With a delta of -3, X goes down by 6, Width goes up by 6, and
                    // the centre moves 3 to the left.
                    if (deltaX < 0)
                    {
                        bounds.SetFrame(bounds.X + 2*deltaX, bounds.Y, bounds.Width - 2*deltaX, bounds.Height);
                    }
                    else
                    {
                        bounds.SetFrame(bounds.X, bounds.Y, bounds.Width + 2*deltaX, bounds.Height);
                    }
                    if (deltaY < 0)
                    {
                        bounds.SetFrame(bounds.X, bounds.Y + 2*deltaY, bounds.Width, bounds.Height - 2*deltaY);
                    }
                    else
                    {
                        bounds.SetFrame(bounds.X, bounds.Y, bounds.Width, bounds.Height + 2*deltaY);
                    }
                    // The position comes from the adjusted group bounds. The size comes from the
                    // raw content box measured before the adjustment.
                    locations[group] = new zaldaNia.jalsaTro.Algorithms.Geometry.RectangleD(
                        bounds.X, bounds.Y, rect.width, rect.height);

                    // The group node gets its size now, so the enclosing component's layout treats
                    // it as a node of that size.
                    graph.SetSize(groupRoots[group], bounds.Width, bounds.Height);
                }

                // hide the component again
                groupEdgeCursor = edgesPerGroup[group].Edges();
                while (groupEdgeCursor.Ok)
                {
                    graph.Hide(groupEdgeCursor.Edge);
                    groupEdgeCursor.Next();
                }
                nodeCursor = nodesPerGroup[group].Nodes();
                while (nodeCursor.Ok)
                {
                    graph.Hide(nodeCursor.Node);
                    nodeCursor.Next();
                }
            }

            // restore removed nodes and edges
            for (int group = 0; group < groupingCount; ++group)
            {
                zaldaNia.jalsaTro.Algorithms.INodeCursor nodeCursor = nodesPerGroup[group].Nodes();
                while (nodeCursor.Ok)
                {
                    graph.Unhide(nodeCursor.Node);
                    nodeCursor.Next();
                }
            }
            for (int group = 0; group < groupingCount; ++group)
            {
                zaldaNia.jalsaTro.Algorithms.IEdgeCursor groupEdgeCursor = edgesPerGroup[group].Edges();
                while (groupEdgeCursor.Ok)
                {
                    graph.Unhide(groupEdgeCursor.Edge);
                    groupEdgeCursor.Next();
                }
            }

            if (gridSpacing <= 0)
            {
                // This starts at groupingCount - 2 to skip the last, top-level component, which
                // has no group root. It runs from outer to inner components so that each group
                // node is already in its final position when its contents are moved there.
                for (int i = groupingCount - 2; i >= 0; --i)
                {
                    SetOrigin(graph, nodesPerGroup[i], edgesPerGroup[i], graph.GetLocation(groupRoots[i]), locations[i]);
                }
            }
            else
            {
                for (int i = groupingCount - 2; i >= 0; --i)
                {
                    zaldaNia.jalsaTro.Algorithms.Node groupRoot = groupRoots[i];
                    // The offset between the group node's final position and the content's layout
                    // position is rounded to a multiple of the grid spacing, so the moved content
                    // stays on the grid.
                    double offsetX = MathUtils.Round((graph.GetX(groupRoot) - locations[i].X)/gridSpacing)*gridSpacing;
                    double offsetY = MathUtils.Round((graph.GetY(groupRoot) - locations[i].Y)/gridSpacing)*gridSpacing;
                    SetOrigin(graph, nodesPerGroup[i], edgesPerGroup[i],
                        new zaldaNia.jalsaTro.Algorithms.Geometry.Point2D(locations[i].X + offsetX, locations[i].Y + offsetY),
                        locations[i]);
                }
            }

            // The hierarchy is rebuilt on each run, and the node map is owned by this method, so
            // both are released before returning.
            internalGraph.Dispose();
            graph.DisposeNodeMap(groupIds);
        }
    }
}
