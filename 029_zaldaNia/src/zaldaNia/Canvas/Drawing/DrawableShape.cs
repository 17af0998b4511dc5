using System;
using System.Windows;
using System.Windows.Media;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Model;
using zaldaNia.Support.Extensions;
using Point = System.Windows.Point;
using Rectangle = zaldaNia.Canvas.Geometry.Rectangle;

namespace zaldaNia.Canvas.Drawing
{
	/// <summary>
	/// Represents a template for drawings.
	/// The actual paint operation is performed in 
	/// <see cref="Paint(System.Windows.Media.DrawingContext,IPaintContext)"/>.
	/// Shapes will be drawn with this drawing's <see cref="Brush"/> and <see cref="Pen"/> properties.
	/// 
	/// <para>
	/// Several static factory methods are used for creating instances of special shapes.
	/// </para>
	/// </summary>
	/// <seealso cref="CreateLine(IPoint, IPoint)">Creating a Line shape</seealso>
	/// <seealso cref="CreateEllipse(IRectangle)">Creating an Ellipse shape</seealso>
	/// <seealso cref="CreateRectangle(IRectangle)">Creating a Rectangle shape</seealso>
	/// <seealso cref="CreatePolyline(IListEnumerable{IPoint})">Creating a Polyline shape</seealso>
	/// <seealso cref="CreatePath(GeometryPath)">Creating a Path shape</seealso>
	public abstract class DrawableShape : IPaintable, IVisualCreator, IHitTestable, IBoxHitTester, IBoundsProvider, IVisibilityTest
	{
		#region Brushes and Pens
		
		///<summary>
		///The brush for this drawing or <c>null</c> if unspecified.
		///</summary>
		protected Brush brush;

		///<summary>
		///The pen for this drawing or <c>null</c> if unspecified. 
		///</summary>
		protected Pen pen;

		/// <summary>
		/// Gets or sets the brush for this drawing which can be <c>null</c>.
		/// Shapes will only be filled if this property is not null.
		/// </summary>
		public Brush Brush
		{
			get { return brush; }
			set { brush = value; }
		}

		/// <summary>
		/// Gets or sets the pen for this drawing which can be <c>null</c>.
		/// Shapes will only be outlined with pen if this property is not <c>null</c>.
		/// </summary>
		public Pen Pen
		{
			get { return pen; }
			set { pen = value; }
		}
		#endregion

		#region IVisualCreator Members

		public abstract void Paint(DrawingContext g, IPaintContext ctx);

		/// <summary>
		/// Creates a visual for this template's shape.
		/// </summary>
		/// <see cref="UpdateVisual(IPaintContext, System.Windows.Media.Visual)"/>
		public virtual Visual CreateVisual(IPaintContext ctx)
		{
			DrawingVisual v = new DrawingVisual();
			// Disposing the context ends the drawing and commits the content to the visual.
			using(DrawingContext g = v.RenderOpen()) {
				Paint(g, ctx);
			}
			return v;
		}

		/// <summary>
		/// Optimized method to update an existing visual.
		/// </summary>
		/// <see cref="CreateVisual"/>
		public virtual Visual UpdateVisual(IPaintContext ctx, Visual oldVisual)
		{
			// An existing DrawingVisual is reused. RenderOpen replaces its previous drawing
			// content, and a visual of any other type is replaced by a new one.
			DrawingVisual vis = oldVisual as DrawingVisual;
			if(vis != null) {
				using(DrawingContext g = vis.RenderOpen()) {
					Paint(g, ctx);
				}
			} else {
				return CreateVisual(ctx);
			}
			return vis;
		}

		#endregion

		#region IHitTestable implementation
		/// <summary>
		/// Returns a value indicating if the given coordinates (in world coordinates) 
		/// are "hit" by this instance.
		/// </summary>
		public abstract bool IsHit(PointD p, ICanvasContext ctx);
		#endregion

		#region IBoxHitTester implementation
		public abstract bool IsInBox(RectD box, ICanvasContext ctx);
		#endregion

		#region IBoundsProvider implementation
		public abstract RectD GetBounds(ICanvasContext ctx);
		#endregion

		#region IVisibilityTest implementation
		public abstract bool IsVisible(RectD clip, ICanvasContext ctx);
		#endregion
		/// <summary>
		/// Returns a new instance of <see cref="DrawableShape"/> that represents a line shape that is determined by its end points.
		/// </summary>
		/// <param name="p1">The location of the start point of the line.</param>
		/// <param name="p2">The location of the end point of the line.</param>
		/// <returns>A new instance of <see cref="DrawableShape"/> that represents a line.</returns>
		public static DrawableShape CreateLine(IPoint p1, IPoint p2)
		{
			return new LineSegment2(p1, p2);
		}
		/// <summary>
		/// Returns a new instance of <see cref="DrawableShape"/> that represents a polyline 
		/// that is determined by a double list of control points.
		/// </summary>
		/// <param name="pointList">The location of the control points of the polyline.</param>
		/// <returns>A new instance of <see cref="DrawableShape"/> that represents a polyline.</returns>
		public static DrawableShape CreatePolyline(IListEnumerable<IPoint> pointList)
		{
			return new Polyline2(pointList);
		}
		/// <summary>
		/// Returns a new instance of <see cref="DrawableShape"/> that represents a rounded rectangle shape
		/// determined by the surrounding rectangle and a radius.
		/// </summary>
		/// <param name="rect">The surrounding rectangle of the rounded rectangle.</param>
		/// <param name="arcRadius">The radius for the rounded corners.</param>
		/// <returns>A new instance of <see cref="DrawableShape"/> that represents a rounded rectangle.</returns>
		public static DrawableShape CreateRoundedRectangle(IRectangle rect, double arcRadius)
		{
			return new RoundedRectangleShape(rect, arcRadius);
		}
		/// <summary>
		/// Returns a new instance of <see cref="DrawableShape"/> that represents a polyline shape determined by its 
		/// control points.
		/// 
		/// <para>
		/// In contrast to <see cref="CreatePolyline(IListEnumerable{IPoint})"/>, the points are converted
		/// to view coordinates before the polyline is painted.
		/// </para>
		/// </summary>
		/// <param name="pointList">The location of the control points of the polyline.</param>
		/// <returns>A new instance of <see cref="DrawableShape"/> that represents a polyline.</returns>
		public static DrawableShape CreateTransformedPolyline(IListEnumerable<IPoint> pointList)
		{
			return new TransformedPolyline(pointList);
		}
		/// <summary>
		/// Returns a new instance of <see cref="DrawableShape"/> that represents a smoothened line
		/// determined by a list of control points. The corners of this path are rounded using quadratic curves.
		/// </summary>
		/// <param name="pointList">The location of the control points of the path.</param>
		/// <param name="smoothing">The smoothing factor of the path. </param>
		/// <returns>A new instance of <see cref="DrawableShape"/> that represents a smoothened line.</returns>
		public static DrawableShape CreateRoundedPolyline(IListEnumerable<IPoint> pointList, double smoothing)
		{
			return new RoundedPolyline(pointList, smoothing);
		}

