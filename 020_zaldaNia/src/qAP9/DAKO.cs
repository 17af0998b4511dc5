/*
 * Prices label crossings for a cell-based router. VAKp.YjND stores label weights on cells under
 * RlMN.vlMg and the labels themselves under RlMN.rlMx; this class sums those weights and scales
 * the sum by a single penalty that FjNU reads. cjNi scores the entry's own cell. VjNF scores a
 * step into a neighbouring cell and passes any positive cost to Mqfm.b together with the costs
 * array. SjN0 gives a separate cost from the group helper returned by pj7n. FjNU must run before
 * the other methods, because they all read the cached penalty and flag.
 */
using System;
using System.Collections;

namespace qAP9
{
	internal class DAKO : qAoN
	{
		/// <summary>
		/// Cached from the penalty settings by FjNU; every cost computed here is a multiple of it.
		/// </summary>
		private double labelCrossingPenalty;

		/// <summary>
		/// False when the penalty is zero or negative, which makes cjNi and GetLabelCrossingCost
		/// return 0 at once.
		/// </summary>
		private bool labelCrossingEnabled;

		protected internal override void FjNU(DlNB context)
		{
			base.FjNU(context);
			this.labelCrossingPenalty = base.HjNB.NYh0().xj7x.GetMinimumGroupNodeToEdgeDistancePenalty();
			this.labelCrossingEnabled = this.labelCrossingPenalty > 0;
		}

		protected internal override double cjNi(JleK entry)
		{
			if (!this.labelCrossingEnabled)
			{
				return 0;
			}
			// These are the weights that VAKp.YjND stored; a cell without them crosses no label.
			System.Collections.Generic.IList<object> weights = (System.Collections.Generic.IList<object>)entry.HYAt.IYlN(RlMN.vlMg);
			if (weights == null)
			{
				return 0;
			}
			if (weights.Count == 0)
			{
				return 0;
			}
			double r = 0;
			IIterator iterator = mqf8.c(weights);
			while (iterator.HasNext())
			{
				// Each weight is scaled on its own; weights 1.0 and 0.5 with a penalty of 4 give 4
				// + 2 = 6.
				r += (double)gqw7.f((System.IConvertible)(System.Nullable<double>)iterator.Next()) * this.labelCrossingPenalty;
			}
			return r;
		}

		internal override void VjNF(JleK entry, wlMu cell, QlMh[] intervals, ulb3[] directions, double[] costs, double[] heuristics)
		{
			double num = this.GetLabelCrossingCost(cell, entry.HYAt);
			// A zero cost is not passed on, so Mqfm.b only sees cells that cross at least one
			// counted label.
			if (num > 0)
			{
				Mqfm.b(costs, num);
			}
		}

		protected internal override double SjN0(JleK entry)
		{
			DlNB context = base.HjNB;
			BAZ3 groupInfo = context.pj7n();
			double num = 0;
			if (base.HjNB.yYhN(entry.HYAt))
			{
				PenaltySettings penalties = context.NYh0().xj7x;
				// The cost is applied only when this penalty is at least as high as both the node
				// label crossing penalty and the minimum node-to-edge distance penalty.
				if (this.labelCrossingPenalty >= penalties.GetNodeLabelCrossingPenalty() && this.labelCrossingPenalty >= penalties.GetMinimumNodeToEdgeDistancePenalty())
				{
					// The result is the penalty times the count from Vjew; for example, a penalty
					// of 2.5 and a count of 3 give 7.5.
					int count = groupInfo.Vjew(entry.HYAt);
					num = this.labelCrossingPenalty * (double)count;
				}
			}
			else if (groupInfo.BjeZ(entry.HYAt))
			{
				// Otherwise the cost is one flat penalty whenever BjeZ holds for the cell.
				num = this.labelCrossingPenalty;
			}
			return num;
		}

		private double GetLabelCrossingCost(wlMu cell, wlMu currentCell)
		{
			if (!this.labelCrossingEnabled)
			{
				return 0;
			}
			System.Collections.Generic.IList<object> weights = (System.Collections.Generic.IList<object>)cell.IYlN(RlMN.vlMg);
			if (weights == null)
			{
				return 0;
			}
			if (weights.Count == 0)
			{
				return 0;
			}
			// The labels are stored in parallel with the weights. The cost is zero when this cell
			// holds the same labels as the current cell, as compared by ContainSameElements.
			System.Collections.Generic.IList<object> labels = (System.Collections.Generic.IList<object>)cell.IYlN(RlMN.rlMx);
			System.Collections.Generic.IList<object> currentLabels = (System.Collections.Generic.IList<object>)currentCell.IYlN(RlMN.rlMx);
			if (labels != null && currentLabels != null && DAKO.ContainSameElements(labels, currentLabels))
			{
				return 0;
			}
			if (base.HjNB.pj7n().a(labels))
			{
				return 0;
			}
			YlMA target = base.HjNB.gYh9().Target;
			// A single label that is the same reference as the owner in the route target's gAKv
			// data costs nothing.
			if (labels != null && labels.Count == 1 && target.tYlv() is VAKp.gAKv && labels[0] == ((VAKp.gAKv)target.tYlv()).a())
			{
				return 0;
			}
			// Labels whose edges share the current edge's group id also cost nothing.
			if (this.BelongToCurrentGroup(labels))
			{
				return 0;
			}
			double num = 0;
			IIterator iterator = mqf8.c(weights);
			while (iterator.HasNext())
			{
				num += (double)gqw7.f((System.IConvertible)(System.Nullable<double>)iterator.Next()) * this.labelCrossingPenalty;
			}
			return num;
		}

		/// <summary>
		/// Returns true only when the current edge has a group id other than itself and every
		/// label's edge maps to that same id. An empty label list gives true, and ids are compared
		/// by reference.
		/// </summary>
		private bool BelongToCurrentGroup(System.Collections.Generic.IList<object> labels)
		{
			eAsJ groupIds = base.XjNv().Hjkq();
			LqyC graph = base.XjNv().XjKM;
			zaldaNia.Algorithms.Edge edge = base.HjNB.RYh1();
			object groupId = groupIds.BjeZ(edge);
			if (groupId == null)
			{
				return false;
			}
			if (groupId == edge)
			{
				return false;
			}
			IIterator iterator = mqf8.c(labels);
			while (iterator.HasNext())
			{
				// Any element that is not a PAYe ends the check with false.
				PAYe label = iterator.Next() as PAYe;
				if (label == null)
				{
					return false;
				}
				zaldaNia.Algorithms.Edge labelEdge = graph.AjLW(label);
				if (groupIds.BjeZ(labelEdge) != groupId)
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// The counts must match first; then each element yielded by the first oqwb must be
		/// contained in the second.
		/// </summary>
		private static bool ContainSameElements(System.Collections.Generic.IList<object> first, System.Collections.Generic.IList<object> second)
		{
			if (first.Count != second.Count)
			{
				return false;
			}
			oqwb firstSet = new oqwb(first);
			oqwb secondSet = new oqwb(second);
			IIterator iterator = firstSet.ri();
			while (iterator.HasNext())
			{
				if (!secondSet.Contains(iterator.Next()))
				{
					return false;
				}
			}
			return true;
		}
	}
}
