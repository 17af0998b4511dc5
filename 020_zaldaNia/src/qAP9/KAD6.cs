/*
 * Charges the penalty from GetSelfCrossingPenalty when an interval leaving the source cells, or
 * entering the target rectangle, reaches outside that rectangle inset by minDistance. FjNU decides
 * for each edge whether the source side, the target side or neither is checked. For the target it
 * precomputes the band minX..maxX, minY..maxY and passes itself to context.wYhY.hYlf. KjNN and
 * GjN7 then pass it to RYlw. cjNi and ajNb handle the step out of the source. VjNF, bjNT and kjdG
 * handle the step into the target.
 */
using System;
using System.Collections.Generic;
using zaldaNia.Algorithms;
using zaldaNia.Layout.Router.Polyline;
using zaldaNia.Utils.Collections;

namespace qAP9
{
	internal class KAD6 : qAoN, fADO
	{
		private double minDistance;
		private double penalty;
		private bool checkSource;
		private bool checkTarget;
		private vAxE targetBounds;
		/// <summary>
		/// Target bounds shrunk by minDistance on each side, set only together with checkTarget.
		/// Example: a target at (0, 0) of size 100 x 10 with minDistance 10 passes the width test
		/// and gives minX 10 and maxX 90, but minY 10 lies above maxY 0.
		/// </summary>
		private double minY;
		private double maxY;
		private double minX;
		private double maxX;

		protected internal override void FjNU(DlNB context)
		{
			base.FjNU(context);
			minDistance = context.NYh0().wj7A();
			penalty = context.NYh0().xj7x.GetSelfCrossingPenalty();
			// Both flags start false for each edge; a penalty or minDistance of zero leaves every
			// check off.
			checkSource = (checkTarget = false);
			if (penalty > 0.0 && minDistance > 0.0)
			{
				if (context.gYh9().ljkR())
				{
					checkSource = true;
				}
				if (context.gYh9().FjkG())
				{
					targetBounds = context.gYh9().Target.hj80();
					if (targetBounds.Width > minDistance * 2.0 || targetBounds.Height > minDistance * 2.0)
					{
						// Matched by the RYlw calls in KjNN and GjN7, which run only when
						// checkTarget is set.
						context.wYhY.hYlf(this);
						minY = targetBounds.Y + minDistance;
						maxY = targetBounds.Y + targetBounds.Height - minDistance;
						minX = targetBounds.X + minDistance;
						maxX = targetBounds.X + targetBounds.Width - minDistance;
						checkTarget = true;
					}
				}
			}
		}

		protected internal override void KjNN(DlNB context)
		{
			base.KjNN(context);
			if (checkTarget)
			{
				context.wYhY.RYlw(this);
			}
		}

		protected internal override void GjN7(Path path)
		{
			base.GjN7(path);
			if (checkTarget)
			{
				HjNB.wYhY.RYlw(this);
			}
		}

		protected internal override void ajeM()
		{
			base.ajeM();
			targetBounds = null;
		}

		/// <summary>
		/// Charges only the step from a wYhE cell to a cell that is not, and only when the interval
		/// from path.PYA8 reaches more than 1e-6 beyond the band along its axis (Y when CYV2, else
		/// X). Example: source Y 0, height 50 and minDistance 5 give the band 5..45, so the
		/// interval 3..20 is charged.
		/// </summary>
		protected internal override double cjNi(JleK path)
		{
			if (!checkSource)
			{
				return 0.0;
			}
			if (HjNB.wYhE(path.HYAt))
			{
				return 0.0;
			}
			if (path.sYAs() == null)
			{
				return 0.0;
			}
			if (!HjNB.wYhE(path.sYAs().HYAt))
			{
				return 0.0;
			}
			vAxE sourceBounds = HjNB.gYh9().Xj78.hj80();
			QlMh interval = path.PYA8();
			// Source bounds no larger than 2 * minDistance in both directions leave no band to
			// test.
			if (sourceBounds.Width <= minDistance * 2.0 && sourceBounds.Height <= minDistance * 2.0)
			{
				return 0.0;
			}
			if (this.XjNv().Hjkq().Vjew(HjNB.RYh1()))
			{
				return 0.0;
			}
			double lower = interval.CYV2 ? (sourceBounds.Y + minDistance) : (sourceBounds.X + minDistance);
			double upper = interval.CYV2 ? (sourceBounds.Y + sourceBounds.Height - minDistance) : (sourceBounds.X + sourceBounds.Width - minDistance);
			if (interval.fYlu() + 1E-06 < lower)
			{
				return penalty;
			}
			if (interval.BYlO() - 1E-06 > upper)
			{
				return penalty;
			}
			return 0.0;
		}

