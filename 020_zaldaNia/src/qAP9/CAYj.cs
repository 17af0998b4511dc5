using System;
using System.Collections;
using System.Collections.Generic;

namespace qAP9
{
	///	<summary>
	///	Represents a 2-dimensional cubic Bezier curve defined by four control points.
	///	</summary>
	internal class CAYj
	{
		/// <summary>
		/// The control point coordinates.
		/// </summary>
		private readonly fhpl[] points;

		/// <summary>
		/// true if the curve is handled as the straight line between its end points, false otherwise
		/// </summary>
		private bool OutsideIntersect = false;

		/// <summary>
		///	Buffers a previously encountered bounds computation for this segment.
		/// </summary>
		private vAxE bounds = null;

		///	<summary>
		///	Initializes a new bezier curve instance by the given control points.
		///	</summary>
		///	<param name="start">The first control point.</param>
		///	<param name="control1">The second control point.</param>
		///	<param name="control2">The third control point.</param>
		///	<param name="end">The fourth control point.</param>
		public CAYj(fhpl start, fhpl control1, fhpl control2, fhpl end) : this(new fhpl[] { start, control1, control2, end })
		{
		}


		///	<summary>
		///	Initializes a new bezier curve instance by the given control point coordinates.
		///	</summary>
		///	<param name="points">The control points.</param>
		internal CAYj(fhpl[] points)
		{
			this.points = points;
		}


		public virtual fhpl a(int index)
		{
			return points[index];
		}

		internal virtual bool b() {
			return OutsideIntersect;
		}
		
		/// <summary>
		/// Sets whether this curve is handled as the straight line between its end points.
		/// </summary>
		/// <param name="outside"></param>
		internal virtual void a(bool outside) {
			OutsideIntersect = outside;
		}


		///	<summary>
		///	Calculates a point on this curve by the given parameter value.
		///	</summary>
		public virtual fhpl a(double t)
		{
			double t1 = 1d - t;

			double X = (points[0].rhp3 * t1 * t1 * t1) +
				(points[1].rhp3 * 3d * t1 * t1 * t) +
				(points[2].rhp3 * 3d * t1 * t * t) +
				(points[3].rhp3 * t * t * t);
			double Y = (points[0].LhpO * t1 * t1 * t1) +
				(points[1].LhpO * 3d * t1 * t1 * t) +
				(points[2].LhpO * 3d * t1 * t * t) +
				(points[3].LhpO * t * t * t);
			return new fhpl(X, Y);
		}

		///	<summary>
		///	Returns the bounds for this bezier.
		///	</summary>
		/// <returns>The result is not updated when setter methods are invoked.</returns>
		internal virtual vAxE c()
		{
			if (bounds == null)
			{
				IList<object> extremes = GetExtremePoints();
				extremes.Add(points[0]);
				extremes.Add(points[3]);
				double minX = double.MaxValue;
				double minY = double.MaxValue;
				double maxX = double.MinValue;
				double maxY = double.MinValue;
				IEnumerator e = extremes.GetEnumerator();
				while (e.MoveNext())
				{
					fhpl p = (fhpl) e.Current;
					minX = System.Math.Min(minX, p.X);
					minY = System.Math.Min(minY, p.Y);
					maxX = System.Math.Max(maxX, p.X);
					maxY = System.Math.Max(maxY, p.Y);
				}

				bounds = new vAxE(minX, minY, maxX - minX, maxY - minY);
			}

			return bounds;
		}

