namespace zaldaNia.Canvas.Drawing
{
  using System;
  using System.ComponentModel;
  using System.Windows;
  using System.Windows.Media;
  using System.Windows.Shapes;
  using zaldaNia.Canvas.Geometry;
  using zaldaNia.Canvas.Geometry.Structs;
  using zaldaNia.Support.Extensions;
  using zaldaNia.Support.Windows;
  using Point = System.Windows.Point;
  using Rectangle = System.Windows.Shapes.Rectangle;

  /// <summary>
  /// Defines a geometric object or graphic figure from primitive lines and curves.
  /// </summary>
  /// <remarks>
  /// <para>
  /// The <see cref="GeometryPath"/> class is used to define drawing operations as
  /// a sequence of primitive geometric operations such as subpaths, lines, and
  /// curves. A path may consist of several subpaths which are sequences of curve segments
  /// that need not be connected.
  /// </para>
  /// <para>
  /// A path can be filled, outlined (stroked), or used to set the clipping region.
  /// </para>
  /// </remarks>
  [TypeConverter(typeof(GeometryPathConverter))]
  public class GeometryPath : ICloneable, IEquatable<GeometryPath>, IPathBuilder
  {
    /// <summary>
    /// Segment codes stored in types[]. Each one uses a fixed number of entries in coords[]: MOVETO
    /// and LINETO use 2, QUADTO uses 4, CUBICTO uses 6 and CLOSE uses none. Every walk over the
    /// path advances its coordinate index by these counts.
    /// </summary>
    private const byte SEG_MOVETO = 0;
    private const byte SEG_LINETO = 1;
    private const byte SEG_QUADTO = 2;
    private const byte SEG_CUBICTO = 3;
    private const byte SEG_CLOSE = 4;

    /// <summary>
    /// The coordinates of the path segments.
    /// </summary>
    private float[] coords;
    /// <summary>
    /// The types of the path segments.
    /// </summary>
    private byte[] types;
    /// <summary> How many entries of the coords[] array are in use. </summary>
    private int numCoords;
    /// <summary>
    /// How many entries of the types[] array are in use.
    /// </summary>
    private int numTypes;
    /// <summary> Modification counter used to detect changes to the path while a cursor is in use. </summary>
    private int modified;

    /// <summary>
    /// Creates a new, empty <see cref="GeometryPath"/> object.
    /// </summary>
    public GeometryPath() : this(32)
    {
    }

    /// <summary>
    /// Creates a new <see cref="GeometryPath"/> object with a capacity of (capacity * 2) coordinates.
    /// </summary>
    /// <param name="capacity">The initial capacity.</param>
    public GeometryPath(int capacity) : this(capacity * 2, capacity + 1)
    {
    }

    /// <summary>
    /// Creates a new <see cref="GeometryPath"/> object with the specified initial capacities.
    /// </summary>
    /// <param name="coordSize">The initial size of the coordinates array.</param>
    /// <param name="typeSize">The initial size of the segment type array.</param>
    private GeometryPath(int coordSize, int typeSize)
    {
      // The arrays may be longer than the data they hold. Only the first numCoords and numTypes
      // entries are meaningful, and every loop is bounded by those counters rather than by the
      // array length.
      coords = new float[coordSize];
      types = new byte[typeSize];
    }

    /// <summary>
    /// Checks if a given path is identical to this one.
    /// </summary>
    /// <param name="path">The path to check.</param>
    /// <returns>true, if path is identical to this one.</returns>
    bool IEquatable<GeometryPath>.Equals(GeometryPath path)
    {
      if (path == this)
        return true;

      if (path == null)
        return false;

      // Only the used entries are compared, so two paths with different spare capacity can still
      // be equal.
      var numc = path.numCoords;
      var numt = path.numTypes;

      if (numc != this.numCoords)
          return false;

      if (numt != this.numTypes)
          return false;

      var c1 = this.coords;
      var c2 = path.coords;
      for (var i = 0; i < numc; i++)
        if (c1[i] != c2[i])
          return false;

      var t1 = this.types;
      var t2 = path.types;
      for (var i = 0; i < numt; i++)
        if (t1[i] != t2[i])
          return false;

      return true;
    }

    /// <summary>
    /// Gets the x-coordinate of the current point in this <see cref="GeometryPath"/> object.
    /// </summary>
    /// <seealso cref="LastY"/>
    public double LastX
    {
      get
      {
        // After a Close, or on an empty path, the result falls back to 0 instead of the subpath's
        // start point.
        if (numTypes > 0)
          switch (types[numTypes - 1])
          {
            case SEG_MOVETO:
            case SEG_LINETO:
            case SEG_QUADTO:
            case SEG_CUBICTO:
              // The end point of every segment kind except CLOSE is the last coordinate pair
              // written, so the final two entries of coords[] always hold it.
              return coords[numCoords - 2];
            case SEG_CLOSE:
              break;
          }
        return 0;
      }
    }

    /// <summary>
    /// Gets the y-coordinate of the current point in this <see cref="GeometryPath"/> object.
    /// </summary>
    /// <seealso cref="LastX"/>
    public double LastY
    {
      get
      {
        if (numTypes > 0)
          switch (types[numTypes - 1])
          {
            case SEG_MOVETO:
            case SEG_LINETO:
            case SEG_QUADTO:
            case SEG_CUBICTO:
              return coords[numCoords - 1];
            case SEG_CLOSE:
              break;
          }
        return 0;
      }
    }

    /// <summary>
    /// Gets the current endpoint of the path.
    /// </summary>
    /// <seealso cref="LastX"/>
    /// <seealso cref="LastY"/>
    public zaldaNia.Canvas.Geometry.Structs.PointD LastCoordinate
    {
      get
      {
        // For the same reason as LastX, a trailing Close yields the origin rather than the start
        // point of the closed subpath.
        if (numTypes > 0)
          switch (types[numTypes - 1])
          {
            case SEG_MOVETO:
            case SEG_LINETO:
            case SEG_QUADTO:
            case SEG_CUBICTO:
              return new zaldaNia.Canvas.Geometry.Structs.PointD(coords[numCoords - 2], coords[numCoords - 1]);
            case SEG_CLOSE:
              break;
          }
        return zaldaNia.Canvas.Geometry.Structs.PointD.Origin;
      }
    }


    /// <summary>
    /// Computes the distance along the given ray to the nearest intersection with the path.
    /// </summary>
    /// <param name="anchor">The starting point of the ray.</param>
    /// <param name="direction">The direction vector of the ray.</param>
    /// <returns>The ray parameter of the nearest intersection, or <see cref="double.PositiveInfinity"/> if there is none.</returns>
    public double GetRayIntersectionDistance(zaldaNia.Canvas.Geometry.Structs.PointD anchor, zaldaNia.Canvas.Geometry.Structs.PointD direction)
    {
      // The default precision is 0.5, matching the other hit tests in this class.
      return GetRayIntersectionDistance(anchor, direction, 0.5);
    }

    /// <summary>
    /// Computes the distance along the given ray to the nearest intersection with the path.
    /// </summary>
    /// <param name="anchor">The start point of the ray.</param>
    /// <param name="direction">The direction of the ray.</param>
    /// <param name="eps">Precision of the approximation for curved segments.</param>
    /// <returns>The ray parameter of the nearest intersection, or <see cref="double.PositiveInfinity"/> if there is none.</returns>
    public double GetRayIntersectionDistance(zaldaNia.Canvas.Geometry.Structs.PointD anchor, zaldaNia.Canvas.Geometry.Structs.PointD direction, double eps)
    {
      double ax = anchor.X;
      double ay = anchor.Y;
      double dx = direction.X;
      double dy = direction.Y;

      // i walks coords[] and j walks types[]. The two indices advance at different rates and must
      // stay in step through every case.
      int i = 0;
      double curx = 0;
      double cury = 0;
      double movx = 0;
      double movy = 0;
      double minDist = double.PositiveInfinity;

      for (int j = 0; j < numTypes; j++)
      {
        double cDist;
        switch (types[j])
        {
          // Handle the closing line.
          case SEG_CLOSE:
            // The closing line runs from the current point back to the last MoveTo. Assigning curx
            // and cury inside the argument list moves the current point there after the old values
            // have been passed in.
            if ((cDist = GetRayParameter(curx, cury, curx = movx, cury = movy, ax, ay, dx, dy)) < minDist)
              minDist = cDist;
            break;
          // Handle arbitrary curves by recursing.
          case SEG_CUBICTO:
            double zx = curx;
            double zy = cury;
            double p0x = coords[i++];
            double p0y = coords[i++];
            double p1x = coords[i++];
            double p1y = coords[i++];
            double qx = curx = coords[i++];
            double qy = cury = coords[i++];
            // The recursion depth is 10, so one cubic is split into at most 2^11 pieces before it
            // is treated as a line.
            double dist = GetCubicRayDistance(zx, zy, p0x, p0y, p1x, p1y, qx, qy, ax, ay, dx, dy, 10, eps);
            if (dist < minDist)
              minDist = dist;
            break;
          // Handle single points.
          case SEG_MOVETO:
            curx = movx = coords[i++];
            cury = movy = coords[i++];
            break;
          // Handle lines.
          case SEG_LINETO:
            // C# evaluates arguments left to right, so the old current point is passed as the
            // start before the new coordinates are read and assigned.
            if ((cDist = GetRayParameter(curx, cury, curx = coords[i++], cury = coords[i++], ax, ay, dx, dy)) < minDist)
              minDist = cDist;
            break;
          // We don't do quadratic curves.
          // Convert to cubic ones and handle them as well.
          case SEG_QUADTO:
            double qax = curx;
            double qay = cury;
            double q1x = coords[i++];
            double q1y = coords[i++];
            // The quadratic is raised to an exact cubic: each inner control point lies two thirds
            // of the way from an end point toward the quadratic control point. For example, start
            // (0,0), control (3,0) and end (3,3) give c1 = (2,0) and c2 = (3,2).
            double cx1 = qax * 0.33333333 + q1x * 0.66666666;
            double cy1 = qay * 0.33333333 + q1y * 0.66666666;
            double cx2 = curx = coords[i++];
            double cy2 = cury = coords[i++];
            double cx = cx2 * 0.33333333 + q1x * 0.66666666;
            double cy = cy2 * 0.33333333 + q1y * 0.66666666;
            double dist2 = GetCubicRayDistance(qax, qay, cx1, cy1, cx, cy, cx2, cy2, ax, ay, dx, dy, 10, eps);
            if (dist2 < minDist)
              minDist = dist2;
            break;
          default:
            // Any type code outside 0 to 4 means coords[] and types[] are out of step, so the walk
            // stops instead of reading wrong coordinates.
            throw new Exception("Bad type!");
        }
      }
      return minDist;
    }

    /// <summary>
    /// Renders the outline with the given pen and/or fills the geometry defined by this <see cref="GeometryPath"/>.
    /// </summary>
    /// <param name="g">The drawing context.</param>
    /// <param name="brush">The current interior brush, or <see langword="null"/>.</param>
    /// <param name="pen">The current outline pen, or <see langword="null"/>.</param>
    /// <remarks>
    /// <para>
    /// If the brush is <see langword="null"/>, only the outline is rendered.
    /// If the pen is <see langword="null"/>, only the interior is filled.
    /// Passing both as <see langword="null"/> results in no operation.
    /// </para>
    /// </remarks>
    public void Render(DrawingContext g, Brush brush, Pen pen)
    {
      // With neither brush nor pen there is nothing to draw, so no geometry is built.
      if (brush != null || pen != null)
        g.DrawGeometry(brush, pen, CreatePathGeometry());
    }

    /// <summary>
    /// Creates a <see cref="Path"/> that renders the outline with the given pen and/or fills the geometry defined by this <see cref="GeometryPath"/>.
    /// </summary>
    /// <param name="brush">The interior brush.</param>
    /// <param name="pen">The outline pen.</param>
    /// <param name="matrix">The transformation matrix.</param>
    /// <param name="fillMode">The fill mode.</param>
    /// <returns>a new Path</returns>
    public virtual Path CreatePath(Brush brush, Pen pen, Matrix2D matrix, ClosedFigureFillMode fillMode)
    {
      if (brush != null || pen != null)
      {
        var p = new Path();
        ConfigurePath(p, brush, pen, matrix, fillMode);
        return p;
      }
      // An empty Path is still returned, so callers always receive a non-null element.
      return new Path();
    }

    /// <summary>
    /// Updates the specified <see cref="Path"/> to render the path by the given pen or brush.
    /// </summary>
    /// <param name="path">The path.</param>
    /// <param name="brush">The brush.</param>
    /// <param name="pen">The pen.</param>
    /// <param name="matrix">The matrix.</param>
    /// <param name="fillMode">The fill mode.</param>
    public virtual void ConfigurePath(Path path, Brush brush, Pen pen, Matrix2D matrix, ClosedFigureFillMode fillMode)
    {
      path.Stretch= Stretch.None;
      path.Data = ToGeometry(matrix, fillMode);
      path.ClipToBounds = false;
      path.Fill = brush;

      WindowsExtensions.ApplyPen(path, pen);

      // The huge bounds and the one-pixel minimum size keep the Path element from clipping or
      // collapsing the geometry, whose coordinates are absolute.
      WindowsExtensions.SetBounds(path, new Rect(0, 0, double.MaxValue, double.MaxValue));
      path.MinWidth = path.MinHeight = 1;
    }

    /// <summary>
    /// Creates the <see cref="Geometry"/> of this path.
    /// </summary>
    /// <param name="fillMode">The fill mode.</param>
    /// <returns> a new Geometry</returns>
    public virtual Geometry ToGeometry(ClosedFigureFillMode fillMode)
    {
      // j indexes coords[] and is advanced only by cases that consume coordinates. i indexes
      // types[] and may be advanced ahead inside a case when several LINETOs are folded together.
      var result = new PathGeometry();
      PathFigure current = null;
      var j = 0;
      for (var i = 0; i < numTypes; i++)
      {
        var type = types[i];
        switch (type)
        {
          case SEG_CLOSE:
            // CLOSE itself emits nothing. Closing is expressed through PathFigure.IsClosed, which
            // the look-ahead in the MOVETO case sets.
            continue;
          case SEG_MOVETO:
            var closed = false;
            var hasCurves = false;
            int remainingCoords = 0;
            // This scans the rest of the subpath up to the next MOVETO or CLOSE. It counts the
            // LINETOs and notes whether any curve occurs, because a figure made only of lines can
            // be emitted as one PolyLineSegment.
            for (var k = i + 1; k < numTypes; k++)
            {
              if(types[k] == SEG_LINETO)
                remainingCoords++;
              else if (types[k] == SEG_MOVETO)
                break;
              else if(types[k] == SEG_CLOSE)
              {
                closed = true;
                break;
              }
              else
              {
                hasCurves = true;
              }
            }
            result.Figures.Add(current = new PathFigure());
            // Filling depends on the mode: Always fills every figure, and FillClosedFigures fills
            // only figures that end in a CLOSE.
            current.IsFilled = fillMode == ClosedFigureFillMode.Always || (closed && fillMode == ClosedFigureFillMode.FillClosedFigures);
            current.IsClosed = closed;
            current.StartPoint = new System.Windows.Point(coords[j++], coords[j++]);
            // When the figure is all lines, the lines are consumed here and i is moved past them,
            // so the outer loop does not emit them a second time. A single line is left to the
            // LINETO case.
            if (remainingCoords > 1 && !hasCurves)
            {
              var ps = new PolyLineSegment();
              for (var k = 0; k < remainingCoords; k++)
              {
                ps.Points.Add(new System.Windows.Point(coords[j++], coords[j++]));
                // Advancing i marks each folded LINETO as already handled.
                i++;
              }
              current.Segments.Add(ps);
            }
            break;
          case SEG_QUADTO:
            QuadraticBezierSegment qps = new QuadraticBezierSegment();
            qps.Point1 = new System.Windows.Point(coords[j++], coords[j++]);
            qps.Point2 = new System.Windows.Point(coords[j++], coords[j++]);
            current.Segments.Add(qps);
            break;
          case SEG_CUBICTO:
            var cps = new BezierSegment();
            cps.Point1 = new System.Windows.Point(coords[j++], coords[j++]);
            cps.Point2 = new System.Windows.Point(coords[j++], coords[j++]);
            cps.Point3 = new System.Windows.Point(coords[j++], coords[j++]);
            current.Segments.Add(cps);
            break;
          case SEG_LINETO:
            // Counts this LINETO plus the LINETOs directly after it. For example, three LINETOs in
            // a row give numPoints = 3 and one PolyLineSegment.
            var numPoints = 1;
            for (var k = i + 1; k < numTypes; k++)
            {
              if (types[k] != SEG_LINETO) break;
              numPoints++;
            }
            if (numPoints > 1)
            {
              // The inner loop adds 1 to i per point, including the current one, so i is first
              // stepped back to end up on the last folded LINETO.
              i--; // Don't skip another segment in the loop.
              var ps = new PolyLineSegment();
              for (var k = 0; k < numPoints; k++)
              {
                ps.Points.Add(new System.Windows.Point(coords[j++], coords[j++]));
                i++;
              }
              current.Segments.Add(ps);
            }
            else
            {
              var ls = new LineSegment();
              ls.Point = new System.Windows.Point(coords[j++], coords[j++]);
              current.Segments.Add(ls);
            }
            break;
        }
      }
      return result;
    }

    /// <summary>
    /// Creates the <see cref="Geometry"/> of this path.
    /// </summary>
    /// <param name="matrix">The matrix.</param>
    /// <param name="fillMode">The fill mode.</param>
    /// <returns> a new Geometry</returns>
    public virtual Geometry ToGeometry(Matrix2D matrix, ClosedFigureFillMode fillMode)
    {
      // A null matrix means the identity, so the untransformed builder is used.
      if(matrix == null)
        return ToGeometry(fillMode);

      var result = new PathGeometry();

      PathFigure current = null;
      // Elements are read in the order m00, m01, m10, m11, tx, ty. A point maps as x' = x*m00 +
      // y*m10 + tx and y' = x*m01 + y*m11 + ty. For example, with m00 = 2, m11 = 3 and tx = 5, the
      // point (1,1) maps to (7,3).
      var transform = matrix.Elements;
      var m00 = transform[0];
      var m01 = transform[1];
      var m10 = transform[2];
      var m11 = transform[3];
      var tx = transform[4];
      var ty = transform[5];
      var j = 0;
      var isClosed = false;
      for (var i = 0; i < numTypes; i++)
      {
        switch (types[i])
        {
          case SEG_CLOSE:
            continue;
          case SEG_MOVETO:
            isClosed = false;
            // The look-ahead decides IsClosed for the figure, because the CLOSE entry itself
            // produces nothing.
            for (var k = i + 1; k < numTypes; k++)
            {
              if (types[k] == SEG_MOVETO)
                break;
              if (types[k] == SEG_CLOSE)
              {
                isClosed = true;
                break;
              }
            }
            var x = coords[j++];
            var y = coords[j++];
            result.Figures.Add(current = new PathFigure());
            // As in the untransformed overload, filling depends on the fill mode and on whether
            // the figure is closed.
            current.IsFilled = fillMode == ClosedFigureFillMode.Always || (isClosed && fillMode == ClosedFigureFillMode.FillClosedFigures);
            current.IsClosed = isClosed;
            current.StartPoint = new System.Windows.Point(x * m00 + y * m10 + tx, x * m01 + y * m11 + ty);
            break;
          case SEG_QUADTO:
            float qx2 = coords[j++];
            float qy2 = coords[j++];
            var point1 = new System.Windows.Point(qx2 * m00 + qy2 * m10 + tx, qx2 * m01 + qy2 * m11 + ty);
            qx2 = coords[j++];
            qy2 = coords[j++];
            var qps = new QuadraticBezierSegment();
            qps.Point1 = point1;
            qps.Point2 = new System.Windows.Point(qx2 * m00 + qy2 * m10 + tx, qx2 * m01 + qy2 * m11 + ty);
            current.Segments.Add(qps);
            break;
          case SEG_CUBICTO:
            var cx1 = coords[j++];
            var cy1 = coords[j++];
            var o1 = new System.Windows.Point(cx1 * m00 + cy1 * m10 + tx, cx1 * m01 + cy1 * m11 + ty);
            cx1 = coords[j++];
            cy1 = coords[j++];
            var o2 = new System.Windows.Point(cx1 * m00 + cy1 * m10 + tx, cx1 * m01 + cy1 * m11 + ty);
            cx1 = coords[j++];
            cy1 = coords[j++];
            var cps = new BezierSegment();
            cps.Point1 = o1;
            cps.Point2 = o2;
            cps.Point3 = new System.Windows.Point(cx1 * m00 + cy1 * m10 + tx, cx1 * m01 + cy1 * m11 + ty);
            current.Segments.Add(cps);
            break;
          case SEG_LINETO:
            var cx = coords[j++];
            var cy = coords[j++];
            var ls = new LineSegment();
            ls.Point = new System.Windows.Point(cx * m00 + cy * m10 + tx, cx * m01 + cy * m11 + ty);
            current.Segments.Add(ls);
            break;
          // A CLOSE never reaches this point because of the continue above. Any other unknown code
          // is skipped without consuming coordinates.
          default:
            break;
        }
      }
      return result;
    }