		/// <summary>
		/// The list must hold at least one point, since points[0] is read before the count is
		/// known. The result grows the point extent by margin on every side. For points (0,0) and
		/// (10,5) with margin 2, the result is (-2,-2) with size 14 x 9.
		/// </summary>
		internal static RectD ComputeBounds(GeometryBase geometry, IListEnumerable<IPoint> points, double margin)
		{
			double minX = points[0].X;
			double minY = points[0].Y;
			double maxX = minX;
			double maxY = minY;
			int count = points.Count;
			for(int index = 1; index < count; ++index) {
				IPoint point = points[index];
				double x = point.X;
				double y = point.Y;
				if(x < minX)
					minX = x;
				else if(x > maxX)
					maxX = x;
				if(y < minY) {
					minY = y;
					continue;
				}
				if(y > maxY)
					maxY = y;
			}
			return new RectD(minX - margin, minY - margin, maxX - minX + margin * 2.0, maxY - minY + margin * 2.0);
		}

		/// <summary>
		/// The list must hold at least one point. The method returns true as soon as a point after
		/// the first lies inside the box. Otherwise it falls back to comparing the box with the
		/// bounds grown by margin, so a box that touches only the bounding area still counts as
		/// intersecting.
		/// </summary>
		internal static bool IntersectsPolylineBox(RectD box, ICanvasContext context, IListEnumerable<IPoint> points, double margin)
		{
			double minX = points[0].X;
			double minY = points[0].Y;
			double maxX = minX;
			double maxY = minY;
			int count = points.Count;
			for(int index = 1; index < count; ++index) {
				IPoint point = points[index];
				double x = point.X;
				double y = point.Y;
				if(box.Contains(new PointD(x, y)))
					return true;
				if(x < minX)
					minX = x;
				else if(x > maxX)
					maxX = x;
				if(y < minY)
					minY = y;
				else if(y > maxY)
					maxY = y;
			}
			// This is the same rectangle that ComputeBounds builds for the same points and margin.
			return box.Intersects(new RectD(minX - margin, minY - margin, maxX - minX + margin * 2.0, maxY - minY + margin * 2.0));
		}
		/// <summary>
		/// Returns a new instance of <see cref="DrawableShape"/> that represents a curved line determined by its control points.
		/// </summary>
		/// <param name="pointList">The control points of the curved line.</param>
		/// <param name="straightness">The straightness factor of the line from 0 to 1 where higher values lead to straight lines.</param>
		/// <returns>A <see cref="DrawableShape"/> instance that represents a path for a curved line.</returns>
		public static DrawableShape CreateCurvedPolyline(IListEnumerable<IPoint> pointList, double straightness)
		{
			return new CurvedPolyline(pointList, straightness);
		}

		/// <summary>
		/// Returns a new instance of <see cref="DrawableShape"/> that represents a rectangle spanned by two corner points.
		/// </summary>
		public static DrawableShape CreateCornerRectangle(IPoint p1, IPoint p2)
		{
			return new CornerRectangleShape(p1, p2);
		}

		/// <summary>
		/// Returns a new instance of <see cref="DrawableShape"/> that represents a rectangle spanned by two corner points
		/// that is aligned to the pixels of the view.
		/// </summary>
		public static DrawableShape CreateSnappedRectangle(IPoint p1, IPoint p2)
		{
			return new PixelAlignedRectangleShape(p1, p2);
		}

		/// <summary>
		/// Returns a new instance of <see cref="DrawableShape"/> that represents the bounds of the given provider.
		/// </summary>
		public static DrawableShape CreateFromBoundsProvider(IBoundsProvider provider)
		{
			return new BoundsProviderShape(provider);
		}

		/// <summary>
		/// Returns a new instance of <see cref="DrawableShape"/> that represents a rectangle shape.
		/// </summary>
		public static DrawableShape CreateRectangle(IRectangle rect)
		{
			return new RectangleShape(rect);
		}

		/// <summary>
		/// Returns a new instance of <see cref="DrawableShape"/> that represents a rectangle shape
		/// which is painted in view coordinates.
		/// </summary>
		public static DrawableShape CreateViewRectangle(IRectangle rect)
		{
			return new ViewRectangleShape(rect);
		}

		internal static DrawableShape CreateMarker(IPoint location, int width, int height)
		{
			return new PointMarker(location, width, height);
		}

		/// <summary>
		/// Returns a new instance of <see cref="DrawableShape"/> that represents a rectangle shape.
		/// </summary>
		public static DrawableShape CreateWindowRectangle(Rect rect)
		{
			return new WindowRectangleShape(rect);
		}

		/// <summary>
		/// Returns a new instance of <see cref="DrawableShape"/> that represents an ellipse shape.
		/// </summary>
		public static DrawableShape CreateWindowEllipse(Rect rect)
		{
			return new WindowEllipseShape(rect);
		}

		/// <summary>
		/// Returns a new instance of <see cref="DrawableShape"/> that represents an ellipse shape.
		/// </summary>
		public static DrawableShape CreateEllipse(IRectangle rect)
		{
			return new EllipseShape(rect);
		}

		/// <summary>
		/// Returns a new instance of <see cref="DrawableShape"/> that paints the given geometry.
		/// </summary>
		public static DrawableShape CreatePath(System.Windows.Media.Geometry path)
		{
			return new GeometryShape(path);
		}

		/// <summary>
		/// Returns a new instance of <see cref="DrawableShape"/> that paints the given path.
		/// </summary>
		public static DrawableShape CreatePath(GeometryPath path)
		{
			return new PathShape(path);
		}

		/// <summary>
		/// Returns a new instance of <see cref="DrawableShape"/> that represents an oriented rectangle.
		/// </summary>
		public static DrawableShape CreateOrientedRectangle(IOrientedAnchor orientedRectangle)
		{
			return new OrientedRectangleShape(orientedRectangle);
		}

		// MelbeTra disable once ClassTooBig
		private class CurvedPolyline : DrawableShape
		{
			private readonly IListEnumerable<IPoint> points;
			// MelbeTra disable once InconsistentNaming
			GeometryPath path;
			private readonly double straightness;

			public CurvedPolyline(IListEnumerable<IPoint> points, double straightness) {
				this.points = points;
				this.path = new GeometryPath(points.Count * 3);
				this.straightness = straightness;
			}

