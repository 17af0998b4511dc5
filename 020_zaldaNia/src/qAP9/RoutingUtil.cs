/*
 * Builds one zh1E area for each of the four sides of an nhmK node. When isTrivial holds, the area
 * is a single flat span taken from the bounds Oje4. Otherwise SideInfo finds the extreme corners
 * of nhmK.uhmC(node). The side's span runs between the two corners that flank it, with WY6D adding
 * two sloped pieces that meet at the extreme corner of that side. Left and right areas run their
 * span along LhpO rather than rhp3, so their slopes pass through reciprocal.
 */
namespace qAP9
{
	using System;

	internal class RoutingUtil
	{
		private RoutingUtil()
		{
		}

		internal static zh1E topRoutingArea(nhmK node)
		{
			if (isTrivial(node))
			{
				vAxE bounds = node.Oje4;
				return new zh1E(bounds.X, bounds.X + bounds.Width, bounds.Y);
			}
			SideInfo info = new SideInfo(node);
			fhpl left = info.Leftmost;
			fhpl right = info.Rightmost;
			fhpl top = info.Topmost;
			// The base level is the larger LhpO of the two flanking corners. Each WY6D piece
			// starts at one extreme corner and uses the slope to the next one.
			zh1E area = new zh1E(left.rhp3, right.rhp3, Math.Max(left.LhpO, right.LhpO));
			area.WY6D(left.rhp3, top.rhp3, left.LhpO, slope(left, top));
			area.WY6D(top.rhp3, right.rhp3, top.LhpO, slope(top, right));
			return area;
		}

		internal static zh1E leftRoutingArea(nhmK node)
		{
			if (isTrivial(node))
			{
				vAxE bounds = node.Oje4;
				return new zh1E(bounds.Y, bounds.Y + bounds.Height, bounds.X);
			}
			SideInfo info = new SideInfo(node);
			fhpl left = info.Leftmost;
			fhpl bottom = info.Bottommost;
			fhpl top = info.Topmost;
			zh1E area = new zh1E(top.LhpO, bottom.LhpO, Math.Max(top.rhp3, bottom.rhp3));
			// slope measures change in LhpO per rhp3, but this span runs along LhpO, so the value
			// is inverted.
			area.WY6D(top.LhpO, left.LhpO, top.rhp3, reciprocal(slope(top, left)));
			area.WY6D(left.LhpO, bottom.LhpO, left.rhp3, reciprocal(slope(left, bottom)));
			return area;
		}

		internal static zh1E rightRoutingArea(nhmK node)
		{
			if (isTrivial(node))
			{
				vAxE bounds = node.Oje4;
				return new zh1E(bounds.Y, bounds.Y + bounds.Height, bounds.X + bounds.Width);
			}
			SideInfo info = new SideInfo(node);
			fhpl right = info.Rightmost;
			fhpl bottom = info.Bottommost;
			fhpl top = info.Topmost;
			zh1E area = new zh1E(top.LhpO, bottom.LhpO, Math.Min(top.rhp3, bottom.rhp3));
			area.WY6D(top.LhpO, right.LhpO, top.rhp3, reciprocal(slope(top, right)));
			area.WY6D(right.LhpO, bottom.LhpO, right.rhp3, reciprocal(slope(right, bottom)));
			return area;
		}

		/// <summary>
		/// 0 and double.MaxValue stand for flat and vertical, so each maps to the other. Any other
		/// value is inverted, so 2 becomes 0.5.
		/// </summary>
		private static double reciprocal(double d)
		{
			if (d == 0d)
			{
				return double.MaxValue;
			}
			if (d == double.MaxValue)
			{
				return 0d;
			}
			return 1d / d;
		}

		internal static zh1E bottomRoutingArea(nhmK node)
		{
			if (isTrivial(node))
			{
				vAxE bounds = node.Oje4;
				return new zh1E(bounds.X, bounds.X + bounds.Width, bounds.Y + bounds.Height);
			}
			SideInfo info = new SideInfo(node);
			fhpl left = info.Leftmost;
			fhpl right = info.Rightmost;
			fhpl bottom = info.Bottommost;
			zh1E area = new zh1E(left.rhp3, right.rhp3, Math.Min(left.LhpO, right.LhpO));
			area.WY6D(left.rhp3, bottom.rhp3, left.LhpO, slope(left, bottom));
			area.WY6D(bottom.rhp3, right.rhp3, bottom.LhpO, slope(bottom, right));
			return area;
		}

		/// <summary>
		/// A node with zero Vj2V or zero Aj2A, or an orthogonal one, takes the flat span from its
		/// bounds.
		/// </summary>
		private static bool isTrivial(nhmK node)
		{
			if (isOrthogonal(node))
			{
				return true;
			}
			if (node.Vj2V == 0d)
			{
				return true;
			}
			return node.Aj2A == 0d;
		}

		/// <summary>
		/// Equal LhpO is tested first, so two coincident points give 0. Equal rhp3 returns the
		/// double.MaxValue sentinel instead of dividing by nearly zero. From (0, 0) to (4, 2) the
		/// result is 2 / 4 = 0.5.
		/// </summary>
		private static double slope(fhpl from, fhpl to)
		{
			if (almostEqual(from.LhpO, to.LhpO))
			{
				return 0d;
			}
			if (almostEqual(from.rhp3, to.rhp3))
			{
				return double.MaxValue;
			}
			return (to.LhpO - from.LhpO) / (to.rhp3 - from.rhp3);
		}

		private static bool almostEqual(double first, double second)
		{
			return Math.Abs(first - second) < 0.001;
		}

		/// <summary>
		/// True only when one of the two values is within 0.001 of 0 and the other is within 0.001
		/// of ±1.
		/// </summary>
		private static bool isOrthogonal(nhmK node)
		{
			double cos = node.BYvb();
			double sin = node.lYvM();
			if (almostEqual(cos, 0d) && (almostEqual(sin, 1d) || almostEqual(sin, -1d)))
			{
				return true;
			}
			if (!almostEqual(sin, 0d))
			{
				return false;
			}
			return almostEqual(cos, 1d) || almostEqual(cos, -1d);
		}

		private class SideInfo
		{
			private fhpl topmostPoint;

			private fhpl bottommostPoint;

			private fhpl leftmostPoint;

			private fhpl rightmostPoint;

			/// <summary>
			/// corners[0] seeds all four extremes, so uhmC must return at least one point. The
			/// comparisons are strict, so on ties the earlier corner is kept.
			/// </summary>
			internal SideInfo(nhmK node)
			{
				fhpl[] corners = nhmK.uhmC(node);
				topmostPoint = corners[0];
				bottommostPoint = corners[0];
				leftmostPoint = corners[0];
				rightmostPoint = corners[0];
				for (int i = 1; i < corners.Length; i++)
				{
					fhpl point = corners[i];
					if (point.LhpO > bottommostPoint.LhpO)
					{
						bottommostPoint = point;
					}
					else if (point.LhpO < topmostPoint.LhpO)
					{
						topmostPoint = point;
					}
					if (point.rhp3 < leftmostPoint.rhp3)
					{
						leftmostPoint = point;
					}
					else if (point.rhp3 > rightmostPoint.rhp3)
					{
						rightmostPoint = point;
					}
				}
			}

			public virtual fhpl Topmost
			{
				get { return topmostPoint; }
			}

			public virtual fhpl Bottommost
			{
				get { return bottommostPoint; }
			}

			public virtual fhpl Leftmost
			{
				get { return leftmostPoint; }
			}

			public virtual fhpl Rightmost
			{
				get { return rightmostPoint; }
			}
		}
	}
}
