/*
 * Routes one edge along a chain of alternating horizontal and vertical segments and stores the
 * resulting bend points on the edge. The main method fixes the two end points from fixed ports,
 * single-segment candidates or anchors near the nodes. It then walks the segments, giving each
 * inner one a coordinate that is either snapped to a grid (when eA79 is set) or offset by the
 * spacing kA76, and lines the last one up with the target. It can record each segment's
 * coordinate, tells segments tied to fixed ports where the port is, and widens end-segment ranges.
 * YA72 (edge being routed) and fA7b (true for the source side) are shared with the grid helpers,
 * which match stored assignments against them, so both must be set before those helpers run.
 */
using System;

namespace qAP9
{
    internal partial class YA7V : nAvr
    {
        /// <summary>
        /// Builds the point list as source, one corner per segment after the first, then target, so
        /// it holds segments.Count + 1 points. When assign is true, every segment not marked TAgd
        /// is given the span it was placed on.
        /// </summary>
        private void a(zaldaNia.Algorithms.Edge edge, qqOh segments, bool assign)
        {
            qqOh points = new qqOh();
            TAMn portInfo = (TAMn)pA7d.Get(edge);
            fhpl center = a(edge);
            // Must be set before any anchor or grid helper runs, because the grid lookups compare
            // stored assignments against this edge.
            YA72 = edge;
            fhpl sourceCandidate;
            fhpl targetCandidate;
            // One segment means one straight run, so both ends must share the segment's
            // coordinate. The candidates worked out here are used below only when portInfo.d
            // reports them for a side without a fixed port.
            if (segments.Count == 1)
            {
                aAgi single = (aAgi)segments.HqOL;
                // The side flag is true while the source end is anchored and false for the target,
                // so the grid helpers pick the assignment made for that side.
                fA7b = true;
                fhpl sourceAnchor = a(edge.Source, single, center);
                fA7b = false;
                fhpl targetAnchor = a(edge.Target, single, center);
                // Only the source port is fixed: the target candidate takes the source port's
                // coordinate across the segment (x for a vertical segment, y otherwise), and
                // c(false, true) is called for the target side.
                if (portInfo.b(true) && !portInfo.b(false))
                {
                    sourceCandidate = sourceAnchor;
                    targetCandidate = (single.y() ? new fhpl(PA7m.ajbS(edge).rhp3, targetAnchor.LhpO) : new fhpl(targetAnchor.rhp3, PA7m.ajbS(edge).LhpO));
                    portInfo.c(false, true);
                }
                else if (!portInfo.b(true) && portInfo.b(false))
                {
                    sourceCandidate = (single.y() ? new fhpl(PA7m.wjaN(edge).rhp3, sourceAnchor.LhpO) : new fhpl(sourceAnchor.rhp3, PA7m.wjaN(edge).LhpO));
                    targetCandidate = targetAnchor;
                    portInfo.c(true, true);
                }
                else
                {
                    sourceCandidate = sourceAnchor;
                    targetCandidate = targetAnchor;
                }
                // Both ports are fixed but not lined up across the segment, so no straight run
                // joins them; segments is replaced with whatever a(segments) returns before the
                // walk below.
                if (portInfo.b(true) && portInfo.b(false) && (single.y() ? (PA7m.ajbS(edge).rhp3 != PA7m.wjaN(edge).rhp3) : (PA7m.ajbS(edge).LhpO != PA7m.wjaN(edge).LhpO)))
                {
                    segments = a(segments);
                }
            }
            else
            {
                // With several segments there are no candidates; the bends are placed by the walk
                // below.
                sourceCandidate = null;
                targetCandidate = null;
            }
            aAgi segment = (aAgi)segments.HqOL;
            fhpl sourcePoint;
            // Source point precedence: fixed port first, then the single-segment candidate, then a
            // computed anchor.
            if (portInfo.b(true))
            {
                sourcePoint = PA7m.ajbS(edge);
            }
            else if (portInfo.d(true))
            {
                sourcePoint = sourceCandidate;
            }
            else
            {
                fA7b = true;
                // A lone segment uses the two-ended anchor choice so both ends can share one line;
                // otherwise only the source node is considered.
                sourcePoint = ((segments.Count == 1) ? a(edge.Source, edge.Target, segment, center) : a(edge.Source, segment, center));
            }
            aAgi previousSegment = segment;
            PA7m.Ija7(edge, sourcePoint);
            points.Add(sourcePoint);
            // x and y hold the current corner. Each segment changes only the coordinate across it,
            // which keeps the path orthogonal.
            double x = sourcePoint.rhp3;
            double y = sourcePoint.LhpO;
            aAgi lastSegment = (aAgi)segments.AqOs;
            fhpl targetPoint;
            if (portInfo.b(false))
            {
                targetPoint = PA7m.wjaN(edge);
            }
            else if (portInfo.d(false))
            {
                targetPoint = targetCandidate;
            }
            else
            {
                fA7b = false;
                fhpl targetAnchor = a(edge.Target, lastSegment, center);
                // In the single-segment case under these flags, the target keeps the source's
                // coordinate across the segment, so both ends lie on one straight line.
                targetPoint = ((segments.Count == 1 && (kAkB || (OAkE && NAkv || EAk6))) ? (lastSegment.y() ? new fhpl(x, targetAnchor.LhpO) : new fhpl(targetAnchor.rhp3, y)) : targetAnchor);
            }
            fhpl point = sourcePoint;
            // The walk starts at the second cell because the first segment is fixed by the source
            // point. Each new point is the corner where the previous segment meets this one.
            for (HhGx cell = segments.kqOD.ShGg(); cell != null; cell = cell.ShGg())
            {
                previousSegment = segment;
                fhpl previousPoint = point;
                segment = (aAgi)cell.AhGX;
                bool crossing = a(cell, sourcePoint, targetPoint);
                // Inner segments get a coordinate chosen below; the last segment is instead lined
                // up with the target.
                if (cell.ShGg() != null)
                {
                    if (segment.y())
                    {
                        // Grid mode: with OAkE, or with EAk6 when the path doubles back here, the
                        // grid line just inside the range bound nearer the center is taken;
                        // otherwise the nearest free grid line, or the first line from the lower
                        // bound.
                        if (eA79)
                        {
                            if (OAkE || EAk6 & crossing)
                            {
                                x = ((Math.Abs(segment.eAgM.rhp3 - center.rhp3) <= Math.Abs(segment.OAgN.rhp3 - center.rhp3)) ? a(segment, true, true) : a(segment, true, false));
                            }
                            else
                            {
                                x = ((kAkB || (EAk6 && !crossing)) ? d(segment) : a(segment, true, true));
                            }
                            point = new fhpl(x, y);
                        }
                        else if (OAkE || EAk6 & crossing)
                        {
                            point = ((Math.Abs(segment.eAgM.rhp3 - center.rhp3) <= Math.Abs(segment.OAgN.rhp3 - center.rhp3)) ? new fhpl(x = segment.eAgM.rhp3 + kA76, y) : new fhpl(x = segment.OAgN.rhp3 - kA76, y));
                        }
                        else if (kAkB || (EAk6 && !crossing))
                        {
                            point = new fhpl(x = e(segment), y);
                        }
                        else
                        {
                            // Default: keep one spacing in from the lower bound.
                            x = segment.eAgM.rhp3 + kA76;
                            point = new fhpl(x, y);
                        }
                    }
                    else if (eA79)
                    {
                        if (OAkE || EAk6 & crossing)
                        {
                            y = ((Math.Abs(segment.eAgM.LhpO - center.LhpO) <= Math.Abs(segment.OAgN.LhpO - center.LhpO)) ? a(segment, false, true) : a(segment, false, false));
                        }
                        else
                        {
                            y = ((kAkB || (EAk6 && !crossing)) ? d(segment) : a(segment, false, true));
                        }
                        point = new fhpl(x, y);
                    }
                    else if (OAkE || EAk6 & crossing)
                    {
                        point = ((Math.Abs(segment.eAgM.LhpO - center.LhpO) <= Math.Abs(segment.OAgN.LhpO - center.LhpO)) ? new fhpl(x, y = segment.eAgM.LhpO + kA76) : new fhpl(x, y = segment.OAgN.LhpO - kA76));
                    }
                    else if (kAkB || (EAk6 && !crossing))
                    {
                        point = new fhpl(x, y = e(segment));
                    }
                    else
                    {
                        y = segment.eAgM.LhpO + kA76;
                        point = new fhpl(x, y);
                    }
                }
                else
                {
                    // Last segment: its corner shares the target's coordinate so the final run
                    // reaches the target straight.
                    point = (segment.y() ? new fhpl(targetPoint.rhp3, y) : new fhpl(x, targetPoint.LhpO));
                }
                // The unshifted corner goes into the polyline. The shifted point below is only
                // used as an end for segment assignments and as the start of the next segment.
                points.Add(point);
                // For a TAgd segment, the corner used from here on sits 2*d()+1 short of the
                // target's coordinate, on the side the previous corner came from; e.g. d() = 5,
                // previous x 0 and target x 40 give 29.
                if (segment.TAgd)
                {
                    if (segment.y())
                    {
                        point = ((previousPoint.rhp3 < targetPoint.rhp3) ? new fhpl(targetPoint.rhp3 - 2.0 * d() - 1.0, y) : new fhpl(targetPoint.rhp3 + 2.0 * d() + 1.0, y));
                    }
                    else if (previousPoint.LhpO < targetPoint.LhpO)
                    {
                        point = new fhpl(x, targetPoint.LhpO - 2.0 * d() - 1.0);
                    }
                    else
                    {
                        point = new fhpl(x, targetPoint.LhpO + 2.0 * d() + 1.0);
                    }
                }
                // Segments are assigned one step late, once both ends are known, so
                // previousSegment spans previousPoint to point. When hAg9.f() reports true, f runs
                // on it first.
                if (assign && !previousSegment.TAgd)
                {
                    if (((hAg9)previousSegment).f())
                    {
                        f(previousSegment);
                    }
                    a(previousSegment, previousPoint, point);
                }
            }
            PA7m.djak(edge, targetPoint);
            points.Add(targetPoint);
            // After the walk previousSegment is the second-to-last segment. If it is TAgd, the
            // final corner moves 2*d()+1 toward the target; e.g. corner x 50, target x 20 and d()
            // = 5 give 39.
            if (previousSegment.TAgd && !lastSegment.TAgd)
            {
                if (previousSegment.y())
                {
                    point = ((point.rhp3 > targetPoint.rhp3) ? new fhpl(point.rhp3 - 2.0 * d() - 1.0, point.LhpO) : new fhpl(point.rhp3 + 2.0 * d() + 1.0, point.LhpO));
                }
                else if (point.LhpO > targetPoint.LhpO)
                {
                    point = new fhpl(point.rhp3, point.LhpO - 2.0 * d() - 1.0);
                }
                else
                {
                    point = new fhpl(point.rhp3, point.LhpO + 2.0 * d() + 1.0);
                }
            }
            // The last segment spans the final corner to the target.
            if (assign && !lastSegment.TAgd)
            {
                if (((hAg9)lastSegment).f())
                {
                    f(lastSegment);
                }
                a(lastSegment, point, targetPoint);
            }
            PA7m.HjaB(edge, points);
            // Each segment registered against a fixed port is given the port's coordinate across
            // it (x for vertical, y otherwise); the last argument is true for the source side.
            if (portInfo.b(true))
            {
                fhpl sourcePort = PA7m.ajbS(edge);
                WVYw cursor = portInfo.e(true).Cursor();
                while (cursor.vj5N())
                {
                    hAg9 other = (hAg9)((TAMn.lANV)cursor.sj55).kANq;
                    double coordinate = (other.y() ? sourcePort.rhp3 : sourcePort.LhpO);
                    other.b(edge, coordinate, true);
                    cursor.fj57();
                }
            }
            if (portInfo.b(false))
            {
                fhpl targetPort = PA7m.wjaN(edge);
                WVYw cursor = portInfo.e(false).Cursor();
                while (cursor.vj5N())
                {
                    hAg9 other = (hAg9)((TAMn.lANV)cursor.sj55).kANq;
                    double coordinate = (other.y() ? targetPort.rhp3 : targetPort.LhpO);
                    other.b(edge, coordinate, false);
                    cursor.fj57();
                }
            }
            // Runs after HjaB so it reads the final stored points.
            b(edge, segments);
        }