			public override void Paint(DrawingContext g, IPaintContext ctx) {
				// Nothing is painted without a pen, even when a brush is set. The path is rebuilt
				// from the current points on every paint.
				if(pen != null) {
					Update();
					path.Render(g, brush, pen);
				}
			}

			/// <summary>
			/// Hit and box tests rebuild the path first, so they always reflect the current
			/// contents of the point list.
			/// </summary>
			public override bool IsHit(PointD p, ICanvasContext ctx) {
				if(pen != null) {
					Update();
					return path.OutlineContains(p, ctx.HitTestRadius);
				}
				return false;
			}

			public override bool IsInBox(RectD box, ICanvasContext ctx) {
				if(pen != null) {
					Update();
					return path.IntersectsRect(box, ctx.HitTestRadius);
				} else {
					return false;
				}
			}

			private void Update() {
				// straight segments for two points or less or a straightness of 1 or above
				if(this.points.Count <= 2 || !(this.straightness < 1.0)) {
					path.Clear();
					IPoint firstPoint = this.points[0];
					path.MoveTo(firstPoint.X, firstPoint.Y);
					for(int index = 1; index < this.points.Count; ++index) {
						IPoint point = this.points[index];
						path.LineTo(point.X, point.Y);
					}
				} else {
					path.Clear();
					if(this.straightness == 0.0) {
						// A straightness of exactly 0 selects the t = 0 form, a chain of quadratic
						// curves through the segment midpoints with no straight parts.
						this.FillCurvedLine(0.0);
					} else {
						// t is the fraction of each segment that is bent into the curve. For
						// example, straightness 0.5 gives t = 0.25, so each corner starts a curve
						// a quarter of a segment before it and ends a quarter after it.
						this.FillCurvedLine((1.0 - this.straightness) * 0.5);
					}
				}
			}

			/// <summary>
			/// Callers must pass at least three points, because points[1] and the last point are
			/// read unconditionally. The loop visits only the inner corners from index 2 up to
			/// Count - 2; the last corner and the end point are drawn after the loop.
			/// </summary>
			private void FillCurvedLine(double t) {
				double T = 1.0 - t;
				double startX = this.points[0].X;
				double startY = this.points[0].Y;
				path.MoveTo(startX, startY);
				double prevX = startX;
				double prevY = startY;
				double currX = this.points[1].X;
				double currY = this.points[1].Y;
				// With exactly three points this loop body never runs, and the block after it
				// draws the single corner.
				for(int index = 2; index < this.points.Count - 1; ++index) {
					IPoint point = this.points[index];
					double nextX = point.X;
					double nextY = point.Y;
					if(t > 0.0) {
						// This is the point t of the way back from the current corner towards the
						// previous one. For prev (0,0), curr (10,0) and t = 0.25, it is (7.5,0).
						double lineEndX = T * currX + prevX * t;
						double lineEndY = T * currY + prevY * t;
						path.LineTo(lineEndX, lineEndY);
						// This is the point t of the way from the corner towards the next point,
						// where the curve returns to a straight line. The corner itself is the
						// quadratic control point.
						double curveEndX = t * nextX + currX * T;
						double curveEndY = t * nextY + currY * T;
						path.QuadTo(currX, currY, curveEndX, curveEndY);
						// prev is advanced only in this branch because only the t > 0 formulas
						// read it.
						prevX = currX;
						prevY = currY;
					} else {
						// For t = 0 each curve ends at the midpoint of the next segment, so
						// consecutive curves join smoothly. For curr (10,0) and next (10,10), the
						// end is (10,5).
						path.QuadTo(currX, currY, (currX + nextX) * 0.5, (currY + nextY) * 0.5);
					}
					currX = nextX;
					currY = nextY;
				}
				IPoint last = this.points[this.points.Count - 1];
				double x = last.X;
				double y0 = last.Y;
				// The last corner mirrors the loop body, and then a straight line runs to the true
				// end point so the path ends exactly on the last control point.
				if(t > 0.0) {
					path.LineTo(T * currX + prevX * t, T * currY + prevY * t);
					path.QuadTo(currX, currY, t * x + currX * T, t * y0 + currY * T);
					path.LineTo(x, y0);
				} else {
					// For t = 0 the final curve ends on the last point itself rather than on a
					// midpoint.
					path.QuadTo(currX, currY, x, y0);
				}
			}

			public override RectD GetBounds(ICanvasContext ctx) {
				return pen != null ? ComputeBounds(new Rectangle(), points, this.pen.Thickness) : RectD.Empty;
			}

			public override bool IsVisible(RectD clip, ICanvasContext ctx) {
				return pen != null && IntersectsPolylineBox(clip, ctx, points, this.pen.Thickness);
			}
		}
		private class PointMarker : DrawableShape
		{
			private readonly IPoint location;
			private readonly int width;
			private readonly int height;

			public PointMarker(IPoint location, int width, int height) {
				this.location = location;
				this.width = width;
				this.height = height;
			}

			public override void Paint(DrawingContext g, IPaintContext ctx) {
				if(ctx.Canvas != null) {
					PointD locInView = ctx.WorldToView(this.location.ToPointD());
					// The location is taken into view coordinates and drawn under the view
					// transform. Width and height are therefore view units, and the marker keeps
					// its screen size at any zoom.
					g.PushTransform(ctx.ViewTransform);
					if(brush != null) {
						// A brush-filled marker is still outlined when a pen is set. The pen-only
						// branch draws just the outline.
						g.DrawEllipse(brush, pen, locInView.ToWindowsPoint(), this.width / 2.0, this.height / 2.0);
					} else if(pen != null) {
						g.DrawEllipse(null, pen, locInView.ToWindowsPoint(), this.width / 2.0, this.height / 2.0);
					}
					g.Pop();
				}
			}

			public override bool IsHit(PointD p, ICanvasContext ctx) {
				double locationX = location.X;
				double locationY = location.Y;
				// p becomes an offset from the marker location, scaled by zoom, and is tested
				// against an ellipse centered on the origin.
				p.X -= locationX;
				p.Y -= locationY;
				double zoom = ctx.Zoom;
				p.X *= zoom;
				p.Y *= zoom;
				
				RectD ellipseBounds = new RectD(-width / 2.0, -height / 2.0, width, height);
				return GeometryUtilities.IsPointInEllipse(ellipseBounds, p, ctx.HitTestRadius * zoom);
			}

			public override bool IsInBox(RectD box, ICanvasContext ctx) {
				// The margin is 1 / zoom, which equals one view unit in world coordinates.
				return RectangleExtensions.ContainsWithMargin(box.X, box.Y, box.Width, box.Height, this.location.X, this.location.Y, 1 / ctx.Zoom);
			}

