/*
 * Builds and queries a path stored as two parallel growable arrays. hxL6 holds one Ex5H verb per
 * segment, with SxL2 in use. GxLi holds the coordinates, with dxLv in use: two per MoveTo or
 * LineTo, four per QuadTo, six per CubicTo and none per Close. Appending methods reserve room
 * through axdO, write the coordinates and then the verb, and bump KxLH on each change. WPF
 * geometry can be translated into these verbs and ranges copied from another instance, while PxdZ
 * and txdl walk both arrays in step, tracking the current point, to produce a flattened copy or a
 * bounding rectangle.
 */
namespace zxGs
{
    public sealed partial class dxfu : System.ICloneable
    {
        /// <summary>
        /// Appends every figure of geometry with transform applied. Only the first figure honours
        /// connect; later figures always start with Ixd0. When rxLO() holds, figures go straight
        /// into this instance and Transform is then called on this whole instance. Otherwise they
        /// are built in a scratch path, so Transform touches only the new segments before AxdR
        /// appends them.
        /// </summary>
        public void dxd8([Fxfb] System.Windows.Media.PathGeometry geometry, [Fxfb] HxlH transform, bool connect)
        {
            if (geometry == null)
            {
                throw new System.ArgumentNullException("geometry");
            }
            else if (transform == null)
            {
                throw new System.ArgumentNullException("transform");
            }
            else if (rxLO())
            {
                bool connectFigure = connect;
                foreach (System.Windows.Media.PathFigure figure in geometry.Figures)
                {
                    Rxda(figure, connectFigure);
                    connectFigure = false;
                }
                Transform(transform);
            }
            else
            {
                // 16 is only a starting capacity; axdO grows the arrays as segments are added.
                dxfu path = new dxfu(16);
                bool connectFigure = connect;
                foreach (System.Windows.Media.PathFigure figure in geometry.Figures)
                {
                    path.Rxda(figure, connectFigure);
                    connectFigure = false;
                }
                path.Transform(transform);
                AxdR(path, connect);
            }
        }

