/*
 * Builds and measures edge geometry as GeometryPath objects. It finds arrow anchor points, builds
 * orthogonal corner paths, and builds circular arc paths. CreateArcPath finds a circle center,
 * then splits the arc into four pieces through AppendArc. Each piece becomes a cubic curve through
 * AppendArcCurve, and IntersectLines finds the control points. FindPointAtOffset and
 * FindPointAtOffsetSkipping walk the path from its first or last point to find a direction for an
 * arrow.
 */
using System;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Drawing;

namespace zaldaNia.jalsaTro.UI.Drawing
{
	internal class EdgePathFactory
	{
		/// <summary>
		/// Takes the path's first point and the first later point that differs from it, so
		/// zero-length segments are skipped. The direction is the unit vector from that later point
		/// back toward the start. The point is placed arrow.Length beyond the start along that
		/// direction.
		/// </summary>
		internal static bool FindPointAtOffset(GeometryPath path, IArrowStyle arrow, out PointD point, out PointD direction)
		{
			GeometryPath.PathCursor cursor = path.GetCursor();
			if (cursor.MoveNext())
			{
				double startX = cursor.GetEndX();
				double startY = cursor.GetEndY();
				double x;
				double y;
				double dx;
				double dy;
				double length;
				while (cursor.MoveNext())
				{
					x = cursor.GetEndX();
					y = cursor.GetEndY();
					dx = startX - x;
					dy = startY - y;
					length = Math.Sqrt(dx * dx + dy * dy);
					if (length > 0)
					{
						dx /= length;
						dy /= length;
						point = new PointD(startX + dx * arrow.Length, startY + dy * arrow.Length);
						direction = new PointD(dx, dy);
						return true;
					}
				}
			}
			// Reached when the path has fewer than two distinct points; the outputs are then only
			// placeholders.
			point = PointD.Origin;
			direction = new PointD(1, 0);
			return false;
		}

		/// <summary>
		/// Mirrors FindPointAtOffset but walks backward from the last point, so the result belongs
		/// to the target end.
		/// </summary>
		internal static bool FindPointAtOffsetSkipping(GeometryPath path, IArrowStyle arrow, out PointD point, out PointD direction)
		{
			GeometryPath.PathCursor cursor = path.GetCursor();
			if (cursor.MoveToLast())
			{
				double startX = cursor.GetEndX();
				double startY = cursor.GetEndY();
				double x;
				double y;
				double dx;
				double dy;
				double length;
				while (cursor.MovePrevious())
				{
					x = cursor.GetEndX();
					y = cursor.GetEndY();
					dx = startX - x;
					dy = startY - y;
					length = Math.Sqrt(dx * dx + dy * dy);
					if (length > 0)
					{
						dx /= length;
						dy /= length;
						point = new PointD(startX + dx * arrow.Length, startY + dy * arrow.Length);
						direction = new PointD(dx, dy);
						return true;
					}
				}
			}
			point = PointD.Origin;
			direction = new PointD(1, 0);
			return false;
		}

		/// <summary>
		/// Goes vertically to cornerY, horizontally to cornerX, vertically to targetY, then
		/// horizontally to the target. For example, source (0,0), corner (10,-5) and target (0,2)
		/// give (0,-5), (10,-5), (10,2), (0,2).
		/// </summary>
		public static GeometryPath CreateRectangularPath(double sourceX, double sourceY, double cornerX, double cornerY, double targetX, double targetY)
		{
			GeometryPath path = new GeometryPath(6);
			path.MoveTo(sourceX, sourceY);
			path.LineTo(path.LastX, cornerY);
			path.LineTo(cornerX, cornerY);
			path.LineTo(cornerX, targetY);
			path.LineTo(targetX, targetY);
			return path;
		}