    /// <summary>
    /// Converts this path into a frozen <see cref="StreamGeometry"/>.
    /// </summary>
    private StreamGeometry CreatePathGeometry()
    {
      StreamGeometry result = new StreamGeometry();
      using (StreamGeometryContext ctx = result.Open())
      {
        int j = 0;
        for (int i = 0; i < numTypes; i++)
        {
          switch (types[i])
          {
            case SEG_CLOSE:
              continue;
            case SEG_MOVETO:
              bool closable = false;
              // StreamGeometry also wants the closed flag when the figure begins, so the subpath
              // is scanned ahead for a CLOSE before the next MOVETO.
              for (int k = i+1; k < numTypes; k++)
              {
                if (types[k] == SEG_MOVETO)
                  break;
                if (types[k] == SEG_CLOSE)
                {
                  closable = true;
                  break;
                }
              }
              // Every figure is begun as filled.
              ctx.BeginFigure(new System.Windows.Point(coords[j++], coords[j++]), true, closable);
              break;
            case SEG_LINETO:
              ctx.LineTo(new System.Windows.Point(coords[j++], coords[j++]), true, true);
              break;
            case SEG_QUADTO:
              ctx.QuadraticBezierTo(new System.Windows.Point(coords[j++], coords[j++]),
                                    new System.Windows.Point(coords[j++], coords[j++]), true, true);

              break;
            case SEG_CUBICTO:
              ctx.BezierTo(new System.Windows.Point(coords[j++], coords[j++]),
                           new System.Windows.Point(coords[j++], coords[j++]),
                           new System.Windows.Point(coords[j++], coords[j++]), true, true);

              break;
          }
        }
      }
      // Freezing makes the geometry read-only, so WPF can use it without change tracking and
      // across threads.
      result.Freeze();
      return result;
    }

    /// <summary>
    /// Renders the outline with the given pen and/or fills the geometry defined by this <see cref="GeometryPath"/>.
    /// </summary>
    /// <param name="g">The drawing context.</param>
    /// <param name="brush">The current interior brush, or <see langword="null"/>.</param>
    /// <param name="pen">The current outline pen, or <see langword="null"/>.</param>
    /// <param name="matrix">The transformation matrix.</param>
    public void Render(DrawingContext g, Matrix2D matrix, Brush brush, Pen pen)
    {
      // This goes through CreatePath(matrix), which always fills every figure. The untransformed
      // Render builds its geometry differently.
      if (brush != null || pen != null)
        g.DrawGeometry(brush, pen, CreatePath(matrix));
    }

    /// <summary>
    /// Computes the intersection of the given line segment with the path.
    /// </summary>
    /// <param name="lp1">The first point of the line segment.</param>
    /// <param name="lp2">The second point of the line segment.</param>
    /// <returns> the smallest intersection parameter between the line and the path </returns>
    public double GetDistanceToLine(zaldaNia.Canvas.Geometry.Structs.PointD lp1, zaldaNia.Canvas.Geometry.Structs.PointD lp2)
    {
      // The result is a parameter along lp1 to lp2 in the range 0 to 1, not a distance in
      // coordinate units.
      return ComputeDistanceToLine(lp1.X, lp1.Y, lp2.X, lp2.Y, 0.5);
    }

    /// <summary>
    /// Computes the intersection of the given line segment with the path.
    /// </summary>
    /// <param name="lp1">The first point of the line segment.</param>
    /// <param name="lp2">The second point of the line segment.</param>
    /// <param name="eps">Precision of the approximation for curved segments.</param>
    /// <returns> the smallest intersection parameter between the line and the path </returns>
    public double GetDistanceToLine(zaldaNia.Canvas.Geometry.Structs.PointD lp1, zaldaNia.Canvas.Geometry.Structs.PointD lp2, double eps)
    {
      return ComputeDistanceToLine(lp1.X, lp1.Y, lp2.X, lp2.Y, eps);
    }

    #region Implementation details.

    /// <summary>
    /// Computes the intersection of the given line segment with the path.
    /// </summary>
    /// <param name="x1">The x-coordinate of the line start point.</param>
    /// <param name="y1">The y-coordinate of the line start point.</param>
    /// <param name="x2">The x-coordinate of the line end point.</param>
    /// <param name="y2">The y-coordinate of the line end point.</param>
    /// <param name="eps">Precision of the approximation for curved segments.</param>
    /// <returns>the smallest intersection parameter, or <see cref="double.PositiveInfinity"/> if there is none</returns>
    internal double ComputeDistanceToLine(double x1, double y1, double x2, double y2, double eps)
    {
      // The walk starts at (0,0). A path that does not begin with MOVETO therefore measures its
      // first segment from the origin.
      double curx = 0;
      double cury = 0;
      double movx = 0;
      double movy = 0;
      int i = 0;
      double minDist = double.PositiveInfinity;
      for (int j = 0; j < numTypes; j++)
      {
        double dist;
        switch (types[j])
        {
          // Handle the closing line.
          case SEG_CLOSE:
            // The closing line returns to the last MoveTo, and the current point becomes that
            // start point.
            if ((dist = GetLineIntersection(curx, cury, curx = movx, cury = movy, x1, y1, x2, y2)) < minDist)
              minDist = dist;
            break;
          // handle arbitrary curves by recursing.
          case SEG_CUBICTO:
            double zx = curx;
            double zy = cury;
            double p0x = coords[i++];
            double p0y = coords[i++];
            double p1x = coords[i++];
            double p1y = coords[i++];
            double qx = curx = coords[i++];
            double qy = cury = coords[i++];
            // Cubics are bisected up to depth 10 until a piece is flat within eps, and each flat
            // piece is then tested as a straight line.
            double dist2 = GetCubicLineDistance(zx, zy, p0x, p0y, p1x, p1y, qx, qy, x1, y1, x2, y2, 10, eps);
            if (dist2 < minDist)
              minDist = dist2;
            break;
          // Handle single points.
          case SEG_MOVETO:
            curx = movx = coords[i++];
            cury = movy = coords[i++];
            break;
          // Handle lines.
          case SEG_LINETO:
            // Arguments are evaluated left to right, so the old current point is the start of the
            // tested segment.
            if ((dist = GetLineIntersection(curx, cury, curx = coords[i++], cury = coords[i++], x1, y1, x2, y2)) < minDist)
              minDist = dist;
            break;
          // We don't do quadratic curves.
          // Convert to cubic ones and handle them as well.
          case SEG_QUADTO:
            double qax = curx;
            double qay = cury;
            double q1x = coords[i++];
            double q1y = coords[i++];
            // The quadratic is raised to a cubic, with inner control points at one third and two
            // thirds. See GetRayIntersectionDistance for a worked example.
            double cx1 = qax * 0.33333333 + q1x * 0.66666666;
            double cy1 = qay * 0.33333333 + q1y * 0.66666666;
            double cx2 = curx = coords[i++];
            double cy2 = cury = coords[i++];
            double cx = cx2 * 0.33333333 + q1x * 0.66666666;
            double cy = cy2 * 0.33333333 + q1y * 0.66666666;

            if ((dist2 = GetCubicLineDistance(qax, qay, cx1, cy1, cx, cy, cx2, cy2, x1, y1, x2, y2, 10, eps)) < minDist)
              minDist = dist2;
            break;
          default:
            throw new Exception("Bad type!");
        }
      }
      return minDist;
    }
    #endregion

    /// <summary>
    /// Tests if the path contains no segments or only a single move.
    /// </summary>
    /// <returns>true if the path is empty</returns>
    public bool IsEmpty()
    {
      // A path that is only a MoveTo also counts as empty, because it has a start point and
      // nothing to draw.
      if (numTypes == 0)
        return true;
      if (numTypes == 1)
        return types[0] == SEG_MOVETO;
      return false;
    }

    /// <summary>
    /// Tests if the Path contains any segment that can draw something.
    /// </summary>
    public bool IsVisible()
    {
      // At least a MoveTo and one drawing segment are needed, so fewer than two entries can never
      // be visible.
      if (numTypes < 2)
        return false;
      for (int i = 0; i < numTypes; i++)
      {
        switch (types[i])
        {
          case SEG_MOVETO:
            continue;
          case SEG_CLOSE:
            continue;
        }
        // The first LINETO, QUADTO or CUBICTO makes the path visible. MoveTo and Close alone never
        // do.
        return true;
      }
      return false;
    }

    /// <summary>
    /// Adds the beginning of a new subpath to the path by setting the start point of the new subpath to (x,y).
    /// </summary>
    /// <param name="x">The x-coordinate.</param>
    /// <param name="y">The y-coordinate.</param>
    public void MoveTo(double x, double y)
    {
      // Capacity is reserved before any write, so the counters stay valid if the array has to
      // grow.
      EnsureCapacity(2);
      // Bumping the counter invalidates every PathCursor created earlier.
      modified++;
      // Coordinates are stored as float, so doubles lose precision here. Later comparisons against
      // the double input may therefore differ slightly.
      coords[numCoords++] = (float) x;
      coords[numCoords++] = (float) y;
      types[numTypes++] = SEG_MOVETO;
    }

    /// <summary>
    /// Adds the beginning of a new subpath to the path by setting the start point of the new subpath to (x,y).
    /// </summary>
    /// <param name="point">The start point.</param>
    public void MoveTo(IPoint point)
    {
      MoveTo(point.X, point.Y);
    }

    /// <summary>
    /// Adds the beginning of a new subpath to the path by setting the start point of the new subpath to (x,y).
    /// </summary>
    /// <param name="point">The start point.</param>
    public void MoveTo(zaldaNia.Canvas.Geometry.Structs.PointD point)
    {
      MoveTo(point.X, point.Y);
    }

    /// <summary>
    /// Appends a new closed rectangle to the current path.
    /// </summary>
    /// <param name="rectangle">The rectangle</param>
    /// <param name="connect">If true, link the shape to the previously added one.</param>
    public void AddRectangle(IRectangle rectangle, bool connect)
    {
      // An empty rectangle adds nothing, not even a MoveTo.
      if (RectangleExtensions.IsEmpty(rectangle))
        return;

      EnsureCapacity(4);
      // An infinite rectangle is stored as corners at plus and minus infinity, so coordinate
      // arithmetic on it gives infinities or NaN rather than finite numbers.
      if (rectangle.Equals(zaldaNia.Canvas.Geometry.Structs.RectD.Infinite) || rectangle.Equals(ImmutableRectangle.Infinite))
      {
        // On a non-empty path, connect joins the new outline to the current point with a line
        // instead of starting a new subpath.
        if (numTypes > 0)
        {
          if (connect)
            LineTo(double.NegativeInfinity, double.NegativeInfinity);
          else
            MoveTo(double.NegativeInfinity, double.NegativeInfinity);
        }
        else
        {
          MoveTo(double.NegativeInfinity, double.NegativeInfinity);
        }
        LineTo(double.PositiveInfinity, double.NegativeInfinity);
        LineTo(double.PositiveInfinity, double.PositiveInfinity);
        LineTo(double.NegativeInfinity, double.PositiveInfinity);
        Close();
        return;
      }

      double x = rectangle.X;
      double y = rectangle.Y;

      if (numTypes > 0)
      {
        if (connect)
          LineTo(x, y);
        else
          MoveTo(x, y);
      }
      else
      {
        MoveTo(x, y);
      }

      double w = rectangle.Width;
      // The corners are added in the order (x,y), (x+w,y), (x+w,y+h), (x,y+h), and Close returns
      // to (x,y).
      LineTo(x + w, y);
      double h = rectangle.Height;
      LineTo(x + w, y + h);
      LineTo(x, y + h);
      Close();
    }

    /// <summary>
    /// Appends a new closed oriented rectangle to the current path.
    /// </summary>
    /// <param name="rectangle">The oriented rectangle</param>
    /// <param name="connect">If true, link the shape to the previously added one.</param>
    public void AddOrientedRectangle(IOrientedAnchor rectangle, bool connect)
    {
      // A rectangle whose bounds are empty adds nothing.
      if (OrientedRectangleExtensions.GetBounds(rectangle).IsEmpty)
        return;

      double x = rectangle.AnchorX;
      double y = rectangle.AnchorY;
      EnsureCapacity(4);
      if (numTypes > 0)
      {
        if (connect)
          LineTo(x, y);
        else
          MoveTo(x, y);
      }
      else
      {
        MoveTo(x, y);
      }

      // The corner at the anchor leads by height along the up vector to the second corner. The
      // width runs along (-upY, upX), which is the up vector turned by a quarter turn.
      double upx = rectangle.UpX;
      double upy = rectangle.UpY;
      double h = rectangle.Height;
      double xAddPlus = x + upx * h;
      double yAddPlus = y + upy * h;
      
      double w = rectangle.Width;      
      // For example, anchor (0,0), up (0,-1), width 4 and height 2 give the corners (0,-2), (4,-2)
      // and (4,0).
      double xSubPlus = x - upy * w;
      double ySubPlus = y + upx * w;

      double xPlus = x + upx * h - upy * w;
      double yPlus = y + upy * h + upx * w;

      LineTo(xAddPlus, yAddPlus);
      LineTo(xPlus, yPlus);
      LineTo(xSubPlus, ySubPlus);
      Close();
    }

    /// <summary>
    /// Appends the segments of the other path to this path.
    /// </summary>
    /// <param name="other">The path to append to this one.</param>
    /// <param name="connect">If true, link the shape to the previously added one.</param>
    public void Append(GeometryPath other, bool connect)
    {
      // An empty source leaves this path and its modification counter unchanged.
      if (other.numTypes < 1)
        return;

      modified++;

      // The arrays grow only to the exact need plus a small slack, unlike EnsureCapacity, which
      // doubles them.
      if ((types.Length < numTypes + other.numTypes))
      {
        var tmp = new byte[numTypes + other.numTypes + 10];
        types.CopyTo(tmp, 0);
        types = tmp;
      }

      if ((coords.Length < numCoords + other.numCoords))
      {
        var faa = new float[numCoords + other.numCoords + 20];
        coords.CopyTo(faa, 0);
        coords = faa;
      }

      Array.Copy(other.types, 0, types, numTypes, other.numTypes);
      // Connecting changes the source's first MoveTo into a LineTo in the copy, so the appended
      // outline continues from the current point. The other path is not changed.
      if (connect && numTypes > 0)
      {
        if (types[numTypes] == SEG_MOVETO)
          types[numTypes] = SEG_LINETO;
      }
      numTypes += other.numTypes;
      Array.Copy(other.coords, 0, coords, numCoords, other.numCoords);
      numCoords += other.numCoords;
    }

    /// <summary>
    /// Inserts the segments of the other path in front of the segments of this path.
    /// </summary>
    /// <param name="other">The path to prepend.</param>
    /// <param name="connect">If true, link this path to the end of the prepended one.</param>
    public void Prepend(GeometryPath other, bool connect)
    {
      if (other.numTypes < 1)
        return;

      modified++;

      if ((types.Length < numTypes + other.numTypes))
      {
        var tmp = new byte[numTypes + other.numTypes + 10];
        types.CopyTo(tmp, 0);
        types = tmp;
      }

      if ((coords.Length < numCoords + other.numCoords))
      {
        var faa = new float[numCoords + other.numCoords + 20];
        coords.CopyTo(faa, 0);
        coords = faa;
      }
      // The check is made before shifting: this path's leading MoveTo becomes a LineTo, so after
      // the prepend it continues from the end of the inserted path.
      if (connect && numTypes > 1)
      {
        if (types[0] == SEG_MOVETO)
          types[0] = SEG_LINETO;
      }
      // Array.Copy handles overlapping ranges in the same array correctly, so the existing data
      // can be shifted right in place before the other path is copied to the front.
      Array.Copy(types, 0, types, other.numTypes, numTypes);
      Array.Copy(other.types, 0, types, 0, other.numTypes);
      numTypes += other.numTypes;

      Array.Copy(coords, 0, coords, other.numCoords, numCoords);
      Array.Copy(other.coords, 0, coords, 0, other.numCoords);
      numCoords += other.numCoords;
    }

    /// <summary>
    /// Appends the outline of the specified geometry at the end of this path.
    /// </summary>
    /// <param name="geometry">The geometry.</param>
    /// <param name="connect">If true, link the shape to the previously added one.</param>
    public void AppendGeometry(Geometry geometry, bool connect)
    {
      // The outlined geometry describes the filled area, and it is appended without its
      // pen-related settings.
      this.Append(geometry.GetOutlinedPathGeometry(), connect);
    }

    /// <summary>
    /// Appends the specified <see cref="PathGeometry"/> to this path.
    /// </summary>
    /// <param name="geometry">The geometry.</param>
    /// <param name="connect">If true, link the shape to the previously added one.</param>
    public void Append(PathGeometry geometry, bool connect)
    {
      // Only the first figure may be connected. The figures after it each start a new subpath.
      bool cConnect = connect;
      foreach (PathFigure figure in geometry.Figures)
      {
        Append(figure, cConnect);
        cConnect = false;
      }
    }

    /// <summary>
    /// Appends the specified <see cref="PathGeometry"/> to this path, transformed by the given matrix.
    /// </summary>
    /// <param name="geometry">The geometry.</param>
    /// <param name="matrix">The matrix.</param>
    /// <param name="connect">If true, link the shape to the previously added one.</param>
    public void Append(PathGeometry geometry, Matrix2D matrix, bool connect)
    {
      // With existing content, the figures go into a temporary path, so only the new part is
      // transformed. With an empty path, appending directly and then transforming the whole path
      // has the same effect.
      if(!IsEmpty())
      {
        bool cConnect = connect;
        GeometryPath p = new GeometryPath();
        foreach (PathFigure figure in geometry.Figures)
        {
          p.Append(figure, cConnect);
          cConnect = false;
        }
        p.Transform(matrix);
        Append(p, connect);
      }
      else
      {
        bool cConnect = connect;
        foreach (PathFigure figure in geometry.Figures)
        {
          Append(figure, cConnect);
          cConnect = false;
        }
        Transform(matrix);
      }
    }

    /// <summary>
    /// Appends the specified <see cref="PathFigure"/> to this path.
    /// </summary>
    /// <param name="figure">the figure</param>
    /// <param name="connect">If true, link the shape to the previously added one.</param>
    public void Append(PathFigure figure, bool connect)
    {
      Point startPoint = figure.StartPoint;
      if (connect)
      {
        // A connecting line is added only when the start differs from the current point, which
        // avoids a zero-length segment. The comparison is made against float-rounded stored
        // values.
        if (startPoint.X != LastX || startPoint.Y != LastY)
          LineTo(startPoint.X, startPoint.Y);
      }
      else
      {
        MoveTo(startPoint.X, startPoint.Y);
      }
      // This becomes true once any unstroked segment has been turned into a MoveTo. The figure is
      // then split, and CLOSE could no longer return to its start, so an explicit line is drawn
      // there instead.
      bool doesPath = false;
      foreach (PathSegment segment in figure.Segments)
      {
        if(segment is LineSegment)
        {
          LineSegment ps = (LineSegment) segment;
          Point p = ps.Point;
          if(ps.IsStroked)
            LineTo(p.X, p.Y);
          else
          {
            doesPath = true;
            MoveTo(p.X, p.Y);
          }
        }
        else if(segment is PolyLineSegment)
        {
          PolyLineSegment ps = (PolyLineSegment) segment;
          if(ps.IsStroked)
          {
            foreach (Point p in ps.Points)
            {
              LineTo(p.X, p.Y);
            }
          }
          else
          {
            PointCollection points = ps.Points;
            // Only the end point of an unstroked polyline matters. It becomes a gap that leaves
            // the pen at its last point.
            Point p = points[points.Count - 1];
            MoveTo(p.X, p.Y);
            doesPath = true;
          }
        }
        else if(segment is BezierSegment)
        {
          var cps = (BezierSegment) segment;
          var cp3 = cps.Point3;
          if(cps.IsStroked)
          {
            var cp2 = cps.Point2;
            var cp1 = cps.Point1;
            CubicTo(cp1.X, cp1.Y, cp2.X, cp2.Y, cp3.X, cp3.Y);
          }
          else
          {
            MoveTo(cp3.X, cp3.Y);
            doesPath = true;
          }
        }
        else if(segment is PolyBezierSegment) 
        {
          var ucps = (PolyBezierSegment) segment;
          var ucp = ucps.Points;
          if (ucps.IsStroked)
          {
            // The points are consumed in triples. A count that is not a multiple of 3 would read
            // past the collection.
            for (int i = 0; i < ucp.Count; )
            {
              var ucp1 = ucp[i++];
              var ucp2 = ucp[i++];
              var ucp3 = ucp[i++];
              CubicTo(ucp1.X, ucp1.Y, ucp2.X, ucp2.Y, ucp3.X, ucp3.Y);
            }
          }
          else
          {
            var ucp3 = ucp[ucp.Count-1];
            MoveTo(ucp3.X, ucp3.Y);
            doesPath = true;
          }
        }
        else if(segment is QuadraticBezierSegment)
        {
          var qps = (QuadraticBezierSegment) segment;
          var cp1 = qps.Point1;
          if(qps.IsStroked)
          {
            var cp2 = qps.Point2;
            QuadTo(cp1.X, cp1.Y, cp2.X, cp2.Y);
          }
          else
          {
            var cp2 = qps.Point2;
            MoveTo(cp2.X, cp2.Y);
            doesPath = true;
          }
        }
        else if(segment is PolyQuadraticBezierSegment) 
        {
          var qps = (PolyQuadraticBezierSegment) segment;
          var cp = qps.Points;

          if(segment.IsStroked)
          {
            // The points are consumed in pairs of control point and end point.
            for (int i = 0; i < cp.Count; )
            {
              var cp1 = cp[i++];
              var cp2 = cp[i++];
              QuadTo(cp1.X, cp1.Y, cp2.X, cp2.Y);

            }
          }
          else
          {
            System.Windows.Point pp = cp[cp.Count - 1];
            MoveTo(pp.X, pp.Y);
            doesPath = true;
          }
        }
        else if (segment.IsStroked)
        {
          // Other stroked segments, such as arcs, are flattened with an absolute tolerance of 0.5
          // starting at the current point and appended as lines. They are connected, so no gap
          // appears.
          PathFigure pathfigure = new PathFigure(new System.Windows.Point(LastX, LastY), new[] {segment}, false).GetFlattenedPathFigure(0.5, ToleranceType.Absolute);
          Append(pathfigure, true);
        }
        else
        {
          // For an unstroked arc only its end point is kept, as a MoveTo. Other unstroked kinds
          // add no point.
          if (segment is ArcSegment)
          {
            System.Windows.Point arcEnd = ((ArcSegment) segment).Point;
            MoveTo(arcEnd.X, arcEnd.Y);
          }
          doesPath = true;
        }
      }

      // A closed figure gets a CLOSE only while it is still a single subpath. After a split, CLOSE
      // would return to the last MoveTo instead of the figure's start.
      if (figure.IsClosed)
      {
        if (doesPath)
          LineTo(startPoint.X, startPoint.Y);
        else
          Close();
      }
    }

