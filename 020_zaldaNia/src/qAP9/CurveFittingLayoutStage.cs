/*
 * Replaces the bend paths of selected edges with lists of cubic Bezier control points. ApplyLayout
 * may run Yji9 first, then for each qualifying edge drops near-duplicate bends (FilterBends), cuts
 * the bends into straight and curved runs (ConnectSections), and turns each run into four-point
 * groups. Straight runs get one cubic along their end-to-end line; curved runs are fitted by least
 * squares, refined by Newton reparametrization and split at their worst point. The points field
 * collects the groups during one GeneratePoints call, and consecutive groups share their joint
 * point, which is stored once.
 */
using System;
using Edge = zaldaNia.Algorithms.Edge;

namespace qAP9
{
    public class CurveFittingLayoutStage : nAvr {
        /// <summary>
        /// Key for the per-edge bool provider that selects edges; the setter keeps it non-null.
        /// </summary>
        private object affectedEdgesDpKey;
        /// <summary>
        /// Output buffer for the current fit: GeneratePoints resets it and AddSection appends to
        /// it, so two fits must not run into the same buffer at once.
        /// </summary>
        private qqOh points;
        /// <summary>
        /// Largest accepted distance between a bend and its fitted curve; errors below its square
        /// are refined before splitting. With 4.0 a fit is accepted below 4 and refined below 16.
        /// </summary>
        private double maximumAllowedError = 4.0;
        /// <summary>
        /// Fraction of the end-to-end line where straight control points go; the setter keeps it in
        /// [0, 0.5], so the first control point never passes the second.
        /// </summary>
        private double ratio = 0.33;

        public CurveFittingLayoutStage([CanBeNull] jAYF core = null) : base(core)
        {
            affectedEdgesDpKey = DefaultAffectedEdgesDpKey;
        }
        public virtual double getMaximumAllowedError() {
            return maximumAllowedError;
        }
        public virtual void setMaximumAllowedError(double maximumAllowedError) {
            // Zero is allowed: no distance is below zero, so every run of three or more points is
            // split down to two-point sections.
            if (maximumAllowedError < 0) {
                throw new System.ArgumentException("Maximum allowed error may not be negative.");
            }
            this.maximumAllowedError = maximumAllowedError;
        }
        public virtual double getRatio() {
            return ratio;
        }
        public virtual void setRatio(double ratio) {
            if (ratio < 0.0 || ratio > 0.5) {
                throw new System.ArgumentException("Ratio must be within [0.0, 0.5]");
            }
            this.ratio = ratio;
        }
        [NotNull]
        public virtual object AffectedEdgesDpKey {
            set {
                if (value == null) {
                    throw new System.ArgumentException("Selected Edges DataProvider key may not be null");
                }
                this.affectedEdgesDpKey = value;
            }
            get {
                return this.affectedEdgesDpKey;
            }
        }
        public override void ApplyLayout([NotNull] LqyC graph) {
            // When fjMc is set, Yji9 runs on the graph before any edge path is read, so the fit
            // works on its result.
            if (fjMc != null) {
                Yji9(graph);
            }
            IDataProvider selectedEdges = graph.ijb7(AffectedEdgesDpKey);
            fqJR ec = graph.Cjbp();
            while (ec.vj5N()) {
                Edge e = ec.SjnK;
                // A missing provider selects every edge; otherwise only edges whose provider value
                // is true are rewritten.
                if (selectedEdges == null || selectedEdges.GetBool(e)) {
                    qqOh p = graph.njav(e);
                    //only bends may exists - dont alter simple edges
                    if (p.Count > 2 && !(e.gAy7() && p.Count == 3)) {
                        // FilterBends edits p in place, and the filtered list is what gets split
                        // into segments.
                        FilterBends(p);
                        qqOh path = new qqOh();
                        WVYw sc = ConnectSections(p).Cursor();
                        while (sc.vj5N()) {
                            Segment segment = (Segment) sc.sj55;
                            fhpl[] bends = segment.points;
                            // Consecutive segments share their boundary point, so the last point
                            // already in path is dropped before the next group is appended,
                            // keeping that point once.
                            if (!path.kqOp()) {
                                path.WqOM(path.TqOI);
                            }
                            qqOh simples;
                            if (segment.straight) {
                                // Straight runs keep only their end points; their inner bends are
                                // replaced by two ratio-placed control points.
                                simples = SimpleCurve(bends);
                            } else {
                                simples = GeneratePoints(bends);
                                // Fitted groups whose control points pass the sh18 test get
                                // ratio-placed control points, like straight segments.
                                AdjustStraightSections(simples);
                            }
                            path.WqOY(simples);
                            sc.fj57();
                        }
                        graph.HjaB(e, path);
                    }
                }
                ec.fj57();
            }
        }
        /// <summary>
        /// Fits the whole array with end tangents taken from the first two and the last two points;
        /// the result is cubic groups sharing joint points, so two groups give 7 points.
        /// </summary>
        private qqOh GeneratePoints(fhpl[] path) {
            points = new qqOh();

            int index = 0;
            int count = path.Length - 1;
            GenerateSections(path, index, count,
                             OutTangent(path, index),
                             InTangent(path, count)
                );
            return points;
        }