        /// <summary>
        /// Translates one WPF figure into verbs. With connect, the figure's start is joined to the
        /// current point by a line; otherwise the figure begins with Ixd0. Each known segment type
        /// maps to line, quadratic or cubic verbs. An unstroked segment is replaced by an Ixd0 to
        /// its end point, which breaks the outline.
        /// </summary>
        public void Rxda([Fxfb] System.Windows.Media.PathFigure figure, bool connect)
        {
            if (figure == null)
            {
                throw new System.ArgumentNullException("figure");
            }
            System.Windows.Point start = figure.StartPoint;
            if (connect)
            {
                // The comparison is exact, so a start that differs from the current point by any
                // rounding error still gets a short joining line.
                if (start.X != KxL5() || start.Y != yxLC())
                {
                    LineTo(start.X, start.Y);
                }
            }
            else
            {
                Ixd0(start.X, start.Y);
            }
            // Set once any segment is skipped as unstroked. After that, closing below uses an
            // explicit LineTo back to the figure's start instead of Close.
            bool interrupted = false;
            foreach (System.Windows.Media.PathSegment segment in figure.Segments)
            {
                if (segment is System.Windows.Media.LineSegment)
                {
                    System.Windows.Media.LineSegment line = (System.Windows.Media.LineSegment)segment;
                    System.Windows.Point point = line.Point;
                    if (segment.IsStroked)
                    {
                        LineTo(point.X, point.Y);
                    }
                    else
                    {
                        Ixd0(point.X, point.Y);
                        interrupted = true;
                    }
                }
                else if (segment is System.Windows.Media.PolyLineSegment)
                {
                    System.Windows.Media.PolyLineSegment polyLine = (System.Windows.Media.PolyLineSegment)segment;
                    if (segment.IsStroked)
                    {
                        // A stroked polyline turns each of its points into a separate LineTo.
                        foreach (System.Windows.Point point in polyLine.Points)
                        {
                            LineTo(point.X, point.Y);
                        }
                    }
                    else
                    {
                        // An unstroked polyline only moves to its last point; the points in
                        // between are dropped because nothing is drawn through them.
                        System.Windows.Media.PointCollection points = polyLine.Points;
                        System.Windows.Point last = points[points.Count - 1];
                        Ixd0(last.X, last.Y);
                        interrupted = true;
                    }
                }
                else if (segment is System.Windows.Media.BezierSegment)
                {
                    System.Windows.Media.BezierSegment bezier = (System.Windows.Media.BezierSegment)segment;
                    System.Windows.Point end = bezier.Point3;
                    if (segment.IsStroked)
                    {
                        // In WPF, Point1 and Point2 are the control points and Point3 is the end,
                        // which matches kxd9's argument order.
                        System.Windows.Point control2 = bezier.Point2;
                        System.Windows.Point control1 = bezier.Point1;
                        kxd9(control1.X, control1.Y, control2.X, control2.Y, end.X, end.Y);
                    }
                    else
                    {
                        Ixd0(end.X, end.Y);
                        interrupted = true;
                    }
                }
                else if (segment is System.Windows.Media.PolyBezierSegment)
                {
                    System.Windows.Media.PolyBezierSegment polyBezier = (System.Windows.Media.PolyBezierSegment)segment;
                    System.Windows.Media.PointCollection points = polyBezier.Points;
                    if (segment.IsStroked)
                    {
                        // Points are consumed in triples (control1, control2, end), one cubic per
                        // triple; for example, six points give two kxd9 calls.
                        for (int index = 0; index < points.Count;)
                        {
                            System.Windows.Point control1 = points[index++];
                            System.Windows.Point control2 = points[index++];
                            System.Windows.Point end = points[index++];
                            kxd9(control1.X, control1.Y, control2.X, control2.Y, end.X, end.Y);
                        }
                    }
                    else
                    {
                        System.Windows.Point last = points[points.Count - 1];
                        Ixd0(last.X, last.Y);
                        interrupted = true;
                    }
                }
                else if (segment is System.Windows.Media.QuadraticBezierSegment)
                {
                    System.Windows.Media.QuadraticBezierSegment quadratic = (System.Windows.Media.QuadraticBezierSegment)segment;
                    System.Windows.Point end = quadratic.Point2;
                    if (segment.IsStroked)
                    {
                        System.Windows.Point control = quadratic.Point1;
                        Lxdd(control.X, control.Y, end.X, end.Y);
                    }
                    else
                    {
                        Ixd0(end.X, end.Y);
                        interrupted = true;
                    }
                }
                else if (segment is System.Windows.Media.PolyQuadraticBezierSegment)
                {
                    System.Windows.Media.PolyQuadraticBezierSegment polyQuadratic = (System.Windows.Media.PolyQuadraticBezierSegment)segment;
                    System.Windows.Media.PointCollection points = polyQuadratic.Points;
                    if (segment.IsStroked)
                    {
                        // Points are consumed in pairs (control, end), one quadratic per pair.
                        for (int index = 0; index < points.Count;)
                        {
                            System.Windows.Point control = points[index++];
                            System.Windows.Point end = points[index++];
                            Lxdd(control.X, control.Y, end.X, end.Y);
                        }
                    }
                    else
                    {
                        System.Windows.Point last = points[points.Count - 1];
                        Ixd0(last.X, last.Y);
                        interrupted = true;
                    }
                }
                else if (segment.IsStroked)
                {
                    // Any other stroked segment type is wrapped in an open figure that starts at
                    // the current point and is flattened to within 0.5 units. It is then appended
                    // recursively with connect true. Because the flattened start equals the
                    // current point exactly, no joining line is added.
                    System.Windows.Media.PathFigure flattened = new System.Windows.Media.PathFigure(new System.Windows.Point(KxL5(), yxLC()), new System.Windows.Media.PathSegment[] { segment }, false).GetFlattenedPathFigure(0.5, System.Windows.Media.ToleranceType.Absolute);
                    Rxda(flattened, true);
                }
                else
                {
                    // An unstroked arc moves to its end point; any other unstroked type only marks
                    // the outline as broken.
                    if (segment is System.Windows.Media.ArcSegment)
                    {
                        System.Windows.Point end = ((System.Windows.Media.ArcSegment)segment).Point;
                        Ixd0(end.X, end.Y);
                    }
                    interrupted = true;
                }
            }
            if (figure.IsClosed)
            {
                if (interrupted)
                {
                    LineTo(start.X, start.Y);
                }
                else
                {
                    Close();
                }
            }
        }

