/*
 * Charges the node label crossing penalty when a route step enters or leaves a node, using wlMu.a
 * node lists for the cells on both sides of the step. cjNi prices the step already taken from the
 * predecessor entry, VjNF prices a candidate step into the next cell, and both share IsPenalized.
 * SjN0 adds the group-depth term. nodeFilter, set in Initialize and cleared by ajeM, must be
 * present whenever IsPenalized runs. FjNU captures the target box per edge.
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

namespace qAP9
{
	internal class zADw : qAoN
	{
		private double cost;
		private vAxE targetBounds;

		private klQi nodeFilter;

		private bool active;

		protected internal override void ajeM()
		{
			base.ajeM();
			targetBounds = null;
			nodeFilter = null;
		}

		protected internal override void Initialize(QlNU graph)
		{
			base.Initialize(graph);
			nodeFilter = graph.GYhR();
		}

		protected internal override void FjNU(DlNB context)
		{
			base.FjNU(context);
			cost = context.NYh0().xj7x.GetNodeLabelCrossingPenalty();
			active = cost > 0.0;
			if (active)
			{
				targetBounds = context.pYhk().hj80();
			}
		}

		protected internal override double cjNi(JleK entry)
		{
			if (!active)
			{
				return 0.0;
			}
			double result = 0.0;
			if (entry.sYAs() != null)
			{
				wlMu cell = entry.HYAt;
				IList<object> previousNodes = wlMu.a(entry.sYAs().HYAt);
				IList<object> currentNodes = wlMu.a(cell);
				if (IsPenalized(entry.sYAs(), previousNodes, currentNodes))
				{
					result += cost;
				}
			}
			return result;
		}

		internal override void VjNF(JleK entry, wlMu cell, QlMh[] ranges, ulb3[] turns, double[] costs, double[] extraCosts)
		{
			if (!active)
			{
				return;
			}
			double penalty;
			if (!IsPenalized(entry, cell))
			{
				penalty = 0;
			}
			else
			{
				penalty = cost;
			}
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
			if (!context.yYhN(entry.HYAt))
			{
				if (groups.BjeZ(entry.HYAt))
				{
					PenaltySettings settings = context.NYh0().xj7x;
					// This mirrors OADz.SjN0: the term is charged only when this penalty is not
					// below the other two.
					if (cost >= settings.GetMinimumNodeToEdgeDistancePenalty() && cost >= settings.GetMinimumGroupNodeToEdgeDistancePenalty())
					{
						int depth = groups.Vjew(entry.HYAt);
						result = cost * (double) depth;
					}
				}
			}
			return result;
		}

		private bool IsPenalized(JleK entry, wlMu cell)
		{
			IList<object> previousNodes = wlMu.a(entry.HYAt);
			IList<object> currentNodes = wlMu.a(cell);
			return IsPenalized(entry, previousNodes, currentNodes);
		}

		/// <summary>
		/// Returns false at once for node lists accepted by pj7n().a. Entering a node costs the
		/// penalty unless TYVq() holds and the node matches Target.tYlv() or holds a target port
		/// candidate. Leaving a node costs only if TYVq() holds, the node contains the target box
		/// or a target candidate, and IsMixedPath is true.
		/// </summary>
		private bool IsPenalized(JleK entry, IList<object> previousNodes, IList<object> currentNodes)
		{
			if (HjNB.pj7n().a(currentNodes))
			{
				return false;
			}
			rAp6 entered = FindEnteredNode(previousNodes, currentNodes);
			if (entered != null)
			{
				if (!entry.TYVq())
				{
					return true;
				}
				if (!entered.Equals(HjNB.gYh9().Target.tYlv()) && !HasPortCandidateInside(entered))
				{
					return true;
				}
			}
			rAp6 left = FindLeftNode(previousNodes, currentNodes);
			if (left == null)
			{
				return false;
			}
			bool penalized = false;
			if (entry.TYVq())
			{
				penalized = ContainsTarget(left) || HasPortCandidateInside(left);
			}
			return penalized && IsMixedPath(entry);
		}

		/// <summary>
		/// Walks back through the predecessors and stops early once both flags are false. A path
		/// whose cells all pass wYhE, or all pass yYhN, is not mixed.
		/// </summary>
		private bool IsMixedPath(JleK entry)
		{
			bool allSource = true;
			bool allTarget = true;
			for (JleK current = entry; (allSource || allTarget) && current != null; current = current.sYAs())
			{
				allSource &= HjNB.wYhE(current.HYAt);
				allTarget &= HjNB.yYhN(current.HYAt);
			}
			return !(allSource || allTarget);
		}

		private bool ContainsTarget(rAp6 node)
		{
			return Contains(targetBounds, node);
		}

		private bool HasPortCandidateInside(rAp6 node)
		{
			FAwc candidates = HjNB.gYh9().AjkV();
			IList<object> targetCandidates = candidates.b(false);
			if (!targetCandidates.Any())
			{
				return false;
			}
			vAxE bounds = XjNv().XjKM.QjaU(node);
			IIterator iterator = mqf8.c<object>(targetCandidates);
			while (iterator.HasNext())
			{
				LllN candidate = (LllN) iterator.Next();
				fhpl location = candidates.a(candidate, false);
				if (bounds.SjbO(location))
				{
					return true;
				}
			}
			return false;
		}

		private bool Contains(vAxE box, rAp6 node)
		{
			vAxE bounds = XjNv().XjKM.QjaU(node);
			// Widens the node bounds by 1e-6 per side before calling SjbO, so a target box
			// touching the node border still counts as inside.
			return new vAxE(bounds.X - 1E-06, bounds.Y - 1E-06, bounds.Width + 2E-06, bounds.Height + 2E-06).SjbO(box);
		}

		/// <summary>
		/// Returns the first unfiltered current node that was not in the previous list, or that was
		/// in it but is not the source node while the source node was in the previous list.
		/// </summary>
		private rAp6 FindEnteredNode(IList<object> previousNodes, IList<object> currentNodes)
		{
			for (int index = 0; index < currentNodes.Count; index++)
			{
				rAp6 node = (rAp6) currentNodes[index];
				if (nodeFilter.vYUD(node))
				{
					continue;
				}
				if (!previousNodes.Contains(node))
				{
					return node;
				}
				object source = HjNB.gYh9().Xj78.tYlv();
				if ((object) node != source && previousNodes.Contains(source))
				{
					return node;
				}
			}
			return null;
		}

		/// <summary>
		/// Returns the first unfiltered previous node missing from the current list, or null if
		/// there is none.
		/// </summary>
		private rAp6 FindLeftNode(IList<object> previousNodes, IList<object> currentNodes)
		{
			for (int index = 0; index < previousNodes.Count; index++)
			{
				rAp6 node = (rAp6) previousNodes[index];
				if (nodeFilter.vYUD(node))
				{
					continue;
				}
				if (currentNodes.Contains(node))
				{
					continue;
				}
				return node;
			}
			return null;
		}
	}
}
