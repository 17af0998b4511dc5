/*
 * Computes a radial tree layout. DoLayout checks that the graph is an undirected tree, picks a
 * root and orients edges away from it with a DFS. It then gives every node a NodeData entry in the
 * subtree array, indexed by node index. PlaceSubtree works bottom-up: it builds each child's
 * convex contour, lengthens child edges in ArrangeChildWedges until the children's tangent angles
 * fit the allowed wedge, orders the children and rotates their contours into the parent's frame.
 * ApplyCoordinates then works top-down from the root at the origin, turning the stored offsets
 * into centers. Label preprocessing, the area map and the edge orientation are undone at the end
 * of DoLayout.
 */
using System;
using System.Collections;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Algorithms.Util;
using zaldaNia.jalsaTro.Layout.Grouping;

namespace zaldaNia.jalsaTro.Layout.Tree
{
    /// <summary>
    /// This class performs a radial layout of a tree.
    /// The root node is chosen according to <see cref="RootSelection"/>.
    /// </summary>
    public class RadialTreeLayouter : TreeLayouterBase
    {
        private const double EPSILON = 0.00001;
        /// <summary>
        /// Degrees; the setter clamps it to 1..359, and GetChildWedge caps it at 180 for nodes with
        /// exactly two children.
        /// </summary>
        private double preferredChildWedge = 340;
        /// <summary>
        /// Degrees of the wedge the root's children share; the setter clamps it to 1..360, so the
        /// default lets them go all the way round.
        /// </summary>
        private double preferredRootWedge = 360;
        /// <summary>
        /// Selects the smaller of the two radius formulas in ComputeNodeRadius.
        /// </summary>
        private bool allowOverlaps;
        /// <summary>
        /// Growth step for child distances: every pass of ArrangeChildWedges that still exceeds the
        /// wedge multiplies each child's dist by 1 plus this value, so 0.5 makes them 1.5 times
        /// longer per pass.
        /// </summary>
        private double edgeLengthCompactness_Renamed = 0.5;
        /// <summary>
        /// Added to the parent's radius to form each child's starting dist, and a lower bound for
        /// the root's dist; it is used as a length, not an angle.
        /// </summary>
        private double minDistRadians = 40;
        private bool considerNodeLabels_Renamed = false;
        /// <summary>
        /// Half of this is added to every node radius, so two neighbouring radii together account
        /// for the full distance.
        /// </summary>
        private int minimalNodeDistance_Renamed = 0;
        /// <summary>
        /// Holds the RootSelection value cast to sbyte; CreateRootNode casts it back.
        /// </summary>
        private sbyte rootSelection_Renamed = 0;
        private bool fromSketchMode_Renamed;
        /// <summary>
        /// Per-node layout data indexed by Node.Index, allocated in DoLayout with NodeCount
        /// entries; GetNodeInfo and SetNodeData fail before that.
        /// </summary>
        private NodeData[] subtree;

        private IComparer comparator;

        /// <summary>
        /// Cast from CompactionMode; LayoutSubtree uses SortByWedge when it is 0 and Sort for any
        /// other value, unless sketch mode or a comparator takes precedence.
        /// </summary>
        private sbyte childOrderingPolicy = 0;
        protected LayoutGraph graph;
        /// <summary>
        /// Sum of node areas per subtree, read by SubtreeWeightComparer; it exists only during
        /// DoLayout and is disposed at its end.
        /// </summary>
        private INodeMap subtreeAreaMap;
        /// <summary>
        /// Original node sizes saved by PreprocessLabels, then restored and disposed by
        /// PostprocessLabels.
        /// </summary>
        private INodeMap nodeSizeMap;

        /// <summary>
        /// Orders subtrees by the angle of their roots as seen from a reference point.
        /// Angles below the given maximum angle are shifted by a full turn.
        /// </summary>
        private sealed class RelativeAngleComparer : IComparer
        {
            public RelativeAngleComparer(LayoutGraph subTree, Point2D refVector, double maxAngle) {
                this.subTree = subTree;
                this.refVector = refVector;
                this.maxAngle = maxAngle;
            }

            /// <summary>
            /// Sorts by falling angle around refVector. Atan2 yields (-π, π]; adding a full turn to
            /// angles below maxAngle lifts them above all others, so the order starts just below
            /// maxAngle and runs round once. Example: maxAngle π/2, children at 0 and π: 0 becomes
            /// 2π, so that child comes first.
            /// </summary>
            public int Compare(Object o1, Object o2) {
                Point2D p1 = subTree.GetCenter(
                    ((Edge)o1).Target);
                Point2D p2 = subTree.GetCenter(
                    ((Edge)o2).Target);

                double angle1 = ComputeAngle(refVector, p1);
                if (angle1 < maxAngle) {
                    angle1 += 2 * Math.PI;
                }

                double angle2 = ComputeAngle(refVector, p2);
                if (angle2 < maxAngle) {
                    angle2 += 2 * Math.PI;
                }

                if (angle1 > angle2) {
                    return -1;
                }

                if (angle1 < angle2) {
                    return 1;
                }

                return 0;
            }

