/*
 * Prices crossings with other edges and segments during path search. Separate penalties apply to
 * items of the same edge or group, to items sharing an end node, and to all others. FjNU reads the
 * three penalties and registers only if one is positive. KjNN and GjN7 unregister under the same
 * flag, and VjNF skips the base work when disabled. bjNT counts crossings in the entered cell, and
 * for straight runs it walks back through earlier entrances, subtracting and re-adding their
 * counts. CountCrossings stores new crossing data in info.olbM, which tjkm copies into the
 * entrance's Yle8 for FindCrossingData.
 */
using System;
using zaldaNia.Layout.Router.Polyline;
namespace qAP9
{
	internal class zAsc : qAoN, dAtN
	{
		private double otherCrossingCost;

		private double adjacentCrossingCost;

		private double groupCrossingCost;

		private bool enabled;

		/// <summary>
		/// The three counters are scratch state, reset at the start of every bjNT.
		/// </summary>
		private int adjacentCrossings;

		private int groupCrossings;

		private int otherCrossings;

		protected internal override void FjNU(DlNB context)
		{
			base.FjNU(context);
			PenaltySettings settings = context.NYh0().xj7x;
			otherCrossingCost = settings.GetEdgeCrossingPenalty();
			adjacentCrossingCost = settings.GetNodeCrossingPenalty();
			groupCrossingCost = settings.GetGroupNodeCrossingPenalty();
			enabled = otherCrossingCost > 0.0 || adjacentCrossingCost > 0.0 || groupCrossingCost > 0.0;
			if (enabled)
			{
				context.wYhY.mYlD(this);
			}
		}

		protected internal override void KjNN(DlNB context)
		{
			base.KjNN(context);
			if (enabled)
			{
				HjNB.wYhY.BYl8(this);
			}
		}

		protected internal override void GjN7(Path path)
		{
			base.GjN7(path);
			if (enabled)
			{
				HjNB.wYhY.BYl8(this);
			}
		}

		internal override void VjNF(JleK c, wlMu d, QlMh[] e, ulb3[] f, double[] g, double[] h)
		{
			if (enabled)
			{
				base.VjNF(c, d, e, f, g, h);
			}
		}

		protected override double bjNT(JleK entrance, wlMu cell, QlMh interval, ulb3 info, double maxCost)
		{
			adjacentCrossings = 0;
			groupCrossings = 0;
			otherCrossings = 0;
			if (info == null)
			{
				return 0.0;
			}
			// A non-default Wjg7, or a PYA8 that satisfies rYl0 with vYqJ, is counted once between
			// its own two ranges.
			if (info.Wjg7 != default(Olie) || info.PYA8().rYl0(info.vYqJ()))
			{
				CountCrossings(entrance, info, info.PYA8().wYlE, info.vYqJ().wYlE, true, null, false);
			}
			else
			{
				vliw enterRange = info.PYA8().wYlE;
				vliw exitRange = interval.wYlE;
				// Items crossed here that already had crossing data are recorded so that earlier
				// cells skip them.
				oqwb visitedItems = new oqwb();
				CountCrossings(entrance, info, exitRange, exitRange, true, visitedItems, false);
				bool straight = true;
				ulb3 previousInfo = entrance.sYV3();
				JleK previous = entrance.sYAs();
				while (straight && previous != null && previousInfo != null)
				{
					vliw oldEnterRange = enterRange;
					vliw oldExitRange = exitRange;
					// The first predecessor that is not straight is still processed, with both
					// ranges reset to its PYA8 range. After that the walk stops.
					straight = previousInfo.Wjg7 == Olie.Straight;
					if (!straight)
					{
						exitRange = enterRange = previousInfo.PYA8().wYlE;
					}
					// For each earlier cell, crossings for the enter range are subtracted and
					// those for the exit range are added. Each is compared against the ranges of
					// the step before.
					CountCrossings(previous, previousInfo, enterRange, oldEnterRange, false, visitedItems, true);
					CountCrossings(previous, previousInfo, exitRange, oldExitRange, false, visitedItems, false);
					previousInfo = previous.sYV3();
					previous = previous.sYAs();
				}
			}
			// Subtraction can make the counts negative, so the total is clamped at 0. For example,
			// 1 other crossing at 5 plus -2 adjacent crossings at 3 gives -1, which is returned as
			// 0.
			return Math.Max((double)otherCrossings * otherCrossingCost + (double)groupCrossings * groupCrossingCost + (double)adjacentCrossings * adjacentCrossingCost, 0.0);
		}

