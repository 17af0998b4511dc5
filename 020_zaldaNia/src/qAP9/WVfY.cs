/*
 * Sums spring forces pulling an item toward each neighbour it shares an edge with, using that
 * edge's length from the context. Self-loops and neighbours closer than 0.001 add nothing, and
 * springModel chooses how the pull grows with distance.
 */
using System;
using Edge = zaldaNia.Algorithms.Edge;

namespace qAP9
{
	internal class WVfY : XVsv
	{
		private int springModel = 1;

		public WVfY()
		{
		}

		public virtual int a()
		{
			return springModel;
		}

		public virtual void a(int value)
		{
			springModel = value;
		}

		public virtual iVIq cjJl(XV8d item, fVsQ context, DVIV force)
		{
			rAp6 node = item.lr();
			iVIq position = item.lj();
			force.MjJM();
			fqJR cursor = node.QApv();
			while (cursor.vj5N())
			{
				Edge edge = cursor.SjnK;
				rAp6 other = edge.jAye(node);
				if (other != node)
				{
					vV8G items = context.ne();
					XV8d otherItem = items.GjJE(other);
					double length = items.fjJ2(edge).la();
					iVIq otherPosition = otherItem.lj();
					double dx = otherPosition.l5() - position.l5();
					double dy = otherPosition.l6() - position.l6();
					double dz = otherPosition.l7() - position.l7();
					double distance = Math.Sqrt(dx * dx + dy * dy + dz * dz);
					if (distance >= 0.001)
					{
						// A zero length becomes 0.001 so the factors below never divide by zero.
						if (length == 0.0)
						{
							length = 0.001;
						}

						double factor;
						// Example with length 20 and neighbour 40 away along x: model 1 gives
						// factor 0.05 and force 2; model 2 gives 40/400 = 0.1 and force 4; each
						// force points toward the neighbour.
						switch (springModel)
						{
							case 1:
								factor = 1.0 / length;
								break;
							case 2:
								factor = distance / (length * length);
								break;
							default:
								factor = MathUtil.Power(distance / length, springModel) / distance;
								break;
						}

						force.VjJ7(dx * factor, dy * factor, dz * factor);
					}
				}

				cursor.fj57();
			}

			return force;
		}
	}
}
