/*
 * Measures how much label boxes overlap each other, a rectangle or a line segment, as a score
 * where 1 means containment or identity. Boxes whose up vector is one of the four axis directions
 * are turned into plain rectangles and handled with simple interval arithmetic. Other boxes go
 * through a general path: their corners are intersected edge by edge, the resulting points are
 * ordered by angle around their centroid, and the shoelace formula gives the shared area. Line
 * scores blend how centred and how long the segment's part inside the box is. Two static scratch
 * objects, currentBounds and cornerBuffer, are overwritten by each load, so callers copy values
 * out before loading again.
 */
using System.Collections.Generic;

namespace qAP9
{
	internal class OverlapCalculator
    {
		/// <summary>
		/// Orders points by angle around the centroid of the array it was built from, so the
		/// intersection polygon's vertices come out in boundary order.
		/// </summary>
		private class AngleComparer : IComparer<object>
		{
			private fhpl center;

			internal AngleComparer(fhpl[] points)
			{
				double sumX = 0, sumY = 0;
				for (int index = 0; index < points.Length; index++)
				{
					sumX += points[index].X;
					sumY += points[index].Y;
				}
				center = new fhpl(sumX / points.Length, sumY / points.Length);
			}

			public int Compare(object first, object second)
			{
				fhpl p = (fhpl) first;
				fhpl q = (fhpl) second;
				double dx1 = center.X - p.X;
				double dy1 = center.Y - p.Y;
				double dx2 = center.X - q.X;
				double dy2 = center.Y - q.Y;
				// The angle is taken against the vector (0, -1) from the point towards the centre;
				// acos alone only gives 0 to pi.
				double cos1 = -dy1 / System.Math.Sqrt(dx1 * dx1 + dy1 * dy1);
				double cos2 = -dy2 / System.Math.Sqrt(dx2 * dx2 + dy2 * dy2);
				double angle1 = System.Math.Acos(cos1);
				double angle2 = System.Math.Acos(cos2);
				// With reference (0, -1), IsLeftTurn reduces to dx > 0; otherwise the angle is
				// mirrored to 2π minus it, giving a full 0 to 2π range.
				if (!IsLeftTurn(0, -1, dx1, dy1))
				{
					angle1 = 2 * System.Math.PI - angle1;
				}
				if (!IsLeftTurn(0, -1, dx2, dy2))
				{
					angle2 = 2 * System.Math.PI - angle2;
				}
				if (angle1 < angle2)
				{
					return -1;
				}
				if (angle1 > angle2)
				{
					return 1;
				}
				else
				{
					return 0;
				}
			}
		}

		private sealed class Bounds
		{
			public Bounds(double x, double y, double width, double height)
			{
				X = x;
				Y = y;
				Width = width;
				Height = height;
			}

			internal double X;

			internal double Y;

			internal double Width;

			internal double Height;
		}

		/// <summary>
		/// Shared scratch filled by LoadAxisParallelBounds; its values stay valid only until the
		/// next load.
		/// </summary>
		private static readonly Bounds currentBounds = new Bounds(0, 0, 0, 0);

		private static readonly double[] cornerBuffer = new double[8];

		private OverlapCalculator()
		{
		}

		/// <summary>
		/// Converts a box with one of four axis-aligned up vectors into X, Y, Width, Height. For up
		/// (0, -1) the anchor is the lower-left corner, so Y is anchor Y minus Vj2V. For horizontal
		/// up vectors Aj2A and Vj2V swap roles. Any other up vector leaves currentBounds unchanged,
		/// so callers check IsAxisParallel first.
		/// </summary>
		private static void LoadAxisParallelBounds(nhmK box)
		{
			if (box.BYvb() == 0.0 && box.lYvM() == -1.0)
			{
				currentBounds.X = box.qYv6();
				currentBounds.Y = box.QYvB() - box.Vj2V;
				currentBounds.Height = box.Vj2V;
				currentBounds.Width = box.Aj2A;
			}
			else if (box.BYvb() == 0.0 && box.lYvM() == 1.0)
			{
				currentBounds.X = box.qYv6() - box.Aj2A;
				currentBounds.Y = box.QYvB();
				currentBounds.Height = box.Vj2V;
				currentBounds.Width = box.Aj2A;
			}
			else if (box.BYvb() == 1.0 && box.lYvM() == 0.0)
			{
				currentBounds.X = box.qYv6();
				currentBounds.Y = box.QYvB();
				currentBounds.Height = box.Aj2A;
				currentBounds.Width = box.Vj2V;
			}
			else if (box.BYvb() == -1.0 && box.lYvM() == 0.0)
			{
				currentBounds.X = box.qYv6() - box.Vj2V;
				currentBounds.Y = box.QYvB() - box.Aj2A;
				currentBounds.Height = box.Aj2A;
				currentBounds.Width = box.Vj2V;
			}
		}

