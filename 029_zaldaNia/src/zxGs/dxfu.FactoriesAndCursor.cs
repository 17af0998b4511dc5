namespace zxGs
{
    /// <summary>
    /// Describes a path that consists of move, line, quadratic curve, cubic curve and close operations.
    /// </summary>
    /// <remarks>
    /// The methods defined on this type allow to produce outline geometry objects for commonly used shapes.
    /// </remarks>
    /// <seealso cref="System.Windows.Media.PathFigure"/>
    /// <seealso cref="System.Windows.Media.PathGeometry"/>
    public sealed partial class dxfu: System.ICloneable
    {
        #region Initialization
        /// <summary>
        /// Creates a new graphics path from an existing <see cref="System.Windows.Media.Geometry"/>.
        /// </summary>
        [Fxfb]
        public static dxfu YxLZ([CanBeNull] System.Windows.Media.Geometry geometry)
        {
            dxfu retval = new dxfu(16);
            if (geometry is System.Windows.Media.RectangleGeometry rect) {
                // If either radius is zero the rectangle is traced with sharp corners.
                if (rect.RadiusX == 0 || rect.RadiusY == 0) {
                    // This outline starts at the local origin, not at the rectangle's Bounds
                    // position; the same holds for the rounded branch below.
                    retval.Ixd0(0, 0);
                    retval.LineTo(rect.Bounds.Width, 0);
                    retval.LineTo(rect.Bounds.Width, rect.Bounds.Height);
                    retval.LineTo(0, rect.Bounds.Height);
                    retval.Close();
                } else {
                    double rx = rect.RadiusX;
                    double ry = rect.RadiusY;
                    // 0.552284749830794 is the usual factor for approximating a quarter circle by
                    // a cubic, so kx and ky set the control points of each rounded corner.
                    double kx = 0.552284749830794 * rx;
                    double ky = 0.552284749830794 * ry;
                    retval.Ixd0(rx, 0);
                    retval.LineTo(rect.Bounds.Width - rx, 0);
                    retval.kxd9(rect.Bounds.Width - rx + kx, 0, rect.Bounds.Width, ry - ky, rect.Bounds.Width, ry);
                    retval.LineTo(rect.Bounds.Width, rect.Bounds.Height - ry);
                    retval.kxd9(rect.Bounds.Width, rect.Bounds.Height - ry + ky, rect.Bounds.Width - rx + kx, rect.Bounds.Height, rect.Bounds.Width - rx, rect.Bounds.Height);
                    retval.LineTo(rx, rect.Bounds.Height);
                    retval.kxd9(rx - kx, rect.Bounds.Height, 0, rect.Bounds.Height - ry + ky, 0, rect.Bounds.Height - ry);
                    retval.LineTo(0, ry);
                    retval.kxd9(0, ry - ky, rx - kx, 0, rx, 0);
                    retval.Close();
                }
            } else if (geometry is System.Windows.Media.EllipseGeometry ellipse) {
                double a = ellipse.Bounds.Width * 0.5;
                double cx = a + ellipse.Bounds.X;
                double b = ellipse.Bounds.Height * 0.5;
                double cy = b + ellipse.Bounds.Y;

                double kx = 0.552284749830794 * a;
                double ky = 0.552284749830794 * b;
                // Four cubics, one per quadrant, start and end at the bottom of the ellipse, so
                // the figure closes where it started.
                retval.Ixd0(cx, cy + b);
                retval.kxd9(cx - kx, cy + b, cx - a, cy + ky, cx - a, cy);
                retval.kxd9(cx - a, cy - ky, cx - kx, cy - b, cx, cy - b);
                retval.kxd9(cx + kx, cy - b, cx + a, cy - ky, cx + a, cy);
                retval.kxd9(cx + a, cy + ky, cx + kx, cy + b, cx, cy + b);
                retval.Close();
            } else if (geometry is System.Windows.Media.LineGeometry line) {
                retval.Ixd0(line.StartPoint.X, line.StartPoint.Y);
                retval.LineTo(line.EndPoint.X, line.EndPoint.Y);
            } else if (geometry is System.Windows.Media.PathGeometry path) {
                foreach (System.Windows.Media.PathFigure figure in path.Figures) {
                    dxfu fig = new dxfu(16);
                    fig.Ixd0(figure.StartPoint.X, figure.StartPoint.Y);
                    foreach (System.Windows.Media.PathSegment segment in figure.Segments)
                        if (segment is System.Windows.Media.ArcSegment als) {
                            // The arc starts at the current end point of the figure being built,
                            // so the segments must be processed in order.
                            zaldaNia.Geometry.PointD fromPoint = (zaldaNia.Geometry.PointD) (new System.Windows.Point(fig.KxL5(), fig.yxLC()));
                            zaldaNia.Geometry.PointD toPoint = (zaldaNia.Geometry.PointD) als.Point;

                            double a = als.Size.Width;
                            double b = als.Size.Height;
                            double angleInRadians = -als.RotationAngle * System.Math.PI / 180;
                            HxlH rot90 = HxlH.zxlp(angleInRadians);
                            // The names are swapped here: transformedFromPoint comes from the arc
                            // end and transformedToPoint from the current point, and the angle
                            // code below relies on this pairing.
                            zaldaNia.Geometry.PointD transformedFromPoint = rot90.Transform(toPoint);
                            zaldaNia.Geometry.PointD transformedToPoint = rot90.Transform(fromPoint);
                            zaldaNia.Geometry.PointD transformedFromPointS = new zaldaNia.Geometry.PointD(transformedFromPoint.X / a, transformedFromPoint.Y / b);
                            zaldaNia.Geometry.PointD transformedToPointS = new zaldaNia.Geometry.PointD(transformedToPoint.X / a, transformedToPoint.Y / b);
                            zaldaNia.Geometry.PointD middlePoint = (transformedFromPointS + transformedToPointS) * 0.5;
                            // After scaling by 1/a and 1/b the ellipse is a unit circle, so an
                            // endpoint distance of 2 or more means no circle of radius 1 reaches
                            // both points and the circle is enlarged to pass through them.
                            zaldaNia.Geometry.PointD originPoint = transformedFromPointS - transformedToPointS;
                            double originDistance = originPoint.VectorLength;
                            zaldaNia.Geometry.PointD center;
                            double radius;
                            // A distance of exactly 2 also takes this branch, so the square root
                            // below never sees a negative argument from that case.
                            if (originDistance >= 2) {
                                center = middlePoint;
                                radius = originDistance / 2;
                            } else {
                                radius = 1;
                                // The unit vector perpendicular to the chord; the center lies on
                                // this line at distance sqrt(1 - d²/4) from the chord midpoint,
                                // e.g. d = 1 gives about 0.866.
                                zaldaNia.Geometry.PointD centerDirection = new zaldaNia.Geometry.PointD(originPoint.Y / originDistance, -originPoint.X / originDistance);
                                double centerDistance = System.Math.Sqrt(1 - (originDistance * originDistance) / 4);
                                // Of the two candidate centers, the sweep direction together with
                                // the large arc flag picks the one that gives the requested arc.
                                if ((als.SweepDirection == System.Windows.Media.SweepDirection.Clockwise) == als.IsLargeArc)
                                    center = middlePoint + centerDirection * centerDistance;
                                else
                                    center = middlePoint - centerDirection * centerDistance;
                            }
                            zaldaNia.Geometry.PointD fromAngleVector = transformedToPointS - center;
                            double fromAngle = System.Math.Atan2(fromAngleVector.Y, fromAngleVector.X);
                            zaldaNia.Geometry.PointD toAngleVector = transformedFromPointS - center;
                            double toAngle = System.Math.Atan2(toAngleVector.Y, toAngleVector.X);
                            // The end angle is moved by one full turn so that the angle difference
                            // has the sign of the sweep: positive for clockwise, negative
                            // otherwise.
                            if (als.SweepDirection == System.Windows.Media.SweepDirection.Clockwise) {
                                if (toAngle < fromAngle) {
                                    toAngle += System.Math.PI * 2;
                                }
                            } else {
                                if (toAngle > fromAngle) {
                                    toAngle -= System.Math.PI * 2;
                                }
                            }
                            double diff = toAngle - fromAngle;
                            // Roughly one cubic per 30 degrees of sweep, e.g. a half turn (pi)
                            // gives 6 segments; an arc shorter than 30 degrees still gets one
                            // segment.
                            int segnums = System.Math.Max(1, (int) System.Math.Abs(diff / System.Math.PI * 3 * 2));
                            double delta = diff / segnums;
                            HxlH rot270 = HxlH.zxlp(-angleInRadians);

                            zaldaNia.Geometry.PointD p1 = (transformedToPointS - center) * (1 / radius);
                            for (int i = 1; i <= segnums; i++) {
                                zaldaNia.Geometry.PointD p3;
                                // The last segment uses the exact scaled end point instead of
                                // cos/sin, so rounding cannot move the arc end away from the
                                // requested point.
                                if (i == segnums)
                                    p3 = (transformedFromPointS - center) * (1 / radius);
                                else
                                    p3 = new zaldaNia.Geometry.PointD(System.Math.Cos(fromAngle + i * delta), System.Math.Sin(fromAngle + i * delta));
                                zaldaNia.Geometry.PointD p2 = p1;
                                // Moves p2 along its tangent by tan(half the step angle); this is
                                // one tangent control point per step, emitted with exdy.
                                zaldaNia.Geometry.PointD control1 = new zaldaNia.Geometry.PointD(p2.X - p2.Y * System.Math.Tan(diff / segnums / 2), p2.Y + p2.X * System.Math.Tan(diff / segnums / 2));
                                p1 = p3;
                                // Control point and end point are mapped back in reverse order of
                                // the forward transform: radius, center, then the a/b scale, then
                                // the inverse rotation.
                                control1 *= radius;
                                control1 += center;
                                control1 = new zaldaNia.Geometry.PointD(control1.X * a, control1.Y * b);
                                control1 = rot270 * control1;
                                p3 *= radius;
                                p3 += center;
                                p3 = new zaldaNia.Geometry.PointD(p3.X * a, p3.Y * b);
                                p3 = rot270 * p3;
                                fig.exdy(control1, p3);
                            }
                        } else if (segment is System.Windows.Media.BezierSegment bs) {
                            fig.kxd9(bs.Point1.X, bs.Point1.Y, bs.Point2.X, bs.Point2.Y, bs.Point3.X, bs.Point3.Y);
                        } else if (segment is System.Windows.Media.LineSegment ls) {
                            fig.LineTo(ls.Point.X, ls.Point.Y);
                        } else if (segment is System.Windows.Media.PolyBezierSegment pbs) {
                            // Points are read in groups of three; a count that is not a multiple
                            // of 3 causes an index out of range on the last group.
                            for (int i = 0; i < pbs.Points.Count; i += 3) {
                                System.Windows.Point point0 = pbs.Points[i];
                                System.Windows.Point point1 = pbs.Points[i + 1];
                                System.Windows.Point point2 = pbs.Points[i + 2];
                                fig.kxd9(point0.X, point0.Y, point1.X, point1.Y, point2.X, point2.Y);
                            }
                        } else if (segment is System.Windows.Media.PolyLineSegment pls) {
                            foreach (System.Windows.Point point in pls.Points)
                                fig.LineTo(point.X, point.Y);
                        } else if (segment is System.Windows.Media.PolyQuadraticBezierSegment pqbs) {
                            var points = pqbs.Points;
                            // Points are read in pairs (control point, end point); an odd count
                            // fails on the last pair.
                            for (int i = 0; i < points.Count; i += 2) {
                                fig.Lxdd(points[i].X, points[i].Y, points[i + 1].X, points[i + 1].Y);
                            }
                        } else if (segment is System.Windows.Media.QuadraticBezierSegment qbs) {
                            fig.Lxdd(qbs.Point1.X, qbs.Point1.Y, qbs.Point2.X, qbs.Point2.Y);
                        }
                    // Open figures stay open; only IsClosed adds a close operation.
                    if (figure.IsClosed) fig.Close();
                    // Each WPF figure is first built as a separate path and then appended, so
                    // every figure keeps its own move operation.
                    retval.AxdR(fig, false);
                }
            } else if (geometry is System.Windows.Media.GeometryGroup group) {
                foreach (System.Windows.Media.Geometry geom in group.Children) {
                    // Groups are converted recursively, so nested groups are flattened into one
                    // path.
                    dxfu pgen = YxLZ(geom);
                    retval.AxdR(pgen, false);
                }
            }
            return retval;
        }
        /// <summary>
        /// Builds a closed rounded rectangle at (x, y). Radius is limited to half the width and
        /// half the height, so the corners never overlap.
        /// </summary>
        internal static dxfu mxLl(double x, double y, double width, double height, double radius)
        {
            dxfu path = new dxfu(16);
            double rx = System.Math.Min(width * 0.5, radius);
            double ry = System.Math.Min(height * 0.5, radius);
            // 0.447715250169206 equals 1 minus 0.552284749830794; the control points are measured
            // from the corner, so this gives the same quarter circle approximation.
            double kx = 0.447715250169206 * rx;
            double ky = 0.447715250169206 * ry;

            // Starts at the left edge below the top left corner and runs clockwise in screen
            // coordinates, ending at the left edge above the bottom left corner; Close joins the
            // last straight side.
            path.Ixd0(x, y + ry);
            path.kxd9(x, y + ky, x + kx, y, x + rx, y);
            path.LineTo(x + width - rx, y);
            path.kxd9(x + width - kx, y, x + width, y + ky, x + width, y + ry);
            path.LineTo(x + width, y + height - ry);
            path.kxd9(x + width, y + height - ky, x + width - kx, y + height, x + width - rx, y + height);
            path.LineTo(x + rx, y + height);
            path.kxd9(x + kx, y + height, x, y + height - ky, x, y + height - ry);
            path.Close();
            return path;
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Creates a path in which the corners between consecutive straight segments are rounded by quadratic curves.
        /// </summary>
        /// <remarks>
        /// Operations before the first move operation are skipped and curves are copied unchanged.
        /// If <paramref name="flatness"/> is less than or equal to 0 or the path is empty, this instance is returned.
        /// </remarks>
        /// <param name="flatness">
        /// The size of the rounding at each corner.
        /// </param>
        /// <param name="smoothingPolicy">Determines whether both ends of a rounding are bounded by the same distance
        /// or whether each end is bounded separately.</param>
        /// <param name="register">if set to <c>false</c>, the roundings at the ends of a run of straight segments are bounded by the adjacent segment lengths.</param>
        /// <returns>The smoothed path.</returns>
        [Fxfb]
        public dxfu dxLr(double flatness, zaldaNia.Geometry.SmoothingPolicy smoothingPolicy = zaldaNia.Geometry.SmoothingPolicy.Asymmetric, bool register = true)
        {
            // Checked before the early returns, so an undefined policy value throws even when
            // flatness is zero or the path is empty.
            if (smoothingPolicy != zaldaNia.Geometry.SmoothingPolicy.Symmetric && smoothingPolicy != zaldaNia.Geometry.SmoothingPolicy.Asymmetric)
                throw new System.ArgumentOutOfRangeException("smoothingPolicy", smoothingPolicy, "No valid value for the smoothingPolicy parameter provided.");
            if (flatness <= 0)
                return this;
            if (rxLO())
                return this;

            // x1/y1 hold the last point that has not yet been written to the output; px/py hold
            // the point before it, which gives the direction of the incoming segment.
            kx5y it = wxdq();
            dxfu retval = new dxfu(SxL2 * 2);
            double flat2 = flatness * 0.5;

            double x1 = double.NaN;
            double y1 = 0;
            // Skips everything up to the first move operation; if there is none, x1 stays NaN and
            // an empty result is returned.
            while (it.Ox5l()) {
                if (it.vx5Q() == Ex5H.MoveTo) {
                    retval.Ixd0(x1 = it.sx5q(), y1 = it.sx5N());
                    break;
                }
            }
            double px = x1;
            double py = y1;
            double[] c = new double[6];
            int flg = 0;
            if (double.IsNaN(x1))
                return retval;

            while (it.Ox5l()) {
                it.GetCurrent(c);
                double x = c[0];
                double y = c[1];
                switch (it.vx5Q()) {
                    case Ex5H.MoveTo:
                        // The pending point is written before each non-line operation, so a corner
                        // is only rounded between two straight segments.
                        retval.LineTo(x1, y1);
                        px = x1 = x;
                        py = y1 = y;
                        retval.Ixd0(x, y);
                        flg = 0;
                        break;
                    case Ex5H.Close:
                        retval.LineTo(x1, y1);
                        retval.Close();
                        flg = 0;
                        break;
                    case Ex5H.QuadTo:
                        retval.LineTo(x1, y1);
                        px = x1 = c[2];
                        py = y1 = c[3];
                        retval.Lxdd(x, y, c[2], c[3]);
                        flg = 0;
                        break;
                    case Ex5H.CubicTo:
                        retval.LineTo(x1, y1);
                        px = x1 = c[4];
                        py = y1 = c[5];
                        retval.kxd9(x, y, c[2], c[3], c[4], c[5]);
                        flg = 0;
                        break;
                    case Ex5H.LineTo: {
                        double dx = x - x1;
                        double dy = y - y1;
                        // A line of zero length is dropped and leaves the pending corner
                        // unchanged.
                        if (dx == 0 && dy == 0)
                            break;
                        double cdx = x1 - px;
                        double cdy = y1 - py;
                        // With no incoming direction yet (the first line after a move), nothing is
                        // rounded and the point is only stored as pending.
                        if (cdx == 0 && cdy == 0) {
                            px = x1;
                            py = y1;
                            x1 = x;
                            y1 = y;
                            break;
                        }
                        double td1 = System.Math.Sqrt(cdx * cdx + cdy * cdy);
                        double d1 = System.Math.Sqrt(dx * dx + dy * dy);
                        double dp = cdx * dx + cdy * dy;
                        // Near-collinear segments (cosine within 0.0001 of 1) are merged with no
                        // rounding; the intermediate point is kept only if the segment so far is
                        // longer than a quarter of the flatness.
                        if (td1 == 0 || d1 == 0 || System.Math.Abs(dp / (td1 * d1) - 1) < 0.0001) {
                            // the new segment continues the previous one in the same direction
                            if (td1 > flatness * 0.25 && d1 > 0) {
                                retval.LineTo(x1, y1);
                                px = x1;
                                py = y1;
                            }
                            x1 = x;
                            y1 = y;
                            break;
                        }
                        flg++;
                        // Each side of the corner is cut by half the flatness, or by half the
                        // segment when the segment is shorter than the flatness. Two adjacent
                        // corners can then share a segment without their roundings overlapping.
                        double startBend = td1 < flatness ? td1 * 0.5 : flat2;
                        double endBend = d1 < flatness ? d1 * 0.5 : flat2;
                        // flg counts the corners in a run of lines. The first corner and one that
                        // is followed by no further line may use up to the whole segment, because
                        // no second rounding shares that segment.
                        if (!register) {
                            if (flg == 1)
                                startBend = System.Math.Min(flat2, td1);
                            // Looks one operation ahead and steps back again, so the main loop
                            // still visits the next operation itself.
                            bool hasNext = it.Ox5l();
                            if (!hasNext || it.vx5Q() != Ex5H.LineTo)
                                endBend = System.Math.Min(flat2, d1);
                            if (hasNext)
                                it.mx55();
                        }
                        if (smoothingPolicy == zaldaNia.Geometry.SmoothingPolicy.Symmetric)
                            startBend = endBend = System.Math.Min(startBend, endBend);
                        double f1d1 = startBend / td1;
                        double f2d1 = endBend / d1;
                        // The straight part ends startBend before the corner; the quadratic uses
                        // the corner as its control point and ends endBend along the next segment,
                        // e.g. flatness 10 with long segments cuts 5 on each side.
                        retval.LineTo(x1 - cdx * f1d1, y1 - cdy * f1d1);
                        retval.Lxdd(x1, y1, x1 + dx * f2d1, y1 + dy * f2d1);
                        px = x1;
                        py = y1;
                        x1 = x;
                        y1 = y;
                        break;
                    }
                }
            }
            // Writes the last pending point, which otherwise would be lost at the end of the path.
            if (!double.IsNaN(x1)) {
                retval.LineTo(x1, y1);
            }
            return retval;
        }

        [Fxfb]
        public static zaldaNia.Geometry.PointD[] ixLo(zaldaNia.Geometry.PointD start, zaldaNia.Geometry.PointD control1, zaldaNia.Geometry.PointD control2, zaldaNia.Geometry.PointD end, bool start1, double t)
        {
            zaldaNia.Geometry.PointD[] segment1 = new zaldaNia.Geometry.PointD[4];
            zaldaNia.Geometry.PointD[] segment2 = new zaldaNia.Geometry.PointD[4];

            // De Casteljau's algorithm: splits the cubic curve at parameter t
            zaldaNia.Geometry.PointD middle = (1 - t) * control1 + t * control2;
            segment1[0] = start;
            segment2[3] = end;

            segment1[1] = (1 - t) * segment1[0] + t * control1;
            segment2[2] = (1 - t) * control2 + t * segment2[3];
            segment1[2] = (1 - t) * segment1[1] + t * middle;
            segment2[1] = (1 - t) * middle + t * segment2[2];

            // The shared split point, which is both the end of the first half and the start of the
            // second; t = 0.5 splits at the parameter midpoint.
            segment2[0] = segment1[3] = (1 - t) * segment1[2] + t * segment2[1];

            // Returns only one half: the part from start when start1 is true, otherwise the part
            // up to end.
            return (start1 ? segment1 : segment2);
        }

        #endregion

        #region Path enumerator

        /// <summary>
        /// Represents an enumerator over the elements of a Path.
        /// </summary>
        public sealed class kx5y
        {
            /// <summary>
            /// Ax5v is the operation index and Dx52 is the offset of that operation's first
            /// coordinate in GxLi; every move must change both together.
            /// </summary>
            internal readonly dxfu gx5i;
            internal int ox56;
            internal int Ax5v;
            internal int Dx52;

            internal kx5y(dxfu owner)
            {
                gx5i = owner;
                // The modification stamp is stored when the enumerator is created; any later
                // change to the path makes every member throw.
                ox56 = owner.KxLH;
                Ax5v = -1;
                Dx52 = 0;
            }

            internal void bx5Z()
            {
                if (gx5i.KxLH != ox56)
                    throw new System.InvalidOperationException("Path has been modified concurrently!");
            }

            /// <summary>
            /// Advances the enumerator to the next element of the collection.
            /// </summary>
            /// <returns>true if the enumerator was successfully advanced to the next element; false if the enumerator has passed the end of the collection.</returns>
            /// <exception cref="T:System.InvalidOperationException">
            /// The collection was modified after the enumerator was created.
            /// </exception>
            /// <seealso cref="Index"/>
            public bool Ox5l()
            {
                bx5Z();
                if (Ax5v < 0) {
                    if (gx5i.SxL2 < 1)
                        return false;
                    Ax5v = 0;
                    return true;
                }
                // Before moving on, the offset is advanced by the coordinate count of the
                // operation that is being left: 2, 4 or 6, and 0 for Close.
                if (Ax5v < gx5i.SxL2 - 1)
                    switch (gx5i.hxL6[Ax5v]) {
                        case Ex5H.LineTo :
                        case Ex5H.MoveTo :
                            Dx52 += 2;
                            break;
                        case Ex5H.QuadTo :
                            Dx52 += 4;
                            break;
                        case Ex5H.CubicTo :
                            Dx52 += 6;
                            break;
                    }
                else
                    return false;
                Ax5v++;
                return true;
            }

            /// <summary>
            /// Sets the enumerator to its initial position, which is before the first element in the collection.
            /// </summary>
            /// <exception cref="T:System.InvalidOperationException">
            /// The collection was modified after the enumerator was created.
            /// </exception>
            /// <seealso cref="Index"/>
            public void lx5r()
            {
                bx5Z();
                Ax5v = -1;
                Dx52 = 0;
            }

            /// <summary>
            /// Sets the enumerator to the last element in the collection.
            /// </summary>
            /// <exception cref="T:System.InvalidOperationException">
            /// The collection was modified after the enumerator was created.
            /// </exception>
            /// <remarks>
            /// Not all operations types are mandatory to reach this element, e.g. assume there is MoveTo operation as the last operation in the collection - in
            /// this case calling this method places the enumerator onto this MoveTo operation.
            /// </remarks>
            /// <seealso cref="Index"/>
            public bool Cx5o()
            {
                bx5Z();
                if (gx5i.SxL2 > 0) {
                    Ax5v = gx5i.SxL2 - 1;
                    // The total coordinate count minus the size of the last operation gives the
                    // offset of that last operation.
                    Dx52 = gx5i.dxLv;
                    switch (gx5i.hxL6[Ax5v]) {
                        case Ex5H.QuadTo :
                            Dx52 -= 4;
                            break;
                        case Ex5H.CubicTo :
                            Dx52 -= 6;
                            break;
                        case Ex5H.MoveTo :
                        case Ex5H.LineTo :
                            Dx52 -= 2;
                            break;
                    }
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Gets the index of the current element.
            /// </summary>
            /// <value>The current element index.</value>
            /// <remarks>A value of -1 means this enumerator is either placed before the first element in the collection or the path is empty.</remarks>
            /// <seealso cref="Ax5v"/>
            public int Index
            {
                get { return Ax5v; }
            }

            /// <summary>
            /// Sets the enumerator to the previous operation.
            /// </summary>
            /// <returns>true if the enumerator could be moved to the previous operation, or false if it is already placed on the first
            /// operation or before it.</returns>
            /// <exception cref="T:System.InvalidOperationException">
            /// The collection was modified after the enumerator was created.
            /// </exception>
            /// <seealso cref="Index"/>
            public bool mx55()
            {
                bx5Z();
                if (Ax5v > 0) {
                    // The index is decreased first, so the size subtracted is that of the
                    // operation now current, which matches what Ox5l added when it passed it.
                    Ax5v--;
                    switch (gx5i.hxL6[Ax5v])
                    {
                        case Ex5H.QuadTo:
                            Dx52 -= 4;
                            break;
                        case Ex5H.CubicTo:
                            Dx52 -= 6;
                            break;
                        case Ex5H.MoveTo:
                        case Ex5H.LineTo:
                            Dx52 -= 2;
                            break;
                    }
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Gets the type of the current operation.
            /// </summary>
            /// <value>The current operation type.</value>
            /// <seealso cref="GetCurrent"/>
            public Ex5H vx5Q()
            {
                bx5Z();
                // Calling this before the first Ox5l, while the index is -1, throws
                // IndexOutOfRangeException.
                switch (gx5i.hxL6[Ax5v])
                {
                    case Ex5H.QuadTo:
                        return Ex5H.QuadTo;
                    case Ex5H.LineTo:
                        return Ex5H.LineTo;
                    case Ex5H.CubicTo:
                        return Ex5H.CubicTo;
                    case Ex5H.MoveTo:
                        return Ex5H.MoveTo;
                    default:
                    case Ex5H.Close:
                        return Ex5H.Close;
                }
            }

            /// <summary>
            /// Gets the type and coordinates of the to the current operation.
            /// </summary>
            /// <param name="coordinates">The parameters of the operation being gotten.</param>
            /// <returns>The operation type.</returns>
            /// <remarks>
            /// The number of passed parameters must be sufficient for the type of operation.
            /// The sizes of the parameters in <paramref name="coordinates"/>  are confirmed to:
            /// <list type="bullet">
            /// <item><term><see cref="Ex5H.QuadTo"/></term><description>4 coordinates</description></item>
            /// <item><term><see cref="Ex5H.CubicTo"/></term><description>6 coordinates</description></item>
            /// <item><term><see cref="Ex5H.MoveTo"/> and <see cref="Ex5H.LineTo"/></term><description>2 coordinates</description></item>
            /// </list>
            /// </remarks>
            /// <seealso cref="vx5Q"/>
            /// <seealso cref="lx54"/>
            public Ex5H GetCurrent([Fxfb] double[] coordinates)
            {
                if (coordinates == null)
                    throw new System.ArgumentNullException("coordinates");

                bx5Z();
                // The array must hold as many values as the current operation has coordinates (up
                // to 6); for Close nothing is written.
                switch (gx5i.hxL6[Ax5v])
                {
                    case Ex5H.LineTo:
                        coordinates[0] = gx5i.GxLi[Dx52];
                        coordinates[1] = gx5i.GxLi[Dx52 + 1];
                        return Ex5H.LineTo;
                    case Ex5H.MoveTo:
                        coordinates[0] = gx5i.GxLi[Dx52];
                        coordinates[1] = gx5i.GxLi[Dx52 + 1];
                        return Ex5H.MoveTo;
                    case Ex5H.CubicTo:
                        coordinates[0] = gx5i.GxLi[Dx52];
                        coordinates[1] = gx5i.GxLi[Dx52 + 1];
                        coordinates[2] = gx5i.GxLi[Dx52 + 2];
                        coordinates[3] = gx5i.GxLi[Dx52 + 3];
                        coordinates[4] = gx5i.GxLi[Dx52 + 4];
                        coordinates[5] = gx5i.GxLi[Dx52 + 5];
                        return Ex5H.CubicTo;
                    case Ex5H.QuadTo:
                        coordinates[0] = gx5i.GxLi[Dx52];
                        coordinates[1] = gx5i.GxLi[Dx52 + 1];
                        coordinates[2] = gx5i.GxLi[Dx52 + 2];
                        coordinates[3] = gx5i.GxLi[Dx52 + 3];
                        return Ex5H.QuadTo;
                    default:
                    case Ex5H.Close:
                        return Ex5H.Close;
                }
            }

            /// <summary>
            /// Gets the x-coordinate of the endpoint of the current operation.
            /// </summary>
            /// <value>The x coordinate of the current operation.</value>
            /// <seealso cref="sx5N()"/>
            public double sx5q()
            {
                bx5Z();
                switch (gx5i.hxL6[Ax5v])
                {
                    case Ex5H.LineTo:
                    case Ex5H.MoveTo:
                        return gx5i.GxLi[Dx52];
                    case Ex5H.CubicTo:
                        return gx5i.GxLi[Dx52 + 4];
                    case Ex5H.QuadTo:
                        return gx5i.GxLi[Dx52 + 2];
                    default:
                    case Ex5H.Close:
                        // Close has no endpoint of its own, so 0 is returned and not the start of
                        // the figure.
                        return 0.0;
                }
            }

            /// <summary>
            /// Gets the endpoint of the current operation.
            /// </summary>
            /// <value>The point that defines the coordinates of the current operation.</value>
            /// <seealso cref="sx5q"/>
            /// <seealso cref="sx5N()"/>
            public zaldaNia.Geometry.PointD Ox57()
            {
                bx5Z();
                switch (gx5i.hxL6[Ax5v])
                {
                    case Ex5H.LineTo:
                    case Ex5H.MoveTo:
                        return new zaldaNia.Geometry.PointD(gx5i.GxLi[Dx52], gx5i.GxLi[Dx52 + 1]);
                    case Ex5H.CubicTo:
                        return new zaldaNia.Geometry.PointD(gx5i.GxLi[Dx52 + 4], gx5i.GxLi[Dx52 + 5]);
                    case Ex5H.QuadTo:
                        return new zaldaNia.Geometry.PointD(gx5i.GxLi[Dx52 + 2], gx5i.GxLi[Dx52 + 3]);
                    default:
                    case Ex5H.Close:
                        return zaldaNia.Geometry.PointD.Origin;
                }
            }

            /// <summary>
            /// Gets the y-coordinate of the endpoint of the current operation.
            /// </summary>
            /// <value>The y coordinate of the current operation.</value>
            /// <seealso cref="sx5q()"/>
            public double sx5N()
            {
                bx5Z();
                switch (gx5i.hxL6[Ax5v])
                {
                    case Ex5H.LineTo:
                    case Ex5H.MoveTo:
                        return gx5i.GxLi[Dx52 + 1];
                    case Ex5H.CubicTo:
                        return gx5i.GxLi[Dx52 + 5];
                    case Ex5H.QuadTo:
                        return gx5i.GxLi[Dx52 + 3];
                    default:
                    case Ex5H.Close:
                        return 0.0;
                }
            }

            /// <summary>
            /// Gets the type and the endpoint of the current operation.
            /// </summary>
            /// <param name="coordinates">Receives the x and y coordinates of the endpoint.</param>
            /// <returns>The operation type.</returns>
            /// <remarks>
            /// For every operation type except <see cref="Ex5H.Close"/>, 2 coordinates are written to <paramref name="coordinates"/>.
            /// </remarks>
            /// <seealso cref="vx5Q"/>
            /// <seealso cref="GetCurrent(double[])"/>
            public Ex5H lx54([Fxfb] double[] coordinates)
            {
                if (coordinates == null)
                    throw new System.ArgumentNullException("coordinates");

                bx5Z();
                switch (gx5i.hxL6[Ax5v])
                {
                    case Ex5H.LineTo :
                        coordinates[0] = gx5i.GxLi[Dx52];
                        coordinates[1] = gx5i.GxLi[Dx52 + 1];
                        return Ex5H.LineTo;
                    case Ex5H.MoveTo :
                        coordinates[0] = gx5i.GxLi[Dx52];
                        coordinates[1] = gx5i.GxLi[Dx52 + 1];
                        return Ex5H.MoveTo;
                    case Ex5H.CubicTo :
                        coordinates[0] = gx5i.GxLi[Dx52 + 4];
                        coordinates[1] = gx5i.GxLi[Dx52 + 5];
                        return Ex5H.CubicTo;
                    case Ex5H.QuadTo :
                        coordinates[0] = gx5i.GxLi[Dx52 + 2];
                        coordinates[1] = gx5i.GxLi[Dx52 + 3];
                        return Ex5H.QuadTo;
                    default :
                    case Ex5H.Close:
                        return Ex5H.Close;
                }
            }
        }
        #endregion
    }
}