        /// <summary>
        /// Appends segments of other from beginIndex up to, but not including, endIndex. beginIndex
        /// must name an existing segment, so nothing can be copied from an empty path, while
        /// endIndex may equal other's count. Coordinates carry no per-segment offsets, so the
        /// matching coordinate range is found by walking verbs from the start.
        /// </summary>
        public void exdf([Fxfb] dxfu other, int beginIndex, int endIndex, bool connect)
        {
            if (other == null)
            {
                throw new System.ArgumentNullException("other");
            }
            else if (beginIndex < 0)
            {
                throw new System.ArgumentOutOfRangeException("beginIndex");
            }
            else if (beginIndex >= other.SxL2)
            {
                throw new System.ArgumentOutOfRangeException("beginIndex");
            }
            else if (endIndex < 0)
            {
                throw new System.ArgumentOutOfRangeException("endIndex");
            }
            else if (endIndex > other.SxL2)
            {
                throw new System.ArgumentOutOfRangeException("endIndex");
            }
            else if (endIndex < beginIndex)
            {
                throw new System.ArgumentOutOfRangeException("endIndex");
            }
            int typeCount = endIndex - beginIndex;
            int coordinateIndex = 0;
            int index = 0;
            Ex5H[] types = other.hxL6;
            // Example: for verbs MoveTo, LineTo, CubicTo, Close with beginIndex 1 and endIndex 3,
            // this loop gives beginCoordinate 2. The next loop ends at 2 + 2 + 6 = 10, so 8
            // coordinates are copied.
            for (; index < beginIndex; index++)
            {
                switch (types[index])
                {
                    case Ex5H.MoveTo:
                    case Ex5H.LineTo:
                        coordinateIndex += 2;
                        break;
                    case Ex5H.QuadTo:
                        coordinateIndex += 4;
                        break;
                    case Ex5H.CubicTo:
                        coordinateIndex += 6;
                        break;
                    case Ex5H.Close:
                        break;
                }
            }
            int beginCoordinate = coordinateIndex;
            // Copying through the end needs no walk, because other.dxLv is already the total
            // coordinate count.
            if (endIndex == other.SxL2)
            {
                coordinateIndex = other.dxLv;
            }
            else
            {
                for (; index < endIndex; index++)
                {
                    switch (types[index])
                    {
                        case Ex5H.MoveTo:
                        case Ex5H.LineTo:
                            coordinateIndex += 2;
                            break;
                        case Ex5H.QuadTo:
                            coordinateIndex += 4;
                            break;
                        case Ex5H.CubicTo:
                            coordinateIndex += 6;
                            break;
                        case Ex5H.Close:
                            break;
                    }
                }
            }
            int endCoordinate = coordinateIndex;
            int coordinateCount = endCoordinate - beginCoordinate;
            KxLH++;
            // The <= test always leaves at least one free verb slot, and each grown array gets 10
            // spare slots.
            if (hxL6.Length <= SxL2 + typeCount)
            {
                Ex5H[] newTypes = new Ex5H[SxL2 + typeCount + 10];
                hxL6.CopyTo(newTypes, 0);
                hxL6 = newTypes;
            }
            if (GxLi.Length <= dxLv + coordinateCount)
            {
                double[] newCoordinates = new double[dxLv + coordinateCount + 10];
                GxLi.CopyTo(newCoordinates, 0);
                GxLi = newCoordinates;
            }
            System.Array.Copy(types, beginIndex, hxL6, SxL2, typeCount);
            // With connect and existing content, a leading MoveTo in the copied range becomes a
            // LineTo, which joins the copy to this path's last point.
            if ((SxL2 > 0 & connect) && hxL6[SxL2] == Ex5H.MoveTo)
            {
                hxL6[SxL2] = Ex5H.LineTo;
            }
            SxL2 += typeCount;
            System.Array.Copy(other.GxLi, beginCoordinate, GxLi, dxLv, coordinateCount);
            dxLv += coordinateCount;
        }

        /// <summary>
        /// Counts verbs, not coordinates or points.
        /// </summary>
        public int Count
        {
            get
            {
                return SxL2;
            }
        }

