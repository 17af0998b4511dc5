/*
 * Comparers and a DFS helper that the sequencer uses to order nodes and edges. The edge comparers
 * read XCoord or per-edge state arrays, and the node comparers read per-node value arrays, all
 * indexed by element Index, so each array must cover every node or edge it meets.
 * LayerCellOrderingDfs rewrites layer lists in visit order.
 */
using System.Collections;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Util;
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	public partial class TranspositionSequencer
	{
		/// <summary>
		/// Orders edges by the XCoord value of their source, read from the sequencer's field at
		/// each comparison.
		/// </summary>
		private sealed class SourcePositionComparer : IComparer
		{
			private readonly TranspositionSequencer sequencer;

			public SourcePositionComparer(TranspositionSequencer sequencer)
			{
				this.sequencer = sequencer;
			}

			public int Compare(object a, object b)
			{
				return SortUtil.Compare(TimeSource.ToDouble(this.sequencer.XCoord[((Edge)a).Source.Index]), TimeSource.ToDouble(this.sequencer.XCoord[((Edge)b).Source.Index]));
			}
		}

		/// <summary>
		/// Orders edges by the XCoord value of their target.
		/// </summary>
		private sealed class TargetPositionComparer : IComparer
		{
			private readonly TranspositionSequencer sequencer;

			public TargetPositionComparer(TranspositionSequencer sequencer)
			{
				this.sequencer = sequencer;
			}

			public int Compare(object a, object b)
			{
				return SortUtil.Compare(TimeSource.ToDouble(this.sequencer.XCoord[((Edge)a).Target.Index]), TimeSource.ToDouble(this.sequencer.XCoord[((Edge)b).Target.Index]));
			}
		}

		/// <summary>
		/// Sorts by descending value: node2's value is compared against node1's, so a higher value
		/// comes first.
		/// </summary>
		private sealed class NodeOrderComparer : IComparer
		{
			private readonly int[] values;

			public NodeOrderComparer(int[] values)
			{
				this.values = values;
			}

			public int Compare(object o1, object o2)
			{
				Node node1 = (Node)o1;
				Node node2 = (Node)o2;
				return SortUtil.Compare(this.values[node2.Index], this.values[node1.Index]);
			}
		}

		/// <summary>
		/// Moves each node's cell to the end of its layer list when the node is first visited, so
		/// each list ends up in DFS discovery order. Stored layers are shifted by one, and 0 means
		/// no layer, which skips nodes without a cell, such as the dummies.
		/// </summary>
		private sealed class LayerCellOrderingDfs : Dfs
		{
			private readonly CellCursor[] nodeCells;
			private readonly int[] nodeLayers;
			private readonly PointPath[] layers;

			public LayerCellOrderingDfs(CellCursor[] nodeCells, int[] nodeLayers, PointPath[] layers)
			{
				this.nodeCells = nodeCells;
				this.nodeLayers = nodeLayers;
				this.layers = layers;
			}

			protected override void PreVisit(Node v, int dfsNum)
			{
				CellCursor cell = this.nodeCells[v.Index];
				int layer = this.nodeLayers[v.Index] - 1;
				if (layer >= 0)
				{
					PointPath list = this.layers[layer];
					list.RemoveCell(cell);
					list.AddLastCell(cell);
				}
			}
		}

		/// <summary>
		/// Orders nodes by ascending value, here the XCoord ranks.
		/// </summary>
		internal sealed class NodeValueComparer : IComparer
		{
			internal readonly float[] values;

			internal NodeValueComparer(float[] values)
			{
				this.values = values;
			}

			public int Compare(object o1, object o2)
			{
				return SortUtil.Compare(this.values[((Node)o1).Index], this.values[((Node)o2).Index]);
			}
		}

		/// <summary>
		/// Orders edges by primary state, Fixed (-2) before Left, Neutral and Right. Next, edges
		/// with a positive primary count go before those without, smaller counts first; then comes
		/// target position, then the other state and count by the same rules. Edges equal on every
		/// key compare as 0.
		/// </summary>
		internal sealed class EdgeOrderComparer : IComparer
		{
			internal readonly sbyte[] primaryStates;
			internal readonly sbyte[] otherStates;
			internal readonly int[] primaryCounts;
			internal readonly int[] otherCounts;
			internal readonly int[] positions;

			internal EdgeOrderComparer(int[] positions, sbyte[] primaryStates, int[] primaryCounts, sbyte[] otherStates, int[] otherCounts)
			{
				this.positions = positions;
				this.primaryStates = primaryStates;
				this.otherStates = otherStates;
				this.primaryCounts = primaryCounts;
				this.otherCounts = otherCounts;
			}

			public int Compare(object o1, object o2)
			{
				Edge edge1 = (Edge)o1;
				Edge edge2 = (Edge)o2;
				int index1 = edge1.Index;
				int index2 = edge2.Index;
				int result = SortUtil.Compare(this.primaryStates[index1], this.primaryStates[index2]);
				if (result != 0)
				{
					return result;
				}
				int count1 = this.primaryCounts[index1];
				int count2 = this.primaryCounts[index2];
				if (count1 > 0)
				{
					return count2 <= 0 ? -1 : SortUtil.Compare(count1, count2);
				}
				if (count2 > 0)
				{
					return 1;
				}
				result = SortUtil.Compare(this.positions[edge1.Target.Index], this.positions[edge2.Target.Index]);
				if (result != 0)
				{
					return result;
				}
				result = SortUtil.Compare(this.otherStates[index1], this.otherStates[index2]);
				if (result != 0)
				{
					return result;
				}
				count1 = this.otherCounts[index1];
				count2 = this.otherCounts[index2];
				if (count1 > 0)
				{
					return count2 <= 0 ? -1 : SortUtil.Compare(count1, count2);
				}
				return count2 > 0 ? 1 : 0;
			}
		}

		/// <summary>
		/// Uses the same rules as EdgeOrderComparer with the keys in reverse order: other state and
		/// count first, then source position, then primary state and count.
		/// </summary>
		internal class EdgeSourceOrderComparer : IComparer
		{
			internal readonly sbyte[] primaryStates;
			internal readonly sbyte[] otherStates;
			internal readonly int[] primaryCounts;
			internal readonly int[] otherCounts;
			internal readonly int[] positions;

			internal EdgeSourceOrderComparer(int[] positions, sbyte[] primaryStates, int[] primaryCounts, sbyte[] otherStates, int[] otherCounts)
			{
				this.positions = positions;
				this.primaryStates = primaryStates;
				this.otherStates = otherStates;
				this.primaryCounts = primaryCounts;
				this.otherCounts = otherCounts;
			}

			public virtual int Compare(object o1, object o2)
			{
				Edge edge1 = (Edge)o1;
				Edge edge2 = (Edge)o2;
				int index1 = edge1.Index;
				int index2 = edge2.Index;
				int result = SortUtil.Compare(this.otherStates[index1], this.otherStates[index2]);
				if (result != 0)
				{
					return result;
				}
				int count1 = this.otherCounts[index1];
				int count2 = this.otherCounts[index2];
				if (count1 > 0)
				{
					return count2 <= 0 ? -1 : SortUtil.Compare(count1, count2);
				}
				if (count2 > 0)
				{
					return 1;
				}
				result = SortUtil.Compare(this.positions[edge1.Source.Index], this.positions[edge2.Source.Index]);
				if (result != 0)
				{
					return result;
				}
				result = SortUtil.Compare(this.primaryStates[index1], this.primaryStates[index2]);
				if (result != 0)
				{
					return result;
				}
				count1 = this.primaryCounts[index1];
				count2 = this.primaryCounts[index2];
				if (count1 > 0)
				{
					return count2 <= 0 ? -1 : SortUtil.Compare(count1, count2);
				}
				return count2 > 0 ? 1 : 0;
			}
		}
	}
}
