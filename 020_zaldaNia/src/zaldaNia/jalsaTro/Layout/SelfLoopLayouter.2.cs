/*
 * Routes self-loops around their nodes, optionally wrapping a core layouter: self-loops are hidden
 * while the core runs, then unhidden, and each node's self-loops are drawn as nested rectangular
 * or rounded paths around one corner of the node. The corner is the upper-left one, or, with smart
 * placement, the one GetFreeCorner finds with the fewest attached edge ends; it finds them by
 * clipping each edge's first segment at the node box. Self-loops flagged through the keep key, or
 * all of them when KeepAllSelfloopLayouts is set, keep their shape and are shifted by their node's
 * movement. ApplyLayout records the node centers in oldCenters for this before the core runs.
 * Rounded routes replace each of the three bends by a quarter arc from CreateArc, which uses the
 * same four integer corner codes that GetFreeCorner uses as array indices.
 */
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Util;
using zaldaNia.jalsaTro.Util.Geom;
namespace zaldaNia.jalsaTro.Layout
{
    /// <summary>
    ///     This layout stage handles self-loops.
    /// </summary>
    /// <remarks>
    ///     This stage removes the self-loops from the graph before invoking another layout algorithm (also called the
    ///     "core" layout algorithm). After the "core" layout has been calculated, the self-loops are inserted into the
    ///     graph and the layout information for each self-loop is determined. The self-loops are laid out around the
    ///     node so that all self-loops don't overlap.
    /// 
    ///     If this layouter does not get assigned a core layout algorithm such that
    ///     <see cref="AbstractCoreLayouter.CoreLayouter"/> returns <see langword="null"/> the stage
    ///     only places the self-loops around the nodes.
    /// 
    ///     This stage can keep the self-loop routing information: To requests this behavior you need to 
    ///     use the property <see cref="KeepSelfLoopLayoutDpKey"/>
    /// </remarks>
    public class SelfLoopLayouter : AbstractCoreLayouter
    {

        /// <summary>
        ///     The data provider key that is used to determine whether self-loops should remain in
        ///     their layouted state.
        /// </summary>
        /// <remarks>
        ///     The provider registered with this key decides by its boolean value for every self-loop
        ///     whether it should remain in its layouted state or not. The default value is <see langword="null"/>.
        /// </remarks>
        /// <seealso cref="KeepAllSelfloopLayouts"/>
        public static readonly object KeepSelfLoopLayoutDpKey =
        "y.layout.SelfLoopLayouter.KEEP_SELF_LOOP_LAYOUT_DPKEY";

        ///<summary> 
        ///The default distance between self-loops, also used to compute the number of points of an arc. 
        ///</summary> 
        private const double DefaultDistance = 5;

        ///<summary> 
        ///The offset of rectangular self-loop routes from the node border. 
        ///</summary> 
        private const double LoopOffset = 15;

        /// <summary> 
        ///Self-loops that are hidden while the core layout runs. 
        /// </summary> 
        private EdgeList hiddenSelfLoops;

        ///<summary> 
        ///The style of the self-loop routes. 
        ///</summary> 
        private sbyte loopStyle;

        ///<summary> 
        ///The node centers before the core layout, if self-loop layouts are to be kept. 
        ///</summary> 
        private INodeMap oldCenters;

        /// <summary>
        /// Corner codes 0 to 3. They index GetFreeCorner's counter array and tell CreateArc which
        /// quarter circle to sample. With y growing downward, upperRight covers angles 3π/2 to 2π,
        /// upperLeft π to 3π/2, lowerLeft π/2 to π and lowerRight 0 to π/2.
        /// </summary>
        private int upperRight;
        private int upperLeft = 1;
        private int lowerLeft = 2;
        private int lowerRight = 3;

        ///<summary> 
        ///Whether self-loops are placed at the node corner with the fewest attached edges. 
        ///</summary> 
        private bool portSensitive = true;

        ///<summary> 
        ///Specifies the distance between self-loops that attach to the same side. 
        /// </summary> 
        private double distance = DefaultDistance;

        ///<summary> 
        ///Specifies an approximation of the corners for self-loop routes. 
        ///</summary> 
        private int arcApproxPointCount = 2;

        /// <summary>
        /// When true, no self-loop is rerouted: ourSelfLoops returns false for every edge, so each
        /// self-loop only moves along with its node.
        /// </summary>
        private bool keepAllSelfloopLayouts = false;
        ///<summary> 
        ///Creates a new instance of a SelfLoopLayouter class. 
        ///</summary> 
        public SelfLoopLayouter()
        {
            // This list is shared state between HideSelfLoops and UnhideSelfLoops. Every hide must
            // be followed by an unhide, which empties it again before the next use.
            hiddenSelfLoops = new EdgeList();
        }

        ///<summary> 
        ///Creates a new SelfLoopLayouter object and allows setting the inner 
        ///layouter instance. 
        ///</summary> 
        public SelfLoopLayouter(ILayouter coreLayouter)
            : this()
        {
            // Chains to the default constructor first, so hiddenSelfLoops exists before any layout
            // call.
            CoreLayouter = coreLayouter;
        }

