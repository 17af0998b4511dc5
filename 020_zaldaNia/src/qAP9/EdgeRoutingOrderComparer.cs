/*
 * Orders edges by a summed integer priority, used to sort edges before routing. Compare turns each
 * edge into a score from the router's d check on its endpoints and from the candidates oAxz.b
 * returns for each end, then compares the two scores with aA0I.a.
 */
using zaldaNia.Algorithms;

namespace qAP9
{
	internal class EdgeRoutingOrderComparer : System.Collections.Generic.IComparer<object>
	{
		private LqyC graph;
		private YA7V router;

		public EdgeRoutingOrderComparer(LqyC graph, YA7V router)
		{
			this.graph = graph;
			this.router = router;
		}

		public virtual int Compare(object x, object y)
		{
			return aA0I.a(GetPriority((Edge)x), GetPriority((Edge)y));
		}

		/// <summary>
		/// Source passing router.d adds -128; only when it fails does a target passing it add -64.
		/// Each end then adds its candidate score. Example: source passes, best source candidate
		/// scores -15, no target candidates, giving -128 - 15 + 0 = -143.
		/// </summary>
		private int GetPriority(Edge edge)
		{
			int priority = 0;
			if (router.d(edge.Source))
			{
				priority += -128;
			}
			else if (router.d(edge.Target))
			{
				priority += -64;
			}
			priority += GetPortPriority(oAxz.b(graph, edge, true));
			priority += GetPortPriority(oAxz.b(graph, edge, false));
			return priority;
		}

		/// <summary>
		/// Returns the minimum over all candidates, or 0 when there are none. A candidate scores
		/// -16 if XjIk holds, otherwise -4, plus 1 for each side WjIM matches. So XjIk with North
		/// and East gives -14.
		/// </summary>
		private int GetPortPriority(System.Collections.IEnumerable candidates)
		{
			int priority = 0;
			if (candidates != null)
			{
				IIterator cursor = mqf8.b(candidates);
				while (cursor.HasNext())
				{
					LllN candidate = (LllN)cursor.Next();
					int value = 0;
					if (candidate.XjIk)
					{
						value = -16;
					}
					else
					{
						value = -4;
					}
					if (candidate.WjIM(lqzF.North))
					{
						value -= -1;
					}
					if (candidate.WjIM(lqzF.South))
					{
						value -= -1;
					}
					if (candidate.WjIM(lqzF.West))
					{
						value -= -1;
					}
					if (candidate.WjIM(lqzF.East))
					{
						value -= -1;
					}
					priority = System.Math.Min(value, priority);
				}
			}
			return priority;
		}
	}
}
