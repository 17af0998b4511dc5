/*
 * Measures distances between nhmK shapes, vAxE rectangles, AA4F segments and fhpl points. It
 * returns zero when a containment or intersection test succeeds, and otherwise the smallest
 * point-to-segment distance over the shapes' edges, all computed by PointSegmentDistance. An nhmK
 * whose up vector is an exact unit axis is converted to a vAxE; any other nhmK is measured through
 * its uhmC corners.
 */
using System;

namespace qAP9
{
	internal static class GeometryDistance
	{
		/// <summary>
		/// Uses exact equality, so only (0,±1) and (±1,0) qualify, and a direction like (0,
		/// 0.9999999) takes the corner-based path.
		/// </summary>
		private static bool IsAxisParallel(nhmK orientedRect)
		{
			double upX = orientedRect.BYvb();
			double upY = orientedRect.lYvM();
			return (upX == 0.0 && (upY == -1.0 || upY == 1.0)) || ((upX == 1.0 || upX == -1.0) && upY == 0.0);
		}

		/// <summary>
		/// Shifts the anchor (qYv6, QYvB) back by one or both extents, and swaps the extents for
		/// the (±1,0) cases. Any other direction returns null, so callers check IsAxisParallel
		/// first.
		/// </summary>
		private static vAxE GetAxisParallelBounds(nhmK orientedRect)
		{
			double upX = orientedRect.BYvb();
			double upY = orientedRect.lYvM();
			if (upX == 0.0 && upY == -1.0)
			{
				return new vAxE(orientedRect.qYv6(), orientedRect.QYvB() - orientedRect.Vj2V, orientedRect.Aj2A, orientedRect.Vj2V);
			}
			if (upX == 0.0 && upY == 1.0)
			{
				return new vAxE(orientedRect.qYv6() - orientedRect.Aj2A, orientedRect.QYvB(), orientedRect.Aj2A, orientedRect.Vj2V);
			}
			if (upX == 1.0 && upY == 0.0)
			{
				return new vAxE(orientedRect.qYv6(), orientedRect.QYvB(), orientedRect.Vj2V, orientedRect.Aj2A);
			}
			if (upX == -1.0 && upY == 0.0)
			{
				return new vAxE(orientedRect.qYv6() - orientedRect.Vj2V, orientedRect.QYvB() - orientedRect.Aj2A, orientedRect.Vj2V, orientedRect.Aj2A);
			}
			return null;
		}

		/// <summary>
		/// YhmL with tolerance 0.001 catches overlap, because the corner-polygon measure below has
		/// no containment test.
		/// </summary>
		internal static double Distance(vAxE rect, nhmK orientedRect)
		{
			if (IsAxisParallel(orientedRect))
			{
				return rect.GjNp(GetAxisParallelBounds(orientedRect));
			}
			if (nhmK.YhmL(orientedRect, rect, 0.001))
			{
				return 0.0;
			}
			return Distance(rect, nhmK.uhmC(orientedRect));
		}

		internal static double Distance(nhmK orientedRect, AA4F segment)
		{
			// Treats corners 0 to 3 as a closed ring, so uhmC must return at least four corners.
			fhpl[] corners = nhmK.uhmC(orientedRect);
			return Math.Min(Math.Min(Math.Min(Distance(new AA4F(corners[0], corners[1]), segment), Distance(new AA4F(corners[1], corners[2]), segment)), Distance(new AA4F(corners[2], corners[3]), segment)), Distance(new AA4F(corners[3], corners[0]), segment));
		}

		/// <summary>
		/// Reorders the arguments because PointSegmentDistance takes both x values before both y
		/// values. The endpoint minimum equals the gap only for segments that do not cross.
		/// </summary>
		private static double SegmentDistance(double x1, double y1, double x2, double y2, double x3, double y3, double x4, double y4)
		{
			return Math.Min(Math.Min(Math.Min(PointSegmentDistance(x1, x2, y1, y2, x3, y3), PointSegmentDistance(x1, x2, y1, y2, x4, y4)), PointSegmentDistance(x3, x4, y3, y4, x1, y1)), PointSegmentDistance(x3, x4, y3, y4, x2, y2));
		}

		private static double Distance(AA4F first, AA4F second)
		{
			// When the segments do not intersect, the closest pair includes an endpoint, so the
			// four endpoint distances suffice.
			if (AA4F.NA4E(first, second) != null)
			{
				return 0.0;
			}
			return Math.Min(Math.Min(Math.Min(Distance(first, second.mjxT), Distance(first, second.djx6)), Distance(second, first.mjxT)), Distance(second, first.djx6));
		}