        /// <summary> 
        ///Returns the number of approximation points for an edge that forms a self-loop. 
        /// </summary> 
        public virtual int CornerApproximationPointsCount
        {
            get
            {
                return arcApproxPointCount;
            }
            set
            {
                // Read by CreateCorner for rounded routes only. Values below 2 keep the plain bend
                // point. A value of 2 yields just the two tangent points of each quarter arc, a
                // cut corner, and each further point subdivides the quarter circle evenly.
                arcApproxPointCount = value;
            }
        }

        /// <summary>
        ///     Sets/Returns the distance between the different self-loop routes at each node side.
        /// </summary>
        /// <value>The distance between different self-loop routes in a node's side.</value>
        public virtual double LineDistance
        {
            get
            {
                return distance;
            }
            set
            {
                // Caps the spacing between neighbouring attachment points on a node side. For the
                // rounded style it is also the extra outward step taken by each further nested
                // loop.
                distance = value;
            }
        }

        /// <summary>
        /// Whether self-loops are placed at the node corner with the fewest attached edges.
        /// </summary>
        public virtual bool SmartSelfloopPlacement
        {
            get
            {
                return portSensitive;
            }
            set
            {
                // When false, LayoutSelfLoops always routes around the upper-left corner, whatever
                // GetFreeCorner returns.
                portSensitive = value;
            }
        }


        /// <summary>
        ///     Gets/Sets the style of the self-loop routes.
        /// </summary>
        /// <value>
        ///     One of the constants from the type <see cref="EdgeStyle"/>.
        /// </value>
        public virtual EdgeStyle LoopStyle
        {
            get
            {
                return (EdgeStyle)loopStyle;
            }
            set
            {
                // Stored as sbyte. LayoutSelfLoops only compares it with EdgeStyle.Rounded, and
                // every other value produces rectangular routes.
                loopStyle = (sbyte)value;
            }
        }

        /// <summary>
        /// Hides the self-loops, invokes the core layouter and afterwards routes the self-loops
        /// around their nodes.
        /// </summary>
        /// <param name="graph">The graph to layout.</param>
        public override void ApplyLayout(LayoutGraph graph)
        {
            // Node centers are recorded only when some self-loops may be kept. The core layout can
            // move nodes, and kept loops must later be shifted by the same amount.
            IDataMapReader keepProvider = graph.GetDataProvider(KeepSelfLoopLayoutDpKey);
            if (keepProvider != null || this.keepAllSelfloopLayouts)
            {
                // Besides holding the centers, a non-null oldCenters is the flag that keeping is
                // active; ourSelfLoops reads the keep provider only while it is set.
                oldCenters = new EdgeDataMap();
                INodeCursor sourceNodeCursor = graph.GetNodeCursor();
                while (sourceNodeCursor.IsValid)
                {
                    oldCenters.Put(sourceNodeCursor.Node, graph.GetCenter(sourceNodeCursor.Node));
                    sourceNodeCursor.Next();
                }
            }
            // Without a core layouter nothing moves the nodes, so the stage only routes the
            // self-loops.
            if (CoreLayouter == null)
            {
                LayoutSelfLoops(graph);
            }
            else
            {
                // Hiding comes first so that the core layouter never sees self-loops. Unhiding
                // must happen before LayoutSelfLoops, because that method finds the loops by
                // walking each node's edges.
                HideSelfLoops(graph);
                DoLayoutCore(graph);
                UnhideSelfLoops(graph);
                LayoutSelfLoops(graph);
            }
            // Cleared after every run so that a later run without a keep provider does not reuse
            // stale centers or consult the provider.
            oldCenters = null;
        }

        /// <summary>
        /// Computes the axis-aligned bounding rectangle of all points of the path. The extremes are
        /// seeded with the first point, so the path needs at least one point.
        /// </summary>
        private RectD GetBounds(PointPath bspldnkw)
        {
            Point2D firstPoint = (Point2D)bspldnkw.First;
            double minX = firstPoint.X;
            double maxX = firstPoint.X;
            double minY = firstPoint.Y;
            double maxY = firstPoint.Y;
            ICursor cursor = bspldnkw.Cursor();
            while (cursor.IsValid)
            {
                Point2D rdd = (Point2D)cursor.Current;
                minX = System.Math.Min(minX, rdd.X);
                maxX = System.Math.Max(maxX, rdd.X);
                minY = System.Math.Min(minY, rdd.Y);
                maxY = System.Math.Max(maxY, rdd.Y);
                cursor.Next();
            }
            RectD pcdfhmweewmhwdbq = new RectD(minX, minY, maxX - minX, maxY - minY);
            return pcdfhmweewmhwdbq;
        }

        /// <summary>
        /// Returns whether the core layouter can handle the graph without its self-loops.
        /// </summary>
        public override bool AcceptsGraph(LayoutGraph graph)
        {
            // With a core layouter, acceptance is decided by the core on the graph without
            // self-loops. The loops are hidden and unhidden around the test so the graph is left
            // as it was.
            if (CoreLayouter == null)
            {
                return true;
            }
            HideSelfLoops(graph);
            bool canLayout = CanLayoutCore(graph);
            UnhideSelfLoops(graph);
            return canLayout;
        }