        /// <summary>
        /// Returns true when the parallel segments two cells before and after this one (or the
        /// start or end point when there is none) lie on the same side of its coordinate, meaning
        /// the path doubles back around it. E.g. 10, 5, 12 gives true and 3, 5, 8 gives false;
        /// equal values count as not beyond.
        /// </summary>
        private bool a(HhGx cell, fhpl start, fhpl end)
        {
            aAgi segment = (aAgi)cell.AhGX;
            bool vertical = segment.y();
            double value = (vertical ? segment.s() : segment.t());
            // The first and last cells lack a neighbour and always give false.
            if (cell.ShGg() == null || cell.dhG5() == null)
            {
                return false;
            }
            double previous;
            HhGx before = cell.dhG5().dhG5();
            if (before != null)
            {
                aAgi beforeSegment = (aAgi)before.AhGX;
                previous = (vertical ? beforeSegment.s() : beforeSegment.t());
            }
            else
            {
                previous = (vertical ? start.X : start.Y);
            }
            double next;
            HhGx after = cell.ShGg().ShGg();
            if (after != null)
            {
                aAgi afterSegment = (aAgi)after.AhGX;
                next = (vertical ? afterSegment.s() : afterSegment.t());
            }
            else
            {
                next = (vertical ? end.X : end.Y);
            }
            if (previous > value && next > value)
            {
                return true;
            }
            if (previous < value)
            {
                return next < value;
            }
            return false;
        }

