/*
 * Packs the groups of a layer toward low positions while keeping minimum edge lengths and
 * leader-follower alignments in the layer's group graph. Improve compacts each of the two layers
 * on its own. Compact works as a longest-path pass over the nodes in topological order.
 */
using System;
using zaldaNia.Algorithms;
using zaldaNia.Algorithms.Util;
using zaldaNia.Layout.Hierarchic.MinCross;

namespace zaldaNia.Layout.Utilities.Combinatorics
{
	internal class GroupCompaction : IGroupImprover
	{
		public GroupCompaction()
		{
		}

		public virtual void Improve(LayerPairGraph graph, GroupLayer sourceGroup, GroupLayer targetGroup)
		{
			Compact(sourceGroup);
			Compact(targetGroup);
		}

		public virtual void Compact(GroupLayer group)
		{
			Graph graph = group.GetGraph();
			INodeMap positions = graph.CreateNodeMap();
			int[] order = new int[graph.N()];
			GraphOrdering.TopologicalNumbering(graph, order);
			Node[] sortedNodes = new Node[graph.GetNodeTotal()];

			NodeCursor nodes = graph.GetNodeCursor();
			while (nodes.IsValid())
			{
				Node node = nodes.Node;
				positions.SetDouble(node, 0d);
				// Index i of sortedNodes receives the node whose topological number is i.
				sortedNodes[order[node.GetIndex()]] = node;
				nodes.Next();
			}

			int index = 0;
			while (index < sortedNodes.Length)
			{
				Node node = sortedNodes[index];
				double position = positions.GetDouble(node);
				group.GetGroup(node).Position = YUtil.Round(position);
				// A position above 100000 raises an exception, which ends a pass that keeps
				// pushing positions upward.
				if (position > 100000d)
				{
					throw new Exception("Compaction did not terminate ...");
				}

				CGroup nodeGroup = group.GetGroup(node);
				GroupAlignment alignment = group.GetAlignment(nodeGroup);
				// If a follower sits more than the offset ahead of its leader, the leader is
				// raised to position minus offset. The walk then jumps back to the leader's
				// topological index, so every node after it is recomputed.
				if (alignment != null && ReferenceEquals(alignment.GetFollower(), nodeGroup))
				{
					Node leader = alignment.GetLeader().Source;
					if (positions.GetDouble(leader) < position - alignment.GetOffset())
					{
						positions.SetDouble(leader, position - alignment.GetOffset());
						index = order[leader.GetIndex()];
						continue;
					}
				}

				EdgeCursor edges = node.GetOutEdges(null);
				while (edges.IsValid())
				{
					Edge edge = edges.Edge;
					double minLength = group.GetMinLength(edge);
					// Each target is pushed to at least position plus the edge's minimum length.
					// With A→B of length 2 and B→C of length 1, the positions become 0, 2 and 3.
					if (position + minLength > positions.GetDouble(edge.Target))
					{
						positions.SetDouble(edge.Target, position + minLength);
					}
					edges.Next();
				}
				index++;
			}

			graph.DisposeNodeMap(positions);
		}

		public virtual void SetPosition(GroupLayer group, INodeMap positions, Node node, double position)
		{
			positions.SetDouble(node, position);
			if (position > 100000d)
			{
				throw new Exception("Compaction did not terminate ...");
			}
		}
	}
}