        /// <summary>
        /// Samples approxCount evenly spaced points on one quarter of the circle around center. The
        /// corner picks the start index, in multiples of approxCount - 1, so that r * t runs over
        /// that quarter. For example, upperRight with approxCount 3 gives start 6 and t = π/4, so
        /// the angles are 3π/2, 7π/4 and 2π. These run from the top point of the circle to its
        /// right point.
        /// </summary>
        private PointPath CreateArc(int corner, Point2D center, double radius, bool ascending, int approxCount)
        {
            PointPath path = new PointPath();
            int start;
            if (corner == upperRight)
            {
                start = 3 * (approxCount - 1);
            }
            else if (corner == upperLeft)
            {
                start = 2 * (approxCount - 1);
            }
            else if (corner == lowerLeft)
            {
                start = approxCount - 1;
            }
            else
            {
                start = 0;
            }
            // Angle step between samples. An approxCount of 1 would divide by zero here; the
            // callers pass at least 2 (CreateCorner) or at least 3 (the radius-based overload).
            double t = System.Math.PI / (2 * (approxCount - 1));
            if (ascending)
            {
                // Ascending walks the quarter by increasing angle; the else branch emits the same
                // points in reverse, so callers can match the direction in which the route passes
                // the corner.
                for (int r = start; r < start + approxCount; r++)
                {
                    double px = System.Math.Cos(r * t) * radius + center.X;
                    double py = System.Math.Sin(r * t) * radius + center.Y;
                    path.Add(new Point2D(px, py));
                }
            }
            else
            {
                for (int r = start + approxCount - 1; r >= start; r--)
                {
                    double px = System.Math.Cos(r * t) * radius + center.X;
                    double py = System.Math.Sin(r * t) * radius + center.Y;
                    path.Add(new Point2D(px, py));
                }
            }
            return path;
        }

        private PointPath CreateArc(int corner, Point2D center, double radius, bool ascending)
        {
            // The point count is the quarter-arc length π·r/2 divided by DefaultDistance, rounded
            // up, with a floor of 3. For example, r = 20 gives 31.4 / 5 = 6.28, so 7 points; r = 5
            // gives 1.57, so 2, raised to 3.
            int externalCount = System.Math.Max(3, DoubleUtil.ToInt(System.Math.Ceiling(System.Math.PI * radius * 0.5 / DefaultDistance)));
            return CreateArc(corner, center, radius, ascending, externalCount);
        }

        /// <summary>
        /// Concatenates quarter arcs for the listed corners, in list order, each inscribed in the
        /// matching corner of the rectangle. Each circle's center is inset by radius from both
        /// sides of that corner, so every arc touches the two adjacent sides.
        /// </summary>
        private PointPath CreateArcs(int[] corners, RectD obstac, double radius, bool ascending)
        {
            PointPath curves = new PointPath();
            for (int i = 0; i < corners.Length; i++)
            {
                if (corners[i] == upperRight)
                {
                    Point2D point = new Point2D(obstac.X + obstac.Width - radius, obstac.Y + radius);
                    PointPath c = CreateArc(upperRight, point, radius, ascending);
                    curves.AddAll(c);
                }
                else if (corners[i] == upperLeft)
                {
                    Point2D point = new Point2D(obstac.X + radius, obstac.Y + radius);
                    PointPath c = CreateArc(upperLeft, point, radius, ascending);
                    curves.AddAll(c);
                }
                else if (corners[i] == lowerLeft)
                {
                    Point2D point = new Point2D(obstac.X + radius, obstac.Y + obstac.Height - radius);
                    PointPath c = CreateArc(lowerLeft, point, radius, ascending);
                    curves.AddAll(c);
                }
                else if (corners[i] == lowerRight)
                {
                    Point2D point = new Point2D(obstac.X + obstac.Width - radius, obstac.Y + obstac.Height - radius);
                    PointPath c = CreateArc(lowerRight, point, radius, ascending);
                    curves.AddAll(c);
                }
            }
            return curves;
        }