        /// <summary>
        /// For an edge whose source (checked first) or target passes d, a TAgd end segment has its
        /// zAgx..VAgg range widened to cover the end point and its neighbour along the segment.
        /// Both points are read from the stored polyline, so it needs at least two points.
        /// </summary>
        internal virtual void b(zaldaNia.Algorithms.Edge edge, qqOh segments)
        {
            aAgi segment = null;
            fhpl endPoint = null;
            fhpl nextPoint = null;
            if (d(edge.Source))
            {
                segment = (aAgi)segments.HqOL;
                qqOh points = PA7m.njav(edge);
                endPoint = (fhpl)points[0];
                nextPoint = (fhpl)points[1];
            }
            else if (d(edge.Target))
            {
                segment = (aAgi)segments.AqOs;
                qqOh points = PA7m.njav(edge);
                endPoint = (fhpl)points[points.Count - 1];
                nextPoint = (fhpl)points[points.Count - 2];
            }
            else
            {
                return;
            }
            if (!segment.TAgd)
            {
                return;
            }
            double value = (segment.y() ? endPoint.LhpO : endPoint.rhp3);
            // The range is kept in float, so the double coordinate is narrowed before comparing.
            segment.VAgg = Math.Max(segment.VAgg, (float)value);
            segment.zAgx = Math.Min(segment.zAgx, (float)value);
            value = (segment.y() ? nextPoint.LhpO : nextPoint.rhp3);
            segment.VAgg = Math.Max(segment.VAgg, (float)value);
            segment.zAgx = Math.Min(segment.zAgx, (float)value);
        }