    /// <summary>
    /// Appends the specified range of segments of another <see cref="GeometryPath"/> to this path.
    /// </summary>
    /// <param name="other">The path to append.</param>
    /// <param name="beginIndex">The starting index of the <see cref="GeometryPath"/>'s segment (inclusive).</param>
    /// <param name="endIndex">The ending index of the <see cref="GeometryPath"/>'s segment (exclusive).</param>
    /// <param name="connect">If true, link the shape to the previously added one.</param>
    public void Append(GeometryPath other, int beginIndex, int endIndex, bool connect)
    {
      if (beginIndex < 0)
        throw new ArgumentOutOfRangeException("beginIndex");
      if (beginIndex >= other.numTypes)
        throw new ArgumentOutOfRangeException("beginIndex");
      if (endIndex < 0 || endIndex > other.numTypes || endIndex < beginIndex)
        throw new ArgumentOutOfRangeException("endIndex");

      // Coordinate offsets are not stored per segment, so the coordinate range is found by summing
      // the per-type sizes over the types that come before it.
      int numTypesToCopy = endIndex - beginIndex;
      int i = 0;
      int j = 0;
      var otherTypes = other.types;
      for (j = 0; j < beginIndex; ++j)
      {
        switch (otherTypes[j])
        {
          case SEG_MOVETO:
          case SEG_LINETO:
            i += 2;
            break;
          case SEG_QUADTO:
            i += 4;
            break;
          case SEG_CUBICTO:
            i += 6;
            break;
        }
      }
      int numCoordsToCopyLeft = i;
      // When the range reaches the end, the coordinate end is simply numCoords, which saves the
      // second walk.
      if (endIndex == other.numTypes)
      {
        i = other.numCoords;
      }
      else
      {
        for (; j < endIndex; ++j)
        {
          switch (otherTypes[j])
          {
            case SEG_MOVETO:
            case SEG_LINETO:
              i += 2;
              break;
            case SEG_QUADTO:
              i += 4;
              break;
            case SEG_CUBICTO:
              i += 6;
              break;
          }
        }
      }
      int numCoordsToCopyRight = i;
      // For example, with types MOVE, LINE, CUBIC, LINE and the range 1 to 3, the left offset is
      // 2, the right offset is 10, and 8 coordinates are copied.
      int numCoordsToCopy = numCoordsToCopyRight - numCoordsToCopyLeft;

      modified++;

      if ((types.Length <= numTypes + numTypesToCopy))
      {
        var tmp = new byte[numTypes + numTypesToCopy + 10];
        types.CopyTo(tmp, 0);
        types = tmp;
      }

      if ((coords.Length <= numCoords + numCoordsToCopy))
      {
        var faa = new float[numCoords + numCoordsToCopy + 10];
        coords.CopyTo(faa, 0);
        coords = faa;
      }

      // The types are copied before the connect fix-up, so the MoveTo being changed is the first
      // copied entry at index numTypes.
      Array.Copy(otherTypes, beginIndex, types, numTypes, endIndex - beginIndex);
      // The connect fix-up applies whenever this path already has a segment.
      if (connect && numTypes > 0)
      {
        if (types[numTypes] == SEG_MOVETO)
          types[numTypes] = SEG_LINETO;
      }
      numTypes += endIndex - beginIndex;
      Array.Copy(other.coords, numCoordsToCopyLeft, coords, numCoords, numCoordsToCopyRight - numCoordsToCopyLeft);
      numCoords += numCoordsToCopyRight - numCoordsToCopyLeft;
    }

    /// <summary>
    /// Gets the number of segments in this path.
    /// </summary>
    public int Length
    {
      get
      {
        return numTypes;
      }
    }

    /// <summary>
    /// Adds a point to the GeometryPath by drawing a straight line from the current coordinates
    /// to the new specified coordinates specified by (x,y).
    /// </summary>
    /// <param name="x">The x-coordinate.</param>
    /// <param name="y">The y-coordinate.</param>
    public void LineTo(double x, double y)
    {
      // EnsureCapacity(2) guarantees room for the x and y pair and one type entry.
      EnsureCapacity(2);
      modified++;
      coords[numCoords++] = (float) x;
      coords[numCoords++] = (float) y;
      types[numTypes++] = SEG_LINETO;
    }

    /// <summary>
    /// Adds a point to the GeometryPath by drawing a straight line from the current coordinates
    /// to the new specified point.
    /// </summary>
    /// <param name="p">The point.</param>
    public void LineTo(IPoint p)
    {
      LineTo(p.X, p.Y);
    }

    /// <summary>
    /// Adds a point to the GeometryPath by drawing a straight line from the current coordinates
    /// to the new specified coordinates.
    /// </summary>
    /// <param name="p">The point.</param>
    public void LineTo(zaldaNia.Canvas.Geometry.Structs.PointD p)
    {
      LineTo(p.X, p.Y);
    }

    /// <summary>
    /// Adds a curved segment, defined by one new point and one control point, to the GeometryPath
    /// by drawing a quadratic curve.
    /// </summary>
    /// <param name="cx">The x-coordinate of the curve control point.</param>
    /// <param name="cy">The y-coordinate of the curve control point.</param>
    /// <param name="x">The x-coordinate of the final endpoint of the curve.</param>
    /// <param name="y">The y-coordinate of the final endpoint of the curve.</param>
    public void QuadTo(double cx, double cy, double x, double y)
    {
      EnsureCapacity(4);
      modified++;
      coords[numCoords++] = (float) cx;
      coords[numCoords++] = (float) cy;
      coords[numCoords++] = (float) x;
      coords[numCoords++] = (float) y;
      types[numTypes++] = SEG_QUADTO;
    }

    /// <summary>
    /// Adds a curved segment, defined by one new point and one control point, to the GeometryPath
    /// by drawing a quadratic curve.
    /// </summary>
    /// <param name="center">The curve control point.</param>
    /// <param name="p">The final endpoint of the curve.</param>
    public void QuadTo(IPoint center, IPoint p)
    {
      QuadTo(center.X, center.Y, p.X, p.Y);
    }

    /// <summary>
    /// Adds a curved segment, defined by one new point and one control point, to the GeometryPath
    /// by drawing a quadratic curve.
    /// </summary>
    /// <param name="center">The curve control point.</param>
    /// <param name="p">The final endpoint of the curve.</param>
    public void QuadTo(zaldaNia.Canvas.Geometry.Structs.PointD center, zaldaNia.Canvas.Geometry.Structs.PointD p)
    {
      QuadTo(center.X, center.Y, p.X, p.Y);
    }

    /// <summary>
    /// Decomposes this path into a path containing only line segments.
    /// </summary>
    /// <param name="eps">Decides when to stop approximating curves.</param>
    /// <returns>an approximation path with lines only</returns>
    public GeometryPath Flatten(double eps)
    {
      // The capacity is a starting guess. Flattening usually adds far more points, and the arrays
      // grow as needed.
      GeometryPath path = new GeometryPath(numTypes + 16);
      double curx = 0;
      double cury = 0;
      int i = 0;
      for (int j = 0; j < numTypes; j++)
      {
        switch (types[j])
        {
          case SEG_CUBICTO:
            double ax = curx;
            double ay = cury;
            double cx1 = coords[i++];
            double cy1 = coords[i++];
            double cx2 = coords[i++];
            double cy2 = coords[i++];
            double cx = curx = coords[i++];
            double cy = cury = coords[i++];

            // FlattenCubic emits only the midpoints of flat pieces, so the curve's true end point
            // is added afterwards.
            FlattenCubic(ax, ay, cx1, cy1, cx2, cy2, cx, cy, eps, 10, path);
            path.LineTo(cx, cy);
            break;
          // We don't do quadratic curves.
          // Convert to cubic ones and handle them as well.
          case SEG_QUADTO:
            double qax = curx;
            double qay = cury;
            double q1x = coords[i++];
            double q1y = coords[i++];
            double cax = qax * 0.33333333 + q1x * 0.66666666;
            double cay = qay * 0.33333333 + q1y * 0.66666666;
            double x = curx = coords[i++];
            double y = cury = coords[i++];
            double cbx = x * 0.33333333 + q1x * 0.66666666;
            double cby = y * 0.33333333 + q1y * 0.66666666;

            // Quadratics use depth 8 here and cubics use depth 10, so quadratics are subdivided
            // less.
            FlattenCubic(qax, qay, cax, cay, cbx, cby, x, y, eps, 8, path);
            path.LineTo(x, y);
            break;

            // Handle single points.
          case SEG_MOVETO:
            curx = coords[i++];
            cury = coords[i++];
            path.MoveTo(curx, cury);
            break;
          // Handle lines.
          case SEG_LINETO:
            curx = coords[i++];
            cury = coords[i++];
            path.LineTo(curx, cury);
            break;
          // Handle closing segments.
          case SEG_CLOSE:
            // CLOSE is copied through unchanged. It needs no coordinates because it returns to the
            // last MoveTo of the new path.
            path.Close();
            break;
          default:
            throw new Exception("Bad type!");
        }
      }
      return path;
    }

    /// <summary>
    /// Computes the bounds of this path with the given maximal error.
    /// </summary>
    /// <param name="eps">Decides when to stop approximating curves.</param>
    private RectD ComputeBounds(double eps)
    {
      // The bounds grow from Empty by adding points, so an empty path returns RectD.Empty.
      RectD result = RectD.Empty;
      double curx = 0;
      double cury = 0;
      int i = 0;
      for (int j = 0; j < numTypes; j++)
      {
        switch (types[j])
        {
            // Skip closing segments.
          case SEG_CLOSE:
            break;
            // Handle arbitrary curves by recursing.
          case SEG_CUBICTO:
            double cax = curx;
            double cay = cury;
            double p0x = coords[i++];
            double p0y = coords[i++];
            double p1x = coords[i++];
            double p1y = coords[i++];
            double qx = curx = coords[i++];
            double qy = cury = coords[i++];
            // The end point is added first. The curve is subdivided only when a control point lies
            // outside the box so far, because a curve lies inside the hull of its control points.
            result = result + new zaldaNia.Canvas.Geometry.Structs.PointD(curx, cury);

            if (!result.Contains(new zaldaNia.Canvas.Geometry.Structs.PointD(p0x, p0y)) ||
                !result.Contains(new zaldaNia.Canvas.Geometry.Structs.PointD(p1x, p1y)))
              ExpandBoundsWithCubic(cax, cay, p0x, p0y, p1x, p1y, qx, qy, eps, 8, ref result);
            break;
            // We don't do quadratic curves.
            // Convert to cubic ones and handle them as well.
          case SEG_QUADTO:
            double qax = curx;
            double qay = cury;
            double q1x = coords[i++];
            double q1y = coords[i++];
            double cx1 = qax * 0.33333333 + q1x * 0.66666666;
            double cy1 = qay * 0.33333333 + q1y * 0.66666666;
            double x = curx = coords[i++];
            double y = cury = coords[i++];
            double cx2 = x * 0.33333333 + q1x * 0.66666666;
            double cy2 = y * 0.33333333 + q1y * 0.66666666;
            result = result + new zaldaNia.Canvas.Geometry.Structs.PointD(curx, cury);

            if (!result.Contains(new zaldaNia.Canvas.Geometry.Structs.PointD(cx1, cy1)) ||
                !result.Contains(new zaldaNia.Canvas.Geometry.Structs.PointD(cx2, cy2)))
              ExpandBoundsWithCubic(qax, qay, cx1, cy1, cx2, cy2, x, y, eps, 8, ref result);
            break;
            // Handle single points.
          case SEG_MOVETO:
            curx = coords[i++];
            cury = coords[i++];
            result = result + new zaldaNia.Canvas.Geometry.Structs.PointD(curx, cury);
            break;
            // Handle lines.
          case SEG_LINETO:
            curx = coords[i++];
            cury = coords[i++];
            result = result + new zaldaNia.Canvas.Geometry.Structs.PointD(curx, cury);
            break;
          default:
            throw new Exception("Bad type!");
        }
      }
      return result;
    }

    /// <summary>
    /// Approximates the cubic curve (x0,y0)->(c1x,c1y)->(c2x,c2y)->(x1,y1) by lines that are added to the given path.
    /// </summary>
    internal static void FlattenCubic(double x0, double y0, double c1x, double c1y, double c2x, double c2y, double x1, double y1, double eps, int depth, GeometryPath path)
    {
      // This stops when the depth budget is used up, and nothing is emitted for that piece. For
      // example, a start depth of 10 allows 11 levels of halving.
      if (depth-- < 0)
        return;

      // This is de Casteljau subdivision at t = 0.5. (mx,my) is the curve point at the middle, and
      // m1, m12 and m23, m3 are the control points of the two halves.
      double m1x = (x0 + c1x) * 0.5;
      double m1y = (y0 + c1y) * 0.5;
      double m2x = (c1x + c2x) * 0.5;
      double m2y = (c1y + c2y) * 0.5;
      double m3x = (c2x + x1) * 0.5;
      double m3y = (c2y + y1) * 0.5;
      double m12x = (m1x + m2x) * 0.5;
      double m12y = (m1y + m2y) * 0.5;
      double m23x = (m2x + m3x) * 0.5;
      double m23y = (m2y + m3y) * 0.5;
      double mx = (m12x + m23x) * 0.5;
      double my = (m12y + m23y) * 0.5;

      double lx = x1 - x0;
      double ly = y1 - y0;
      // d1 and d2 are cross products, which equal each control point's distance from the chord
      // times the chord length. The test therefore means (distance sum)² < eps, independent of
      // chord length. A zero-length chord never counts as flat.
      double d1 = Math.Abs((c1x - x1) * ly - (c1y - y1) * lx);
      double d2 = Math.Abs((c2x - x1) * ly - (c2y - y1) * lx);
      if ((d1 + d2) * (d1 + d2) < eps * (lx * lx + ly * ly))
      {
        // A flat piece is replaced by its midpoint only. Its end point is emitted by the next
        // piece or by the caller.
        path.LineTo(mx, my);
        return;
      }
      FlattenCubic(x0, y0, m1x, m1y, m12x, m12y, mx, my, eps, depth, path);
      FlattenCubic(mx, my, m23x, m23y, m3x, m3y, x1, y1, eps, depth, path);
    }

    /// <summary>
    /// Enlarges the given bounds so that they contain the cubic curve (x0,y0)->(c1x,c1y)->(c2x,c2y)->(x1,y1).
    /// </summary>
    internal static void ExpandBoundsWithCubic(double x0, double y0, double c1x, double c1y, double c2x, double c2y, double x1, double y1, double eps, int depth, ref RectD bounds)
    {
      // At the depth limit, only the piece's end points are added to the bounds.
      if (depth-- < 0)
      {
        bounds = bounds + new PointD(x0, y0);
        bounds = bounds + new PointD(x1, y1);
        return;
      }

      double m1x = (x0 + c1x) * 0.5;
      double m1y = (y0 + c1y) * 0.5;
      double m2x = (c1x + c2x) * 0.5;
      double m2y = (c1y + c2y) * 0.5;
      double m3x = (c2x + x1) * 0.5;
      double m3y = (c2y + y1) * 0.5;
      double m12x = (m1x + m2x) * 0.5;
      double m12y = (m1y + m2y) * 0.5;
      double m23x = (m2x + m3x) * 0.5;
      double m23y = (m2y + m3y) * 0.5;
      double mx = (m12x + m23x) * 0.5;
      double my = (m12y + m23y) * 0.5;

      double lx = x1 - x0;
      double ly = y1 - y0;
      double d1 = Math.Abs((c1x - x1) * ly - (c1y - y1) * lx);
      double d2 = Math.Abs((c2x - x1) * ly - (c2y - y1) * lx);
      // The curve midpoint always lies on the curve, so it is a safe point to add before the
      // flatness test.
      bounds = bounds + new PointD(mx, my);
      if ((d1 + d2) * (d1 + d2) < eps * (lx * lx + ly * ly))
        return;

      // Each half is refined only if its inner control points still lie outside the bounds.
      // Otherwise that half cannot enlarge them.
      if (!bounds.Contains(new PointD(m1x, m1y)) || !bounds.Contains(new PointD(m12x, m12y)))
        ExpandBoundsWithCubic(x0, y0, m1x, m1y, m12x, m12y, mx, my, eps, depth, ref bounds);
      if (!bounds.Contains(new PointD(m23x, m23y)) || !bounds.Contains(new PointD(m3x, m3y)))
        ExpandBoundsWithCubic(mx, my, m23x, m23y, m3x, m3y, x1, y1, eps, depth, ref bounds);
    }

    /// <summary>
    /// Adds a cubic curve to the GeometryPath by using the specified x- and y-coordinates as new endpoint and two new off-curve control points located at (c1x,c1y) and (c2x,c2y).
    /// </summary>
    /// <param name="c1x">The x-coordinate of the first curve control point.</param>
    /// <param name="c1y">The y-coordinate of the first curve control point.</param>
    /// <param name="c2x">The x-coordinate of the second curve control point.</param>
    /// <param name="c2y">The y-coordinate of the second curve control point.</param>
    /// <param name="x">The x-coordinate of the final endpoint of the curve.</param>
    /// <param name="y">The y-coordinate of the final endpoint of the curve.</param>
    public void CubicTo(double c1x, double c1y, double c2x, double c2y, double x, double y)
    {
      EnsureCapacity(6);
      modified++;
      coords[numCoords++] = (float) c1x;
      coords[numCoords++] = (float) c1y;
      coords[numCoords++] = (float) c2x;
      coords[numCoords++] = (float) c2y;
      coords[numCoords++] = (float) x;
      coords[numCoords++] = (float) y;
      types[numTypes++] = SEG_CUBICTO;
    }

    /// <summary>
    /// Adds a cubic curve to the GeometryPath by using the specified point as new endpoint and two new off-curve control points.
    /// </summary>
    /// <param name="c1">The first curve control point.</param>
    /// <param name="c2">The second curve control point.</param>
    /// <param name="p">The final endpoint of the curve.</param>
    public void CubicTo(zaldaNia.Canvas.Geometry.Structs.PointD c1, zaldaNia.Canvas.Geometry.Structs.PointD c2, zaldaNia.Canvas.Geometry.Structs.PointD p)
    {
      CubicTo(c1.X, c1.Y, c2.X, c2.Y, p.X, p.Y);
    }

    /// <summary>
    /// Adds a cubic curve to the GeometryPath by using the specified point as new endpoint and two new off-curve control points.
    /// </summary>
    /// <param name="c1">The first curve control point.</param>
    /// <param name="c2">The second curve control point.</param>
    /// <param name="p">The final endpoint of the curve.</param>
    public void CubicTo(IPoint c1, IPoint c2, IPoint p)
    {
      CubicTo(c1.X, c1.Y, c2.X, c2.Y, p.X, p.Y);
    }

    /// <summary>
    /// Closes the current subpath by drawing a straight line back to the coordinates of the last MoveTo.
    /// </summary>
    public void Close()
    {
      // Close needs no coordinates. EnsureCapacity(0) still guarantees one free slot in types[].
      EnsureCapacity(0);
      modified++;
      types[numTypes++] = SEG_CLOSE;
    }

    /// <summary>
    /// Returns a <see cref="PathCursor"/> to iterate over this path.
    /// </summary>
    /// <returns>The cursor.</returns>
    public PathCursor GetCursor()
    {
      return new PathCursor(this);
    }

