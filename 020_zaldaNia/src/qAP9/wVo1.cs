/*
 * Gives each edge a direction from the values stored under directionKey, keeping only edges whose
 * direction does not close a cycle. It then runs an rlDQ layout with those values registered under
 * both directionKey and rlDQ.sl8H. OrientEdges queues start nodes first and then all other nodes,
 * and the recursive Visit follows edges in their stated direction. Afterwards both keys get their
 * former providers back, and sl8H is removed if it had none.
 */
using zaldaNia.Algorithms;

namespace qAP9
{
	/// <summary>
	/// Stage that directs the edges according to the values of a given data provider and runs a nested layout on the result.
	/// </summary>
	/// <seealso cref="T:qAP9.jAYF" />
	internal class wVo1 : jAYF
	{
		private readonly long timeLimit;

		private readonly object directionKey;

		private IDataProvider directions;

		internal wVo1(object directionKey, long timeLimit)
		{
			this.timeLimit = timeLimit;
			this.directionKey = directionKey;
		}

		/// <summary>
		/// Directs the edges of the given graph and applies the nested layout.
		/// </summary>
		/// <param name="graph">The graph to lay out.</param>
		public virtual void ApplyLayout(LqyC graph)
		{
			// Without a provider under directionKey the stage does nothing.
			directions = graph.ijb7(directionKey);
			if (directions == null)
			{
				return;
			}
			// Kept so that the caller's sl8H provider can be put back after the layout.
			IDataProvider previousDirections = graph.ijb7(rlDQ.sl8H);
			NqCc edgeDirections = OrientEdges(graph);
			graph.ujeh(directionKey, edgeDirections);
			graph.ujeh(rlDQ.sl8H, edgeDirections);
			rlDQ layout = new rlDQ();
			layout.KY35(0.0);
			layout.eY3C(0.0);
			layout.mY3X(0.0);
			layout.IjXY(0.0);
			layout.wjkB(false);
			layout.HjMY(false);
			layout.hYOw(false);
			layout.wjkF(timeLimit);
			layout.Yji9(graph);
			graph.ujeh(directionKey, directions);
			if (previousDirections != null)
			{
				graph.ujeh(rlDQ.sl8H, previousDirections);
			}
			else
			{
				graph.Ijbk(rlDQ.sl8H);
			}
		}

		private void Visit(rAp6 node, NqCc edgeDirections, sbyte[] states)
		{
			fqJR edgeCursor = node.QApv();
			while (edgeCursor.vj5N())
			{
				zaldaNia.Algorithms.Edge edge = edgeCursor.SjnK;
				bool outgoing = edge.Source == node;
				// An edge is followed when its value is positive on an outgoing edge or negative
				// on an incoming one, and a value of zero leaves it unused.
				if (outgoing ? directions.GetDouble(edge) > 0.0 : directions.GetDouble(edge) < 0.0)
				{
					rAp6 opposite = outgoing ? edge.Target : edge.Source;
					sbyte state = states[opposite.mApJ()];
					// No edge leads into a start node, so a target in state 1 lies on the current
					// recursion path; such an edge would close a cycle and is not written.
					if (state == 0)
					{
						edgeDirections.SetDouble(edge, directions.GetDouble(edge));
						states[opposite.mApJ()] = 1;
						Visit(opposite, edgeDirections, states);
					}
					else if (state == 2)
					{
						edgeDirections.SetDouble(edge, directions.GetDouble(edge));
					}
				}
				edgeCursor.fj57();
			}
			states[node.mApJ()] = 2;
		}

		private NqCc OrientEdges(LqyC graph)
		{
			NqCc edgeDirections = uhOT.chOk();
			qqOh queue = new qqOh();
			// The state per node index is 0 for unseen, 1 for a queued start or a node on the
			// current path, and 2 for finished.
			sbyte[] states = new sbyte[graph.qAm8()];
			gqJh nodeCursor = graph.Vjbm();
			while (nodeCursor.vj5N())
			{
				rAp6 node = nodeCursor.qjnJ;
				// A node is a start when no edge points into it under directions.
				bool isStart = true;
				fqJR incoming = node.mApB(null);
				while (incoming.vj5N() && isStart)
				{
					zaldaNia.Algorithms.Edge edge = incoming.SjnK;
					if (directions.GetDouble(edge) > 0.0)
					{
						isStart = false;
					}
					incoming.fj57();
				}
				fqJR outgoing = node.BApE(null);
				while (outgoing.vj5N() && isStart)
				{
					zaldaNia.Algorithms.Edge edge = outgoing.SjnK;
					if (directions.GetDouble(edge) < 0.0)
					{
						isStart = false;
					}
					outgoing.fj57();
				}
				if (isStart)
				{
					queue.Add(node);
					states[node.mApJ()] = 1;
				}
				nodeCursor.fj57();
			}
			nodeCursor = graph.Vjbm();
			while (nodeCursor.vj5N())
			{
				rAp6 node = nodeCursor.qjnJ;
				if (states[node.mApJ()] != 1)
				{
					queue.Add(node);
				}
				nodeCursor.fj57();
			}
			while (!queue.kqOp())
			{
				rAp6 node = (rAp6)queue.WqO9();
				// Nodes finished by an earlier search are skipped.
				if (states[node.mApJ()] != 2)
				{
					states[node.mApJ()] = 1;
					Visit(node, edgeDirections, states);
				}
			}
			return edgeDirections;
		}
	}
}
