/*
 * Reroutes the self-loops of a graph so that each one wraps around one corner of its node's box,
 * optionally around a run of a wrapped core layouter. ApplyLayout snapshots node centers into
 * originalCenters when some loops must keep their layout. If a core layouter is set, it then parks
 * all self-loops in removedSelfLoops, runs the core step, reattaches them and calls
 * RouteSelfLoops. RouteSelfLoops shifts kept loops by how far their node moved, then builds nested
 * five-point routes for the other loops at the corner GetFreeCorner picks, rounding bends through
 * CreateCorner and CreateArc in style 1. ShouldRoute relies on originalCenters being set only
 * during ApplyLayout.
 */
using System;
using System.Collections.Generic;
using zaldaNia.Algorithms;
using zaldaNia.Init;
using zaldaNia.Layout;

// Adjusts the layout of self-loops.
//
// The self-loops are removed before the core layout algorithm runs and are reinserted
// afterwards. Each self-loop is then routed around one corner of its node, either orthogonally
// or with rounded corners. Self-loops that should keep their layout are moved along with their node.
namespace qAP9
{
    public class SelfLoopRouter : nAvr
    {
        /// <summary>
        /// Holds the self-loops detached by RemoveSelfLoops until RestoreSelfLoops drains it, so it
        /// is empty again once ApplyLayout returns normally.
        /// </summary>
        private Phhn removedSelfLoops;
        /// <summary>
        /// 0 means orthogonal routes and 1 means rounded ones; the routing code only tests for 1,
        /// and the setter admits no other values.
        /// </summary>
        private sbyte layoutStyle;
        /// <summary>
        /// Node-to-center snapshot taken at the start of ApplyLayout and cleared at its end; its
        /// presence tells RouteSelfLoops to move kept loops and tells ShouldRoute to consult the
        /// data provider.
        /// </summary>
        private IDictionary<object, object> originalCenters;
        /// <summary>
        /// The four corner codes 0 to 3 (this one defaults to 0) also index the counter array in
        /// GetFreeCorner, so they must stay distinct and within 0..3.
        /// </summary>
        private int topRight;
        private bool keepSelfLoopLayout;
        private bool smartSelfLoopPlacement = true;
        private double lineDistance = 5d;
        private int cornerApproximationPointsCount = 2;
        private int topLeft = 1;
        private int bottomLeft = 2;
        private int bottomRight = 3;

        /// <summary>
        /// With a null core layouter ApplyLayout only routes the self-loops of the existing layout;
        /// otherwise the layouter kept in fjMc runs while the loops are detached.
        /// </summary>
        public SelfLoopRouter([CanBeNull] jAYF coreLayouter = null) : base(null)
        {
            this.removedSelfLoops = new Phhn();
            this.fjMc = coreLayouter;
        }

        // <summary>
        // Number of points used to approximate a rounded corner of a self-loop. This value must be
        // greater than 0. If the value is 1, corners are not rounded.
        // The default value is 2.
        // </summary>
        public virtual int CornerApproximationPointsCount
        {
            get { return cornerApproximationPointsCount; }
            set
            {
                // A count of 1 is allowed and yields plain sharp bends, because CreateCorner
                // returns the bend point before reaching CreateArc, whose angle step divides by
                // pointCount - 1.
                if (value < 1) {
                    throw new System.ArgumentException();
                }

                cornerApproximationPointsCount = value;
            }
        }


        // <summary>
        // Distance between the segments of neighbouring self-loops at the same node.
        // The default value is 5.
        // </summary>
        public virtual double LineDistance
        {
            get { return lineDistance; }
            set
            {
                // Zero is accepted; it makes curDist, curDistY and every i*lineDistance term zero,
                // so all loops of one node get the same route.
                if (value < 0) {
                    throw new System.ArgumentException("Negative line distance: " + value);
                }

                lineDistance = value;
            }
        }


        // <summary>
        // Enables/disables placing the self-loops at the corner of the node with the fewest
        // other edges attached. If disabled, the self-loops are placed at the top left corner.
        // The default value is <code>true</code>.
        // </summary>
        public virtual bool SmartSelfLoopPlacement
        {
            get { return smartSelfLoopPlacement; }
            set { this.smartSelfLoopPlacement = value; }
        }