        /// <summary>
        /// Every appender follows the same order: reserve room with axdO, bump KxLH, write the
        /// coordinates, then write the verb. This keeps SxL2 and dxLv advancing together.
        /// </summary>
        public void LineTo(double x, double y)
        {
            axdO(2);
            KxLH++;
            GxLi[dxLv++] = x;
            GxLi[dxLv++] = y;
            hxL6[SxL2++] = Ex5H.LineTo;
        }

        public void LineTo([Fxfb] jxy3 point)
        {
            if (point == null)
            {
                throw new System.ArgumentNullException("point");
            }
            LineTo(point.X, point.Y);
        }

        public void LineTo(zaldaNia.Geometry.PointD point)
        {
            LineTo(point.X, point.Y);
        }

        /// <summary>
        /// Stores a quadratic as its control point followed by its end point: four coordinates
        /// under one QuadTo.
        /// </summary>
        public void Lxdd(double controlX, double controlY, double x, double y)
        {
            axdO(4);
            KxLH++;
            GxLi[dxLv++] = controlX;
            GxLi[dxLv++] = controlY;
            GxLi[dxLv++] = x;
            GxLi[dxLv++] = y;
            hxL6[SxL2++] = Ex5H.QuadTo;
        }

        /// <summary>
        /// The argument named center becomes the quadratic's control point.
        /// </summary>
        public void hxdL([Fxfb] jxy3 center, [Fxfb] jxy3 point)
        {
            if (center == null)
            {
                throw new System.ArgumentNullException("center");
            }
            else if (point == null)
            {
                throw new System.ArgumentNullException("point");
            }
            Lxdd(center.X, center.Y, point.X, point.Y);
        }

        /// <summary>
        /// As in hxdL, center is passed as the quadratic's control point.
        /// </summary>
        public void exdy(zaldaNia.Geometry.PointD center, zaldaNia.Geometry.PointD point)
        {
            Lxdd(center.X, center.Y, point.X, point.Y);
        }

        /// <summary>
        /// Returns a new path made only of Ixd0, LineTo and Close calls, with each curve replaced
        /// by line segments; this instance is left unchanged. x and y track the current point,
        /// because curves store only their controls and end. Close resets the current point to the
        /// latest MoveTo. An unknown verb value throws.
        /// </summary>
        [Fxfb]
        public dxfu PxdZ(double flatness)
        {
            dxfu result = new dxfu(SxL2 + 16);
            double x = 0, y = 0, startX = 0, startY = 0;
            int coordinate = 0;
            for (int index = 0; index < SxL2; index++)
            {
                switch (hxL6[index])
                {
                    case Ex5H.MoveTo:
                        x = startX = GxLi[coordinate++];
                        y = startY = GxLi[coordinate++];
                        result.Ixd0(x, y);
                        break;
                    case Ex5H.LineTo:
                        result.LineTo(x = GxLi[coordinate++], y = GxLi[coordinate++]);
                        break;
                    case Ex5H.QuadTo:
                    {
                        double x0 = x, y0 = y, controlX = GxLi[coordinate++], controlY = GxLi[coordinate++];
                        // The quadratic is raised to an equivalent cubic: each new control lies
                        // two thirds of the way from an end point to the quadratic control.
                        // Example: ends 0 and 3 with control 3 give cubic controls 2 and 3.
                        double c1x = x0 * .33333333 + controlX * .66666666, c1y = y0 * .33333333 + controlY * .66666666;
                        double x3 = x = GxLi[coordinate++], y3 = y = GxLi[coordinate++];
                        double c2x = x3 * .33333333 + controlX * .66666666, c2y = y3 * .33333333 + controlY * .66666666;
                        // Quadratics get subdivision depth 8 and cubics 10. Exd5 emits only
                        // interior points, so the curve's end is added by the LineTo that follows.
                        Exd5(x0, y0, c1x, c1y, c2x, c2y, x3, y3, flatness, 8, result);
                        result.LineTo(x3, y3);
                        break;
                    }
                    case Ex5H.CubicTo:
                    {
                        double x0 = x, y0 = y;
                        double c1x = GxLi[coordinate++], c1y = GxLi[coordinate++], c2x = GxLi[coordinate++], c2y = GxLi[coordinate++];
                        double x3 = x = GxLi[coordinate++], y3 = y = GxLi[coordinate++];
                        Exd5(x0, y0, c1x, c1y, c2x, c2y, x3, y3, flatness, 10, result);
                        result.LineTo(x3, y3);
                        break;
                    }
                    case Ex5H.Close:
                        result.Close();
                        x = startX;
                        y = startY;
                        break;
                    default:
                        throw new System.Exception("Bad type!");
                }
            }
            return result;
        }