        private void GenerateSections(fhpl[] path, int start, int end,
                                      nhpx startTangent, nhpx endTangent) {
            // Two points cannot be fitted, so both control points go a third of the distance out
            // along the tangents: from (0,0) to (9,0) they sit 3 units out.
            if ((end - start + 1) == 2) {
                double distance = fhpl.Distance(path[end], path[start])/3;
                fhpl[] section = new fhpl[]{
                    path[start],
                    new fhpl(path[start].X + startTangent.X*distance, path[start].Y + startTangent.Y*distance),
                    new fhpl(path[end].X + endTangent.X*distance, path[end].Y + endTangent.Y*distance),
                    path[end]
                };
                AddSection(section);
            } else {
                // Three or more points: parametrize by chord length, fit by least squares, then
                // find the largest point-to-curve distance and where it occurs.
                double[] chords = Chords(path, start, end);
                fhpl[] curve = Curve(path, start, end, chords, startTangent, endTangent);
                double[] csr = Quality(path, start, end, chords, curve);
                if (csr[0] < maximumAllowedError) {
                    AddSection(curve);
                    return;
                }
                // A moderate error gets up to five rounds of Newton reparametrization, each
                // followed by a fresh fit; chords is updated in place and reused.
                if (csr[0] < maximumAllowedError * maximumAllowedError) {
                    for (int i = 0; i < 5; i++) {
                        Parametrization(path, start, end, chords, curve);
                        curve = Curve(path, start, end, chords, startTangent, endTangent);
                        csr = Quality(path, start, end, chords, curve);
                        if (csr[0] < maximumAllowedError) {
                            AddSection(curve);
                            return;
                        }
                    }
                }
                // Otherwise the range is split at the worst point, which both halves include and
                // AddSection stores once. That index lies strictly inside the range, so each half
                // is shorter and recursion ends at two-point sections.
                int splitPoint = (int) csr[1];
                // The centre tangent ends the left half and, after EjfS(-1.0), starts the right
                // half.
                nhpx center = CenterTangent(path, splitPoint);
                GenerateSections(path, start, splitPoint, startTangent, center);
                center.EjfS(-1.0);
                GenerateSections(path, splitPoint, end, center, endTangent);
            }
        }

        /// <summary>
        /// Appends one section; its first point is skipped when the list already holds points,
        /// because it equals the previous section's last point.
        /// </summary>
        private void AddSection(fhpl[] section) {
            if (points == null) {
                points = new qqOh();
            }
            int i = 0;
            while (i < section.Length) {
                // avoid adjacent duplicated points
                if (points.kqOp() || i != 0) {
                    points.Add(section[i]);
                }

                i++;
            }
        }