            private readonly LayoutGraph subTree;
            private readonly Point2D refVector;
            private readonly double maxAngle;
        }

        /// <summary>
        /// Default implementation of a <code>Comparator</code> that compares
        /// first the areas of subtrees, and second the
        /// angle sums of the subtrees.
        /// </summary>
        internal class SubtreeWeightComparer
            : IComparer, SortHelper.IStableComparer
        {
            /// <summary>
            /// Areas closer than the tolerance count as equal and fall through to the angle sums.
            /// Example: 5000 against 5800 differ by 800 and are decided by AngleSum; 6500 against
            /// 5000 return 1 at once.
            /// </summary>
            public virtual int Compare(Object o1, Object o2) {
                Node n1 = ((Edge)o1).Target;
                Node n2 = ((Edge)o2).Target;

                double area1 = enclosingInstance.subtreeAreaMap.GetDouble(n1);
                double area2 = enclosingInstance.subtreeAreaMap.GetDouble(n2);

                if (area1 > area2 + EDGE_LENGTH_SIMILARITY_TOLERANCE) {
                    return 1;
                }

                if (area1 + EDGE_LENGTH_SIMILARITY_TOLERANCE < area2) {
                    return -1;
                }

                double angle1 = enclosingInstance.GetNodeInfo(n1).AngleSum;
                double angle2 = enclosingInstance.GetNodeInfo(n2).AngleSum;
                return SortHelper.Compare(angle1, angle2);
            }

            private readonly RadialTreeLayouter enclosingInstance;

            /// <summary>
            /// Compared with areas, so it is in squared length units.
            /// </summary>
            private const double EDGE_LENGTH_SIMILARITY_TOLERANCE = 1000;

            internal SubtreeWeightComparer(RadialTreeLayouter enclosingInstance) {
                this.enclosingInstance = enclosingInstance;
            }
        }

        /// <summary>
        /// Default implementation of a <code>Comparator</code> that compares
        /// angle sums of adjacent subtrees
        /// </summary>
        internal class AngleSumComparer : IComparer
        {
            /// <summary>
            /// Orders edges by the AngleSum of their target's NodeData, so ComputeContourAngles
            /// must have filled upperAngle and lowerAngle first.
            /// </summary>
            public virtual int Compare(Object o1, Object o2) {
                Edge e1 = (Edge)o1;
                Edge e2 = (Edge)o2;

                double angle1 = enclosingInstance.GetNodeInfo(e1.Target).AngleSum;
                double angle2 = enclosingInstance.GetNodeInfo(e2.Target).AngleSum;
                return SortHelper.Compare(angle1, angle2);
            }

            private readonly RadialTreeLayouter enclosingInstance;

            internal AngleSumComparer(RadialTreeLayouter enclosingInstance) {
                this.enclosingInstance = enclosingInstance;
            }
        }

        /// <summary>
        /// <code>NodeData</code> objects will contain local information for
        /// a subtree: the upper and lower angle, the gap angle, the distance
        /// of the subtree, its contour and the offset of the contour.
        /// </summary>
        public class NodeData
        {
            /// <summary>
            /// Degrees between the child's edge direction and the upper tangent to its contour as
            /// seen from the parent; ComputeContourAngles sets it and ArrangeChildWedges adds spare
            /// angle to it.
            /// </summary>
            public double upperAngle;
            /// <summary>
            /// Same for the lower tangent; with upperAngle and gapAngle it forms AngleSum, the
            /// share of the parent's wedge the subtree takes.
            /// </summary>
            public double lowerAngle;
            public double gapAngle;
            /// <summary>
            /// Distance from the parent's center to the contour's near edge (x = 0) along the edge
            /// direction; ArrangeChildWedges only ever grows it.
            /// </summary>
            public double dist;

            /// <summary>
            /// Before PlaceSubtree handles the parent, the node center inside its own contour;
            /// afterwards the vector from the parent center to this node's center, which
            /// ApplyCoordinates rotates in place.
            /// </summary>
            internal double OffsetX;
            internal double OffsetY;

            /// <summary>
            /// Convex polygon around the subtree, shifted so its smallest x and y are 0, in a frame
            /// where the edge from the parent runs along +x.
            /// </summary>
            internal DoublyLinkedList Contour;

            internal NodeData(double distIn) {
                this.dist = distIn;
                this.Contour = new DoublyLinkedList();
            }

