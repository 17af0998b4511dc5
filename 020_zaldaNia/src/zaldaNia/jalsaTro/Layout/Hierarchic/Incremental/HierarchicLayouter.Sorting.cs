/*
 * Keeps the layer lists and the node positions in step, in both directions. The shared nodes array
 * serves as scratch space and must be large enough for any layer.
 */
using System;
using System.Collections;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Util;
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	public partial class TranspositionSequencer
	{
		private void AssignPositions(PointPath results, int[] nodePosition)
		{
			int num = 0;
			CellCursor listCell = results.FirstCell;
			while (listCell != null)
			{
				nodePosition[((Node)listCell.Info).Index] = num++;
				listCell = listCell.Succ();
			}
		}

		private void CopyIntegerArray(int[] source, int[] target)
		{
			Array.Copy(source, 0, target, 0, source.Length);
		}

		/// <summary>
		/// Copies saved positions back and reorders every layer list to match them.
		/// </summary>
		private void RestorePositions(int[] nodePos)
		{
			CopyIntegerArray(nodePos, cellPositionPerNode);
			for (int i = 0; i < this.layers.Length; i++)
			{
				SortNodesOnPositions(this.layers[i], cellPositionPerNode);
			}
		}

		/// <summary>
		/// Puts each node at nodes[its position] and reads the list back in that order. The
		/// positions in the layer must be exactly 0..count-1, each once, or old buffer entries end
		/// up in the list.
		/// </summary>
		private void SortNodesOnPositions(PointPath results, int[] nodePosition)
		{
			CellCursor listCell = results.FirstCell;
			int num = 0;
			while (listCell != null)
			{
				Node node = (Node)listCell.Info;
				this.nodes[nodePosition[node.Index]] = node;
				listCell = listCell.Succ();
			}
			CellCursor listCell2 = results.FirstCell;
			while (listCell2 != null)
			{
				listCell2.Info = this.nodes[num];
				listCell2 = listCell2.Succ();
				num++;
			}
		}

		/// <summary>
		/// Sorts the layer with the comparer and rewrites positions 0..count-1 in sorted order, so
		/// positions and list agree afterward.
		/// </summary>
		private void SortNodesOnPositions(PointPath results, int[] nodeIndex, IComparer coordCompare)
		{
			int num = 0;
			CellCursor listCell = results.FirstCell;
			while (listCell != null)
			{
				this.nodes[num] = (Node)listCell.Info;
				listCell = listCell.Succ();
				num++;
			}
			SortUtil.Sort(this.nodes, 0, results.Count, coordCompare);
			num = 0;
			listCell = results.FirstCell;
			while (listCell != null)
			{
				Node node = this.nodes[num];
				listCell.Info = node;
				nodeIndex[node.Index] = num;
				listCell = listCell.Succ();
				num++;
			}
		}

		/// <summary>
		/// Sorts the graph's edges only when at least one comparer is given.
		/// </summary>
		private void SortEdgesOnPositions(Graph graph, IComparer c1, IComparer c2)
		{
			if (c1 != null)
			{
				graph.SortEdges(c1, c2);
			}
			else
			{
				if (c2 != null)
				{
					graph.SortEdges(c1, c2);
				}
			}
		}
	}
}