		private static bool IsAxisParallel(nhmK box)
		{
			return box.BYvb() == 0.0 && box.lYvM() == -1.0 || (box.BYvb() == 0.0 && box.lYvM() == 1.0 || (box.BYvb() == -1.0 && box.lYvM() == 0.0 || box.BYvb() == 1.0 && box.lYvM() == 0.0));
		}

		/// <summary>
		/// The result is the shared area divided by the smaller box's area, i.e. the larger of the
		/// two ratios: areas 100 and 400 sharing 50 give max(0.5, 0.125) = 0.5.
		/// </summary>
		internal static double CalculateOverlap(nhmK first, nhmK second)
		{
			if (IsAxisParallel(first) && IsAxisParallel(second))
			{
				// The first box's values are copied into locals because loading the second box
				// overwrites currentBounds.
				LoadAxisParallelBounds(first);
				double x = currentBounds.X;
				double y = currentBounds.Y;
				double width = currentBounds.Width;
				double height = currentBounds.Height;
				LoadAxisParallelBounds(second);
				return CalculateRectangleOverlap(x, y, width, height, currentBounds.X, currentBounds.Y, currentBounds.Width, currentBounds.Height);
			}

			// Containment either way or equality counts as full overlap, skipping the polygon
			// work.
			if (nhmK.Jhma(first, second, 0.001))
			{
				return 1;
			}

			if (nhmK.Jhma(second, first, 0.001))
			{
				return 1;
			}

			if (second.Equals(first))
			{
				return 1;
			}

			fhpl[] polygon = GetIntersectionPolygon(first, second);
			if (polygon == null)
			{
				return 0;
			}
		
			double area = 0;
			for (int index = 0; index < polygon.Length; ++index)
			{
				// Shoelace sum; it is valid because GetIntersectionPolygon returns the vertices
				// sorted around their centroid.
				int next = (index + 1) % polygon.Length;
				area += (polygon[index].X + polygon[next].X) * (polygon[next].Y - polygon[index].Y);
			}
			area = System.Math.Abs(area * 0.5);
			double firstRatio = area / (first.Aj2A * first.Vj2V);
			double secondRatio = area / (second.Aj2A * second.Vj2V);
			return System.Math.Max(firstRatio, secondRatio);
		}

		internal static double CalculateOverlap(nhmK box, vAxE rectangle)
		{
			return CalculateOverlap(box, new nhmK(rectangle));
		}

		/// <summary>
		/// Returns 1 when either rectangle holds both corners of the other, or they are identical;
		/// otherwise the shared area over the smaller area. E.g. (0,0,10,10) and (5,5,10,10) share
		/// 5 by 5 = 25, giving 25/100 = 0.25.
		/// </summary>
		private static double CalculateRectangleOverlap(double x1, double y1, double width1, double height1, double x2, double y2, double width2, double height2)
		{
			if (vAxE.fAxe(x1, y1, width1, height1, x2, y2, false) && vAxE.fAxe(x1, y1, width1, height1, x2 + width2, y2 + height2, false))
			{
				return 1;
			}

			if (vAxE.fAxe(x2, y2, width2, height2, x1, y1, false) && vAxE.fAxe(x2, y2, width2, height2, x1 + width1, y1 + height1, false))
			{
				return 1;
			}

			if (x1 == x2 && y1 == y2 && width1 == width2 && height1 == height2)
			{
				return 1;
			}

			if (RectanglesIntersect(x1, y1, width1, height1, x2, y2, width2, height2))
			{
				double left = System.Math.Max(x1, x2);
				double top = System.Math.Max(y1, y2);
				double overlapWidth = System.Math.Min(x1 + width1, x2 + width2) - left;
				double overlapHeight = System.Math.Min(y1 + height1, y2 + height2) - top;
				double overlapArea = overlapWidth * overlapHeight;
				return System.Math.Max(overlapArea / (width1 * height1), overlapArea / (width2 * height2));
			}

			return 0;
		}

		/// <summary>
		/// Uses strict comparisons, so rectangles that only touch along an edge do not intersect
		/// and score 0.
		/// </summary>
		private static bool RectanglesIntersect(double x1, double y1, double width1, double height1, double x2, double y2, double width2, double height2)
		{
			if (!(x1 + width1 > x2))
			{
				return false;
			}
			return y1 + height1 > y2 && (x1 < x2 + width2 && y1 < y2 + height2);
		}