            public virtual double AngleSum => upperAngle + lowerAngle + gapAngle;
        }

        /// <summary>
        /// Turns off hiding of empty group nodes when the grouping stage is a GroupingLayouter;
        /// other stages are left as they are.
        /// </summary>
        public RadialTreeLayouter() {
            object groupingStage = GroupingStage;
            if (groupingStage is GroupingLayouter) {
                ((GroupingLayouter)groupingStage).HidingEmptyGroupNodes = false;
            }
        }

        /// <summary>
        /// When set, replaces the built-in child orderings unless sketch mode is on.
        /// </summary>
        public virtual IComparer Comparator {
            get => comparator;
            set => comparator = value;
        }

        public virtual CompactionMode ChildPlacement {
            get => (CompactionMode)childOrderingPolicy;
            set => childOrderingPolicy = (sbyte)value;
        }

        public virtual int MinimalNodeDistance {
            get => minimalNodeDistance_Renamed;
            set => minimalNodeDistance_Renamed = value;
        }

        public virtual bool FromSketchMode {
            get => fromSketchMode_Renamed;
            set => fromSketchMode_Renamed = value;
        }

        public virtual RootSelection RootSelection {
            get => (RootSelection)rootSelection_Renamed;
            set => rootSelection_Renamed = (sbyte)value;
        }

        public virtual int PreferredChildWedge {
            // The getter rounds the stored double with WedgeRounder; the setter clamps to 1..359,
            // so a child wedge always leaves a gap toward the parent.
            get => WedgeRounder.Round(preferredChildWedge);
            set {
                if (value < 1) {
                    value = 1;
                } else if (value > 359) {
                    value = 359;
                }

                preferredChildWedge = value;
            }
        }

        public virtual int PreferredRootWedge {
            // Unlike the child wedge, 360 is accepted: PlaceSubtree centres the free gap on the
            // parent's side, and the root has no parent.
            get => WedgeRounder.Round(preferredRootWedge);
            set {
                if (value < 1) {
                    value = 1;
                } else if (value > 360) {
                    value = 360;
                }

                preferredRootWedge = value;
            }
        }

        public virtual bool AllowOverlaps {
            get => allowOverlaps;
            set => allowOverlaps = value;
        }

        public virtual double CompactnessFactor {
            get => edgeLengthCompactness_Renamed;
            set {
                // Values at or below 0 become 0.05 and values above 1 become 1, so
                // ArrangeChildWedges grows distances by a factor between 1.05 and 2.
                if (value <= 0) {
                    value = 0.05;
                } else if (value > 1.0) {
                    value = 1.0;
                }

                edgeLengthCompactness_Renamed = value;
            }
        }

        public virtual int MinimalEdgeLength {
            get => WedgeRounder.Round(minDistRadians);
            // Stores the base distance unchecked; the getter returns it rounded by WedgeRounder.
            set => minDistRadians = value;
        }

        public virtual bool ConsiderNodeLabels {
            get => considerNodeLabels_Renamed;
            set => considerNodeLabels_Renamed = value;
        }

        public override void DoLayout(LayoutGraph graph) {
            // Throws ClusteringArgumentException unless the graph is an undirected tree, the same
            // test CanLayout uses.
            if (!TreeAlgorithms.IsUndirectedTree(graph)) {
                throw new ClusteringArgumentException("Graph is not a tree");
            }

            this.graph = graph;
            this.subtreeAreaMap = graph.CreateNodeMap();
            // Labels are merged into node sizes before anything measures nodes, so areas, radii
            // and contours include them.
            if (ConsiderNodeLabels) {
                PreprocessLabels(graph);
            }

            Node root = CreateRootNode();
            // Orients the tree away from root; each edge in the returned list is reversed again at
            // the end of this method.
            EdgeList reversedEdges = TreeAlgorithms.GetDfsTreeEdges((Graph)graph, root);
            // Depends on the orientation from the previous line, because it follows out-edges
            // only.
            RecursiveSubtreeArea(root, subtreeAreaMap);
            LayoutTool.ResetPaths(graph);
            subtree = new NodeData[graph.NodeCount];

            INodeCursor nodeCursor = graph.GetNodeCursor();
            while (nodeCursor.Ok) {
                Node v = nodeCursor.Node;
                // The root's dist is the larger of the two settings. Other nodes start at the base
                // length plus their parent's radius; the predecessor cursor yields the parent
                // because every edge now points away from root. Example: base 40, parent 20x20, no
                // overlaps, MinimalNodeDistance 0: 40 + 1.41 * 10 = 54.1.
                if (v == root) {
                    SetNodeData(v, new NodeData(Math.Max(minDistRadians, (double)minimalNodeDistance_Renamed)));
                } else {
                    SetNodeData(v, new NodeData(minDistRadians + ComputeNodeRadius(v.CreatePredecessorCursor().Node)));
                }
                nodeCursor.Next();
            }

            // Bottom-up pass that fills angles, distances and offsets relative to each parent.
            PlaceSubtree(root);
            // The root anchors the top-down pass; all other centers are derived from it.
            graph.SetCenter(root, 0, 0);
            ApplyCoordinates(root);
            if (ConsiderNodeLabels) {
                PostprocessLabels(graph);
            }

            // Undoes the orientation from GetDfsTreeEdges, popping each edge back.
            while (!reversedEdges.Empty) {
                Edge edge = reversedEdges.Pop();
                graph.ReverseEdge(edge);
            }
            graph.DisposeNodeMap(subtreeAreaMap);
        }

