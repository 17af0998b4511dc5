/*
 * Prices route steps near entries that hierarchy.vYUD accepts, using the penalty from
 * GetMinimumLastSegmentLengthPenalty. Initialize takes the hierarchy from the graph. FjNU reads
 * the penalty for each edge and, when it is positive, captures the source and target objects and
 * bounds. cjNi charges a cell pair when either cell lists an entry that HasForeignGroup counts.
 * VjNF charges a step into next when CrossesGroupBorder reports that an entry is entered away from
 * the target or left near it.
 */
using System;
using System.Collections.Generic;
using zaldaNia.Algorithms;
using zaldaNia.Layout.Router.Polyline;

namespace qAP9
{
	internal class CAD1 : qAoN
	{
		private double penalty;
		private object sourceNode;
		private object targetNode;
		private vAxE sourceBounds;
		private vAxE targetBounds;
		private klQi hierarchy;
		/// <summary>
		/// False while penalty is zero or negative; cjNi and VjNF then add nothing, and FjNU does
		/// not refresh the node and bounds fields.
		/// </summary>
		private bool enabled;

		protected internal override void ajeM()
		{
			base.ajeM();
			sourceNode = null;
			targetNode = null;
			sourceBounds = null;
			targetBounds = null;
			// penalty and enabled are not reset here; they keep their values until the next FjNU.
			hierarchy = null;
		}

		protected internal override void Initialize(QlNU graph)
		{
			base.Initialize(graph);
			// Must run before any cost call, because HasForeignGroup and the Find methods call
			// vYUD on this reference.
			hierarchy = graph.GYhR();
		}

		protected internal override void FjNU(DlNB context)
		{
			base.FjNU(context);
			penalty = context.NYh0().xj7x.GetMinimumLastSegmentLengthPenalty();
			enabled = penalty > 0.0;
			if (enabled)
			{
				sourceNode = context.gYh9().Xj78.tYlv();
				targetNode = context.gYh9().Target.tYlv();
				sourceBounds = context.wYh2().hj80();
				targetBounds = context.pYhk().hj80();
			}
		}

		protected internal override double cjNi(JleK path)
		{
			if (!enabled)
			{
				return 0.0;
			}
			double cost = 0.0;
			// A first path cell with no predecessor costs nothing. Otherwise the penalty is added
			// once even when both cells qualify: with penalty 5, either or both cells qualifying
			// gives 5.
			if (path.sYAs() != null)
			{
				wlMu current = path.HYAt;
				wlMu previous = path.sYAs().HYAt;
				bool currentHasGroup = HasForeignGroup(current);
				if (HasForeignGroup(previous) || currentHasGroup)
				{
					cost = cost + penalty;
				}
			}
			return cost;
		}

		internal override void VjNF(JleK path, wlMu next, QlMh[] intervals, ulb3[] directions, double[] costs, double[] bounds)
		{
			if (enabled)
			{
				double cost = 0.0;
				if (CrossesGroupBorder(path, next))
				{
					cost = penalty;
				}
				// Mqfm.b is reached only with a positive cost.
				if (cost > 0.0)
				{
					Mqfm.b(costs, cost);
				}
			}
		}