		/// <summary>
		/// Seeds one step for each start cell (YYhB for each index below qYh6) and each neighbour
		/// that is not wYhE. The step's interval is clipped to the source band along the interval's
		/// axis, and an empty clip or a source side of at most 2 * minDistance adds nothing.
		/// Example: the interval 0..40 against source Y 10, height 20 and minDistance 3 clips to
		/// 13..27.
		/// </summary>
		protected internal override void ajNb(IList<object> result)
		{
			if (checkSource)
			{
				DlNB context = HjNB;
				if (this.XjNv().Hjkq().Vjew(context.RYh1()))
				{
					return;
				}
				vAxE sourceBounds = context.gYh9().Xj78.hj80();
				int index = 0;
				int count = context.qYh6();
				while (index < count)
				{
					wlMu cell = context.YYhB(index);
					JleK start = new JleK(cell);
					IIterator enumerator = mqf8.c<object>(this.XjNv().AjcI.ijcp.tYqu(cell));
					while (enumerator.HasNext())
					{
						wlMu neighbor = (wlMu)enumerator.Next();
						if (!context.wYhE(neighbor))
						{
							QlMh interval = vlMK.b(cell, neighbor);
							if (interval.CYV2)
							{
								if (sourceBounds.Height > 2.0 * minDistance)
								{
									double from = Math.Max(interval.fYlu(), sourceBounds.Y + minDistance);
									double to = Math.Min(interval.BYlO(), sourceBounds.Y + sourceBounds.Height - minDistance);
									if (from < to)
									{
										QlMh clipped = new QlMh(from, to, interval.NjDB, true);
										hqSe direction = vlMK.a(start, neighbor);
										JleK step = new JleK(neighbor);
										step.BYAa(start);
										step.EYAI(clipped);
										step.aYAZ(direction);
										result.Add(step);
									}
								}
							}
							else if (sourceBounds.Width > 2.0 * minDistance)
							{
								double from = Math.Max(interval.fYlu(), sourceBounds.X + minDistance);
								double to = Math.Min(interval.BYlO(), sourceBounds.X + sourceBounds.Width - minDistance);
								if (from < to)
								{
									QlMh clipped = new QlMh(from, to, interval.NjDB, false);
									hqSe direction = vlMK.a(start, neighbor);
									JleK step = new JleK(neighbor);
									step.BYAa(start);
									step.EYAI(clipped);
									step.aYAZ(direction);
									result.Add(step);
								}
							}
						}
					}
					index++;
				}
			}
		}

		internal override void VjNF(JleK path, wlMu next, QlMh[] intervals, ulb3[] directions, double[] costs, double[] bounds)
		{
			// Only a step from a cell outside the target rectangle to one inside it reaches
			// base.VjNF.
			if (checkTarget && !IsInside(targetBounds, path.HYAt) && IsInside(targetBounds, next))
			{
				base.VjNF(path, next, intervals, directions, costs, bounds);
			}
		}

		/// <summary>
		/// No charge when any LllN from rules.a for this step has XjIk set. Otherwise the same 1e-6
		/// band test as cjNi applies, against minX..maxX or minY..maxY.
		/// </summary>
		protected override double bjNT(JleK path, wlMu next, QlMh interval, ulb3 direction, double currentCost)
		{
			double result = 0.0;
			FAwc rules = HjNB.gYh9().AjkV();
			bool restricted = false;
			IIterator enumerator = mqf8.c<object>(rules.a(path.HYAt, next, interval, false));
			while (enumerator.HasNext())
			{
				if (!((LllN)enumerator.Next()).XjIk)
				{
					continue;
				}
				restricted = true;
				break;
			}
			double lower = interval.CYV2 ? minY : minX;
			double upper = interval.CYV2 ? maxY : maxX;
			if (!restricted && (interval.fYlu() + 1E-06 < lower || interval.BYlO() - 1E-06 > upper))
			{
				result += penalty;
			}
			return result;
		}

		/// <summary>
		/// Adds the part of the interval inside the target band when next enters the target
		/// rectangle and the target is longer than 2 * minDistance along the interval's axis.
		/// </summary>
		public virtual void kjdG(JleK path, wlMu next, QlMh interval, IList<object> result, DlNB context)
		{
			if (minDistance <= 0.0)
			{
				return;
			}
			bool vertical = interval.CYV2;
			if ((vertical ? targetBounds.Height : targetBounds.Width) > 2.0 * minDistance && !IsInside(targetBounds, path.HYAt) && IsInside(targetBounds, next))
			{
				double from = Math.Max(interval.fYlu(), vertical ? minY : minX);
				double to = Math.Min(interval.BYlO(), vertical ? maxY : maxX);
				if (from < to)
				{
					QlMh item = new QlMh(from, to, interval.NjDB, vertical);
					result.Add(item);
				}
			}
		}

		/// <summary>
		/// Ajs6 and ojsB must exceed the rectangle's X and Y, and rjse and sjsb must stay below its
		/// far edges, each with 1e-6 slack, so a cell on the border counts as inside.
		/// </summary>
		private static bool IsInside(vAxE bounds, wlMu cell)
		{
			if (bounds.X - 1E-06 < cell.Ajs6() && bounds.Y - 1E-06 < cell.ojsB() && cell.rjse() < bounds.X + bounds.Width + 1E-06)
			{
				return cell.sjsb() < bounds.Y + bounds.Height + 1E-06;
			}
			return false;
		}
	}
}