        /// <summary> 
        /// Moves kept self-loops along with their nodes and routes all other self-loops around their nodes. 
        /// </summary> 
        protected virtual void LayoutSelfLoops(LayoutGraph graph)
        {
            // First shifts kept self-loops by their node's displacement. Then, node by node, it
            // collects the self-loops to be rerouted and lays them out as nested routes that leave
            // through one side next to the chosen corner and come back through the other side.
            if (oldCenters != null || this.keepAllSelfloopLayouts)
            {
                INodeCursor newLocationCursor = graph.GetNodeCursor();
                while (newLocationCursor.IsValid)
                {
                    Point2D newLocation = graph.GetCenter(newLocationCursor.Node);
                    // A node with no recorded center yields null. Equals then reports a change and
                    // the null check below skips the shift.
                    Point2D oldLocation = (Point2D)oldCenters.Get(newLocationCursor.Node);
                    if (!newLocation.Equals(oldLocation))
                    {
                        if (oldLocation != null)
                        {
                            double dx = newLocation.X - oldLocation.X;
                            double dy = newLocation.Y - oldLocation.Y;
                            // A self-loop is both an in-edge and an out-edge of its node. Walking
                            // only the in-edges moves each kept loop exactly once.
                            IEdgeCursor edgeCursor = newLocationCursor.Node.GetInEdgeCursor();
                            while (edgeCursor.IsValid)
                            {
                                if (edgeCursor.Edge.SelfLoop && !ourSelfLoops(graph, edgeCursor.Edge))
                                {
                                    PointPath bendpath = graph.GetPoints(edgeCursor.Edge);
                                    if (bendpath.Count > 0)
                                    {
                                        // Every point in the path is translated by (dx, dy) in
                                        // place, and the path is then written back. A loop whose
                                        // node did not move, or that has no points, is left
                                        // untouched.
                                        for (CellCursor cell = bendpath.FirstCell; cell != null; cell = cell.Succ())
                                        {
                                            Point2D bend = (Point2D)cell.Info;
                                            cell.Info = new Point2D(bend.X + dx, bend.Y + dy);
                                        }
                                        graph.SetPoints(edgeCursor.Edge, bendpath);
                                    }
                                }
                                edgeCursor.Next();
                            }
                        }
                    }
                    newLocationCursor.Next();
                }
            }
            INodeCursor nodeCursor = graph.GetNodeCursor();
            while (nodeCursor.IsValid)
            {
                Node node = nodeCursor.Node;
                // Only loops that ourSelfLoops marks for rerouting are collected; kept loops were
                // handled above.
                EdgeList selfLoops = new EdgeList();
                IEdgeCursor outEdgeCursor = node.GetOutEdgeCursor();
                while (outEdgeCursor.IsValid)
                {
                    Edge loop = outEdgeCursor.Edge;
                    if (loop.SelfLoop && ourSelfLoops(graph, loop))
                    {
                        selfLoops.Add(loop);
                    }
                    outEdgeCursor.Next();
                }
                if (!selfLoops.Empty)
                {
                    int count = selfLoops.Count;
                    Edge[] edges = selfLoops.ToEdgeArray();
                    INodeLayout obounds = graph.GetLayout(node);
                    // Half the node's width and height bound the space for attachment points, so
                    // the loops use only the half of each side next to the chosen corner. For a 60
                    // × 40 node with 3 loops and distance 5, the deltas are min(7.5, 5) = 5 and
                    // min(5, 5) = 5, so lineDelta is 5. That gives startX = (30 − 10) / 2 = 10 and
                    // startY = (20 − 10) / 2 = 5, which centers the three attachments within each
                    // half-side.
                    double boundsX = obounds.X;
                    double boundsY = obounds.Y;
                    double boundsRight = obounds.X + obounds.Width;
                    double boundsBottom = obounds.Y + obounds.Height;
                    double boundsWidth = obounds.Width * 0.5;
                    double boundsHeight = obounds.Height * 0.5;
                    double lineHorizontalDelta = System.Math.Min(boundsWidth / (count + 1), distance);
                    double lineVerticalDelta = System.Math.Min(boundsHeight / (count + 1), distance);
                    double lineDelta = System.Math.Min(lineVerticalDelta, lineHorizontalDelta);
                    double startX = (boundsWidth - (count - 1) * lineDelta) / 2;
                    double startY = (boundsHeight - (count - 1) * lineDelta) / 2;
                    // The rounded style spaces attachments separately along each side with its own
                    // horizontal and vertical delta. The rectangular style uses the smaller of the
                    // two on both sides.
                    bool rounded = (EdgeStyle)loopStyle == EdgeStyle.Rounded;
                    if (rounded)
                    {
                        startX = (boundsWidth - (count - 1) * lineHorizontalDelta) / 2;
                        startY = (boundsHeight - (count - 1) * lineVerticalDelta) / 2;
                    }
                    double iconLabelDiagonal = 6;
                    double iconHeight = 12;
                    // Outward offset of the first rounded loop. It is at least LoopOffset + 6, and
                    // more when the attachment lies close to the corner. With startY = 5 this
                    // gives 6 + max(15, 18 − 5) = 21.
                    double verticalIconDyDelta = iconLabelDiagonal + System.Math.Max(LoopOffset, iconLabelDiagonal + iconHeight - startY);
                    double horizontalIconDxDelta = iconLabelDiagonal + System.Math.Max(LoopOffset, iconLabelDiagonal + iconHeight - startX);

                    // Computed even when smart placement is off, but then ignored and the
                    // upper-left branch is taken.
                    int freeCorner = GetFreeCorner(graph, node);
                    if (!this.portSensitive || freeCorner == upperLeft)
                    {
                        // Loop k attaches k·lineDelta further from the corner on both sides and
                        // runs k·lineDelta further out, so each later loop encloses the earlier
                        // ones and no two cross.
                        for (int order = 0; order < edges.Length; order++)
                        {
                            if (rounded)
                            {
                                Point2D[] points = new Point2D[5];
                                // The route is points[0] on the top side, up to points[1], left to
                                // points[2], down to points[3], then right to points[4] on the
                                // left side. The three middle points are the bends that
                                // CreateCorner rounds.
                                points[0] = new Point2D(boundsX + startX + order * lineHorizontalDelta, boundsY);
                                points[1] = new Point2D(points[0].X, boundsY - verticalIconDyDelta - order * distance);
                                points[4] = new Point2D(boundsX, boundsY + startY + order * lineVerticalDelta);
                                points[3] = new Point2D(boundsX - horizontalIconDxDelta - order * distance, points[4].Y);
                                points[2] = new Point2D(points[3].X, points[1].Y);
                                // The radius grows with nesting, for example 6 for loop 0 and 6 +
                                // 0.25 · 1 · (5 + 5) = 8.5 for loop 1 with both deltas 5. Outer
                                // loops therefore get wider curves.
                                double arcRad = iconLabelDiagonal + 0.25 * order * (lineHorizontalDelta + lineVerticalDelta);
                                PointPath path = new PointPath();
                                path.Add(points[0]);

                                // Each arc is sampled in descending angle order because the route
                                // passes these corners clockwise in screen coordinates. The corner
                                // code names the quarter of the circle, which is opposite to the
                                // bend's offset from the arc center.
                                path.AddAll(CreateCorner(points[1], arcRad, upperRight, false, arcApproxPointCount));
                                path.AddAll(CreateCorner(points[2], arcRad, upperLeft, false, arcApproxPointCount));
                                path.AddAll(CreateCorner(points[3], arcRad, lowerLeft, false, arcApproxPointCount));

                                path.Add(points[4]);

                                graph.SetPath(edges[order], path);
                            }
                            else
                            {
                                double interval = order * lineDelta;
                                PointPath path = new PointPath();
                                Point2D r1 = new Point2D(boundsX + startX + interval, boundsY);
                                path.Add(r1);
                                path.Add(new Point2D(boundsX + startX + interval, boundsY - LoopOffset - interval));
                                path.Add(new Point2D(boundsX - LoopOffset - interval, boundsY - LoopOffset - interval));
                                path.Add(new Point2D(boundsX - LoopOffset - interval, boundsY + startY + interval));
                                Point2D r2 = new Point2D(boundsX, boundsY + startY + interval);
                                path.Add(r2);
                                graph.SetPath(edges[order], path);
                            }
                        }
                    }
                    else if (freeCorner == lowerLeft)
                    {
                        // Mirror image of the upper-left case about the node's horizontal axis.
                        // Loops leave through the bottom side and enter through the left side. The
                        // traversal direction around the corners flips, so the arcs are sampled
                        // ascending.
                        for (int order = 0; order < edges.Length; order++)
                        {
                            if (rounded)
                            {
                                Point2D[] points = new Point2D[5];
                                points[0] = new Point2D(boundsX + startX + order * lineHorizontalDelta, boundsBottom);
                                points[1] = new Point2D(points[0].X, boundsBottom + verticalIconDyDelta + order * distance);
                                points[4] = new Point2D(boundsX, boundsBottom - startY - order * lineVerticalDelta);
                                points[3] = new Point2D(boundsX - horizontalIconDxDelta - order * distance, points[4].Y);
                                points[2] = new Point2D(points[3].X, points[1].Y);
                                double arcRad = iconLabelDiagonal + 0.25 * order * (lineHorizontalDelta + lineVerticalDelta);
                                PointPath path = new PointPath();
                                path.Add(points[0]);

                                path.AddAll(CreateCorner(points[1], arcRad, lowerRight, true, arcApproxPointCount));
                                path.AddAll(CreateCorner(points[2], arcRad, lowerLeft, true, arcApproxPointCount));
                                path.AddAll(CreateCorner(points[3], arcRad, upperLeft, true, arcApproxPointCount));

                                path.Add(points[4]);

                                graph.SetPath(edges[order], path);
                            }
                            else
                            {
                                double interval = order * lineDelta;
                                PointPath path = new PointPath();
                                Point2D r1 = new Point2D(boundsX + startX + interval, boundsBottom);
                                path.Add(r1);
                                path.Add(new Point2D(boundsX + startX + interval, boundsBottom + LoopOffset + interval));
                                path.Add(new Point2D(boundsX - LoopOffset - interval, boundsBottom + LoopOffset + interval));
                                path.Add(new Point2D(boundsX - LoopOffset - interval, boundsBottom - startY - interval));
                                Point2D r2 = new Point2D(boundsX, boundsBottom - startY - interval);
                                path.Add(r2);
                                graph.SetPath(edges[order], path);
                            }
                        }
                    }
                    else if (freeCorner == upperRight)
                    {
                        // Mirror image of the upper-left case about the vertical axis. Attachments
                        // are measured leftward from the right border, and the arcs are sampled
                        // ascending.
                        for (int i = 0; i < edges.Length; i++)
                        {
                            Edge edge = edges[i];

                            if (rounded)
                            {
                                Point2D[] points = new Point2D[5];
                                points[0] = new Point2D(boundsRight - startX - i * lineHorizontalDelta, boundsY);
                                points[1] = new Point2D(points[0].X, boundsY - verticalIconDyDelta - i * distance);
                                points[4] = new Point2D(boundsRight, boundsY + startY + i * lineVerticalDelta);
                                points[3] = new Point2D(boundsRight + horizontalIconDxDelta + i * distance, points[4].Y);
                                points[2] = new Point2D(points[3].X, points[1].Y);

                                double arcRad = iconLabelDiagonal + 0.25 * i * (lineHorizontalDelta + lineVerticalDelta);

                                PointPath path = new PointPath();
                                path.Add(points[0]);

                                path.AddAll(CreateCorner(points[1], arcRad, upperLeft, true, arcApproxPointCount));
                                path.AddAll(CreateCorner(points[2], arcRad, upperRight, true, arcApproxPointCount));
                                path.AddAll(CreateCorner(points[3], arcRad, lowerRight, true, arcApproxPointCount));

                                path.Add(points[4]);

                                graph.SetPath(edge, path);
                            }
                            else
                            {
                                double jw = i * lineDelta;
                                PointPath path = new PointPath();
                                Point2D r1 = new Point2D(boundsRight - startX - jw, boundsY);
                                path.Add(r1);
                                path.Add(new Point2D(boundsRight - startX - jw, boundsY - LoopOffset - jw));
                                path.Add(new Point2D(boundsRight + LoopOffset + jw, boundsY - LoopOffset - jw));
                                path.Add(new Point2D(boundsRight + LoopOffset + jw, boundsY + startY + jw));
                                Point2D r2 = new Point2D(boundsRight, boundsY + startY + jw);
                                path.Add(r2);
                                graph.SetPath(edge, path);
                            }
                        }
                    }
                    else if (freeCorner == lowerRight)
                    {
                        // Mirrored on both axes. Loops leave through the bottom and return through
                        // the right side, and the arcs are again sampled descending, as in the
                        // upper-left case.
                        for (int i = 0; i < edges.Length; i++)
                        {
                            Edge edge = edges[i];

                            if (rounded)
                            {
                                Point2D[] points = new Point2D[5];
                                points[0] = new Point2D(boundsRight - startX - i * lineHorizontalDelta, boundsBottom);
                                points[1] = new Point2D(points[0].X, boundsBottom + verticalIconDyDelta + i * distance);
                                points[4] = new Point2D(boundsRight, boundsBottom - startY - i * lineVerticalDelta);
                                points[3] = new Point2D(boundsRight + horizontalIconDxDelta + i * distance, points[4].Y);
                                points[2] = new Point2D(points[3].X, points[1].Y);

                                double arcRad = iconLabelDiagonal + 0.25 * i * (lineHorizontalDelta + lineVerticalDelta);

                                PointPath path = new PointPath();
                                path.Add(points[0]);

                                path.AddAll(CreateCorner(points[1], arcRad, lowerLeft, false, arcApproxPointCount));
                                path.AddAll(CreateCorner(points[2], arcRad, lowerRight, false, arcApproxPointCount));
                                path.AddAll(CreateCorner(points[3], arcRad, upperRight, false, arcApproxPointCount));

                                path.Add(points[4]);

                                graph.SetPath(edge, path);
                            }
                            else
                            {
                                double jw = i * lineDelta;
                                PointPath path = new PointPath();
                                Point2D r1 = new Point2D(boundsRight - startX - jw, boundsBottom);
                                path.Add(r1);
                                path.Add(new Point2D(boundsRight - startX - jw, boundsBottom + LoopOffset + jw));
                                path.Add(new Point2D(boundsRight + LoopOffset + jw, boundsBottom + LoopOffset + jw));
                                path.Add(new Point2D(boundsRight + LoopOffset + jw, boundsBottom - startY - jw));
                                Point2D r2 = new Point2D(boundsRight, boundsBottom - startY - jw);
                                path.Add(r2);
                                graph.SetPath(edge, path);
                            }
                        }
                    }
                }
                nodeCursor.Next();
            }
        }