        /// <summary>
        /// Computes the path's bounding rectangle, accumulating into an SxoS through mxor. With
        /// flatness 0, curve extrema are found exactly. Any other value bounds curves by
        /// subdivision with rxd4 at depth 8, after raising quadratics to cubics. A curve is
        /// examined further only when mxor.QxoU returns false for a control point; this relies on a
        /// Bézier curve lying within the hull of its control points.
        /// </summary>
        private zaldaNia.Geometry.RectD txdl(double flatness)
        {
            // Every point, including the first, goes through mxor.exoF, so this starting SxoS
            // decides what an empty path yields from mxor.cxoI.
            SxoS bounds = new SxoS(0, 0, -1, -1);
            double x = 0, y = 0, startX = 0, startY = 0;
            int coordinate = 0;
            for (int index = 0; index < SxL2; index++)
            {
                switch (hxL6[index])
                {
                    case Ex5H.MoveTo:
                        x = startX = GxLi[coordinate++];
                        y = startY = GxLi[coordinate++];
                        mxor.exoF(bounds, x, y);
                        break;
                    case Ex5H.LineTo:
                        x = GxLi[coordinate++];
                        y = GxLi[coordinate++];
                        mxor.exoF(bounds, x, y);
                        break;
                    case Ex5H.QuadTo:
                    {
                        double x0 = x, y0 = y, controlX = GxLi[coordinate++], controlY = GxLi[coordinate++];
                        x = GxLi[coordinate++];
                        y = GxLi[coordinate++];
                        // The end point is added before the control check, so the check runs
                        // against bounds that already hold both ends of the curve.
                        mxor.exoF(bounds, x, y);
                        if (flatness == 0)
                        {
                            if (!mxor.QxoU(bounds, new zaldaNia.Geometry.PointD(controlX, controlY)))
                            {
                                Dxdo(x0, y0, controlX, controlY, x, y, bounds);
                            }
                        }
                        else
                        {
                            double c1x = x0 * 0.33333333 + controlX * 0.66666666;
                            double c1y = y0 * 0.33333333 + controlY * 0.66666666;
                            double c2x = x * 0.33333333 + controlX * 0.66666666;
                            double c2y = y * 0.33333333 + controlY * 0.66666666;
                            if (!mxor.QxoU(bounds, new zaldaNia.Geometry.PointD(c1x, c1y)) || !mxor.QxoU(bounds, new zaldaNia.Geometry.PointD(c2x, c2y)))
                            {
                                rxd4(x0, y0, c1x, c1y, c2x, c2y, x, y, flatness, 8, bounds);
                            }
                        }
                        break;
                    }
                    case Ex5H.CubicTo:
                    {
                        double x0 = x, y0 = y;
                        double c1x = GxLi[coordinate++], c1y = GxLi[coordinate++], c2x = GxLi[coordinate++], c2y = GxLi[coordinate++];
                        x = GxLi[coordinate++];
                        y = GxLi[coordinate++];
                        mxor.exoF(bounds, x, y);
                        if (!mxor.QxoU(bounds, new zaldaNia.Geometry.PointD(c1x, c1y)) || !mxor.QxoU(bounds, new zaldaNia.Geometry.PointD(c2x, c2y)))
                        {
                            if (flatness == 0)
                            {
                                qxdr(x0, y0, c1x, c1y, c2x, c2y, x, y, bounds);
                            }
                            else
                            {
                                rxd4(x0, y0, c1x, c1y, c2x, c2y, x, y, flatness, 8, bounds);
                            }
                        }
                        break;
                    }
                    // Close adds no point; it only moves the current point back to the subpath
                    // start, so the next curve begins there.
                    case Ex5H.Close:
                        x = startX;
                        y = startY;
                        break;
                    default:
                        throw new System.Exception("Bad type!");
                }
            }
            return mxor.cxoI(bounds);
        }