        /// <summary>
        /// Removes each inner bend within 1.0 of the last kept bend, then the first or last
        /// remaining inner bend if within 1.0 of its end point; the two end points always stay.
        /// With ends (0,0),(10,0) and inner (0.5,0),(5,0),(5.3,0), (5.3,0) goes, then (0.5,0).
        /// </summary>
        private static void FilterBends(qqOh bends) {
            if (bends.Count > 2) {
                HhGx first = bends.kqOD;
                HhGx last = bends.TqOI;
                // The end points are lifted off so the scan sees only inner bends; they are put
                // back at front and back afterwards.
                bends.WqOM(first);
                bends.WqOM(last);
                HhGx cursor = bends.kqOD;
                fhpl cursorpoint = (fhpl) cursor.AhGX;
                cursor = cursor.ShGg();
                // Each bend is compared with the last kept bend, not the last visited one, so a
                // chain of short steps is thinned until a step of at least 1.0 occurs.
                while (cursor != null) {
                    fhpl nextCursorpoint = (fhpl) cursor.AhGX;
                    if (fhpl.Distance(cursorpoint, nextCursorpoint) < 1.0) {
                        bends.WqOM(cursor);
                    } else {
                        cursorpoint = nextCursorpoint;
                    }
                    cursor = cursor.ShGg();
                }
                HhGx head = bends.kqOD;
                HhGx tail = bends.TqOI;
                if (fhpl.Distance((fhpl) first.AhGX, (fhpl) head.AhGX) < 1.0) {
                    bends.WqOM(head);
                }
                // With a single inner bend left, head equals tail and it is only checked against
                // the first end point.
                if (head != tail && fhpl.Distance((fhpl) last.AhGX, (fhpl) tail.AhGX) < 1.0) {
                    bends.WqOM(tail);
                }
                bends.FqOj(first);
                bends.MqOP(last);
            }
        }


        /// <summary>
        /// One cubic for a straight run: with ratio 0.33 from (0,0) to (100,0) the control points
        /// are (33,0) and (67,0); inner bends are not used.
        /// </summary>
        private qqOh SimpleCurve(fhpl[] bends) {
            qqOh result = new qqOh();
            fhpl src = bends[0];
            fhpl trg = bends[bends.Length - 1];
            fhpl midSrc = new fhpl(src.X + (trg.X - src.X)*ratio, src.Y + (trg.Y - src.Y)*ratio);
            fhpl midTrg = new fhpl(src.X + (trg.X - src.X)*(1.0 - ratio), src.Y + (trg.Y - src.Y)*(1.0 - ratio));
            result.Add(src);
            result.Add(midSrc);
            result.Add(midTrg);
            result.Add(trg);
            return result;
        }

        /// <summary>
        /// Splits the bends into Segment runs in path order, where each run's last point is the
        /// next run's first point.
        /// </summary>
        private qqOh ConnectSections(qqOh sections) {
            qqOh result = new qqOh();
            fhpl[] points = new fhpl[sections.Count];
            int i = 0;

            WVYw cursor = sections.Cursor();
            while (cursor.vj5N()) {
                points[i] = (fhpl) cursor.sj55;
                cursor.fj57();
                i++;
            }

            bool inCurve = false;
            int bezierStart = 0;
            int t = 0;
            // Slides a four-point window; a window failing the sh18 test for A,B,C or for A,B,D
            // opens or extends a curved run starting at t.
            while (t < points.Length - 3) {
                fhpl A = points[t];
                fhpl B = points[t + 1];
                fhpl C = points[t + 2];
                fhpl D = points[t + 3];

                if (!ih1s.sh18(A, B, C) || !ih1s.sh18(A, B, D)) {
                    if (!inCurve) {
                        inCurve = true;
                        bezierStart = t;
                    }
                    t++;
                    continue;
                }

                // A passing window closes any open curved run at t+1, which is also where the
                // straight segment after it starts.
                if (inCurve) {
                    result.Add(BezierFix(points, bezierStart, t + 1, false));
                    inCurve = false;
                }

                int lineStart = t;
                int lineEnd = t + 3;
                int next = t + 4;
                // Extends the straight run while each further point passes sh18 with A and B;
                // lineEnd becomes the point before the first failure.
                while (next < points.Length) {
                    if (!ih1s.sh18(A, B, points[next])) {
                        lineEnd = next - 1;
                        break;
                    }
                    next++;
                }

                // The straight segment spans lineStart+1 to lineEnd-1, or from 0 when the run
                // starts the path.
                result.Add(BezierFix(points, lineStart == 0 ? 0 : lineStart + 1, lineEnd - 1, true));
                // The scan resumes at the straight segment's end; when fewer than four points
                // remain, they become one closing curved segment.
                t = lineEnd - 1;
                if (t >= points.Length - 3) {
                    result.Add(BezierFix(points, t, points.Length - 1, false));
                    break;
                }
            }

            // When nothing was emitted (fewer than four points, or every window failed), the whole
            // array becomes one curved segment; otherwise an open curved run is closed at the last
            // point.
            if (result.kqOp()) {
                result.Add(new Segment(points, false));
            } else if (inCurve) {
                result.Add(BezierFix(points, bezierStart, points.Length - 1, false));
            }

            return result;
        }


