namespace qAP9
{
	/// <summary>
	/// Utility class for dealing with geometric mathematical problems.
	/// </summary>
	internal sealed class IAUB
	{
		private IAUB()
		{
		}

		/// <summary>
		/// Checks if a given oriented rectangle is parallel to the axes
		/// </summary>
		/// <param name="q"> The oriented rectangle to be checked </param>
		/// <returns> True if the oriented rectangle is axis-parallel </returns>
		private static bool IsAxisParallel(nhmK q)
		{
			if (q.BYvb() == 1 && q.lYvM() == 0)
			{
				return true;
			}
			if (q.BYvb() == -1 && q.lYvM() == 0)
			{
				return true;
			}
			if (q.BYvb() == 0 && q.lYvM() == 1)
			{
				return true;
			}
			if (q.BYvb() == 0 && q.lYvM() == -1)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Get the rectangle from a given axis-parallel oriented rectangle
		/// </summary>
		/// <param name="q">	The oriented rectangle </param>
		/// <returns>	The rectangle covering the same area, or null </returns>
		private static vAxE ToRectangle(nhmK q)
		{
			double x;
			double y;
			double width;
			double height;

			if (q.BYvb() == -1 && q.lYvM() == 0)
			{
				x = q.qYv6() - q.Vj2V;
				y = q.QYvB() - q.Aj2A;
				width = q.Vj2V;
				height = q.Aj2A;
			}
			else if (q.BYvb() == 0 && q.lYvM() == -1)
			{
				x = q.qYv6();
				y = q.QYvB() - q.Vj2V;
				width = q.Aj2A;
				height = q.Vj2V;
			}
			else if (q.BYvb() == 1 && q.lYvM() == 0)
			{
				x = q.qYv6();
				y = q.QYvB();
				width = q.Vj2V;
				height = q.Aj2A;
			}
			else if (q.BYvb() == 0 && q.lYvM() == 1)
			{
				x = q.qYv6() - q.Aj2A;
				y = q.QYvB();
				width = q.Aj2A;
				height = q.Vj2V;
			}
			else
			{
				return null;
			}

			return new vAxE(x, y, width, height);
		}

		/// <summary>
		/// Measures the distance from a rectangle to an oriented rectangle.
		/// </summary>
		/// <param name="rect">	The rectangle </param>
		/// <param name="q">	The oriented rectangle </param>
		/// <returns> The distance</returns>
		internal static double a(vAxE rect, nhmK q)
		{
			if (IsAxisParallel(q))
			{
				return rect.GjNp(ToRectangle(q));
			}
			if (nhmK.YhmL(q, rect, 0.001))
			{
				return 0;
			}
			return PolygonDistance(rect, nhmK.uhmC(q));
		}

		/// <summary>
		/// Calculates the distance from an oriented rectangle to a line.
		/// </summary>
		/// <param name="q">		The oriented rectangle </param>
		/// <param name="line2d">	The line </param>
		/// <returns> The distance </returns>
		internal static double a(nhmK q, AA4F line2d)
		{
			fhpl[] points = nhmK.uhmC(q);
			return System.Math.Min(System.Math.Min(System.Math.Min(LinesDistance(new AA4F(points[0], points[1]), line2d), LinesDistance(new AA4F(points[1], points[2]), line2d)), LinesDistance(new AA4F(points[2], points[3]), line2d)), LinesDistance(new AA4F(points[3], points[0]), line2d));
		}

		/// <summary>
		/// Returns the distance between the segment from (x1, y1) to (x2, y2) and the segment from (x3, y3) to (x4, y4). </summary>
		/// <param name="x1">	X value point 1 </param>
		/// <param name="y1">	Y value point 1 </param>
		/// <param name="x2">	X value point 2 </param>
		/// <param name="y2">	Y value point 2 </param>
		/// <param name="x3">	X value point 3 </param>
		/// <param name="y3">	Y value point 3 </param>
		/// <param name="x4">	X value point 4 </param>
		/// <param name="y4">	Y value point 4 </param>
		/// <returns> The distance </returns>
		private static double SegmentsDistance(double x1, double y1, double x2, double y2, double x3, double y3, double x4, double y4)
		{
			return System.Math.Min(System.Math.Min(System.Math.Min(a(x1, x2, y1, y2, x3, y3), a(x1, x2, y1, y2, x4, y4)), a(x3, x4, y3, y4, x1, y1)), a(x3, x4, y3, y4, x2, y2));
		}

		/// <summary>
		/// Measures the distance from one line to an other.
		/// </summary>
		/// <param name="line1"> The first line </param>
		/// <param name="line2"> The second line </param>
		/// <returns> The distance </returns>
		private static double LinesDistance(AA4F line1, AA4F line2)
		{
			if (AA4F.NA4E(line1, line2) != null)
			{
				return 0;
			}

			return System.Math.Min(System.Math.Min(System.Math.Min(a(line1, line2.mjxT), a(line1, line2.djx6)), a(line2, line1.mjxT)), a(line2, line1.djx6));
		}

		/// <summary>
		/// Measures the minimum distance between a rectangle and a list of points.
		/// </summary>
		/// <param name="rect">   The rectangle </param>
		/// <param name="points"> The list of points </param>
		/// <returns> The distance </returns>
		private static double PolygonDistance(vAxE rect, fhpl[] points)
		{
			double rightBorder = rect.BAxN + rect.Width;
			double bottomBorder = rect.cAx7 + rect.Height;
			double tempDistance = double.MaxValue;
			for (int i = 0; i < points.Length; i++)
			{
				fhpl cur = points[i];
				fhpl next = points[(i + 1) % points.Length];

				tempDistance = System.Math.Min(tempDistance, SegmentsDistance(cur.rhp3, cur.LhpO, next.rhp3, next.LhpO, rect.BAxN, rect.cAx7, rect.BAxN, bottomBorder));
				tempDistance = System.Math.Min(tempDistance, SegmentsDistance(cur.rhp3, cur.LhpO, next.rhp3, next.LhpO, rightBorder, rect.cAx7, rightBorder, bottomBorder));
				tempDistance = System.Math.Min(tempDistance, SegmentsDistance(cur.rhp3, cur.LhpO, next.rhp3, next.LhpO, rect.BAxN, rect.cAx7, rightBorder, rect.cAx7));
				tempDistance = System.Math.Min(tempDistance, SegmentsDistance(cur.rhp3, cur.LhpO, next.rhp3, next.LhpO, rect.BAxN, bottomBorder, rightBorder, bottomBorder));
			}

			return tempDistance;
		}

		/// <summary>
		/// Measures the distance from an oriented rectangle to a point.
		/// </summary>
		/// <param name="q">     The oriented rectangle </param>
		/// <param name="point"> The point </param>
		/// <returns> The distance </returns>
		internal static double a(nhmK q, fhpl point)
		{
			if (IsAxisParallel(q))
			{
				return RectanglePointDistance(ToRectangle(q), point);
			}
			if (nhmK.Yhmn(q, point, 0.001))
			{
				return 0;
			}
			fhpl[] points = nhmK.uhmC(q);
			double minDistance = double.MaxValue;
			for (int i = 0; i < points.Length; i++)
			{
				fhpl cur = points[i];
				fhpl next = points[(i + 1) % points.Length];

				minDistance = System.Math.Min(minDistance, a(cur.rhp3, next.rhp3, cur.LhpO, next.LhpO, point.rhp3, point.LhpO));
			}
			return minDistance;
		}

		private static double RectanglePointDistance(vAxE rect, fhpl point)
		{
			if (rect.SjbO(point))
			{
				return 0;
			}

			return System.Math.Min(System.Math.Min(System.Math.Min(System.Math.Min(double.MaxValue, a(rect.BAxN, rect.BAxN, rect.cAx7, rect.cAx7 + rect.Height, point.rhp3, point.LhpO)), a(rect.BAxN + rect.Width, rect.BAxN + rect.Width, rect.cAx7, rect.cAx7 + rect.Height, point.rhp3, point.LhpO)), a(rect.BAxN, rect.BAxN + rect.Width, rect.cAx7, rect.cAx7, point.rhp3, point.LhpO)), a(rect.BAxN, rect.BAxN + rect.Width, rect.cAx7 + rect.Height, rect.cAx7 + rect.Height, point.rhp3, point.LhpO));
		}

		/// <summary>
		/// Measures the distance from a point to a line segment.
		/// </summary>
		/// <param name="x1"> X-value of the segment start </param>
		/// <param name="x2"> X-value of the segment end </param>
		/// <param name="y1"> Y-value of the segment start </param>
		/// <param name="y2"> Y-value of the segment end </param>
		/// <param name="x3"> X-value of the point </param>
		/// <param name="y3"> Y-value of the point </param>
		/// <returns> The distance </returns>
		internal static double a(double x1, double x2, double y1, double y2, double x3, double y3)
		{
			x2 -= x1;
			y2 -= y1;
			x3 -= x1;
			y3 -= y1;

			double r = 0;
			double dot = x3 * x2 + y3 * y2;
			if (dot > 0)
			{
				x3 = x2 - x3;
				y3 = y2 - y3;
				dot = x3 * x2 + y3 * y2;
				if (dot > 0)
				{
					r = dot * dot / (x2 * x2 + y2 * y2);
				}
			}

			double distance = x3 * x3 + y3 * y3 - r;
			if (distance < 0)
			{
				return 0;
			}
			return System.Math.Sqrt(distance);
		}

		/// <summary>
		/// Measures the distance from a line to a point.
		/// </summary>
		/// <param name="line">  The line </param>
		/// <param name="point"> The point </param>
		/// <returns> The distance </returns>
		internal static double a(AA4F line, fhpl point)
		{
			return a(line.mjxT.rhp3, line.djx6.rhp3, line.mjxT.LhpO, line.djx6.LhpO, point.X, point.Y);
		}
	}

}