		private void CountCrossings(JleK entrance, ulb3 info, vliw range, vliw previousRange, bool isCurrent, oqwb visitedItems, bool subtract)
		{
			qqOh crossedInfos = entrance.HYAt.sYlc().d();
			if (crossedInfos == null || crossedInfos.kqOp())
			{
				return;
			}
			lqaY crossingData = new lqaY(crossedInfos.Count);
			oqwb countedGroups = new oqwb();
			iACM segment = HjNB.gYh9();
			for (HhGx listCell = crossedInfos.kqOD; listCell != null; listCell = listCell.ShGg())
			{
				ulb3 other = (ulb3)listCell.AhGX;
				EAJm.nAJ2 previousData = FindCrossingData(entrance, segment, other.Item);
				EAJm.LAJ7 result = other.JYq0().a(info, previousData, range, previousRange);
				EASO group = other.vYqW();
				// Each group counts once per cell. Items without a group count unless they are in
				// visitedItems.
				if (group == null || countedGroups.Add(group))
				{
					if (visitedItems == null || !visitedItems.Contains(other.Item))
					{
						UpdateCrossingCounts(result.a(), subtract, other);
					}
				}
				// Result data is collected even when the item was not counted.
				if (result.c())
				{
					crossingData.a(result.b());
				}
				if (isCurrent && previousData != null && visitedItems != null)
				{
					visitedItems.Add(other.Item);
				}
			}
			// Only the current cell writes the collected data to info.olbM, and only when there is
			// some.
			if (isCurrent && !crossingData.d())
			{
				info.olbM = crossingData;
			}
		}

		private void UpdateCrossingCounts(int count, bool subtract, ulb3 other)
		{
			if (count == 0)
			{
				return;
			}
			// Same edge or group takes priority over a shared endpoint, so a segment of this very
			// edge counts as a group crossing.
			if (IsSameEdgeOrGroup(other))
			{
				if (subtract)
				{
					groupCrossings -= count;
				}
				else
				{
					groupCrossings += count;
				}
			}
			else if (SharesEndpoint(other))
			{
				if (subtract)
				{
					adjacentCrossings -= count;
				}
				else
				{
					adjacentCrossings += count;
				}
			}
			else if (subtract)
			{
				otherCrossings -= count;
			}
			else
			{
				otherCrossings += count;
			}
		}

		private bool SharesEndpoint(ulb3 other)
		{
			zaldaNia.Algorithms.Edge edge = HjNB.RYh1();
			zaldaNia.Algorithms.Edge otherEdge = null;
			if (other.Item is iACM)
			{
				otherEdge = ((iACM)other.Item).Jj7D();
			}
			else if (other.Item is zaldaNia.Algorithms.Edge)
			{
				otherEdge = (zaldaNia.Algorithms.Edge)other.Item;
			}
			if (otherEdge == null)
			{
				return false;
			}
			// Any shared node among the four endpoint pairs counts.
			return edge.Source == otherEdge.Source || edge.Source == otherEdge.Target || edge.Target == otherEdge.Source || edge.Target == otherEdge.Target;
		}

		private bool IsSameEdgeOrGroup(ulb3 other)
		{
			zaldaNia.Algorithms.Edge edge = HjNB.RYh1();
			if (other.Item is iACM)
			{
				// Segments are compared by their owning edge from Jj7D. Plain edges are compared
				// by their BjeZ value.
				return edge == ((iACM)other.Item).Jj7D();
			}
			if (other.Item is zaldaNia.Algorithms.Edge otherEdge)
			{
				eAsJ edgeData = XjNv().Hjkq();
				return edgeData.BjeZ(edge) == edgeData.BjeZ(otherEdge);
			}
			return false;
		}

		private EAJm.nAJ2 FindCrossingData(JleK entrance, iACM segment, object item)
		{
			lqaY crossingData = entrance.Yle8;
			// This is a linear search for the entry matching both this segment and the item.
			if (crossingData != null && !crossingData.d())
			{
				for (int i = 0; i < crossingData.a(); i++)
				{
					EAJm.nAJ2 data = (EAJm.nAJ2)crossingData.b(i);
					if (data.b() == segment && data.a() == item)
					{
						return data;
					}
				}
			}
			return null;
		}

		public virtual void tjkm(JleK entrance, DlNB context, lAtU type)
		{
			// Copies sYV3().olbM, written by CountCrossings, into Yle8 so that FindCrossingData
			// can reuse it.
			if (type != default(lAtU) && entrance.sYAs() != null && entrance.sYV3() != null)
			{
				entrance.Yle8 = entrance.sYV3().olbM;
			}
		}
	}
}
