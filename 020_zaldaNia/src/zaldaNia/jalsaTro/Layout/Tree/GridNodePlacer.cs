/*
 * Lays out the children of a tree node in groups keyed by an integer grid index that each child
 * node carries in the graph data provider stored under GridDpKey; when the provider is absent,
 * every child gets index 0 and they form one group. CreateRootShape sorts the root's outgoing
 * edges by that index and then makes two passes over the same sorted children. The first pass
 * places each child's subtree shape against two running contour functions, and starts a new group
 * whenever the index grows. The second pass builds each child edge's route from shared placement
 * infos. After that, the root shape is aligned over the children and its incoming edge is fitted
 * to the parent's port constraint.
 */
namespace zaldaNia.jalsaTro.Layout.Tree
{
    public class GridNodePlacer : NodePlacerBase
    {
        /// <summary>
        /// Alignment strategy applied at the end of CreateRootShape to position the root shape
        /// relative to its placed children.
        /// </summary>
        private ChildAlignment rootAlignment;

        /// <summary> Creates a new instance of GridNodePlacer with the default <see cref="!:Matrix" />.
        /// </summary>
        public GridNodePlacer() : this(Matrix.Default)
        {

        }

        /// <summary> Creates a new instance of GridNodePlacer with a given <see cref="!:Matrix" />.
        /// </summary>
        /// <param name="modificationMatrix">the direction of tree growth
        /// </param>
        /// <seealso cref="M:GridNodePlacer.#ctr()">
        /// </seealso>
        public GridNodePlacer(Matrix modificationMatrix) : this(modificationMatrix, ChildAlignment.Trailing)
        {

        }

        /// <summary> Creates a new instance of GridNodePlacer with the given <see cref="!:Matrix" />.
        /// </summary>
        /// <param name="modificationMatrix">the direction of tree growth
        /// </param>
        /// <param name="rootAlignment">the alignment of the root node children
        /// </param>
        /// <seealso cref="M:GridNodePlacer.#ctr()">
        /// </seealso>
        public GridNodePlacer(Matrix modificationMatrix, ChildAlignment rootAlignment) : base(modificationMatrix)
        {
            this.rootAlignment = rootAlignment;
        }

        /// <summary> The grid NodeDataProvider</summary>
        public static readonly System.Object GridDpKey = "y.layout.tree.GridNodePlacer.GRID_DPKEY";

        /// <summary> Gets or sets the alignment of the root node children.</summary>
        public virtual ChildAlignment Alignment
        {
            get { return this.rootAlignment; }
            set { this.rootAlignment = value; }
        }

        /// <summary>
        /// Every child, whatever the node, connects on the North side of its subtree shape.
        /// </summary>
        protected override ConnectorSide GetChildConnectorDirection(zaldaNia.jalsaTro.Algorithms.Node child)
        {
            return ConnectorSide.North;
        }