		/// <summary>
		/// Collects every crossing of the 4 by 4 edge pairs plus each corner of one box lying
		/// inside the other. No points means no overlap and returns null. The points are then
		/// sorted by AngleComparer so they form the polygon outline.
		/// </summary>
		private static fhpl[] GetIntersectionPolygon(nhmK first, nhmK second)
		{
			double[] firstCorners = nhmK.qhmr(first);
			double[] secondCorners = nhmK.qhmr(second);
			qqOh points = new qqOh();
			for (int i = 0; i < 8; i += 2)
			{
				double startX = firstCorners[i];
				double startY = firstCorners[i + 1];
				double endX = firstCorners[(i + 2) % 8];
				double endY = firstCorners[(i + 3) % 8];
				for (int j = 0; j < 8; j += 2)
				{
					double otherStartX = secondCorners[j];
					double otherStartY = secondCorners[j + 1];
					fhpl intersection = IntersectSegments(startX, startY, endX, endY, otherStartX, otherStartY, secondCorners[(j + 2) % 8], secondCorners[(j + 3) % 8]);
					if (intersection != null)
					{
						points.Add(intersection);
					}
				}
			}
			for (int i = 0; i < 8; i += 2)
			{
				if (nhmK.Whms(first, secondCorners[i], secondCorners[i + 1], 0.001))
				{
					points.Add(new fhpl(secondCorners[i], secondCorners[i + 1]));
				}
				if (nhmK.Whms(second, firstCorners[i], firstCorners[i + 1], 0.001))
				{
					points.Add(new fhpl(firstCorners[i], firstCorners[i + 1]));
				}
			}
			if (points.kqOp())
			{
				return null;
			}
			fhpl[] result = new fhpl[points.Count];
			int index = 0;
			WVYw cursor = points.Cursor();
			while (cursor.vj5N())
			{
				result[index++] = (fhpl) cursor.sj55;
				cursor.fj57();
			}
			Mqfm.a(result, new AngleComparer(result));
			return result;
		}

		/// <summary>
		/// Sign of the cross product's z component: true when the second vector is
		/// counter-clockwise of the first.
		/// </summary>
		public static bool IsLeftTurn(double x1, double y1, double x2, double y2)
		{
			return x1 * y2 - y1 * x2 > 0;
		}

		/// <summary>
		/// Scores a segment against a box as (3 × centreRatio + lengthRatio) / 4, weighting
		/// closeness to the centre three times the covered length. A box the segment misses scores
		/// 0; a zero-size box it touches scores 1.
		/// </summary>
		internal static double CalculateLineOverlap(nhmK box, AA4F line)
		{
			if (IsAxisParallel(box))
			{
				LoadAxisParallelBounds(box);
				return CalculateLineRectangleOverlap(currentBounds.X, currentBounds.Y, currentBounds.Width, currentBounds.Height, line.mjxT.X, line.mjxT.Y, line.djx6.X, line.djx6.Y);
			}
			if (!nhmK.dhmD(box, line, 0.001))
			{
				return 0;
			}
			double width = box.Aj2A;
			double height = box.Vj2V;
			if (width == 0 && height == 0)
			{
				return 1;
			}
			fhpl center = box.NYl1;
			// Distance from the centre to the anchor corner, i.e. half the diagonal, used to
			// normalise centreRatio.
			double centerDistance = Distance(center.X, center.Y, box.qYv6(), box.QYvB());
			double diagonal = System.Math.Sqrt(width * width + height * height);
			double startY = line.mjxT.Y;
			double startX = line.mjxT.X;
			double endX = line.djx6.X;
			double endY = line.djx6.Y;
			GetCorners(box, cornerBuffer);
			fhpl[] intersections = GetIntersections(cornerBuffer, startX, startY, endX, endY);
			double x1;
			double y1;
			double x2;
			double y2;
			// No boundary crossing with a touching segment means the whole segment is used; two
			// crossings bound the inside part; one crossing is paired with whichever endpoint lies
			// inside.
			if (intersections == null)
			{
				x1 = startX;
				y1 = startY;
				x2 = endX;
				y2 = endY;
			}
			else if (intersections.Length != 1)
			{
				x1 = intersections[0].X;
				y1 = intersections[0].Y;
				x2 = intersections[1].X;
				y2 = intersections[1].Y;
			}
			else
			{
				bool startInside = nhmK.Whms(box, startX, startY, 0.001);
				x1 = startInside ? startX : endX;
				y1 = startInside ? startY : endY;
				x2 = intersections[0].X;
				y2 = intersections[0].Y;
			}
			double lengthRatio = Distance(x1, y1, x2, y2) / diagonal;
			double centerRatio = 1 - nV4N.a(x1, x2, y1, y2, center.X, center.Y) / centerDistance;
			return (3.0 * centerRatio + 1.0 * lengthRatio) / 4.0;
		}