        // <summary>
        // Specifies the style of the self-loops: 0 routes them orthogonally, 1 routes them
        // with rounded corners. Other values are rejected.
        // </summary>
        public virtual Eqzs LayoutStyle
        {
            get { return (Eqzs) this.layoutStyle; }

            set
            {
                // The enum value is narrowed to sbyte, and only 0 and 1 are stored.
                sbyte loopStyle = (sbyte)value;
                switch (loopStyle)
                {
                    case 0:
                    case 1:
                        this.layoutStyle = (sbyte) value;
                        break;
                    default:
                        throw new System.ArgumentException("Unknown layout style: " + ((sbyte)value));
                }
            }
        }


        public override void ApplyLayout([NotNull] LqyC graph)
        {
            // Centers are recorded when the global flag is on or when per-edge flags are
            // registered on the graph under KeepSelfLoopLayoutDpKey; without a snapshot every loop
            // is rerouted.
            if (graph.ijb7(KeepSelfLoopLayoutDpKey) != null || this.keepSelfLoopLayout)
            {
                originalCenters = new Bqwq();
                gqJh cur = graph.Vjbm();
                while (cur.vj5N())
                {
                    // Keys are the nodes and values the centers read through JjK9, taken before
                    // any layout step can move the nodes.
                    originalCenters[cur.qjnJ] = graph.JjK9(cur.qjnJ);
                    cur.fj57();
                }
            }

            if (this.fjMc == null)
            {
                this.RouteSelfLoops(graph);
            }
            else
            {
                // The loops are taken out so that Yji9 runs on the graph without them, then put
                // back before routing, because RouteSelfLoops must find them on their nodes to
                // attach routes.
                this.RemoveSelfLoops(graph);
                this.Yji9(graph);
                this.RestoreSelfLoops(graph);
                this.RouteSelfLoops(graph);
            }

            // Clearing the snapshot makes ShouldRoute fall back to rerouting every loop, unless
            // keepSelfLoopLayout is set, on any later direct use.
            originalCenters = null;
        }


        // Computes a sequence of points approximating a quarter circle around the given center.
        // The corner selects the quarter: top right, top left, bottom left or bottom right.
        private qqOh CreateArc(int corner, fhpl center, double radius, bool increasingAngle, int pointCount)
        {
            qqOh arc = new qqOh();

            // With y growing downward, as the routes below assume (top is minY), a start index of
            // 3(n-1) covers angles 3pi/2 to 2pi, the upper-right quarter; 2(n-1) the upper-left;
            // n-1 the lower-left; and 0 the lower-right.
            int angleindex;
            if (corner == topRight)
            {
                angleindex = 3 * (pointCount - 1);
            }
            else if (corner == topLeft)
            {
                angleindex = 2 * (pointCount - 1);
            }
            else if (corner == bottomLeft)
            {
                angleindex = pointCount - 1;
            }
            else
            {
                angleindex = 0;
            }

            // The step splits a quarter turn into pointCount - 1 parts, so index k means angle
            // k*part. With pointCount 3, part is pi/4 and the top-right quarter uses indexes 6 to
            // 8. Callers pass at least 2, or the divisor would be zero.
            double part = 3.141592653589793 / (2*(pointCount - 1));
            if (!increasingAngle)
            {
                // Walks from the quarter's last angle back to its first, emitting the same points
                // in reverse so they follow the direction the loop travels through the bend.
                for (int i = angleindex + pointCount - 1; i >= angleindex; --i)
                {
                    double x = System.Math.Cos(i*part)*radius + center.X;
                    double y = System.Math.Sin(i*part)*radius + center.Y;
                    arc.Add(new fhpl(x, y));
                }
            }
            else
            {
                // Ascending angles: with pointCount 2 and the lower-right quarter this yields
                // center + (radius, 0) and then center + (0, radius).
                for (int i = angleindex; i < angleindex + pointCount; ++i)
                {
                    double x = System.Math.Cos(i*part)*radius + center.X;
                    double y = System.Math.Sin(i*part)*radius + center.Y;
                    arc.Add(new fhpl(x, y));
                }
            }

            return arc;
        }