        /// <summary>
        /// Replaces a bend point by a quarter arc of the given radius whose ends are tangent to the
        /// two route segments meeting at c. With fewer than two approximation points, only c itself
        /// is returned.
        /// </summary>
        private PointPath CreateCorner(Point2D c, double radius, int corner, bool ascending, int approxCount)
        {
            PointPath path = new PointPath();
            if (approxCount < 2)
            {
                path.Add(c);
            }
            else
            {
                if (corner == upperRight)
                {
                    // The circle's center is placed radius away from the bend, inside the turn.
                    // For upperRight it lies left of and below c, so the arc runs from (c.X − r,
                    // c.Y) to (c.X, c.Y + r).
                    return CreateArc(upperRight, c.GetTranslated(-radius, radius), radius, ascending, approxCount);
                }
                else if (corner == upperLeft)
                {
                    return CreateArc(upperLeft, c.GetTranslated(radius, radius), radius, ascending, approxCount);
                }
                else if (corner == lowerLeft)
                {
                    return CreateArc(lowerLeft, c.GetTranslated(radius, -radius), radius, ascending, approxCount);
                }
                else if (corner == lowerRight)
                {
                    return CreateArc(lowerRight, c.GetTranslated(-radius, -radius), radius, ascending, approxCount);
                }
                if (ascending)
                {
                    path.Reverse();
                }
            }
            return path;
        }


