using System;
using zaldaNia.Algorithms;
namespace qAP9
{
	/// <summary>
	/// Static utility class with two dimensional math methods.
	/// </summary>
	public static class ih1s
	{
		/// <summary>
		/// Returns 1 if the points are ordered in counterclockwise order, -1 if otherwise.
		/// If the function returns 0 they are collinear.
		/// </summary>
		public static int Orientation([NotNull] fhpl p, [NotNull] fhpl q, [NotNull] fhpl r)
		{
			return Orientation(p.rhp3, p.LhpO, q.rhp3, q.LhpO, r.rhp3, r.LhpO);
		}

		public static int Orientation(double px, double py, double qx, double qy, double rx, double ry)
		{
			qx -= px;
			qy -= py;
			rx -= px;
			ry -= py;
			double x = rx * qy - ry * qx;
			if (x < 0)
			{
				return 1;
			}
			if (x > 0)
			{
				return -1;
			}
			return 0;
		}

		/// <summary>
		/// Says, if in p, q, r there is a counterclockwise order of points. This is a short cut
		/// for <code>Orientation(p, q, r) == 1</code>.
		/// </summary>
		/// <param name="p">the first point.</param>
		/// <param name="q">the second point.</param>
		/// <param name="r">the third point.</param>
		/// <returns><code>true</code>, if in p, q, r there is a counterclockwise order of points.</returns>
		public static bool Hh1a([NotNull] fhpl p, [NotNull] fhpl q, [NotNull] fhpl r)
		{
			return Orientation(p, q, r) > 0;
		}

		/// <summary>
		/// Says, if in p, q, r there is a clockwise order of points. This is a short cut
		/// for <code>Orientation(p, q, r) == -1</code>.
		/// </summary>
		/// <param name="p">the first point.</param>
		/// <param name="q">the second point.</param>
		/// <param name="r">the third point.</param>
		/// <returns><code>true</code>, if in p, q, r there is a clockwise order of points.</returns>
		public static bool uh1D([NotNull] fhpl p, [NotNull] fhpl q, [NotNull] fhpl r)
		{
			return Orientation(p, q, r) < 0;
		}

		/// <summary>
		/// Says, if in p, q, r there is no order of points. This is a short cut for
		/// <code>Orientation(p, q, r) == 0</code>.
		/// </summary>
		/// <param name="p">the first point.</param>
		/// <param name="q">the second point.</param>
		/// <param name="r">the third point.</param>
		/// <returns><code>true</code>, if in p, q, r there is a no order of points.</returns>
		public static bool sh18([NotNull] fhpl p, [NotNull] fhpl q, [NotNull] fhpl r)
		{
			return Orientation(p, q, r) == 0;
		}

		/// <summary>
		/// Paraboloid test. Explains if d is inside circle of a, b, c.
		/// </summary>
		/// <param name="a">first given.</param>
		/// <param name="b">second given.</param>
		/// <param name="c">third given.</param>
		/// <param name="d">point to test.</param>
		/// <returns>
		/// 	<ul>
		/// 		<li>1 if the point d is inside the circle of a, b, c.</li>
		/// 		<li>0 if the point d is on the circle of a, b, c.</li>
		/// 		<li>-1 if the point d is outside the circle of a, b, c.</li>
		/// 	</ul>
		/// </returns>
		public static int Wh1I([NotNull] fhpl a, [NotNull] fhpl b, [NotNull] fhpl c, [NotNull] fhpl d)
		{
			double ax = a.rhp3;
			double ay = a.LhpO;
			double bx = b.rhp3 - ax;
			double by = b.LhpO - ay;
			double bSquare = bx * bx + by * by;
			double cx = c.rhp3 - ax;
			double cy = c.LhpO - ay;
			double cSquare = cx * cx + cy * cy;
			double A = cy * bSquare - by * cSquare;
			double B = bx * cSquare - cx * bSquare;
			double C = by * cx - bx * cy;
			double dx = d.rhp3 - ax;
			double dy = d.LhpO - ay;
			double dSquare = dx * dx + dy * dy;
			double value = A * dx + B * dy + C * dSquare;
			if (value == 0.0)
			{
				return 0;
			}
			if (value > 0.0)
			{
				return +1;
			}
			return -1;
		}