        // Moves self-loops that keep their layout along with their nodes and routes all
        // other self-loops around one corner of their node.
        protected virtual void RouteSelfLoops([NotNull] LqyC graph)
        {
            // First pass: each kept loop is shifted rigidly by its node's displacement since the
            // snapshot, so its earlier shape survives the core layout. When keepSelfLoopLayout is
            // set, ShouldRoute rejects every loop, so all of them are handled here.
            if (originalCenters != null || keepSelfLoopLayout)
            {
                gqJh cur1 = graph.Vjbm();
                while (cur1.vj5N())
                {
                    fhpl point = graph.JjK9(cur1.qjnJ);
                    fhpl oldpoint = (fhpl) originalCenters[cur1.qjnJ];
                    // Nodes that did not move are skipped, and a null snapshot entry leaves no
                    // displacement to apply.
                    if (!point.Equals(oldpoint))
                    {
                        if (oldpoint != null)
                        {
                            double dx = point.rhp3 - oldpoint.rhp3;
                            double dy = point.LhpO - oldpoint.LhpO;
                            fqJR peto1 = cur1.qjnJ.mApB(null);
                            while (peto1.vj5N())
                            {
                                zaldaNia.Algorithms.Edge e = peto1.SjnK;
                                if (e.gAy7())
                                {
                                    if (!this.ShouldRoute(graph, e))
                                    {
                                        // tja0 supplies the loop's current points; each one is
                                        // replaced by a shifted copy, and the list is written back
                                        // with hjaE. A loop with no points is left alone.
                                        qqOh arc = graph.tja0(e);
                                        if (arc.Count > 0)
                                        {
                                            HhGx peto2 = arc.kqOD;
                                            while (peto2 != null)
                                            {
                                                fhpl bend = (fhpl) peto2.AhGX;
                                                bend = new fhpl(bend.rhp3 + dx, bend.LhpO + dy);
                                                peto2.AhGX = bend;
                                                peto2 = peto2.ShGg();
                                            }

                                            graph.hjaE(e, arc);

                                        }
                                    }
                                }

                                peto1.fj57();
                            }
                        }
                    }

                    cur1.fj57();
                }
            }

            // position and compute arcs
            gqJh cur = graph.Vjbm();
            while (cur.vj5N())
            {
                // get node to assemble self-loops
                rAp6 node = cur.qjnJ;

                // Collects only the loops that ShouldRoute accepts; kept loops keep the shape
                // moved above and do not take up spacing slots.
                Phhn loops = new Phhn();
                fqJR edges = node.BApE(null);
                while (edges.vj5N())
                {
                    zaldaNia.Algorithms.Edge e = edges.SjnK;
                    if (e.gAy7())
                    {
                        if (this.ShouldRoute(graph, e))
                        {
                            loops.Add(e);
                        }
                    }

                    edges.fj57();
                }

                // Nodes with nothing to reroute skip all the geometry below.
                if (!loops.kqOp())
                {
                    int numLoops = loops.Count;
                    zaldaNia.Algorithms.Edge[] selfLoops = loops.QhhI();

                    eAYX boundingBox = graph.OjLx(node);

                    double minX = boundingBox.X;
                    double minY = boundingBox.Y;
                    double maxX = boundingBox.X + boundingBox.Aj2A;
                    double maxY = boundingBox.Y + boundingBox.Vj2V;

                    double halfWidth = boundingBox.Aj2A*0.5;
                    double halfHeight = boundingBox.Vj2V*0.5;

                    // The gap between neighbouring loops is capped by lineDistance and by
                    // splitting half a side into numLoops + 1 gaps. Example: a 30x20 node with 2
                    // loops and lineDistance 5 gives curDist = min(15/3, 5) = 5, curDistY =
                    // min(10/3, 5) ≈ 3.33 and minDist ≈ 3.33.
                    double curDist = System.Math.Min(halfWidth/(numLoops + 1), this.lineDistance);
                    double curDistY = System.Math.Min(halfHeight/(numLoops + 1), this.lineDistance);
                    double minDist = System.Math.Min(curDistY, curDist);

                    // These are how far the first loop's ends sit from the corner along the
                    // horizontal and vertical sides, centring the band of loops within half of
                    // each side. Same example: orthogonal gives limitLeft ≈ (15 - 3.33)/2 ≈ 5.83
                    // and limitDown ≈ 3.33, while rounded gives limitLeft = (15 - 5)/2 = 5.
                    double limitLeft = (halfWidth - (numLoops - 1)*minDist)/2;
                    double limitDown = (halfHeight - (numLoops - 1)*minDist)/2;
                    if (this.layoutStyle == 1)
                    {
                        limitLeft = (halfWidth - (numLoops - 1)*curDist)/2;
                        limitDown = (halfHeight - (numLoops - 1)*curDistY)/2;
                    }

                    // loopSize is the base bend radius for rounded corners and also pads dl, dr,
                    // du and dd; distToArc adds clearance when the ends sit near the corner.
                    double loopSize = 6;
                    double distToArc = 12;

                    Wlql margins = Wlql.xlqR(graph, node);
                    // Each outward distance is 15 plus the matching value from Wlql.xlqR; the
                    // orthogonal style uses these as they are.
                    double left = 15 + margins.plqu;
                    double up = 15 + margins.ilqY;
                    double right = 15 + margins.ilqO;
                    double down = 15 + margins.Mlq3;

                    // The rounded style pushes outer segments at least loopSize beyond the
                    // orthogonal distance, and further when the loop ends are close to the corner.
                    // Example: with left 15 and limitLeft 5, dl = 6 + max(15, 6 + 12 - 5) = 21.
                    double dl = loopSize + System.Math.Max(left, loopSize + distToArc - limitLeft);
                    double dr = loopSize + System.Math.Max(right, loopSize + distToArc - limitLeft);
                    double du = loopSize + System.Math.Max(up, loopSize + distToArc - limitDown);
                    double dd = loopSize + System.Math.Max(down, loopSize + distToArc - limitDown);

                    // Without smart placement every node uses the top-left corner.
                    int corner = this.GetFreeCorner(graph, node);
                    if (!this.smartSelfLoopPlacement)
                    {
                        corner = topLeft;
                    }

                    // Loop i is nested outside loop i - 1: its ends move further from the corner
                    // along the sides, and its outer segments move further out, so consecutive
                    // routes do not cross.
                    for (int i = 0; i < selfLoops.Length; ++i)
                    {
                        qqOh arc = new qqOh();

                        if (corner == topLeft)
                        {
                            if (this.layoutStyle != 1)
                            {
                                double offset = i*minDist;
                                // Orthogonal route: it leaves the top side, goes up, runs across
                                // beyond the left side, goes down and enters the left side,
                                // stepping by minDist on both axes.
                                arc.Add(new fhpl(minX + limitLeft + offset, minY));
                                arc.Add(new fhpl(minX + limitLeft + offset, minY - up - offset));
                                arc.Add(new fhpl(minX - left - offset, minY - up - offset));
                                arc.Add(new fhpl(minX - left - offset, minY + limitDown + offset));
                                arc.Add(new fhpl(minX, minY + limitDown + offset));
                            }
                            else
                            {
                                fhpl[] points = new fhpl[5];
                                points[0] = new fhpl(minX + limitLeft + i*curDist, minY);
                                // points[1] to points[3] are the three bends; points[2] takes its
                                // x from points[3] and its y from points[1], so the outer segments
                                // stay axis-parallel.
                                points[1] = new fhpl(points[0].X, minY - du - i*this.lineDistance);
                                points[4] = new fhpl(minX, minY + limitDown + i*curDistY);
                                points[3] = new fhpl(minX - dl - i*this.lineDistance, points[4].Y);
                                points[2] = new fhpl(points[3].X, points[1].Y);

                                // The bend radius grows with i so that the rounded corners of
                                // nested loops stay roughly concentric; with curDist 5 and
                                // curDistY 3.33, loop 1 gets 6 + 0.25*8.33 ≈ 8.08.
                                double newvert = loopSize + 0.25*i*(curDist + curDistY);
                                arc.Add(points[0]);
                                // Each bend is replaced by the quarter arc from CreateCorner,
                                // appended through sqOo. The corner code picks the quarter and the
                                // flag picks the direction, both chosen per node corner so the
                                // points run in route order.
                                arc.sqOo(this.CreateCorner(points[1], newvert, topRight, false, this.cornerApproximationPointsCount));
                                arc.sqOo(this.CreateCorner(points[2], newvert, topLeft, false, this.cornerApproximationPointsCount));
                                arc.sqOo(this.CreateCorner(points[3], newvert, bottomLeft, false, this.cornerApproximationPointsCount));
                                arc.Add(points[4]);
                            }
                        }
                        else if (corner == bottomLeft)
                        {
                            if (this.layoutStyle != 1)
                            {
                                double offset = i*minDist;
                                // This mirrors the top-left case about the horizontal axis: the
                                // ends lie on the bottom and left sides, and the outer segment
                                // runs below maxY.
                                arc.Add(new fhpl(minX + limitLeft + offset, maxY));
                                arc.Add(new fhpl(minX + limitLeft + offset, maxY + down + offset));
                                arc.Add(new fhpl(minX - left - offset, maxY + down + offset));
                                arc.Add(new fhpl(minX - left - offset, maxY - limitDown - offset));
                                arc.Add(new fhpl(minX, maxY - limitDown - offset));
                            }
                            else
                            {
                                fhpl[] points = new fhpl[5];
                                points[0] = new fhpl(minX + limitLeft + i*curDist, maxY);
                                points[1] = new fhpl(points[0].X, maxY + dd + i*this.lineDistance);
                                points[4] = new fhpl(minX, maxY - limitDown - i*curDistY);
                                points[3] = new fhpl(minX - dl - i*this.lineDistance, points[4].Y);
                                points[2] = new fhpl(points[3].X, points[1].Y);

                                double newvert = loopSize + 0.25*i*(curDist + curDistY);
                                arc.Add(points[0]);
                                arc.sqOo(this.CreateCorner(points[1], newvert, bottomRight, true, this.cornerApproximationPointsCount));
                                arc.sqOo(this.CreateCorner(points[2], newvert, bottomLeft, true, this.cornerApproximationPointsCount));
                                arc.sqOo(this.CreateCorner(points[3], newvert, topLeft, true, this.cornerApproximationPointsCount));
                                arc.Add(points[4]);
                            }
                        }
                        else if (corner == topRight)
                        {
                            if (this.layoutStyle != 1)
                            {
                                double offset = i*minDist;
                                // This mirrors the top-left case about the vertical axis, using
                                // right and dr in place of left and dl.
                                arc.Add(new fhpl(maxX - limitLeft - offset, minY));
                                arc.Add(new fhpl(maxX - limitLeft - offset, minY - up - offset));
                                arc.Add(new fhpl(maxX + right + offset, minY - up - offset));
                                arc.Add(new fhpl(maxX + right + offset, minY + limitDown + offset));
                                arc.Add(new fhpl(maxX, minY + limitDown + offset));
                            }
                            else
                            {
                                fhpl[] points = new fhpl[5];
                                points[0] = new fhpl(maxX - limitLeft - i*curDist, minY);
                                points[1] = new fhpl(points[0].X, minY - du - i*this.lineDistance);
                                points[4] = new fhpl(maxX, minY + limitDown + i*curDistY);
                                points[3] = new fhpl(maxX + dr + i*this.lineDistance, points[4].Y);
                                points[2] = new fhpl(points[3].X, points[1].Y);

                                double newvert = loopSize + 0.25*i*(curDist + curDistY);
                                arc.Add(points[0]);
                                arc.sqOo(this.CreateCorner(points[1], newvert, topLeft, true, this.cornerApproximationPointsCount));
                                arc.sqOo(this.CreateCorner(points[2], newvert, topRight, true, this.cornerApproximationPointsCount));
                                arc.sqOo(this.CreateCorner(points[3], newvert, bottomRight, true, this.cornerApproximationPointsCount));
                                arc.Add(points[4]);
                            }
                        }
                        else
                        {
                            if (this.layoutStyle != 1)
                            {
                                double offset = i*minDist;
                                // Bottom-right combines both mirrors and also serves any corner
                                // value not matched above.
                                arc.Add(new fhpl(maxX - limitLeft - offset, maxY));
                                arc.Add(new fhpl(maxX - limitLeft - offset, maxY + down + offset));
                                arc.Add(new fhpl(maxX + right + offset, maxY + down + offset));
                                arc.Add(new fhpl(maxX + right + offset, maxY - limitDown - offset));
                                arc.Add(new fhpl(maxX, maxY - limitDown - offset));
                            }
                            else
                            {
                                fhpl[] points = new fhpl[5];
                                points[0] = new fhpl(maxX - limitLeft - i*curDist, maxY);
                                points[1] = new fhpl(points[0].X, maxY + dd + i*this.lineDistance);
                                points[4] = new fhpl(maxX, maxY - limitDown - i*curDistY);
                                points[3] = new fhpl(maxX + dr + i*this.lineDistance, points[4].Y);
                                points[2] = new fhpl(points[3].X, points[1].Y);

                                double newvert = loopSize + 0.25*i*(curDist + curDistY);
                                arc.Add(points[0]);
                                arc.sqOo(this.CreateCorner(points[1], newvert, bottomLeft, false, this.cornerApproximationPointsCount));
                                arc.sqOo(this.CreateCorner(points[2], newvert, bottomRight, false, this.cornerApproximationPointsCount));
                                arc.sqOo(this.CreateCorner(points[3], newvert, topRight, false, this.cornerApproximationPointsCount));
                                arc.Add(points[4]);
                            }
                        }

                        // HjaB stores the route for this loop; the order from QhhI decides which
                        // loop becomes innermost.
                        graph.HjaB(selfLoops[i], arc);
                    }
                }

                cur.fj57();
            }
        }