        /// <summary>
        /// Determines the corner of the node where the fewest edges attach. 
        /// Self-loops that are relayouted are not counted. 
        /// </summary>
        /// <param name="graph">The graph. </param>
        /// <param name="node">The node. </param>
        /// <returns>The corner with the fewest attached edges. </returns>
        private int GetFreeCorner(LayoutGraph graph, Node node)
        {
            // Counts, per corner quadrant, the edge ends attached to the node, ignoring self-loops
            // that will be rerouted. It returns the corner with the smallest count.
            Point2D nodeCenter = graph.GetCenter(node);
            RectD nodeBox = graph.GetBoundingBox(node);
            int[] xs = new int[4];
            IEdgeCursor ecur = node.GetEdgeCursor();
            while (ecur.IsValid)
            {
                Edge edge = ecur.Edge;
                if (!edge.SelfLoop || !this.ourSelfLoops(graph, edge))
                {
                    PointPath edgePath = graph.GetPath(edge);
                    Point2D startingPoint;
                    // The end at this node is the first point of the path for outgoing edges and
                    // the last for incoming ones. A kept self-loop has this node as its source, so
                    // only its source end is counted.
                    if (edge.Source == node)
                    {
                        startingPoint = (Point2D)edgePath.First;
                    }
                    else
                    {
                        startingPoint = (Point2D)edgePath.Last;
                    }
                    object b;
                    if (edge.Source == node)
                    {
                        b = edgePath.Get(1);
                    }
                    else
                    {
                        b = edgePath.Get(edgePath.Count - 2);
                    }
                    Point2D firstBendLoc = (Point2D)b;
                    // When the end lies inside the node box and the next point lies outside, the
                    // end is replaced by the point where that segment leaves the box. A port at
                    // the node center therefore counts toward the side through which the edge
                    // actually leaves.
                    Point2D iPoint = calcIntersection(nodeBox,
                        startingPoint, firstBendLoc);
                    if (iPoint != null)
                    {
                        startingPoint = iPoint;
                    }
                    double dx = startingPoint.X - nodeCenter.X;
                    double dy = startingPoint.Y - nodeCenter.Y;
                    // Quadrants are taken with y growing downward: dx > 0 and dy > 0 is
                    // lowerRight, and dx > 0 and dy < 0 is upperRight. Every point on either
                    // center line counts toward lowerLeft.
                    if (dx > 0)
                    {
                        if (dy > 0)
                        {
                            xs[lowerRight]++;
                        }
                        else if (dy < 0)
                        {
                            xs[upperRight]++;
                        }
                        else
                        {
                            xs[lowerLeft]++;
                        }
                    }
                    else if (dx < 0)
                    {
                        if (dy < 0)
                        {
                            xs[upperLeft]++;
                        }
                        else
                        {
                            xs[lowerLeft]++;
                        }
                    }
                    else
                    {
                        xs[lowerLeft]++;
                    }
                }
                ecur.Next();
            }
            // Strict comparisons make ties resolve in the order upperRight, upperLeft, lowerLeft,
            // lowerRight. For example, counts of 2, 1, 1, 0 pick lowerRight, and equal counts pick
            // upperRight.
            int min = upperRight;
            if (xs[upperLeft] < xs[min])
            {
                min = upperLeft;
            }
            if (xs[lowerLeft] < xs[min])
            {
                min = lowerLeft;
            }
            if (xs[lowerRight] < xs[min])
            {
                min = lowerRight;
            }
            return min;
        }