        /// <summary>
        /// Uses the point before at, so at must be at least 1; GenerateSections and Curve place the
        /// end control point along this tangent.
        /// </summary>
        private static nhpx InTangent(fhpl[] points, int at) {
            nhpx result = new nhpx(points[at - 1], points[at]);
            result.tYvc();
            return result;
        }

        /// <summary>
        /// Uses the point after at, so at must leave room for one more point; it serves as the
        /// start tangent of a fitted range.
        /// </summary>
        private static nhpx OutTangent(fhpl[] points, int at) {
            nhpx result = new nhpx(points[at + 1], points[at]);
            result.tYvc();
            return result;
        }

        /// <summary>
        /// Built from the halved difference of the two neighbours of at, ignoring points[at]
        /// itself, so at needs a point on each side, which the split index always has.
        /// </summary>
        private static nhpx CenterTangent(fhpl[] points, int at) {
            nhpx result = new nhpx((points[at - 1].X - points[at + 1].X)/2, (points[at - 1].Y - points[at + 1].Y)/2);
            result.tYvc();
            return result;
        }


        /// <summary>
        /// Replaces each chord parameter with one Newton step; parameters is indexed from zero
        /// while points runs from start to end.
        /// </summary>
        private static void Parametrization(fhpl[] points, int start, int end, double[] parameters, fhpl[] B) {
            int i = start;
            while (i <= end) {
                parameters[i - start] = Parameters(points[i], B, parameters[i - start]);
                i++;
            }
        }


        /// <summary>
        /// One Newton step on f(u) = (B(u) - p)·B'(u), whose root is the parameter of the curve
        /// point nearest p; C holds the first-derivative control points, D the second-derivative
        /// ones.
        /// </summary>
        private static double Parameters(fhpl p, fhpl[] B, double at) {
            fhpl[] C = new fhpl[3];
            C[0] = new fhpl((B[1].X - B[0].X)*3, (B[1].Y - B[0].Y)*3);
            C[1] = new fhpl((B[2].X - B[1].X)*3, (B[2].Y - B[1].Y)*3);
            C[2] = new fhpl((B[3].X - B[2].X)*3, (B[3].Y - B[2].Y)*3);

            fhpl[] D = new[] {
                new fhpl((C[1].X - C[0].X)*2, (C[1].Y - C[0].Y)*2),
                new fhpl((C[2].X - C[1].X)*2, (C[2].Y - C[1].Y)*2)
            };

            fhpl derivation1 = BezierInterpolation(C, at);
            fhpl derivation2 = BezierInterpolation(D, at);
            fhpl q = BezierInterpolation(B, at);

            double numerator = (q.X - p.X)*derivation1.X + (q.Y - p.Y)*derivation1.Y;
            double denominator = derivation1.X*derivation1.X + derivation1.Y*derivation1.Y + (q.X - p.X)*derivation2.X +
                                 (q.Y - p.Y)*derivation2.Y;

            // A zero slope leaves the parameter unchanged.
            if (denominator == 0.0) {
                return at;
            } else {
                double EXAGGERATION_TOO_STRONG_VALUE = 0.01;
                double EXAGGERATION_TOO_WEAK_VALUE = -0.3;
                // A negative slope would step the wrong way, so a fixed step is used: with 0.98, a
                // positive numerator lowers u by about 0.0102, any other raises it by about 0.306.
                if (denominator < 0.0) {
                    denominator = 0.98;
                    if (numerator > 0) {
                        numerator = EXAGGERATION_TOO_STRONG_VALUE;
                    } else {
                        numerator = EXAGGERATION_TOO_WEAK_VALUE;
                    }
                }
            }

            return at - numerator/denominator;
        }

        /// <summary>
        /// Returns {largest distance of an inner point from its curve point, that point's index};
        /// end points are skipped because the fit passes through them, and ties go to the later
        /// index.
        /// </summary>
        private static double[] Quality(fhpl[] points, int start, int end,
                                        double[] chords, fhpl[] result) {
            int middle = (end - start + 1)/2;
            double worstDistanceSquared = 0;
            for (int i = start + 1; i < end; i++) {
                double distance = fhpl.Distance(BezierInterpolation(result, chords[i - start]), points[i]);
                if (distance >= worstDistanceSquared) {
                    worstDistanceSquared = distance;
                    middle = i;
                }
            }

            return new[] {
                worstDistanceSquared,
                middle
            };
        }

