/*
 * Static geometry helpers shared by the module contexts. They build direction vectors with a
 * fallback for zero length, compute node diagonals, average the centers of a node cursor, find the
 * largest edge distance value in two edge maps, and pick a grouping map for a context. The only
 * state is the DefaultDirection constant, returned wherever a direction would be a zero vector.
 */
using System;

namespace qAP9
{
	internal class GenTreeUtils
	{
		private GenTreeUtils()
		{
		}

		internal static nhpx ToDirection(fhpl point)
		{
			// A zero vector has no direction, so (0, 0) yields DefaultDirection (0, -1) instead.
			if (point.X != 0 || point.Y != 0)
			{
				return new nhpx(point, null);
			}
			return GenTreeUtils.DefaultDirection;
		}

		internal static nhpx ToDirection(fhpl from, fhpl to)
		{
			// The same fallback applies when both points coincide, e.g. from = to = (3, 4).
			if (from.X != to.X || from.Y != to.Y)
			{
				return new nhpx(from, to);
			}
			return GenTreeUtils.DefaultDirection;
		}

		internal static double GetMinimumDistance(wl5v layout)
		{
			return layout.ojcJ();
		}

		internal static double GetDiagonal(LqyC graph, rAp6 node)
		{
			Bhm5 size = graph.Hja9(node);
			double width = size.Width;
			double height = size.Height;
			// Width 3 and height 4 give a diagonal of 5.
			return Math.Sqrt(width * width + height * height);
		}

		internal static double GetMaxDiagonal(LqyC graph, Cqsf nodes)
		{
			double max = 0;
			gqJh nc = nodes.iqsw();
			while (nc.vj5N())
			{
				double diagonal = GenTreeUtils.GetDiagonal(graph, nc.qjnJ);
				if (diagonal > max)
				{
					max = diagonal;
				}
				nc.fj57();
			}
			return max;
		}

		internal static fhpl GetCenter(gqJh nc, LqyC graph)
		{
			// An exhausted cursor returns null instead of dividing by a zero count. Otherwise
			// centers (0, 0) and (4, 2) average to (2, 1).
			if (nc.vj5N())
			{
				int count = 0;
				double sumX = 0;
				double sumY = 0;
				while (nc.vj5N())
				{
					fhpl center = graph.JjK9(nc.qjnJ);
					sumX += center.X;
					sumY += center.Y;
					count++;
					nc.fj57();
				}
				return new fhpl(sumX / (double)count, sumY / (double)count);
			}
			return null;
		}

		internal static double GetMaxEdgeDistance(wl5v layout, LqyC graph, Cqsf nodes, bool innerEdgesOnly)
		{
			// Starts from layout.VjKl() and only grows, so the result is never below that value.
			double distance = layout.VjKl();
			IDataProvider primaryMap = graph.ijb7(wl5v.Xl5D);
			IDataProvider secondaryMap = graph.ijb7(wl5v.Dl5J);
			if (primaryMap != null || secondaryMap != null)
			{
				// With innerEdgesOnly, edges whose other end is outside nodes are ignored, and the
				// set is built only in that case.
				oqwb nodeSet = innerEdgesOnly ? new oqwb(nodes) : null;
				gqJh nc = nodes.iqsw();
				while (nc.vj5N())
				{
					rAp6 node = nc.qjnJ;
					fqJR ec = node.QApv();
					while (ec.vj5N())
					{
						zaldaNia.Algorithms.Edge edge = ec.SjnK;
						if (!innerEdgesOnly || nodeSet.Contains(edge.jAye(node)))
						{
							if (secondaryMap != null)
							{
								distance = Math.Max(distance, secondaryMap.GetDouble(edge));
							}
							// The primary map counts only for edges with a non-null entry, while
							// the secondary map is read for every edge.
							if (primaryMap != null && primaryMap.Get(edge) != null)
							{
								distance = Math.Max(distance, primaryMap.GetDouble(edge));
							}
						}
						ec.fj57();
					}
					nc.fj57();
				}
			}
			return distance;
		}

		internal static IDataProvider GetGroupingMap(RVCM context)
		{
			// More than one group uses jVtC.a; otherwise the graph's ElHJ.QlHL map is wrapped by
			// HVts.a, and without that map null is returned.
			if (context.IVCc.Count > 1)
			{
				return jVtC.a(context);
			}
			IDataProvider map = context.GVCk.ijb7(ElHJ.QlHL);
			if (map != null)
			{
				return HVts.a(context.GVCk, map);
			}
			return null;
		}

		private static readonly nhpx DefaultDirection = new nhpx(0, -1);
	}
}