        // Computes the points of a rounded corner at the given bend position.
        // With a single approximation point the bend itself is returned.
        private qqOh CreateCorner(fhpl position, double radius, int corner, bool increasingAngle, int pointCount)
        {
            qqOh result = new qqOh();

            // Handles the pointCount 1 setting by keeping the sharp bend, so CreateArc never
            // receives fewer than 2 points.
            if (pointCount < 2)
            {
                result.Add(position);
                return result;
            }

            if (corner == topRight)
            {
                // The arc center is derived from the bend through ghpj with signed radius offsets
                // picked per corner, so that the quarter arc stands in for the sharp bend.
                return this.CreateArc(topRight, position.ghpj(-radius, radius), radius, increasingAngle, pointCount);
            }
            else if (corner == topLeft)
            {
                return this.CreateArc(topLeft, position.ghpj(radius, radius), radius, increasingAngle, pointCount);
            }
            else if (corner == bottomLeft)
            {
                return this.CreateArc(bottomLeft, position.ghpj(radius, -radius), radius, increasingAngle, pointCount);
            }
            else if (corner == bottomRight)
            {
                return this.CreateArc(bottomRight, position.ghpj(-radius, -radius), radius, increasingAngle, pointCount);
            }

            // Reached only for a corner code outside the four, in which case the list returned is
            // empty.
            if (increasingAngle)
            {
                result.LqOx();
            }

            return result;
        }