        /// <summary>
        /// Enlarges each node such that it covers its labels, keeping the center of the node.
        /// The original sizes are stored for <see cref="PostprocessLabels"/>.
        /// </summary>
        private void PreprocessLabels(LayoutGraph graph) {
            this.nodeSizeMap = graph.CreateNodeMap();
            INodeCursor nodeCursor = graph.GetNodeCursor();
            while (nodeCursor.Ok) {
                Node v = nodeCursor.Node;
                // Starts with the node box and grows it by each label box through Union.
                RectangleD box = graph.GetRectangle(v);
                ContourItem[] labels = graph.GetNodeLabels(v);
                foreach (ContourItem label in labels) {
                    box = Union(box, label.Box);
                }

                // Saved before SetSize overwrites it.
                this.nodeSizeMap.Set(v, graph.GetSize(v));
                Point2D center = graph.GetCenter(v);
                // Half of the larger distance from the centre to either side of the label box, so
                // the new box stays centred. The small addend keeps rounding errors from adding
                // a whole unit in the ceiling.
                double val1 = Math.Ceiling(Math.Max(center.X - box.X, box.X + box.Width - center.X) - 1E-05);
                double val2 = Math.Ceiling(Math.Max(center.Y - box.Y, box.Y + box.Height - center.Y) - 1E-05);
                // Example: center x 50, label box from 20 to 90: max(30, 40) = 40, width 80, so
                // the box spans 10 to 90 and covers the labels on both sides.
                graph.SetSize(v, 2 * val1, 2 * val2);
                // SetCenter follows SetSize so the node stays centred where it was.
                graph.SetCenter(v, center);

                nodeCursor.Next();
            }
        }

        /// <summary>
        /// Restores the original node sizes, keeping the centers of the nodes.
        /// </summary>
        /// <param name="graph">
        /// the layouted graph
        /// </param>
        /// <seealso cref="PreprocessLabels">
        /// </seealso>
        private void PostprocessLabels(LayoutGraph graph) {
            INodeCursor nodeCursor = graph.GetNodeCursor();
            while (nodeCursor.Ok) {
                Node node = nodeCursor.Node;
                // The laid-out center is read before the resize and applied afterwards, so
                // restoring the size does not move the node.
                Point2D center = graph.GetCenter(node);
                graph.SetSize(node, (Dimension2D)nodeSizeMap.Get(node));
                graph.SetCenter(node, center);
                nodeCursor.Next();
            }
            graph.DisposeNodeMap(nodeSizeMap);
        }

        /// <summary>
        /// Returns the union of two rectangles.
        /// </summary>
        private static RectangleD Union(RectangleD first, RectangleD second) {
            // A null side yields the other rectangle unchanged.
            if (first == null) {
                return second;
            }
            if (second == null) {
                return first;
            }
            // Smallest left and top, largest right and bottom. Example: (0,0,10,10) and
            // (5,-5,10,10) give (0,-5,15,15).
            double val1 = Math.Min(first.X, second.X);
            double val2 = Math.Max(first.X + first.Width, second.X + second.Width);
            double val3 = Math.Min(first.Y, second.Y);
            double val4 = Math.Max(first.Y + first.Height, second.Y + second.Height);
            return new RectangleD(val1, val3, val2 - val1, val4 - val3);
        }

        /// <summary>
        /// Stores and returns the sum of the node areas (width*height) in the subtree of the node.
        /// </summary>
        private double RecursiveSubtreeArea(Node node, INodeMap areaMap) {
            // Post-order: children's totals are added before this node's total is stored. Example:
            // a 10x10 node with two 4x5 leaves stores 20 for each leaf and 140 for itself.
            // Recursion depth equals the tree height.
            double area = graph.GetWidth(node) * graph.GetHeight(node);
            Edge firstOutEdge = node.FirstOutEdge;
            while (firstOutEdge != null) {
                Node target = firstOutEdge.Target;
                area += RecursiveSubtreeArea(target, areaMap);
                firstOutEdge = firstOutEdge.NextOutEdge;
            }
            areaMap.SetDouble(node, area);
            return area;
        }

