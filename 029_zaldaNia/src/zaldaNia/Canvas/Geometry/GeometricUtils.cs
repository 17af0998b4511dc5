/*
 * Hit tests and line intersections for ellipses and rounded rectangles, plus building
 * rounded-rectangle outlines as a GeometryPath. The ellipse routines scale one axis so the ellipse
 * becomes a circle, then use circle formulas. The rounded-rectangle routines solve the straight
 * edges and the corner circles directly. When the rectangle is smaller than twice the radius, they
 * fall back to the path from CreateRoundedRectPath.
 */
using System;
using System.Windows;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support.Extensions;
 

namespace zaldaNia.Canvas.Geometry
{
    public static class GeometricUtils
    {
        public static double GetLineRayIntersection(PointD l1, PointD l2, PointD anchor, PointD rayDirection)
        {
			// Passes the segment from l1 to l2, and the ray's anchor and direction, as raw
			// coordinates. The returned value is whatever GetRayParameter computes.
			return GeometryPath.GetRayParameter(l1.X, l1.Y, l2.X, l2.Y, anchor.X, anchor.Y, rayDirection.X, rayDirection.Y);
        }

        public static bool IsPointInEllipse(RectD ellipseBounds, PointD testPoint, double epsilon)
        {
			// check whether rectangle is empty
			if (ellipseBounds.IsEmpty)
				return false; // point outside empty ellipse
			// calculate bounds
			double cx = ellipseBounds.CenterX;
			double cy = ellipseBounds.CenterY;
            // By symmetry, only the absolute offsets from the center are needed.
            double hit_x = Math.Abs(testPoint.X - cx);
            double hit_y = Math.Abs(testPoint.Y - cy);
			// quick and dirty probe
            if (hit_x - epsilon > ellipseBounds.Width/2)
				return false;

            if (hit_y - epsilon > ellipseBounds.Height/2)
				return false;

			// quick cross probe
			double x = hit_x;
			double y = hit_y;
			// Points with x + y under half the smaller side lie inside a diamond that fits inside
			// the ellipse, so they are accepted at once. In 100x50 bounds, offset (10,10) gives 20
			// < 25, which is inside.
			if (x + y < Math.Min(ellipseBounds.Width, ellipseBounds.Height) * 0.5)
				return true;

            bool cross = false;
			// modify co-ordinates for the ellipse transformation
            double w = ellipseBounds.Width/ellipseBounds.Height;
			y = y*w;
			// calculate our radius
			double r = ellipseBounds.Width*0.5 + epsilon;
			// do the actual test
			cross = (x*x + y*y < r*r);

			return cross;
        }

		public static PointD? GetEllipseIntersection(RectD ellipseBounds, PointD inner, PointD outer)
        {
            // Empty bounds have no boundary, so null is returned.
            if (!ellipseBounds.IsEmpty) {
                double dx = outer.X - inner.X;
                double dy = outer.Y - inner.Y;

                // move the parametrization to the center
                inner.X -= ellipseBounds.CenterX;
                inner.Y -= ellipseBounds.CenterY;

                // make ellipse to circle
                double he = ellipseBounds.Height/ellipseBounds.Width;
                // Scaling x by height/width maps the ellipse onto a circle of radius height/2
                // centred at the origin. dx is scaled too, so the direction stays consistent.
                inner.X *= he;
                dx *= he;
                outer.X = inner.X + dx;
                outer.Y = inner.Y + dy;

                // radius vector
                double r = ellipseBounds.Height*0.5;
                // direction length
                double dlen2 = dx*dx + dy*dy;
                // - i x h
                double ih = inner.X*outer.Y - outer.X*inner.Y;
                // ih is the cross product of inner and the direction, and check is the
                // discriminant r²·|d|² − ih². Zero or below means the line only touches the circle
                // or misses it, and both return null.
                double check = r*r*dlen2 - ih*ih;

                if (!(check > 0)) {
                    // not intersecting
                    return null;
                }
                double check2 = Math.Sqrt(check);
                // x of 1st root
                double rx1 = (ih*dy + dx*check2)/dlen2;
                // y of 1st root
                double ry1 = (-ih*dx + dy*check2)/dlen2;

                // calculate result
                rx1 = rx1/he;
                // The x offset is unscaled back. ellipseBounds.Y + r is the vertical center,
                // because r is half the height.
                return new PointD(ellipseBounds.CenterX + rx1, ellipseBounds.Y + ry1 + r);
            } else {
                return null;
            }
        }
        
        internal static GeometryPath CreateRoundedRectPath(double x, double y, double width,
                                    double height, double radius)
		{
			// A fresh path that AppendRoundedRectPath fills in.
			GeometryPath path = new GeometryPath(10);

			return AppendRoundedRectPath(path, x, y, width, height, radius);
        }

		internal static GeometryPath AppendRoundedRectPath(GeometryPath path, double x, double y, double width, double height, double radius)
		{
			// The path is cleared first, so its earlier contents are replaced, not extended.
			path.Clear();
			// The radius is capped at half the size on each axis separately. A 40x10 rectangle
			// with radius 8 uses corners 8 wide and 5 tall.
			double nx = Math.Min(width * 0.5, radius);
			double ny = Math.Min(height * 0.5, radius);

			// Starting on the left edge, each corner is a quadratic curve whose control point is
			// the sharp corner of the rectangle. Straight lines join the corners, and Close joins
			// the last corner back to the start.
			path.MoveTo(x, y + ny);
			path.QuadTo(x, y, x + nx, y);
			path.LineTo(x + width - nx, y);
			path.QuadTo(x + width, y, x + width, y + ny);
			path.LineTo(x + width, y + height - ny);
			path.QuadTo(x + width, y + height, x + width - nx, y + height);
			path.LineTo(x + nx, y + height);
			path.QuadTo(x, y + height, x, y + height - ny);
			path.Close();
			return path;
		}