		/// <summary>
		/// True at the first entry that vYUD accepts, that is not the source object and whose
		/// layout rectangle fails SjbO against targetBounds.
		/// </summary>
		private bool HasForeignGroup(wlMu cell)
		{
			IList<object> nodes = wlMu.b(cell);
			for (int i = 0; i < nodes.Count; i++)
			{
				rAp6 node = (rAp6)nodes[i];
				if (!hierarchy.vYUD(node))
				{
					continue;
				}
				if (node == sourceNode)
				{
					continue;
				}
				if (XjNv().XjKM.QjaU(node).SjbO(targetBounds))
				{
					continue;
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// An entered entry away from the target is charged at once. An entered entry near the
		/// target falls through to the check on the entry left, which is charged only when it is
		/// near the target and not exempted below.
		/// </summary>
		private bool CrossesGroupBorder(JleK path, wlMu next)
		{
			wlMu current = path.HYAt;
			IList<object> excludedAtCurrent = wlMu.a(current);
			IList<object> currentNodes = wlMu.b(current);
			IList<object> nextNodes = wlMu.b(next);
			rAp6 entered = FindEnteredGroup(currentNodes, nextNodes, excludedAtCurrent);
			if (entered != null && !IsNearTarget(entered))
			{
				return true;
			}
			IList<object> excludedAtNext = wlMu.a(next);
			rAp6 left = FindLeftGroup(currentNodes, nextNodes, excludedAtNext);
			if (left == null || !IsNearTarget(left))
			{
				return false;
			}
			bool nearSource = IsNearSource(left);
			bool notLeaving = !LeavesEndpoints(path);
			bool ignore;
			// Until the path has left both endpoints, leaving the source object is free. Leaving
			// the target object is also free when it lies near the source bounds.
			if (notLeaving && left == sourceNode)
			{
				ignore = true;
			}
			else if (notLeaving && nearSource)
			{
				ignore = left == targetNode;
			}
			else
			{
				ignore = false;
			}
			return !ignore;
		}

		/// <summary>
		/// Walks back through predecessors. atSource stays true only while every visited cell
		/// passes wYhE or lists sourceNode; atTarget does the same with yYhN and targetNode. The
		/// result is true only once both have failed.
		/// </summary>
		private bool LeavesEndpoints(JleK path)
		{
			bool atSource = true;
			bool atTarget = true;
			DlNB context = this.HjNB;
			for (JleK step = path; (atSource || atTarget) && step != null; step = step.sYAs())
			{
				wlMu cell = step.HYAt;
				atSource &= (context.wYhE(cell) || wlMu.b(cell).Contains(sourceNode));
				atTarget &= (context.yYhN(cell) || wlMu.b(cell).Contains(targetNode));
			}
			return !atSource && !atTarget;
		}

		private bool IsNearTarget(rAp6 group)
		{
			return IsNear(targetBounds, group);
		}

		private bool IsNearSource(rAp6 group)
		{
			return IsNear(sourceBounds, group);
		}

		/// <summary>
		/// Grows the rectangle by spacing on every side plus insets (plqu and ilqO on the low and
		/// high X sides, ilqY and Mlq3 on Y). Example: rect (10, 20, 30, 40), spacing 2 and all
		/// insets 1 give (7, 17, 36, 46).
		/// </summary>
		private bool IsNear(vAxE bounds, rAp6 group)
		{
			double spacing = XjNv().AjcI.Ojky();
			vAxE rect = XjNv().XjKM.QjaU(group);
			Wlql insets = Wlql.xlqR(XjNv().XjKM, group);
			vAxE enlarged = new vAxE(rect.X - spacing - insets.plqu, rect.Y - spacing - insets.ilqY, rect.Width + 2.0 * spacing + insets.plqu + insets.ilqO, rect.Height + 2.0 * spacing + insets.ilqY + insets.Mlq3);
			return enlarged.SjbO(bounds);
		}

		/// <summary>
		/// First entry of nextNodes that vYUD accepts and that is in neither currentNodes nor
		/// excluded; null if there is none.
		/// </summary>
		private rAp6 FindEnteredGroup(IList<object> currentNodes, IList<object> nextNodes, IList<object> excluded)
		{
			for (int i = 0; i < nextNodes.Count; i++)
			{
				rAp6 node = (rAp6)nextNodes[i];
				if (!hierarchy.vYUD(node))
				{
					continue;
				}
				if (currentNodes.Contains(node))
				{
					continue;
				}
				if (excluded.Contains(node))
				{
					continue;
				}
				return node;
			}
			return null;
		}

		/// <summary>
		/// Mirror of FindEnteredGroup over currentNodes, skipping entries in nextNodes or excluded.
		/// </summary>
		private rAp6 FindLeftGroup(IList<object> currentNodes, IList<object> nextNodes, IList<object> excluded)
		{
			for (int i = 0; i < currentNodes.Count; i++)
			{
				rAp6 node = (rAp6)currentNodes[i];
				if (!hierarchy.vYUD(node))
				{
					continue;
				}
				if (nextNodes.Contains(node))
				{
					continue;
				}
				if (excluded.Contains(node))
				{
					continue;
				}
				return node;
			}
			return null;
		}
	}
}
