/*
 * Adds the GetEdgeLabelCrossingPenalty cost to a routing step when that step involves nodes from
 * the graph's GYhR set other than the edge's own ends. FjNU must run for each context before cjNi
 * or VjNF. It reads the penalty, enables the cost only when the penalty is positive, and caches
 * the source and target nodes and their bounds. ajeM clears these caches.
 */
using System;
using System.Collections.Generic;
using zaldaNia.Algorithms;
namespace qAP9
{
	internal class cAt6 : qAoN
	{
		private double penalty;

		private bool enabled;

		private object sourceNode;

		private object targetNode;

		private vAxE sourceBounds;

		private vAxE targetBounds;

		private klQi groupNodes;

		protected internal override void ajeM()
		{
			base.ajeM();
			sourceNode = null;
			targetNode = null;
			sourceBounds = null;
			targetBounds = null;
			groupNodes = null;
		}

		protected internal override void Initialize(QlNU graph)
		{
			base.Initialize(graph);
			groupNodes = graph.GYhR();
		}

		protected internal override void FjNU(DlNB context)
		{
			base.FjNU(context);
			penalty = context.NYh0().xj7x.GetEdgeLabelCrossingPenalty();
			enabled = penalty > 0.0;
			if (enabled)
			{
				iACM edge = context.gYh9();
				sourceNode = edge.Xj78.tYlv();
				targetNode = edge.Target.tYlv();
				sourceBounds = context.wYh2().hj80();
				targetBounds = context.pYhk().hj80();
			}
		}

		protected internal override double cjNi(JleK element)
		{
			if (enabled)
			{
				if (!XjNv().Hjkq().Vjew(HjNB.RYh1()))
				{
					double cost = 0.0;
					if (element.sYAs() != null)
					{
						// The penalty is charged once, not per node, when this element or its
						// predecessor has a foreign node; a first element with no predecessor
						// costs nothing.
						bool currentHasForeignNode = HasForeignNode(element.HYAt);
						bool previousHasForeignNode = HasForeignNode(element.sYAs().HYAt);
						if (previousHasForeignNode || currentHasForeignNode)
						{
							cost += penalty;
						}
					}
					return cost;
				}
			}
			return 0.0;
		}

		internal override void VjNF(JleK element, wlMu nodes, QlMh[] candidates, ulb3[] moves, double[] costs, double[] baseCosts)
		{
			if (!enabled)
			{
				return;
			}
			double cost = 0.0;
			if (CrossesForeignNode(element, nodes))
			{
				cost = penalty;
			}
			if (cost > 0.0)
			{
				Mqfm.b(costs, cost);
			}
		}

		/// <summary>
		/// A node is foreign when it is in groupNodes, is not the source node and does not touch
		/// the source bounds.
		/// </summary>
		private bool HasForeignNode(wlMu nodes)
		{
			IIterator cursor = mqf8.c<object>(wlMu.a(nodes));
			while (cursor.HasNext())
			{
				rAp6 node = (rAp6)cursor.Next();
				if (!groupNodes.vYUD(node) || (object)node == sourceNode)
				{
					continue;
				}
				if (IsAtSource(node))
				{
					continue;
				}
				return true;
			}
			return false;
		}

		private bool CrossesForeignNode(JleK element, wlMu nodes)
		{
			IList<object> currentNodes = wlMu.a(element.HYAt);
			IList<object> nextNodes = wlMu.a(nodes);
			// Any group node entered by this move that does not touch the target bounds is charged
			// at once.
			lqaY enteredNodes = GetEnteredNodes(currentNodes, nextNodes);
			if (enteredNodes != null)
			{
				for (int i = 0; i < enteredNodes.a(); i++)
				{
					rAp6 node = (rAp6)enteredNodes.b(i);
					if (!IsAtTarget(node))
					{
						return true;
					}
				}
			}
			lqaY leftNodes = GetLeftNodes(currentNodes, nextNodes);
			if (leftNodes != null)
			{
				for (int j = 0; j < leftNodes.a(); j++)
				{
					rAp6 node = (rAp6)leftNodes.b(j);
					bool atSource = IsAtSource(node);
					bool atTarget = IsAtTarget(node);
					bool allowed;
					// A left node is charged only when it touches the target bounds and is not the
					// source node, and then only if it misses the source bounds or is not the
					// target node.
					if (!atTarget || (object)node == sourceNode)
					{
						allowed = true;
					}
					else if (!atSource)
					{
						allowed = false;
					}
					else
					{
						allowed = (object)node == targetNode;
					}
					if (!allowed)
					{
						return true;
					}
				}
			}
			return false;
		}

		private bool IsAtTarget(rAp6 node)
		{
			return Touches(targetBounds, node);
		}

		private bool IsAtSource(rAp6 node)
		{
			return Touches(sourceBounds, node);
		}

		private bool Touches(vAxE bounds, rAp6 node)
		{
			vAxE nodeBounds = XjNv().XjKM.QjaU(node);
			// Widens the node's box by 1e-6 on every side before the SjbO test; a box at x 10 with
			// width 5 becomes x 9.999999 with width 5.000002.
			vAxE enlargedBounds = new vAxE(nodeBounds.X - 1E-06, nodeBounds.Y - 1E-06, nodeBounds.Width + 2E-06, nodeBounds.Height + 2E-06);
			return enlargedBounds.SjbO(bounds);
		}

		/// <summary>
		/// Returns null instead of an empty list when nothing qualifies, so callers test for null;
		/// each Contains check scans the whole list, so the cost is the product of the two list
		/// lengths.
		/// </summary>
		private lqaY GetEnteredNodes(IList<object> currentNodes, IList<object> nextNodes)
		{
			lqaY result = null;
			for (int i = 0; i < nextNodes.Count; i++)
			{
				rAp6 node = (rAp6)nextNodes[i];
				if (!groupNodes.vYUD(node) || currentNodes.Contains(node))
				{
					continue;
				}
				if (result == null)
				{
					result = new lqaY(nextNodes.Count);
				}
				result.a(node);
			}
			return result;
		}

		private lqaY GetLeftNodes(IList<object> currentNodes, IList<object> nextNodes)
		{
			lqaY result = null;
			for (int i = 0; i < currentNodes.Count; i++)
			{
				rAp6 node = (rAp6)currentNodes[i];
				if (!groupNodes.vYUD(node) || nextNodes.Contains(node))
				{
					continue;
				}
				if (result == null)
				{
					result = new lqaY(currentNodes.Count);
				}
				result.a(node);
			}
			return result;
		}
	}

}