        /// <summary>
        /// Adds the x and y extrema of a cubic to bounds. Per axis, the derivative divided by 3 is
        /// a*t^2 + b*t + c, solved by the quadratic formula, or as a linear equation when a is 0.
        /// Each root sets one bit in roots: bits 0-1 for x, bits 2-3 for y. Only roots with t in
        /// [0, 1] are evaluated.
        /// </summary>
        private static void qxdr(double x0, double y0, double x1, double y1, double x2, double y2, double x3, double y3, SxoS bounds)
        {
            double ax = -x0 + 3 * x1 - 3 * x2 + x3;
            double ay = -y0 + 3 * y1 - 3 * y2 + y3;
            double bx = 2 * (x0 - 2 * x1 + x2);
            double by = 2 * (y0 - 2 * y1 + y2);
            double cx = -x0 + x1;
            double cy = -y0 + y1;
            int roots = 0;
            double tx1 = 0, tx2 = 0, ty1 = 0, ty2 = 0;
            // Example: x coordinates 0, 3, 3, 0 give a = 0, b = -6 and c = 3, so the linear branch
            // yields t = 0.5 and x = 2.25. A negative discriminant means that axis has no turning
            // point.
            if (ax != 0)
            {
                double discriminant = bx * bx - 4 * ax * cx;
                if (discriminant >= 0)
                {
                    double root = System.Math.Sqrt(discriminant);
                    tx1 = (-bx + root) / (2 * ax);
                    tx2 = (-bx - root) / (2 * ax);
                    roots |= 1;
                    roots |= 2;
                }
            }
            else if (bx != 0)
            {
                tx1 = -cx / bx;
                roots |= 1;
            }
            if (ay != 0)
            {
                double discriminant = by * by - 4 * ay * cy;
                if (discriminant >= 0)
                {
                    double root = System.Math.Sqrt(discriminant);
                    ty1 = (-by + root) / (2 * ay);
                    ty2 = (-by - root) / (2 * ay);
                    roots |= 4;
                    roots |= 8;
                }
            }
            else if (by != 0)
            {
                ty1 = -cy / by;
                roots |= 4;
            }
            for (int index = 0; index < 4; index++)
            {
                if ((roots & (1 << index)) != 0)
                {
                    double t;
                    switch (index)
                    {
                        case 0:
                            t = tx1;
                            break;
                        case 1:
                            t = tx2;
                            break;
                        case 2:
                            t = ty1;
                            break;
                        default:
                            t = ty2;
                            break;
                    }
                    // Roots outside [0, 1] lie beyond the segment, and its end points were already
                    // added by txdl.
                    if (t >= 0 && t <= 1)
                    {
                        double s = 1 - t;
                        double px = s * s * s * x0 + 3 * s * s * t * x1 + 3 * s * t * t * x2 + t * t * t * x3;
                        double py = s * s * s * y0 + 3 * s * s * t * y1 + 3 * s * t * t * y2 + t * t * t * y3;
                        mxor.exoF(bounds, px, py);
                    }
                }
            }
        }

        /// <summary>
        /// Adds the extrema of a quadratic to bounds: per axis, the derivative is zero at t = -b/a,
        /// kept only within [0, 1]. Example: x coordinates 0, 4, 0 give a = -8, b = 4, t = 0.5 and
        /// x = 2. Both coordinates of each turning point are added.
        /// </summary>
        private static void Dxdo(double x0, double y0, double x1, double y1, double x2, double y2, SxoS bounds)
        {
            double ax = x0 - 2 * x1 + x2;
            double ay = y0 - 2 * y1 + y2;
            double bx = x1 - x0;
            double by = y1 - y0;
            if (ax != 0)
            {
                double t = -bx / ax;
                if (0 <= t && t <= 1)
                {
                    double s = 1 - t;
                    double px = s * s * x0 + 2 * s * t * x1 + t * t * x2;
                    double py = s * s * y0 + 2 * s * t * y1 + t * t * y2;
                    mxor.exoF(bounds, px, py);
                }
            }
            if (ay != 0)
            {
                double t = -by / ay;
                if (0 <= t && t <= 1)
                {
                    double s = 1 - t;
                    double px = s * s * x0 + 2 * s * t * x1 + t * t * x2;
                    double py = s * s * y0 + 2 * s * t * y1 + t * t * y2;
                    mxor.exoF(bounds, px, py);
                }
            }
        }