		/// <summary>
		/// Writes the four corners in order: anchor, anchor plus up × height, that plus width along
		/// (-upY, upX), and anchor plus width. For up (0, -1), anchor (0, 10), height 10, width 20:
		/// (0,10), (0,0), (20,0), (20,10).
		/// </summary>
		private static void GetCorners(nhmK box, double[] corners)
		{
			double upX = box.BYvb(), upY = box.lYvM(), height = box.Vj2V, width = box.Aj2A, anchorX = box.qYv6(), anchorY = box.QYvB();
			double topLeftX = anchorX + upX * height, topLeftY = anchorY + upY * height, topRightX = anchorX + upX * height - upY * width, topRightY = anchorY + upY * height + upX * width;
			double bottomRightX = anchorX - upY * width, bottomRightY = anchorY + upX * width;
			corners[0] = anchorX;
			corners[1] = anchorY;
			corners[2] = topLeftX;
			corners[3] = topLeftY;
			corners[4] = topRightX;
			corners[5] = topRightY;
			corners[6] = bottomRightX;
			corners[7] = bottomRightY;
		}

		private static void GetRectangleCorners(double x, double y, double width, double height, double[] corners)
		{
			corners[0] = x;
			corners[1] = y;
			corners[2] = x;
			corners[3] = y + height;
			corners[4] = x + width;
			corners[5] = y + height;
			corners[6] = x + width;
			corners[7] = y;
		}

		/// <summary>
		/// Same scoring as CalculateLineOverlap, on an axis-aligned rectangle given as X, Y, Width,
		/// Height.
		/// </summary>
		private static double CalculateLineRectangleOverlap(double x, double y, double width, double height, double startX, double startY, double endX, double endY)
		{
			if (!AA4F.DA4B(x, y, x + width, y + height, startX, startY, endX, endY))
			{
				return 0;
			}

			if (height == 0 && width == 0)
			{
				return 1;
			}

			double centerX = x + width * 0.5;
			double centerY = y + height * 0.5;
			double centerDistance = Distance(centerX, centerY, x, y);
			double diagonal = System.Math.Sqrt(width * width + height * height);
			GetRectangleCorners(x, y, width, height, cornerBuffer);
			fhpl[] intersections = GetIntersections(cornerBuffer, startX, startY, endX, endY);
			double x1;
			double y1;
			double x2;
			double y2;
			if (intersections == null)
			{
				x1 = startX;
				y1 = startY;
				x2 = endX;
				y2 = endY;
			}
			else if (intersections.Length != 1)
			{
				x1 = intersections[0].X;
				y1 = intersections[0].Y;
				x2 = intersections[1].X;
				y2 = intersections[1].Y;
			}
			else
			{
				bool startInside = vAxE.fAxe(x, y, width, height, startX, startY, false);
				x1 = startInside ? startX : endX;
				y1 = startInside ? startY : endY;
				x2 = intersections[0].X;
				y2 = intersections[0].Y;
			}
			double lengthRatio = Distance(x1, y1, x2, y2) / diagonal;
			double centerRatio = 1 - nV4N.a(x1, x2, y1, y2, centerX, centerY) / centerDistance;
			return (3.0 * centerRatio + 1.0 * lengthRatio) / 4.0;
		}

		private static double Distance(double x1, double y1, double x2, double y2)
		{
			double dx = x1 - x2;
			double dy = y1 - y2;
			return System.Math.Sqrt(dx * dx + dy * dy);
		}