    /// <summary>
    /// Ensures that capacities of both the coords and types arrays are big enough to add 
    /// the specified number of coordinates and one segment.
    /// </summary>
    /// <param name="coords">The number of coordinates to accommodate.</param>
    /// <remarks>
    /// <para>This is only used internally.</para>
    /// </remarks>
    protected void EnsureCapacity(int coords)
    {
      if (types.Length <= numTypes)
      {
        // Growth doubles plus 10, so appends cost amortized constant time and an array of length 0
        // still grows.
        var tmp = new byte[types.Length * 2 + 10];
        types.CopyTo(tmp, 0);
        types = tmp;
      }

      // Using <= instead of < keeps at least one spare slot after the write.
      if (this.coords.Length <= numCoords + coords)
      {
        var faa = new float[this.coords.Length * 2 + 10];
        this.coords.CopyTo(faa, 0);
        this.coords = faa;
      }
    }

    /// <summary>
    /// Removes all segments from this path.
    /// </summary>
    public void Clear()
    {
      // The arrays are kept for reuse. Only the counters are reset, and the cursors are
      // invalidated.
      numTypes = 0;
      numCoords = 0;
      modified++;
    }

    /// <summary>
    /// Creates a <see cref="Geometry"/> that represents this <see cref="GeometryPath"/> when it is transformed by the given <see cref="Matrix2D"/>.
    /// </summary>
    /// <param name="transform">The transformation matrix.</param>
    /// <returns>the geometry</returns>
    public System.Windows.Media.Geometry CreatePath(Matrix2D transform)
    {
      // Figures built through this method are always filled, whether closed or not.
      return ToGeometry(transform, ClosedFigureFillMode.Always);
    }

    /// <summary>
    /// Computes the point of a given ratio on the path.
    /// </summary>
    /// <param name="ratio">The ratio of the point (ranges from 0 to 1) e.g. 0.5 returns the point in the middle of the path.</param>
    /// <returns>the point at the given ratio</returns>
    public zaldaNia.Canvas.Geometry.Structs.PointD GetPointAt(double ratio)
    {
      zaldaNia.Canvas.Geometry.Structs.PointD p;
      zaldaNia.Canvas.Geometry.Structs.PointD tangent;
      GetTangent(ratio, out p, out tangent);
      return p;
    }

    /// <summary>
    /// Compute the normalized tangent for a given ratio on the path.
    /// </summary>
    /// <param name="ratio">The ratio of the tangent (ranges from 0 to 1) e.g. 0.5 returns the tangent in the middle of the path.</param>
    /// <param name="p">Returns the point at the given ratio.</param>
    /// <param name="tangent">Returns the tangent at the given ratio.</param>
    /// <returns> <code>true</code> if the tangent is the correct one. <code>false</code> if the tangent is {1,0}, this is the fallback, e.g. for empty paths.</returns>
    /// <remarks>Curves are approximated by the lines connecting their end points.</remarks>
    public bool GetTangent(double ratio, out zaldaNia.Canvas.Geometry.Structs.PointD p, out zaldaNia.Canvas.Geometry.Structs.PointD tangent)
    {
      // A ratio of exactly 1 is handled apart, so the tangent comes from the final segment,
      // including its control point, rather than from the length walk.
      if (ratio == 1.0d)
      {
        double movx2 = 0;
        double movy2 = 0;
        double qx = 0;
        double qy = 0;
        int i2 = 0;
        int last2 = numTypes - 1;

        // This walks every segment except the last. It leaves (qx,qy) at the end of the
        // second-to-last segment and i2 at the last segment's coordinates.
        for (int j = 0; j < last2; j++)
        {
          switch (types[j])
          {
            case SEG_MOVETO:
              qx = movx2 = coords[i2++];
              qy = movy2 = coords[i2++];
              break;
            case SEG_LINETO:
              qx = coords[i2++];
              qy = coords[i2++];
              break;
            case SEG_QUADTO:
              i2 += 2;
              qx = coords[i2++];
              qy = coords[i2++];
              break;
            case SEG_CUBICTO:
              i2 += 4;
              qx = coords[i2++];
              qy = coords[i2++];
              break;
            case SEG_CLOSE:
              qx = movx2;
              qy = movy2;
              break;
            default:
              throw new Exception("Bad type!");
          }
        }

        // A path of one segment or none has no direction, so the fallback tangent (1,0) is
        // returned with false.
        if (numTypes <= 1)
        {
          p = new zaldaNia.Canvas.Geometry.Structs.PointD(qx, qy);
          tangent = new zaldaNia.Canvas.Geometry.Structs.PointD(1, 0);
          return false;
        }

        double endx = qx;
        double endy = qy;
        switch (types[last2])
        {
          case SEG_CLOSE:
            endx = movx2;
            endy = movy2;
            break;
          // For a cubic, the tangent at the end runs from its second control point to the end
          // point, so the start point of the final segment is replaced by that control point.
          case SEG_CUBICTO:
            i2 += 2;
            qx = coords[i2++];
            qy = coords[i2++];
            endx = coords[i2++];
            endy = coords[i2++];
            break;
          case SEG_LINETO:
            endx = coords[i2++];
            endy = coords[i2++];
            break;
          // For a quadratic, the tangent at the end runs from its single control point.
          case SEG_QUADTO:
            qx = coords[i2++];
            qy = coords[i2++];
            endx = coords[i2++];
            endy = coords[i2++];
            break;
        }

        double dx2 = endx - qx;
        double dy2 = endy - qy;
        double dist = Math.Sqrt(dx2 * dx2 + dy2 * dy2);
        p = new zaldaNia.Canvas.Geometry.Structs.PointD(endx, endy);
        // The tangent is normalized here. A zero-length final segment gives (1,0), but the method
        // still returns true.
        if (dist > 0)
          tangent = new zaldaNia.Canvas.Geometry.Structs.PointD(dx2 / dist, dy2 / dist);
        else
          tangent = new zaldaNia.Canvas.Geometry.Structs.PointD(1, 0);
        return true;
      }

      double x = GetLength();

      if (x <= 0.0d)
      {
        p = zaldaNia.Canvas.Geometry.Structs.PointD.Origin;
        tangent = new zaldaNia.Canvas.Geometry.Structs.PointD(1, 0);
        return false;
      }
      // This is the target arc length. For example, on a total length of 20 a ratio of 0.25 looks
      // for the point at 5.
      double length = x*ratio;
      double movx = 0;
      double movy = 0;
      double curx = 0;
      double cury = 0;
      double cLength = 0;
      int i = 0;

      for (int j = 0; j < numTypes; j++)
      {
        double nextx;
        double nexty;
        switch (types[j])
        {
          case SEG_MOVETO:
            curx = movx = coords[i++];
            cury = movy = coords[i++];
            // A MoveTo is a jump and adds no length.
            continue;
          case SEG_LINETO:
            nextx = coords[i++];
            nexty = coords[i++];
            break;
          case SEG_QUADTO:
            // Curves are measured by their chords, skipping the control points, to match
            // GetLength.
            i += 2;
            nextx = coords[i++];
            nexty = coords[i++];
            break;
          case SEG_CUBICTO:
            i += 4;
            nextx = coords[i++];
            nexty = coords[i++];
            break;
          case SEG_CLOSE:
            nextx = movx;
            nexty = movy;
            break;
          default:
            throw new Exception("Bad type!");
        }

        double dx = nextx - curx;
        double dy = nexty - cury;
        double segmentLength = Math.Sqrt(dx * dx + dy * dy);
        // The strict > means a ratio that lands exactly on a segment end is placed on the
        // following segment. Zero-length segments can never be chosen, so segmentLength is never
        // zero at the division.
        if (cLength + segmentLength > length)
        {
          length -= cLength;
          tangent = new zaldaNia.Canvas.Geometry.Structs.PointD(dx / segmentLength, dy / segmentLength);
          p = new zaldaNia.Canvas.Geometry.Structs.PointD(curx + length * dx / segmentLength, cury + length * dy / segmentLength);
          return true;
        }
        cLength += segmentLength;
        curx = nextx;
        cury = nexty;
      }
      // This is reached when the ratio is outside 0 to 1 or rounding overshoots. It returns the
      // final point with the fallback tangent.
      p = new zaldaNia.Canvas.Geometry.Structs.PointD(curx, cury);
      tangent = new zaldaNia.Canvas.Geometry.Structs.PointD(1, 0);
      return false;
    }

    /// <summary>
    /// Compute the tangent for a given ratio on a single line or closing segment of the path.
    /// </summary>
    /// <param name="segmentIndex">the index of the segment to use (use 0 for the first segment)</param>
    /// <param name="ratio">The ratio of the tangent (ranges from 0 to 1) e.g. 0.5 returns the tangent in the middle of the segment.</param>
    /// <param name="p">Returns the point at the given ratio.</param>
    /// <param name="tangent">Returns the tangent at the given ratio.</param>
    /// <returns> <code>true</code> if the segment was found. <code>false</code> if the tangent is {1,0}, this is the fallback if there is no such segment.</returns>
    public bool GetTangent(int segmentIndex, double ratio, out zaldaNia.Canvas.Geometry.Structs.PointD p, out zaldaNia.Canvas.Geometry.Structs.PointD tangent)
    {
      double movx = 0;
      double movy = 0;
      double curx = 0;
      double cury = 0;
      int i = 0;
      for (int j = 0; j < numTypes; j++)
      {
        switch (types[j])
        {
          case SEG_MOVETO:
            movx = curx = coords[i++];
            movy = cury = coords[i++];
            break;
          // Handle lines.
          case SEG_LINETO:
            double movxX = coords[i++];
            double movyY = coords[i++];
            // segmentIndex counts only LINETO and CLOSE segments, the same ones GetSegmentCount
            // counts. Curves and moves are not counted.
            if (segmentIndex == 0)
            {
              double dx3 = movxX - curx;
              double dy3 = movyY - cury;

              p = new zaldaNia.Canvas.Geometry.Structs.PointD(curx + ratio * dx3, cury + ratio * dy3);
              bool isCorrectTangent = dx3 != 0 || dy3 != 0;
              // This tangent is not normalized, and its length equals the segment's. A degenerate
              // segment gives (1, 0).
              tangent = new zaldaNia.Canvas.Geometry.Structs.PointD(isCorrectTangent ? dx3 : 1, dy3);
              return true;
            }
            segmentIndex -= 1;
            curx = movxX;
            cury = movyY;
            break;
          // Curves are skipped.
          case SEG_QUADTO:
            // Curves are stepped over, but the current point still moves to their end, so a
            // following line starts in the right place.
            i += 2;
            double x = coords[i++];
            double y = coords[i++];
            curx = x;
            cury = y;
            break;
          case SEG_CUBICTO:
            i += 4;
            double x3 = coords[i++];
            double y3 = coords[i++];
            curx = x3;
            cury = y3;
            break;
          case SEG_CLOSE:
            double movx1 = movx;
            double movy1 = movy;

            if (segmentIndex == 0)
            {
              double dx3 = movx1 - curx;
              double dy3 = movy1 - cury;

              p = new zaldaNia.Canvas.Geometry.Structs.PointD(curx + ratio * dx3, cury + ratio * dy3);
              bool isCorrectTangent = dx3 != 0 || dy3 != 0;
              tangent = new zaldaNia.Canvas.Geometry.Structs.PointD(isCorrectTangent ? dx3 : 1, dy3);
              return true;
            }
            segmentIndex -= 1;
            curx = movx;
            cury = movy;
            break;
          default:
            throw new Exception("Bad type!");
        }
      }
      p = new zaldaNia.Canvas.Geometry.Structs.PointD(curx, cury);
      tangent = new zaldaNia.Canvas.Geometry.Structs.PointD(1, 0);
      return false;
    }

    /// <summary>
    /// Tells the number of line and closing segments of this path.
    /// </summary>
    /// <returns>The number of segments.</returns>
    public int GetSegmentCount()
    {
      // Only LINETO and CLOSE are counted, to match the indexing of GetTangent(int, ...).
      int result = 0;
      for (int j = 0; j < numTypes; j++)
      {
        switch (types[j])
        {
          case SEG_LINETO:
          case SEG_CLOSE:
            result++;
            break;
        }
      }
      return result;
    }

    /// <summary>
    /// Computes the length of this path.
    /// </summary>
    /// <returns>The length of this path</returns>
    /// <remarks>Curves are approximated by the lines connecting their end points.</remarks>
    public double GetLength()
    {
      double movx2 = 0;
      double movy2 = 0;
      double qx = 0;
      double qy = 0;
      double length = 0;
      int i2 = 0;

      for (int j = 0; j < numTypes; j++)
      {
        double x;
        double y;
        switch (types[j])
        {
          case SEG_MOVETO:
            qx = movx2 = coords[i2++];
            qy = movy2 = coords[i2++];
            // A MoveTo adds no length. The next segment is measured from the new start.
            continue;
          case SEG_LINETO:
            x = coords[i2++];
            y = coords[i2++];
            break;
          case SEG_QUADTO:
            i2 += 2;
            x = coords[i2++];
            y = coords[i2++];
            break;
          case SEG_CUBICTO:
            i2 += 4;
            x = coords[i2++];
            y = coords[i2++];
            break;
          case SEG_CLOSE:
            // The closing line adds the distance back to the last MoveTo, which is 0 if the
            // subpath already ends there.
            x = movx2;
            y = movy2;
            break;
          default:
            throw new Exception("Bad type!");
        }
        double dx1 = x - qx;
        double dy1 = y - qy;
        // Curves count only their chord length. For example, a quarter circle of radius 10 adds
        // about 14.14 rather than about 15.71.
        length += Math.Sqrt(dx1 * dx1 + dy1 * dy1);
        qx = x;
        qy = y;
      }
      return length;
    }

    /// <summary>
    /// Compute the bounding box with the specified maximum error. 
    /// </summary>
    /// <param name="eps">Decides when to stop approximating curves.</param>
    /// <returns>the bounds of this path</returns>
    /// <remarks>
    /// <code>eps</code> is like the flatness used by <see cref="GeometryPath.Flatten(double)"/>.
    /// </remarks>
    public RectD GetBounds(double eps)
    {
      return ComputeBounds(eps);
    }

    /// <summary>
    /// Calculates the outline rectangle of the path.
    /// </summary>
    /// <returns>The outline rectangle.</returns>
    /// <remarks>
    /// Note: The outline is not the exact bounding box since it contains the off curve control points.
    /// </remarks>
    public RectD GetBounds()
    {
      // Control points are included, so the box can be larger than the drawn curve but never
      // smaller.
      int i = 0;
      double minx = double.MaxValue;
      double miny = double.MaxValue;
      double maxx = double.MinValue;
      double maxy = double.MinValue;

      for (int j = 0; j < numTypes; j++)
      {
        int pointCount;
        switch (types[j])
        {
          case SEG_CUBICTO:
            pointCount = 3;
            break;
          case SEG_QUADTO:
            pointCount = 2;
            break;
          case SEG_LINETO:
          case SEG_MOVETO:
            pointCount = 1;
            break;
          default:
            // CLOSE adds no point and consumes no coordinates.
            pointCount = 0;
            break;
        }
        for (int k = 0; k < pointCount; k++)
        {
          double x = coords[i++];
          double y = coords[i++];
          if (x < minx) minx = x;
          if (x > maxx) maxx = x;
          if (y < miny) miny = y;
          if (y > maxy) maxy = y;
        }
      }

      // minx stays at MaxValue only when no point was seen.
      return minx != double.MaxValue ? new RectD(minx, miny, maxx - minx, maxy - miny) : RectD.Empty;
    }

    /// <summary>
    /// Checks if the line (x1,y1)-(x2,y2) crosses the horizontal ray starting at (px,py).
    /// </summary>
    private static bool CrossesRay(double x1, double y1, double x2, double y2, double px, double py)
    {
      // The vertical range is half-open: the lower end counts and the upper end does not. A ray
      // through a shared vertex is then counted once, not twice.
      if (y1 < y2)
      {
        if (py < y1) return false;
        if (py == y2) return false;
      }
      else
      {
        if (py < y2) return false;
        if (py == y1) return false;
      }

      // A segment that lies wholly to the left of the point cannot meet a ray that runs to the
      // right.
      if (x1 < x2)
      {
        if (px > x2) return false;
      }
      else
      {
        if (px > x1) return false;
      }

      double dx = x2 - x1;
      double dy = y2 - y1;
      double det = -dy;
      // A horizontal segment never counts as a crossing.
      if (det == 0)
        return false;

      // t is the position of the ray's height along the segment. The !(...) form also rejects NaN.
      double t = (y1 - py) / det;
      if (!(t >= 0) || !(t <= 1))
        return false;

      // s is the distance from the point to the crossing along +x, times the segment's sign. Only
      // crossings to the right of the point, s >= 0, count.
      double s = (dx * (y1 - py) - dy * (x1 - px)) / det;
      return s >= 0;
    }

    /// <summary>
    /// Tests whether this path contains the given point.
    /// </summary>
    public bool Contains(zaldaNia.Canvas.Geometry.Structs.PointD p)
    {
      return ContainsCore(p.X, p.Y, 0.5);
    }

    /// <summary>
    /// Tests whether this path contains the given point.
    /// </summary>
    public bool Contains(IPoint p)
    {
      return ContainsCore(p.X, p.Y, 0.5);
    }

    /// <summary>
    /// Tests whether this path contains the given point.
    /// </summary>
    public bool Contains(zaldaNia.Canvas.Geometry.Structs.PointD p, double eps)
    {
      return ContainsCore(p.X, p.Y, eps);
    }

    /// <summary>
    /// Computes an even-odd inside/outside test by counting crossings of a horizontal ray.
    /// </summary>
    private bool ContainsCore(double X, double Y, double eps)
    {
      int cross = 0;
      double curx = 0;
      double cury = 0;
      double movx = 0;
      double movy = 0;
      int i = 0;

      // This is the even-odd rule. Each crossing of the ray toward +x flips inside and outside, so
      // an odd total means inside.
      for (int j = 0; j < numTypes; j++)
      {
        switch (types[j])
        {
          // Handle the closing line.
          case SEG_CLOSE:
            // An open subpath is not closed implicitly. Only an explicit CLOSE contributes its
            // closing edge.
            cross += CrossesRay(curx, cury, curx = movx, cury = movy, X, Y) ? 1 : 0;
            break;
          // Handle arbitrary curves by recursing.
          case SEG_CUBICTO:
            double zx = curx;
            double zy = cury;
            double p0x = coords[i++];
            double p0y = coords[i++];
            double p1x = coords[i++];
            double p1y = coords[i++];
            double qx = curx = coords[i++];
            double qy = cury = coords[i++];

            // Cubics are bisected until flat, and each flat piece contributes at most one
            // crossing.
            cross += CountCubicCrossings(zx, zy, p0x, p0y, p1x, p1y, qx, qy, X, Y, 10, eps);
            break;
          // Handle single points.
          case SEG_MOVETO:
            curx = movx = coords[i++];
            cury = movy = coords[i++];
            break;
            // Handle lines.
          case SEG_LINETO:
            if (CrossesRay(curx, cury, curx = coords[i++], cury = coords[i++], X, Y))
              cross++;
            break;
          
            // We don't do quadratic curves.
            // Convert to cubic ones and handle them as well.
          case SEG_QUADTO:
            double qax = curx;
            double qay = cury;
            double cx0 = coords[i++];
            double cy0 = coords[i++];
            double cax = qax * 0.33333333 + cx0 * 0.66666666;
            double cay = qay * 0.33333333 + cy0 * 0.66666666;
            double x = curx = coords[i++];
            double y = cury = coords[i++];
            double cbx = x * 0.33333333 + cx0 * 0.66666666;
            double cby = y * 0.33333333 + cy0 * 0.66666666;

            cross += CountCubicCrossings(qax, qay, cax, cay, cbx, cby, x, y, X, Y, 10, eps);           
            break;
          default:
            throw new Exception("Bad type!");
        }
      }

      // Crossings are never negative, so % 2 == 1 is a correct odd test.
      return ((cross % 2) == 1);
    }

    /// <summary>
    /// Tests whether the outline of this path passes within the given distance of a point.
    /// </summary>
    /// <param name="p">The point to test</param>
    /// <param name="eps">The allowed distance of the point to the outline.</param>
    /// <returns>Whether or not the outline of this path hits the specified point.</returns>
    public bool OutlineContains(zaldaNia.Canvas.Geometry.Structs.PointD p, double eps)
    {
      double px = p.X;
      double py = p.Y;

      double currx = 0;
      double curry = 0;
      double movx = 0;
      double movy = 0;
      int i = 0;
      int numSegments = numTypes;
      
      for (int j = 0; j < numSegments; j++)
      {
        switch (types[j])
        {
          // Handle the closing line.
          case SEG_CLOSE:
            // eps here is a distance in coordinate units, not the flatness used by the other
            // methods.
            if (IntersectsCircle(currx, curry, currx = movx, curry = movy, px, py, eps))
              return true;
            break;
          // Handle arbitrary curves by recursing.
          case SEG_CUBICTO:
            double zx = currx;
            double zy = curry;
            double p0x = coords[i++];
            double p0y = coords[i++];
            double p1x = coords[i++];
            double p1y = coords[i++];
            double qx = currx = coords[i++];
            double qy = curry = coords[i++];

            // Cubics recurse to depth 12 and quadratics to depth 10 here.
            if (CubicIntersectsRect(zx, zy, p0x, p0y, p1x, p1y, qx, qy, px, py, 12, eps))
              return true;
            break;
          // Handle single points.
          case SEG_MOVETO:
            currx = movx = coords[i++];
            curry = movy = coords[i++];
            break;
          // Handle lines.
          case SEG_LINETO:
            if (IntersectsCircle(currx, curry, currx = coords[i++], curry = coords[i++], px, py, eps))
              return true;
            break;
          // We don't do quadratic curves.
          // Convert to cubic ones and handle them as well.
          case SEG_QUADTO:
            double qax = currx;
            double qay = curry;
            double q1x = coords[i++];
            double q1y = coords[i++];
            double cx1 = qax * 0.33333333 + q1x * 0.66666666;
            double cy1 = qay * 0.33333333 + q1y * 0.66666666;
            double cx2 = currx = coords[i++];
            double cy2 = curry = coords[i++];
            double cx = cx2 * 0.33333333 + q1x * 0.66666666;
            double cy = cy2 * 0.33333333 + q1y * 0.66666666;

            if (CubicIntersectsRect(qax, qay, cx1, cy1, cx, cy, cx2, cy2, px, py, 10, eps))
              return true;
            break;
          default:
            throw new Exception("Bad type!");
        }
      }

      return false;
    }