		///	<summary>
		///	returns a list with all points that form extremas
		///	</summary>
		/// <returns>A list of extreme points of this curve.</returns>
		private IList<object> GetExtremePoints()
		{
			fhpl[] p = points;
			IList<object> list = new Lqf3(4);
			// find extremums for x-axes
			double Ax = 3d * (p[1].X - p[0].X);
			double Bx = 3d * (p[2].X - p[1].X);
			double Cx = 3d * (p[3].X - p[2].X);

			double[] xt = QuadraticRoots(Ax, Bx, Cx);
			if (xt != null)
			{
				for (int i = 0; i < xt.Length; i++)
				{
					double t = xt[i];
					if (double.IsNaN(t))
					{
						continue;
					}
					if (0.0 <= t + 0.01)
					{
						if (t - 0.01 <= 1.0)
						{
							list.Add(this.a(t));
						}
					}
				}
			}

			// find extremums for y-axes
			double Ay = 3d * (p[1].Y - p[0].Y);
			double By = 3d * (p[2].Y - p[1].Y);
			double Cy = 3d * (p[3].Y - p[2].Y);
			double[] yt = QuadraticRoots(Ay, By, Cy);
			if (yt != null)
			{
				for (int i = 0; i < yt.Length; i++)
				{
					double t = yt[i];
					if (double.IsNaN(t))
					{
						continue;
					}
					if (0.0 <= t + 0.01)
					{
						if (t - 0.01 <= 1.0)
						{
							list.Add(this.a(t));
						}
					}
				}
			}

			return list;
		}

		///	<summary>
		///	Calculates the roots of a quadratic function in Bernstein form, the parameters hold the coeffizients.
		///	</summary>
		///	<param name="p0">The first coeffizient.</param>
		///	<param name="p1">The second coeffizient.</param>
		///	<param name="p2">The third coeffizient.</param>
		///	<returns>
		///	Two values if the function is quadratic (NaN if there are no real roots),
		///	the first value being contained in the first array position,
		///	the second value in the second array position, one value if the function is linear,
		///	otherwise null.
		///	</returns>
		private static double[] QuadraticRoots(double p0, double p1, double p2)
		{
			double d = p0 - (2 * p1) + p2;
			if (d == 0)
			{
				if (p1 != p2)
				{
					return new double[] { ((2 * p1) - p2) / (2 * (p1 - p2)) };
				}
			}
			else
			{
				double D = -System.Math.Sqrt((p1 * p1) - (p0 * p2));
				double N = -p0 + p1;

				return new double[] { -(D + N) / d, -(-D + N) / d };
			}

			return null;
		}


        ///	<summary>
        ///	Tests if this bezier segments intersects the line with the given start and end coordinates with a precision of 10.
        ///	</summary>
        ///	<param name="start">The start of the line.</param>
        ///	<param name="end">The end of the line.</param>
        /// <param name="tolerance">the tolerance value</param>
        ///	<returns>true when the segment intersects with the line.</returns>
		internal virtual bool a(fhpl start, fhpl end, double tolerance)
		{
			if (b()) //degenerated: the line connecting start and end point of this curve needs to intersect the given line
			{
				return LinesIntersect(points[0].rhp3, points[0].LhpO, points[3].rhp3, points[3].LhpO, start.rhp3, start.LhpO, end.rhp3, end.LhpO, tolerance);
			}
			else
			{
				return IntersectsLine(points[0].rhp3, points[0].LhpO,
					points[1].rhp3, points[1].LhpO,
					points[2].rhp3, points[2].LhpO,
					points[3].rhp3, points[3].LhpO,
					start.rhp3, start.LhpO, end.rhp3, end.LhpO, 10, 0.99, tolerance);
			}
		}