        protected override TransformableShape CreateRootShape(zaldaNia.jalsaTro.Algorithms.Node localRoot, ConnectorSide parentConnectorDirection)
        {
            TransformableShape bounds = CreateNodeShape(localRoot);
            // Leaf shortcut: a node without children only needs its parent connector set up on its
            // own shape.
            if (localRoot.OutDegree == 0)
            {
                this.ConfigureParentConnector(localRoot, parentConnectorDirection, bounds);
                return bounds;
            }
            zaldaNia.jalsaTro.Algorithms.IDataAccessor grid = localRoot.Graph.ibgjntbabpkspnk(GridDpKey);
            // Without a provider, NullGridData gives every child index 0, so all children fall
            // into a single group and no group boundary is ever detected.
            if (grid == null)
            {
                grid = new GridNodePlacer.NullGridData();
            }
            // Sorting by grid index makes the indices nondecreasing along the edge list, which
            // both loops rely on when they detect a group boundary with a plain greater-than test;
            // children with equal indices compare as 0, so their relative order is left to the
            // sort.
            localRoot.thldelaitnet(new GridNodePlacer.GridIndexComparer(grid));
            // Shifts the root shape by the negative of its solaeol() value minus SpacingValue
            // before any child is placed around zero.
            bounds.MoveVertically(-bounds.solaeol() - SpacingValue);

            // Starting at MinValue lets the first Max take the first child's value; the boundary
            // branch cannot fire before that, because the first child's index equals
            // lastChildGridWidth.
            double maxChildWidth = System.Double.MinValue;
            // FirstOutEdge is non-null here because OutDegree was checked above.
            int lastChildGridWidth = grid.GetInt(localRoot.FirstOutEdge.Target);
            zaldaNia.jalsaTro.Algorithms.Geometry.PiecewiseLinearFunction busload = CreateConstantFunction(0);
            zaldaNia.jalsaTro.Algorithms.Geometry.PiecewiseLinearFunction topload = CreateConstantFunction(0);
            TransformableShape previousChild = null;
            TransformableShape leftChild = null;
            zaldaNia.jalsaTro.Algorithms.catmolopqhi outEdges = localRoot.CreateOutEdgeCursor();
            while (outEdges.Ok)
            {
                zaldaNia.jalsaTro.Algorithms.Edge outEdge = outEdges.Edge;
                zaldaNia.jalsaTro.Algorithms.Node child = outEdge.Target;
                int childGridWidth = grid.GetInt(child);
                if (childGridWidth > lastChildGridWidth)
                {
                    // A larger index starts a new group: the top contour becomes the running
                    // maximum plus spacing, and the bus contour is reset. For example, with
                    // indices 0,0,1 and solaeol() values 40 and 30 for the first two children, the
                    // third child sees a top contour at 40 + SpacingValue. The maximum is not
                    // reset per group, so it covers all earlier groups.
                    topload = CreateConstantFunction(maxChildWidth + SpacingValue);
                    busload = CreateConstantFunction(0);
                }
                lastChildGridWidth = childGridWidth;
                TransformableShape childBounds = CreateSubtreeShape(child);
                // leftChild keeps the first child's shape and previousChild ends as the last
                // child's shape; both feed the center border line below.
                if (leftChild == null)
                {
                    leftChild = childBounds;
                }
                previousChild = childBounds;
                // Each child is placed against the top contour, then against the bus contour. The
                // bus contour is then lowered at the child's connector point and extended with the
                // child's left border, so the next child in the same group is placed against
                // everything before it.
                childBounds.PlaceAnywhere(topload, SpacingValue);
                double connectorY = childBounds.GetConnectorY();
                childBounds.GetBorderLine(3).TakeMaximumWith(0, connectorY, childBounds.GetConnectorX());
                childBounds.PlaceBelow(busload, SpacingValue);
                busload.TakeMinimumWith(0, connectorY, childBounds.GetConnectorX());
                childBounds.GetLeftBorderLine(busload);
                childBounds.ApplyModification();
                maxChildWidth = System.Math.Max(maxChildWidth, childBounds.solaeol());
                outEdges.Next();
            }

            // Alignment runs only after every child has been positioned, because it works on the
            // collected children.
            rootAlignment.Align(bounds, createdChildren, SpacingValue);
            bounds.ApplyModification();
            // The running values are reset so the second pass recomputes the same group boundaries
            // over the same sorted order.
            maxChildWidth = System.Double.MinValue;
            lastChildGridWidth = grid.GetInt(localRoot.FirstOutEdge.Target);
            topload = CreateConstantFunction(0);
            // Three placement infos shared by all child edges: pusher3 lies above the top contour
            // by half the root's mojdeinfh() plus spacing, pusher1 sits on the top contour, and
            // pusher2 lies halfway between zero and the first child's minimum x.
            my.BusPlacementInfo pusher3 = new my.BusPlacementInfo(new zaldaNia.jalsaTro.Algorithms.Geometry.Point2D(0, topload.MaxValue  - bounds.mojdeinfh() / 2 - SpacingValue));
            my.BusPlacementInfo pusher1 = new my.BusPlacementInfo(new zaldaNia.jalsaTro.Algorithms.Geometry.Point2D(0, topload.MaxValue));
            my.BusPlacementInfo pusher2 = new my.BusPlacementInfo(new zaldaNia.jalsaTro.Algorithms.Geometry.Point2D(leftChild.GetMinX() / 2, 0));
            outEdges = localRoot.CreateOutEdgeCursor();
            while (outEdges.Ok)
            {
                zaldaNia.jalsaTro.Algorithms.Edge outEdge = outEdges.Edge;
                zaldaNia.jalsaTro.Algorithms.Node child = outEdge.Target;
                TransformableShape childBounds = CreateSubtreeShape(child);
                int childGridWidth = grid.GetInt(child);
                // lastChildGridWidth is updated only on growth here, unlike in the first pass;
                // because the indices are sorted nondecreasing, both passes see the same
                // boundaries.
                if (childGridWidth > lastChildGridWidth)
                {
                    // For a new group, pusher1 moves past the largest solaeol() value seen so far
                    // plus spacing, mirroring the top-contour shift of the first pass.
                    pusher1 = new my.BusPlacementInfo(new zaldaNia.jalsaTro.Algorithms.Geometry.Point2D(0, topload.MaxValue + maxChildWidth + SpacingValue));
                    lastChildGridWidth = childGridWidth;
                }
                // Each child's edge routing receives the three shared infos in the order pusher1,
                // pusher2, pusher3, followed by the further calls on the routing.
                my.EdgeRouting drawPusher = CreateEdgeLayout(outEdge, childBounds);
                drawPusher.c(pusher1);
                drawPusher.c(pusher2);
                drawPusher.c(pusher3);
                drawPusher.d(1);
                drawPusher.e(2);
                drawPusher.d(3);
                drawPusher.d();
                maxChildWidth = System.Math.Max(maxChildWidth, childBounds.solaeol());
                outEdges.Next();
            }
            // The children are attached to the root shape only after both passes have finished
            // positioning and routing them.
            bounds.AddChildren(createdChildren);

            if (leftChild != null)
            {
                // The center border spans from the smaller of the root's min x and the first
                // child's connector x to the larger of the root's max x and the last child's
                // connector x, at the first child's connector y. For example, root bounds -10..10
                // with connectors at -30 and 50 give a span of -30..50.
                zaldaNia.jalsaTro.Algorithms.Geometry.PiecewiseLinearFunction boundsBorder = new zaldaNia.jalsaTro.Algorithms.Geometry.PiecewiseLinearFunction(System.Math.Min(bounds.GetMinX(), leftChild.GetConnectorX()), System.Math.Max(bounds.GetMaxX(), previousChild.GetConnectorX()), leftChild.GetConnectorY());
                bounds.SetCenterBorderLine(boundsBorder);
            }

            // The parent connector is configured last, so that it sees the complete shape
            // including the children.
            this.ConfigureParentConnector(localRoot, parentConnectorDirection, bounds);
            return bounds;
        }

