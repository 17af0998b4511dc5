/*
 * Prices steps near the start of a route with the penalty from
 * GetMinimumFirstSegmentLengthPenalty, looking at entries that hierarchy.vYUD rejects, as
 * collected by GetOtherNodes. cjNi charges a cell once when IsBlockedByNode finds an unrelated
 * entry there, and once more when the step from its predecessor crosses a border. VjNF charges a
 * step directly, or defers to the base when the edge has restricted rules. bjNT gives the charge
 * for each interval. Exemptions rely on endpoint ancestors, rule areas from the edge's rules and
 * nearness to the target bounds.
 */
using System;
using System.Collections.Generic;
using zaldaNia.Algorithms;
using zaldaNia.Layout.Router.Polyline;
using zaldaNia.Utils.Collections;

namespace qAP9
{
	internal class bADk : qAoN
	{
		private double penalty;
		private object sourceNode;
		private object targetNode;
		private vAxE targetBounds;
		private klQi hierarchy;
		private bool enabled;
		private FAwc rules;
		/// <summary>
		/// True when any rule's WjI7 differs from (lqzF)255; it picks the branch VjNF takes.
		/// </summary>
		private bool hasRestrictedRules;

		protected internal override void ajeM()
		{
			base.ajeM();
			sourceNode = null;
			targetNode = null;
			targetBounds = null;
			hierarchy = null;
			rules = null;
			hasRestrictedRules = false;
		}

		protected internal override void Initialize(QlNU graph)
		{
			base.Initialize(graph);
			hierarchy = graph.GYhR();
		}

		protected internal override void FjNU(DlNB context)
		{
			base.FjNU(context);
			penalty = context.NYh0().xj7x.GetMinimumFirstSegmentLengthPenalty();
			enabled = penalty > 0.0;
			if (enabled)
			{
				iACM edgeInfo = HjNB.gYh9();
				sourceNode = edgeInfo.Xj78.tYlv();
				targetNode = edgeInfo.Target.tYlv();
				targetBounds = context.pYhk().hj80();
				rules = edgeInfo.AjkV();
				hasRestrictedRules = HasRestrictedRule(rules);
			}
		}

