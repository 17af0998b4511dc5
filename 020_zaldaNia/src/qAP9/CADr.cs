/*
 * Prices route steps for one edge using the invalid edge grouping penalty, based on which sides
 * the path leaves or arrives from. FjNU runs per edge. It makes the component active only for a
 * positive penalty, a non-zero orientation and a false RYh1().gAy7(). It then fills blockedSides
 * before the port sides, because CollectPortSides reads blockedSides. bjNT prices each turn, SjN0
 * prices the final approach to the target cell, and ajeM clears the per-edge state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using zaldaNia.Algorithms;
using zaldaNia.Annotations;
using zaldaNia.Graph;
using zaldaNia.Graph.LabelModels;
using zaldaNia.Layout;
using zaldaNia.Layout.HierarchicLayout;
using zaldaNia.Layout.Labeling;
using zaldaNia.Layout.Orthogonal;
using zaldaNia.Layout.Router.Polyline;
using zaldaNia.Layout.Router.VisibilityGraph;
using zaldaNia.Layout.Tree;
using zaldaNia.Utils;

namespace qAP9 {
	internal class CADr : qAoN
	{
		private double cost;
		private sbyte orientation;

		private bool active;

		private wlMu targetCell;

		private ISet<object> blockedSides;
		private IList<object> sourceSides;

		private IList<object> targetSides;

		protected internal override void ajeM()
		{
			Reset();
			base.ajeM();
		}

		private void Reset()
		{
			targetCell = null;
			blockedSides = null;
			sourceSides = null;
			targetSides = null;
		}

		protected internal override void FjNU(DlNB context)
		{
			base.FjNU(context);
			qAKz settings = HjNB.NYh0();
			orientation = (sbyte) settings.Vj7q();
			cost = settings.xj7x.GetInvalidEdgeGroupingPenalty();
			active = cost > 0.0 && orientation != 0 && !context.RYh1().gAy7();
			if (!active)
			{
				Reset();
				return;
			}
			targetCell = context.pYhk();
			blockedSides = CollectBlockedSides();
			sourceSides = CollectPortSides(true);
			targetSides = CollectPortSides(false);
		}

		protected override double bjNT(JleK entry, wlMu cell, QlMh range, ulb3 turn, double currentCost)
		{
			// A step with no previous turn is the start of the path, so its sides are counted from
			// index 0 of sYq2(); later bends skip index 0.
			bool isFirst = entry.sYV3() == null;
			int kind = (sbyte) turn.Wjg7;
			bool isBend = kind == 4 || kind == 2;
			double result = 0.0;
			if (isFirst || isBend)
			{
				hqSe[] sides = turn.sYq2();
				int start = isFirst ? 0 : 1;
				int count = CountPenalizedSides(sides, start);
				// The penalty is waived only when source port sides exist and LYVG() is false for
				// the entry.
				if (count > 0 && (!sourceSides.Any() || !IsOpen(entry)))
				{
					result = cost * count;
				}
			}
			else if (turn.Wjg7 == Olie.Parallel && range.vjxN(entry.PYA8(), 1E-06))
			{
				// A parallel turn whose range passes vjxN against the entry's range, with a
				// tolerance of 1e-6, costs exactly one penalty.
				result = cost;
			}
			else
			{
				hqSe[] otherSides = turn.sYq2();
				int otherCount = CountPenalizedSides(otherSides, 1);
				if (otherCount > 0 && (!sourceSides.Any() || !IsOpen(entry)))
				{
					result = cost * otherCount;
				}
			}
			return result;
		}

		internal override void VjNF(JleK entry, wlMu cell, QlMh[] ranges, ulb3[] turns, double[] costs, double[] extraCosts)
		{
			if (active)
			{
				base.VjNF(entry, cell, ranges, turns, costs, extraCosts);
			}
		}

		/// <summary>
		/// The directions toward the target cell, minus the last turn's incoming direction, are
		/// filtered down to unblocked ones. One open side costs the penalty when more than one side
		/// remained before filtering or when it is not a target side; it costs double if target
		/// sides exist and it is not one of them. Two open sides cost one penalty, and any other
		/// count costs one only if target sides exist. Example: {Right, cqSx} with cqSx blocked
		/// leaves Right open and costs the penalty, or twice the penalty if Right is absent from
		/// non-empty target sides.
		/// </summary>
		protected internal override double SjN0(JleK entry)
		{
			if (!active)
			{
				return 0.0;
			}
			if (IsOpen(entry) && sourceSides.Any())
			{
				return 0.0;
			}
			double result = 0.0;
			Lqf3 sides = CollectSides(entry, targetCell);
			ulb3 turn = entry.sYV3();
			if (turn != null)
			{
				hqSe incoming = turn.WYqC();
				IIterator iterator = sides.ri();
				while (iterator.HasNext())
				{
					hqSe side = (hqSe) iterator.Next();
					if (incoming.Equals(side))
					{
						iterator.Remove();
					}
				}
			}
			Lqf3 openSides = new Lqf3(2);
			var sideIterator = sides.ri();
			while (sideIterator.HasNext())
			{
				hqSe openSide = (hqSe) sideIterator.Next();
				if (blockedSides.Contains(openSide))
				{
					continue;
				}
				openSides.Add(openSide);
			}
			int openCount = openSides.get_Count();
			switch (openCount)
			{
				case 1:
					bool notTargetSide = !targetSides.Contains(openSides.get_Item(0));
					if (sides.get_Count() > 1 || notTargetSide)
					{
						double penalty;
						if (notTargetSide && targetSides.Any())
						{
							penalty = 2.0 * cost;
						}
						else
						{
							penalty = cost;
						}
						result = penalty;
					}
					break;
				case 2:
					result = cost;
					break;
				default:
					if (targetSides.Any())
					{
						result = cost;
					}
					break;
			}
			return result;
		}

		/// <summary>
		/// Horizontal entries yield Right when their position is below Ajs6() and Left when it is
		/// above rjse(); their range beyond sjsb() or below ojsB() yields cqSx or nqSg. Vertical
		/// entries swap the roles. The entry's own direction is appended if it is missing, giving
		/// at most three sides.
		/// </summary>
		private Lqf3 CollectSides(JleK entry, wlMu cell)
		{
			Lqf3 sides = new Lqf3(2);
			if (entry.VYAw().Horizontal)
			{
				double position = entry.PYA8().NjDB;
				if (position < cell.Ajs6())
				{
					sides.Add(hqSe.Right);
				}
				else if (position > cell.rjse())
				{
					sides.Add(hqSe.Left);
				}
				if (entry.PYA8().fYlu() > cell.sjsb())
				{
					sides.Add(hqSe.cqSx);
				}
				else if (entry.PYA8().BYlO() < cell.ojsB())
				{
					sides.Add(hqSe.nqSg);
				}
			}
			else
			{
				double position = entry.PYA8().NjDB;
				if (position < cell.ojsB())
				{
					sides.Add(hqSe.nqSg);
				}
				else if (position > cell.sjsb())
				{
					sides.Add(hqSe.cqSx);
				}
				if (entry.PYA8().fYlu() > cell.rjse())
				{
					sides.Add(hqSe.Left);
				}
				else if (entry.PYA8().BYlO() < cell.Ajs6())
				{
					sides.Add(hqSe.Right);
				}
			}
			if (sides.Contains(entry.VYAw()) == false)
			{
				sides.Add(entry.VYAw());
			}
			return sides;
		}

		private IList<object> CollectPortSides(bool source)
		{
			// Returns the shared Eqfc.sqfd for missing or empty candidates, for any candidate with
			// direction 0, and for any side that is blocked. Otherwise distinct sides are returned
			// in first-seen order, with target sides taken as the opposite (HqSk).
			IList<object> candidates = HjNB.gYh9().AjkV().a(source);
			if (candidates == null)
			{
				return Eqfc.sqfd;
			}
			if (!candidates.Any())
			{
				return Eqfc.sqfd;
			}
			oqwb seen = new oqwb();
			Lqf3 sides = new Lqf3(2);
			IIterator iterator = mqf8.c<object>(candidates);
			while (iterator.HasNext())
			{
				sbyte direction = (sbyte) ((LllN) iterator.Next()).ijIg().BjIn();
				if (direction == 0)
				{
					return Eqfc.sqfd;
				}
				hqSe side = source ? ToSide(direction) : ToSide(direction).HqSk;
				if (blockedSides.Contains(side))
				{
					return Eqfc.sqfd;
				}
				if (!seen.Add(side))
				{
					continue;
				}
				sides.Add(side);
			}
			return sides;
		}

		/// <summary>
		/// Maps direction 1, 2, 4 and 8 to a side; any other value throws, which is why
		/// CollectPortSides screens out 0 first.
		/// </summary>
		private static hqSe ToSide(sbyte direction)
		{
			switch (direction)
			{
				case 1:
					return hqSe.cqSx;
				case 2:
					return hqSe.nqSg;
				case 4:
					return hqSe.Right;
				case 8:
					return hqSe.Left;
			}
			throw new ArgumentException(direction + "not allowed");
		}

		private static bool IsOpen(JleK entry)
		{
			return entry.LYVG() == false;
		}

		/// <summary>
		/// Unless orientation is 2 or 3, Left and Right are both blocked; unless it is 1 or 3, nqSg
		/// and cqSx are both blocked. Otherwise sides are blocked by box overlap. Example: with
		/// orientation 2, source X 0 width 10 and target X 20 width 10, the test 0 &lt; 30 blocks
		/// Right while 20 &lt; 10 fails, leaving Left free.
		/// </summary>
		private ISet<object> CollectBlockedSides()
		{
			ISet<object> sides = new oqwb();
			iACM edge = HjNB.gYh9();
			vAxE sourceBox = edge.Xj78.hj80();
			vAxE targetBox = edge.Target.hj80();
			if (orientation == 2 || orientation == 3)
			{
				if (sourceBox.X < targetBox.X + targetBox.Width)
				{
					sides.Add(hqSe.Right);
				}
				if (targetBox.X < sourceBox.X + sourceBox.Width)
				{
					sides.Add(hqSe.Left);
				}
			}
			else
			{
				sides.Add(hqSe.Left);
				sides.Add(hqSe.Right);
			}
			if (orientation == 1 || orientation == 3)
			{
				if (sourceBox.Y < targetBox.Y + targetBox.Height)
				{
					sides.Add(hqSe.nqSg);
				}
				if (targetBox.Y < sourceBox.Y + sourceBox.Height)
				{
					sides.Add(hqSe.cqSx);
				}
			}
			else
			{
				sides.Add(hqSe.nqSg);
				sides.Add(hqSe.cqSx);
			}
			return sides;
		}

		/// <summary>
		/// Counts the unblocked sides. For blocked sides it adds the smaller tally of the xqS2()
		/// pairs 0/2 (orientation 1 or 3) and 1/3 (orientation 2 or 3). Two blocked sides at index
		/// 1 and one at index 3 add 1.
		/// </summary>
		private int CountPenalizedSides(hqSe[] sides, int start)
		{
			int count = 0;
			int[] perSide = new int[4];
			for (int index = start; index < sides.Length; index++)
			{
				if (!blockedSides.Contains(sides[index]))
				{
					count++;
				}
				else
				{
					perSide[sides[index].xqS2()]++;
				}
			}
			if (orientation == 3 || orientation == 1)
			{
				count += Math.Min(perSide[0], perSide[2]);
			}
			if (orientation == 3 || orientation == 2)
			{
				count += Math.Min(perSide[1], perSide[3]);
			}
			return count;
		}
	}
}