        /// <summary>
        /// Evaluates a Bezier curve at u by de Casteljau's method: each pass blends neighbouring
        /// pairs until one point remains, so (0,0),(2,0) at u = 0.5 gives (1,0).
        /// </summary>
        private static fhpl BezierInterpolation(fhpl[] points, double u) {
            int n = points.Length - 1; // n is the basic degree of the curve
            double[] x = n + 1 > BCs.Length ? BCs : new double[n + 1];
            double[] y = n + 1 > tempX.Length ? tempX : new double[n + 1];
            for (int i = 0; i <= n; i++) {
                x[i] = points[i].X;
                y[i] = points[i].Y;
            }

            for (int j = 1; j <= n; j++) {
                for (int k = 0; k <= n - j; k++) {
                    double v = 1.0 - u;
                    x[k] = v*x[k] + u*x[k + 1];
                    y[k] = v*y[k] + u*y[k + 1];
                }
            }
            return new fhpl(x[0], y[0]);
        }

        /// <summary>
        /// Keeps the end points fixed and solves 2x2 normal equations for the distances alphaL and
        /// alphaR along the tangents that minimise squared error at the chord parameters.
        /// </summary>
        private static fhpl[] Curve(fhpl[] path, int start, int end, double[] chord, nhpx startTangent, nhpx endTangent) {
            const double EPSILON = 0.000001;
            fhpl[] result = new fhpl[4];
            result[0] = path[start];
            result[3] = path[end];

            double[][] C = new[] {new double[2], new double[2]};
            double[] X = new double[2];

            for (int i = 0; i < end - start + 1; i++) {
                double b1 = B1(chord[i]);
                double b0 = B0(chord[i]);
                double b3 = B3(chord[i]);
                double b2 = B2(chord[i]);

                double C0x = startTangent.X*b1;
                double C0y = startTangent.Y*b1;
                double C1x = endTangent.X*b2;
                double C1y = endTangent.Y*b2;

                // C is symmetric, so the off-diagonal sum is mirrored on each pass.
                C[0][0] += Dot(C0x, C0y, C0x, C0y);
                C[1][1] += Dot(C1x, C1y, C1x, C1y);
                C[0][1] += Dot(C0x, C0y, C1x, C1y);
                C[1][0] = C[0][1];

                // Residual of the point against the curve with both inner control points on the
                // end points; the tangent terms must account for it.
                double tmpx = path[start + i].X - (path[end].X*(b3 + b2) + path[start].X*(b1 + b0));
                double tmpy = path[start + i].Y - (path[end].Y*(b3 + b2) + path[start].Y*(b1 + b0));
                X[0] += Dot(C0x, C0y, tmpx, tmpy);
                X[1] += Dot(C1x, C1y, tmpx, tmpy);
            }

            double alphaL = 0, alphaR = 0;
            double detC0_C1 = C[0][0]*C[1][1] - C[1][0]*C[0][1];
            // Singular system: one shared alpha comes from whichever row has a non-zero sum; if
            // both are zero the alphas stay 0 and trigger the fallback.
            if (detC0_C1 == 0) {
                double sumC0 = C[0][0] + C[0][1];
                if (sumC0 != 0) {
                    alphaL = alphaR = X[0]/sumC0;
                } else {
                    double sumC1 = C[1][0] + C[1][1];
                    if (sumC1 != 0) {
                        alphaL = alphaR = X[1]/sumC1;
                    }
                }
            } else {
                // Cramer's rule on the non-singular system.
                double detC0_X = C[0][0]*X[1] - C[1][0]*X[0];
                alphaL = (X[0]*C[1][1] - X[1]*C[0][1])/detC0_C1;
                alphaR = detC0_X/detC0_C1;
            }

            // Alphas below EPSILON, or a control point nearer the opposite end than its own, are
            // replaced by control points a third of the end-to-end distance out.
            bool fallback = (alphaL < EPSILON || alphaR < EPSILON);
            if (!fallback) {
                result[1] = new fhpl(result[0].X + startTangent.X*alphaL, result[0].Y + startTangent.Y*alphaL);
                result[2] = new fhpl(result[3].X + endTangent.X*alphaR, result[3].Y + endTangent.Y*alphaR);
                fallback = fhpl.Distance(result[0], result[1]) > fhpl.Distance(result[3], result[1]) ||
                           fhpl.Distance(result[3], result[2]) > fhpl.Distance(result[0], result[2]);
            }

            if (fallback) {
                double length = fhpl.Distance(path[start], path[end])/3;
                result[1] = new fhpl(result[0].X + startTangent.X*length, result[0].Y + startTangent.Y*length);
                result[2] = new fhpl(result[3].X + endTangent.X*length, result[3].Y + endTangent.Y*length);
            }
            return result;
        }