			public override RectD GetBounds(ICanvasContext ctx) {
				double maxSize = Math.Max(width, height);
				double thickness = (pen != null) ? pen.Thickness : 1.0;
				double size = (maxSize + thickness) / ctx.Zoom;
				return new RectD(location.X - size, location.Y - size, size * 2.0, size * 2.0);
			}

			public override bool IsVisible(RectD clip, ICanvasContext ctx) {
				return clip.Intersects(GetBounds(ctx));
			}
		}

		private class RoundedRectangleShape : DrawableShape
		{
			private readonly IRectangle rectangle;
			private readonly double arcRadius;

			public RoundedRectangleShape(IRectangle rect, double arcRadius) {
				this.rectangle = rect;
				this.arcRadius = arcRadius;
			}

			public override void Paint(DrawingContext g, IPaintContext ctx) {
				// The same radius is used on both axes, so the corners are circular arcs.
				g.DrawRoundedRectangle(brush, pen, (Rect) Rectangle.Create(rectangle), arcRadius, arcRadius);
			}

			public override bool IsHit(PointD p, ICanvasContext ctx) {
				return false;
			}

			public override bool IsInBox(RectD box, ICanvasContext ctx) {
				return false;
			}

			public override RectD GetBounds(ICanvasContext ctx) {
				return new RectD(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
			}

			public override bool IsVisible(RectD clip, ICanvasContext ctx) {
				return true;
			}
		}

		private class RoundedPolyline : DrawableShape
		{
			private readonly IListEnumerable<IPoint> points;
			// MelbeTra disable once InconsistentNaming
			GeometryPath path;

			private readonly double smoothing;

			public RoundedPolyline(IListEnumerable<IPoint> points, double smoothing) {
				this.points = points;
				this.smoothing = smoothing;
				this.path = new GeometryPath(points.Count * 3);
			}

			public override void Paint(DrawingContext g, IPaintContext ctx) {
				// The point-count check protects Update, which reads points[1].
				if(pen != null && points.Count > 1) {
					Update();
					path.Render(g, brush, pen);
				}
			}

			/// <summary>
			/// At least two points are required, because points[1] is read unconditionally; Paint
			/// guards this, but the hit tests call this method directly. dx and dy always hold the
			/// offset along the segment that enters curr.
			/// </summary>
			private void Update() {
				path.Clear();
				IPoint prev = points[0];
				path.MoveTo(prev.X, prev.Y);
				IPoint curr = points[1];
				double dx, dy;
				CalcOffset(prev, curr, out dx, out dy);
				for(int i = 2; i < points.Count; i++) {
					IPoint next = points[i];
					// A repeated point is skipped so that CalcOffset never measures a zero-length
					// segment. That length is a divisor there.
					if(next.X == curr.X && next.Y == curr.Y) {
						continue;
					}
					// A corner is rounded only where the three points turn. Collinear points add
					// no vertex, and the offset of the entering segment is kept for the next
					// corner.
					if(Ccw(prev.X, prev.Y, curr.X, curr.Y, next.X, next.Y) != 0) {
						// The straight part stops dx, dy before the corner, a quadratic curve with
						// the corner as control point follows, and the curve ends the same
						// distance along the outgoing segment.
						path.LineTo(curr.X - dx, curr.Y - dy);
						CalcOffset(curr, next, out dx, out dy);
						path.QuadTo(curr.X, curr.Y, curr.X + dx, curr.Y + dy);
					}
					prev = curr;
					curr = next;
				}
				path.LineTo(curr.X, curr.Y);
			}

			private static int Ccw(double p0X, double p0Y, double p1X, double p1Y, double p2X, double p2Y) {
				p1X -= p0X;
				p1Y -= p0Y;
				p2X -= p0X;
				p2Y -= p0Y;
				// This is the z component of the cross product of p0→p2 and p0→p1. Only its sign
				// is used, and it is zero exactly when the three points are collinear.
				double d = p2X * p1Y - p2Y * p1X;
				if(d < 0.0) {
					return -1;
				}
				if(d > 0.0) {
					return 1;
				}
				return 0;
			}

			private void CalcOffset(IPoint p1, IPoint p2, out double dx, out double dy) {
				double x = p2.X - p1.X;
				double y = p2.Y - p1.Y;
				// The offset is smoothing measured along the segment, capped at half the segment.
				// With smoothing 10 and a segment of length 100, scale is 0.1 and the offset is
				// 10. With length 15 the scale 0.667 is capped to 0.5, giving 7.5. Curves from
				// both ends of a short segment therefore meet at its midpoint instead of
				// overlapping.
				double scale = smoothing / Math.Sqrt(x*x + y*y);
				if(scale >= 0.5) {
					scale = 0.5;
				}
				dx = x*scale;
				dy = y*scale;
			}

			public override bool IsHit(PointD p, ICanvasContext ctx) {
				Update();
				// The tolerance is 3 divided by zoom, which stays a constant three view units at
				// any zoom level.
				return path.OutlineContains(p, 3d/ctx.Zoom);
			}

			public override bool IsInBox(RectD box, ICanvasContext ctx) {
				Update();
				return path.IntersectsRect(box, ctx.HitTestRadius);
			}

			public override RectD GetBounds(ICanvasContext ctx) {
				return pen != null ? ComputeBounds(new Rectangle(), points, pen.Thickness) : RectD.Empty;
			}

			public override bool IsVisible(RectD clip, ICanvasContext ctx) {
				return pen != null && IntersectsPolylineBox(clip, ctx, points, pen.Thickness);
			}
		}

		private class Polyline2 : DrawableShape
		{
			private readonly IListEnumerable<IPoint> points;
			
			public Polyline2(IListEnumerable<IPoint> points) {
				this.points = points;
			}

			public override RectD GetBounds(ICanvasContext ctx) {
				return pen != null ? ComputeBounds(new Rectangle(), points, pen.Thickness) : RectD.Empty;
			}

			public override void Paint(DrawingContext g, IPaintContext ctx) {
				int count = points.Count;
				// With no pen or fewer than two points nothing is drawn, so a brush alone never
				// fills a polyline.
				if(pen == null || count <= 1) {
					return;
				}

				StreamGeometry geometry = new StreamGeometry();
				StreamGeometryContext gc;
				using (gc = geometry.Open()) {
					// The figure is neither filled nor closed, so only the stroke is visible.
					gc.BeginFigure(new Point(points[0].X, points[0].Y), false, false);
					for(int i = 1; i < count; ++i) {
						IPoint point = points[i];

						gc.LineTo(new Point(point.X, point.Y), true, true);
					}
				}
				
				// Freezing makes the geometry read-only, which lets WPF use it without change
				// tracking.
				geometry.Freeze();
				g.DrawGeometry(brush, pen, geometry);
			}