        ///	<summary>
        ///	Tests if this bezier segment intersects the given one.
        ///	</summary>
        ///	<param name="other">The other segment.</param>
        /// <param name="tolerance">the tolerance value</param>
        ///	<returns>true when this segment intersects with the other.</returns>
		internal virtual bool a(CAYj other, double tolerance)
		{
			if (other.b())
			{ //the degenerated cases
				if (b())
				{ //both are lines
					return LinesIntersect(other.points[0].rhp3, other.points[0].LhpO, other.points[3].rhp3, other.points[3].LhpO,
						points[0].rhp3, points[0].LhpO, points[3].rhp3, points[3].LhpO, tolerance);
				}
				//other is line, this isn't
				return this.a(other.points[0], other.points[3], tolerance);
			}
			else if (b())
			{ //this is line
				return other.a(points[0], points[3], tolerance);
			}


			//normal intersection test
			fhpl[] p = other.points;
			return IntersectsCurve(points[0].rhp3, points[0].LhpO,
				points[1].rhp3, points[1].LhpO,
				points[2].rhp3, points[2].LhpO,
				points[3].rhp3, points[3].LhpO,
				p[0].rhp3, p[0].LhpO, p[1].rhp3, p[1].LhpO, p[2].rhp3, p[2].LhpO, p[3].rhp3, p[3].LhpO,
				0, 1, 10, 0.99, tolerance);
		}