    /// <summary>
    /// Tests whether the cubic curve (x0,y0)->(c1x,c1y)->(c2x,c2y)->(x1,y1) passes within eps of the point (px,py).
    /// </summary>
    internal static bool CubicIntersectsRect(double x0, double y0, double c1x, double c1y, double c2x, double c2y, double x1, double y1, double px, double py, int depth, double eps)
    {
      // Early outs use the control-point hull widened by eps. A curve cannot come within eps of a
      // point outside that box.
      double leftFlat = Math.Min(Math.Min(c2x, x1), Math.Min(x0, c1x)) - eps;
      if (px < leftFlat)
        return false;

      double rightFlat = Math.Max(Math.Max(c2x, x1), Math.Max(x0, c1x)) + eps;
      if (px > rightFlat)
        return false;

      double botFlat = Math.Min(Math.Min(c2y, y1), Math.Min(y0, c1y)) - eps;
      if (py < botFlat)
        return false;

      double topFlat = Math.Max(Math.Max(c2y, y1), Math.Max(y0, c1y)) + eps;
      if (py > topFlat)
        return false;

      if (depth-- >= 0)
      {
        double m1x = (x0 + c1x) * 0.5;
        double m1y = (y0 + c1y) * 0.5;
        double m2x = (c1x + c2x) * 0.5;
        double m2y = (c1y + c2y) * 0.5;
        double m3x = (c2x + x1) * 0.5;
        double m3y = (c2y + y1) * 0.5;
        double m12x = (m1x + m2x) * 0.5;
        double m12y = (m1y + m2y) * 0.5;
        double m23x = (m2x + m3x) * 0.5;
        double m23y = (m2y + m3y) * 0.5;
        double mx = (m12x + m23x) * 0.5;
        double my = (m12y + m23y) * 0.5;

        double lx = x1 - x0;
        double ly = y1 - y0;
        double d1 = Math.Abs((c1x - x1) * ly - (c1y - y1) * lx);
        double d2 = Math.Abs((c2x - x1) * ly - (c2y - y1) * lx);
        // The 0.3 factor makes the flatness test stricter than in FlattenCubic, so the chord stays
        // closer to the curve.
        if ((d1 + d2) * (d1 + d2) < eps * 0.3 * (lx * lx + ly * ly))
          return IntersectsCircle(x0, y0, x1, y1, px, py, eps);

        return CubicIntersectsRect(x0, y0, m1x, m1y, m12x, m12y, mx, my, px, py, depth, eps) ||
               CubicIntersectsRect(mx, my, m23x, m23y, m3x, m3y, x1, y1, px, py, depth, eps);
      }
      // At the depth limit, the piece is tested by its chord.
      return IntersectsCircle(x0, y0, x1, y1, px, py, eps);
    }

    /// <summary>
    /// Computes the smallest ray parameter of an intersection between the ray from (ax,ay) in direction (dx,dy) and the cubic curve
    /// (x0,y0)->(c1x,c1y)->(c2x,c2y)->(x1,y1) or infinity if none.
    /// </summary>
    internal static double GetCubicRayDistance(double x0, double y0, double c1x, double c1y, double c2x, double c2y, double x1, double y1, double ax, double ay, double dx, double dy, int depth, double eps)
    {
      // Each early out needs the anchor outside one side and the ray pointing away from it,
      // because only then can the ray never enter the box.
      double leftFlat = Math.Min(Math.Min(c2x, x1), Math.Min(x0, c1x)) - eps;
      if (ax < leftFlat && dx <= 0)
        return double.PositiveInfinity;

      double rightFlat = Math.Max(Math.Max(c2x, x1), Math.Max(x0, c1x)) + eps;
      if (ax > rightFlat && dx >= 0)
        return double.PositiveInfinity;

      double botFlat = Math.Min(Math.Min(c2y, y1), Math.Min(y0, c1y)) - eps;
      if (ay < botFlat && dy <= 0)
        return double.PositiveInfinity;

      double topFlat = Math.Max(Math.Max(c2y, y1), Math.Max(y0, c1y)) + eps;
      if (ay > topFlat && dy >= 0)
        return double.PositiveInfinity;

      // The side tests above do not cover rays that pass the box diagonally, so an exact
      // ray-to-box test follows.
      if (!CubicOverlapsRect(leftFlat, botFlat, rightFlat - leftFlat, topFlat - botFlat, ax, ay, dx, dy))
        return double.PositiveInfinity;

      if (depth-- >= 0)
      {
        double m1x = (x0 + c1x) * 0.5;
        double m1y = (y0 + c1y) * 0.5;
        double m2x = (c1x + c2x) * 0.5;
        double m2y = (c1y + c2y) * 0.5;
        double m3x = (c2x + x1) * 0.5;
        double m3y = (c2y + y1) * 0.5;
        double m12x = (m1x + m2x) * 0.5;
        double m12y = (m1y + m2y) * 0.5;
        double m23x = (m2x + m3x) * 0.5;
        double m23y = (m2y + m3y) * 0.5;
        double mx = (m12x + m23x) * 0.5;
        double my = (m12y + m23y) * 0.5;

        double lx = x1 - x0;
        double ly = y1 - y0;
        double d1 = Math.Abs((c1x - x1) * ly - (c1y - y1) * lx);
        double d2 = Math.Abs((c2x - x1) * ly - (c2y - y1) * lx);
        if ((d1 + d2) * (d1 + d2) < eps * 0.3 * (lx * lx + ly * ly))
          return GetRayParameter(x0, y0, x1, y1, ax, ay, dx, dy);

        // The nearest hit on either half is the nearest hit on the whole piece.
        return Math.Min(
            GetCubicRayDistance(x0, y0, m1x, m1y, m12x, m12y, mx, my, ax, ay, dx, dy, depth, eps),
            GetCubicRayDistance(mx, my, m23x, m23y, m3x, m3y, x1, y1, ax, ay, dx, dy, depth, eps));
      }
      return GetRayParameter(x0, y0, x1, y1, ax, ay, dx, dy);
    }

    /// <summary>
    /// Count the number of crossings of the horizontal ray starting at (px,py) with the curve
    /// (x0,y0)->(c1x,c1y)->(c2x,c2y)->(x1,y1).
    /// </summary>
    internal static int CountCubicCrossings(double x0, double y0, double c1x, double c1y, double c2x, double c2y, double x1, double y1, double px, double py, int depth, double eps)
    {
      // The ray runs toward +x, so no left-side bound is needed. A curve left of the point is
      // still rejected inside CrossesRay.
      double rightFlat = Math.Max(Math.Max(c2x, x1), Math.Max(x0, c1x));
      if (px > rightFlat)
        return 0;

      double botFlat = Math.Min(Math.Min(c2y, y1), Math.Min(y0, c1y));
      // Points above or below the hull cannot be crossed.
      if (py < botFlat)
        return 0;

      double topFlat = Math.Max(Math.Max(c2y, y1), Math.Max(y0, c1y));
      if (py > topFlat)
        return 0;

      if (depth-- >= 0)
      {
        double m1x = (x0 + c1x) * 0.5;
        double m1y = (y0 + c1y) * 0.5;
        double m2x = (c1x + c2x) * 0.5;
        double m2y = (c1y + c2y) * 0.5;
        double m3x = (c2x + x1) * 0.5;
        double m3y = (c2y + y1) * 0.5;
        double m12x = (m1x + m2x) * 0.5;
        double m12y = (m1y + m2y) * 0.5;
        double m23x = (m2x + m3x) * 0.5;
        double m23y = (m2y + m3y) * 0.5;
        double mx = (m12x + m23x) * 0.5;
        double my = (m12y + m23y) * 0.5;

        double lx = x1 - x0;
        double ly = y1 - y0;
        double d1 = Math.Abs((c1x - x1) * ly - (c1y - y1) * lx);
        double d2 = Math.Abs((c2x - x1) * ly - (c2y - y1) * lx);
        if ((d1 + d2) * (d1 + d2) < eps * 0.3 * (lx * lx + ly * ly))
          return CrossesRay(x0, y0, x1, y1, px, py) ? 1 : 0;

        // Crossings from both halves add up. The half-open rule in CrossesRay keeps the shared
        // midpoint from being counted twice.
        return CountCubicCrossings(x0, y0, m1x, m1y, m12x, m12y, mx, my, px, py, depth, eps) +
               CountCubicCrossings(mx, my, m23x, m23y, m3x, m3y, x1, y1, px, py, depth, eps);
      }
      return CrossesRay(x0, y0, x1, y1, px, py) ? 1 : 0;
    }

    /// <summary>
    /// Computes the smallest intersection parameter between the line (lx1,ly1)-(lx2,ly2) and the curve
    /// (x0,y0)->(c1x,c1y)->(c2x,c2y)->(x1,y1) or infinity if none.
    /// </summary>
    internal static double GetCubicLineDistance(double x0, double y0, double c1x, double c1y, double c2x, double c2y, double x1, double y1, double lx1, double ly1, double lx2, double ly2, int depth, double eps)
    {
      double leftFlat = Math.Min(Math.Min(c2x, x1), Math.Min(x0, c1x)) - eps;
      double rightFlat = Math.Max(Math.Max(c2x, x1), Math.Max(x0, c1x)) + eps;

      double botFlat = Math.Min(Math.Min(c2y, y1), Math.Min(y0, c1y)) - eps;
      double topFlat = Math.Max(Math.Max(c2y, y1), Math.Max(y0, c1y)) + eps;

      // The box is widened by eps, and the recursion continues only while the line passes through
      // it.
      if (!RectangleExtensions.ClipLine(leftFlat, botFlat, rightFlat - leftFlat, topFlat - botFlat, lx1, ly1, lx2, ly2))
        return double.PositiveInfinity;

      if (depth-- >= 0)
      {
        double m1x = (x0 + c1x) * 0.5;
        double m1y = (y0 + c1y) * 0.5;
        double m2x = (c1x + c2x) * 0.5;
        double m2y = (c1y + c2y) * 0.5;
        double m3x = (c2x + x1) * 0.5;
        double m3y = (c2y + y1) * 0.5;
        double m12x = (m1x + m2x) * 0.5;
        double m12y = (m1y + m2y) * 0.5;
        double m23x = (m2x + m3x) * 0.5;
        double m23y = (m2y + m3y) * 0.5;
        double mx = (m12x + m23x) * 0.5;
        double my = (m12y + m23y) * 0.5;

        double lx = x1 - x0;
        double ly = y1 - y0;
        double d1 = Math.Abs((c1x - x1) * ly - (c1y - y1) * lx);
        double d2 = Math.Abs((c2x - x1) * ly - (c2y - y1) * lx);
        if ((d1 + d2) * (d1 + d2) < eps * 0.3 * (lx * lx + ly * ly))
          return GetLineIntersection(x0, y0, x1, y1, lx1, ly1, lx2, ly2);

        // The smaller parameter is the hit closest to the line's first point.
        return Math.Min(
            GetCubicLineDistance(x0, y0, m1x, m1y, m12x, m12y, mx, my, lx1, ly1, lx2, ly2, depth, eps),
            GetCubicLineDistance(mx, my, m23x, m23y, m3x, m3y, x1, y1, lx1, ly1, lx2, ly2, depth, eps));
      }
      return GetLineIntersection(x0, y0, x1, y1, lx1, ly1, lx2, ly2);
    }

    /// <summary>
    /// Tests whether the ray from (ax,ay) in direction (dx,dy) meets the rectangle [rx,ry,rw,rh].
    /// </summary>
    /// <returns>true, if the ray starts inside the rectangle or hits one of its sides, false otherwise.</returns>
    internal static bool CubicOverlapsRect(double rx, double ry, double rw, double rh, double ax, double ay, double dx, double dy)
    {
      // A ray that starts inside the box always counts as overlapping.
      if (RectangleExtensions.ContainsPoint(rx, ry, rw, rh, ax, ay))
        return true;

      if (ax < rx && dx <= 0)
        return false;

      if (ax > rx + rw && dx >= 0)
        return false;

      if (ay < ry && dy <= 0)
        return false;

      if (ay > ry + rh && dy >= 0)
        return false;

      // Otherwise the ray must meet one of the four sides. Each call tests one side as a segment.
      if (GetRayParameter(rx, ry, rx + rw, ry, ax, ay, dx, dy) < double.PositiveInfinity)
        return true;

      if (GetRayParameter(rx, ry, rx, ry + rh, ax, ay, dx, dy) < double.PositiveInfinity)
        return true;

      if (GetRayParameter(rx + rw, ry, rx + rw, ry + rh, ax, ay, dx, dy) < double.PositiveInfinity)
        return true;

      return GetRayParameter(rx, ry + rh, rx + rw, ry + rh, ax, ay, dx, dy) < double.PositiveInfinity;
    }

    /// <summary>
    /// Tests whether the curve (x0,y0)->(c1x,c1y)->(c2x,c2y)->(x1,y1) touches the rectangle [rx,ry,rw,rh], enlarged by eps.
    /// </summary>
    internal static bool CubicTouchesRect(double x0, double y0, double c1x, double c1y, double c2x, double c2y, double x1, double y1, double rx, double ry, double rw, double rh, int depth, double eps)
    {
      // An end point inside the widened rectangle settles the test at once.
      if (RectangleExtensions.ContainsWithMargin(rx, ry, rw, rh, x0, y0, eps))
        return true;

      if (RectangleExtensions.ContainsWithMargin(rx, ry, rw, rh, x1, y1, eps))
        return true;

      // This rejects the rectangle when it lies wholly outside the curve's control hull widened by
      // eps.
      double leftFlat = Math.Min(Math.Min(c2x, x1), Math.Min(x0, c1x)) - eps;
      if (rx + rw < leftFlat)
        return false;

      double rightFlat = Math.Max(Math.Max(c2x, x1), Math.Max(x0, c1x)) + eps;
      if (rx > rightFlat)
        return false;

      double botFlat = Math.Min(Math.Min(c2y, y1), Math.Min(y0, c1y)) - eps;
      if (ry + rh < botFlat)
        return false;

      double topFlat = Math.Max(Math.Max(c2y, y1), Math.Max(y0, c1y)) + eps;
      if (ry > topFlat)
        return false;

      if (depth-- >= 0)
      {
        double m1x = (x0 + c1x) * 0.5;
        double m1y = (y0 + c1y) * 0.5;
        double m2x = (c1x + c2x) * 0.5;
        double m2y = (c1y + c2y) * 0.5;
        double m3x = (c2x + x1) * 0.5;
        double m3y = (c2y + y1) * 0.5;
        double m12x = (m1x + m2x) * 0.5;
        double m12y = (m1y + m2y) * 0.5;
        double m23x = (m2x + m3x) * 0.5;
        double m23y = (m2y + m3y) * 0.5;
        double mx = (m12x + m23x) * 0.5;
        double my = (m12y + m23y) * 0.5;

        double lx = x1 - x0;
        double ly = y1 - y0;
        double d1 = Math.Abs((c1x - x1) * ly - (c1y - y1) * lx);
        double d2 = Math.Abs((c2x - x1) * ly - (c2y - y1) * lx);
        // A flat piece is tested as its chord against the rectangle widened by eps.
        if ((d1 + d2) * (d1 + d2) < eps * 0.3 * (lx * lx + ly * ly))
          return RectangleExtensions.ClipLineWithMargin(x0, y0, x1, y1, rx, ry, rw, rh, eps);

        return CubicTouchesRect(x0, y0, m1x, m1y, m12x, m12y, mx, my, rx, ry, rw, rh, depth, eps) ||
               CubicTouchesRect(mx, my, m23x, m23y, m3x, m3y, x1, y1, rx, ry, rw, rh, depth, eps);
      }

      // At the depth limit, the chord is tested first and then each control point as a further
      // chance.
      if (RectangleExtensions.ClipLineWithMargin(x0, y0, x1, y1, rx, ry, rw, rh, eps))
        return true;
      if (RectangleExtensions.ContainsWithMargin(rx, ry, rw, rh, c1x, c1y, eps))
        return true;
      return RectangleExtensions.ContainsWithMargin(rx, ry, rw, rh, c2x, c2y, eps);
    }

    /// <summary>
    /// Removes all segments after the current segment of the given cursor.
    /// </summary>
    /// <param name="cursor">A cursor of this path.</param>
    /// <exception cref="ArgumentException">Thrown if the cursor does not belong to this path.</exception>
    public void TruncateAt(PathCursor cursor)
    {
      // Reference equality: a cursor from another path, including a clone, is rejected.
      if (cursor.owner != this)
        throw new ArgumentException();

      // A cursor created before the latest change throws here instead of truncating at a stale
      // index.
      cursor.Validate();
      if (cursor.index >= numTypes)
        return;

      // A cursor before the first segment, right after creation or Reset, removes everything.
      if (cursor.index < 0)
      {
        Clear();
      }
      else
      {
        int index = cursor.index;
        int coordIndex = cursor.coordIndex;
        // Stepping the cursor forward gives the type and coordinate offsets where the kept part
        // ends. On the last segment there is nothing to remove.
        if (cursor.MoveNext())
        {
          modified++;
          numTypes = cursor.index;
          numCoords = cursor.coordIndex;
        }
        // The cursor is restored so it still points at the kept last segment. Its version is then
        // synced so it stays valid after this change.
        cursor.index = index;
        cursor.coordIndex = coordIndex;
      }
      cursor.version = modified;
    }

    /// <summary>
    /// Shrinks the internal arrays to the size that is actually used.
    /// </summary>
    public void TrimExcess()
    {
      // The arrays shrink to exactly the used size. The next append then grows them again through
      // EnsureCapacity.
      if (numCoords < coords.Length)
      {
        var faa = new float[numCoords];
        Array.Copy(coords, 0, faa, 0, numCoords);
        coords = faa;
      }
      if (numTypes < types.Length)
      {
        var tmp = new byte[numTypes];
        Array.Copy(types, 0, tmp, 0, numTypes);
        types = tmp;
      }
    }

    /// <summary>
    /// Removes all segments before the current segment of the given cursor. The end point of the current segment
    /// becomes the start point of the path.
    /// </summary>
    /// <param name="cursor">A cursor of this path.</param>
    /// <exception cref="ArgumentException">Thrown if the cursor does not belong to this path.</exception>
    public void TruncateBefore(PathCursor cursor)
    {
      if (cursor.owner != this)
        throw new ArgumentException();

      cursor.Validate();
      // Index 0 already is the first segment, and -1 means the cursor is not positioned, so
      // nothing is removed.
      if (cursor.index <= 0)
        return;

      if (cursor.index > numTypes)
      {
        Clear();
      }
      else
      {
        // The end point of the current segment is read before any data moves, because it becomes
        // the new starting MoveTo.
        double[] start = new double[2];
        cursor.GetCoordinates(start);
        if (cursor.MoveNext())
        {
          // The tail from the next segment onward moves to slot 1 in types and offset 2 in coords.
          // This leaves room for the new leading MoveTo.
          Array.Copy(types, cursor.index, types, 1, numTypes - cursor.index);
          // For example, with 5 types and the next segment at index 3, types 3 and 4 move to 1 and
          // 2, and numTypes becomes 3.
          numTypes -= cursor.index - 1;
          Array.Copy(coords, cursor.coordIndex, coords, 2, numCoords - cursor.coordIndex);
          numCoords -= cursor.coordIndex - 2;
        }
        else
        {
          // When nothing follows the current segment, the path shrinks to a single MoveTo at its
          // end point.
          numTypes = 1;
          numCoords = 2;
        }
        modified++;
        types[0] = SEG_MOVETO;
        coords[0] = (float) start[0];
        coords[1] = (float) start[1];
      }
      // The cursor is re-synced and moved back to index 0, so its coordIndex matches the shifted
      // arrays.
      cursor.version = modified;
      cursor.Reset();
      cursor.MoveNext();
    }

    /// <summary>
    /// A cursor over the segments of a <see cref="GeometryPath"/>.
    /// </summary>
    public class PathCursor
    {
        /// <summary>
        /// The <see cref="GeometryPath"/> to visit.
        /// </summary>
        internal readonly GeometryPath owner;
        /// <summary>
        /// The modification counter.
        /// </summary>
        internal int version;