        public override bool CanLayout(LayoutGraph graph) {
            return TreeAlgorithms.IsUndirectedTree(graph);
        }

        /// <summary>
        /// Returns the NodeData of <code>v</code>.
        /// </summary>
        protected internal virtual NodeData GetNodeInfo(Node v) {
            return subtree[v.Index];
        }

        /// <summary>
        /// The root node is selected according to the selected <code>RootSelection</code>.
        /// @return the selected node
        /// </summary>
        protected virtual Node CreateRootNode() {
            switch ((RootSelection)rootSelection_Renamed) {
                case RootSelection.FarthestLeaf:
                    return TreeAlgorithms.GetFarthestLeaf(graph);
                case RootSelection.Centroid:
                    return TreeAlgorithms.GetCentroid((Graph)graph);
                // Any value other than the two above falls back to TreeAlgorithms.GetRoot.
                default:
                    return TreeAlgorithms.GetRoot(graph);
            }
        }

        /// <summary>
        /// Lengthens the edges to the children of <code>root</code> until their subtrees fit into the
        /// child wedge, then spreads the remaining angle evenly and orders the children.
        /// </summary>
        protected virtual void ArrangeChildWedges(Node root) {
            double childWedge = GetChildWedge(root);
            double currentChildWedge;

            // Each pass recomputes all tangent angles. Lengthening every child edge by the same
            // factor narrows them as seen from root, and the loop ends once their sum fits
            // childWedge.
            while ((currentChildWedge = ComputeContourAngles(root)) > childWedge) {
                INodeCursor children = root.CreateSuccessorCursor();
                while (children.Ok) {
                    GetNodeInfo(children.Node).dist *= 1.0 + edgeLengthCompactness_Renamed;
                    children.Next();
                }
            }

            // Spare angle goes half to each side of every child. Example: wedge 340, children
            // using 220, three children: (340 - 220) / 6 = 20 degrees added to each upper and
            // lower angle, filling the wedge exactly.
            double extraAngle = (childWedge - currentChildWedge) / (2 * root.OutDegree);
            INodeCursor successors = root.CreateSuccessorCursor();
            while (successors.Ok) {
                NodeData info = GetNodeInfo(successors.Node);
                info.upperAngle += extraAngle;
                info.lowerAngle += extraAngle;
                successors.Next();
            }

            // Sorting comes after the angles are final, as the comparators read them, and before
            // PlaceSubtree walks the successors, since that order decides where each child lands.
            LayoutSubtree(root);
        }

        /// <summary>
        /// Sorts the children of <code>root</code> based on the selected child ordering policy.
        /// @param root the parent node whose children will be sorted.
        /// </summary>
        protected virtual void LayoutSubtree(Node root) {
            // Sketch mode wins over a custom comparator, which wins over the ordering policy.
            if (fromSketchMode_Renamed) {
                SortBySketch(root);
            } else if (comparator != null) {
                root.SortOutEdges(comparator);
            } else if (childOrderingPolicy == 0) {
                SortByWedge(root);
            } else {
                Sort(root);
            }
        }

        /// <summary>
        /// Direction from source to target in radians, in the range (-π, π] returned by Atan2.
        /// </summary>
        internal static double ComputeAngle(Point2D source, Point2D target) {
            double x = target.XValue - source.XValue;
            double y = target.YValue - source.YValue;

            return Math.Atan2(y, x);
        }

        private void SortBySketch(Node root) {
            LayoutGraph g = (LayoutGraph)root.Graph;
            Point2D center = g.GetCenter(root);

            // The reference direction points toward the parent, so children are ordered starting
            // just past the parent edge; the root, having no parent, uses π.
            double maxAngle = (root.InDegree > 0) ? ComputeAngle(
              center,
              g.GetCenter(root.FirstInEdge.Source)) : Math.PI;

            IComparer comparator2 =
              new RelativeAngleComparer(g, center, maxAngle);

            root.SortOutEdges(comparator2);
        }