        private static Point2D calcIntersection(RectD aRect,
            Point2D aP1, Point2D aP2)
        {

            // Returns null unless aP1 lies inside the rectangle and aP2 outside it, so only a
            // segment that actually crosses the border gets clipped.
            if (!(aRect.Contains(aP1)))
            {
                return null;
            }
            if (aRect.Contains(aP2))
            {
                return null;
            }

            AbstractPoint2D.Double interSec = calcIntersection(aRect.X, aRect.Y, aRect.Width, aRect.Height,
                                                             aP1.X, aP1.Y,
                                                             aP2.X, aP2.Y, null);
            return new Point2D(interSec.X, interSec.Y);
        }

        /// <summary>
        /// Finds where the ray from p1 toward p2 leaves the rectangle, writing the result into
        /// interSec or a new point. A p1 outside the rectangle is returned unchanged.
        /// </summary>
        private static AbstractPoint2D.Double calcIntersection(double aOriginX, double aOriginY, double aWidth, double aHeight,
                                                       double p1X, double p1Y,
                                                       double p2X, double p2Y,
                                                       AbstractPoint2D.Double interSec)
        {
            if (interSec == null)
            {
                interSec = new AbstractPoint2D.Double();
            }
            if (!(p1X >= aOriginX) || !(p1Y >= aOriginY) || !(p1X <= aOriginX + aWidth) || !(p1Y <= aOriginY + aHeight))
            {
                interSec.X = p1X;
                interSec.Y = p1Y;
                return interSec;
            }
            double dx = p2X - p1X;
            double dy = p2Y - p1Y;
            // Axis-parallel rays exit straight through the top or bottom border, or the left or
            // right border. Handling them first also keeps the slope k below away from division by
            // zero.
            if (dx == 0)
            {
                if (dy < 0)
                {
                    interSec.X = p1X;
                    interSec.Y = aOriginY;
                }
                else
                {
                    interSec.X = p1X;
                    interSec.Y = aOriginY + aHeight;
                }
            }
            else if (dy == 0)
            {
                if (dx < 0)
                {
                    interSec.X = aOriginX;
                    interSec.Y = p1Y;
                }
                else
                {
                    interSec.X = aOriginX + aWidth;
                    interSec.Y = p1Y;
                }
            }
            else
            {
                // The ray meets the right border when moving right, or the left border when moving
                // left. If that height lies above the top or below the bottom, the exit point is
                // on that border instead. Example: for the box (0, 0, 10, 10), p1 = (5, 5) and p2
                // = (6, 20), k = 15 gives y = 80 > 10, so the result is (5 + 5/15, 10) ≈ (5.33,
                // 10).
                double k = dy / dx;
                if (dx > 0)
                {
                    double y = p1Y + k * (aOriginX + aWidth - p1X);
                    if (y < aOriginY)
                    {
                        interSec.X = p1X + (aOriginY - p1Y) / k;
                        interSec.Y = aOriginY;
                    }
                    else if (y <= aOriginY + aHeight)
                    {
                        interSec.X = aOriginX + aWidth;
                        interSec.Y = y;
                    }
                    else
                    {
                        interSec.X = p1X + (aOriginY + aHeight - p1Y) / k;
                        interSec.Y = aOriginY + aHeight;
                    }
                }
                else
                {
                    double y = p1Y + k * (aOriginX - p1X);
                    if (y < aOriginY)
                    {
                        interSec.X = p1X + (aOriginY - p1Y) / k;
                        interSec.Y = aOriginY;
                    }
                    else if (y <= aOriginY + aHeight)
                    {
                        interSec.X = aOriginX;
                        interSec.Y = y;
                    }
                    else
                    {
                        interSec.X = p1X + (aOriginY + aHeight - p1Y) / k;
                        interSec.Y = aOriginY + aHeight;
                    }
                }
            }
            return interSec;
        }

