/*
 * Renders nodes of an IShapeNodeStyle in WPF, choosing by the style's ShapeNodeShape between
 * native Ellipse and Rectangle elements and an inner GeneralPathNodeStyle that draws one of
 * several outlines given in coordinates from 0 to 1. Configure copies the chosen path, brush and
 * pen into that inner style. CreateVisual, UpdateVisual, IsHit, GetIntersection, IsInside and
 * GetOutline then forward the polygon, star and curved shapes to the inner style's renderer
 * together with item. Ellipse and rounded rectangle are measured against Layout with
 * GeometryUtilities, and plain rectangles use native elements for drawing and the base renderer
 * for geometry queries. The static outlines are built once, by the static constructor and
 * CreateStarPath, and are shared by every renderer instance.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using zaldaNia.Canvas;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support;
using zaldaNia.Support.Extensions;
using zaldaNia.Support.Windows;
using System.Windows.Shapes;
using Rectangle = System.Windows.Shapes.Rectangle;

namespace zaldaNia.jalsaTro.UI.Drawing
{
	/// <summary>
	/// Draws visuals of a uniform shape.
	/// </summary>
	/// <remarks>
	/// This class draws visuals either by a <see cref="GeometryPath"/> defined in this class
	/// or a rectangle, a round rectangle or an ellipse with the dimensions defined by the node bounds.
	/// </remarks>
	public class ShapeNodeStyleRenderer2 : AbstractNodeStyleRenderer<IShapeNodeStyle>
	{
		/// <summary>
		/// Corner radius used for ShapeNodeShape.RoundRectangle in drawing, hit testing,
		/// intersection, containment and outline; defaults to 10. It is virtual so the shared
		/// instance can refuse writes.
		/// </summary>
		public virtual double RoundRectArcRadius
		{
			get { return roundRectArcRadius; }
			set { roundRectArcRadius = value; }
		}


		/// <summary>
		/// Shared renderer whose RoundRectArcRadius setter throws, so a radius change on one style
		/// cannot leak into every other style using this object.
		/// </summary>
		public static readonly ShapeNodeStyleRenderer2 Instance = new SharedInstanceRenderer();

		/// <summary>
		/// Per-renderer inner style that draws the path-based shapes. Its brush and pen start null;
		/// the path-based branches below read whatever Configure last stored in its Path, Brush and
		/// Pen.
		/// </summary>
		private readonly GeneralPathNodeStyle generalPath = new GeneralPathNodeStyle(diamondPath, null, null);

		/// <summary>
		/// Subclass used only for Instance: reads pass through to the base value, writes throw.
		/// </summary>
		private sealed class SharedInstanceRenderer : ShapeNodeStyleRenderer2
		{
			public override double RoundRectArcRadius
			{
				get
				{
					return base.RoundRectArcRadius;
				}
				set
				{
					// Throwing here leaves the shared instance at its default radius of 10.
					throw new InvalidOperationException("Cannot change the value of the shared renderer instance, use style with a new Renderer instance!");
				}
			}
		}

		/// <summary>
		/// Backing value for RoundRectArcRadius; CreateVisual and UpdateVisual read it directly
		/// rather than through the property.
		/// </summary>
		private double roundRectArcRadius = 10.0;

		/// <summary>
		/// Creates a visual for an <see cref="ShapeNodeShape.Ellipse"/>, <see cref="ShapeNodeShape.RoundRectangle"/> or
		/// <see cref="ShapeNodeShape.Rectangle"/> and uses the <see cref="GeneralPathNodeStyle"/> for the path based shapes.
		/// </summary>
		public override Visual CreateVisual(IPaintContext ctx)
		{
			// Shape is read on each call, so a style whose shape changed gets a visual of the new
			// kind.
			ShapeNodeShape shape = GetShape();

			switch (shape)
			{
				case ShapeNodeShape.Ellipse:
					// The element is sized from Layout; SetBounds then places it on the canvas
					// with the same rectangle.
					Ellipse e = new Ellipse {Width = Layout.Width, Height = Layout.Height, Fill = GetBrush()};
					e.ApplyPen(GetPen());
					e.SetBounds(Layout.ToRectD().ToWpfRect());

					e.AllowDrop = true;
					return e;
				case ShapeNodeShape.RoundRectangle:
					// Uses the same radius on both axes, so the corner arcs are circular; for
					// example a radius of 10 on a 40 by 30 node gives quarter circles of radius
					// 10.
					Rectangle r = new Rectangle {RadiusX = roundRectArcRadius, RadiusY = roundRectArcRadius, Width = Layout.Width, Height = Layout.Height, Fill = GetBrush()};
					r.ApplyPen(GetPen());
					r.SetBounds(Layout.ToRectD().ToWpfRect());

					r.AllowDrop = true;
					return r;
				case ShapeNodeShape.Triangle:
				case ShapeNodeShape.Triangle2:
				case ShapeNodeShape.ShearedRectangle:
				case ShapeNodeShape.ShearedRectangle2:
				case ShapeNodeShape.Trapez:
				case ShapeNodeShape.Trapez2:
				case ShapeNodeShape.Star5:
				case ShapeNodeShape.Star6:
				case ShapeNodeShape.Star8:
				case ShapeNodeShape.FatArrow:
				case ShapeNodeShape.FatArrow2:
				case ShapeNodeShape.Diamond:
				case ShapeNodeShape.Octagon:
				case ShapeNodeShape.Hexagon:
					// All these shapes share one inner style, so the visual reflects the path,
					// brush and pen Configure stored for the current shape.
					return generalPath.Renderer.GetVisualCreator(item, generalPath).CreateVisual(ctx);
				case ShapeNodeShape.Rectangle:
				default:
					// Plain rectangles and any shape value not listed above get a square-cornered
					// WPF Rectangle.
					Rectangle sq = new Rectangle {Width = Layout.Width, Height = Layout.Height, Fill = GetBrush()};
					sq.ApplyPen(GetPen());
					sq.AllowDrop = true;
					sq.SetBounds(Layout.ToRectD().ToWpfRect());

					return sq;
			}
		}

		/// <summary>
		/// Updates the visual for an <see cref="ShapeNodeShape.Ellipse"/>, <see cref="ShapeNodeShape.RoundRectangle"/> or
		/// <see cref="ShapeNodeShape.Rectangle"/> and uses the <see cref="GeneralPathNodeStyle"/> for the path based shapes.
		/// </summary>
		public override Visual UpdateVisual(IPaintContext ctx, Visual oldVisual)
		{
			// Each native branch reuses oldVisual only when it is the matching WPF element type;
			// otherwise it builds a fresh visual through CreateVisual.
			ShapeNodeShape shape = GetShape();

			Rectangle r;
			Ellipse e;

			switch (shape)
			{
				case ShapeNodeShape.RoundRectangle:
					// Any Rectangle is accepted, including one first built for a plain rectangle,
					// because the radius is reset below.
					if (oldVisual is Rectangle)
					{
						r = (Rectangle) oldVisual;
						r.SetBounds(Layout.ToRectD().ToWpfRect());
						// Radius must be written on reuse, because the old element may carry zero
						// radius from the plain Rectangle case or an older radius value.
						r.RadiusX = r.RadiusY = roundRectArcRadius;
						r.Fill = GetBrush();
						r.ApplyPen(GetPen());
						r.Width = Layout.Width;
						r.Height = Layout.Height;
						r.SetBounds(Layout.ToRectD().ToWpfRect());
						r.AllowDrop = true;

						return r;
					}
					else
					{
						// oldVisual is of another kind, for example an Ellipse after the shape
						// switched, so a new element replaces it.
						return CreateVisual(ctx);
					}

				case ShapeNodeShape.Ellipse:
					if (oldVisual is Ellipse)
					{
						e = (Ellipse) oldVisual;
						e.SetBounds(Layout.ToRectD().ToWpfRect());
						e.Fill = GetBrush();
						e.ApplyPen(GetPen());
						e.Width = Layout.Width;
						e.Height = Layout.Height;

						e.SetBounds(Layout.ToRectD().ToWpfRect());
						e.AllowDrop = true;

						return e;
					}
					return CreateVisual(ctx);
				case ShapeNodeShape.Triangle:
				case ShapeNodeShape.Triangle2:
				case ShapeNodeShape.ShearedRectangle:
				case ShapeNodeShape.ShearedRectangle2:
				case ShapeNodeShape.Trapez:
				case ShapeNodeShape.Trapez2:
				case ShapeNodeShape.Star5:
				case ShapeNodeShape.Star6:
				case ShapeNodeShape.Star8:
				case ShapeNodeShape.FatArrow:
				case ShapeNodeShape.FatArrow2:
				case ShapeNodeShape.Diamond:
				case ShapeNodeShape.Octagon:
				case ShapeNodeShape.Hexagon:
					// The inner style's creator decides whether oldVisual can be reused.
					return generalPath.Renderer.GetVisualCreator(item, generalPath).UpdateVisual(ctx, oldVisual);
				case ShapeNodeShape.Rectangle:
				default:
					if (oldVisual is Rectangle)
					{
						r = (Rectangle) oldVisual;
						r.SetBounds(Layout.ToRectD().ToWpfRect());
						// Resetting to zero turns a Rectangle reused from the RoundRectangle case
						// back into square corners.
						r.RadiusX = r.RadiusY = 0.0;
						r.Fill = GetBrush();
						r.ApplyPen(GetPen());
						r.Width = Layout.Width;
						r.Height = Layout.Height;
						r.SetBounds(Layout.ToRectD().ToWpfRect());
						r.AllowDrop = true;

						return r;
					}
					else
					{
						return CreateVisual(ctx);
					}
			}
		}

		/// <summary>
		/// Returns true if <see cref="ShapeNodeShape.Ellipse"/> and the point is inside the ellipse 
		/// or <see cref="ShapeNodeShape.RoundRectangle"/> and the point is inside the round shape,
		/// otherwise the <see cref="GeneralPathNodeStyle"/> is used.
		/// </summary>
		public override bool IsHit(PointD p, ICanvasContext ctx)
		{
			// Hit tests pass ctx.HitTestRadius as a tolerance for the ellipse and round rectangle,
			// unlike IsInside, which tests the exact shape.
			switch (style.Shape)
			{
				case ShapeNodeShape.Ellipse:
					RectD r = Layout.ToRectD();
					return GeometryUtilities.IsPointInEllipse(r, p, ctx.HitTestRadius);
				case ShapeNodeShape.RoundRectangle:
					return GeometryUtilities.IsPointInRoundRect(p, Layout, RoundRectArcRadius, ctx.HitTestRadius);
				case ShapeNodeShape.Triangle:
				case ShapeNodeShape.Triangle2:
				case ShapeNodeShape.ShearedRectangle:
				case ShapeNodeShape.ShearedRectangle2:
				case ShapeNodeShape.Trapez:
				case ShapeNodeShape.Trapez2:
				case ShapeNodeShape.Star5:
				case ShapeNodeShape.Star6:
				case ShapeNodeShape.Star8:
				case ShapeNodeShape.FatArrow:
				case ShapeNodeShape.FatArrow2:
				case ShapeNodeShape.Diamond:
				case ShapeNodeShape.Octagon:
				case ShapeNodeShape.Hexagon:
					// Hit testing for path shapes uses the inner style's geometry, so it follows
					// the same outline Configure chose for drawing.
					return this.generalPath.Renderer.GetHitTestable(item, this.generalPath).IsHit(p, ctx);
				case ShapeNodeShape.Rectangle:
					// Rectangle and unknown shapes use the base renderer's rectangle test.
					return base.IsHit(p, ctx);
				default:
					return base.IsHit(p, ctx);
			}
		}

		/// <summary>
		/// Returns the intersection point for various types of <see cref="ShapeNodeShape"/>.
		/// </summary>
		public override PointD? GetIntersection(PointD inner, PointD outer)
		{
			switch (style.Shape)
			{
				case ShapeNodeShape.Ellipse:
					RectD r = Layout.ToRectD();
					// Ellipse intersection uses the full layout rectangle as the ellipse's
					// bounding box.
					return GeometryUtilities.GetEllipseIntersection(r, inner, outer);
				case ShapeNodeShape.RoundRectangle:
					return GeometryUtilities.GetRoundRectIntersection(inner, outer, Layout, RoundRectArcRadius);
				case ShapeNodeShape.Triangle:
				case ShapeNodeShape.Triangle2:
				case ShapeNodeShape.ShearedRectangle:
				case ShapeNodeShape.ShearedRectangle2:
				case ShapeNodeShape.Trapez:
				case ShapeNodeShape.Trapez2:
				case ShapeNodeShape.Star5:
				case ShapeNodeShape.Star6:
				case ShapeNodeShape.Star8:
				case ShapeNodeShape.FatArrow:
				case ShapeNodeShape.FatArrow2:
				case ShapeNodeShape.Diamond:
				case ShapeNodeShape.Octagon:
				case ShapeNodeShape.Hexagon:
					// The segment from inner to outer is clipped against the configured path
					// outline rather than the layout box.
					return generalPath.Renderer.GetShapeGeometry(item, generalPath).GetIntersection(inner, outer);
				case ShapeNodeShape.Rectangle:
					return base.GetIntersection(inner, outer);
				default:
					return base.GetIntersection(inner, outer);
			}
		}

		/// <summary>
		/// Returns true if the point lies within the <see cref="ShapeNodeShape.Rectangle"/>, or for 
		/// <see cref="ShapeNodeShape.Ellipse"/> or <see cref="ShapeNodeShape.RoundRectangle"/> shapes based on the 
		/// <see cref="Layout">layout</see>. Otherwise <see cref="GeneralPathNodeStyle"/> is used.
		/// </summary>
		public override bool IsInside(PointD point)
		{
			switch (style.Shape)
			{
				case ShapeNodeShape.Ellipse:
					// Zero tolerance: only points within the ellipse itself count.
					return GeometryUtilities.IsPointInEllipse(Layout.ToRectD(), point, 0.0);
				case ShapeNodeShape.RoundRectangle:
					// Unlike IsHit, this call passes no hit-test radius.
					return GeometryUtilities.IsPointInRoundRect(point, Layout, RoundRectArcRadius);
				case ShapeNodeShape.Triangle:
				case ShapeNodeShape.Triangle2:
				case ShapeNodeShape.ShearedRectangle:
				case ShapeNodeShape.ShearedRectangle2:
				case ShapeNodeShape.Trapez:
				case ShapeNodeShape.Trapez2:
				case ShapeNodeShape.Star5:
				case ShapeNodeShape.Star6:
				case ShapeNodeShape.Star8:
				case ShapeNodeShape.FatArrow:
				case ShapeNodeShape.FatArrow2:
				case ShapeNodeShape.Diamond:
				case ShapeNodeShape.Octagon:
				case ShapeNodeShape.Hexagon:
					return generalPath.Renderer.GetShapeGeometry(item, generalPath).IsInside(point);
				case ShapeNodeShape.Rectangle:
					return base.IsInside(point);
				default:
					return base.IsInside(point);
			}
		}

		/// <summary>
		/// Returns the <see cref="ShapeNodeShape"/> of the <see cref="IShapeNodeStyle"/>.
		/// </summary>
		protected ShapeNodeShape GetShape()
		{
			IShapeNodeStyle style = this.style;
			return style.Shape;
		}

		/// <summary>
		/// Returns the Brush of the <see cref="IShapeNodeStyle"/>.
		/// </summary>
		protected virtual Brush GetBrush()
		{
			IShapeNodeStyle style = this.style;
			return style.Brush;
		}

		/// <summary>
		/// Returns the Pen of the <see cref="IShapeNodeStyle"/>.
		/// </summary>
		protected virtual Pen GetPen()
		{
			IShapeNodeStyle style = this.style;
			return style.Pen;
		}

		/// <summary>
		/// Tests if the passed clip intersects the layout.
		/// </summary>
		public override bool IsVisible(RectD clip, ICanvasContext ctx)
		{
			// Visibility tests only the layout rectangle, so a path shape counts as visible when
			// its bounding box touches clip even if the drawn outline does not.
			return clip.Intersects(item.Layout.ToRectD());
		}

		/// <summary>
		/// Configures the <see cref="GeneralPathNodeStyle"/> with the Pen and Brush of the Shape from 
		/// the <see cref="IShapeNodeStyle"/> and the <see cref="GeometryPath"/> of the <see cref="ShapeNodeShape"/>.
		/// </summary>
		protected override void Configure()
		{
			// Only the path-based shapes change the inner style. The field stored is whatever this
			// switch lists, not necessarily the field whose name matches the shape.
			var shape = style.Shape;

			switch (shape)
			{
				case ShapeNodeShape.Star6:
					generalPath.Path = star6Path;
					break;
				case ShapeNodeShape.FatArrow2:
					generalPath.Path = fatArrowPath;
					break;
				case ShapeNodeShape.Triangle2:
					generalPath.Path = triangle2Path;
					break;
				case ShapeNodeShape.Hexagon:
					generalPath.Path = hexagonPath;
					break;
				case ShapeNodeShape.Triangle:
					generalPath.Path = trianglePath;
					break;
				case ShapeNodeShape.Star5:
					generalPath.Path = star5Path;
					break;
				case ShapeNodeShape.Diamond:
					// Diamond takes plusPath, the four-point outline through the edge midpoints
					// built in the static constructor.
					generalPath.Path = plusPath;
					break;
				case ShapeNodeShape.Trapez2:
					generalPath.Path = trapezPath;
					break;
				case ShapeNodeShape.ShearedRectangle:
					generalPath.Path = shearedRectangle2Path;
					break;
				case ShapeNodeShape.Octagon:
					generalPath.Path = octagonPath;
					break;
				case ShapeNodeShape.Star8:
					generalPath.Path = star8Path;
					break;
				case ShapeNodeShape.ShearedRectangle2:
					generalPath.Path = shearedRectanglePath;
					break;
				case ShapeNodeShape.Rectangle:
				default:
					// Ellipse and RoundRectangle also reach this default branch, so the inner
					// style keeps its previous path, brush and pen.
					return;
				case ShapeNodeShape.Trapez:
					// Trapez takes trapez2Path, which runs from (0,0) and (1,0) to (.8,1) and
					// (.2,1), so its wide edge is at y 0.
					generalPath.Path = trapez2Path;
					break;
				case ShapeNodeShape.FatArrow:
					generalPath.Path = fatArrow2Path;
					break;
			}

			// Brush and pen are copied after the path is chosen, so each shape change also picks
			// up the style's current colours.
			generalPath.Brush = style.Brush;
			generalPath.Pen = style.Pen;
		}

		/// <summary>
		/// Returns the outline of the shape.
		/// </summary>
		public override GeometryPath GetOutline()
		{
			switch (style.Shape)
			{
				case ShapeNodeShape.Ellipse:
					// r is declared in this case but scoped to the whole switch, so the
					// RoundRectangle case below assigns it again rather than declaring it.
					zaldaNia.Canvas.Geometry.IRectangle r = Layout;
					// The ellipse outline fills the layout rectangle exactly; 6 is only the
					// initial capacity of the path.
					GeometryPath renderResult = new GeometryPath(6);
					renderResult.AddEllipse(r, false);
					return renderResult;
				case ShapeNodeShape.RoundRectangle:
					r = Layout;
					return GeometryUtilities.CreateRoundedRectPath(r.X, r.Y, r.Width, r.Height, RoundRectArcRadius);
				case ShapeNodeShape.Rectangle:
					return base.GetOutline();
				case ShapeNodeShape.Triangle:
				case ShapeNodeShape.Triangle2:
				case ShapeNodeShape.ShearedRectangle:
				case ShapeNodeShape.ShearedRectangle2:
				case ShapeNodeShape.Trapez:
				case ShapeNodeShape.Trapez2:
				case ShapeNodeShape.Star5:
				case ShapeNodeShape.Star6:
				case ShapeNodeShape.Star8:
				case ShapeNodeShape.FatArrow:
				case ShapeNodeShape.FatArrow2:
				case ShapeNodeShape.Diamond:
				case ShapeNodeShape.Octagon:
				case ShapeNodeShape.Hexagon:
					return generalPath.Renderer.GetShapeGeometry(item, generalPath).GetOutline();
				default:
					return base.GetOutline();
			}
		}

		/// <summary>
		/// Outlines assigned in the static constructor. The star paths are initialized inline, and
		/// C# runs those initializers before the static constructor body.
		/// </summary>
		private static readonly GeometryPath triangle2Path;
		private static readonly GeometryPath trianglePath;

		private static readonly GeometryPath star5Path = CreateStarPath(5);

		private static readonly GeometryPath star6Path = CreateStarPath(6);
		private static readonly GeometryPath star8Path = CreateStarPath(8);
		private static readonly GeometryPath shearedRectangle2Path;

		private static readonly GeometryPath shearedRectanglePath;
		private static readonly GeometryPath trapez2Path;
		private static readonly GeometryPath trapezPath;
		private static readonly GeometryPath fatArrow2Path;
		private static readonly GeometryPath fatArrowPath;
		private static readonly GeometryPath diamondPath;
		private static readonly GeometryPath hexagonPath;

		private static readonly GeometryPath octagonPath;
		private static readonly GeometryPath plusPath;

		static ShapeNodeStyleRenderer2()
		{
			// Vertices at (0,0), (1,0) and (.5,1): a base edge at y 0 with the apex at the centre
			// of the opposite edge.
			triangle2Path = new GeometryPath();
			triangle2Path.MoveTo(0, 0);
			triangle2Path.LineTo(1, 0);
			triangle2Path.LineTo(.5, 1);
			triangle2Path.Close();

			trianglePath = new GeometryPath();
			// The mirror of triangle2Path: apex at (.5,0) and base along y 1.
			trianglePath.MoveTo(.5, 0);
			trianglePath.LineTo(1, 1);
			trianglePath.LineTo(0, 1);
			trianglePath.Close();
			

			shearedRectangle2Path = new GeometryPath();
			// A parallelogram whose top and bottom edges are each shifted inward by 0.2 of the
			// width, on opposite sides.
			shearedRectangle2Path.MoveTo(.2, 0);
			shearedRectangle2Path.LineTo(1, 0);
			shearedRectangle2Path.LineTo(.8, 1);
			shearedRectangle2Path.LineTo(0, 1);
			shearedRectangle2Path.Close();

			shearedRectanglePath = new GeometryPath();
			shearedRectanglePath.MoveTo(0, 0);
			shearedRectanglePath.LineTo(.8, 0);
			shearedRectanglePath.LineTo(1, 1);
			shearedRectanglePath.LineTo(.2, 1);
			shearedRectanglePath.Close();

			trapez2Path = new GeometryPath();
			trapez2Path.MoveTo(0, 0);
			trapez2Path.LineTo(1, 0);
			trapez2Path.LineTo(.8, 1);
			trapez2Path.LineTo(.2, 1);
			trapez2Path.Close();

			trapezPath = new GeometryPath();
			// The mirror of trapez2Path: the full-width edge lies at y 1 and the 0.6-wide edge at
			// y 0.
			trapezPath.MoveTo(0, 1);
			trapezPath.LineTo(1, 1);
			trapezPath.LineTo(.8, 0);
			trapezPath.LineTo(.2, 0);
			trapezPath.Close();

			// A hexagon with a point at (1,.5) and a notch at (.1,.5); fatArrowPath below is its
			// left-right mirror.
			fatArrow2Path = new GeometryPath();
			fatArrow2Path.MoveTo(0, 0);
			fatArrow2Path.LineTo(.9, 0);
			fatArrow2Path.LineTo(1, .5);
			fatArrow2Path.LineTo(.9, 1);
			fatArrow2Path.LineTo(0, 1);
			fatArrow2Path.LineTo(.1, .5);
			fatArrow2Path.Close();

			fatArrowPath = new GeometryPath();
			fatArrowPath.MoveTo(.1, 0);
			fatArrowPath.LineTo(1, 0);
			fatArrowPath.LineTo(.9, .5);
			fatArrowPath.LineTo(1, 1);
			fatArrowPath.LineTo(.1, 1);
			fatArrowPath.LineTo(0, .5);
			fatArrowPath.Close();

			// Two quadratic curves bulge the top and bottom edges. The control point at y -0.2
			// between ends at y 0.2 puts the curve's midpoint at .25*.2 + .5*(-.2) + .25*.2 = 0,
			// so the shape still just reaches y 0; the bottom curve likewise reaches y 1.
			diamondPath = new GeometryPath();
			diamondPath.MoveTo(0, .2);
			diamondPath.QuadTo(.5, -.2, 1, .2);
			diamondPath.LineTo(1, .8);
			diamondPath.QuadTo(.5, 1.2, 0, .8);
			diamondPath.Close();

			octagonPath = new GeometryPath(10);
			// alpha = 1/(2+√2) ≈ 0.2929, so each straight edge, 1-2·alpha ≈ 0.4142, equals each
			// diagonal edge, alpha·√2 ≈ 0.4142, giving a regular octagon in a unit square.
			var alpha = (1 / (2 + Math.Sqrt(2)));
			var beta = 1 - alpha;
			octagonPath.MoveTo(alpha, 0);
			octagonPath.LineTo(beta, 0);
			octagonPath.LineTo(1, alpha);
			octagonPath.LineTo(1, beta);
			octagonPath.LineTo(beta, 1);
			octagonPath.LineTo(alpha, 1);
			octagonPath.LineTo(0, beta);
			octagonPath.LineTo(0, alpha);
			octagonPath.Close();

			hexagonPath = new GeometryPath(8);
			// gamma 0.25 places the top and bottom edges from x 0.25 to 0.75, with points at the
			// left and right midpoints.
			double gamma = 0.25;
			double delta = 1 - gamma;
			hexagonPath.MoveTo(0, 0.5);
			hexagonPath.LineTo(gamma, 0);
			hexagonPath.LineTo(delta, 0);
			hexagonPath.LineTo(1, 0.5);
			hexagonPath.LineTo(delta, 1);
			hexagonPath.LineTo(gamma, 1);
			hexagonPath.Close();

			plusPath = new GeometryPath(6);
			plusPath.MoveTo(0.5, 0);
			// Starting from (.5,0), steps i = 1, 2, 3 give angles π/2, π and 3π/2, producing
			// (1,.5), (.5,1) and (0,.5); Close returns to the start.
			for (int i = 1; i < 4; i++)
			{
				var angle = Math.Sin((i*2*Math.PI)/4);
				var angle2 = Math.Cos((i*2*Math.PI)/4);
				plusPath.LineTo(.5 + (.5*angle), .5 - (.5*angle2));
			}
			plusPath.Close();
		}

		/// <summary>
		/// Builds a star with the given number of outer points, alternating outer vertices at
		/// radius 0.5 and inner vertices at radius 0.3 around the centre (.5,.5).
		/// </summary>
		private static GeometryPath CreateStarPath(int arms)
		{
			// arms+5 is only an initial capacity; the loop adds two points per arm.
			GeometryPath starPath = new GeometryPath(arms + 5);
			for (int i = 0; i < arms; ++i)
			{
				// The first outer vertex has angle 0, which gives (0.5, 1), so a point of every
				// star sits at the middle of the y 1 edge.
				double r = i*Math.PI*2/arms;
				var x = (float) (0.5 + (0.5*Math.Sin(r)));
				var y = (float) (0.5 + (0.5*Math.Cos(r)));
				if (0 == i)
				{
					starPath.MoveTo(x, y);
				}
				else
				{
					starPath.LineTo(x, y);					
				}
				// Each inner vertex lies halfway between two outer vertices in angle. For 5 arms
				// the first one is at π/5 (36°), giving about (0.676, 0.743).
				double r2 = (i*Math.PI*2/arms) + (Math.PI/arms);
				var x2 = (float) (0.5 + (0.3*Math.Sin(r2)));
				var y2 = (float) (0.5 + (0.3*Math.Cos(r2)));
				starPath.LineTo(x2, y2);
			}
			starPath.Close();
			return starPath;
		}
	}
}
