/*
 * Static helpers for placing nodes and edge ports. One method scans a node's edge ports on one
 * side and returns the smallest or largest port X. The public pair test first checks that each
 * node qualifies, meaning it has an entry in config.b() or, when includeNormal is set, is a Normal
 * node. It then returns true only when the private interval test finds no overlap between the two
 * nodes.
 */
using System;
using zaldaNia.Algorithms;

namespace qAP9
{
	internal class jqpu
	{
		/// <summary>
		/// The result starts at 0.0, so a minimum is never above 0 and a maximum never below 0. A
		/// cell's edge counts for the top side when the Jlly at this node's end has JjIa set, and
		/// for the bottom side when it has XjI8 set. Without either flag, the edge counts for the
		/// top when its port Y is negative and for the bottom when it is not.
		/// </summary>
		internal static double a(rAp6 node, LqyC graph, bool top, pVhg provider, bool minimum)
		{
			double result = 0.0;
			HhGx cell;
			for (cell = provider.rjgw(node).ljgM(); cell != null; cell = cell.ShGg())
			{
				Edge edge = (Edge)cell.AhGX;
				bool isSource = edge.Source == node;
				fhpl port = ((!isSource) ? graph.Wjab(edge) : graph.Fja2(edge));
				EqhX edgeInfo = provider.Ajgf(edge);
				Jlly constraint = ((!isSource) ? edgeInfo.yjtk() : edgeInfo.yjt7());
				bool constrained = constraint != null && (constraint.JjIa() || constraint.XjI8());
				if ((constrained && ((constraint.JjIa() && top) || (constraint.XjI8() && !top))) || (!constrained && (port.Y < 0.0) == top))
				{
					result = ((!minimum) ? Math.Max(result, port.X) : Math.Min(result, port.X));
				}
			}
			// Edges from mApB (top) or BApE (bottom) add their Wjab or Fja2 X without any side
			// test.
			for (fqJR edges = (top ? node.mApB(null) : node.BApE(null)); edges.vj5N(); edges.fj57())
			{
				double num = (top ? graph.Wjab(edges.SjnK).X : graph.Fja2(edges.SjnK).X);
				result = ((!minimum) ? Math.Max(result, num) : Math.Min(result, num));
			}
			return result;
		}

		internal static bool a(LqyC graph, pVhg provider, rAp6 first, rAp6 second, bool includeNormal, KqGK config)
		{
			if (first == null || second == null)
			{
				return false;
			}
			IDataProvider nodeDataMap = config.b();
			bool left = (nodeDataMap != null && nodeDataMap.Get(first) != null) || (includeNormal && a(first, provider));
			bool right = (nodeDataMap != null && nodeDataMap.Get(second) != null) || (includeNormal && a(second, provider));
			if (left && right)
			{
				return !a(graph, provider, first, second, config);
			}
			return false;
		}

		private static bool a(LqyC graph, pVhg provider, rAp6 first, rAp6 second, KqGK config)
		{
			if (first == null)
			{
				return false;
			}
			if (second == null)
			{
				return false;
			}
			double num = a(first, second, provider, config);
			Wlql firstInsets = b(first, provider);
			Wlql secondInsets = b(second, provider);
			// Each span runs along rjaO with length Cjap and is widened by the node's Wlql values.
			// Only the first span is also widened by the spacing. Example: the first node at 0,
			// length 10, zero Wlql values and spacing 5 gives [-5, 15), so a second node starting
			// at 12 overlaps.
			double num2 = graph.rjaO(first) - firstInsets.ilqY - num;
			double num3 = graph.rjaO(second) - secondInsets.ilqY;
			double num4 = graph.rjaO(first) + graph.Cjap(first) + firstInsets.Mlq3 + num;
			double num5 = graph.rjaO(second) + graph.Cjap(second) + secondInsets.Mlq3;
			// The overlap test is half-open, so spans whose ends only touch do not overlap.
			if (num2 <= num3 && num3 < num4)
			{
				return true;
			}
			if (!(num3 <= num2))
			{
				return false;
			}
			return num2 < num5;
		}

		private static Wlql b(rAp6 node, pVhg provider)
		{
			return ((xq33)provider.rjgw(node)).p();
		}

		private static double a(rAp6 first, rAp6 second, pVhg provider, KqGK config)
		{
			oVhv firstInfo = provider.rjgw(first);
			oVhv secondInfo = provider.rjgw(second);
			bool firstNormal = firstInfo.Wjg7 == HierarchicNodeType.Normal;
			bool secondNormal = secondInfo.Wjg7 == HierarchicNodeType.Normal;
			if (firstNormal && secondNormal)
			{
				// Two Normal nodes use the larger of their layout values, and a missing layout
				// counts as 10.0.
				return Math.Max(a(firstInfo.UjgD()), a(secondInfo.UjgD()));
			}
			if (secondNormal)
			{
				return a(secondInfo.UjgD());
			}
			if (firstNormal)
			{
				return a(firstInfo.UjgD());
			}
			if (config != null)
			{
				return config.c();
			}
			return 0.0;
		}

		private static bool a(rAp6 node, pVhg provider)
		{
			oVhv info = provider.rjgw(node);
			return info != null && info.Wjg7 == HierarchicNodeType.Normal;
		}

		private static double a(llfP layout)
		{
			if (layout != null)
			{
				return layout.bYHC();
			}
			return 10.0;
		}
	}
}