        /// <summary>
        /// Half the grid spacing in grid mode, otherwise the plain spacing; the pull-back above
        /// moves twice this plus one.
        /// </summary>
        private double d()
        {
            if (eA79)
            {
                return (double)iA7T / 2.0;
            }
            return kA76;
        }

        /// <summary>
        /// Under these flags, keeps the source anchor when it lies closer to the source's reference
        /// coordinate than the target anchor does to the target's. Otherwise it moves onto the
        /// target anchor's line; e.g. gaps 2 and 10 keep the source anchor.
        /// </summary>
        private fhpl a(rAp6 source, rAp6 target, aAgi segment, fhpl center)
        {
            fhpl sourceAnchor = a(source, segment, center);
            if ((kAkB || OAkE || EAk6) && NAkv)
            {
                fhpl targetAnchor = a(target, segment, center);
                if (segment.y())
                {
                    if (Math.Abs(sourceAnchor.rhp3 - PA7m.ajKU(source)) < Math.Abs(targetAnchor.rhp3 - PA7m.ajKU(target)))
                    {
                        return sourceAnchor;
                    }
                    return new fhpl(targetAnchor.rhp3, sourceAnchor.LhpO);
                }
                if (Math.Abs(sourceAnchor.LhpO - PA7m.EjKF(source)) < Math.Abs(targetAnchor.LhpO - PA7m.EjKF(target)))
                {
                    return sourceAnchor;
                }
                return new fhpl(sourceAnchor.rhp3, targetAnchor.LhpO);
            }
            return sourceAnchor;
        }

