namespace zxGs
{
	using System.ComponentModel;
	using System.Windows;
	using System.Windows.Media;
	using System.Windows.Shapes;
	using Geometry = System.Windows.Media.Geometry;
	using Path = System.Windows.Shapes.Path;

	/// <summary>
	/// Mutable geometric path class.
	/// </summary>
	/// <remarks>
	/// This class provides methods to do arbitrary editing of the path,
	/// including Move, Line, Quadratic Bezier curve and Cubic Bezier curve segments.
	/// </remarks>
	[TypeConverter(typeof(GeneralPathConverter))]
	public sealed partial class GeneralPath : System.ICloneable
	{
		private double[] path_coordinates_;
		private SegType[] path_segments_;
		private int path_num_coords_;
		private int path_num_segments_;
		private int path_ops_stamp_;

		/// <summary>
		/// Creates a new empty instance with a capacity based on the provided estimate of the number of elements in the path.
		/// </summary>
		public GeneralPath(int encodingSizeEstimate = 16): this(encodingSizeEstimate * 2, encodingSizeEstimate + 1)
		{
		}

		/// <summary>
		/// Creates a new, empty instance with the given initial capacities for the coordinates and segments arrays of path.
		/// </summary>
		/// <param name="initialCoordinatesCapacity">the initial number of coordinate values that should be reserved.<br/>
		///   Note that the array will hold two values per point.</param>
		/// <param name="initialSegmentsCapacity">the initial number of segment types that should be reserved.</param>
		private GeneralPath(int initialCoordinatesCapacity, int initialSegmentsCapacity)
		{
			path_coordinates_ = new double[initialCoordinatesCapacity];
			path_segments_ = new SegType[initialSegmentsCapacity];
		}