		///	<summary>
		///	Tests if the bezier segment given by the first four control points intersects the one given by the second four control points.
		///	</summary>
		private static bool IntersectsCurve(double x1, double y1, double x2, double y2, double x3, double y3, double x4, double y4,
			double ox1, double oy1, double ox2, double oy2, double ox3, double oy3, double ox4, double oy4,
			double tStart, double tEnd, int level, double precision, double tolerance)
		{

			//extremly primitive bounds check:
			//basically represent the two segments with rectangles and test for intersection
			double mx1 = System.Math.Min(System.Math.Min(x3, x4), System.Math.Min(x1, x2)) - precision - tolerance;
			double mx2 = System.Math.Max(System.Math.Max(x3, x4), System.Math.Max(x1, x2)) + precision + tolerance;
			double my1 = System.Math.Min(System.Math.Min(y3, y4), System.Math.Min(y1, y2)) - precision - tolerance;
			double my2 = System.Math.Max(System.Math.Max(y3, y4), System.Math.Max(y1, y2)) + precision + tolerance;

			double bx1 = System.Math.Min(System.Math.Min(ox3, ox4), System.Math.Min(ox1, ox2)) - precision - tolerance;
			double bx2 = System.Math.Max(System.Math.Max(ox3, ox4), System.Math.Max(ox1, ox2)) + precision + tolerance;
			double by1 = System.Math.Min(System.Math.Min(oy3, oy4), System.Math.Min(oy1, oy2)) - precision - tolerance;
			double by2 = System.Math.Max(System.Math.Max(oy3, oy4), System.Math.Max(oy1, oy2)) + precision + tolerance;

			if (vAxE.jAx2(new vAxE(mx1, my1, mx2 - mx1, my2 - my1), new vAxE(bx1, by1, bx2 - bx1, by2 - by1)))
			{

				if (level-- < 0)
				{
					//if the subdivision level is reached compare the connecting lines
					return ih1s.Xh1Q(x1, y1, x4, y4, ox1, oy1, ox4, oy4);
				}
				else
				{
					/* ---subdivision of this--- */
					double l1 = (x1 + x2) / 2d; /*(B1+C1)/2*/
					double l2 = (y1 + y2) / 2d;

					double d1 = (x2 + x3) / 2d; /*(C1+C2)/2*/
					double d2 = (y2 + y3) / 2d;

					double r1 = (x3 + x4) / 2d; /*(C2+E1)/2*/
					double r2 = (y3 + y4) / 2d;

					double la1 = (l1 + d1) / 2d; /*(B1+2*C1+C2)/4*/
					double la2 = (l2 + d2) / 2d;

					double rb1 = (d1 + r1) / 2d; /*(C1+2*C2+E1)/4*/
					double rb2 = (d2 + r2) / 2d;

					double m1 = (la1 + rb1) / 2d; /*(B1+3*C1+3*C2+E1)/8*/
					double m2 = (la2 + rb2) / 2d;

					double dx = x4 - x1;
					double dy = y4 - y1;

					double dist1 = System.Math.Abs((x2 - x4) * dy - (y2 - y4) * dx);
					double dist2 = System.Math.Abs((x3 - x4) * dy - (y3 - y4) * dx);

					if ((dist1 + dist2) * (dist1 + dist2) < precision * 0.3 * (dx * dx + dy * dy))
					{
						//when the precision is reached for this segment continue
						//with the line test against the other segment
						return IntersectsLine(ox1, oy1, ox2, oy2, ox3, oy3, ox4, oy4, x1, y1, x4, y4, level, precision, tolerance);
					}

					/* ---subdivision of the other segment--- */
					double ol1 = (ox1 + ox2) / 2d;
					double ol2 = (oy1 + oy2) / 2d;

					double od1 = (ox2 + ox3) / 2d;
					double od2 = (oy2 + oy3) / 2d;

					double or1 = (ox3 + ox4) / 2d;
					double or2 = (oy3 + oy4) / 2d;

					double ola1 = (ol1 + od1) / 2d;
					double ola2 = (ol2 + od2) / 2d;

					double orb1 = (od1 + or1) / 2d;
					double orb2 = (od2 + or2) / 2d;

					double om1 = (ola1 + orb1) / 2d;
					double om2 = (ola2 + orb2) / 2d;

					double odx = ox4 - ox1;
					double ody = oy4 - oy1;

					double odist1 = System.Math.Abs((ox2 - ox4) * ody - (oy2 - oy4) * odx);
					double odist2 = System.Math.Abs((ox3 - ox4) * ody - (oy3 - oy4) * odx);

					if ((odist1 + odist2) * (odist1 + odist2) < precision * 0.3 * (odx * odx + ody * ody))
					{
						//when the precision is reached for the other segment continue
						//with the line test against this segment
						return IntersectsLine(x1, y1, x2, y2, x3, y3, x4, y4, ox1, oy1, ox4, oy4, level, precision, tolerance);
					}

					//left subsegment of this against left subsegment of the other
					if (IntersectsCurve(x1, y1, l1, l2, la1, la2, m1, m2, ox1, oy1, ol1, ol2, ola1, ola2, om1, om2, tStart, (tStart + tEnd) / 2, level, precision, tolerance))
					{
						return true;
					}
					//left subsegment of this against right subsegment of the other
					else if (IntersectsCurve(x1, y1, l1, l2, la1, la2, m1, m2, om1, om2, orb1, orb2, or1, or2, ox4, oy4, tStart, (tStart + tEnd) / 2, level, precision, tolerance))
					{
						return true;
					}
					//right subsegment of this against left subsegment of the other
					else if (IntersectsCurve(m1, m2, rb1, rb2, r1, r2, x4, y4, ox1, oy1, ol1, ol2, ola1, ola2, om1, om2, (tStart + tEnd) / 2, tEnd, level, precision, tolerance))
					{
						return true;
					}
					//right subsegment of this against right subsegment of the other
					else
					{
						return IntersectsCurve(m1, m2, rb1, rb2, r1, r2, x4, y4, om1, om2, orb1, orb2, or1, or2, ox4, oy4, (tStart + tEnd) / 2, tEnd, level, precision, tolerance);
					}
				}
			}
			//if controlpoints are not inside eachothers bounds, the segments will not intersect
			else
			{
				return false;
			}
		}

