/*
 * Builds the points of an arc between the angles of the first and last cluster node of a path. The
 * arc lies at a radius between the first node's circle and a neighbouring bound. If the last
 * circle value is smaller than the first, the nodes are swapped first, but the points still run
 * from the original start angle to the original end angle. End angles that are nearly equal give
 * an empty list.
 */
using System;
using System.Collections.Generic;

namespace qAP9
{
	/// <summary>
	/// Creates the points of an arc that leads around the circles of the given cluster nodes.
	/// </summary>
	internal class RadialArcRouter : FAQJ
	{
		public RadialArcRouter()
		{
		}

		/// <summary>
		/// Expects at least two nodes. The given list is reversed in place when the last circle
		/// value is smaller than the first.
		/// </summary>
		public virtual IList<object> sjx5(IList<object> nodes, pAQC[] circles)
		{
			qqOh points = new qqOh();
			ClusterNode first = (ClusterNode)nodes[0];
			ClusterNode second = (ClusterNode)nodes[1];
			ClusterNode last = (ClusterNode)nodes[nodes.Count - 1];
			double firstRadius = circles[first.circleIndex].b();
			double lastRadius = circles[last.circleIndex].b();

			bool reversed = false;
			if (lastRadius < firstRadius)
			{
				reverse(nodes);
				first = (ClusterNode)nodes[0];
				second = (ClusterNode)nodes[1];
				last = (ClusterNode)nodes[nodes.Count - 1];
				firstRadius = circles[first.circleIndex].b();
				reversed = true;
			}
			double startAngle = first.angle;
			double endAngle = last.angle;
			bool differenceOk = Math.Abs(startAngle - endAngle) > 1e-06;
			if (differenceOk)
			{
				double nextRadius;
				int firstCircle = circles[first.circleIndex].a();
				int secondCircle = circles[second.circleIndex].a();
				// If the second node skips a circle, the next circle outward sets the bound. If it
				// is on the next circle, that circle sets the bound. Otherwise half the gap to a
				// neighbouring circle is added.
				if (secondCircle > firstCircle + 1)
				{
					nextRadius = circles[first.circleIndex + 1].b();
				}
				else if (secondCircle == firstCircle + 1)
				{
					nextRadius = circles[second.circleIndex].b();
				}
				else
				{
					double halfGap;
					// The last circle has no outer neighbour, so the half gap is the larger of two
					// values: half the widest auxiliary node on that circle and half the distance
					// to the inner circle.
					if (circles[first.circleIndex].a() == circles.Length - 1)
					{
						double halfWidth = 0;
						for (HhGx u = circles[first.circleIndex].d(); u != null; u = u.ShGg())
						{
							ClusterNode v = (ClusterNode)u.AhGX;
							if (v is AuxiliaryClusterNode)
							{
								AuxiliaryClusterNode w = (AuxiliaryClusterNode)v;
								halfWidth = Math.Max(halfWidth, w.width * 0.5);
							}
						}
						halfGap = Math.Max(halfWidth, (firstRadius - circles[firstCircle - 1].b()) * 0.5);
					}
					else
					{
						halfGap = (circles[firstCircle + 1].b() - firstRadius) * 0.5;
					}
					nextRadius = firstRadius + halfGap;
				}
				// The arc lies halfway to the bound; for example, first 100 and bound 140 give
				// 120.
				double radius = firstRadius + (nextRadius - firstRadius) * 0.5;
				points.Add(qVn3.ul7c.b(radius, (reversed ? endAngle : startAngle)));
				double angle = reversed ? endAngle : startAngle;
				double angleRange = Math.Abs(startAngle - endAngle);
				// One segment per 10 units of arc length, or per 30 above radius 200; for example,
				// range 0.5 at radius 120 gives 6 segments, so 5 inner points plus both ends.
				int segmentCount = gqw7.a(Math.Ceiling(angleRange * radius / (radius > 200 ? 30 : 10)));
				for (int x = 1; x < segmentCount; x++)
				{
					// Steps from the original start angle toward the original end angle, so the
					// step direction flips when the nodes were reversed.
					if (startAngle < endAngle)
					{
						if (reversed)
						{
							angle -= angleRange / segmentCount;
						}
						else
						{
							angle += angleRange / segmentCount;
						}
					}
					else
					{
						if (reversed)
						{
							angle += angleRange / segmentCount;
						}
						else
						{
							angle -= angleRange / segmentCount;
						}
					}
					points.Add(qVn3.ul7c.b(radius, angle));
				}
				points.Add(qVn3.ul7c.b(radius, (reversed ? startAngle : endAngle)));
			}
			return points;
		}

		internal static void reverse(IList<object> list)
		{
			// Lists shorter than two need no change; a qqOh list is reversed by its own method.
			if (list == null || list.Count < 2)
			{
				return;
			}
			if (list is qqOh)
			{
				((qqOh)list).LqOx();
				return;
			}
			int low = 0, high = list.Count - 1;
			while (low < high)
			{
				list.Insert(low, mqf8.a<object>(list, high));
				low++;
			}
		}
	}
}