        /// <summary>
        /// Collects the left and right edges of both node boxes, and the top and bottom edges, and
        /// averages the second and third entries after Mqfm.a. For ascending boxes 0–10 and 30–50
        /// that gives 20, the middle of the gap.
        /// </summary>
        private fhpl a(zaldaNia.Algorithms.Edge edge)
        {
            rAp6 source = edge.Source;
            rAp6 target = edge.Target;
            double[] xs = new double[4];
            double[] ys = new double[4];
            double sourceLeft = PA7m.nja3(source);
            double sourceRight = sourceLeft + PA7m.rjam(source);
            double sourceTop = PA7m.rjaO(source);
            double sourceBottom = sourceTop + PA7m.Cjap(source);
            double targetLeft = PA7m.nja3(target);
            double targetRight = targetLeft + PA7m.rjam(target);
            double targetTop = PA7m.rjaO(target);
            double targetBottom = targetTop + PA7m.Cjap(target);
            xs[0] = sourceLeft;
            xs[1] = sourceRight;
            xs[2] = targetLeft;
            xs[3] = targetRight;
            ys[0] = sourceTop;
            ys[1] = sourceBottom;
            ys[2] = targetTop;
            ys[3] = targetBottom;
            Mqfm.a(xs);
            Mqfm.a(ys);
            return new fhpl((xs[1] + xs[2]) / 2.0, (ys[1] + ys[2]) / 2.0);
        }

        /// <summary>
        /// Grid origin LA7U and spacing iA7T are used. fromStart takes the first grid line at or
        /// after the lower bound: origin 0, spacing 10 and bound 23 give 20, bumped to 30.
        /// Otherwise it takes the last line strictly before the upper bound: bound 40 gives 40,
        /// dropped to 30.
        /// </summary>
        private double a(aAgi segment, bool useX, bool fromStart)
        {
            double value;
            if (useX)
            {
                if (fromStart)
                {
                    value = gqw7.a(Math.Floor((segment.eAgM.rhp3 - LA7U.rhp3) / iA7T)) * iA7T + LA7U.rhp3;
                    if (value < segment.eAgM.rhp3)
                    {
                        value += iA7T;
                    }
                }
                else
                {
                    value = gqw7.a(Math.Floor((segment.OAgN.rhp3 - LA7U.rhp3) / iA7T)) * iA7T + LA7U.rhp3;
                    if (value >= segment.OAgN.rhp3)
                    {
                        value -= iA7T;
                    }
                }
            }
            else if (fromStart)
            {
                value = gqw7.a(Math.Floor((segment.eAgM.LhpO - LA7U.LhpO) / iA7T)) * iA7T + LA7U.LhpO;
                if (value < segment.eAgM.LhpO)
                {
                    value += iA7T;
                }
            }
            else
            {
                value = gqw7.a(Math.Floor((segment.OAgN.LhpO - LA7U.LhpO) / iA7T)) * iA7T + LA7U.LhpO;
                if (value >= segment.OAgN.LhpO)
                {
                    value -= iA7T;
                }
            }
            // When the segment already holds assignments, the line may move one step to avoid a
            // taken one.
            if (((hAg9)segment).GjMK())
            {
                value = a(value, segment, fromStart);
            }
            return value;
        }

        private double e(aAgi segment)
        {
            double preferred = (segment.y() ? segment.s() : segment.t());
            return b(segment, preferred);
        }

        /// <summary>
        /// Candidates start kA76 past the lower bound and step by 2*kA76 up to the upper bound;
        /// e.g. 0..30 with kA76 5 gives 5, 15, 25, and preferred 18 picks 15. Ties keep the earlier
        /// candidate; if the range is too short, the first candidate is returned even past the
        /// bound.
        /// </summary>
        private double b(aAgi segment, double preferred)
        {
            qqOh candidates = new qqOh();
            double first = (segment.y() ? segment.eAgM.rhp3 : segment.eAgM.LhpO) + kA76;
            double best = first;
            double limit = (segment.y() ? segment.OAgN.rhp3 : segment.OAgN.LhpO);
            for (double value = first; value <= limit; value += 2.0 * kA76)
            {
                candidates.Add(value);
            }
            double bestDistance = Math.Abs(preferred - best);
            WVYw cursor = candidates.Cursor();
            while (cursor.vj5N())
            {
                double value = gqw7.f((IConvertible)cursor.sj55);
                if (Math.Abs(preferred - value) < bestDistance)
                {
                    bestDistance = Math.Abs(preferred - value);
                    best = value;
                }
                cursor.fj57();
            }
            return best;
        }

        private double d(aAgi segment)
        {
            double preferred = (segment.y() ? segment.s() : segment.t());
            return a(segment, preferred);
        }