        /// <summary>
        /// Flattens a cubic by de Casteljau subdivision at t = 0.5, appending LineTo calls to path.
        /// An accepted piece emits only its midpoint, not its end, so callers append the curve's
        /// end themselves.
        /// </summary>
        internal static void Exd5(double x0, double y0, double x1, double y1, double x2, double y2, double x3, double y3, double flatness, int depth, dxfu path)
        {
            // depth counts down, and a call proceeds while depth was at least 0, so depth 8 allows
            // nine levels of splitting. A piece still not flat at depth 0 recurses into calls that
            // emit nothing.
            if (depth-- >= 0)
            {
                double x01 = (x0 + x1) * .5, y01 = (y0 + y1) * .5;
                double x12 = (x1 + x2) * .5, y12 = (y1 + y2) * .5;
                double x23 = (x2 + x3) * .5, y23 = (y2 + y3) * .5;
                double x012 = (x01 + x12) * .5, y012 = (y01 + y12) * .5;
                double x123 = (x12 + x23) * .5, y123 = (y12 + y23) * .5;
                double midX = (x012 + x123) * .5, midY = (y012 + y123) * .5;
                double dx = x3 - x0, dy = y3 - y0;
                // Each cross product equals a control point's distance from the chord times the
                // chord length. That length cancels against dx*dx + dy*dy, so the test compares
                // the squared sum of both distances with flatness. For example, flatness 0.25
                // accepts a piece whose distances sum to less than 0.5.
                double distance1 = System.Math.Abs((x1 - x3) * dy - (y1 - y3) * dx);
                double distance2 = System.Math.Abs((x2 - x3) * dy - (y2 - y3) * dx);
                // A zero-length chord makes both sides 0, so the test fails and splitting
                // continues until depth runs out.
                if ((distance1 + distance2) * (distance1 + distance2) < flatness * (dx * dx + dy * dy))
                {
                    path.LineTo(midX, midY);
                    return;
                }
                Exd5(x0, y0, x01, y01, x012, y012, midX, midY, flatness, depth, path);
                Exd5(midX, midY, x123, y123, x23, y23, x3, y3, flatness, depth, path);
            }
        }

        /// <summary>
        /// Bounds a cubic by subdivision. Each level adds its midpoint to bounds and stops once the
        /// piece passes the same flatness test as Exd5. It recurses only into a half that has an
        /// inner control point for which mxor.QxoU returns false. When depth runs out, the piece's
        /// end points are added instead.
        /// </summary>
        internal static void rxd4(double x0, double y0, double x1, double y1, double x2, double y2, double x3, double y3, double flatness, int depth, SxoS bounds)
        {
            if (depth-- >= 0)
            {
                double x01 = (x0 + x1) * .5, y01 = (y0 + y1) * .5;
                double x12 = (x1 + x2) * .5, y12 = (y1 + y2) * .5;
                double x23 = (x2 + x3) * .5, y23 = (y2 + y3) * .5;
                double x012 = (x01 + x12) * .5, y012 = (y01 + y12) * .5;
                double x123 = (x12 + x23) * .5, y123 = (y12 + y23) * .5;
                double midX = (x012 + x123) * .5, midY = (y012 + y123) * .5;
                double dx = x3 - x0, dy = y3 - y0;
                double distance1 = System.Math.Abs((x1 - x3) * dy - (y1 - y3) * dx);
                double distance2 = System.Math.Abs((x2 - x3) * dy - (y2 - y3) * dx);
                mxor.exoF(bounds, midX, midY);
                if ((distance1 + distance2) * (distance1 + distance2) < flatness * (dx * dx + dy * dy))
                {
                    return;
                }
                // The left half's inner controls are (x01, y01) and (x012, y012); the right half's
                // are (x123, y123) and (x23, y23).
                if (!mxor.QxoU(bounds, new zaldaNia.Geometry.PointD(x01, y01)) || !mxor.QxoU(bounds, new zaldaNia.Geometry.PointD(x012, y012)))
                {
                    rxd4(x0, y0, x01, y01, x012, y012, midX, midY, flatness, depth, bounds);
                }
                if (!mxor.QxoU(bounds, new zaldaNia.Geometry.PointD(x123, y123)) || !mxor.QxoU(bounds, new zaldaNia.Geometry.PointD(x23, y23)))
                {
                    rxd4(midX, midY, x123, y123, x23, y23, x3, y3, flatness, depth, bounds);
                }
            }
            else
            {
                mxor.exoF(bounds, x0, y0);
                mxor.exoF(bounds, x3, y3);
            }
        }