        /// <summary>
        /// Cumulative distance divided by the total: (0,0),(3,0),(3,4) gives 0, 3/7 ≈ 0.43 and 1.
        /// </summary>
        private static double[] Chords(fhpl[] path, int start, int end) {
            double[] result = new double[end - start + 1];
            result[0] = 0.0;
            int i = start + 1;
            while (i <= end) {
                result[i - start] = result[i - start - 1] + fhpl.Distance(path[i], path[i - 1]);
                i++;
            }
            double totalLength = result[end - start];

            // Coincident points give total length 0, and every parameter then stays 0.
            if (totalLength > 0) {
                i = start + 1;
                while (i <= end) {
                    result[i - start] /= totalLength;
                    i++;
                }
            }
            return result;
        }

        private static double Dot(double x1, double y1, double x2, double y2) {
            return (x1*x2 + y1*y2);
        }

        /// <summary>
        /// Moves in steps of three cells because consecutive four-point groups share their joint
        /// cell; a group whose control points pass the sh18 test gets them moved to the ratio
        /// positions.
        /// </summary>
        private void AdjustStraightSections(qqOh path) {
            HhGx cell = path.kqOD;
            while (cell != null && cell.ShGg() != null && cell.ShGg().ShGg() != null &&
                   cell.ShGg().ShGg().ShGg() != null) {
                fhpl src = (fhpl) cell.AhGX;
                fhpl ctrlSrc = (fhpl) cell.ShGg().AhGX;
                fhpl ctrlTrg = (fhpl) cell.ShGg().ShGg().AhGX;
                fhpl trg = (fhpl) cell.ShGg().ShGg().ShGg().AhGX;
                if (ih1s.sh18(src, ctrlSrc, ctrlTrg) && ih1s.sh18(src, ctrlSrc, trg)) {
                    cell.ShGg().AhGX = new fhpl(src.X + (trg.X - src.X)*ratio, src.Y + (trg.Y - src.Y)*ratio);
                    cell.ShGg().ShGg().AhGX = new fhpl(src.X + (trg.X - src.X)*(1.0 - ratio), src.Y + (trg.Y - src.Y)*(1.0 - ratio));
                }
                cell = cell.ShGg().ShGg().ShGg();
            }
        }

        /// <summary>
        /// Cubic Bernstein basis, ordered B0 to B3 by T power; at T = 0.5 the values are 0.125,
        /// 0.375, 0.375 and 0.125, and for any T they sum to 1.
        /// </summary>
        private static double B3(double T) {
            return (T*T*T);
        }

        private static double B2(double T) {
            return 3.0*T*T*(1.0 - T);
        }

        private static double B1(double T) {
            return 3.0*T*(1.0 - T)*(1.0 - T);
        }

        private static double B0(double T) {
            return (1.0 - T)*(1.0 - T)*(1.0 - T);
        }


        /// <summary>
        /// Copies points[start..end], both ends included, into a new array owned by the Segment.
        /// </summary>
        private static Segment BezierFix(fhpl[] points, int start, int end, bool straight) {
            fhpl[] fix = new fhpl[end - start + 1];
            int i = 0;
            int at = start;
            while (at <= end) {
                fix[i] = points[at];
                at++;
                i++;
            }

            return new Segment(fix, straight);
        }
        /// <summary>
        /// Default provider key; ApplyLayout reads one bool per edge under it.
        /// </summary>
        [NotNull] public static readonly phhg<bool> DefaultAffectedEdgesDpKey =
            new phhg<bool>(typeof(CurveFittingLayoutStage), "CurveFittingLayoutStage", "DefaultAffectedEdgesDpKey");
        private readonly static double[] BCs = new double[4];
        private readonly static double[] tempX = new double[4];
    
        /// <summary>
        /// One run of consecutive bends: straight runs become a single ratio-placed cubic, the
        /// others are fitted.
        /// </summary>
        private class Segment
        {
            internal fhpl[] points;
            internal bool straight;

            public Segment(fhpl[] points, bool straight)
            {
                this.points = points;
                this.straight = straight;
            }
        }
    }
}