		/// <summary>
		/// For source (0,0), target (10,0) and control (5,5), the apex is (5,5), the center is
		/// (5,0) and the radius is 5, which gives a half circle.
		/// </summary>
		public static GeometryPath CreateArcPath(double sourceX, double sourceY, double controlX, double controlY, double targetX, double targetY)
		{
			GeometryPath path = new GeometryPath(16);
			path.MoveTo(sourceX, sourceY);
			double apexX;
			double apexY;
			double centerX;
			double centerY;
			double firstX;
			double firstY;
			double secondX;
			double secondY;
			double radius;
			double distanceX = Math.Abs(targetX - sourceX);
			double distanceY = Math.Abs(targetY - sourceY);
			// Source and target are at least one unit apart on some axis, so their perpendicular
			// bisector is well defined.
			if (distanceX >= 1 || distanceY >= 1)
			{
				PointD middle = new PointD((targetX + sourceX) * 0.5, (targetY + sourceY) * 0.5);
				PointD normal = new PointD(-(sourceY - targetY), sourceX - targetX);
				// The apex is the control point projected onto the perpendicular bisector of
				// source and target, so the circle passes through both ends and the apex.
				PointD apex = new PointD(controlX, controlY).ClosestPointOnLine(middle, normal);
				apexX = apex.X;
				apexY = apex.Y;
				double dx = apexX - sourceX;
				double dy = apexY - sourceY;
				double halfX = (apexX + sourceX) * 0.5;
				double halfY = (apexY + sourceY) * 0.5;
				// The center is where the bisector through the apex meets the perpendicular
				// bisector of source and apex. If these lines are parallel, IntersectLines gives
				// back the apex as the center.
				EdgePathFactory.IntersectLines(apexX, apexY, -(sourceY - targetY), sourceX - targetX, halfX, halfY, -dy, dx, out centerX, out centerY);
				radius = Math.Sqrt((sourceX - centerX) * (sourceX - centerX) + (sourceY - centerY) * (sourceY - centerY));
				// The sum of the two radius vectors points to the arc midpoint between source and
				// apex; the target side is handled the same way below.
				dx = sourceX - centerX + (apexX - centerX);
				dy = sourceY - centerY + (apexY - centerY);
				double length = Math.Sqrt(dx * dx + dy * dy);
				dx /= length;
				dy /= length;
				firstX = centerX + radius * dx;
				firstY = centerY + radius * dy;
				dx = targetX - centerX + (apexX - centerX);
				dy = targetY - centerY + (apexY - centerY);
				length = Math.Sqrt(dx * dx + dy * dy);
				dx /= length;
				dy /= length;
				secondX = centerX + radius * dx;
				secondY = centerY + radius * dy;
			}
			else
			{
				// Source and target nearly coincide, so the control point is used as the apex, and
				// the circle is the one with source and apex as its diameter.
				apexX = controlX;
				apexY = controlY;
				centerX = (sourceX + apexX) * 0.5;
				centerY = (sourceY + apexY) * 0.5;
				firstX = centerX + 0.5 * (sourceY - apexY);
				firstY = centerY + 0.5 * (apexX - sourceX);
				secondX = centerX - 0.5 * (sourceY - apexY);
				secondY = centerY - 0.5 * (apexX - sourceX);
				radius = Math.Sqrt((sourceX - centerX) * (sourceX - centerX) + (sourceY - centerY) * (sourceY - centerY));
			}
			// Four pieces keep each arc short enough for a single cubic curve to fit it.
			EdgePathFactory.AppendArc(path, centerX, centerY, radius, sourceX, sourceY, firstX, firstY);
			EdgePathFactory.AppendArc(path, centerX, centerY, radius, firstX, firstY, apexX, apexY);
			EdgePathFactory.AppendArc(path, centerX, centerY, radius, apexX, apexY, secondX, secondY);
			EdgePathFactory.AppendArc(path, centerX, centerY, radius, secondX, secondY, targetX, targetY);
			path = path.Flatten(0.7);
			return path;
		}

		private static void AppendArc(GeometryPath path, double centerX, double centerY, double radius, double startX, double startY, double endX, double endY)
		{
			double dx = startX - endX;
			double dy = startY - endY;
			// The sign of this cross product tells which side of the chord the arc bulges toward.
			// A zero value, as when start equals end, adds a straight line and avoids dividing by
			// a zero length.
			double orientation = (startX - centerX) * (endY - centerY) - (startY - centerY) * (endX - centerX);
			if (orientation < 0)
			{
				double length = Math.Sqrt(dx * dx + dy * dy);
				dx /= length;
				dy /= length;
				double middleX = centerX + radius * dy;
				double middleY = centerY - radius * dx;
				EdgePathFactory.AppendArcCurve(path, centerX, centerY, middleX, middleY, startX, startY, endX, endY);
			}
			else if (orientation > 0)
			{
				double length = Math.Sqrt(dx * dx + dy * dy);
				dx /= length;
				dy /= length;
				double middleX = centerX - radius * dy;
				double middleY = centerY + radius * dx;
				EdgePathFactory.AppendArcCurve(path, centerX, centerY, middleX, middleY, startX, startY, endX, endY);
			}
			else
			{
				path.LineTo(endX, endY);
			}
		}

		/// <summary>
		/// Approximates the arc from start to end, with middle as its midpoint on the circle, by
		/// one cubic curve.
		/// </summary>
		private static void AppendArcCurve(GeometryPath path, double centerX, double centerY, double middleX, double middleY, double startX, double startY, double endX, double endY)
		{
			double halfX = (endX + startX) * 0.5;
			double halfY = (endY + startY) * 0.5;
			// A cubic curve whose control points are offset by h from the chord has its midpoint
			// at three quarters of h, so scaling by four thirds puts the curve's midpoint on
			// middle.
			double controlX = halfX + (middleX - halfX) * 1.3333333;
			double controlY = halfY + (middleY - halfY) * 1.3333333;
			double startRadiusX = startX - centerX;
			double startRadiusY = startY - centerY;
			double firstControlX;
			double firstControlY;
			// Each control point lies on the circle's tangent at its end, perpendicular to the
			// radius, where that tangent meets the line through control parallel to the chord.
			EdgePathFactory.IntersectLines(startX, startY, -startRadiusY, startRadiusX, controlX, controlY, endX - startX, endY - startY, out firstControlX, out firstControlY);
			double endRadiusX = endX - centerX;
			double endRadiusY = endY - centerY;
			double secondControlX;
			double secondControlY;
			EdgePathFactory.IntersectLines(endX, endY, -endRadiusY, endRadiusX, controlX, controlY, endX - startX, endY - startY, out secondControlX, out secondControlY);
			path.CubicTo(firstControlX, firstControlY, secondControlX, secondControlY, endX, endY);
		}

		/// <summary>
		/// Intersects the line through (x1,y1) with direction (dx1,dy1) and the line through
		/// (x2,y2) with direction (dx2,dy2). The result is found from the parameter t along the
		/// second line. For example, (0,0) along (1,0) and (2,-3) along (0,1) give t=3 and the
		/// point (2,0).
		/// </summary>
		private static bool IntersectLines(double x1, double y1, double dx1, double dy1, double x2, double y2, double dx2, double dy2, out double x, out double y)
		{
			double denominator = dy2 * dx1 - dx2 * dy1;
			if (denominator != 0)
			{
				double t = (dx1 * (y1 - y2) - dy1 * (x1 - x2)) / denominator;
				x = x2 + dx2 * t;
				y = y2 + dy2 * t;
				return true;
			}
			// For parallel lines, the first line's point is returned together with false.
			x = x1;
			y = y1;
			return false;
		}
	}
}