		/// <summary>
		/// Determines whether two paths are equal.
		/// </summary>
		/// <param name="path">the other path</param>
		public bool Equals(GeneralPath path)
		{
			if (path == this)
			{
				return true;
			}

			if (path == null)
			{
				return false;
			}
			int numc = path.path_num_coords_;
			int nums = path.path_num_segments_;

			// Only the used parts of the arrays are compared. Spare capacity beyond the counts
			// never affects equality.
			if (path_num_coords_ != numc || path_num_segments_ != nums)
			{
				return false;
			}
			double[] coords = path.path_coordinates_;
			double[] mcoords = path_coordinates_;
			for (int ci = 0; ci < numc; ci++)
			{
				if (coords[ci] != mcoords[ci])
				{
					return false;
				}
			}
			SegType[] segs = path.path_segments_;
			SegType[] msegs = path_segments_;
			for (int si = 0; si < nums; si++)
			{
				if (segs[si] != msegs[si])
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Returns the y coordinate of the end point of the path or +0 if the current
		/// path has no end point.
		/// </summary>
		public double CurrentY
		{
			get
			{
				// Without segments, and after a close, there is no end point and 0 is returned.
				// The same holds for CurrentX and CurrentPoint.
				if (path_num_segments_ <= 0)
				{
					return 0.0d;
				}
				switch (path_segments_[path_num_segments_ - 1])
				{
					case SegType.Close:
						return 0.0d;

					default:
						// Every non-close segment ends with its end point, so the last two stored
						// values are that point's x and y.
						return path_coordinates_[path_num_coords_ - 1];
				}
			}
		}

		/// <summary>
		/// Returns the last point in the path or the origin if the current path has no end point.
		/// </summary>
		public zaldaNia.Geometry.PointD CurrentPoint
		{
			get
			{
				if (path_num_segments_ > 0)
				{
					switch (path_segments_[path_num_segments_ - 1])
					{
						case SegType.Close:
							// after close there is NO current point
							break;
						default:
							return new zaldaNia.Geometry.PointD(path_coordinates_[path_num_coords_ - 2],
							                                  path_coordinates_[path_num_coords_ - 1]);
					}
				}
				return zaldaNia.Geometry.PointD.Origin;
			}
		}

		/// <summary>
		/// Returns the x coordinate of the end point of the path or +0 if the current
		/// path has no end point.
		/// </summary>
		public double CurrentX
		{
			get
			{
				if (path_num_segments_ <= 0)
				{
					return 0.0d;
				}
				switch (path_segments_[path_num_segments_ - 1])
				{
					case SegType.Close:
						return 0.0d;

					default:
						return path_coordinates_[path_num_coords_ - 2];
				}
			}
		}

		/// <summary>
		/// Determines the smallest distance between the segments of this path and the line segment
		/// between the two given points.
		/// </summary>
		public double FindDistance(zaldaNia.Geometry.PointD point1, zaldaNia.Geometry.PointD point2, double precision = 0.5d)
		{
		  double x = point1.X;
		  double y = point1.Y;
		  double x2 = point2.X;
		  double y2 = point2.Y;

		  double curx = 0;
		  double cury = 0;
		  double movx = 0;
		  double movy = 0;
		  // With no segments, or only moves, nothing is measured and the result stays +Infinity.
		  double minDist = double.PositiveInfinity;

		  // Here typ is the running index into the coordinate array, not a segment type. Each
		  // segment advances it by 2 values per point. The current point starts at (0,0), so a
		  // leading line without a move is measured from the origin.
		  for (int typ=0,j = 0;j < path_num_segments_; ++j) 
		  {
		    switch(path_segments_[j]) 
		    {
		      // A close counts as a line from the current point back to the figure's last move,
		      // and that move becomes the current point again.
		      case SegType.Close:
		        // line from current to move
		        double dist = SegmentUtil.Distance(curx, cury, movx, movy,
		                                           x, y, x2, y2);
		        curx = movx;
		        cury = movy;
		        if (dist < minDist) {
		          minDist = dist;
		        }
		        break;
		      case SegType.CubicTo:
		        // need cx1 cy1 cx2 cy2 x y
		        double ox = curx;
		        double oy = cury;
		        double cx1 = path_coordinates_[typ++];
		        double cy1 = path_coordinates_[typ++];
		        double cx2 = path_coordinates_[typ++];
		        double cy2 = path_coordinates_[typ++];
		        double x1 = curx = path_coordinates_[typ++];
		        double y1 = cury = path_coordinates_[typ++];
		        double dist2 = getCubicDist(ox,oy,cx1, cy1, cx2, cy2, x1, y1,
		                                    x, y, x2, y2, 10, precision);
		        // get dist
		        if (dist2 < minDist) {
		          minDist = dist2;
		        }
		        break;
		      case SegType.MoveTo:
		        movx = curx = path_coordinates_[typ++];
		        movy = cury = path_coordinates_[typ++];
		        break;
		      case SegType.LineTo:
		        // line from current to point
		        double x3 = path_coordinates_[typ++];
		        double y3 = path_coordinates_[typ++];
		        double dist3 = SegmentUtil.Distance(curx, cury, x3, y3,
		                                            x, y, x2, y2);
		        curx = x3;
		        cury = y3;
		        if (dist3 < minDist) {
		          minDist = dist3;
		        }
		        break;
		      case SegType.QuadTo:
		        // need cx cy x y
		        double ox1 = curx;
		        double oy1 = cury;
		        double px = path_coordinates_[typ++];
		        double py = path_coordinates_[typ++];
		        // A quadratic curve is raised to an exact cubic. Each cubic control point lies 2/3
		        // of the way from an end point toward the quadratic control point. For start
		        // (0,0), control (3,3) and end (6,0), the cubic controls are (2,2) and (4,2).
		        double cx3 = ox1 * 0.33333333 + px * 0.66666666;
		        double cy3 = oy1 * 0.33333333 + py * 0.66666666;
		        double x4 = curx = path_coordinates_[typ++];
		        double y4 = cury = path_coordinates_[typ++];
		        double cx4 = x4 * 0.33333333 + px * 0.66666666;
		        double cy4 = y4 * 0.33333333 + py * 0.66666666;


		        double dist4 = getCubicDist(ox1, oy1, cx3, cy3, cx4, cy4, x4, y4,
		                                    x, y, x2, y2, 10, precision);
		        // get dist
		        if (dist4 < minDist) {
		          minDist = dist4;
		        }
		        break;
		      default:
		        // Any segment kind other than these five would leave typ out of step with the
		        // coordinates, so the loop stops instead of reading the wrong values.
		        throw new System.Exception("Bad type!");
		    }
		  }
		  return minDist;
		}

		/// <summary>
		/// Draws this path to the given drawing context.
		/// </summary>
		/// <param name="context">the context of drawing to draw the geometry of this instance to</param>
		/// <param name="brush">optional parameter defining how to fill the shape of this
		///  instance.<br/>
		///   May be null to omit filling.</param>
		/// <param name="pen">optional parameter defining the line style, used to draw the line,
		///  of this instance.<br/>
		///   May be null to omit drawing of line segments.</param>
		/// <exception cref="System.ArgumentNullException">if <code>context</code> is <code>null</code></exception>
		public void Draw(DrawingContext context, Brush brush, Pen pen)
		{
			if (context == null)
			{
				throw new System.ArgumentNullException(nameof(context));
			}
			else if (brush == null && pen == null)
			{
				return;
			}
			context.DrawGeometry(brush, pen, createStreamGeometry());
		}

		/// <summary>
		/// Creates a <see cref="Path"/> from the parameterized values.
		/// </summary>
		/// <param name="brush">optional brush parameter which defines the fill style
		///  of the created shape.</param>
		/// <param name="pen">optional pen parameter which defines the line style
		///  of the created shape.</param>
		/// <param name="transform">optional transformation of the shape of this instance
		///  used to transform it before creating it.</param>
		/// <param name="a">defines which figures of the created shape are filled.</param>
		public Path CreatePath(Brush brush, Pen pen, Matrix2D transform, FillMode a)
		{
			var pt = new Path();
			InitPath(pt, brush, pen, transform, a);
			return pt;
		}

		/// <summary>
		/// Configures the given <see cref="Path"/> to show the geometry of this instance.
		/// </summary>
		public void InitPath(Path path, Brush brush, Pen pen, Matrix2D transform, FillMode fillMode)
		{
			if (path == null)
			{
				throw new System.ArgumentNullException(nameof(path));
			}
			// No stretching and no clipping, so the shape keeps the path's own coordinates.
			path.Stretch = Stretch.None;
			path.Data = CreateGeometry(transform, fillMode);
			path.ClipToBounds = false;
			path.Fill = brush;
			ShapeUtil.SetPen(path, pen);
			// The bounds span the whole positive range, so coordinates are never rescaled or
			// clipped by layout.
			ShapeUtil.SetBounds(path, new Rect(0.0d, 0.0d, double.MaxValue, double.MaxValue));
			path.MinWidth = path.MinHeight = 1.0d;
		}

		private Geometry createPathGeometry(FillMode fillMode)
		{
			var geometry = new PathGeometry();
			PathFigure figure = null;
			int coordIndex = 0;
			for (int segIndex = 0; segIndex < path_num_segments_; segIndex++)
			{
				switch (path_segments_[segIndex])
				{
					case SegType.Close:
						// A close adds no segment, because IsClosed, set when the figure's move
						// was handled, already draws the closing edge.
						continue;
					case SegType.MoveTo:
					{
						bool closed = false;
						int lineCount = 0;
						bool hasCurves = false;
						// This looks ahead to the next move or close to decide whether the figure
						// is closed. It also decides whether the figure consists only of lines,
						// which can then be batched into a single polyline. A curve only sets a
						// flag; scanning continues so that a later close is still found.
						for (int next = segIndex + 1; next < path_num_segments_; next++)
						{
							if (path_segments_[next] == SegType.LineTo)
							{
								lineCount++;
							}
							else
							{
								if (path_segments_[next] == SegType.MoveTo)
								{
									break;
								}
								if (path_segments_[next] == SegType.Close)
								{
									closed = true;
									break;
								}
								hasCurves = true;
							}
						}
						geometry.Figures.Add(figure = new PathFigure());
						// In FillClosedFigures mode, open figures stay unfilled. Always fills
						// every figure. Any other mode fills none.
						figure.IsFilled = fillMode == FillMode.Always || closed && fillMode == FillMode.FillClosedFigures;
						figure.IsClosed = closed;
						figure.StartPoint = new Point(path_coordinates_[coordIndex++], path_coordinates_[coordIndex++]);
						// With a single line, or with curves mixed in, the segments are handled
						// one by one by the cases below.
						if (lineCount <= 1 || hasCurves)
						{
							continue;
						}
						var polyLine = new PolyLineSegment();
						for (int i = 0; i < lineCount; i++)
						{
							polyLine.Points.Add(new Point(path_coordinates_[coordIndex++], path_coordinates_[coordIndex++]));
							// segIndex is advanced over the consumed line segments. The loop's own
							// increment then lands on the segment after the last line.
							segIndex++;
						}
						figure.Segments.Add(polyLine);
						continue;
					}
					case SegType.QuadTo:
					{
						var quad = new QuadraticBezierSegment();
						quad.Point1 = new Point(path_coordinates_[coordIndex++], path_coordinates_[coordIndex++]);
						quad.Point2 = new Point(path_coordinates_[coordIndex++], path_coordinates_[coordIndex++]);
						figure.Segments.Add(quad);
						continue;
					}
					case SegType.CubicTo:
					{
						var cubic = new BezierSegment();
						cubic.Point1 = new Point(path_coordinates_[coordIndex++], path_coordinates_[coordIndex++]);
						cubic.Point2 = new Point(path_coordinates_[coordIndex++], path_coordinates_[coordIndex++]);
						cubic.Point3 = new Point(path_coordinates_[coordIndex++], path_coordinates_[coordIndex++]);
						figure.Segments.Add(cubic);
						continue;
					}
					case SegType.LineTo:
					{
						int lineCount = 1;
						for (int next = segIndex + 1; next < path_num_segments_; next++)
						{
							if (path_segments_[next] != SegType.LineTo)
							{
								break;
							}
							lineCount++;
						}
						if (lineCount > 1)
						{
							// The step back cancels the first of the lineCount increments below,
							// because the current segment is itself the first line. Afterwards
							// segIndex rests on the last line of the run.
							segIndex--;
							var polyLine = new PolyLineSegment();
							for (int i = 0; i < lineCount; i++)
							{
								polyLine.Points.Add(new Point(path_coordinates_[coordIndex++], path_coordinates_[coordIndex++]));
								segIndex++;
							}
							figure.Segments.Add(polyLine);
						}
						else
						{
							var line = new LineSegment();
							line.Point = new Point(path_coordinates_[coordIndex++], path_coordinates_[coordIndex++]);
							figure.Segments.Add(line);
						}
						continue;
					}
					default:
						continue;
				}
			}
			return geometry;
		}

		/// <summary>
		/// Creates a geometry of this path, optionally transformed by the given matrix.
		/// </summary>
		public Geometry CreateGeometry(Matrix2D transform, FillMode fillMode = FillMode.Always)
		{
			if (transform == null)
			{
				return createPathGeometry(fillMode);
			}
			var geometry = new PathGeometry();
			PathFigure figure = null;
			double m11 = transform.M11;
			double m12 = transform.M12;
			double m21 = transform.M21;
			double m22 = transform.M22;
			double dx = transform.Dx;
			double dy = transform.Dy;
			// The identity matrix gives the same result as no transform, so the cheaper
			// untransformed path is taken.
			if (m11 == 1.0d && m22 == 1.0d && m12 == 0.0d && m21 == 0.0d && dx == 0.0d && dy == 0.0d)
			{
				return createPathGeometry(fillMode);
			}

			// The point maps to (x*M11 + y*M12 + Dx, x*M21 + y*M22 + Dy).
			Point Transform(double px, double py) => new Point(px * m11 + py * m12 + dx, px * m21 + py * m22 + dy);

			int coordIndex = 0;
			for (int segIndex = 0; segIndex < path_num_segments_; segIndex++)
			{
				switch (path_segments_[segIndex])
				{
					case SegType.QuadTo:
					{
						Point p1 = Transform(path_coordinates_[coordIndex++], path_coordinates_[coordIndex++]);
						var quad = new QuadraticBezierSegment();
						quad.Point1 = p1;
						quad.Point2 = Transform(path_coordinates_[coordIndex++], path_coordinates_[coordIndex++]);
						figure.Segments.Add(quad);
						break;
					}
					case SegType.LineTo:
					{
						var line = new LineSegment();
						line.Point = Transform(path_coordinates_[coordIndex++], path_coordinates_[coordIndex++]);
						figure.Segments.Add(line);
						break;
					}
					case SegType.Close:
						break;
					case SegType.MoveTo:
					{
						bool closed = false;
						for (int next = segIndex + 1; next < path_num_segments_; next++)
						{
							if (path_segments_[next] == SegType.MoveTo)
							{
								break;
							}
							if (path_segments_[next] == SegType.Close)
							{
								closed = true;
								break;
							}
						}
						// The start coordinates are read before the figure is added, keeping
						// coordIndex in step with the segment order.
						double x = path_coordinates_[coordIndex++];
						double y = path_coordinates_[coordIndex++];
						geometry.Figures.Add(figure = new PathFigure());
						figure.IsFilled = fillMode == FillMode.Always || closed && fillMode == FillMode.FillClosedFigures;
						figure.IsClosed = closed;
						figure.StartPoint = Transform(x, y);
						break;
					}
					case SegType.CubicTo:
					{
						Point p1 = Transform(path_coordinates_[coordIndex++], path_coordinates_[coordIndex++]);
						Point p2 = Transform(path_coordinates_[coordIndex++], path_coordinates_[coordIndex++]);
						var cubic = new BezierSegment();
						cubic.Point1 = p1;
						cubic.Point2 = p2;
						cubic.Point3 = Transform(path_coordinates_[coordIndex++], path_coordinates_[coordIndex++]);
						figure.Segments.Add(cubic);
						break;
					}
				}
			}
			return geometry;
		}

		private StreamGeometry createStreamGeometry()
		{
			var geometry = new StreamGeometry();
			using (StreamGeometryContext context = geometry.Open())
			{
				int coordIndex = 0;
				for (int segIndex = 0; segIndex < path_num_segments_; segIndex++)
				{
					switch (path_segments_[segIndex])
					{
						case SegType.MoveTo:
						{
							bool closed = false;
							for (int next = segIndex + 1; next < path_num_segments_; next++)
							{
								if (path_segments_[next] == SegType.MoveTo)
								{
									break;
								}
								if (path_segments_[next] == SegType.Close)
								{
									closed = true;
									break;
								}
							}
							// Every figure begins filled regardless of mode. The closed flag comes
							// from the look-ahead scan up to the next move.
							context.BeginFigure(new Point(path_coordinates_[coordIndex++], path_coordinates_[coordIndex++]), true, closed);
							break;
						}
						case SegType.LineTo:
							context.LineTo(new Point(path_coordinates_[coordIndex++], path_coordinates_[coordIndex++]), true, true);
							break;
						case SegType.QuadTo:
							context.QuadraticBezierTo(new Point(path_coordinates_[coordIndex++], path_coordinates_[coordIndex++]),
							                          new Point(path_coordinates_[coordIndex++], path_coordinates_[coordIndex++]), true, true);
							break;
						case SegType.CubicTo:
							context.BezierTo(new Point(path_coordinates_[coordIndex++], path_coordinates_[coordIndex++]),
							                 new Point(path_coordinates_[coordIndex++], path_coordinates_[coordIndex++]),
							                 new Point(path_coordinates_[coordIndex++], path_coordinates_[coordIndex++]), true, true);
							break;
						case SegType.Close:
							break;
					}
				}
			}
			// Freezing makes the geometry immutable, so WPF can use it without change tracking and
			// across threads.
			geometry.Freeze();
			return geometry;
		}

		/// <summary>
		/// Draws this path, transformed by the given matrix, to the given drawing context.
		/// </summary>
		/// <exception cref="System.ArgumentNullException">if <code>context</code> is <code>null</code></exception>
		public void Draw(DrawingContext context, Matrix2D transform, Brush brush, Pen pen)
		{
			if (context == null)
			{
				throw new System.ArgumentNullException(nameof(context));
			}
			else if (brush == null && pen == null)
			{
				return;
			}
			context.DrawGeometry(brush, pen, CreateGeometry(transform, FillMode.Always));
		}

		/// <summary>
		/// Determines the smallest distance between the segments of this path and the line segment
		/// between the two given points.
		/// </summary>
		public double FindSegmentDistance(zaldaNia.Geometry.PointD point, zaldaNia.Geometry.PointD point1, double precision = 0.5d)
		{
			return findSegmentDistance(point.X, point.Y, point1.X, point1.Y, precision);
		}

		private double findSegmentDistance(double x, double y, double x2, double y2, double precision)
		{
			double curx = 0.0d;
			double cury = 0.0d;
			double movx = 0.0d;
			double movy = 0.0d;
			double dist = double.PositiveInfinity;
			int q = 0;
			for (int j = 0; j < path_num_segments_; ++j)
			{
				switch (path_segments_[j])
				{
					case SegType.Close:
						// line from current to move
						var dist1 = getSegmentDistance(curx, cury, movx, movy, x, y, x2, y2);
						curx = movx;
						cury = movy;
						if (dist1 < dist)
						{
							dist = dist1;
						}
						break;

					case SegType.CubicTo:
						double ox = curx;
						double oy = cury;
						double cx1 = path_coordinates_[q++];
						double cy1 = path_coordinates_[q++];
						double cx2 = path_coordinates_[q++];
						double cy2 = path_coordinates_[q++];
						double x1 = curx = path_coordinates_[q++];
						double y1 = cury = path_coordinates_[q++];
						var dist2 = getCubicSegmentDistance(ox, oy, cx1, cy1, cx2, cy2, x1, y1, x, y, x2, y2, 10, precision);
						if (dist2 < dist)
						{
							dist = dist2;
						}
						break;

					case SegType.MoveTo:
						movx = curx = path_coordinates_[q++];
						movy = cury = path_coordinates_[q++];
						break;

					case SegType.LineTo:
						double x3 = path_coordinates_[q++];
						double y3 = path_coordinates_[q++];
						var dist3 = getSegmentDistance(curx, cury, x3, y3, x, y, x2, y2);
						curx = x3;
						cury = y3;
						if (dist3 < dist)
						{
							dist = dist3;
						}
						break;

					case SegType.QuadTo:
						// need cx cy x y
						double ox1 = curx;
						double oy1 = cury;
						double px = path_coordinates_[q++];
						double py = path_coordinates_[q++];
						// These are the same 1/3 and 2/3 weights used to raise the quadratic curve
						// to a cubic, so one cubic distance routine covers both segment kinds.
						double cx3 = ox1 * 0.33333333 + px * 0.66666666;
						double cy3 = oy1 * 0.33333333 + py * 0.66666666;
						double x4 = curx = path_coordinates_[q++];
						double y4 = cury = path_coordinates_[q++];
						double cx4 = x4 * 0.33333333 + px * 0.66666666;
						double cy4 = y4 * 0.33333333 + py * 0.66666666;
						var dist4 = getCubicSegmentDistance(ox1, oy1, cx3, cy3, cx4, cy4, x4, y4, x, y, x2, y2, 10, precision);
						if (dist4 < dist)
						{
							dist = dist4;
						}
						break;

					default:
						throw new System.Exception("Bad type!");
				}
			}
			return dist;
		}

		/// <summary>
		/// Determines whether the path has no segments or consists of a single move only.
		/// </summary>
		public bool IsEmpty
		{
			get
			{
				if (path_num_segments_ != 0)
				{
					if (path_num_segments_ != 1)
					{
						return false;
					}
					// A single move draws nothing, so a path that is only a move also counts as
					// empty.
					return path_segments_[0] == SegType.MoveTo;
				}
				return true;
			}
		}

		/// <summary>
		/// Determines whether the path contains at least one segment that draws something.
		/// </summary>
		public bool IsVisible
		{
			get
			{
				// At least two segments are needed, because drawing requires a move followed by a
				// segment that draws.
				if (path_num_segments_ >= 2)
				{
					for (int i = 0; i < path_num_segments_; ++i)
					{
						switch (path_segments_[i])
						{
							case SegType.Close:
							case SegType.MoveTo:
								break;

							default:
								return true;
						}
					}
				}
				return false;
			}
		}

		/// <summary>
		/// Adds a point to the path by moving to the specified coordinates specified
		/// in double precision.
		/// </summary>
		/// <param name="x">the specified X coordinate</param>
		/// <param name="y">the specified Y coordinate</param>
		public void MoveTo(double x, double y)
		{
			// Capacity is ensured before any write, so the two coordinates and the segment can be
			// stored without bounds checks.
			EnsureCapacity(2);

			// The stamp is increased on every change to the path.
			++path_ops_stamp_;

			path_coordinates_[path_num_coords_++] = x;
			path_coordinates_[path_num_coords_++] = y;
			path_segments_[path_num_segments_++] = SegType.MoveTo;
		}

		/// <summary>
		/// Adds a point to the path by moving to the specified coordinate.
		/// </summary>
		/// <param name="point">the specified coordinate</param>
		/// <exception cref="System.ArgumentNullException">if <code>point</code> is <code>null</code></exception>
		public void MoveTo(IPoint point)
		{
			if (point == null)
			{
				throw new System.ArgumentNullException(nameof(point));
			}
			MoveTo(point.X, point.Y);
		}

		/// <summary>
		/// Adds a point to the path by moving to the specified coordinate.
		/// </summary>
		/// <param name="point">the specified coordinate</param>
		public void MoveTo(zaldaNia.Geometry.PointD point)
		{
			MoveTo(point.X, point.Y);
		}

		/// <summary>
		/// Adds a rectangle to the path.
		/// </summary>
		/// <param name="rectangle">the specified rectangle</param>
		/// <param name="connect">whether or not to append a line from the last point
		///   if there has already been some path segment specified.</param>
		/// <exception cref="System.ArgumentNullException">if <code>rectangle</code> is <code>null</code></exception>
		public void Add(IRectangle rectangle, bool connect)
		{
			if (rectangle == null)
			{
				throw new System.ArgumentNullException(nameof(rectangle));
			}
			// An empty rectangle adds nothing. It does not even add a move, so the current point
			// is left unchanged.
			if (RectangleExtensions.IsEmpty(rectangle))
			{
				return;
			}
			EnsureCapacity(8);
			// An unbounded rectangle needs its own case because x + w would be -Infinity +
			// Infinity, which is NaN. The corners are therefore written directly as infinities.
			if (rectangle.Equals(zaldaNia.Geometry.RectD.Infinite)
			    || double.IsNegativeInfinity(rectangle.X) && double.IsNegativeInfinity(rectangle.Y)
			    && double.IsPositiveInfinity(rectangle.Width) && double.IsPositiveInfinity(rectangle.Height))
			{
				if (connect && path_num_segments_ > 0)
				{
					LineTo(double.NegativeInfinity, double.NegativeInfinity);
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
			if (connect && path_num_segments_ > 0)
			{
				LineTo(x, y);
			}
			else
			{
				MoveTo(x, y);
			}
			double w = rectangle.Width;
			LineTo(x + w, y);
			double h = rectangle.Height;
			LineTo(x + w, y + h);
			LineTo(x, y + h);
			Close();
		}

		/// <summary>
		/// Adds an oriented rectangle to the path.
		/// </summary>
		/// <param name="rectangle">the specified oriented rectangle</param>
		/// <param name="connect">whether or not to append a line from the last point
		///   if there has already been some path segment specified.</param>
		/// <exception cref="System.ArgumentNullException">if <code>rectangle</code> is <code>null</code></exception>
		public void Add(IOrientedRectangle rectangle, bool connect)
		{
			if (rectangle == null)
			{
				throw new System.ArgumentNullException(nameof(rectangle));
			}
			// An empty oriented rectangle adds nothing, and the current point is left unchanged.
			if (OrientedRectangleExtensions.GetSize(rectangle).IsEmpty)
			{
				return;
			}

			double ax = rectangle.AnchorX;
			double ay = rectangle.AnchorY;
			EnsureCapacity(8);
			if (connect && path_num_segments_ > 0)
			{
				LineTo(ax, ay);
			}
			else
			{
				MoveTo(ax, ay);
			}

			double ux = rectangle.UpX;
			double uy = rectangle.UpY;

			double h = rectangle.Height;
			double aupx = ax + ux * h;
			double aupy = ay + uy * h;

			double w = rectangle.Width;
			// The width direction is the up vector turned a quarter turn, (-uy, ux). For example,
			// anchor (0,0), up (0,-1), h=10 and w=20 give the up corner (0,-10), the width corner
			// (20,0) and the far corner (20,-10).
			double auvx = ax - uy * w;
			double auvy = ay + ux * w;

			double auvupx = ax + ux * h - uy * w;
			double auvupy = ay + uy * h + ux * w;

			LineTo(aupx, aupy);
			LineTo(auvupx, auvupy);
			LineTo(auvx, auvy);
			Close();
		}

		/// <summary>
		/// Appends a copy of the specified path to this path.
		/// </summary>
		/// <param name="other">the other path</param>
		/// <param name="connect">whether or not to turn the first move of the other path into a line
		///   if there has already been some path segment specified.</param>
		/// <exception cref="System.ArgumentNullException">if <code>other</code> is <code>null</code></exception>
		public void Append(GeneralPath other, bool connect)
		{
			if (other == null)
			{
				throw new System.ArgumentNullException(nameof(other));
			}
			else if (other.path_num_segments_ < 1)
			{
				return;
			}
			// The stamp is increased on every change to the path.
			++path_ops_stamp_;

			// append the segment types
			if (path_segments_.Length < path_num_segments_ + other.path_num_segments_)
			{
				// The extra 10 segment slots, and the extra 20 coordinate slots below, leave room
				// so that a few more appends do not each force a new array.
				SegType[] temp = new SegType[path_num_segments_ + other.path_num_segments_ + 10];
				path_segments_.CopyTo(temp, 0);
				path_segments_ = temp;
			}
			System.Array.Copy(other.path_segments_, 0, path_segments_, path_num_segments_, other.path_num_segments_);
			// After the copy, index path_num_segments_ holds the first segment of the other path,
			// so this turns its opening move into a line joining the two paths. The check runs
			// before the count grows, and it is skipped when this path was empty, so an empty path
			// still begins with a move.
			if (connect && path_num_segments_ > 0 && path_segments_[path_num_segments_] == SegType.MoveTo)
			{
				path_segments_[path_num_segments_] = SegType.LineTo;
			}
			path_num_segments_ += other.path_num_segments_;
			// append the coordinates
			if (path_coordinates_.Length < path_num_coords_ + other.path_num_coords_)
			{
				double[] temp = new double[path_num_coords_ + other.path_num_coords_ + 20];
				path_coordinates_.CopyTo(temp, 0);
				path_coordinates_ = temp;
			}
			System.Array.Copy(other.path_coordinates_, 0, path_coordinates_, path_num_coords_, other.path_num_coords_);
			path_num_coords_ += other.path_num_coords_;
		}

		/// <summary>
		/// Inserts a copy of the specified path at the beginning of this path.
		/// </summary>
		/// <param name="other">the other path</param>
		/// <param name="connect">whether or not to turn the first move of this path into a line.</param>
		/// <exception cref="System.ArgumentNullException">if <code>other</code> is <code>null</code></exception>
		public void Prepend(GeneralPath other, bool connect)
		{
			if (other == null)
			{
				throw new System.ArgumentNullException(nameof(other));
			}
			else if (other.path_num_segments_ < 1)
			{
				return;
			}
			// The stamp is increased on every change to the path.
			++path_ops_stamp_;

			if (path_segments_.Length < path_num_segments_ + other.path_num_segments_)
			{
				SegType[] temp = new SegType[path_num_segments_ + other.path_num_segments_ + 10];
				System.Array.Copy(path_segments_, temp, path_num_segments_);
				path_segments_ = temp;
			}
			// This runs before the shift below, so index 0 is still this path's own first segment.
			// It becomes a line from the end of the prepended path. It needs at least two segments
			// here, so a path that is only a lone move is never turned into a dangling line.
			if (connect && path_num_segments_ > 1 && path_segments_[0] == SegType.MoveTo)
			{
				path_segments_[0] = SegType.LineTo;
			}
			// Array.Copy handles overlapping source and target within the same array correctly.
			// The existing entries must be shifted right before the other path is copied into the
			// front, or they would be overwritten.
			System.Array.Copy(path_segments_, 0, path_segments_, other.path_num_segments_, path_num_segments_);
			System.Array.Copy(other.path_segments_, 0, path_segments_, 0, other.path_num_segments_);
			path_num_segments_ += other.path_num_segments_;
			if (path_coordinates_.Length < path_num_coords_ + other.path_num_coords_)
			{
				double[] temp = new double[path_num_coords_ + other.path_num_coords_ + 20];
				System.Array.Copy(path_coordinates_, 0, temp, 0, path_num_coords_);
				path_coordinates_ = temp;
			}
			// Same order as for the segments: shift the existing coordinates right first, then
			// write the other path's coordinates at the front.
			System.Array.Copy(path_coordinates_, 0, path_coordinates_, other.path_num_coords_, path_num_coords_);
			System.Array.Copy(other.path_coordinates_, 0, path_coordinates_, 0, other.path_num_coords_);
			path_num_coords_ += other.path_num_coords_;
		}

		/// <summary>
		/// Appends the outline of the specified geometry to the path.
		/// </summary>
		/// <param name="geometry">the geometry whose outline should be appended to this path</param>
		/// <param name="connect">whether or not to connect to the last point
		///   if there has already been some path segment specified.</param>
		/// <exception cref="System.ArgumentNullException">if <code>geometry</code> is <code>null</code></exception>
		public void Append(Geometry geometry, bool connect)
		{
			if (geometry != null)
			{
				// The outline of the geometry is appended, not its figures directly.
				Append(geometry.GetOutlinedPathGeometry(), connect);
			}
			else
			{
				throw new System.ArgumentNullException(nameof(geometry));
			}
		}

		/// <summary>
		/// Appends the figures of the specified path geometry to the path.
		/// </summary>
		/// <param name="geometry">the geometry whose figures should be appended to this path</param>
		/// <param name="connect">whether or not to connect the first figure to the last point
		///   if there has already been some path segment specified.</param>
		/// <exception cref="System.ArgumentNullException">if <code>geometry</code> is <code>null</code></exception>
		public void Append(PathGeometry geometry, bool connect)
		{
			if (geometry != null)
			{
				// Only the first figure may connect to the existing path. Every later figure is
				// appended with move set to false.
				bool move = connect;
				foreach (PathFigure figure in geometry.Figures)
				{
					appendFigure(figure, move);
					move = false;
				}
			}
			else
			{
				throw new System.ArgumentNullException(nameof(geometry));
			}
		}
	}

}