        /// <summary>
        /// Stores a cubic as two control points followed by its end: six coordinates under one
        /// CubicTo.
        /// </summary>
        public void kxd9(double c1x, double c1y, double c2x, double c2y, double x, double y)
        {
            axdO(6);
            KxLH++;
            GxLi[dxLv++] = c1x;
            GxLi[dxLv++] = c1y;
            GxLi[dxLv++] = c2x;
            GxLi[dxLv++] = c2y;
            GxLi[dxLv++] = x;
            GxLi[dxLv++] = y;
            hxL6[SxL2++] = Ex5H.CubicTo;
        }

        public void xxdQ(zaldaNia.Geometry.PointD c1, zaldaNia.Geometry.PointD c2, zaldaNia.Geometry.PointD end)
        {
            kxd9(c1.X, c1.Y, c2.X, c2.Y, end.X, end.Y);
        }

        public void NxdC([Fxfb] jxy3 c1, [Fxfb] jxy3 c2, [Fxfb] jxy3 end)
        {
            if (c1 == null)
            {
                throw new System.ArgumentNullException("c1");
            }
            else if (c2 == null)
            {
                throw new System.ArgumentNullException("c2");
            }
            else if (end == null)
            {
                throw new System.ArgumentNullException("end");
            }
            kxd9(c1.X, c1.Y, c2.X, c2.Y, end.X, end.Y);
        }

        /// <summary>
        /// Reserves only a verb slot, because Close stores no coordinates.
        /// </summary>
        public void Close()
        {
            axdO(0);
            KxLH++;
            hxL6[SxL2++] = Ex5H.Close;
        }

        /// <summary>
        /// Constructs a new kx5y over this instance on every call.
        /// </summary>
        [Fxfb]
        public kx5y wxdq()
        {
            return new kx5y(this);
        }

        /// <summary>
        /// Ensures room for one more verb and coordinateCount more coordinates. Each array grows to
        /// twice its length plus 10, which always covers a single append because one verb uses at
        /// most 6 coordinates. For example, an empty coordinate array becomes 10 long.
        /// </summary>
        internal void axdO(int coordinateCount)
        {
            if (hxL6.Length <= SxL2)
            {
                Ex5H[] newTypes = new Ex5H[hxL6.Length * 2 + 10];
                hxL6.CopyTo(newTypes, 0);
                hxL6 = newTypes;
            }
            if (GxLi.Length < dxLv + coordinateCount)
            {
                double[] newCoordinates = new double[GxLi.Length * 2 + 10];
                GxLi.CopyTo(newCoordinates, 0);
                GxLi = newCoordinates;
            }
        }

        /// <summary>
        /// Empties the path by resetting both counts. The arrays keep their size, and old contents
        /// are overwritten by later appends. KxLH still advances, as for any other change.
        /// </summary>
        public void gxd7()
        {
            SxL2 = 0;
            dxLv = 0;
            KxLH++;
        }

        /// <summary>
        /// Returns whatever point NxdJ writes for ratio, ignoring both NxdJ's result and the
        /// tangent.
        /// </summary>
        public zaldaNia.Geometry.PointD SxdU(double ratio)
        {
            zaldaNia.Geometry.PointD point;
            zaldaNia.Geometry.PointD tangent;
            NxdJ(ratio, out point, out tangent);
            return point;
        }

        /// <summary>
        /// Returns null when NxdJ returns false; otherwise pairs the point with its tangent in a
        /// p3Ts.
        /// </summary>
        public System.Nullable<p3Ts> LxdN(double ratio)
        {
            zaldaNia.Geometry.PointD point;
            zaldaNia.Geometry.PointD tangent;
            if (!NxdJ(ratio, out point, out tangent))
            {
                return null;
            }
            return new p3Ts(point, tangent);
        }
    }
}
