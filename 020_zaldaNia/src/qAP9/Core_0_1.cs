/*
 * Computes shortest Euclidean distances between points, segments, axis-aligned rectangles (vAxE)
 * and oriented rectangles (nhmK), and builds item collections for graph edges. An oriented
 * rectangle whose BYvb/lYvM pair is (0,±1) or (±1,0) is converted to a vAxE; otherwise it is
 * handled as its corner polygon from nhmK.uhmC. Overlap or containment tests with tolerance 0.001
 * return zero before any edge-by-edge search. Every edge search ends in PointToSegmentDistance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using zaldaNia.Algorithms;

namespace qAP9
{
	internal sealed class GeometryDistances
	{
		private GeometryDistances()
		{
		}

		/// <summary>
		/// Returns true only for the exact pairs (0,-1), (0,1), (-1,0) and (1,0); a slightly
		/// rotated pair such as (0.0001,-1) falls through to the polygon path.
		/// </summary>
		private static bool IsAxisAligned(nhmK rectangle)
		{
			if (rectangle.BYvb() == 0.0 && rectangle.lYvM() == -1.0)
			{
				return true;
			}
			if (rectangle.BYvb() == 0.0 && rectangle.lYvM() == 1.0)
			{
				return true;
			}
			if (rectangle.BYvb() == -1.0 && rectangle.lYvM() == 0.0)
			{
				return true;
			}
			if (rectangle.BYvb() != 1.0)
			{
				return false;
			}
			return rectangle.lYvM() == 0.0;
		}

		/// <summary>
		/// Shifts the anchor qYv6/QYvB by Aj2A or Vj2V, depending on the case, and swaps the two
		/// extents when BYvb is nonzero. It returns null for any other pair, so callers test
		/// IsAxisAligned first.
		/// </summary>
		private static vAxE ToRectangle(nhmK rectangle)
		{
			if (rectangle.BYvb() == 0.0 && rectangle.lYvM() == -1.0)
			{
				return new vAxE(rectangle.qYv6(), rectangle.QYvB() - rectangle.Vj2V, rectangle.Aj2A, rectangle.Vj2V);
			}
			if (rectangle.BYvb() == 0.0 && rectangle.lYvM() == 1.0)
			{
				return new vAxE(rectangle.qYv6() - rectangle.Aj2A, rectangle.QYvB(), rectangle.Aj2A, rectangle.Vj2V);
			}
			if (rectangle.BYvb() == 1.0 && rectangle.lYvM() == 0.0)
			{
				return new vAxE(rectangle.qYv6(), rectangle.QYvB(), rectangle.Vj2V, rectangle.Aj2A);
			}
			if (rectangle.BYvb() == -1.0 && rectangle.lYvM() == 0.0)
			{
				return new vAxE(rectangle.qYv6() - rectangle.Vj2V, rectangle.QYvB() - rectangle.Aj2A, rectangle.Vj2V, rectangle.Aj2A);
			}
			return null;
		}

		/// <summary>
		/// When the rectangles do not overlap, the result is the minimum over the oriented
		/// rectangle's corner polygon.
		/// </summary>
		internal static double Distance(vAxE rectangle, nhmK orientedRectangle)
		{
			if (IsAxisAligned(orientedRectangle))
			{
				return rectangle.GjNp(ToRectangle(orientedRectangle));
			}
			if (nhmK.YhmL(orientedRectangle, rectangle, 0.001))
			{
				return 0.0;
			}
			return Distance(rectangle, nhmK.uhmC(orientedRectangle));
		}

		/// <summary>
		/// Assumes uhmC yields at least four corners and closes the outline with the edge from
		/// corner 3 back to corner 0.
		/// </summary>
		internal static double Distance(nhmK orientedRectangle, AA4F segment)
		{
			fhpl[] corners = nhmK.uhmC(orientedRectangle);
			return Math.Min(Math.Min(Math.Min(Distance(new AA4F(corners[0], corners[1]), segment), Distance(new AA4F(corners[1], corners[2]), segment)), Distance(new AA4F(corners[2], corners[3]), segment)), Distance(new AA4F(corners[3], corners[0]), segment));
		}

		/// <summary>
		/// Compares only the four endpoint-to-other-segment distances, so crossing segments are not
		/// reported as zero here. In this class it is reached only after the overlap test in
		/// Distance(vAxE, nhmK) has returned false.
		/// </summary>
		private static double SegmentsDistance(double x1, double y1, double x2, double y2, double x3, double y3, double x4, double y4)
		{
			return Math.Min(Math.Min(Math.Min(PointToSegmentDistance(x1, x2, y1, y2, x3, y3), PointToSegmentDistance(x1, x2, y1, y2, x4, y4)), PointToSegmentDistance(x3, x4, y3, y4, x1, y1)), PointToSegmentDistance(x3, x4, y3, y4, x2, y2));
		}

		/// <summary>
		/// A non-null NA4E result means the segments touch, so the distance is zero. Otherwise the
		/// minimum lies at an endpoint of one of the two segments.
		/// </summary>
		private static double Distance(AA4F first, AA4F second)
		{
			if (AA4F.NA4E(first, second) != null)
			{
				return 0.0;
			}
			return Math.Min(Math.Min(Math.Min(Distance(first, second.mjxT), Distance(first, second.djx6)), Distance(second, first.mjxT)), Distance(second, first.djx6));
		}

		/// <summary>
		/// The modulo closes the polygon by pairing the last vertex with the first. Each polygon
		/// edge is tested against the left, right, bottom and top sides. An empty array returns
		/// double.MaxValue.
		/// </summary>
		private static double Distance(vAxE rectangle, fhpl[] polygon)
		{
			double maxX = rectangle.BAxN + rectangle.Width;
			double maxY = rectangle.cAx7 + rectangle.Height;
			double result = double.MaxValue;
			for (int i = 0; i < polygon.Length; i++)
			{
				fhpl start = polygon[i];
				fhpl end = polygon[(i + 1) % polygon.Length];
				result = Math.Min(result, SegmentsDistance(start.rhp3, start.LhpO, end.rhp3, end.LhpO, rectangle.BAxN, rectangle.cAx7, rectangle.BAxN, maxY));
				result = Math.Min(result, SegmentsDistance(start.rhp3, start.LhpO, end.rhp3, end.LhpO, maxX, rectangle.cAx7, maxX, maxY));
				result = Math.Min(result, SegmentsDistance(start.rhp3, start.LhpO, end.rhp3, end.LhpO, rectangle.BAxN, rectangle.cAx7, maxX, rectangle.cAx7));
				result = Math.Min(result, SegmentsDistance(start.rhp3, start.LhpO, end.rhp3, end.LhpO, rectangle.BAxN, maxY, maxX, maxY));
			}
			return result;
		}

		/// <summary>
		/// Non-aligned rectangles return zero when Yhmn reports the point inside. Otherwise the
		/// result is the nearest of the corner edges.
		/// </summary>
		internal static double Distance(nhmK orientedRectangle, fhpl point)
		{
			if (IsAxisAligned(orientedRectangle))
			{
				return Distance(ToRectangle(orientedRectangle), point);
			}
			if (nhmK.Yhmn(orientedRectangle, point, 0.001))
			{
				return 0.0;
			}
			fhpl[] corners = nhmK.uhmC(orientedRectangle);
			double result = double.MaxValue;
			for (int i = 0; i < corners.Length; i++)
			{
				fhpl start = corners[i];
				fhpl end = corners[(i + 1) % corners.Length];
				result = Math.Min(result, PointToSegmentDistance(start.rhp3, end.rhp3, start.LhpO, end.LhpO, point.rhp3, point.LhpO));
			}
			return result;
		}

		/// <summary>
		/// Returns zero when SjbO accepts the point; otherwise takes the nearest of the four sides.
		/// </summary>
		private static double Distance(vAxE rectangle, fhpl point)
		{
			if (rectangle.SjbO(point))
			{
				return 0.0;
			}
			return Math.Min(Math.Min(Math.Min(Math.Min(double.MaxValue, PointToSegmentDistance(rectangle.BAxN, rectangle.BAxN, rectangle.cAx7, rectangle.cAx7 + rectangle.Height, point.rhp3, point.LhpO)), PointToSegmentDistance(rectangle.BAxN + rectangle.Width, rectangle.BAxN + rectangle.Width, rectangle.cAx7, rectangle.cAx7 + rectangle.Height, point.rhp3, point.LhpO)), PointToSegmentDistance(rectangle.BAxN, rectangle.BAxN + rectangle.Width, rectangle.cAx7, rectangle.cAx7, point.rhp3, point.LhpO)), PointToSegmentDistance(rectangle.BAxN, rectangle.BAxN + rectangle.Width, rectangle.cAx7 + rectangle.Height, rectangle.cAx7 + rectangle.Height, point.rhp3, point.LhpO));
		}

		/// <summary>
		/// Coordinates arrive as x1, x2, y1, y2, not as point pairs. Example: segment (0,0)-(4,0)
		/// and point (2,3) give D=(4,0) and P=(2,3), with dot 8. P then becomes (2,-3) with dot 8,
		/// and the projection squared is 64/16=4. The result is sqrt(4+9-4)=3.
		/// </summary>
		internal static double PointToSegmentDistance(double x1, double x2, double y1, double y2, double px, double py)
		{
			x2 -= x1;
			y2 -= y1;
			px -= x1;
			py -= y1;
			double projectionSquared = 0.0;
			double dot = px * x2 + py * y2;
			// A non-positive dot means the point lies behind the start, so the distance to the
			// start is used. A zero-length segment also lands here, which avoids dividing by zero.
			if (dot > 0.0)
			{
				px = x2 - px;
				py = y2 - py;
				dot = px * x2 + py * y2;
				// The point lies past the end, so the distance is the length of D-P.
				if (dot <= 0.0)
				{
					projectionSquared = 0.0;
				}
				else
				{
					projectionSquared = dot * dot / (x2 * x2 + y2 * y2);
				}
			}
			double distanceSquared = px * px + py * py - projectionSquared;
			// Rounding can leave a tiny negative value for points on the line, which is clamped
			// before Math.Sqrt.
			if (distanceSquared < 0.0)
			{
				return 0.0;
			}
			return Math.Sqrt(distanceSquared);
		}

		/// <summary>
		/// Unpacks the endpoints into the x1, x2, y1, y2 order that PointToSegmentDistance expects.
		/// </summary>
		internal static double Distance(AA4F segment, fhpl point)
		{
			double startX = segment.mjxT.rhp3;
			double endX = segment.djx6.rhp3;
			double startY = segment.mjxT.LhpO;
			double endY = segment.djx6.LhpO;
			double x = point.X;
			double y = point.Y;
			return PointToSegmentDistance(startX, endX, startY, endY, x, y);
		}
	}

	internal static class EdgeItemCollections
	{
		/// <summary>
		/// Returns null when there is no provider or when mqfE.a yields null. Otherwise it wraps
		/// the sequence in an Lqf3.
		/// </summary>
		internal static ICollection<object> Collect(Edge edge, IDataProvider provider)
		{
			if (provider != null)
			{
				IEnumerable enumerable = mqfE.a(provider.Get(edge));
				if (enumerable != null)
				{
					return new Lqf3(enumerable);
				}
			}
			return null;
		}

		/// <summary>
		/// Returns the collection unchanged when source is null. Otherwise it creates the
		/// collection when it is null, so callers must keep the returned reference.
		/// </summary>
		internal static ICollection<object> AddItem(LqyC graph, Edge edge, Jlly source, ICollection<object> items, bool atSource)
		{
			if (source != null)
			{
				LllN item = LllN.Olld(source);
				// Re-creates the item at the edge's source or target point, chosen by atSource,
				// keeping WjI7 from the first item.
				if (source.VjIt())
				{
					fhpl fhpl = ((!atSource) ? graph.Pj2h(edge).TargetPoint : graph.Pj2h(edge).SourcePoint);
					fhpl fhpl2 = fhpl;
					item = LllN.nllc(fhpl2.rhp3, fhpl2.LhpO, item.WjI7(), 0.0);
				}
				if (items == null)
				{
					items = new Lqf3(1);
				}
				items.Add(item);
			}
			return items;
		}
	}
}
