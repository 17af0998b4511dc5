using System;

namespace zaldaNia.jalsaTro.Algorithms
{
	/// <summary>
	/// Divides a graph's nodes into groups as <see cref="GroupingSolver"/> does (between the minimum and maximum
	/// count), then improves the result by moving single nodes to the group of a neighbour while that raises the
	/// number of edges inside groups; the quality/time ratio (0..1) sets how many such rounds are run (at most ten).
	/// Written from its caller (<see cref="Clustering.PartitionGraphByQuality"/>).
	/// </summary>
	public class ClusterOptimizer
	{
		private double qualityTimeRatio = 0.5;
		private int minGroupCount = 1;
		private int maxGroupCount = int.MaxValue;

		public virtual void SetQualityTimeRatio(double qualityTimeRatio)
		{
			this.qualityTimeRatio = qualityTimeRatio;
		}

		public virtual void SetMinGroupCount(int minGroupCount)
		{
			this.minGroupCount = minGroupCount;
		}

		public virtual void SetMaxGroupCount(int maxGroupCount)
		{
			this.maxGroupCount = maxGroupCount;
		}

		public virtual int Optimize(Graph graph, INodeMap ids)
		{
			int count = new GroupingSolver().Solve(graph, ids, minGroupCount, maxGroupCount, false, null);
			int[] sizes = new int[count];
			for (INodeCursor nodeCursor = graph.CreateNodeCursor(); nodeCursor.Ok; nodeCursor.Next())
			{
				sizes[ids.GetInt(nodeCursor.Node)]++;
			}
			int rounds = (int)Math.Ceiling(qualityTimeRatio * 10d);
			for (int round = 0; round < rounds; round++)
			{
				bool moved = false;
				for (INodeCursor nodeCursor = graph.CreateNodeCursor(); nodeCursor.Ok; nodeCursor.Next())
				{
					Node node = nodeCursor.Node;
					int own = ids.GetInt(node);
					// A node alone in its group stays, so the number of groups does not change.
					if (sizes[own] <= 1)
					{
						continue;
					}
					int[] links = new int[count];
					for (IEdgeCursor edgeCursor = node.CreateEdgeCursor(); edgeCursor.Ok; edgeCursor.Next())
					{
						Node other = edgeCursor.Edge.GetOpposite(node);
						if (other != node)
						{
							links[ids.GetInt(other)]++;
						}
					}
					int best = own;
					for (int i = 0; i < count; i++)
					{
						if (links[i] > links[best])
						{
							best = i;
						}
					}
					if (best != own)
					{
						ids.SetInt(node, best);
						sizes[own]--;
						sizes[best]++;
						moved = true;
					}
				}
				if (!moved)
				{
					break;
				}
			}
			return count;
		}
	}
}