        private void SortByWedge(Node root) {
            Edge[] outEdges = new Edge[root.OutDegree];

            int i = 0;
            IEdgeCursor ec = root.CreateOutEdgeCursor();
            while (ec.Ok) {
                outEdges[i] = ec.Edge;
                ec.Next();
                ++i;
            }

            // Sorted by SubtreeWeightComparer, then moved to the end one by one so the out-edge
            // list follows that order.
            SortHelper.Sort(outEdges, new SubtreeWeightComparer(this));

            for (int j = 0; j < outEdges.Length; j++) {
                graph.MoveToLastOutEdge(outEdges[j]);
            }

            // Alternately moves the next edge from the front and from the back of the sorted array
            // to the front of the list. With e0..e4 in sorted order the list starts e4 e0 after
            // the first step and ends as e2 e3 e1 e4 e0; the loop stops at the middle element or
            // when the indices cross.
            int start = 0;
            while (start < outEdges.Length) {
                int next = outEdges.Length - 1 - start;
                if (next < start) {
                    return;
                }

                graph.MoveToFirstOutEdge(outEdges[start]);
                if (next == start) {
                    return;
                }

                graph.MoveToFirstOutEdge(outEdges[next]);
                start++;
            }
        }

        private void Sort(Node root) {
            Edge[] outEdges = new Edge[root.OutDegree];

            int i = 0;
            IEdgeCursor ec = root.CreateOutEdgeCursor();
            while (ec.Ok) {
                outEdges[i] = ec.Edge;
                ec.Next();
                ++i;
            }

            SortHelper.Sort(outEdges, new AngleSumComparer(this));

            for (int j = 0; j < outEdges.Length; j++) {
                graph.MoveToLastOutEdge(outEdges[j]);
            }

            // Even positions go to the front first, then odd ones from the highest down. With
            // e0..e4 in sorted order: e4 e2 e0 e1 e3 after this loop, e1 e3 e4 e2 e0 at the end,
            // so the last edge in sort order sits in the middle and the others alternate outward.
            int start = 0;
            while (start < outEdges.Length) {
                graph.MoveToFirstOutEdge(outEdges[start]);
                start += 2;
            }

            i = outEdges.Length - 1;
            // Starting from the highest odd index skips an even last index, which the loop above
            // already placed.
            if (i % 2 == 0) {
                --i;
            }

            while (i > 0) {
                graph.MoveToFirstOutEdge(outEdges[i]);
                i -= 2;
            }
        }

        protected virtual double GetChildWedge(Node root) {
            // A node without in-edges is the root and uses the root wedge; a node with exactly two
            // children is capped at 180 degrees.
            if (root.InDegree == 0) {
                return preferredRootWedge;
            }

            return (root.OutDegree == 2) ? Math.Min(180.0, preferredChildWedge) : preferredChildWedge;
        }

        /// <summary>
        /// Computes the upper and lower angles of the subtrees of <code>root</code> from their contours
        /// and returns the sum of these angles.
        /// </summary>
        protected virtual double ComputeContourAngles(Node root) {
            double sum = 0.0;

            IEdgeCursor outs = root.CreateOutEdgeCursor();
            while (outs.Ok) {
                Edge adjEdge = outs.Edge;
                Node adj = adjEdge.Target;
                NodeData adjInfo = GetNodeInfo(adj);

                // The parent's center in the child's contour frame: dist to the left of x = 0,
                // level with the child's center.
                double viewX = -adjInfo.dist;
                double viewY = adjInfo.OffsetY;
                DoublyLinkedList contour = adjInfo.Contour;

                double edgeSlope = 0.0;
                double tangentSlope = edgeSlope + 1.0;
                LinkedNode cell = contour.FirstCell;
                Point2D tangentPoint2 = (Point2D)cell.Info;

                // Walks forward from the first contour point while the sight line from the view
                // point is steeper than the next contour edge, stopping at the upper tangent
                // point. A vertical contour edge gives an infinite slope, not an exception.
                while (tangentSlope > edgeSlope) {
                    Point2D tangentPoint1 = tangentPoint2;
                    cell = contour.GetNextOrTail(cell);
                    tangentPoint2 = (Point2D)cell.Info;
                    edgeSlope = (tangentPoint2.Y - tangentPoint1.Y) / (tangentPoint2.X - tangentPoint1.X);
                    tangentSlope = (tangentPoint1.Y - viewY) / (tangentPoint1.X - viewX);
                }

                // Negated so the angle comes out positive. Example: a tangent point 10 ahead of
                // and 1 below the view point gives slope -0.1 and about 5.7 degrees.
                adjInfo.upperAngle = -AngleConverter.ToDegrees(Math.Atan(tangentSlope));

                edgeSlope = 0.0;
                tangentSlope = edgeSlope - 1.0;
                cell = contour.FirstCell;
                tangentPoint2 = (Point2D)cell.Info;

                // Skips back over points sharing the first point's x, so the backward walk starts
                // past a vertical edge.
                while (((Point2D)cell.Previous().Info).X == tangentPoint2.X) {
                    cell = cell.Previous();
                    tangentPoint2 = (Point2D)cell.Info;
                }

                // Mirror of the upper walk: moves backward while the sight line is flatter than
                // the next contour edge.
                while (tangentSlope < edgeSlope) {
                    Point2D tangentPoint1 = tangentPoint2;
                    cell = contour.GetPreviousOrHead(cell);
                    tangentPoint2 = (Point2D)cell.Info;
                    edgeSlope = (tangentPoint2.Y - tangentPoint1.Y) / (tangentPoint2.X - tangentPoint1.X);
                    tangentSlope = (tangentPoint1.Y - viewY) / (tangentPoint1.X - viewX);
                }

                adjInfo.lowerAngle = AngleConverter.ToDegrees(Math.Atan(tangentSlope));

                // The sum leaves out gapAngle; ArrangeChildWedges compares it with the wedge.
                sum += adjInfo.upperAngle + adjInfo.lowerAngle;

                outs.Next();
            }
            return sum;
        }