        ///	<summary>
        ///	Tests if the given bezier segment intersects the line with the given start and end coordinates.
        ///	</summary>
        /// <param name="tolerance">the tolerance value</param>
        private static bool IntersectsLine(double x1, double y1, double x2, double y2, double x3, double y3, double x4, double y4,
			double lx1, double ly1, double lx2, double ly2, int level, double precision, double tolerance)
		{
			//see above for comments

			double mx1 = System.Math.Min(System.Math.Min(x3, x4), System.Math.Min(x1, x2)) - precision - tolerance;
			double mx2 = System.Math.Max(System.Math.Max(x3, x4), System.Math.Max(x1, x2)) + precision + tolerance;
			double my1 = System.Math.Min(System.Math.Min(y3, y4), System.Math.Min(y1, y2)) - precision - tolerance;
			double my2 = System.Math.Max(System.Math.Max(y3, y4), System.Math.Max(y1, y2)) + precision + tolerance;

			if (AA4F.DA4B(mx1, my1, mx2, my2, lx1, ly1, lx2, ly2))
			{
				if (level-- < 0)
				{
					return LinesIntersect(x1, y1, x4, y4, lx1, ly1, lx2, ly2, tolerance);
				}
				else
				{
					double l1 = (x1 + x2) / 2d; /*(B1+C1)/2*/
					double l2 = (y1 + y2) / 2d;

					double d1 = (x2 + x3) / 2d; /*(C1+C2)/2*/
					double d2 = (y2 + y3) / 2d;


					double r1 = (x3 + x4) / 2d; /*(C2+E1)/2*/
					double r2 = (y3 + y4) / 2d;

					double la1 = (l1 + d1) / 2d; /*(B1+2*C1+C2)/4*/
					double la2 = (l2 + d2) / 2d;

					double rb1 = (d1 + r1) / 2d; /*(C1+2*C2+E1)/4*/
					double rb2 = (d2 + r2) / 2d;

					double m1 = (la1 + rb1) / 2d; /*(B1+3*C1+3*C2+E1)/8*/
					double m2 = (la2 + rb2) / 2d;


					double dx = x4 - x1;
					double dy = y4 - y1;

					double dist1 = System.Math.Abs((x2 - x4) * dy - (y2 - y4) * dx);
					double dist2 = System.Math.Abs((x3 - x4) * dy - (y3 - y4) * dx);

					if ((dist1 + dist2) * (dist1 + dist2) < precision * 0.3 * (dx * dx + dy * dy))
					{
						return LinesIntersect(x1, y1, x4, y4, lx1, ly1, lx2, ly2, tolerance);
					}
					else
					{
						//calculate both subsegments individually instead of
						//using the full bezier
						if (IntersectsLine(x1, y1, l1, l2, la1, la2, m1, m2, lx1, ly1, lx2, ly2, level, precision, tolerance) || IntersectsLine(m1, m2, rb1, rb2, r1, r2, x4, y4, lx1, ly1, lx2, ly2, level, precision, tolerance))
						{
							return true;
						}
						return false;
					}
				}
			}

			return false;
		}

        ///	<summary>
        ///	Tests if this bezier segment intersects the rectangle with the given tolerance.
        ///	</summary>
        /// <param name="tolerance">the tolerance value</param>
        internal virtual bool a(vAxE rect, double tolerance)
		{
			double rx = rect.X - tolerance;
			double ry = rect.Y - tolerance;
			double rw = rect.Width + 2 * tolerance;
			double rh = rect.Height + 2 * tolerance;
			vAxE pb = c();
			if (vAxE.fAxe(rx, ry, rw, rh, pb.X, pb.Y, false) &&
				vAxE.fAxe(rx, ry, rw, rh, pb.X + pb.Width, pb.Y + pb.Height, false))
			{ //the bounds of this segment lie inside the rectangle
				return true;
			}
			fhpl tl, tr, br, bl;
			tl = new fhpl(rx, ry);
			tr = new fhpl(rx + rw, ry);
			br = new fhpl(rx + rw, ry + rh);
			bl = new fhpl(rx, ry + rh);
			return a(tl, tr, 0) || a(tr, br, 0) || a(br, bl, 0) || a(bl, tl, 0);
		}