		/// <summary>
		/// Builds the convex hull of the inserted points.
		/// </summary>
		/// <param name="points">the points.</param>
		/// <returns>the points on the convex hull.</returns>
		[NotNull]
		public static qqOh Jh1f([NotNull] qqOh points)
		{
			return oqDd.a(points);
		}

		/// <summary>
		/// Returns angle in radians.
		/// </summary>
		/// <param name="b">value to convert</param>
		/// <returns>converted radians value.</returns>
		public static double kh1w(double b)
		{
			return b / 180.0d * System.Math.PI;
		}

		/// <summary>
		/// Returns angle in degree.
		/// </summary>
		/// <param name="b">value to convert</param>
		/// <returns>converted degree value.</returns>
		public static double dh1Z(double b)
		{
			return b * 180.0d / System.Math.PI;
		}

		/// <summary>
		/// This returns the intersecting point of ray 1 and ray 2. The given values are given
		/// as two given points p1 and p2 and two given directions d1 and d2.
		/// <p><b>NOTE:</b> This method cannot handle rounding errors and may
		/// fail in case of collinear or overlapping rays!</p>
		/// </summary>
		/// <returns>the intersection point or <code>null</code> if no intersections are found.</returns>
		[CanBeNull]
		public static fhpl Xh1y(
			[NotNull] fhpl p1, [NotNull] nhpx d1,
			[NotNull] fhpl p2, [NotNull] nhpx d2
			)
		{
			double p1x = p1.X;
			double p1y = p1.Y;
			double p2x = p2.X;
			double p2y = p2.Y;

			return Yh14(p1x, p1y, p1x + d1.X, p1y + d1.Y, p2x, p2y, p2x + d2.X, p2y + d2.Y);
		}

		/// <summary>
		/// Returns the intersecting point of the two given lines.
		/// <p><b>NOTE:</b> This method cannot handle rounding errors and may
		/// fail in case of collinear or overlapping lines!</p>
		/// </summary>
		/// <param name="p1">the first point of line 1.</param>
		/// <param name="p2">the second point of line 1.</param>
		/// <param name="p3">the first point of line 2.</param>
		/// <param name="p4">the second point of line 2.</param>
		/// <returns>the intersected point.</returns>
		[CanBeNull]
		public static fhpl Uh1S([NotNull] fhpl p1, [NotNull] fhpl p2, [NotNull] fhpl p3, [NotNull] fhpl p4)
		{
			return Yh14(p1.X, p1.Y, p2.X, p2.Y, p3.X, p3.Y, p4.X, p4.Y);
		}

		/// <summary>
		/// Returns the intersecting point of the two given lines.
		/// <p><b>NOTE:</b> This method cannot handle rounding errors and may
		/// fail in case of collinear or overlapping lines!</p>
		/// </summary>
		/// <param name="x1">x-value of point1</param>
		/// <param name="y1">y-value of point1</param>
		/// <param name="x2">x-value of point2</param>
		/// <param name="y2">y-value of point2</param>
		/// <param name="x3">x-value of point3</param>
		/// <param name="y3">y-value of point3</param>
		/// <param name="x4">x-value of point4</param>
		/// <param name="y4">y-value of point4</param>
		/// <returns>the intersecting point or <code>null</code> if the lines are parallel.</returns>
		[CanBeNull]
		public static fhpl Yh14(double x1, double y1, double x2, double y2, double x3, double y3, double x4, double y4)
		{
			double a1 = y2 - y1;
			double a2 = y4 - y3;
			double b1 = x1 - x2;
			double b2 = x3 - x4;
			double det = a1 * b2 - a2 * b1;
			if (det == 0.0d)
			{
				return null;
			}

			double c1 = a1 * x1 + b1 * y1;
			double c2 = a2 * x3 + b2 * y3;

			double x = (b2 * c1 - b1 * c2) / det;
			double y = (a1 * c2 - a2 * c1) / det;
			return new fhpl(x, y);
		}