		internal static PointD? GetRoundRectIntersection(PointD inner, PointD outer, IRectangle layout, double radius)
		{
			RectD rect = layout.ToRectD();

			// The plain rectangle boundary is tried first. A hit inside the straight span of a
			// side is already on the rounded outline.
			PointD? il = rect.FindBoundaryIntersection(inner, outer);
			if (il.HasValue)
			{
				PointD point = il.Value;
				if (point.X >= rect.X + radius && point.X <= rect.X + rect.Width - radius)
				{
					return point;
				}
				if (point.Y >= rect.Y + radius && point.Y <= rect.Y + rect.Height - radius)
				{
					return point;
				}
				// The corner circle is only used when full circles fit. The hit point's half of
				// the rectangle, on each axis, picks which corner circle is intersected.
				if (rect.Width >= radius*2 && rect.Height >= radius*2)
				{
					bool ltx = (point.X < rect.X + rect.Width*0.5);
					bool lty = (point.Y < rect.Y + rect.Height*0.5);
					double centerX = ltx ? rect.X + radius : rect.X + rect.Width - radius;
					double centerY = lty ? rect.Y + radius : rect.Y + rect.Height - radius;

					// intersect the line with the corner circle
					double dx = outer.X - inner.X;
					double dy = outer.Y - inner.Y;
					double x1 = inner.X - centerX;
					double y1 = inner.Y - centerY;
					double x2 = x1 + dx;
					double y2 = y1 + dy;
					double dlen2 = dx*dx + dy*dy;
					// This is the same line-circle solution as in GetEllipseIntersection, relative
					// to the corner center. The +root is taken because it lies further toward
					// outer.
					double cross = x1*y2 - x2*y1;
					double discriminant = radius*radius*dlen2 - cross*cross;
					if (discriminant >= 0)
					{
						double root = Math.Sqrt(discriminant);
						return new PointD(centerX + (cross*dy + dx*root)/dlen2, centerY + (-cross*dx + dy*root)/dlen2);
					}
				}
			}
			// The fallback covers small rectangles and lines that miss the corner circle.
			// GetDistanceToLine yields a fraction t along inner→outer, with infinity meaning no
			// hit.
			double t = CreateRoundedRectPath(rect.X, rect.Y, rect.Width, rect.Height, radius).GetDistanceToLine(inner, outer);
			if (t < double.PositiveInfinity)
			{
				return new PointD(inner.X + (outer.X - inner.X)*t, inner.Y + (outer.Y - inner.Y)*t);
			}
			return null;
		}

		internal static bool IsPointInRoundRect(PointD point, IRectangle layout, double radius)
		{
			RectD rect = layout.ToRectD();
			// Outside the bounding box means not inside.
			if (point.X < rect.X || point.Y < rect.Y || point.X > rect.X + rect.Width || point.Y > rect.Y + rect.Height)
			{
				return false;
			}
			// Inside the vertical band between the corner columns, or the horizontal band below, a
			// point is always inside.
			if (point.X >= rect.X + radius && point.X <= rect.X + rect.Width - radius)
			{
				return true;
			}
			if (point.Y >= rect.Y + radius && point.Y <= rect.Y + rect.Height - radius)
			{
				return true;
			}
			// Only corner regions remain. The point must lie within radius of the nearest corner
			// circle's center.
			if (rect.Width >= radius*2 && rect.Height >= radius*2)
			{
				double thresholdX = point.X < rect.X + rect.Width*0.5 ? rect.X + radius : rect.X + rect.Width - radius;
				double thresholdY = point.Y < rect.Y + rect.Height*0.5 ? rect.Y + radius : rect.Y + rect.Height - radius;
				double mx = point.X - thresholdX;
				double my = point.Y - thresholdY;
				return mx*mx + my*my <= radius*radius;
			}
			else
			{
				// When full corner circles don't fit, the capped path does the test.
				return CreateRoundedRectPath(rect.X, rect.Y, rect.Width, rect.Height, radius).Contains(point);
			}
		}

		internal static bool IsPointInRoundRect(PointD point, IRectangle layout, double radius, double epsilon)
		{
			RectD rect = layout.ToRectD();
			// Epsilon widens the bounding box and the corner radius. The straight-band tests stay
			// unwidened, but they only ever accept points.
			if (point.X < rect.X - epsilon || point.Y < rect.Y - epsilon || point.X > rect.X + rect.Width + epsilon || point.Y > rect.Y + rect.Height + epsilon)
			{
				return false;
			}
			if (point.X >= rect.X + radius && point.X <= rect.X + rect.Width - radius)
			{
				return true;
			}
			if (point.Y >= rect.Y + radius && point.Y <= rect.Y + rect.Height - radius)
			{
				return true;
			}
			if (rect.Width >= radius*2 && rect.Height >= radius*2)
			{
				double thresholdX = point.X < rect.X + rect.Width*0.5 ? rect.X + radius : rect.X + rect.Width - radius;
				double thresholdY = point.Y < rect.Y + rect.Height*0.5 ? rect.Y + radius : rect.Y + rect.Height - radius;
				double mx = point.X - thresholdX;
				double my = point.Y - thresholdY;
				return mx*mx + my*my <= (radius + epsilon)*(radius + epsilon);
			}
			else
			{
				return CreateRoundedRectPath(rect.X, rect.Y, rect.Width, rect.Height, radius).Contains(point, epsilon);
			}
		}
    } // end of class GeometricUtils
}