        /// <summary>
        /// Picks the grid line from JA73 nearest the preferred value, after reusing or avoiding
        /// lines already assigned on this segment.
        /// </summary>
        private double a(aAgi segment, double preferred)
        {
            hAg9 gridSegment = (hAg9)segment;
            qqOh gridLines = JA73(segment);
            if (gridLines == null)
            {
                throw new InvalidOperationException("No grid lines available.");
            }
            double result = preferred;
            if (gridSegment.GjMK())
            {
                WVYw assignments = gridSegment.l().Cursor();
                bool found = false;
                qqOh own = new qqOh();
                while (assignments.vj5N())
                {
                    hAg9.FAg5 assignment = (hAg9.FAg5)assignments.sj55;
                    if (assignment.AAgo == YA72)
                    {
                        own.Add(assignment);
                    }
                    assignments.fj57();
                }
                // A single assignment of this edge is reused whatever side it was made for; with
                // several, the one made for the current side fA7b wins.
                if (own.Count == 1)
                {
                    hAg9.FAg5 single = (hAg9.FAg5)own.HqOL;
                    if (single.AAgo == YA72)
                    {
                        found = true;
                        result = single.WAgW;
                    }
                }
                else
                {
                    WVYw ownCursor = own.Cursor();
                    while (ownCursor.vj5N() && !found)
                    {
                        hAg9.FAg5 assignment = (hAg9.FAg5)ownCursor.sj55;
                        if (assignment.AAgo == YA72 && assignment.EAgJ == fA7b)
                        {
                            found = true;
                            result = assignment.WAgW;
                        }
                        ownCursor.fj57();
                    }
                }
                if (found)
                {
                    return result;
                }
                // Otherwise lines within 0.5 of any existing assignment are removed from
                // gridLines, stopping once none remain.
                assignments.nj5c();
                while (assignments.vj5N() && !gridLines.kqOp())
                {
                    double taken = ((hAg9.FAg5)assignments.sj55).WAgW;
                    WVYw lineCursor = gridLines.Cursor();
                    while (lineCursor.vj5N())
                    {
                        double line = gqw7.f((IConvertible)lineCursor.sj55);
                        if (Math.Abs(taken - line) <= 0.5)
                        {
                            gridLines.GqON(lineCursor);
                        }
                        lineCursor.fj57();
                    }
                    assignments.fj57();
                }
            }
            if (gridLines.kqOp())
            {
                throw new InvalidOperationException("All grid lines removed.");
            }
            // Nearest remaining line wins; on a tie the earlier line is kept.
            double bestDistance = double.PositiveInfinity;
            result = preferred;
            WVYw cursor = gridLines.Cursor();
            while (cursor.vj5N())
            {
                double line = gqw7.f((IConvertible)cursor.sj55);
                if (Math.Abs(line - preferred) < bestDistance)
                {
                    bestDistance = Math.Abs(line - preferred);
                    result = line;
                }
                cursor.fj57();
            }
            return result;
        }

        /// <summary>
        /// Shifts a snapped value by one grid step when another assignment on the segment already
        /// sits exactly on it.
        /// </summary>
        private double a(double value, aAgi segment, bool upward)
        {
            double lower = segment.u();
            double upper = segment.v();
            qqOh assignments = ((hAg9)segment).l();
            bool done = false;
            WVYw cursor = assignments.Cursor();
            while (cursor.vj5N() && !done)
            {
                hAg9.FAg5 assignment = (hAg9.FAg5)cursor.sj55;
                // An assignment of this edge at exactly this value for the current side means the
                // line is already this edge's own, so it is kept.
                if (assignment.AAgo == YA72 && assignment.WAgW == value && assignment.EAgJ == fA7b)
                {
                    done = true;
                }
                cursor.fj57();
            }
            if (done)
            {
                return value;
            }
            double original = value;
            cursor.nj5c();
            // Only one step is tried (up when upward, else down), and the new line is not
            // re-checked. If it leaves [u(), v()) the original is returned; e.g. 30 plus spacing
            // 10 with v() = 40 stays 30.
            while (cursor.vj5N() && !done)
            {
                if (((hAg9.FAg5)cursor.sj55).WAgW == value)
                {
                    value = original + (upward ? iA7T : -iA7T);
                    if (value < lower || value >= upper)
                    {
                        value = original;
                    }
                    done = true;
                }
                cursor.fj57();
            }
            return value;
        }
    }
}