			public override bool IsHit(PointD p, ICanvasContext ctx) {
				// Each consecutive pair of points is tested as a segment against a circle of hit
				// radius around p. Lists with fewer than two points never hit.
				for(int i = 0; i < points.Count - 1; ++i) {
					IPoint p1 = points[i];
					IPoint p2 = points[i + 1];
					if(GeometryPath.IntersectsCircle(p1.X, p1.Y, p2.X, p2.Y, p.X, p.Y, ctx.HitTestRadius)) {
						return true;
					}
				}
				return false;
			}

			public override bool IsInBox(RectD box, ICanvasContext ctx) {
				for(int i = 0; i < points.Count - 1; ++i) {
					IPoint p1 = points[i];
					IPoint p2 = points[i + 1];
					if(RectangleExtensions.ClipLineWithMargin(p1.X, p1.Y, p2.X, p2.Y, box.X, box.Y, box.Width, box.Height, ctx.HitTestRadius)) {
						return true;
					}
				}
				return false;
			}

			public override bool IsVisible(RectD clip, ICanvasContext ctx) {
				return pen != null && IntersectsPolylineBox(clip, ctx, points, pen.Thickness);
			}
		}
		private class TransformedPolyline : DrawableShape
		{
			private readonly IListEnumerable<IPoint> points;

			public TransformedPolyline(IListEnumerable<IPoint> points) {
				this.points = points;
			}

			public override RectD GetBounds(ICanvasContext ctx) {
				// Without a pen nothing is drawn, so the bounds are empty.
				return pen != null ? ComputeBounds(new Rectangle(), points, pen.Thickness) : RectD.Empty;
			}

			public override void Paint(DrawingContext g, IPaintContext ctx) {
				int count = points.Count;
				if(pen == null || count <= 1) {
					return;
				}

				StreamGeometry geometry = new StreamGeometry();
				StreamGeometryContext gc;
				using (gc = geometry.Open()) {
					// Points are converted to view coordinates here, and the view transform is
					// pushed before drawing. The pen thickness is therefore applied in view units
					// and does not scale with zoom.
					PointD p = ctx.WorldToView(points[0].ToPointD());
					gc.BeginFigure(p.ToWindowsPoint(), false, false);
					for(int i = 1; i < count; ++i) {
						IPoint point = points[i];
						PointD p2 = ctx.WorldToView(point.ToPointD());
						gc.LineTo(p2.ToWindowsPoint(), true, true);
					}
				}
				geometry.Freeze();
				g.PushTransform(ctx.ViewTransform);
				g.DrawGeometry(brush, pen, geometry);
				g.Pop();
			}

			public override bool IsHit(PointD p, ICanvasContext ctx) {
				if(pen != null) {
					for(int i = 0; i < points.Count - 1; ++i) {
						IPoint p1 = points[i];
						IPoint p2 = points[i+1];
						if(GeometryPath.IntersectsCircle(p1.X, p1.Y, p2.X, p2.Y, p.X, p.Y, ctx.HitTestRadius)) {
							return true;
						}
					}
				}
				return false;
			}

			public override bool IsInBox(RectD box, ICanvasContext ctx) {
				if(pen != null) {
					for(int i = 0; i < points.Count - 1; ++i) {
						IPoint p1 = points[i];
						IPoint p2 = points[i+1];
						if(RectangleExtensions.ClipLineWithMargin(p1.X, p1.Y, p2.X, p2.Y, box.X, box.Y, box.Width, box.Height, ctx.HitTestRadius)) {
							return true;
						}
					}
				}
				return false;
			}

			public override bool IsVisible(RectD clip, ICanvasContext ctx) {
				// The thickness is divided by zoom to turn the view-unit pen width into a
				// world-unit margin.
				return pen != null && IntersectsPolylineBox(clip, ctx, points, pen.Thickness / ctx.Zoom);
			}
		}
		
		private class LineSegment2 : DrawableShape
		{
			private readonly IPoint p1;
			private readonly IPoint p2;

			public LineSegment2(IPoint p1, IPoint p2) {
				this.p1 = p1;
				this.p2 = p2;
			}

			public override void Paint(DrawingContext g, IPaintContext ctx) {
				if(pen != null) {
					g.DrawLine(pen, new Point(p1.X, p1.Y), new Point(p2.X, p2.Y));
				}
			}

			public override RectD GetBounds(ICanvasContext ctx) {
				if(pen != null) {
					double minX = Math.Min(p1.X, p2.X);
					double maxX = Math.Max(p1.X, p2.X);
					double minY = Math.Min(p1.Y, p2.Y);
					double maxY = Math.Max(p1.Y, p2.Y);
					return new RectD(minX, minY, maxX - minX, maxY - minY);
				}
				return RectD.Empty;
			}

			public override bool IsHit(PointD p, ICanvasContext ctx) {
				// The tolerance adds half the pen thickness so that a click on the visible edge of
				// a thick line still hits.
				return pen != null && GeometryPath.IntersectsCircle(p1.X, p1.Y, p2.X, p2.Y, p.X, p.Y, ctx.HitTestRadius + pen.Thickness*0.5);
			}

			public override bool IsInBox(RectD box, ICanvasContext ctx) {
				if(pen != null) {
					double n = ctx.HitTestRadius + pen.Thickness*0.5;
					// The box is grown by the hit radius plus half the pen, then tested against
					// the bare segment. This is equivalent to testing the thick line against the
					// original box.
					box = box.Inflate(n);
					return box.IntersectsSegment(p1.ToPointD(), p2.ToPointD());
				}
				return false;
			}

			public override bool IsVisible(RectD box, ICanvasContext ctx) {
				if(pen != null) {
					double thickness = pen.Thickness;
					box = box.Inflate(thickness);
					return box.IntersectsSegment(p1.ToPointD(), p2.ToPointD());
				}
				return false;
			}
		}

		private class RectangleShape : DrawableShape
		{
			private readonly IRectangle rectangle;
			
			public RectangleShape(IRectangle rect) {
				rectangle = rect;
			}

			public override void Paint(DrawingContext g, IPaintContext ctx) {
				// Negative sizes are clamped to 0 because a WPF Rect rejects a negative width or
				// height.
				g.DrawRectangle(brush, pen, new Rect(rectangle.X, rectangle.Y, Math.Max(0.0, rectangle.Width), Math.Max(0.0, rectangle.Height)));
			}

			public override bool IsHit(PointD p, ICanvasContext ctx) {
				if(p.X < rectangle.X || p.X > rectangle.X + rectangle.Width || p.Y < rectangle.Y)
					return false;
				return p.Y <= rectangle.Y + rectangle.Height;
			}

			public override bool IsInBox(RectD box, ICanvasContext ctx) {
				if(rectangle.X <= box.X + box.Width && rectangle.X + rectangle.Width >= box.X && (rectangle.Y <= box.Y + box.Height && rectangle.Y + rectangle.Height >= box.Y))
					return true;
				return false;
			}

