/*
 * Sums repulsive forces on one item from every other item in the context, skipping items whose
 * le() is true and items at the same point. Strength is measured on the gap between the surfaces
 * (distance minus both radii, never below 0.001), and forceModel chooses how quickly it falls off
 * with that gap.
 */
using System;

namespace qAP9
{
	internal class LVfP : XVsv
	{
		private int forceModel = 2;

		public LVfP()
		{
		}

		public virtual int a()
		{
			return forceModel;
		}

		public virtual void a(int value)
		{
			forceModel = value;
		}

		public virtual iVIq cjJl(XV8d item, fVsQ context, DVIV force)
		{
			rAp6 node = item.lr();
			iVIq position = item.lj();
			vV8G items = context.ne();
			double radius = item.lt();
			gqJh cursor = items.k5().Vjbm();
			while (cursor.vj5N())
			{
				rAp6 other = cursor.qjnJ;
				if (other != node)
				{
					XV8d otherItem = items.GjJE(other);
					if (!otherItem.le())
					{
						iVIq otherPosition = otherItem.lj();
						// The difference points from the other item to this one, so a positive
						// factor pushes them apart.
						double dx = position.l5() - otherPosition.l5();
						double dy = position.l6() - otherPosition.l6();
						double dz = position.l7() - otherPosition.l7();
						double distance = Math.Sqrt(dx * dx + dy * dy + dz * dz);
						if (distance != 0.0)
						{
							double otherRadius = otherItem.lt();
							double gap = Math.Max(distance - (radius + otherRadius), 0.001);
							double strength = context.nl();
							double factor;
							// Example with strength 10, distance 5 and radii 1 and 1: gap 3; model
							// 1 gives 10/15 ≈ 0.67, model 2 gives 100/45 ≈ 2.22, and other models
							// give (10/3)^forceModel/5.
							switch (forceModel)
							{
								case 1:
									factor = strength / (gap * distance);
									break;
								case 2:
									factor = strength * strength / (gap * gap * distance);
									break;
								default:
									factor = MathUtil.Power(strength / gap, forceModel) / distance;
									break;
							}

							force.VjJ7(dx * factor, dy * factor, dz * factor);
						}
					}
				}

				cursor.fj57();
			}

			return force;
		}
	}
}