        /// <summary>
        /// The current segment type index.
        /// </summary>
        internal int index;

        /// <summary>
        /// The current coordinates index.
        /// </summary>
        internal int coordIndex;

        /// <summary>
        /// Creates a new <see cref="PathCursor"/> object.
        /// </summary>
        /// <param name="path">The path to visit.</param>
        internal PathCursor(GeometryPath path)
        {
            this.owner = path;
            this.version = path.modified;
            // Index -1 means not yet positioned. MoveNext must be called before the segment
            // accessors are used.
            this.index = -1;
            this.coordIndex = 0;
        }

        /// <summary>
        /// Tests if the path has been changed during iteration.
        /// </summary>
        internal void Validate()
        {
            if (this.owner.modified != this.version)
            {
                throw new InvalidOperationException("Path has been modified concurrently!");
            }
        }

        /// <summary>
        /// Moves the cursor to the next segment.
        /// </summary>
        /// <returns>false if there is no next segment.</returns>
        public bool MoveNext()
        {
            this.Validate();
            if (this.index < 0)
            {
                if (this.owner.numTypes < 1)
                {
                    return false;
                }

                this.index = 0;
                return true;
            }
            else if (index < owner.numTypes - 1)
            {
                switch (this.owner.types[this.index])
                {
                    case SEG_MOVETO:
                    case SEG_LINETO:
                        this.coordIndex += 2;
                        break;
                    case SEG_QUADTO:
                        this.coordIndex += 4;
                        break;
                    case SEG_CUBICTO:
                        this.coordIndex += 6;
                        break;
                    case SEG_CLOSE:
                        break;
                    default:
                        break;
                }

                ++this.index;
                return true;
            }

            // The cursor stays on the last segment instead of moving past the end.
            return false;
        }

        /// <summary>
        /// Resets the <see cref="PathCursor"/>.
        /// </summary>
        public void Reset()
        {
            this.Validate();
            this.index = -1;
            this.coordIndex = 0;
        }