			public override RectD GetBounds(ICanvasContext ctx) {
				return new RectD(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
			}

			public override bool IsVisible(RectD clip, ICanvasContext ctx) {
				if(pen != null || brush != null) {
					return clip.Intersects(RectD.FromRectangle(rectangle));
				}
				return false;
			}
		}
		private class OrientedRectangleShape : DrawableShape
		{
			private readonly IOrientedAnchor rectangle;

			public OrientedRectangleShape(IOrientedAnchor rect) {
				rectangle = rect;
			}

			public override void Paint(DrawingContext g, IPaintContext ctx) {
				double anchorX = rectangle.AnchorX;
				double anchorY = rectangle.AnchorY;
				double upX = rectangle.UpX;
				double height = rectangle.Height;
				// The corners are built from the anchor along the up vector scaled by height and
				// along its normal (-upY, upX) scaled by width. For anchor (0,0), up (0,-1), width
				// 4 and height 2, the corners are (0,0), (0,-2), (4,-2) and (4,0).
				double shiftedUpX = upX * height;
				double upY = rectangle.UpY;
				double shiftedUpY = upY * height;
				double width = rectangle.Width;
				double shiftedUpNormalX = -upY * width;
				double shiftedUpNormalY = upX * width;
				PointD p0 = ctx.WorldToView(new PointD(anchorX, anchorY));
				PointD p1 = ctx.WorldToView(new PointD(anchorX + shiftedUpX, anchorY + shiftedUpY));
				PointD p2 = ctx.WorldToView(new PointD(anchorX + shiftedUpX + shiftedUpNormalX, anchorY + shiftedUpY + shiftedUpNormalY));
				PointD p3 = ctx.WorldToView(new PointD(anchorX + shiftedUpNormalX, anchorY + shiftedUpNormalY));

				g.PushTransform(ctx.ViewTransform);
				if(brush != null || pen != null) {
					// Guidelines are only meaningful when the edges are parallel to the axes. They
					// snap p0 and its opposite corner p2 to device pixels so the edges stay crisp.
					bool axisAligned = shiftedUpX == 0 || shiftedUpY == 0;
					if(axisAligned) {
						g.PushGuidelineSet(new GuidelineSet(new[] { p0.X, p2.X }, new[] { p0.Y, p2.Y }));
					}
					StreamGeometry geometry = new StreamGeometry();
					using(StreamGeometryContext gc = geometry.Open()) {
						gc.BeginFigure(p0.ToWindowsPoint(), true/*isFilled*/, true /*isClosed*/);
						gc.LineTo(p1.ToWindowsPoint(), true /*isStroked*/, true /*isSmoothJoin*/);
						gc.LineTo(p2.ToWindowsPoint(), true /*isStroked*/, true /*isSmoothJoin*/);
						gc.LineTo(p3.ToWindowsPoint(), true /*isStroked*/, true /*isSmoothJoin*/);
					}

					geometry.Freeze();
					g.DrawGeometry(brush, pen, geometry);

					// This pops the guideline set only when one was pushed, keeping the push and
					// pop calls balanced.
					if(axisAligned) {
						g.Pop();
					}
				}
				// This matches the transform pushed before the brush and pen check, so it must run
				// even when nothing is drawn.
				g.Pop();
			}

			public override bool IsHit(PointD p, ICanvasContext ctx) {
				if(pen != null) {
					// The pen width is divided by zoom and added to the hit radius, so clicks on
					// the visible outline count.
					return rectangle.Contains(p, ctx.HitTestRadius + (pen != null ? (pen.Thickness / ctx.Zoom) : 0.0));
				}
				return brush != null && rectangle.Contains(p, ctx.HitTestRadius);
			}

			public override bool IsInBox(RectD box, ICanvasContext ctx) {
				if(pen != null) {
					return box.IntersectsOriented(rectangle, ctx.HitTestRadius);
				}
				return brush != null && box.IntersectsOriented(rectangle, ctx.HitTestRadius);
			}

			public override RectD GetBounds(ICanvasContext ctx) {
				if(pen != null || brush != null) {
					return rectangle.GetBounds();
				}
				return RectD.Empty;
			}

			public override bool IsVisible(RectD clip, ICanvasContext ctx) {
				if(pen != null) {
					return clip.IntersectsOriented(rectangle, pen.Thickness / ctx.Zoom);
				}
				if(brush != null) {
					return clip.IntersectsOriented(rectangle, 0.0);
				}
				return false;
			}
		}
		private class ViewRectangleShape : DrawableShape
		{
			private readonly IRectangle rectangle;
			public ViewRectangleShape(IRectangle rect) {
				this.rectangle = rect;
			}

			public override void Paint(DrawingContext g, IPaintContext ctx) {
				if(brush != null || pen != null) {
					// The corners are mapped to view coordinates and drawn under the view
					// transform, so the pen width stays in view units.
					PointD tl = ctx.WorldToView(rectangle.GetLocation());
					PointD br = ctx.WorldToView(rectangle.GetBottomRight());
					g.PushTransform(ctx.ViewTransform);
					g.DrawRectangle(brush, pen, new Rect(tl.X, tl.Y, br.X - tl.X, br.Y - tl.Y));
					g.Pop();
				}
			}

			public override bool IsHit(PointD p, ICanvasContext ctx) {
				if(p.X < rectangle.X || p.X > rectangle.X + rectangle.Width || p.Y < rectangle.Y)
					return false;
				return p.Y <= rectangle.Y + rectangle.Height;
			}

			public override bool IsInBox(RectD box, ICanvasContext ctx) {
				if(rectangle.X <= box.X + box.Width && rectangle.X + rectangle.Width >= box.X && (rectangle.Y <= box.Y + box.Height && rectangle.Y + rectangle.Height >= box.Y))
					return true;
				return false;
			}

			public override RectD GetBounds(ICanvasContext ctx) {
				return new RectD(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
			}

			public override bool IsVisible(RectD clip, ICanvasContext ctx) {
				if(pen != null || brush != null) {
					return clip.Intersects(RectD.FromRectangle(rectangle));
				}
				return false;
			}
		}
		private class CornerRectangleShape : DrawableShape {
			private readonly IPoint p1, p2;

			public CornerRectangleShape(IPoint p1, IPoint p2) {
				this.p1 = p1;
				this.p2 = p2;
			}

			public override void Paint(DrawingContext g, IPaintContext ctx) {
				var x = (float) Math.Min(p1.X, p2.X);
				var y = (float) Math.Min(p1.Y, p2.Y);
				var maxx = (float) Math.Max(p1.X, p2.X);
				var maxy = (float) Math.Max(p1.Y, p2.Y);
				g.DrawRectangle(brush, pen, new Rect(x, y, maxx - x, maxy - y));
			}