        ///	<summary>
        ///	Tests if this bezier segment intersects the given oriented rectangle with the given tolerance.
        ///	</summary>
        /// <param name="tolerance">the tolerance value</param>
        internal virtual bool b(nhmK rect, double tolerance)
		{
			if (IsAxisParallel(rect))
			{ //special case where the rectangle is axis parallel
				return a(rect.Oje4, tolerance);
			}
			if (nhmK.Jhma(rect, new nhmK(c()), tolerance))
			{
				return true;
			}

			//check for actual intersection with the sides
			//of the enlarged rectangle
			fhpl[] Ls = nhmK.uhmC(Enlarge(rect, tolerance));

			return a(Ls[0], Ls[1], 0) || a(Ls[1], Ls[2], 0) || a(Ls[2], Ls[3], 0) || a(Ls[3], Ls[0], 0);
		}

		///	<summary>
		///	Appends a linear approximation of this bezier to the given path.
		///	</summary>
		internal virtual void a(qqOh path)
		{
			AppendLinearApproximation(points[0].rhp3, points[0].LhpO,
				points[1].rhp3, points[1].LhpO,
				points[2].rhp3, points[2].LhpO,
				points[3].rhp3, points[3].LhpO,
				0.99, 10, path);
		}

		/// <summary>
		/// Tests if the two given line segments intersect, using the tolerance if it is positive.
		/// </summary>
		/// <param name="x1">The x coordinate of the start of the first line.</param>
		/// <param name="y1">The y coordinate of the start of the first line.</param>
		/// <param name="x2">The x coordinate of the end of the first line.</param>
		/// <param name="y2">The y coordinate of the end of the first line.</param>
		/// <param name="x3">The x coordinate of the start of the second line.</param>
		/// <param name="y3">The y coordinate of the start of the second line.</param>
		/// <param name="x4">The x coordinate of the end of the second line.</param>
		/// <param name="y4">The y coordinate of the end of the second line.</param>
		/// <param name="tolerance">the tolerance value</param>
		/// <returns> true when the lines intersect.</returns>
		private static bool LinesIntersect(double x1, double y1, double x2, double y2, double x3, double y3, double x4, double y4, double tolerance)
		{
			if (tolerance > 0)
			{
				return gAOt.a(x1, y1, x2, y2, x3, y3, x4, y4) < tolerance;
			}
			else
			{
				return ih1s.Xh1Q(x1, y1, x2, y2, x3, y3, x4, y4);
			}
		}
		///	<summary>
		///	Appends a linear approximation of this bezier to the given path.
		///	</summary>
		/// <param name="x1">The x1 coordinates of the bezier curve control points.</param>
		/// <param name="y1">The y1 coordinates of the bezier curve control points.</param>
		/// <param name="x2">The x2 coordinates of the bezier curve control points.</param>
		/// <param name="y2">The y2 coordinates of the bezier curve control points.</param>
		/// <param name="x3">The x3 coordinates of the bezier curve control points.</param>
		/// <param name="y3">The y3 coordinates of the bezier curve control points.</param>
		/// <param name="x4">The x4 coordinates of the bezier curve control points.</param>
		/// <param name="y4">The y4 coordinates of the bezier curve control points.</param>
		/// <param name="threshold">The threshold.</param>
		/// <param name="level">The maximum recursion depth. If this parameter is exceeded nothing is added.</param>
		/// <param name="path">The target path.</param>
		private static void AppendLinearApproximation(double x1, double y1, double x2, double y2, double x3, double y3, double x4, double y4,
			double threshold, int level, qqOh path)
		{

			if (level-- < 0)
			{
				return;
			}

			double cx1 = (x1 + x2) / 2d; /*(B1+C1)/2*/
			double cy1 = (y1 + y2) / 2d;

			double cx2 = (x2 + x3) / 2d; /*(C1+C2)/2*/
			double cy2 = (y2 + y3) / 2d;

			double cx3 = (x3 + x4) / 2d; /*(C2+E1)/2*/
			double cy3 = (y3 + y4) / 2d;

			double cx4 = (cx1 + cx2) / 2d; /*(B1+2*C1+C2)/4*/
			double cy4 = (cy1 + cy2) / 2d;

			double cx5 = (cx2 + cx3) / 2d; /*(C1+2*C2+E1)/4*/
			double cy5 = (cy2 + cy3) / 2d;

			double cx6 = (cx4 + cx5) / 2d; /*(B1+3*C1+3*C2+E1)/8*/
			double cy6 = (cy4 + cy5) / 2d;

			double dx = x4 - x1;
			double dy = y4 - y1;

			double d = System.Math.Abs((x2 - x4) * dy - (y2 - y4) * dx);
			double d2 = System.Math.Abs((x3 - x4) * dy - (y3 - y4) * dx);

			//use the distance of the ctrlpts to the connection line of the bezier
			if ((d + d2) * (d + d2) < threshold * (dx * dx + dy * dy))
			{
				//if the precision is reached add the middle point and abort recursion
				path.Add(new fhpl(cx6, cy6));
				return;
			}

			AppendLinearApproximation(x1, y1, cx1, cy1, cx4, cy4, cx6, cy6, threshold, level, path);
			AppendLinearApproximation(cx6, cy6, cx5, cy5, cx3, cy3, x4, y4, threshold, level, path);
		}