        private zaldaNia.jalsaTro.Algorithms.Geometry.PiecewiseLinearFunction CreateConstantFunction(double value)
        {
            // A constant function over the whole double range, so it has a value at every x.
            return new zaldaNia.jalsaTro.Algorithms.Geometry.PiecewiseLinearFunction(System.Double.MinValue, System.Double.MaxValue, value);
        }

        public override System.Collections.IComparer GetChildComparer()
        {
            // Orders children by grid index and then by position, matching the grouping used in
            // CreateRootShape.
            return new GridNodePlacer.PositionComparer(this);
        }

        /// <summary> Makes sure that the incoming edge of a root node will be connected
        /// according to its parent port constraint.
        /// </summary>
        /// <param name="node">the root node
        /// </param>
        /// <param name="parentConnectorDirection">the connector direction of the parent
        /// </param>
        /// <param name="bounds">the bounds of the root node
        /// </param>
        private void ConfigureParentConnector(zaldaNia.jalsaTro.Algorithms.Node node, ConnectorSide parentConnectorDirection, TransformableShape bounds)
        {
            // Only nodes with an incoming edge have a parent connector; the tree root skips all of
            // this.
            if (node.FirstInEdge != null)
            {
                PortConstraint pc = GetParentPortConstraint(node);
                my.PortSideSetter edgeCornerCalculator = CreateSubtreeLayout(node, bounds);
                // Each pair of parent connector side and port constraint side selects its own
                // calls on the layout helper. For North, East and West, a port side without a case
                // leaves the helper unchanged.
                switch (parentConnectorDirection)
                {
                    case ConnectorSide.North:
                        switch (pc.Side)
                        {
                            case PortSide.North:
                                edgeCornerCalculator.c(0, true);
                                break;

                            case PortSide.South:
                                edgeCornerCalculator.b(0, true);
                                break;

                            case PortSide.West:
                                edgeCornerCalculator.d(0, true);
                                edgeCornerCalculator.c(1, true);
                                break;
                        }
                        break;
                    case ConnectorSide.East:
                        switch (pc.Side)
                        {
                            case PortSide.East:
                                edgeCornerCalculator.e(0, true);
                                break;

                            case PortSide.South:
                                edgeCornerCalculator.b(0, true);
                                edgeCornerCalculator.e(0, true);
                                break;

                            case PortSide.West:
                                edgeCornerCalculator.d(0, true);
                                break;
                        }
                        break;
                    case ConnectorSide.South:
                        switch (pc.Side)
                        {
                            case PortSide.North:
                                edgeCornerCalculator.c(0, true);
                                edgeCornerCalculator.d(1, true);
                                break;

                            case PortSide.South:
                                edgeCornerCalculator.b(0, true);
                                edgeCornerCalculator.e(1, true);
                                break;

                            case PortSide.West:
                                edgeCornerCalculator.d(1, true);
                                break;

                            // Only the South connector has a default branch, so every port side
                            // other than North, South and West, for example East, still gets a
                            // call here.
                            default:
                                edgeCornerCalculator.e(1, true);
                                break;
                        }
                        break;
                    case ConnectorSide.West:
                        switch (pc.Side)
                        {
                            case PortSide.North:
                                edgeCornerCalculator.c(0, true);
                                break;

                            case PortSide.South:
                                edgeCornerCalculator.b(0, true);
                                break;

                            case PortSide.East:
                                edgeCornerCalculator.e(0, true);
                                edgeCornerCalculator.c(0, true);
                                break;
                        }
                        break;
                }

                // The shape is updated after the calls, even when no case matched.
                bounds.UpdateShape();
            }
        }