			public override RectD GetBounds(ICanvasContext ctx) {
				double minX = Math.Min(p1.X, p2.X), maxX = Math.Max(p1.X, p2.X);
				double minY = Math.Min(p1.Y, p2.Y), maxY = Math.Max(p1.Y, p2.Y);
				return new RectD(minX, minY, maxX - minX, maxY - minY);
			}

			public override bool IsHit(PointD p, ICanvasContext ctx) {
				if(p.X < Math.Min(p1.X, p2.X) || p.X > Math.Max(p1.X, p2.X) ||
				   p.Y < Math.Min(p1.Y, p2.Y))
					return false;
				return p.Y <= Math.Max(p1.Y, p2.Y);
			}

			public override bool IsInBox(RectD box, ICanvasContext ctx) {
				if(Math.Min(p1.X, p2.X) <= box.X + box.Width && Math.Max(p1.X, p2.X) >= box.X &&
				   (Math.Min(p1.Y, p2.Y) <= box.Y + box.Height && Math.Max(p1.Y, p2.Y) >= box.Y))
					return true;
				return false;
			}

			public override bool IsVisible(RectD clip, ICanvasContext ctx) {
				double minX = Math.Min(p1.X, p2.X), maxX = Math.Max(p1.X, p2.X);
				double minY = Math.Min(p1.Y, p2.Y), maxY = Math.Max(p1.Y, p2.Y);
				if(pen != null || brush != null) {
					return clip.Intersects(new RectD(minX, minY, maxX - minX, maxY - minY));
				}
				return false;
			}
		}
		private class PixelAlignedRectangleShape : DrawableShape {
			private readonly IPoint p1, p2;

			public PixelAlignedRectangleShape(IPoint p1, IPoint p2) {
				this.p1 = p1;
				this.p2 = p2;
			}

			public override void Paint(DrawingContext g, IPaintContext ctx) {
				if(brush != null || pen != null) {
					var p1W = ctx.WorldToView(p1.ToPointD());
					var p2W = ctx.WorldToView(p2.ToPointD());
					var x = Math.Min(p1W.X, p2W.X);
					var y = Math.Min(p1W.Y, p2W.Y);
					var maxx = Math.Max(p1W.X, p2W.X);
					var maxy = Math.Max(p1W.Y, p2W.Y);
					g.PushTransform(ctx.ViewTransform);
					// The guidelines are shifted by half the pen thickness so that the stroke,
					// which is centered on the edge, lands on whole pixels.
					var m = pen != null ? pen.Thickness*0.5 : 0.0;
					g.PushGuidelineSet(new GuidelineSet(new[] {x - m, maxx - m}, new[] {y + m, maxy + m}));
					g.DrawRectangle(brush, pen, new Rect(x, y, maxx - x, maxy - y));
					// The first Pop removes the guideline set and the second removes the view
					// transform, the reverse of the order they were pushed.
					g.Pop();
					g.Pop();
				}
			}

			public override RectD GetBounds(ICanvasContext ctx) {
				double minX = Math.Min(p1.X, p2.X), maxX = Math.Max(p1.X, p2.X);
				double minY = Math.Min(p1.Y, p2.Y), maxY = Math.Max(p1.Y, p2.Y);
				return new RectD(minX, minY, maxX - minX, maxY - minY);
			}

			public override bool IsHit(PointD p, ICanvasContext ctx) {
				if(p.X < Math.Min(p1.X, p2.X) || p.X > Math.Max(p1.X, p2.X) ||
				   p.Y < Math.Min(p1.Y, p2.Y))
					return false;
				return p.Y <= Math.Max(p1.Y, p2.Y);
			}

			public override bool IsInBox(RectD box, ICanvasContext ctx) {
				if(Math.Min(p1.X, p2.X) <= box.X + box.Width && Math.Max(p1.X, p2.X) >= box.X &&
				   (Math.Min(p1.Y, p2.Y) <= box.Y + box.Height && Math.Max(p1.Y, p2.Y) >= box.Y))
					return true;
				return false;
			}

			public override bool IsVisible(RectD clip, ICanvasContext ctx) {
				double minX = Math.Min(p1.X, p2.X), maxX = Math.Max(p1.X, p2.X);
				double minY = Math.Min(p1.Y, p2.Y), maxY = Math.Max(p1.Y, p2.Y);
				return clip.Intersects(new RectD(minX, minY, maxX - minX, maxY - minY));
			}
		}

		private class WindowRectangleShape : DrawableShape
		{
			private readonly Rect rectangle;

			public WindowRectangleShape(Rect rect) {
				rectangle = rect;
			}

			public override void Paint(DrawingContext g, IPaintContext ctx) {
				g.DrawRectangle(brush, pen, rectangle);
			}

			public override bool IsHit(PointD p, ICanvasContext ctx) {
				if(p.X < rectangle.Left || p.X > rectangle.Right || p.Y < rectangle.Top)
					return false;
				return p.Y <= rectangle.Bottom;
			}

			public override bool IsInBox(RectD box, ICanvasContext ctx) {
				if(rectangle.X <= box.X + box.Width && rectangle.Right >= box.X && (rectangle.Y <= box.Y + box.Height && rectangle.Bottom >= box.Y))
					return true;
				return false;
			}

			public override RectD GetBounds(ICanvasContext ctx) {
				return new RectD(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
			}

			public override bool IsVisible(RectD clip, ICanvasContext ctx) {
				// Visibility uses the same overlap test as box selection, and it does not depend
				// on brush or pen.
				return IsInBox(clip, ctx);
			}
		}
		private class BoundsProviderShape : DrawableShape
		{
			private IBoundsProvider drawable;

			public BoundsProviderShape(IBoundsProvider provider) {
				this.drawable = provider;
			}

			public override void Paint(DrawingContext g, IPaintContext ctx) {
				if(brush != null || pen != null) {
					// The rectangle is recomputed from the provider on every paint, so it follows
					// the provider's current bounds.
					RectD bounds = drawable.GetBounds(ctx);
					g.DrawRectangle(brush, pen, new Rect(bounds.X, bounds.Y, bounds.Width, bounds.Height));
				}
			}

			public override bool IsHit(PointD p, ICanvasContext ctx) {
				return drawable.GetBounds(ctx).Contains(p);
			}

			public override bool IsInBox(RectD box, ICanvasContext ctx) {
				return box.Intersects(drawable.GetBounds(ctx));
			}

			public override RectD GetBounds(ICanvasContext ctx) {
				return drawable.GetBounds(ctx);
			}