        // Computes the corner of the node where the fewest edge ends attach.
        // Self-loops that get rerouted are not counted.
        private int GetFreeCorner(LqyC graph, rAp6 node)
        {
            fhpl nodecenter = graph.JjK9(node);
            vAxE box = graph.QjaU(node);

            // One counter per corner code, indexed by the corner fields.
            int[] each = new int[4];
            fqJR edges = node.QApv();
            while (edges.vj5N())
            {
                zaldaNia.Algorithms.Edge edge = edges.SjnK;
                // Every edge at the node is counted except self-loops about to be rerouted; a kept
                // self-loop counts by its source end.
                if (!edge.gAy7() || !this.ShouldRoute(graph, edge))
                {
                    qqOh seclist = graph.njav(edge);

                    object first;
                    // The end at this node is the first point of the list from njav when the node
                    // is the source, otherwise the last; the next point inward gives the edge's
                    // direction, so the list needs at least two points.
                    if ((object) edge.Source == (object) node)
                    {
                        first = seclist.HqOL;
                    }
                    else
                    {
                        first = seclist.AqOs;
                    }

                    object second;
                    if ((object) edge.Source == (object) node)
                    {
                        second = seclist[1];
                    }
                    else
                    {
                        second = seclist[seclist.Count - 2];
                    }

                    fhpl selfloopend = (fhpl)first;
                    fhpl point = (fhpl)second;

                    // compute intersection of the node outer shape
                    fhpl intersection = FindBorderIntersection(box, selfloopend, point);

                    fhpl p1;
                    if (intersection != null)
                    {
                        p1 = intersection;
                    }
                    else
                    {
                        p1 = selfloopend;
                    }

                    double dx = p1.X - nodecenter.X;
                    double dy = p1.Y - nodecenter.Y;

                    // Quarters are taken relative to the node center with y growing downward; a
                    // point with dx or dy exactly 0 falls into bottomLeft.
                    if (dx > 0 && dy > 0)
                    {
                        ++each[bottomRight];
                    }
                    else if (dx > 0 && dy < 0)
                    {
                        ++each[topRight];
                    }
                    else if (dx < 0 && dy < 0)
                    {
                        ++each[topLeft];
                    }
                    else
                    {
                        ++each[bottomLeft];
                    }
                }

                edges.fj57();
            }

            // Strict comparisons in this order settle ties as top right, top left, bottom left,
            // then bottom right. Example: counts of 2, 0, 0 and 1 in that order give topLeft.
            int relation = topRight;
            if (each[topLeft] < each[relation])
            {
                relation = topLeft;
            }

            if (each[bottomLeft] < each[relation])
            {
                relation = bottomLeft;
            }

            if (each[bottomRight] < each[relation])
            {
                relation = bottomRight;
            }

            return relation;
        }