        internal virtual void SetNodeData(Node v, NodeData info) {
            subtree[v.Index] = info;
        }

        /// <summary>
        /// Creates a spanning rectangle around the disk the leaf covers as seen from <code>leaf</code>'s parent node
        /// @param leaf  the node the contour is calculated for
        /// </summary>
        internal virtual void InitializeLeafContour(Node leaf) {
            NodeData info = GetNodeInfo(leaf);
            DoublyLinkedList contour = new DoublyLinkedList();
            // Square of side twice the node radius with its corner at the origin; the node center
            // is its middle, so both offsets equal the radius. Example: radius 21.15 gives side
            // 42.3 and offsets 21.15.
            double sideLength = 2 * ComputeNodeRadius(leaf);
            contour.Add(new Point2D(0, 0));
            contour.Add(new Point2D(0, sideLength));
            contour.Add(new Point2D(sideLength, sideLength));
            contour.Add(new Point2D(sideLength, 0));

            info.Contour = contour;
            info.OffsetX = sideLength / 2;
            info.OffsetY = sideLength / 2;
        }

        /// <summary>
        /// Computes the convex contour of the subtree of <code>root</code> and translates it
        /// such that its minimal coordinates are zero.
        /// </summary>
        internal virtual void ComputeBoundingContour(Node root) {
            if (root.OutDegree == 0) {
                InitializeLeafContour(root);
                return;
            }

            NodeData info = GetNodeInfo(root);
            double radius = ComputeNodeRadius(root);
            DoublyLinkedList points = new DoublyLinkedList();
            // The node's own square around the origin, where this node's center lies because
            // PlaceSubtree has already moved each child contour into a frame centred on it.
            points.Add(new Point2D(-radius, -radius));
            points.Add(new Point2D(-radius, radius));
            points.Add(new Point2D(radius, -radius));
            points.Add(new Point2D(radius, radius));

            INodeCursor children = root.CreateSuccessorCursor();
            while (children.Ok) {
                NodeData childInfo = GetNodeInfo(children.Node);
                points.AppendAll(childInfo.Contour);
                children.Next();
            }

            // Hull of the node's square plus every point of every child contour.
            DoublyLinkedList hull = AngleConverter.ConvexHull(points);
            double minX = double.MaxValue;
            double minY = double.MaxValue;
            ICursor hullCursor = hull.Cursor();
            while (hullCursor.Ok) {
                Point2D p = (Point2D)hullCursor.Current;
                if (p.X < minX) {
                    minX = p.X;
                }
                if (p.Y < minY) {
                    minY = p.Y;
                }
                hullCursor.Next();
            }

            // Shifts the hull so its minimum x and y are 0; the shift is where this node's center
            // lands. Example: a hull from x -10 to 60 gives OffsetX 10.
            DoublyLinkedList contour = new DoublyLinkedList();
            ICursor pointCursor = hull.Cursor();
            while (pointCursor.Ok) {
                Point2D p = (Point2D)pointCursor.Current;
                contour.Add(new Point2D(p.X - minX, p.Y - minY));
                pointCursor.Next();
            }

            info.Contour = contour;
            info.OffsetX = -minX;
            info.OffsetY = -minY;
        }