			public override bool IsVisible(RectD clip, ICanvasContext ctx) {
				return IsInBox(clip, ctx);
			}
		}
		private class WindowEllipseShape : DrawableShape
		{
			private readonly Rect rect;
			public WindowEllipseShape(Rect rect) {
				this.rect = rect;
			}

			public override void Paint(DrawingContext g, IPaintContext ctx) {
				// A brush-filled ellipse is still outlined when a pen is set. The pen-only branch
				// draws just the outline.
				if(brush != null) {
					g.DrawEllipse(brush, pen, new Point(rect.X + rect.Width*0.5, rect.Y + rect.Height*0.5), rect.Width*0.5, rect.Height*0.5);
				} else if(pen != null) {
					g.DrawEllipse(null, pen, new Point(rect.X + rect.Width*0.5, rect.Y + rect.Height*0.5), rect.Width*0.5, rect.Height*0.5);
				}
			}

			public override bool IsHit(PointD p, ICanvasContext ctx) {
				var dx = rect.X + rect.Width*0.5 - p.X;
				var dy = rect.Y + rect.Height*0.5 - p.Y;
				// dy is stretched by width / height so that the ellipse becomes a circle of radius
				// width / 2. For width 20 and height 10, a point 5 below the center gets dy 10,
				// which equals the radius, so it lies on the boundary.
				dy *= rect.Width/rect.Height;

				// The hit radius is added to the circle radius, so points just outside the ellipse
				// still hit.
				var sum = rect.Width*0.5 + ctx.HitTestRadius;
				return dx*dx + dy*dy <= sum*sum;
			}

			public override RectD GetBounds(ICanvasContext ctx) {
				return new RectD(rect.X, rect.Y, rect.Width, rect.Height);
			}

			public override bool IsInBox(RectD box, ICanvasContext ctx) {
				if(rect.X <= box.X + box.Width && rect.Right >= box.X && (rect.Y <= box.Y + box.Height && rect.Bottom >= box.Y))
					return true;
				return false;
			}

			public override bool IsVisible(RectD clip, ICanvasContext ctx) {
				if(rect.X <= clip.X + clip.Width && rect.Right >= clip.X && (rect.Y <= clip.Y + clip.Height && rect.Bottom >= clip.Y))
					return true;
				return false;
			}

		}
		private class EllipseShape : DrawableShape
		{
			private readonly IRectangle rect;
			public EllipseShape(IRectangle rect) {
				this.rect = rect;
			}

			public override void Paint(DrawingContext g, IPaintContext ctx) {
				if(brush != null) {
					g.DrawEllipse(brush, pen, new Point(rect.X + rect.Width*0.5, rect.Y + rect.Height*0.5), rect.Width*0.5, rect.Height*0.5);
				} else if(pen != null) {
					g.DrawEllipse(null, pen, new Point(rect.X + rect.Width*0.5, rect.Y + rect.Height*0.5), rect.Width*0.5, rect.Height*0.5);
				}
			}

			public override RectD GetBounds(ICanvasContext ctx) {
				return new RectD(rect.X, rect.Y, rect.Width, rect.Height);
			}

			public override bool IsHit(PointD p, ICanvasContext ctx) {
				double dx = rect.X + rect.Width*0.5 - p.X;
				double dy = rect.Y + rect.Height*0.5 - p.Y;
				// This is the same circle mapping as above, but with no hit radius added: only
				// points inside the ellipse hit.
				dy *= rect.Width / rect.Height;

				double radius = rect.Width*0.5;
				return dx*dx + dy*dy <= radius*radius;
			}

			public override bool IsInBox(RectD box, ICanvasContext ctx) {
				if(rect.X <= box.X + box.Width && rect.X + rect.Width >= box.X && (rect.Y <= box.Y + box.Height && rect.Y + rect.Height >= box.Y))
					return true;
				return false;
			}

			public override bool IsVisible(RectD clip, ICanvasContext ctx) {
				if(rect.X <= clip.X + clip.Width && rect.X + rect.Width >= clip.X && (rect.Y <= clip.Y + clip.Height && rect.Y + rect.Height >= clip.Y))
					return true;
				return false;
			}
		}
		private class GeometryShape : DrawableShape
		{
			protected virtual System.Windows.Media.Geometry Path { get; set; }

			public GeometryShape(System.Windows.Media.Geometry path) {
				Path = path;
			}

			public override void Paint(DrawingContext g, IPaintContext ctx) {
				g.DrawGeometry(brush, pen, Path);
			}

			public override bool IsHit(PointD p, ICanvasContext ctx) {
				return false;
			}

			public override bool IsInBox(RectD box, ICanvasContext ctx) {
				return false;
			}

			/// <summary>
			/// An arbitrary geometry reports infinite bounds and is always visible, so it is never
			/// culled.
			/// </summary>
			public override RectD GetBounds(ICanvasContext ctx) {
				return RectD.Infinite;
			}

			public override bool IsVisible(RectD clip, ICanvasContext ctx) {
				return true;
			}
		}
		// MelbeTra disable once InconsistentNaming
		private class PathShape : DrawableShape
		{
			private readonly GeometryPath xpath;

			public PathShape(GeometryPath path) {
				xpath = path;
			}

			public override void Paint(DrawingContext g, IPaintContext ctx) {
				xpath.Render(g, brush, pen);
			}

			public override bool IsHit(PointD p, ICanvasContext ctx) {
				// The stroke is hit within half the pen thickness plus the hit radius. A filled
				// interior is then tested with a tolerance of half a view unit.
				if(pen != null && xpath.OutlineContains(p, pen.Thickness*0.5 + ctx.HitTestRadius)) {
					return true;
				}
				return brush != null && xpath.Contains(p, 0.5 / ctx.Zoom);
			}

			public override bool IsInBox(RectD box, ICanvasContext ctx) {
				// Box selection considers only the stroke, so a path with only a brush is never
				// selected by a box.
				return pen != null && xpath.IntersectsRect(box, ctx.HitTestRadius + pen.Thickness);
			}

			public override RectD GetBounds(ICanvasContext ctx) {
				if(pen != null) {
					double thickness = pen.Thickness;
					// The bounds are grown by the full pen thickness on every side. Without a pen
					// they are the bare path bounds when a brush is set, and empty otherwise.
					return xpath.GetBounds().Inflate(thickness);
				}
				if(brush != null) {
					return xpath.GetBounds();
				}
				return RectD.Empty;
			}

			public override bool IsVisible(RectD clip, ICanvasContext ctx) {
				// A filled path is visible when its bounds meet the clip. An outline-only path
				// needs its stroke to meet the clip.
				if(brush != null) {
					return clip.Intersects(xpath.GetBounds());
				}
				if(pen != null) {
					return xpath.IntersectsStrokeRect(clip, pen.Thickness);
				}
				return false;
			}
		}
	}
}