        // Computing the intersection point of the specified node box and the line.
        // Param: box
        // Param: start the start of the line, inside the box
        // Param: end the end of the line, outside the box
        // Returns: the intersection, null if the line does not leave the box
        private static fhpl FindBorderIntersection(vAxE box, fhpl start, fhpl end)
        {
            // Returns null unless box.SjbO holds for start and fails for end; in both null cases
            // GetFreeCorner falls back to the end point.
            if (!box.SjbO(start))
            {
                return null;
            }

            if (box.SjbO(end))
            {
                return null;
            }

            // Passing null makes ComputeBorderIntersection allocate the fl0g whose fields are
            // copied here.
            fl0g p = ComputeBorderIntersection(box.BAxN, box.cAx7, box.Width, box.Height, start.rhp3, start.LhpO, end.rhp3, end.LhpO, null);
            return new fhpl(p.jl0o, p.tl0W);
        }


        // Computes where the line from the start point in the given direction leaves the rectangle.
        // If the start point is not inside the rectangle, the start point is returned.
        private static fl0g ComputeBorderIntersection(double x, double y, double width, double height, double startX, double startY, double endX, double endY, fl0g result)
        {
            if (result == null)
            {
                result = new fl0g();
            }

            // The containment test is inclusive, so a start on the border still counts as inside.
            if (startX >= x && startY >= y && startX <= x + width && startY <= y + height)
            {
                double deltaX = endX - startX;
                double deltaY = endY - startY;

                // Vertical direction: the line exits through the top when moving up (negative y)
                // and otherwise through the bottom; a start equal to the end also lands on the
                // bottom side.
                if (deltaX == 0)
                {
                    if (deltaY < 0)
                    {
                        result.jl0o = startX;
                        result.tl0W = y;
                        return result;
                    }

                    result.jl0o = startX;
                    result.tl0W = y + height;
                    return result;
                }

                // Horizontal direction: the line exits through the left side when moving left and
                // otherwise through the right.
                if (deltaY == 0)
                {
                    if (deltaX < 0)
                    {
                        result.jl0o = x;
                        result.tl0W = startY;
                        return result;
                    }

                    result.jl0o = x + width;
                    result.tl0W = startY;
                    return result;
                }

                // Heading right, height1 is the line's y at the right side. Above the box means an
                // exit through the top, below means the bottom, otherwise the right side. Example:
                // box 0,0,10,10, start (5,5), end (20,8) gives slope 0.2 and height1 6, so the
                // result is (10, 6).
                double slope = deltaY/deltaX;
                if (deltaX > 0)
                {
                    double height1 = startY + slope*(x + width - startX);
                    if (height1 < y)
                    {
                        result.jl0o = startX + (y - startY)/slope;
                        result.tl0W = y;
                        return result;
                    }
                    else if (!(height1 <= y + height))
                    {
                        result.jl0o = startX + (y + height - startY)/slope;
                        result.tl0W = y + height;
                        return result;
                    }
                    else
                    {
                        result.jl0o = x + width;
                        result.tl0W = height1;
                        return result;
                    }
                }

                // Heading left, height2 is the line's y at the left side, tested the same way.
                // Example: start (5,5), end (0,-20) gives slope 5 and height2 -20, so the exit is
                // the top side at (4, 0).
                double height2 = startY + slope*(x - startX);
                if (height2 < y)
                {
                    result.jl0o = startX + (y - startY)/slope;
                    result.tl0W = y;
                    return result;
                }
                else if (height2 <= y + height)
                {
                    result.jl0o = x;
                    result.tl0W = height2;
                    return result;
                }
                else
                {
                    result.jl0o = startX + (y + height - startY)/slope;
                    result.tl0W = y + height;
                    return result;
                }
            }

            // A start outside the rectangle comes back unchanged.
            result.jl0o = startX;
            result.tl0W = startY;
            return result;
        }