        /// <summary> 
        /// Checks if the given edge is a self-loop which has to be relayouted or 
        /// if it shall remain this edges position. 
        /// </summary> 
        /// <param name="graph">The graph. </param> 
        /// <param name="edge">The edge to check. </param> 
        /// <returns>True, for all self-loops to be relayouted. </returns> 
        private bool ourSelfLoops(LayoutGraph graph, Edge edge)
        {

            // Returns true when this stage should reroute the edge. It does not check that the
            // edge is a self-loop; callers test SelfLoop first.
            if (this.keepAllSelfloopLayouts)
            {
                return false;
            }
            else
            {
                // The keep provider is consulted only while ApplyLayout has recorded centers. A
                // loop the provider flags true keeps its route; without a provider every loop is
                // rerouted.
                if (oldCenters != null)
                {
                    IDataMapReader flags = graph.GetDataProvider(KeepSelfLoopLayoutDpKey);
                    if (flags != null)
                    {
                        return !flags.GetBool(edge);
                    }
                }
                return true;
            }
        }

        ///<summary> 
        /// Hides the self-loop edges and remembers them to reinsert them. 
        ///</summary> 
        private void HideSelfLoops(LayoutGraph graph)
        {
            // Every self-loop is pushed onto hiddenSelfLoops before it is hidden, so
            // UnhideSelfLoops can reinsert exactly these edges.
            IEdgeCursor cursor = graph.GetEdgeCursor();
            while (cursor.IsValid)
            {
                if (cursor.Edge.SelfLoop)
                {
                    hiddenSelfLoops.Push(cursor.Edge);
                    graph.HideEdge(cursor.Edge);
                }
                cursor.Next();
            }
        }


        /// <summary> 
        /// Reinserts the self-loop edges after the internal layout calculation. 
        /// </summary> 
        private void UnhideSelfLoops(LayoutGraph graph)
        {
            // The list is used as a stack, so the edges are unhidden in the reverse of the order
            // they were hidden. The loop ends with the list empty, ready for the next hide.
            while (!hiddenSelfLoops.Empty)
            {
                graph.UnhideEdge(hiddenSelfLoops.PopEdge());
            }
        }

        /// <summary>
        ///     Whether all self-loops are kept in their layouted state.
        /// </summary>
        /// <value>
        ///     If <see langword="true"/>, all self-loop layouts are
        ///     kept.
        /// </value>
        /// <remarks>
        ///     This property is only useful in conjunction with the
        ///     property <see cref="AbstractCoreLayouter.CoreLayouter"/>.
        /// </remarks>
        /// <seealso cref="KeepSelfLoopLayoutDpKey"/>
        public virtual bool KeepAllSelfloopLayouts
        {
            get
            {
                // Checked in ApplyLayout together with the keep provider to decide whether node
                // centers are recorded.
                return keepAllSelfloopLayouts;
            }
            set
            {
                // Takes effect on the next ApplyLayout. When true, the keep provider's per-edge
                // values are no longer consulted.
                keepAllSelfloopLayouts = value;
            }
        }
    }
}
