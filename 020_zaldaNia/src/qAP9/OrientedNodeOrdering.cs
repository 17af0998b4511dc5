/*
 * Extends hV10's node ordering with a per-node count of direction-1 edges from edgeDirections.
 * aj5z fills the counts, and njoH offers only nodes whose count is down to zero, preferring the
 * lowest CV1B value. MjoA places a node and lowers the counts of its not-yet-placed neighbours.
 * SetEdgeDirections must be called before aj5z.
 */
using System.Runtime.CompilerServices;
using zaldaNia.Algorithms;
namespace qAP9
{
	internal class OrientedNodeOrdering : hV10
	{
		protected IDataProvider edgeDirections;
		/// <summary>
		/// Indexed by mApJ and sized in gd; holds the number of direction-1 edges whose target is
		/// that node, lowered as neighbours are placed.
		/// </summary>
		protected int[] pendingIncomingCounts;
		[SpecialName]
		public override void gd(Graph graph)
		{
			base.gd(graph);
			pendingIncomingCounts = new int[graph.yAmf()];
		}
		[SpecialName]
		public virtual void SetEdgeDirections(IDataProvider directions)
		{
			edgeDirections = directions;
		}
		protected override void aj5z()
		{
			base.aj5z();
			for (int i = 0; i < XV16.qAm8(); i++)
			{
				pendingIncomingCounts[i] = 0;
			}
			fqJR edges = XV16.Cjbp();
			while (edges.vj5N())
			{
				Edge edge = edges.SjnK;
				if (edgeDirections.GetInt(edge) == 1)
				{
					// A direction-1 edge counts against its Target only.
					pendingIncomingCounts[edge.Target.mApJ()]++;
				}
				edges.fj57();
			}
		}
		protected override void njoH(Lqf3 candidates, Lqf3 selected)
		{
			// Among candidates with a count of zero or less, keeps every node tied at the lowest
			// CV1B value; for example, values 3, 1, 1 keep the last two. The selection is empty
			// when no candidate is free.
			selected.Clear();
			int num = int.MaxValue;
			for (var i = 0; i < candidates.Count; i++)
			{
				var node = (rAp6)candidates[i];
				int num2 = CV1B[node.mApJ()];
				if (pendingIncomingCounts[node.mApJ()] <= 0)
				{
					if (num2 < num)
					{
						num = num2;
						selected.Clear();
					}
					if (num2 == num)
					{
						selected.Add(node);
					}
				}
			}
		}
		public override void MjoA(Lqf3 candidates, Lqf3 selection, Lqf3 neighbors, Cqsf ordered)
		{
			rAp6 node;
			if (NV1v)
			{
				node = a(selection);
			}
			else
			{
				node = (rAp6)selection[0];
			}
			int index = candidates.IndexOf(node);
			if (index >= 0)
			{
				candidates.rm(index);
			}
			ordered.Add(node);
			neighbors.Clear();
			nV1E[node.mApJ()] = true;
			fqJR edges = node.QApv();
			while (edges.vj5N())
			{
				Edge edge = edges.SjnK;
				rAp6 neighbor = edge.jAye(node);
				int neighborIndex = neighbor.mApJ();
				if (!nV1E[neighborIndex])
				{
					// Only direction-1 edges lower the pending count, while CV1B drops for every
					// edge to an unplaced neighbour.
					if (edgeDirections.GetInt(edge) == 1)
					{
						pendingIncomingCounts[neighborIndex]--;
					}
					CV1B[neighborIndex]--;
					neighbors.Add(neighbor);
				}
				edges.fj57();
			}
		}
	}
}