		/// <summary>
		/// Walks the polygon's edges and stops at the second point found. Because IntersectSegments
		/// rejects hits at segment ends, a vertex the segment passes within 0.01 of (checked with a
		/// 0.02-wide square and DA4B) is added as a point instead. Returns null when nothing is
		/// found.
		/// </summary>
		private static fhpl[] GetIntersections(double[] polygon, double startX, double startY, double endX, double endY)
		{
			qqOh points = new qqOh();
			double tolerance = 0.01;
			for (int index = 0; index < polygon.Length; index += 2)
			{
				double x1 = polygon[index];
				double y1 = polygon[index + 1];
				int next = (index + 2) % polygon.Length;
				double x2 = polygon[next];
				double y2 = polygon[next + 1];
				fhpl intersection = IntersectSegments(x1, y1, x2, y2, startX, startY, endX, endY);
				if (intersection != null)
				{
					points.Add(intersection);
				}
				else if (AA4F.DA4B(x1 - tolerance, y1 - tolerance, x1 - tolerance + 2 * tolerance, y1 - tolerance + 2 * tolerance, startX, startY, endX, endY))
				{
					points.Add(new fhpl(x1, y1));
				}
				if (points.Count == 2)
				{
					break;
				}
			}
			if (points.kqOp())
			{
				return null;
			}
			fhpl[] result = new fhpl[points.Count];
			int resultIndex = 0;
			WVYw cursor = points.Cursor();
			while (cursor.vj5N())
			{
				result[resultIndex++] = (fhpl) cursor.sj55;
				cursor.fj57();
			}
			return result;
		}

		/// <summary>
		/// If the second segment is vertical, the two are swapped so any vertical segment is the
		/// first one. Both non-vertical: parallel slopes give null; otherwise the crossing x must
		/// lie strictly inside both x ranges. Otherwise the vertical's x must lie strictly inside
		/// the other's x range, so two vertical segments give null, and the y on the other line
		/// must lie strictly inside the vertical's y range.
		/// </summary>
		private static fhpl IntersectSegments(double x1, double y1, double x2, double y2, double x3, double y3, double x4, double y4)
		{
			bool firstVertical = System.Math.Abs(x1 - x2) < 1e-08;
			bool secondVertical = System.Math.Abs(x3 - x4) < 1e-08;
			if (secondVertical)
			{
				double swapX1 = x1;
				x1 = x3;
				x3 = swapX1;
				double swapY1 = y1;
				y1 = y3;
				y3 = swapY1;
				double swapX2 = x2;
				x2 = x4;
				x4 = swapX2;
				double swapY2 = y2;
				y2 = y4;
				y4 = swapY2;
			}
			if (!(secondVertical | firstVertical))
			{
				double slope1 = GetSlope(x1, y1, x2, y2);
				double slope2 = GetSlope(x3, y3, x4, y4);
				if (slope1 == slope2)
				{
					return null;
				}
				double intercept1 = GetIntercept(x1, y1, x2, y2, slope1);
				double x = (GetIntercept(x3, y3, x4, y4, slope2) - intercept1) / (slope1 - slope2);
				if (!IsBetween(x1, x2, x) || !IsBetween(x3, x4, x))
				{
					return null;
				}
				return new fhpl(x, x * slope1 + intercept1);
			}
			if (!IsBetween(x3, x4, x1))
			{
				return null;
			}
			double slope = GetSlope(x3, y3, x4, y4);
			if (double.IsInfinity(slope) || double.IsNaN(slope))
			{
				return null;
			}
			double intercept = GetIntercept(x3, y3, x4, y4, slope);
			if (double.IsInfinity(intercept) || double.IsNaN(intercept))
			{
				return null;
			}
			double y = intercept + slope * x1;
			if (IsInRange(y1, y2, y))
			{
				return new fhpl(x1, y);
			}
			return null;
		}

		/// <summary>
		/// Strict containment with a 1e-08 margin, so values at or next to either bound are
		/// rejected whichever bound is larger.
		/// </summary>
		private static bool IsBetween(double bound1, double bound2, double value)
		{
			if (bound1 < bound2)
			{
				return value > bound1 + 1e-08 && value < bound2 - 1e-08;
			}
			return value > bound2 + 1e-08 && value < bound1 - 1e-08;
		}

		private static bool IsInRange(double bound1, double bound2, double value)
		{
			if (bound1 < bound2)
			{
				return value > bound1 + 1e-08 && value < bound2 - 1e-08;
			}
			return value > bound2 + 1e-08 && value < bound1 - 1e-08;
		}

		/// <summary>
		/// Vertical segments get MaxValue or MinValue by direction instead of dividing by zero.
		/// </summary>
		private static double GetSlope(double x1, double y1, double x2, double y2)
		{
			if (x1 == x2)
			{
				if (y1 < y2)
				{
					return double.MaxValue;
				}
				else
				{
					return double.MinValue;
				}
			}
			return (y2 - y1) / (x2 - x1);
		}

		private static double GetIntercept(double x1, double y1, double x2, double y2, double slope)
		{
			// No intercept exists for a vertical segment; NaN is what IntersectSegments checks
			// for.
			if (x1 == x2)
			{
				return double.NaN;
			}
			return y1 - x1 * slope;
		}
    }
}