        // Returns: whether the given self-loop gets rerouted
        private bool ShouldRoute(LqyC graph, zaldaNia.Algorithms.Edge edge)
        {
            // The global flag overrides everything, so no loop is rerouted.
            if (this.keepSelfLoopLayout)
            {
                return false;
            }

            // During ApplyLayout the per-edge flag under KeepSelfLoopLayoutDpKey decides, and a
            // loop flagged true keeps its layout.
            if (originalCenters != null)
            {
                IDataProvider original = graph.ijb7(KeepSelfLoopLayoutDpKey);
                if (original == null)
                {
                    return true;
                }

                return !original.GetBool(edge);
            }

            // Without a snapshot every loop is rerouted.
            return true;
        }


        private void RemoveSelfLoops(LqyC graph)
        {
            fqJR fendg = graph.Cjbp();
            while (fendg.vj5N())
            {
                // Each edge for which gAy7 holds is recorded before xjbP removes it from the
                // graph, so RestoreSelfLoops can put the same edge objects back.
                if (fendg.SjnK.gAy7())
                {
                    this.removedSelfLoops.zqOU(fendg.SjnK);
                    graph.xjbP(fendg.SjnK);
                }

                fendg.fj57();
            }
        }


        private void RestoreSelfLoops(LqyC graph)
        {
            // Drains removedSelfLoops and reinserts each edge with Ajbj, leaving the list empty
            // for the next call.
            while (!this.removedSelfLoops.kqOp())
            {
                graph.Ajbj(this.removedSelfLoops.Ohh8());
            }
        }


        /// <summary>
        /// When true, ApplyLayout takes the snapshot and every self-loop is only moved along with
        /// its node, whatever the data provider says.
        /// </summary>
        public virtual bool KeepSelfLoopLayout
        {
            get { return this.keepSelfLoopLayout; }
            set { this.keepSelfLoopLayout = value; }
        }

        // Data provider key marking the self-loops whose layout is kept.
        [NotNull]
        public static readonly phhg<bool> KeepSelfLoopLayoutDpKey =
            new phhg<bool>(typeof(SelfLoopRouter), "SelfLoopRouter", "KeepSelfLoopLayoutDpKey");

    }
}