        /// <summary>
        /// Places the subtrees of <code>root</code> recursively in their wedges relative to <code>root</code>
        /// and computes the contour of the subtree of <code>root</code>.
        /// </summary>
        internal virtual void PlaceSubtree(Node root) {
            if (root.OutDegree == 0) {
                ComputeBoundingContour(root);
                return;
            }

            // Children first, so their contours exist before ArrangeChildWedges measures them.
            INodeCursor children = root.CreateSuccessorCursor();
            while (children.Ok) {
                PlaceSubtree(children.Node);
                children.Next();
            }

            ArrangeChildWedges(root);

            double usedAngle = 0.0;
            INodeCursor successors = root.CreateSuccessorCursor();
            while (successors.Ok) {
                Node child = successors.Node;
                NodeData info = GetNodeInfo(child);
                // Children fill the wedge in out-edge order from 180 - (360 - wedge) / 2 downward,
                // each edge lying lowerAngle + gapAngle below the part already used, so the free
                // gap is centred on 180 degrees, the parent's side. Example: wedge 340, first
                // child with lowerAngle 30 and gapAngle 0: 170 - 30 = 140 degrees.
                double angle = 180.0 - (360.0 - GetChildWedge(root)) / 2.0 - usedAngle - (info.lowerAngle + info.gapAngle);
                usedAngle += info.AngleSum;
                angle = AngleConverter.ToRadians(angle);
                double sin = Math.Sin(angle);
                double cos = Math.Cos(angle);

                LinkedNode cell = info.Contour.FirstCell;
                while (cell != null) {
                    Point2D p = (Point2D)cell.Info;
                    // Moves the parent center to the origin (contour x plus dist, y minus the
                    // child center's height), then rotates by angle.
                    double x = p.X + info.dist;
                    double y = p.Y - info.OffsetY;
                    cell.Info = new Point2D(x * cos - sin * y, x * sin + cos * y);
                    cell = cell.Previous();
                }

                // The child center lay on the edge line at distance OffsetX + dist from the
                // parent, so rotating that length gives the vector from parent center to child
                // center.
                double offset = info.OffsetX + info.dist;
                info.OffsetX = offset * cos;
                info.OffsetY = offset * sin;
                successors.Next();
            }

            // Must follow the loop, as the hull is built from the rotated child contours.
            ComputeBoundingContour(root);
        }

        /// <summary>
        /// Places the children of <code>root</code> at their offsets, rotated by the direction
        /// from the parent of <code>root</code> to <code>root</code>, and continues recursively.
        /// </summary>
        internal virtual void ApplyCoordinates(Node root) {
            Point2D center = graph.GetCenter(root);
            double maxAngle = 0.0;

            // Direction from the parent to this node, in (0, 2π]; the offsets were built in a
            // frame with that edge along +x, so they are turned by it. For the root it stays 0 and
            // the offsets are used as computed.
            if (root.InDegree > 0) {
                Node parent = root.CreatePredecessorCursor().Node;
                Point2D parentLoc = graph.GetCenter(parent);
                maxAngle = Math.PI + Math.Atan2(parentLoc.Y - center.Y, parentLoc.X - center.X);
            }

            INodeCursor children = root.CreateSuccessorCursor();
            while (children.Ok) {
                Node child = children.Node;
                NodeData info = GetNodeInfo(child);
                if (maxAngle != 0.0) {
                    double cos = Math.Cos(maxAngle);
                    double sin = Math.Sin(maxAngle);
                    double newX = info.OffsetX * cos - sin * info.OffsetY;
                    double newY = info.OffsetX * sin + cos * info.OffsetY;
                    info.OffsetX = newX;
                    info.OffsetY = newY;
                }

                // The child's center is set before recursing, because the call reads both its own
                // and its parent's center.
                graph.SetCenter(child, center.X + info.OffsetX, center.Y + info.OffsetY);
                ApplyCoordinates(child);
                children.Next();
            }
        }

        internal virtual double ComputeNodeRadius(Node v) {
            // With overlaps allowed, the mean of half width and half height; otherwise about half
            // the diagonal of a square on the longer side, 1.41 approximating √2. Both add half of
            // MinimalNodeDistance. Example: 30x10 with distance 0 gives 10 versus 21.15.
            return allowOverlaps
                ? (graph.GetWidth(v) + graph.GetHeight(v)) / 4 + 0.5 * minimalNodeDistance_Renamed
                : 1.41 * ((Math.Max(graph.GetWidth(v), graph.GetHeight(v))) / 2) + 0.5 * minimalNodeDistance_Renamed;
        }

        internal virtual void LogAngles(
            Graph graph,
            Object msg,
            IEdgeMap outAngleMap,
            INodeMap inAngleMap) {
            // Writes the message, the node count, each node's in-angle and every out-edge's
            // out-angle from the given maps through Logger.
            Logger.Log(msg);
            Logger.Log("nodes: " + graph.NodeCount);

            INodeCursor nc = graph.GetNodeCursor();
            while (nc.Ok) {
                Node v = nc.Node;
                Logger.Log(v + " inAngle: " + inAngleMap.Get(v));

                IEdgeCursor ec = v.CreateOutEdgeCursor();
                while (ec.Ok) {
                    Edge e = ec.Edge;
                    Node w = e.Target;
                    Logger.Log(" >edge to " + w + " outAngle: " + outAngleMap.Get(e));

                    ec.Next();
                }

                nc.Next();
            }
        }
    }
}