        /// <summary>
        /// Orders edges by their target's grid index, ascending; targets with equal indices compare
        /// as 0. For example, indices 2 and 5 give -1.
        /// </summary>
        private sealed class GridIndexComparer : System.Collections.IComparer
        {
            private readonly zaldaNia.jalsaTro.Algorithms.IDataAccessor grid;

            public GridIndexComparer(zaldaNia.jalsaTro.Algorithms.IDataAccessor grid)
            {
                this.grid = grid;
            }

            public int Compare(object o1, object o2)
            {
                zaldaNia.jalsaTro.Algorithms.Node first = ((zaldaNia.jalsaTro.Algorithms.Edge) o1).Target;
                zaldaNia.jalsaTro.Algorithms.Node second = ((zaldaNia.jalsaTro.Algorithms.Edge) o2).Target;
                int firstRow = this.grid.GetInt(first);
                int secondRow = this.grid.GetInt(second);
                if (firstRow == secondRow)
                {
                    return 0;
                }
                return firstRow < secondRow ? -1 : 1;
            }
        }

        /// <summary>
        /// Reads the grid provider on every comparison and falls back to index 0 for all nodes.
        /// Ties in grid index are broken by the x value of each node's location after
        /// TransformPoint with the placer's modificationMatrix, so the order follows the layout's
        /// own orientation.
        /// </summary>
        private sealed class PositionComparer : System.Collections.IComparer
        {
            private readonly GridNodePlacer placer;

            public PositionComparer(GridNodePlacer placer)
            {
                this.placer = placer;
            }

            public int Compare(object o1, object o2)
            {
                zaldaNia.jalsaTro.Algorithms.Node first = ((zaldaNia.jalsaTro.Algorithms.Edge) o1).Target;
                zaldaNia.jalsaTro.Algorithms.Node second = ((zaldaNia.jalsaTro.Algorithms.Edge) o2).Target;
                zaldaNia.jalsaTro.Algorithms.Graph graph = first.Graph;
                zaldaNia.jalsaTro.Algorithms.IDataAccessor grid = graph.ibgjntbabpkspnk(GridNodePlacer.GridDpKey);
                if (grid == null)
                {
                    grid = new GridNodePlacer.NullGridData();
                }
                int firstRow = grid.GetInt(first);
                int secondRow = grid.GetInt(second);
                if (firstRow != secondRow)
                {
                    return firstRow < secondRow ? -1 : 1;
                }
                // The graph must be a LayoutGraph, or this cast throws InvalidCastException.
                LayoutGraph layoutGraph = (LayoutGraph) graph;
                layoutGraph.bmkfmoraoiatd(first);
                layoutGraph.bmkfmoraoiatd(second);
                zaldaNia.jalsaTro.Algorithms.Geometry.Point2D firstLocation = NodePlacerBase.TransformPoint(this.placer.modificationMatrix, new zaldaNia.jalsaTro.Algorithms.Geometry.Point2D(layoutGraph.tmkp(first), layoutGraph.mtpk(first)));
                zaldaNia.jalsaTro.Algorithms.Geometry.Point2D secondLocation = NodePlacerBase.TransformPoint(this.placer.modificationMatrix, new zaldaNia.jalsaTro.Algorithms.Geometry.Point2D(layoutGraph.tmkp(second), layoutGraph.mtpk(second)));
                return zaldaNia.jalsaTro.Algorithms.Util.SortHelper.Compare(firstLocation.XValue, secondLocation.XValue);
            }
        }

        /// <summary>
        /// Gives every node grid index 0, which puts all children into one group.
        /// </summary>
        private sealed class NullGridData : zaldaNia.jalsaTro.Algorithms.Util.DataAccessor
        {
            public override int GetInt(object dataHolder)
            {
                return 0;
            }
        }
    }
}