        /// <summary>
        /// Moves the cursor to the last segment.
        /// </summary>
        /// <returns>false if the path is empty.</returns>
        public bool MoveToLast()
        {
            this.Validate();
            if (owner.numTypes > 0)
            {
                this.index = this.owner.numTypes - 1;
                // Counting back from numCoords by the last segment's size gives its start offset,
                // without walking the path.
                this.coordIndex = owner.numCoords;
                switch (this.owner.types[this.index])
                {
                    case SEG_CUBICTO:
                        coordIndex -= 6;
                        break;
                    case SEG_LINETO:
                    case SEG_MOVETO:
                        coordIndex -= 2;
                        break;
                    case SEG_QUADTO:
                        coordIndex -= 4;
                        break;
                    case SEG_CLOSE:
                        break;
                    default:
                        break;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Gets the index of the current segment.
        /// </summary>
        public int Index
        {
            get
            {
                return index;
            }
        }

        /// <summary>
        /// Moves the cursor to the previous segment.
        /// </summary>
        /// <returns>false if the cursor is at the first segment.</returns>
        public bool MovePrevious()
        {
            this.Validate();
            // Stepping back subtracts the size of the segment being entered, which mirrors
            // MoveNext.
            if (index > 0)
            {
                index--;
                switch (this.owner.types[this.index])
                {
                    case SEG_CUBICTO:
                        this.coordIndex -= 6;
                        break;
                    case SEG_LINETO:
                    case SEG_MOVETO:
                        this.coordIndex -= 2;
                        break;
                    case SEG_QUADTO:
                        this.coordIndex -= 4;
                        break;
                    case SEG_CLOSE:
                        break;
                    default:
                        break;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Gets the current segment's <see cref="PathSegmentType"/>.
        /// </summary>
        public PathSegmentType GetSegmentKind()
        {
            this.Validate();
            switch (this.owner.types[this.index])
            {
                case SEG_QUADTO:
                    return PathSegmentType.QuadTo;
                case SEG_LINETO:
                    return PathSegmentType.LineTo;
                case SEG_CUBICTO:
                    return PathSegmentType.CubicTo;
                case SEG_MOVETO:
                    return PathSegmentType.MoveTo;
                case SEG_CLOSE:
                    return PathSegmentType.Close;
                default:
                    return PathSegmentType.Close;
            }
        }

        /// <summary>
        /// Copies all coordinates of the current segment into the given array.
        /// Coordinates storing ordering example: QuadCurveTo: x1,y1,x2,y2, CubicCurveTo: x1,y1,x2,y2,x3,y3.
        /// </summary>
        public PathSegmentType GetSegment(double[] coordinates)
        {
            this.Validate();
            switch (this.owner.types[this.index])
            {
                case SEG_QUADTO:
                    coordinates[0] = this.owner.coords[this.coordIndex];
                    coordinates[1] = this.owner.coords[this.coordIndex + 1];
                    coordinates[2] = this.owner.coords[this.coordIndex + 2];
                    coordinates[3] = this.owner.coords[this.coordIndex + 3];
                    return PathSegmentType.QuadTo;
                case SEG_LINETO:
                    coordinates[0] = this.owner.coords[this.coordIndex];
                    coordinates[1] = this.owner.coords[this.coordIndex + 1];
                    return PathSegmentType.LineTo;
                case SEG_CUBICTO:
                    coordinates[0] = this.owner.coords[this.coordIndex];
                    coordinates[1] = this.owner.coords[this.coordIndex + 1];
                    coordinates[2] = this.owner.coords[this.coordIndex + 2];
                    coordinates[3] = this.owner.coords[this.coordIndex + 3];
                    coordinates[4] = this.owner.coords[this.coordIndex + 4];
                    coordinates[5] = this.owner.coords[this.coordIndex + 5];
                    return PathSegmentType.CubicTo;
                case SEG_MOVETO:
                    coordinates[0] = this.owner.coords[this.coordIndex];
                    coordinates[1] = this.owner.coords[this.coordIndex + 1];
                    return PathSegmentType.MoveTo;
                case SEG_CLOSE:
                    return PathSegmentType.Close;
                default:
                    return PathSegmentType.Close;
            }
        }

        /// <summary>
        /// Gets the x-coordinate of the end point of the current segment.
        /// The end point of a <see cref="PathSegmentType.Close"/> is (0,0).
        /// </summary>
        public double GetEndX()
        {
            this.Validate();
            switch (this.owner.types[this.index])
            {
                case SEG_QUADTO:
                    return this.owner.coords[this.coordIndex + 2];
                case SEG_LINETO:
                    return this.owner.coords[this.coordIndex];
                case SEG_CUBICTO:
                    return this.owner.coords[this.coordIndex + 4];
                case SEG_MOVETO:
                    return this.owner.coords[this.coordIndex];
                case SEG_CLOSE:
                    return 0;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Returns the end point of the current segment.
        /// </summary>
        public zaldaNia.Canvas.Geometry.Structs.PointD CurrentEndPoint
        {
            get
            {
                this.Validate();
                switch (this.owner.types[this.index])
                {
                    case SEG_QUADTO:
                        return new zaldaNia.Canvas.Geometry.Structs.PointD(this.owner.coords[this.coordIndex + 2], this.owner.coords[this.coordIndex + 3]);
                    case SEG_LINETO:
                        return new zaldaNia.Canvas.Geometry.Structs.PointD(this.owner.coords[this.coordIndex], this.owner.coords[this.coordIndex + 1]);
                    case SEG_CUBICTO:
                        return new zaldaNia.Canvas.Geometry.Structs.PointD(this.owner.coords[this.coordIndex + 4], this.owner.coords[this.coordIndex + 5]);
                    case SEG_MOVETO:
                        return new zaldaNia.Canvas.Geometry.Structs.PointD(this.owner.coords[this.coordIndex], this.owner.coords[this.coordIndex + 1]);
                    case SEG_CLOSE:
                        return zaldaNia.Canvas.Geometry.Structs.PointD.Origin;
                    default:
                        return zaldaNia.Canvas.Geometry.Structs.PointD.Origin;
                }
            }
        }

        /// <summary>
        /// Gets the y-coordinate of the end point of the current segment.
        /// </summary>
        public double GetEndY()
        {
            this.Validate();
            switch (this.owner.types[this.index])
            {
                case SEG_QUADTO:
                    return this.owner.coords[this.coordIndex + 3];
                case SEG_LINETO:
                    return this.owner.coords[this.coordIndex + 1];
                case SEG_CUBICTO:
                    return this.owner.coords[this.coordIndex + 5];
                case SEG_MOVETO:
                    return this.owner.coords[this.coordIndex + 1];
                case SEG_CLOSE:
                    return 0;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Copies the end point of the current segment into the given array.
        /// </summary>
        public PathSegmentType GetCoordinates(double[] coordinates)
        {
            this.Validate();
            switch (this.owner.types[this.index])
            {
                case SEG_QUADTO:
                    coordinates[0] = this.owner.coords[this.coordIndex + 2];
                    coordinates[1] = this.owner.coords[this.coordIndex + 3];
                    return PathSegmentType.QuadTo;
                case SEG_LINETO:
                    coordinates[0] = this.owner.coords[this.coordIndex];
                    coordinates[1] = this.owner.coords[this.coordIndex + 1];
                    return PathSegmentType.LineTo;
                case SEG_CUBICTO:
                    coordinates[0] = this.owner.coords[this.coordIndex + 4];
                    coordinates[1] = this.owner.coords[this.coordIndex + 5];
                    return PathSegmentType.CubicTo;
                case SEG_MOVETO:
                    coordinates[0] = this.owner.coords[this.coordIndex];
                    coordinates[1] = this.owner.coords[this.coordIndex + 1];
                    return PathSegmentType.MoveTo;
                case SEG_CLOSE:
                    return PathSegmentType.Close;
                default:
                    return PathSegmentType.Close;
            }
        }

        /// <summary>
        /// Returns the end point of the current segment.
        /// </summary>
        public PathSegmentType GetCoordinates(out double x, out double y)
        {
            this.Validate();
            switch (this.owner.types[this.index])
            {
                case SEG_QUADTO:
                    x = this.owner.coords[this.coordIndex + 2];
                    y = this.owner.coords[this.coordIndex + 3];
                    return PathSegmentType.QuadTo;
                case SEG_LINETO:
                    x = this.owner.coords[this.coordIndex];
                    y = this.owner.coords[this.coordIndex + 1];
                    return PathSegmentType.LineTo;
                case SEG_CUBICTO:
                    x = this.owner.coords[this.coordIndex + 4];
                    y = this.owner.coords[this.coordIndex + 5];
                    return PathSegmentType.CubicTo;
                case SEG_MOVETO:
                    x = this.owner.coords[this.coordIndex];
                    y = this.owner.coords[this.coordIndex + 1];
                    return PathSegmentType.MoveTo;
                case SEG_CLOSE:
                    x = 0;
                    y = 0;
                    return PathSegmentType.Close;
                default:
                    x = 0;
                    y = 0;
                    return PathSegmentType.Close;
            }
        }

        /// <summary>
        /// Returns the end point of the current segment.
        /// </summary>
        public PathSegmentType GetCoordinates(out float x, out float y)
        {
            this.Validate();
            switch (this.owner.types[this.index])
            {
                case SEG_QUADTO:
                    x = this.owner.coords[this.coordIndex + 2];
                    y = this.owner.coords[this.coordIndex + 3];
                    return PathSegmentType.QuadTo;
                case SEG_LINETO:
                    x = this.owner.coords[this.coordIndex];
                    y = this.owner.coords[this.coordIndex + 1];
                    return PathSegmentType.LineTo;
                case SEG_CUBICTO:
                    x = this.owner.coords[this.coordIndex + 4];
                    y = this.owner.coords[this.coordIndex + 5];
                    return PathSegmentType.CubicTo;
                case SEG_MOVETO:
                    x = this.owner.coords[this.coordIndex];
                    y = this.owner.coords[this.coordIndex + 1];
                    return PathSegmentType.MoveTo;
                case SEG_CLOSE:
                    x = 0;
                    y = 0;
                    return PathSegmentType.Close;
                default:
                    x = 0;
                    y = 0;
                    return PathSegmentType.Close;
            }
        }

        /// <summary>
        /// Copies the end point of the current segment into the given array.
        /// </summary>
        public PathSegmentType GetCoordinates(float[] coordinates)
        {
            this.Validate();
            switch (this.owner.types[this.index])
            {
                case SEG_QUADTO:
                    coordinates[0] = this.owner.coords[this.coordIndex + 2];
                    coordinates[1] = this.owner.coords[this.coordIndex + 3];
                    return PathSegmentType.QuadTo;
                case SEG_LINETO:
                    coordinates[0] = this.owner.coords[this.coordIndex];
                    coordinates[1] = this.owner.coords[this.coordIndex + 1];
                    return PathSegmentType.LineTo;
                case SEG_CUBICTO:
                    coordinates[0] = this.owner.coords[this.coordIndex + 4];
                    coordinates[1] = this.owner.coords[this.coordIndex + 5];
                    return PathSegmentType.CubicTo;
                case SEG_MOVETO:
                    coordinates[0] = this.owner.coords[this.coordIndex];
                    coordinates[1] = this.owner.coords[this.coordIndex + 1];
                    return PathSegmentType.MoveTo;
                case SEG_CLOSE:
                    return PathSegmentType.Close;
                default:
                    return PathSegmentType.Close;
            }
        }

        /// <summary>
        /// Copies all coordinates of the current segment into the given array.
        /// </summary>
        public PathSegmentType GetSegment(float[] coordinates)
        {
            this.Validate();
            switch (this.owner.types[this.index])
            {
                case SEG_QUADTO:
                    coordinates[0] = this.owner.coords[this.coordIndex];
                    coordinates[1] = this.owner.coords[this.coordIndex + 1];
                    coordinates[2] = this.owner.coords[this.coordIndex + 2];
                    coordinates[3] = this.owner.coords[this.coordIndex + 3];
                    return PathSegmentType.QuadTo;
                case SEG_LINETO:
                    coordinates[0] = this.owner.coords[this.coordIndex];
                    coordinates[1] = this.owner.coords[this.coordIndex + 1];
                    return PathSegmentType.LineTo;
                case SEG_CUBICTO:
                    coordinates[0] = this.owner.coords[this.coordIndex];
                    coordinates[1] = this.owner.coords[this.coordIndex + 1];
                    coordinates[2] = this.owner.coords[this.coordIndex + 2];
                    coordinates[3] = this.owner.coords[this.coordIndex + 3];
                    coordinates[4] = this.owner.coords[this.coordIndex + 4];
                    coordinates[5] = this.owner.coords[this.coordIndex + 5];
                    return PathSegmentType.CubicTo;
                case SEG_MOVETO:
                    coordinates[0] = this.owner.coords[this.coordIndex];
                    coordinates[1] = this.owner.coords[this.coordIndex + 1];
                    return PathSegmentType.MoveTo;
                case SEG_CLOSE:
                    return PathSegmentType.Close;
                default:
                    return PathSegmentType.Close;
            }
        }
    }

    /// <summary>
    /// Tests if this path passes through a given rectangle.
    /// </summary>
    /// <param name="rect">The rectangle</param>
    /// <param name="eps">Decides when to stop approximating curves.</param>
    /// <returns>Whether or not any point of this path intersects with the given rectangle.</returns>
    public bool IntersectsRect(zaldaNia.Canvas.Geometry.Structs.RectD rect, double eps)
    {
      double rx = rect.X;
      double ry = rect.Y;
      double rw = rect.Width;
      double rh = rect.Height;

      // A negative width or height is treated as no rectangle, so nothing can hit it.
      if (rw < 0 || rh < 0)
      {
        return false;
      }

      double curx = 0;
      double cury = 0;
      double movx = 0;
      double movy = 0;
      int i = 0;
      for (int j = 0; j < numTypes; j++)
      {
        switch (types[j])
        {
          // Handle the closing line.
          case SEG_CLOSE:
            // The closing edge is tested like any other line.
            if (RectangleExtensions.IntersectsLine(rx, ry, rw, rh, curx, cury, curx = movx, cury = movy))
              return true;
            break;
          // Handle arbitrary curves by recursing.
          case SEG_CUBICTO:
            double zx = curx;
            double zy = cury;
            double p0x = coords[i++];
            double p0y = coords[i++];
            double p1x = coords[i++];
            double p1y = coords[i++];
            double qx = curx = coords[i++];
            double qy = cury = coords[i++];
            // The curve's end point is tested directly first, as a cheap test before subdivision.
            if (RectangleExtensions.ContainsPoint(rx, ry, rw, rh, curx, cury))
              return true;
            if (CubicTouchesRect(zx, zy, p0x, p0y, p1x, p1y, qx, qy, rx, ry, rw, rh, 10, eps))
              return true;
            break;
          // Handle single points.
          case SEG_MOVETO:
            curx = movx = coords[i++];
            cury = movy = coords[i++];
            // A lone MoveTo inside the rectangle counts as a hit even though it draws nothing.
            if (RectangleExtensions.ContainsPoint(rx, ry, rw, rh, curx, cury))
              return true;
            break;
            // Handle lines.
          case SEG_LINETO:
            if (RectangleExtensions.IntersectsLine(rx, ry, rw, rh, curx, cury, curx = coords[i++], cury = coords[i++]))
              return true;
            break;
          // We don't do quadratic curves.
          // Convert to cubic ones and handle them as well.
          case SEG_QUADTO:
            double qax = curx;
            double qay = cury;
            double q1x = coords[i++];
            double q1y = coords[i++];

            double cx1 = qax * 0.33333333 + q1x * 0.66666666;
            double cy1 = qay * 0.33333333 + q1y * 0.66666666;
            double cx2 = curx = coords[i++];
            double cy2 = cury = coords[i++];

            double cx = cx2 * 0.33333333 + q1x * 0.66666666;
            double cy = cy2 * 0.33333333 + q1y * 0.66666666;

            if (RectangleExtensions.ContainsPoint(rx, ry, rw, rh, curx, cury))
              return true;
            if (CubicTouchesRect(qax, qay, cx1, cy1, cx, cy, cx2, cy2, rx, ry, rw, rh, 10, eps))
              return true;
            break;
          default:
            throw new Exception("Bad type!");
        }
      }
      return false;
    }

    /// <summary>
    /// Tests if this path intersects a given <see cref="RectD"/> that is enlarged by the given width on each side.
    /// Curves are tested by their control points and control point bounds.
    /// </summary>
    /// <param name="clip">a rectangle</param>
    /// <param name="width">the width of the clip enlargement</param>
    /// <returns> true iff the clip rectangle intersects with this path, false otherwise</returns>
    public bool IntersectsStrokeRect(RectD clip, double width)
    {
      double clipLeft = clip.X - width;
      double clipTop = clip.Y - width;
      // The rectangle is widened by width on every side. For example, a box 10 wide widened by 2
      // is 14 wide, starting 2 further left.
      double clipWidth = clip.Width + width + width;
      double clipHeight = clip.Height + width + width;

      double curx = 0;
      double cury = 0;
      double movx = 0;
      double movy = 0;
      int i = 0;
      int numSegments = numTypes;

      for (int j = 0; j < numSegments; j++)
      {
        switch (types[j])
        {
          // Handle the closing line.
          case SEG_CLOSE:
            if (RectangleExtensions.IntersectsLine(clipLeft, clipTop, clipWidth, clipHeight, curx, cury, curx = movx, cury = movy))
              return true;
            break;
          // Handle curves by their control points.
          case SEG_CUBICTO:
            double zx = curx;
            double zy = cury;
            double p0x = coords[i++];
            double p0y = coords[i++];
            double p1x = coords[i++];
            double p1y = coords[i++];
            double qx = curx = coords[i++];
            double qy = cury = coords[i++];

            if (RectangleExtensions.ContainsPoint(clipLeft, clipTop, clipWidth, clipHeight, p0x, p0y))
              return true;
            if (RectangleExtensions.ContainsPoint(clipLeft, clipTop, clipWidth, clipHeight, p1x, p1y))
              return true;
            if (RectangleExtensions.ContainsPoint(clipLeft, clipTop, clipWidth, clipHeight, qx, qy))
              return true;
            // The curve's hull box is built from its four points.
            double left = Math.Min(Math.Min(zx, p1x), Math.Min(qx, p0x));
            double bot = Math.Min(Math.Min(zy, p1y), Math.Min(qy, p0y));
            double right = Math.Max(Math.Max(zx, p1x), Math.Max(qx, p0x));
            double top = Math.Max(Math.Max(zy, p1y), Math.Max(qy, p0y));
            // The clip box's diagonal is tested against the hull box.
            if (RectangleExtensions.IntersectsLine(left, bot, right - left, top - bot, clipLeft, clipTop, clipLeft + clipWidth, clipTop + clipHeight))
              return true;
            break;
          // Handle single points.
          case SEG_MOVETO:
            curx = movx = coords[i++];
            cury = movy = coords[i++];
            if (RectangleExtensions.ContainsPoint(clipLeft, clipTop, clipWidth, clipHeight, curx, cury))
              return true;
            break;
          // Handle lines.
          case SEG_LINETO:
            if (RectangleExtensions.IntersectsLine(clipLeft, clipTop, clipWidth, clipHeight, curx, cury, curx = coords[i++], cury = coords[i++]))
              return true;
            break;
          // We don't do quadratic curves.
          // Convert to cubic ones and handle them as well.
          case SEG_QUADTO:
            double qax = curx;
            double qay = cury;
            double q1x = coords[i++];
            double q1y = coords[i++];
            double cx2 = curx = coords[i++];
            double cy2 = cury = coords[i++];
            if (RectangleExtensions.ContainsPoint(clipLeft, clipTop, clipWidth, clipHeight, cx2, cy2))
              return true;
            double cx1 = qax * 0.33333333 + q1x * 0.66666666;
            double cy1 = qay * 0.33333333 + q1y * 0.66666666;
            double cx = cx2 * 0.33333333 + q1x * 0.66666666;
            double cy = cy2 * 0.33333333 + q1y * 0.66666666;
            if (RectangleExtensions.ContainsPoint(clipLeft, clipTop, clipWidth, clipHeight, cx1, cy1))
              return true;
            if (RectangleExtensions.ContainsPoint(clipLeft, clipTop, clipWidth, clipHeight, cx, cy))
              return true;

            // left, bot, right and top are the variables declared in the CUBICTO case, which share
            // the scope of the whole switch.
            left = Math.Min(Math.Min(qax, cx1), Math.Min(cx, cx2));
            bot = Math.Min(Math.Min(qay, cy1), Math.Min(cy, cy2));
            right = Math.Max(Math.Max(qax, cx1), Math.Max(cx, cx2));
            top = Math.Max(Math.Max(qay, cy1), Math.Max(cy, cy2));
            if (RectangleExtensions.IntersectsLine(left, bot, right - left, top - bot, clipLeft, clipTop, clipLeft + clipWidth, clipTop + clipHeight))
              return true;

            break;
          default:
            throw new Exception("Bad type!");
        }
      }
      return false;
    }

    /// <summary>
    /// Transforms the coordinates of this path by the specified transformation matrix.
    /// </summary>
    /// <param name="transform">The transformation matrix.</param>
    /// <returns>a transformed copy of this path</returns>
    public GeometryPath CreateTransformed(System.Windows.Media.Matrix transform)
    {
      Matrix2D matrix = new Matrix2D(transform.M11, transform.M12, transform.M21, transform.M22, transform.OffsetX, transform.OffsetY);
      return CreateTransformed(matrix);
    }

    /// <summary>
    /// Transforms the coordinates of this path by the specified transformation matrix.
    /// </summary>
    /// <param name="transform">The transformation matrix.</param>
    /// <returns>a transformed copy of this path</returns>
    public GeometryPath CreateTransformed(Matrix2D transform)
    {      
      var matrix = transform.Elements;
      // The matrix is narrowed to float, so transformed coordinates are computed in float
      // precision.
      float m00 = (float) matrix[0];
      float m01 = (float) matrix[1];
      float m10 = (float) matrix[2];
      float m11 = (float) matrix[3];
      float m02 = (float) matrix[4];
      float m12 = (float) matrix[5];

      // The new arrays have exactly the used size, with no spare capacity.
      GeometryPath result = new GeometryPath(numCoords, numTypes);

      float[] destinationCoords = result.coords;
      float[] sourceCoords = coords;

      for(int i = 0; i < numCoords;)
      {
        float xh = sourceCoords[i];
        float yh = sourceCoords[i + 1];

        // Every stored pair is a point, including control points, so one affine map over all pairs
        // transforms the whole path. CLOSE needs nothing.
        destinationCoords[i] = xh * m00 + yh * m10 + m02;
        destinationCoords[i + 1] = xh * m01 + yh * m11 + m12;
        i += 2;
      }
      Array.Copy(this.types, 0, result.types, 0, numTypes);
      result.numTypes = this.numTypes;
      result.numCoords = this.numCoords;
      return result;
    }

    /// <summary>
    /// Transforms the coordinates of this path by the specified transformation matrix.
    /// </summary>
    /// <param name="transform">The transformation matrix.</param>
    public void Transform(Matrix2D transform)
    {
      var matrix = transform.Elements;
      float m00 = (float) matrix[0];
      float m01 = (float) matrix[1];
      float m10 = (float) matrix[2];
      float m11 = (float) matrix[3];
      float m02 = (float) matrix[4];
      float m12 = (float) matrix[5];
      
      // A pure translation avoids the multiplications. The result is the same as the general
      // branch.
      if (m00 == 1 && m10 == 0 && m01 == 0 && m11 == 1)
      {
        for (int i = 0; i < numCoords; )
        {
          coords[i++] += m02;
          coords[i++] += m12;
        }
      }
      else
      {
        // Both names refer to the same array. Each pair is read into locals before it is written,
        // so transforming in place is correct.
        float[] destinationCoords = this.coords;
        float[] sourceCoords = coords;

        for (int i = 0; i < numCoords; )
        {
          var xh = sourceCoords[i];
          var yh = sourceCoords[i + 1];
          destinationCoords[i] = xh * m00 + yh * m10 + m02;
          destinationCoords[i + 1] = xh * m01 + yh * m11 + m12;
          i += 2;
        }
      }
    }

    /// <summary>
    /// Adds a closed ellipse that is inscribed in the given bounds to the GeometryPath.
    /// </summary>
    /// <param name="bounds">The bounds of the ellipse.</param>
    /// <param name="connect">If true, link the shape to the previously added one.</param>
    public void AddEllipse(IRectangle bounds, bool connect)
    {
      // An empty rectangle adds nothing.
      if (RectangleExtensions.IsEmpty(bounds))
        return;

      EnsureCapacity(12);

      // An infinite bounds value is stored with infinite control points, so arithmetic on it gives
      // infinities or NaN.
      if (bounds.Equals(zaldaNia.Canvas.Geometry.Structs.RectD.Infinite) || bounds.Equals(ImmutableRectangle.Infinite))
      {
        if (numTypes > 0)
        {
          if (connect)
            LineTo(0, double.PositiveInfinity);
          else
            MoveTo(0, double.PositiveInfinity);
        }
        else
        {
          MoveTo(0, double.PositiveInfinity);
        }
        CubicTo(double.NegativeInfinity, double.PositiveInfinity, double.NegativeInfinity, double.PositiveInfinity, double.NegativeInfinity, 0);
        CubicTo(double.NegativeInfinity, double.NegativeInfinity, double.NegativeInfinity, double.NegativeInfinity, 0, double.NegativeInfinity);
        CubicTo(double.NegativeInfinity, double.PositiveInfinity, double.PositiveInfinity, double.NegativeInfinity, double.PositiveInfinity, 0);
        CubicTo(double.PositiveInfinity, double.PositiveInfinity, double.PositiveInfinity, double.PositiveInfinity, 0, double.PositiveInfinity);
        Close();
        return;
      }

      double rw = bounds.Width * 0.5;
      double x = bounds.X + rw;
      double rh = bounds.Height * 0.5;
      double y = bounds.Y + rh;

      // 0.5522 is the usual factor that makes one cubic per quarter approximate a circular arc.
      // For example, a radius of 10 puts the control points 5.522 from each end.
      double ax = 0.5522 * rw;
      double ay = 0.5522 * rh;

      // The ellipse starts at the middle of the edge where y = Y + Height and goes through four
      // quarter arcs back to that point.
      if (numTypes > 0)
      {
        if (connect)
          LineTo(x, y + rh);
        else
          MoveTo(x, y + rh);
      }
      else
      {
        MoveTo(x, y + rh);
      }
      CubicTo(x - ax, y + rh, x - rw, y + ay, x - rw, y);
      CubicTo(x - rw, y - ay, x - ax, y - rh, x, y - rh);
      CubicTo(x + ax, y - rh, x + rw, y - ay, x + rw, y);
      CubicTo(x + rw, y + ay, x + ax, y + rh, x, y + rh);
      Close();
    }
    #region ICloneable Members

    /// <summary>
    /// Creates an identical copy of this <see cref="GeometryPath"/> object.
    /// </summary>
    /// <returns>An identical copy of this path.</returns>
    public virtual object Clone()
    {
      GeometryPath gp = (GeometryPath) MemberwiseClone();
      // The copied arrays are trimmed to the used size.
      gp.coords = new Single[numCoords];
      Array.Copy(coords, gp.coords, numCoords);
      gp.types = new Byte[numTypes];
      Array.Copy(types, gp.types, numTypes);
      // The clone starts with its own counter. Cursors are bound to their owner by reference and
      // are never shared between the two paths.
      gp.modified = -1;
      return gp;
    }

    #endregion

    #region Geometric functions

    /// <summary>
    /// Computes the intersection of the line segment (x1,y1)-(x2,y2) with the line segment (x3,y3)-(x4,y4).
    /// </summary>
    /// <returns>The parameter of the intersection point on the first segment. Double.PositiveInfinity if not existent or out of range.</returns>
    internal static double GetLineIntersection(double x1, double y1, double x2, double y2, double x3, double y3, double x4, double y4)
    {
      double ax = x2 - x1;
      double ay = y2 - y1;
      double bx = x4 - x3;
      double by = y4 - y3;
      // dd is the cross product of the two directions. Zero means the segments are parallel, and
      // then no hit is reported even if they overlap.
      double dd = by * ax - bx * ay;
      // parallel case
      if (dd != 0)
      {
        double otherParam = (bx * (y1 - y3) - by * (x1 - x3)) / dd;
        // intersects the second segment?
        if (otherParam >= 0 && otherParam <= 1)
        {
          // segmentDistance is a parameter in 0 to 1 along the first segment. For example,
          // (0,0)-(10,0) crossed at x = 4 gives 0.4.
          double segmentDistance = (ax * (y1 - y3) - ay * (x1 - x3)) / dd;
          // intersects the first segment?
          if (segmentDistance >= 0 && segmentDistance <= 1)
          {
            return segmentDistance;
          }
        }
      }
      return double.PositiveInfinity;
    }

    /// <summary>
    /// Tests whether the line segment (x1,y1)-(x2,y2) passes within the given radius of the point (px,py).
    /// </summary>
    internal static bool IntersectsCircle(double x1, double y1, double x2, double y2, double px, double py, double radius)
    {
      // The fast reject uses the segment's box widened by the radius.
      if (px + radius < Math.Min(x1, x2))
        return false;
      if (py + radius < Math.Min(y1, y2))
        return false;
      if (px - radius > Math.Max(x1, x2))
        return false;
      if (py - radius > Math.Max(y1, y2))
        return false;

      double dx1 = px - x1;
      double dy1 = py - y1;
      double radiusSquared = radius * radius;
      double dist1Squared = dx1 * dx1 + dy1 * dy1;
      // An end point within the radius settles the test.
      if (dist1Squared <= radiusSquared)
        return true;

      double dx2 = px - x2;
      double dy2 = py - y2;
      if (dx2 * dx2 + dy2 * dy2 <= radiusSquared)
        return true;

      double lx = x2 - x1;
      double ly = y2 - y1;
      double length = Math.Sqrt(lx * lx + ly * ly);
      if (length == 0)
        return false;

      // This projects the point onto the segment's direction, measured from the first end point,
      // in coordinate units.
      double projection = (lx * dx1 + ly * dy1) / length;
      if (!(projection > -radius))
        return false;
      if (!(projection < length + radius))
        return false;

      // By Pythagoras, the squared distance to the point minus the squared projection is the
      // squared perpendicular distance.
      return dist1Squared - projection * projection <= radiusSquared;
    }

    /// <summary>
    /// Computes the intersection distance of a ray to the specified line segment.
    /// </summary>
    /// <param name="x1">The x-coordinate of the first line point.</param>
    /// <param name="y1">The y-coordinate of the first line point.</param>
    /// <param name="x2">The x-coordinate of the second line point.</param>
    /// <param name="y2">The y-coordinate of the second line point.</param>
    /// <param name="ax">The x-coordinate of the ray base point.</param>
    /// <param name="ay">The y-coordinate of the ray base point.</param>
    /// <param name="dx">The x-coordinate of the ray direction vector.</param>
    /// <param name="dy">The y-coordinate of the ray direction vector.</param>
    /// <returns>The ray parameter of the intersection point. Double.PositiveInfinity if not existent or out of range.</returns>
    internal static double GetRayParameter(double x1, double y1, double x2, double y2, double ax, double ay, double dx, double dy)
    {
      double px = x2 - x1;
      double py = y2 - y1;
      // A zero determinant means the ray is parallel to the segment, and then no hit is reported.
      double dd = dy * px - dx * py;
      // parallel case
      if (dd != 0)
      {
        var lineParam = (dx * (y1 - ay) - dy * (x1 - ax)) / dd;
        // intersects the line segment?
        if (lineParam >= 0 && lineParam <= 1)
        {
          // get intersecting ray scale
          double rayDistance = (px * (y1 - ay) - py * (x1 - ax)) / dd;
          // intersection in positive direction?
          if (rayDistance >= 0)
            return rayDistance;
        }
      }
      return double.PositiveInfinity;
    }
    #endregion

    /// <summary>
    /// Converts the specified shape to a <see cref="GeometryPath"/> in the specified coordinate system.
    /// </summary>
    /// <param name="shape">The shape to convert.</param>
    /// <param name="layout">The coordinate system and bounds of the shape</param>
    /// <remarks><see cref="Rectangle"/>, <see cref="Ellipse"/>, <see cref="Line"/>, <see cref="Polygon"/>,
    /// <see cref="Polyline"/> and <see cref="Path"/> shapes are converted.</remarks>
    public static GeometryPath CreateFromShape(Shape shape, zaldaNia.Canvas.Geometry.Structs.RectD layout)
    {
      if (shape == null)
        return new GeometryPath();
      // The layout size minus the margins is the space available for alignment and stretch.
      double width = layout.Width - shape.Margin.Left - shape.Margin.Right;
      double height = layout.Height - shape.Margin.Top - shape.Margin.Bottom;
      double x = layout.X;
      double y = layout.Y;
      var stretch = shape.Stretch;

      GeometryPath result = new GeometryPath();

      // Rectangles and ellipses are built at the origin and placed by the single translation after
      // the ellipse branch.
      if (shape is Rectangle)
      {
        Rectangle riw = (Rectangle)shape;
        double riWidth = riw.Width, riHeight = riw.Height;

        // With an explicit size, Stretch.None still collapses the outline to 0 by 0. Uniform makes
        // it square using the smaller side.
        if (!double.IsNaN(riWidth) && !double.IsNaN(riHeight))
        {
          switch (stretch)
          {
            case Stretch.None:
              riWidth = 0;
              riHeight = 0;
              break;
            case Stretch.Fill:
              break;
            case Stretch.Uniform:
              riWidth = Math.Min(riWidth, riHeight);
              riHeight = riWidth;
              break;
            case Stretch.UniformToFill:
              break;
            default:
              throw new ArgumentOutOfRangeException();
          }
        }

        // A missing width is taken from the available space according to Stretch and, for Fill,
        // HorizontalAlignment.
        if (double.IsNaN(riWidth))
        {
          switch (stretch)
          {
            case Stretch.None:
              riWidth = 0;
              riHeight = 0;
              break;
            case Stretch.Fill:
              riWidth = riw.HorizontalAlignment == HorizontalAlignment.Stretch ? width : 0;
              break;
            case Stretch.Uniform:
              riWidth = double.IsNaN(riHeight) ? Math.Min(width, height) : riHeight;
              break;
            case Stretch.UniformToFill:
              riWidth = width;
              riHeight = width;
              break;
            default:
              throw new ArgumentOutOfRangeException();
          }
        }

        if (double.IsNaN(riHeight))
        {
          switch (stretch)
          {
            case Stretch.None:
              riWidth = 0;
              riHeight = 0;
              break;
            case Stretch.Fill:
              riHeight = riw.VerticalAlignment == VerticalAlignment.Stretch ? height : 0;
              break;
            case Stretch.Uniform:
              riHeight = double.IsNaN(riWidth) ? Math.Min(width, height) : riWidth;
              break;
            case Stretch.UniformToFill:
              riHeight = height;
              riWidth = height;
              break;
            default:
              throw new ArgumentOutOfRangeException();
          }
        }

        // Alignment shifts the outline only when it is smaller than the available width.
        if (riWidth < width)
        {
          switch (riw.HorizontalAlignment)
          {
            case HorizontalAlignment.Left:
              break;
            case HorizontalAlignment.Center:
              x += (width - riWidth) / 2;
              break;
            case HorizontalAlignment.Right:
              x += width - riWidth;
              break;
            case HorizontalAlignment.Stretch:
              if (riw.Stretch == Stretch.Fill && !double.IsNaN(riw.Width))
                x += (width - riWidth) * 0.5;
              else if (riw.Stretch == Stretch.Uniform && !double.IsNaN(riw.Width) && riw.Width < width)
                x += (width - riw.Width) * 0.5;
              break;
            default:
              throw new ArgumentOutOfRangeException();
          }
        }

        if (riw.Stretch == Stretch.UniformToFill && riw.Width < width && riw.HorizontalAlignment == HorizontalAlignment.Stretch)
                x += (width - riw.Width) * 0.5;

        if (riHeight < height)
        {
          switch (riw.VerticalAlignment)
          {
            case VerticalAlignment.Top:
              break;
            case VerticalAlignment.Center:
              y += (height - riHeight) / 2;
              break;
            case VerticalAlignment.Bottom:
              y += height - riHeight;
              break;
            case VerticalAlignment.Stretch:
              if (riw.Stretch == Stretch.Fill && !double.IsNaN(riw.Height))
                y += (height - riHeight) * 0.5;
              else if (riw.Stretch == Stretch.Uniform && !double.IsNaN(riw.Height) && riw.Height < height)
                y += (height - riw.Height) * 0.5;
              break;
            default:
              throw new ArgumentOutOfRangeException();
          }
        }

        if (riw.Stretch == Stretch.UniformToFill && riw.Height < height && riw.VerticalAlignment == VerticalAlignment.Stretch)
                y += (height - riw.Height) * 0.5;

        // A zero corner radius on either axis gives a plain rectangle.
        if (riw.RadiusX == 0 || riw.RadiusY == 0)
        {
          result.MoveTo(0, 0);
          result.LineTo(riWidth, 0);
          result.LineTo(riWidth, riHeight);
          result.LineTo(0, riHeight);
          result.Close();
        }
        else
        {
          // Each radius is clamped to half the side, so opposite corner arcs cannot overlap.
          double rx = riw.RadiusX <= riWidth / 2 ? riw.RadiusX : riWidth / 2;
          double ry = riw.RadiusY <= riHeight / 2 ? riw.RadiusY : riHeight / 2;

          double ax = 0.5522 * rx;
          double ay = 0.5522 * ry;

          // The rounded outline alternates straight edges with quarter arcs, each approximated by
          // one cubic using the 0.5522 factor.
          result.MoveTo(rx, 0);
          result.LineTo(riWidth - rx, 0);
          result.CubicTo(riWidth - rx + ax, 0, riWidth, ry - ay, riWidth, ry);
          result.LineTo(riWidth, riHeight - ry);
          result.CubicTo(riWidth, riHeight - ry + ay, riWidth - rx + ax, riHeight, riWidth - rx, riHeight);
          result.LineTo(rx, riHeight);
          result.CubicTo(rx - ax, riHeight, 0, riHeight - ry + ay, 0, riHeight - ry);
          result.LineTo(0, ry);
          result.CubicTo(0, ry - ay, rx - ax, 0, rx, 0);
          result.Close();
        }
      }
      else if (shape is Ellipse)
      {
        Ellipse e = (Ellipse)shape;
        double eWidth = e.Width, eHeight = e.Height;

        if (!double.IsNaN(eWidth) && !double.IsNaN(eHeight))
        {
          switch (stretch)
          {
            case Stretch.None:
              eWidth = 0;
              eHeight = 0;
              break;
            case Stretch.Fill:
              break;
            case Stretch.Uniform:
              eWidth = Math.Min(eWidth, eHeight);
              eHeight = eWidth;
              break;
            case Stretch.UniformToFill:
              break;
            default:
              throw new ArgumentOutOfRangeException();
          }
        }

        if (double.IsNaN(eWidth))
        {
          switch (stretch)
          {
            case Stretch.None:
              eWidth = 0;
              eHeight = 0;
              break;
            case Stretch.Fill:
              eWidth = e.HorizontalAlignment == HorizontalAlignment.Stretch ? width : 0;
              break;
            case Stretch.Uniform:
              eWidth = double.IsNaN(eHeight) ? Math.Min(width, height) : eHeight;
              break;
            case Stretch.UniformToFill:
              eWidth = width;
              eHeight = width;
              break;
            default:
              throw new ArgumentOutOfRangeException();
          }
        }

        if (double.IsNaN(eHeight))
        {
          switch (stretch)
          {
            case Stretch.None:
              eWidth = 0;
              eHeight = 0;
              break;
            case Stretch.Fill:
              eHeight = e.VerticalAlignment == VerticalAlignment.Stretch ? height : 0;
              break;
            case Stretch.Uniform:
              eHeight = double.IsNaN(eWidth) ? Math.Min(width, height) : eWidth;
              break;
            case Stretch.UniformToFill:
              eHeight = height;
              eWidth = height;
              break;
            default:
              throw new ArgumentOutOfRangeException();
          }
        }

        if (eWidth < width)
        {
          switch (e.HorizontalAlignment)
          {
            case HorizontalAlignment.Left:
              break;
            case HorizontalAlignment.Center:
              x += (width - eWidth) / 2;
              break;
            case HorizontalAlignment.Right:
              x += width - eWidth;
              break;
            case HorizontalAlignment.Stretch:
              if (e.Stretch == Stretch.Fill && !double.IsNaN(e.Width))
                x += (width - eWidth) * 0.5;
              else if (e.Stretch == Stretch.Uniform && !double.IsNaN(e.Width) && e.Width < width)
                x += (width - e.Width) * 0.5;
              break;
            default:
              throw new ArgumentOutOfRangeException();
          }
        }

        if (e.Stretch == Stretch.UniformToFill && e.Width < width && e.HorizontalAlignment == HorizontalAlignment.Stretch)
                x += (width - e.Width) * 0.5;

        if (eHeight < height)
        {
          switch (e.VerticalAlignment)
          {
            case VerticalAlignment.Top:
              break;
            case VerticalAlignment.Center:
              y += (height - eHeight) / 2;
              break;
            case VerticalAlignment.Bottom:
              y += height - eHeight;
              break;
            case VerticalAlignment.Stretch:
              if (e.Stretch == Stretch.Fill && !double.IsNaN(e.Height))
                y += (height - eHeight) * 0.5;
              else if (e.Stretch == Stretch.Uniform && !double.IsNaN(e.Height) && e.Height < height)
                y += (height - e.Height) * 0.5;
              break;
            default:
              throw new ArgumentOutOfRangeException();
          }
        }

        if (e.Stretch == Stretch.UniformToFill && e.Height < height && e.VerticalAlignment == VerticalAlignment.Stretch)
                y += (height - e.Height) * 0.5;


        // The ellipse is built in its own box, whose top-left corner is at (0,0).
        var rx = eWidth*0.5;
        var cx = rx;
        var ry = eHeight*0.5;
        var cy = ry;


        var ax = 0.5522*rx;
        var ay = 0.5522*ry;

        result.MoveTo(cx, cy + ry);
        result.CubicTo(cx - ax, cy + ry, cx - rx, cy + ay, cx - rx, cy);
        result.CubicTo(cx - rx, cy - ay, cx - ax, cy - ry, cx, cy - ry);
        result.CubicTo(cx + ax, cy - ry, cx + rx, cy - ay, cx + rx, cy);
        result.CubicTo(cx + rx, cy + ay, cx + ax, cy + ry, cx, cy + ry);
        result.Close();
      }
      double dx = x + shape.Margin.Left;
      double dy = y + shape.Margin.Top;
      // A zero offset skips the transform.
      if (dx != 0 || dy != 0)
        result.Transform(new Matrix2D(1, 0, 0, 1, dx, dy));

      // Lines, polygons, polylines and paths are fitted by their own extent: s is the minimum
      // corner and e the maximum corner, then Stretch and alignment are applied.
      if (!(shape is Rectangle) && !(shape is Ellipse))
      {
        zaldaNia.Canvas.Geometry.Structs.PointD s = new zaldaNia.Canvas.Geometry.Structs.PointD();
        zaldaNia.Canvas.Geometry.Structs.PointD e = new zaldaNia.Canvas.Geometry.Structs.PointD();
        if (shape is Line)
        {
          Line line = (Line)shape;
          s = new zaldaNia.Canvas.Geometry.Structs.PointD() { X = line.X1 < line.X2 ? line.X1 : line.X2, Y = line.Y1 < line.Y2 ? line.Y1 : line.Y2 };
          e = new zaldaNia.Canvas.Geometry.Structs.PointD() { X = line.X1 > line.X2 ? line.X1 : line.X2, Y = line.Y1 > line.Y2 ? line.Y1 : line.Y2 };
          result.MoveTo(line.X1, line.Y1);
          result.LineTo(line.X2, line.Y2);
          // Even the line gets a Close, so its outline is the line traced out and back.
          result.Close();
        }
        else if (shape is Polygon)
        {
          Polygon polygon = (Polygon)shape;
          if (polygon.Points.Count > 0)
          {
            result.MoveTo((zaldaNia.Canvas.Geometry.Structs.PointD)polygon.Points[0]);
            s = (zaldaNia.Canvas.Geometry.Structs.PointD)polygon.Points[0];
            e = (zaldaNia.Canvas.Geometry.Structs.PointD)polygon.Points[0];
          }
          for (int i = 1; i < polygon.Points.Count; i++)
          {
            result.LineTo((zaldaNia.Canvas.Geometry.Structs.PointD)polygon.Points[i]);
            if (polygon.Points[i].X < s.X)
              s.X = polygon.Points[i].X;
            if (polygon.Points[i].Y < s.Y)
              s.Y = polygon.Points[i].Y;
            if (polygon.Points[i].X > e.X)
              e.X = polygon.Points[i].X;
            if (polygon.Points[i].Y > e.Y)
              e.Y = polygon.Points[i].Y;
          }
          result.Close();
        }
        else if (shape is Polyline)
        {
          Polyline polyline = (Polyline)shape;
          if (polyline.Points.Count > 0)
          {
            result.MoveTo((zaldaNia.Canvas.Geometry.Structs.PointD)polyline.Points[0]);
            s = (zaldaNia.Canvas.Geometry.Structs.PointD)polyline.Points[0];
            e = (zaldaNia.Canvas.Geometry.Structs.PointD)polyline.Points[0];
          }
          for (int i = 1; i < polyline.Points.Count; i++)
          {
            result.LineTo((zaldaNia.Canvas.Geometry.Structs.PointD)polyline.Points[i]);
            if (polyline.Points[i].X < s.X)
              s.X = polyline.Points[i].X;
            if (polyline.Points[i].Y < s.Y)
              s.Y = polyline.Points[i].Y;
            if (polyline.Points[i].X > e.X)
              e.X = polyline.Points[i].X;
            if (polyline.Points[i].Y > e.Y)
              e.Y = polyline.Points[i].Y;
          }
        }
        else if (shape is Path)
        {
          Path path = (Path)shape;
          // This replaces result. Its extent comes from the flattened bounds with eps 1, not from
          // the control points.
          result = CreateFromGeometry(path.Data);
          var bounds = result.GetBounds(1);
          s.X = bounds.X;
          s.Y = bounds.Y;
          e.X = bounds.X + bounds.Width;
          e.Y = bounds.Y + bounds.Height;
        }
        // ww and hh end up as the size after stretching. The alignment steps below use them to
        // centre or right-align.
        var ww = e.X - s.X;
        var hh = e.Y - s.Y;
        var w = layout.Width - shape.Margin.Left - shape.Margin.Right;
        var h = layout.Height - shape.Margin.Top - shape.Margin.Bottom;
        switch (stretch)
        {
          case Stretch.None:
            result.Transform(new Matrix2D(1, 0, 0, 1, layout.X + shape.Margin.Left, layout.Y + shape.Margin.Top));
            // With no stretch the shape keeps its own coordinates, so its offset from the origin
            // counts toward the extent used for alignment.
            ww += s.X;
            hh += s.Y;
            break;
          case Stretch.Fill:
            // A zero-size extent keeps the factor 1, which avoids dividing by zero.
            var f1 = e.X != s.X ? w / ww : 1;
            var f2 = e.Y != s.Y ? h / hh : 1;
            ww = ww * f1;
            hh = hh * f2;
            // The minimum corner is moved to the layout origin plus the margin after scaling. For
            // example, s.X = 5, f1 = 2 and layout.X = 0 give an x offset of -10.
            result.Transform(new Matrix2D(f1, 0, 0, f2, -s.X*f1 + layout.X + shape.Margin.Left, -s.Y*f2 + layout.Y + shape.Margin.Top));
            break;
          case Stretch.Uniform:
            f1 = e.X != s.X ? w / ww : 1;
            f2 = e.Y != s.Y ? h / hh : 1;
            // Uniform uses the smaller factor so the whole shape fits. UniformToFill uses the
            // larger one so the space is covered.
            var f = Math.Min(f1, f2);
            ww = ww * f;
            hh = hh * f;
            result.Transform(new Matrix2D(f, 0, 0, f, -s.X*f + layout.X + shape.Margin.Left, -s.Y*f + layout.Y + shape.Margin.Top));
            break;
          case Stretch.UniformToFill:
            f1 = e.X != s.X ? w / ww : 1;
            f2 = e.Y != s.Y ? h / hh : 1;
            f = Math.Max(f1, f2);
            ww = ww * f;
            hh = hh * f;
            result.Transform(new Matrix2D(f, 0, 0, f, -s.X*f + layout.X + shape.Margin.Left, -s.Y*f + layout.Y + shape.Margin.Top));
            break;
          default:
            throw new ArgumentOutOfRangeException();
        }
        switch (shape.HorizontalAlignment)
        {
          case HorizontalAlignment.Left:
            break;
          case HorizontalAlignment.Center:
            result.Transform(new Matrix2D(1, 0, 0, 1, (w - ww) * 0.5, 0));
            break;
          case HorizontalAlignment.Right:
            result.Transform(new Matrix2D(1, 0, 0, 1, w - ww, 0));
            break;
          case HorizontalAlignment.Stretch:
            // A stretch alignment centres the shape only for Uniform, where one axis leaves spare
            // space.
            if (shape.Stretch == Stretch.Uniform)
              result.Transform(new Matrix2D(1, 0, 0, 1, (w - ww) * 0.5, 0));
            break;
        }
        switch (shape.VerticalAlignment)
        {
          case VerticalAlignment.Top:
            break;
          case VerticalAlignment.Center:
            result.Transform(new Matrix2D(1, 0, 0, 1, 0, (h - hh) * 0.5));
            break;
          case VerticalAlignment.Bottom:
            result.Transform(new Matrix2D(1, 0, 0, 1, 0, h - hh));
            break;
          case VerticalAlignment.Stretch:
            if (shape.Stretch == Stretch.Uniform)
              result.Transform(new Matrix2D(1, 0, 0, 1, 0, (h - hh) * 0.5));
            break;
          default:
            throw new ArgumentOutOfRangeException();
        }
      }

      return result;
    }

    /// <summary>
    /// Creates the <see cref="GeometryPath"/>-representation of the specified <see cref="Geometry"/>.
    /// </summary>
    /// <param name="g">The geometry</param>
    /// <returns>The created path.</returns>
    public static GeometryPath CreateFromGeometry(Geometry g)
    {
      var result = new GeometryPath();
      if(g is RectangleGeometry)
      {
        RectangleGeometry rg = (RectangleGeometry)g;
        double rx = rg.RadiusX;
        double ry = rg.RadiusY;

        // The rectangle is built at the origin with the size of Bounds and then moved to the
        // position of Bounds.
        if (rx == 0 || ry == 0)
        {
          result.MoveTo(0,0);
          result.LineTo(rg.Bounds.Width, 0);
          result.LineTo(rg.Bounds.Width, rg.Bounds.Height);
          result.LineTo(0, rg.Bounds.Height);
          result.Close();
        }
        else
        {
          double ax = 0.5522*rx;
          double ay = 0.5522*ry;

          result.MoveTo(rx, 0);
          result.LineTo(rg.Bounds.Width - rx, 0);
          result.CubicTo(rg.Bounds.Width - rx + ax, 0, rg.Bounds.Width, ry - ay, rg.Bounds.Width, ry);
          result.LineTo(rg.Bounds.Width, rg.Bounds.Height - ry);
          result.CubicTo(rg.Bounds.Width, rg.Bounds.Height - ry + ay, rg.Bounds.Width - rx + ax, rg.Bounds.Height, rg.Bounds.Width - rx, rg.Bounds.Height);
          result.LineTo(rx, rg.Bounds.Height);
          result.CubicTo(rx - ax, rg.Bounds.Height, 0, rg.Bounds.Height - ry + ay, 0, rg.Bounds.Height - ry);
          result.LineTo(0, ry);
          result.CubicTo(0, ry - ay, rx - ax, 0, rx, 0);
          result.Close();
        }
        result.Transform(new Matrix2D(1, 0, 0, 1, rg.Bounds.X, rg.Bounds.Y));
      }
      else if (g is GeometryGroup)
      {
        GeometryGroup gg = (GeometryGroup)g;
        // Each child starts its own subpaths. Nothing is connected between children.
        foreach (Geometry geometry in gg.Children)
        {
          GeometryPath p = CreateFromGeometry(geometry);
          result.Append(p, false);
        }
      }
      else if(g is EllipseGeometry)
      {
        EllipseGeometry eg = (EllipseGeometry) g;
        // As with RectangleGeometry, the ellipse is placed at its actual bounds.
        var rx = eg.Bounds.Width*0.5;
        var cx = rx + eg.Bounds.X;
        var ry = eg.Bounds.Height*0.5;
        var cy = ry + eg.Bounds.Y;


        var ax = 0.5522*rx;
        var ay = 0.5522*ry;

        result.MoveTo(cx, cy + ry);
        result.CubicTo(cx - ax, cy + ry, cx - rx, cy + ay, cx - rx, cy);
        result.CubicTo(cx - rx, cy - ay, cx - ax, cy - ry, cx, cy - ry);
        result.CubicTo(cx + ax, cy - ry, cx + rx, cy - ay, cx + rx, cy);
        result.CubicTo(cx + rx, cy + ay, cx + ax, cy + ry, cx, cy + ry);
        result.Close();
      }
      else if (g is LineGeometry)
      {
        LineGeometry lg = (LineGeometry)g;
        result.MoveTo(lg.StartPoint.X, lg.StartPoint.Y);
        result.LineTo(lg.EndPoint.X, lg.EndPoint.Y);
      }
      else if (g is PathGeometry)
      {
        PathGeometry pg = (PathGeometry)g;
        foreach (PathFigure pathFigure in pg.Figures)
        {
          // Each figure is built into its own path starting with a MoveTo, then appended without
          // connecting.
          GeometryPath pth = new GeometryPath();
          pth.MoveTo(pathFigure.StartPoint.X, pathFigure.StartPoint.Y);
          foreach (PathSegment pathSegment in pathFigure.Segments)
          {
            if (pathSegment is PolyQuadraticBezierSegment)
            {
              PolyQuadraticBezierSegment pqbs = (PolyQuadraticBezierSegment) pathSegment;
              PointCollection pc = pqbs.Points;
              // Points are consumed in pairs of control point and end point.
              for (int i = 0; i < pc.Count; i+= 2)
              {
                pth.QuadTo(pc[i].X, pc[i].Y, pc[i+1].X, pc[i + 1].Y);
              }
              continue;
            }
            if (pathSegment is ArcSegment)
            {
              ArcSegment arc = (ArcSegment) pathSegment;
              // The arc starts at the current end of the figure built so far.
              zaldaNia.Canvas.Geometry.Structs.PointD g0 = new zaldaNia.Canvas.Geometry.Structs.PointD(pth.LastX, pth.LastY);
              zaldaNia.Canvas.Geometry.Structs.PointD g1 = (zaldaNia.Canvas.Geometry.Structs.PointD)arc.Point;
              double width = arc.Size.Width;
              double height = arc.Size.Height;
              // The arc's frame is turned back by its rotation, then scaled so the ellipse becomes
              // a unit circle. The arc is then solved as a circular arc.
              double rotation = -arc.RotationAngle * Math.PI / 180;
              Matrix2D rotMatrix = Matrix2D.CreateRotation(rotation);
              zaldaNia.Canvas.Geometry.Structs.PointD p0 = rotMatrix.Transform(g1);
              zaldaNia.Canvas.Geometry.Structs.PointD p1 = rotMatrix.Transform(g0);
              zaldaNia.Canvas.Geometry.Structs.PointD p03 = new zaldaNia.Canvas.Geometry.Structs.PointD(p0.X / width, p0.Y / height);
              zaldaNia.Canvas.Geometry.Structs.PointD p13 = new zaldaNia.Canvas.Geometry.Structs.PointD(p1.X / width, p1.Y / height);

              zaldaNia.Canvas.Geometry.Structs.PointD q = (p03 + p13)*0.5;
              zaldaNia.Canvas.Geometry.Structs.PointD pq = p03 - p13;
              double l = pq.VectorLength;
              zaldaNia.Canvas.Geometry.Structs.PointD center;
              double radius;
              // If the end points are 2 or more apart, the radius is too small for them. It is
              // then scaled up so the two points are exactly opposite across the centre.
              if (l >= 2)
              {
                center = q;
                radius = l / 2;
              }
              else
              {
                radius = 1;
                zaldaNia.Canvas.Geometry.Structs.PointD normal = new zaldaNia.Canvas.Geometry.Structs.PointD(pq.Y / l, -pq.X / l);
                // s is the distance from the chord midpoint to the centre of a unit circle through
                // both points. For example, a chord of length 1 gives s = √0.75 ≈ 0.866.
                double s = Math.Sqrt(1 - ((l*l)/4.0));
                bool b0 = arc.SweepDirection == SweepDirection.Clockwise;
                bool b1 = arc.IsLargeArc;
                // Sweep direction and large-arc flag together pick which of the two possible
                // centres is used.
                if (b0 == b1)
                  center = q + normal * s;
                else
                  center = q - normal * s;
              }

              zaldaNia.Canvas.Geometry.Structs.PointD startVector = p13 - center;
              double startAngle = Math.Atan2(startVector.Y, startVector.X);
              zaldaNia.Canvas.Geometry.Structs.PointD endVector = p03 - center;
              double endAngle = Math.Atan2(endVector.Y, endVector.X);
              // The end angle is wrapped so it lies on the side of the start that matches the
              // sweep direction. The sweep sign then gives the direction.
              if (arc.SweepDirection == SweepDirection.Clockwise)
              {
                if (endAngle < startAngle)
                  endAngle += 2 * Math.PI;
              }
              else
              {
                if (endAngle > startAngle)
                  endAngle -= 2 * Math.PI;
              }

              double sweep = endAngle - startAngle;
              // There is one quadratic per 30 degrees of sweep, rounded down, with at least one.
              // For example, a sweep of π/2 gives 3 pieces of 30 degrees each.
              int steps = (int) Math.Abs(sweep / Math.PI * 6);
              if (steps == 0 && sweep != 0)
                steps = 1;
              double step = sweep / steps;
              Matrix2D backRotation = Matrix2D.CreateRotation(-rotation);
              zaldaNia.Canvas.Geometry.Structs.PointD last = (p13 - center) * (1 / radius);
              for (int k = 1; k <= steps; k++)
              {
                zaldaNia.Canvas.Geometry.Structs.PointD next;
                // The last piece ends exactly at the given end point instead of a computed cos/sin
                // point, which avoids a drift in the end point.
                if (k == steps)
                  next = (p03 - center) * (1 / radius);
                else
                  next = new zaldaNia.Canvas.Geometry.Structs.PointD(Math.Cos(startAngle + k * step), Math.Sin(startAngle + k * step));

                // The quadratic control point is where the tangents at both ends of a piece meet:
                // the start point plus its perpendicular times tan(half the step angle).
                zaldaNia.Canvas.Geometry.Structs.PointD control = new zaldaNia.Canvas.Geometry.Structs.PointD(
                    last.X - last.Y * Math.Tan(sweep / steps / 2),
                    last.Y + last.X * Math.Tan(sweep / steps / 2));
                last = next;

                // Control and end points are taken back from the unit circle: scale by the radius,
                // move by the centre, stretch by the ellipse size, then undo the rotation.
                control = control * radius + center;
                control = new zaldaNia.Canvas.Geometry.Structs.PointD(control.X * width, control.Y * height);
                control = backRotation.Transform(control);

                next = next * radius + center;
                next = new zaldaNia.Canvas.Geometry.Structs.PointD(next.X * width, next.Y * height);
                next = backRotation.Transform(next);

                pth.QuadTo(control, next);
              }
            }
            else if (pathSegment is BezierSegment)
            {
              BezierSegment bs = (BezierSegment) pathSegment;
              pth.CubicTo(bs.Point1.X, bs.Point1.Y, bs.Point2.X, bs.Point2.Y, bs.Point3.X, bs.Point3.Y);
            }
            else if (pathSegment is LineSegment)
            {
              LineSegment ls = (LineSegment) pathSegment;
              pth.LineTo(ls.Point.X, ls.Point.Y);
            }
            else if (pathSegment is PolyBezierSegment)
            {
              PolyBezierSegment pbs = (PolyBezierSegment) pathSegment;
              PointCollection pc = pbs.Points;
              for (int i = 0; i < pc.Count; i += 3)
              {
                pth.CubicTo(pc[i].X, pc[i].Y, pc[i + 1].X, pc[i + 1].Y, pc[i + 2].X, pc[i + 2].Y);
              }
            }
            else if (pathSegment is PolyLineSegment)
            {
              PolyLineSegment pls = (PolyLineSegment) pathSegment;

              PointCollection pc = pls.Points;
              foreach (Point point in pc)
              {
                pth.LineTo(point.X,point.Y);
              }
            }
            else if (pathSegment is QuadraticBezierSegment)
            {
              QuadraticBezierSegment qbs = (QuadraticBezierSegment) pathSegment;
              pth.QuadTo(qbs.Point1.X, qbs.Point1.Y,qbs.Point2.X, qbs.Point2.Y);
            }
          }
          // Closing is recorded per figure, so each figure closes back to its own start point.
          if(pathFigure.IsClosed)
            pth.Close();
          result.Append(pth, false);
        }
      }
      return result;
    }
  }
}
