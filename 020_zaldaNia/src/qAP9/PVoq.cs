/*
 * Runs the base stage through Yji9, then moves each node flagged under EVol that has exactly one
 * neighbor toward that neighbor, and runs Yji9 again if any node moved. A node stays put when it
 * is flagged under XVoh, its neighbor already has too many flagged neighbors, it is closer than
 * minMoveDistance, or grouping or assignment data separate the two. The move step runs only while
 * maxDuration, measured from startTime, has not elapsed.
 */
using zaldaNia.Algorithms;

namespace qAP9
{
	/// <summary>
	/// Stage that moves marked nodes with a single neighbor closer to that neighbor after the core layout.
	/// </summary>
	/// <seealso cref="T:qAP9.nAvr" />
	internal class PVoq : nAvr
	{
		internal static readonly object EVol = "DegreeOneOptimizerStage.DEGREE_ONE_NODE_DPKEY";

		internal static readonly object XVoh = FlXN.klXk;

		private readonly wl5v settings;

		private double preferredDistance = 30.0;

		private double minMoveDistance;

		/// <summary>
		/// long.MaxValue means no time limit, and HasTimeLeft then skips reading the clock.
		/// </summary>
		private long maxDuration = 9223372036854775807L;

		private long startTime;

		public PVoq(wl5v settings)
			: base(null)
		{
			this.settings = settings;
		}

		public virtual double b()
		{
			return preferredDistance;
		}

		public virtual void a(double value)
		{
			preferredDistance = value;
		}

		public virtual long c()
		{
			return maxDuration;
		}

		public virtual void a(long value)
		{
			maxDuration = value;
		}

		public override void ApplyLayout(LqyC graph)
		{
			startTime = gqw7.d();
			Yji9(graph);
			if (khli.shl7(graph).nYq9())
			{
				return;
			}
			if (HasTimeLeft())
			{
				// With preferredDistance 30 this is max(60, 50) = 60; with 20 it is max(40, 50) =
				// 50, so nodes closer than 50 are never moved.
				minMoveDistance = System.Math.Max(preferredDistance * 2.0, 50.0);
				// The second Yji9 run happens only when at least one node was moved.
				if (MoveDegreeOneNodes(graph))
				{
					Yji9(graph);
				}
			}
		}

		private bool HasTimeLeft()
		{
			if (maxDuration == long.MaxValue)
			{
				return true;
			}
			long now = gqw7.d();
			return maxDuration > now - startTime;
		}

		/// <returns>True if any changes were applied, false otherwise</returns>
		private bool MoveDegreeOneNodes(LqyC graph)
		{
			// Without the EVol marks nothing is moved and no second run happens.
			IDataProvider degreeOneMarks = graph.ijb7(EVol);
			if (degreeOneMarks == null)
			{
				return false;
			}
			Cqsf degreeOneNodes = new Cqsf();
			// Counts, per node index mApJ, how many flagged nodes touch each node; an adjacent
			// node reached through two edges is counted twice.
			int[] markedNeighborCounts = new int[graph.yAmf()];
			gqJh nodeCursor = graph.Vjbm();
			while (nodeCursor.vj5N())
			{
				rAp6 markedNode = nodeCursor.qjnJ;
				if (degreeOneMarks.GetBool(markedNode))
				{
					degreeOneNodes.Add(markedNode);
					fqJR edgeCursor = markedNode.QApv();
					while (edgeCursor.vj5N())
					{
						rAp6 adjacent = edgeCursor.SjnK.jAye(markedNode);
						markedNeighborCounts[adjacent.mApJ()]++;
						edgeCursor.fj57();
					}
				}
				nodeCursor.fj57();
			}
			// A neighbor with at least min(5, TYjk()) flagged neighbors keeps its leaves in place;
			// for example, a TYjk() of 8 gives a limit of 5.
			int maxMarkedNeighbors = System.Math.Min(5, settings.TYjk());
			IDataProvider excludedNodes = graph.ijb7(XVoh);
			klQi grouping = klQi.LlQM(graph) ? new klQi(graph) : null;
			IDataProvider assignments = graph.ijb7(TlzK.slza);
			bool changed = false;
			gqJh cursor = degreeOneNodes.iqsw();
			while (cursor.vj5N())
			{
				rAp6 node = cursor.qjnJ;
				Cqsf neighbors = GetNeighbors(node);
				// GetNeighbors drops gAy7 edges and repeated neighbors, so a node joined to its
				// one neighbor by several edges still qualifies.
				rAp6 neighbor = neighbors.Count == 1 ? neighbors.CqsZ() : null;
				if (neighbor != null && !IsMarked(node, excludedNodes) && markedNeighborCounts[neighbor.mApJ()] < maxMarkedNeighbors)
				{
					vAxE box = graph.QjaU(node);
					double distance = box.GjNp(graph.QjaU(neighbor));
					if (CanMove(node, neighbor, distance, grouping, assignments))
					{
						fhpl center = new fhpl(box.X + box.Width * 0.5, box.Y + box.Height * 0.5);
						nhpx offset = new nhpx(graph.JjK9(neighbor), center);
						offset.tYvc();
						// For example, a distance of 100 with preferredDistance 30 passes 70 to
						// EjfS, and the node is then placed at its center plus this offset.
						offset.EjfS(distance - preferredDistance);
						graph.djKu(node, nhpx.Add(center, offset));
						changed = true;
					}
				}
				cursor.fj57();
			}
			if (grouping != null)
			{
				grouping.TjeK();
			}
			return changed;
		}

		private static bool IsMarked(rAp6 node, IDataProvider marks)
		{
			return marks != null && marks.GetBool(node);
		}

		private static Cqsf GetNeighbors(rAp6 node)
		{
			Cqsf neighbors = new Cqsf();
			oqwb seen = new oqwb();
			fqJR edgeCursor = node.QApv();
			while (edgeCursor.vj5N())
			{
				zaldaNia.Algorithms.Edge edge = edgeCursor.SjnK;
				rAp6 opposite = edge.jAye(node);
				if (!edge.gAy7() && seen.Add(opposite))
				{
					neighbors.Add(opposite);
				}
				edgeCursor.fj57();
			}
			return neighbors;
		}

		private bool CanMove(rAp6 node, rAp6 neighbor, double distance, klQi grouping, IDataProvider assignments)
		{
			if (distance < minMoveDistance)
			{
				return false;
			}
			if (grouping != null)
			{
				// Groups are compared by reference, so nodes in different klQi groups are not
				// moved.
				if (!ReferenceEquals(grouping.MYUt(neighbor), grouping.MYUt(node)))
				{
					return false;
				}
			}
			if (assignments != null)
			{
				object neighborValue = assignments.Get(neighbor);
				object nodeValue = assignments.Get(node);
				// With assignment data, a move needs equal values, or both values null.
				if (neighborValue != null)
				{
					return neighborValue.Equals(nodeValue);
				}
				return nodeValue == null;
			}
			return true;
		}
	}
}