		///	<summary>
		///	Returns a copy of the given rectangle whose size is enlarged by twice the given tolerance.
		///	</summary>
		/// <param name="rect">The rectangle to be enlarged.</param>
		/// <param name="tolerance">The tolerance.</param>
		/// <returns>The enlarged rectangle.</returns>
		private static nhmK Enlarge(nhmK rect, double tolerance)
		{
			nhmK result;
			if (tolerance == 0.0)
			{
				result = rect;
			}
			else
			{
				result = new nhmK(rect);

				double x = rect.Aj2A + 2 * tolerance;
				double y = rect.Vj2V + 2 * tolerance;

				result.Mjem(x, y);
				result.NYl1 = rect.NYl1;
			}
			return result;
		}

		///	<summary>
		///	Returns true if the orientation of the given rectangle is parallel
		///	to the axes, otherwise false.
		///	</summary>
		/// <param name="rect">The rectangle to be checked.</param>
		/// <returns>true if the rectangle is axis parallel.</returns>
		private static bool IsAxisParallel(nhmK rect)
		{
			bool result;

			if ((rect.BYvb() == 0 && rect.lYvM() == -1) ||
				(rect.BYvb() == 0 && rect.lYvM() == 1))
			{
				result = true;
			}
			else if ((rect.BYvb() == -1 && rect.lYvM() == 0) ||
				(rect.BYvb() == 1 && rect.lYvM() == 0))
			{
				result = true;
			}
			else
			{
				result = false;
			}

			return result;
		}

		///	<summary>
		///	Calculates the first derivative of this curve at the given parameter value.
		///	</summary>
		/// <param name="t">The parameter value between 0.0 and 1.0.</param>
		public virtual nhpx b(double t)
		{
			// first derivative
			double Vx = -3 * (1 - t) * (1 - t) * points[0].rhp3 + 3 * (1 - t) * (1 - t) * points[1].rhp3 -
				6 * t * (1 - t) * points[1].rhp3 - 3 * t * t * points[2].rhp3 + 6 * (1 - t) * t * points[2].rhp3 +
				3 * t * t * points[3].rhp3;
			double Vy = -3 * (1 - t) * (1 - t) * points[0].LhpO + 3 * (1 - t) * (1 - t) * points[1].LhpO -
				6 * t * (1 - t) * points[1].LhpO - 3 * t * t * points[2].LhpO + 6 * (1 - t) * t * points[2].LhpO +
				3 * t * t * points[3].LhpO;
			return new nhpx(Vx, Vy);
		}

		public override string ToString()
		{
			return this.points[0].rhp3 + ";" + this.points[0].LhpO + ";" +
				this.points[1].rhp3 + ";" + this.points[1].LhpO + ";" +
				this.points[2].rhp3 + ";" + this.points[2].LhpO + ";" +
				this.points[3].rhp3 + ";" + this.points[3].LhpO;
		}
	}
}