		/// <summary>
		/// Checks if line segment p1, p2 and line segment p3, p4 are intersecting.
		/// Touching, collinear and overlapping segments are considered intersecting.
		/// </summary>
		/// <param name="x1">x-value of point1</param>
		/// <param name="y1">y-value of point1</param>
		/// <param name="x2">x-value of point2</param>
		/// <param name="y2">y-value of point2</param>
		/// <param name="x3">x-value of point3</param>
		/// <param name="y3">y-value of point3</param>
		/// <param name="x4">x-value of point4</param>
		/// <param name="y4">y-value of point4</param>
		/// <returns>true if intersection is detected</returns>
		public static bool Xh1Q(
			double x1,
			double y1,
			double x2,
			double y2,
			double x3,
			double y3,
			double x4,
			double y4)
		{
			return !((a(x1, y1, x2, y2, x3, y3) * a(x1, y1, x2, y2, x4, y4)) > 0 || (a(x3, y3, x4, y4, x1, y1) * a(x3, y3, x4, y4, x2, y2)) > 0);
		}

		// test collinearity, rotation and edge
		internal static int a(double x1, double y1, double x2, double y2, double px, double py)
		{
			x2 -= x1;
			y2 -= y1;
			px -= x1;
			py -= y1;

			double turn = px * y2 - py * x2;

			if (turn == 0)
			{
				turn = px * x2 + py * y2;
				if (turn > 0)
				{
					px -= x2;
					py -= y2;
					turn = px * x2 + py * y2;
					if (turn < 0)
					{
						return 0;
					}
				}
			}

			if (turn < 0)
			{
				return -1;
			}

			return turn > 0 ? 1 : 0;
		}

		/// <summary>
		/// Finds the point on the line segment (x1, y1), (x2, y2) that is closest to the point (x, y).
		/// </summary>
		/// <param name="x">x-value of the test point.</param>
		/// <param name="y">y-value of the test point.</param>
		/// <param name="x1">x-value of the first segment point.</param>
		/// <param name="y1">y-value of the first segment point.</param>
		/// <param name="x2">x-value of the second segment point.</param>
		/// <param name="y2">y-value of the second segment point.</param>
		/// <returns>the closest point on the segment.</returns>
		[NotNull]
		public static fhpl Ph1z(
			double x, double y,
			double x1, double y1,
			double x2, double y2)
		{
			double ux = x2 - x1;
			double uy = y2 - y1;
			double time = ux * ux + uy * uy;
			double v = 0.0d;
			if (time != 0.0d)
			{
				v = ((x - x1) * ux + (y - y1) * uy) / time;
				v = System.Math.Min(1.0d, System.Math.Max(0.0d, v));
			}

			return new fhpl(x1 * (1.0d - v) + x2 * v, y1 * (1.0d - v) + y2 * v);
		}

		/// <summary>
		/// Returns the minimal distance measure between a line segment and a point.
		/// </summary>
		/// <param name="x">x-value of the test point.</param>
		/// <param name="y">y-value of the test point.</param>
		/// <param name="x1">x-value of the first segment point.</param>
		/// <param name="y1">y-value of the first segment point.</param>
		/// <param name="x2">x-value of the second segment point.</param>
		/// <param name="y2">y-value of the second segment point.</param>
		/// <returns>the distance measure of the test point to the segment.</returns>
		public static double ThmH(double x, double y, double x1, double y1, double x2, double y2)
		{
			return Ph1z(x, y, x1, y1, x2, y2).Ohph(x, y);
		}

