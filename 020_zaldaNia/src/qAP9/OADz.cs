/*
 * Charges the minimum node-to-edge distance penalty for steps into cells overlapping node labels,
 * and for cells inside group nodes. VjNF reads the label and weight lists that CA8V stored on the
 * next cell and passes their weighted sum to Mqfm.b with the candidate costs. SjN0 adds a
 * group-depth term.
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
	internal class OADz : qAoN
	{
		private double cost;

		private bool active;

		protected internal override void FjNU(DlNB context)
		{
			base.FjNU(context);
			cost = HjNB.NYh0().xj7x.GetMinimumNodeToEdgeDistancePenalty();
			active = cost > 0.0;
		}

		internal override void VjNF(JleK entry, wlMu cell, QlMh[] ranges, ulb3[] turns, double[] costs, double[] extraCosts)
		{
			double penalty = LabelCost(cell, entry.HYAt);
			if (penalty > 0.0)
			{
				Mqfm.b(costs, penalty);
			}
		}

		protected internal override double SjN0(JleK entry)
		{
			DlNB context = HjNB;
			BAZ3 groups = context.pj7n();
			double result = 0.0;
			if (!HjNB.yYhN(entry.HYAt))
			{
				if (groups.BjeZ(entry.HYAt))
				{
					PenaltySettings settings = context.NYh0().xj7x;
					// This term is charged only when this penalty is at least both other
					// penalties. zADw runs the mirror test, so equal penalties charge in both. For
					// example, a cost of 5 at depth 2 gives 10.
					if (cost >= settings.GetMinimumGroupNodeToEdgeDistancePenalty() && cost >= settings.GetNodeLabelCrossingPenalty())
					{
						int depth = groups.Vjew(entry.HYAt);
						result = cost * (double) depth;
					}
				}
			}
			return result;
		}

		private double LabelCost(wlMu cell, wlMu previousCell)
		{
			if (!active)
			{
				return 0.0;
			}
			IList<object> weights = (IList<object>) cell.IYlN(RlMN.ylMd);
			if (weights == null)
			{
				return 0.0;
			}
			if (weights.Count == 0)
			{
				return 0.0;
			}
			IList<object> labels = (IList<object>) cell.IYlN(RlMN.ElMc);
			IList<object> previousLabels = (IList<object>) previousCell.IYlN(RlMN.ElMc);
			// Staying among the same labels as the previous cell is free, as is any label list
			// accepted by pj7n().a.
			if (labels != null && previousLabels != null && SameElements(labels, previousLabels))
			{
				return 0.0;
			}
			if (HjNB.pj7n().a(labels))
			{
				return 0.0;
			}
			double result = 0.0;
			IIterator iterator = mqf8.c<object>(weights);
			while (iterator.HasNext())
			{
				double? weight = (double?) iterator.Next();
				result += gqw7.f(weight) * cost;
			}
			return result;
		}

		/// <summary>
		/// Compares the lists as sets once their counts match, so [a, a, b] and [a, b, b] count as
		/// the same.
		/// </summary>
		private static bool SameElements(IList<object> first, IList<object> second)
		{
			if (first.Count != second.Count)
			{
				return false;
			}
			oqwb firstSet = new oqwb(first);
			oqwb secondSet = new oqwb(second);
			var iterator = firstSet.ri();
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