		private static bool HasRestrictedRule(FAwc ruleSet)
		{
			IIterator enumerator = mqf8.c<object>(ruleSet.a(false));
			while (enumerator.HasNext())
			{
				LllN rule = (LllN)enumerator.Next();
				if (rule != null && rule.WjI7() != (lqzF)255)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Up to two penalties per cell: with penalty 3, a blocked cell reached across a border
		/// costs 6. The first path cell costs nothing.
		/// </summary>
		protected internal override double cjNi(JleK path)
		{
			double cost = 0.0;
			if (enabled && path.sYAs() != null)
			{
				if (IsBlockedByNode(path.HYAt))
				{
					cost += penalty;
				}
				if (CrossesGroupBorder(path.sYAs(), path.HYAt, path.PYA8()))
				{
					cost += penalty;
				}
			}
			return cost;
		}

		/// <summary>
		/// Only the first entry that is neither the source nor the target object is examined. It
		/// blocks unless an endpoint ancestor overlaps the cell, it lies in a rule area, or it is
		/// near the target.
		/// </summary>
		private bool IsBlockedByNode(wlMu cell)
		{
			lqaY nodes = GetOtherNodes(cell);
			rAp6 found = null;
			for (int i = 0; i < nodes.a(); i++)
			{
				rAp6 node = (rAp6)nodes.b(i);
				if (hierarchy.vYUD(node))
				{
					continue;
				}
				if (node == sourceNode)
				{
					continue;
				}
				if (node == targetNode)
				{
					continue;
				}
				found = node;
				break;
			}
			if (found == null)
			{
				return false;
			}
			if (HasOverlappingAncestor(found, cell))
			{
				return false;
			}
			if (IsInRuleArea(found))
			{
				return false;
			}
			if (IsNearTarget(found))
			{
				return false;
			}
			return true;
		}

		internal override void VjNF(JleK path, wlMu next, QlMh[] intervals, ulb3[] directions, double[] costs, double[] bounds)
		{
			if (hasRestrictedRules)
			{
				base.VjNF(path, next, intervals, directions, costs, bounds);
				return;
			}
			double cost = 0.0;
			if (enabled && CrossesGroupBorder(path, next, null))
			{
				cost = penalty;
			}
			if (cost > 0.0)
			{
				Mqfm.b(costs, cost);
			}
		}

		protected override double bjNT(JleK path, wlMu next, QlMh interval, ulb3 direction, double currentCost)
		{
			double result = 0.0;
			if (enabled && CrossesGroupBorder(path, next, interval))
			{
				result = penalty;
			}
			return result;
		}

		private bool CrossesGroupBorder(JleK path, wlMu next, QlMh interval)
		{
			// next is never charged when blocked.d holds for it, or when both BjeZ and f do.
			BAZ3 blocked = HjNB.pj7n();
			if (blocked.BjeZ(next) && blocked.f(next))
			{
				return false;
			}
			if (blocked.d(next))
			{
				return false;
			}
			wlMu current = path.HYAt;
			IList<object> excludedAtCurrent = wlMu.a(current);
			lqaY currentNodes = GetOtherNodes(current);
			lqaY nextNodes = GetOtherNodes(next);
			rAp6 entered = FindEnteredNode(currentNodes, nextNodes, excludedAtCurrent);
			// An entered entry is exempt when blocked.c or blocked.d holds for it or an endpoint
			// ancestor covers it. Away from the target and outside every rule area it is charged.
			// Near the target it is charged only when an interval is given and rules.a rejects it.
			// Every other case falls through.
			if (entered != null)
			{
				if (blocked.c((object)entered))
				{
					return false;
				}
				if (blocked.d((object)entered))
				{
					return false;
				}
				if (HasOverlappingAncestor(entered, next))
				{
					return false;
				}
				bool nearTarget = IsNearTarget(entered);
				if (!nearTarget && !IsInRuleArea(entered))
				{
					return true;
				}
				if (nearTarget && interval != null && !rules.a(interval, false))
				{
					return true;
				}
			}
			IList<object> excludedAtNext = wlMu.a(next);
			// A left entry counts only when it is near the target or in a rule area, and then only
			// once the path has left both endpoints.
			rAp6 left = FindLeftNode(currentNodes, nextNodes, excludedAtNext);
			if (left == null)
			{
				return false;
			}
			if (!IsNearTarget(left) && !IsInRuleArea(left))
			{
				return false;
			}
			return LeavesEndpoints(path);
		}

		/// <summary>
		/// Walks the MYUt chain upward. An ancestor counts when it is an endpoint, jAx2 holds
		/// between the cell box and its rectangle, and its rectangle passes SjbO with the node's.
		/// The cell box is shrunk by 1e-6 on every side.
		/// </summary>
		private bool HasOverlappingAncestor(rAp6 node, wlMu cell)
		{
			rAp6 ancestor = hierarchy.MYUt(node);
			if (ancestor == null)
			{
				return false;
			}
			LqyC layout = XjNv().XjKM;
			vAxE cellBox = new vAxE(cell.Ajs6() + 1E-06, cell.ojsB() + 1E-06, cell.Aj2A - 2E-06, cell.Vj2V - 2E-06);
			while (ancestor != null)
			{
				if (IsEndpoint(ancestor))
				{
					vAxE ancestorBounds = layout.QjaU(ancestor);
					if (vAxE.jAx2(cellBox, ancestorBounds) && ancestorBounds.SjbO(layout.QjaU(node)))
					{
						return true;
					}
				}
				ancestor = hierarchy.MYUt(ancestor);
			}
			return false;
		}

		/// <summary>
		/// False whenever gYh9().rjkY() is true; otherwise it compares by reference with the edge's
		/// source and target.
		/// </summary>
		private bool IsEndpoint(rAp6 node)
		{
			Edge edge = HjNB.RYh1();
			if (HjNB.gYh9().rjkY())
			{
				return false;
			}
			return (object)edge.Source == (object)node || (object)edge.Target == (object)node;
		}

		/// <summary>
		/// Same backward walk as CAD1.LeavesEndpoints: true only after a cell has failed the source
		/// test and a cell has failed the target test.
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

		private bool IsNearTarget(rAp6 node)
		{
			return IsNear(targetBounds, node);
		}

		/// <summary>
		/// False at once when mqf8.b holds for the rule list; otherwise true at the first rule
		/// whose area from rules.a passes SjbO with the node's rectangle.
		/// </summary>
		private bool IsInRuleArea(rAp6 node)
		{
			IList<object> areaRules = rules.b(false);
			if (mqf8.b<object>((ICollection<object>)areaRules))
			{
				return false;
			}
			vAxE bounds = XjNv().XjKM.QjaU(node);
			IIterator enumerator = mqf8.c<object>(areaRules);
			while (enumerator.HasNext())
			{
				LllN rule = (LllN)enumerator.Next();
				fhpl area = rules.a(rule, false);
				if (bounds.SjbO(area))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Same enlargement as CAD1.IsNear: spacing on every side plus the node's insets.
		/// </summary>
		private bool IsNear(vAxE bounds, rAp6 node)
		{
			double spacing = XjNv().AjcI.Ojky();
			vAxE rect = XjNv().XjKM.QjaU(node);
			Wlql insets = Wlql.xlqR(XjNv().XjKM, node);
			vAxE enlarged = new vAxE(rect.X - spacing - insets.plqu, rect.Y - spacing - insets.ilqY, rect.Width + 2.0 * spacing + insets.plqu + insets.ilqO, rect.Height + 2.0 * spacing + insets.ilqY + insets.Mlq3);
			return enlarged.SjbO(bounds);
		}

		/// <summary>
		/// An entry of next that is not matched by currentNodes.d is returned if not excluded. An
		/// excluded entry is still returned when excluded lists the source object and nextNodes.a()
		/// exceeds 1.
		/// </summary>
		private rAp6 FindEnteredNode(lqaY currentNodes, lqaY nextNodes, IList<object> excluded)
		{
			for (int i = 0; i < nextNodes.a(); i++)
			{
				rAp6 node = (rAp6)nextNodes.b(i);
				if (hierarchy.vYUD(node))
				{
					continue;
				}
				if (currentNodes.d((object)node))
				{
					continue;
				}
				if (!excluded.Contains(node))
				{
					return node;
				}
				if (excluded.Contains(sourceNode) && nextNodes.a() > 1)
				{
					return node;
				}
			}
			return null;
		}

		private rAp6 FindLeftNode(lqaY currentNodes, lqaY nextNodes, IList<object> excluded)
		{
			for (int i = 0; i < currentNodes.a(); i++)
			{
				rAp6 node = (rAp6)currentNodes.b(i);
				if (hierarchy.vYUD(node))
				{
					continue;
				}
				if (nextNodes.d((object)node))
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
		/// A fresh lqaY on each call, holding in list order the entries that vYUD rejects.
		/// </summary>
		private lqaY GetOtherNodes(wlMu cell)
		{
			IList<object> nodes = wlMu.b(cell);
			lqaY result = new lqaY();
			for (int i = 0; i < nodes.Count; i++)
			{
				rAp6 node = (rAp6)nodes[i];
				if (hierarchy.vYUD(node))
				{
					continue;
				}
				result.a(node);
			}
			return result;
		}
	}
}