		private static double Distance(vAxE rect, fhpl[] polygon)
		{
			double right = rect.BAxN + rect.Width;
			double bottom = rect.cAx7 + rect.Height;
			double minDistance = double.MaxValue;
			int i = 0;
			// The modulo closes the ring with the last-to-first edge, and an empty array returns
			// double.MaxValue.
			while (i < polygon.Length)
			{
				fhpl start = polygon[i];
				fhpl end = polygon[(i + 1) % polygon.Length];
				minDistance = Math.Min(minDistance, SegmentDistance(start.rhp3, start.LhpO, end.rhp3, end.LhpO, rect.BAxN, rect.cAx7, rect.BAxN, bottom));
				minDistance = Math.Min(minDistance, SegmentDistance(start.rhp3, start.LhpO, end.rhp3, end.LhpO, right, rect.cAx7, right, bottom));
				minDistance = Math.Min(minDistance, SegmentDistance(start.rhp3, start.LhpO, end.rhp3, end.LhpO, rect.BAxN, rect.cAx7, right, rect.cAx7));
				minDistance = Math.Min(minDistance, SegmentDistance(start.rhp3, start.LhpO, end.rhp3, end.LhpO, rect.BAxN, bottom, right, bottom));
				i++;
			}
			return minDistance;
		}

		internal static double Distance(nhmK orientedRect, fhpl point)
		{
			if (!IsAxisParallel(orientedRect))
			{
				if (nhmK.Yhmn(orientedRect, point, 0.001))
				{
					return 0.0;
				}
				fhpl[] corners = nhmK.uhmC(orientedRect);
				double minDistance = double.MaxValue;
				int i = 0;
				while (i < corners.Length)
				{
					fhpl start = corners[i];
					fhpl end = corners[(i + 1) % corners.Length];
					minDistance = Math.Min(minDistance, PointSegmentDistance(start.rhp3, end.rhp3, start.LhpO, end.LhpO, point.rhp3, point.LhpO));
					i++;
				}
				return minDistance;
			}
			return Distance(GetAxisParallelBounds(orientedRect), point);
		}

		private static double Distance(vAxE rect, fhpl point)
		{
			if (rect.SjbO(point))
			{
				return 0.0;
			}
			return Math.Min(Math.Min(Math.Min(Math.Min(double.MaxValue, PointSegmentDistance(rect.BAxN, rect.BAxN, rect.cAx7, rect.cAx7 + rect.Height, point.rhp3, point.LhpO)), PointSegmentDistance(rect.BAxN + rect.Width, rect.BAxN + rect.Width, rect.cAx7, rect.cAx7 + rect.Height, point.rhp3, point.LhpO)), PointSegmentDistance(rect.BAxN, rect.BAxN + rect.Width, rect.cAx7, rect.cAx7, point.rhp3, point.LhpO)), PointSegmentDistance(rect.BAxN, rect.BAxN + rect.Width, rect.cAx7 + rect.Height, rect.cAx7 + rect.Height, point.rhp3, point.LhpO));
		}

		internal static double PointSegmentDistance(double x1, double x2, double y1, double y2, double px, double py)
		{
			x2 -= x1;
			y2 -= y1;
			px -= x1;
			py -= y1;
			double projected = 0.0;
			double dot = px * x2 + py * y2;
			// A non-positive dot product puts the point behind the start, so the distance to the
			// start is used; this also handles a zero-length segment without dividing. Otherwise
			// the vector is turned to run from the point to the end, and past the end that length
			// is used.
			if (dot > 0.0)
			{
				px = x2 - px;
				py = y2 - py;
				dot = px * x2 + py * y2;
				if (dot <= 0.0)
				{
					projected = 0.0;
				}
				else
				{
					// Example: for segment (0,0)-(4,0) and point (1,3), the second dot is 12, so
					// projected is 144/16 = 9 and squared is 18 - 9 = 9, giving 3.
					projected = dot * dot / (x2 * x2 + y2 * y2);
				}
			}
			double squared = px * px + py * py - projected;
			// Rounding can make this slightly negative, and clamping keeps Math.Sqrt from
			// returning NaN.
			if (squared < 0.0)
			{
				return 0.0;
			}
			return Math.Sqrt(squared);
		}

		internal static double Distance(AA4F segment, fhpl point)
		{
			// Serves as the base case for the segment-to-segment distance.
			return PointSegmentDistance(segment.mjxT.rhp3, segment.djx6.rhp3, segment.mjxT.LhpO, segment.djx6.LhpO, point.X, point.Y);
		}
	}
}