		/// <summary>
		/// Finds the union of two rectangles. The union is the minimal rectangle
		/// containing all points of both rectangles. Rectangles with a negative width
		/// or height are considered empty.
		/// </summary>
		/// <param name="r1">first rectangle.</param>
		/// <param name="r2">second rectangle.</param>
		/// <param name="dest">destination container; if <code>null</code> a new instance
		/// will be returned containing the bounding rectangle.</param>
		/// <returns>the destination.</returns>
		[NotNull]
		public static DqDb WhmA([NotNull] DqDb r1, [NotNull] DqDb r2, [CanBeNull] DqDb dest)
		{
			if (dest == null)
			{
				dest = new DqDb();
			}

			if (dest == r2)
			{
				if (dest.Aj2A < 0 || dest.Vj2V < 0)
				{
					dest.Gjs9 = r1;
				}
				else if (r1.Aj2A >= 0 && r1.Vj2V >= 0)
				{
					dest.Add(r1);
				}
			}
			else
			{
				dest.Gjs9 = r1;
				if (dest.Aj2A < 0 || dest.Vj2V < 0)
				{
					dest.Gjs9 = r2;
				}
				else if (r2.Aj2A >= 0 && r2.Vj2V >= 0)
				{
					dest.Add(r2);
				}
			}

			return dest;
		}

		/// <summary>
		/// Finds the intersection between two rectangles. The intersection is the maximal rectangle
		/// containing all points in both rectangles.
		/// </summary>
		/// <param name="r1">first rectangle.</param>
		/// <param name="r2">second rectangle.</param>
		/// <param name="dest">destination container; if <code>null</code> a new instance
		/// will be returned containing the intersecting rectangle.</param>
		/// <returns>the destination.</returns>
		[NotNull]
		public static DqDb khmV([NotNull] DqDb r1, [NotNull] DqDb r2, [CanBeNull] DqDb dest)
		{
			if (dest == null)
			{
				dest = new DqDb(0, 0, -1, -1);
			}

			double r1x = r1.X;
			double r2x = r2.X;
			double r1y = r1.Y;
			double r2y = r2.Y;
			double r1w = r1.Aj2A;
			double r2w = r2.Aj2A;
			double r1h = r1.Vj2V;
			double r2h = r2.Vj2V;

			if (r1w < 0 || r1h < 0 || r2w < 0 || r2h < 0)
			{
				dest.bjsR(0, 0, -1, -1);
			}
			else
			{
				double x = System.Math.Max(r1x, r2x);
				double y = System.Math.Max(r1y, r2y);
				double maxX = System.Math.Min(r1x + r1w, r2x + r2w);
				double maxY = System.Math.Min(r1y + r1h, r2y + r2h);
				dest.bjsR(x, y, maxX - x, maxY - y);
			}

			return dest;
		}

		[NotNull]
		internal static DqDb a(double x, double y, double width, double height, [NotNull] yqDp transform, [CanBeNull] DqDb dest)
		{
			double[] coordinates = new double[8];
			coordinates[0] = x;
			coordinates[1] = y;
			coordinates[2] = x + width;
			coordinates[3] = y;
			coordinates[4] = x;
			coordinates[5] = y + height;
			coordinates[6] = coordinates[2];
			coordinates[7] = coordinates[5];

			transform.a(coordinates, 0, coordinates, 0, coordinates.Length >> 1);

			if (dest == null)
			{
				dest = new DqDb(coordinates[0], coordinates[1], 0, 0);
			}
			else
			{
				dest.bjsR(coordinates[0], coordinates[1], 0, 0);
			}

			for (int i = 2, length = coordinates.Length - 1; i < length; i += 2)
			{
				dest.Add(coordinates[i], coordinates[i + 1]);
			}

			dest.bjsR(
				System.Math.Floor(dest.X) - 2,
				System.Math.Floor(dest.Y) - 2,
				System.Math.Ceiling(dest.Aj2A) + 4,
				System.Math.Ceiling(dest.Vj2V) + 4);

			return dest;
		}
	}
}
