/*
 * Computes the new order of each layer from the positions in a neighbor layer. Order picks a start
 * layer, then goes toward layer 0 with ComputeDownwardPriorities, ranking each layer by the one
 * after it, and toward the last layer with ComputeUpwardPriorities, ranking by the one before.
 * Each rank is a barycenter or median of neighbor positions and is stored in XCoord. The node
 * value comparer or the lane manager sorts the layer by XCoord, adjacent swaps may follow, and
 * Sift then counts the crossings.
 */
using System;
using zaldaNia.jalsaTro.Algorithms;
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	public partial class TranspositionSequencer
	{
		/// <summary>
		/// Mode 0 picks a start in the lower half and mode 1 in the upper half of the layer
		/// indices; e.g. with 7 layers, mode 0 gives 0 to 3 and mode 1 gives 3 to 6. Mode 2 allows
		/// any layer, and other values start at 0. The start layer keeps its order and anchors both
		/// sweeps.
		/// </summary>
		private int Order(int firstLayOutIndex, zaldaNia.jalsaTro.Util.Random rnd)
		{
			int startLayer = 0;
			if (firstLayOutIndex == StartLowerHalf)
			{
				startLayer = rnd.NextInt(layers.Length) / 2;
			}
			else if (firstLayOutIndex == StartUpperHalf)
			{
				startLayer = (layers.Length + rnd.NextInt(layers.Length)) / 2;
			}
			else if (firstLayOutIndex == StartAnywhere)
			{
				startLayer = rnd.NextInt(layers.Length);
			}
			laneManager.SetStartLayer(startLayer);
			for (int i = startLayer - 1; i >= 0; i--)
			{
				ComputeDownwardPriorities(layers, i, cellPositionPerNode);
			}
			for (int i = startLayer + 1; i < layers.Length; i++)
			{
				ComputeUpwardPriorities(layers, i, cellPositionPerNode);
			}
			if (transpositionEnabled && (!laneManager.Active || groupTranspositionEnabled))
			{
				DeterminePrimaryStructure(cellPositionPerNode);
			}
			// Returns the crossing count of the whole new order.
			return Sift();
		}

		/// <summary>
		/// Orders a layer by the priorities computed from its upper neighbor layer.
		/// </summary>
		/// <param name="layers">an array which represents the layers in a graph.</param>
		/// <param name="layerIndex">index of the layer to order.</param>
		/// <param name="nodePosition">an array indicating the actual position of the nodes in a graph.</param>
		internal virtual void ComputeUpwardPriorities(PointPath[] layers, int layerIndex, int[] nodePosition)
		{
			PointPath previousLayer = layers[layerIndex - 1];
			PointPath layer = layers[layerIndex];
			int previousCount = previousLayer.Count;
			int count = layer.Count;
			// maxValue starts at 1, so the constraint scaling below divides by at least 1.
			float maxValue = 1f;
			for (CellCursor cell = layer.FirstCell; cell != null; cell = cell.Succ())
			{
				Node node = (Node)cell.Info;
				int index = node.Index;
				switch (sortingMethod)
				{
				case SortingMethod.Barycenter:
					XCoord[index] = BarycenterRanking(node, count, false, previousCount, nodePosition);
					break;
				case SortingMethod.Median:
					XCoord[index] = MedianRanking(node, count, false, previousCount, nodePosition);
					break;
				}
				// Adds a small bias from the node's current position, so equal ranks keep their
				// present order; e.g. position 3 with 5 nodes above adds 3/1000 = 0.003.
				XCoord[index] += (float)nodePosition[index] / (float)(previousCount * 200);
				if (laneIndices != null)
				{
					int lane = laneIndices[index];
					if (lane >= 0)
					{
						// Puts each lane in its own band. Ranks lie roughly in 0..previousCount,
						// and the offset (lane + 1) * 2 * (previousCount + 1) grows by more than
						// that per lane; e.g. with 4 nodes above, lane 0 adds 10 and lane 1 adds
						// 20.
						XCoord[index] += (lane + 1) * ((previousCount + 1) * 2);
					}
					else
					{
						// Nodes without a lane are spread by 2 * (lane count + 1) instead of
						// getting a band.
						XCoord[index] = 2f * XCoord[index] * (layerLaneCounts[layerIndex] + 1);
					}
				}
				if (maxValue < XCoord[index])
				{
					maxValue = XCoord[index];
				}
			}
			if (chain != null)
			{
				for (CellCursor cell = layer.FirstCell; cell != null; cell = cell.Succ())
				{
					int index = ((Node)cell.Info).Index;
					// With constraints, each value is divided by the layer's largest value and
					// mapped into the node's range starting at its offset and scaled by its scale.
					XCoord[index] = XCoord[index] / maxValue * valueScales[index] + valueOffsets[index];
				}
			}
			if (!laneManager.Active)
			{
				SortNodesOnPositions(layer, nodePosition, nodeValueComparer);
			}
			else
			{
				laneManager.SortLayer(layer, layerIndex, XCoord, nodePosition, true);
			}
			// Sorts this layer's in-edges by primary state, lets the swaps weigh only crossings
			// with the previous layer, and then re-sorts the previous layer's out-edges, because
			// the swaps changed the order of their targets.
			if (transpositionEnabled && (!laneManager.Active || groupTranspositionEnabled))
			{
				SortByX(layer, primaryInComparator, null);
				OptimizeLayer(layer, true, false, nodePosition);
				SortByX(previousLayer, null, secondaryOutComparator);
			}
		}

		/// <summary>
		/// Orders a layer by the priorities computed from its lower neighbor layer.
		/// </summary>
		/// <param name="layers">an array which represents the layers in a graph.</param>
		/// <param name="layerIndex">index of the layer to order.</param>
		/// <param name="nodePosition">an array indicating the actual position of the nodes in a graph.</param>
		internal virtual void ComputeDownwardPriorities(PointPath[] layers, int layerIndex, int[] nodePosition)
		{
			PointPath nextLayer = layers[layerIndex + 1];
			PointPath layer = layers[layerIndex];
			int nextCount = nextLayer.Count;
			int count = layer.Count;
			float maxValue = 1f;
			for (CellCursor cell = layer.FirstCell; cell != null; cell = cell.Succ())
			{
				Node node = (Node)cell.Info;
				int index = node.Index;
				switch (sortingMethod)
				{
				case SortingMethod.Barycenter:
					XCoord[index] = BarycenterRanking(node, count, true, nextCount, nodePosition);
					break;
				case SortingMethod.Median:
					XCoord[index] = MedianRanking(node, count, true, nextCount, nodePosition);
					break;
				}
				// Applies the same tie bias as the upward case, scaled by the size of the next
				// layer.
				XCoord[index] += (float)nodePosition[index] / (float)(nextCount * 200);
				if (laneIndices != null)
				{
					int lane = laneIndices[index];
					if (lane >= 0)
					{
						XCoord[index] += (lane + 1) * ((nextCount + 1) * 2);
					}
					else
					{
						XCoord[index] = 2f * XCoord[index] * (layerLaneCounts[layerIndex] + 1);
					}
				}
				if (maxValue < XCoord[index])
				{
					maxValue = XCoord[index];
				}
			}
			if (chain != null)
			{
				for (CellCursor cell = layer.FirstCell; cell != null; cell = cell.Succ())
				{
					int index = ((Node)cell.Info).Index;
					XCoord[index] = XCoord[index] / maxValue * valueScales[index] + valueOffsets[index];
				}
			}
			if (!laneManager.Active)
			{
				SortNodesOnPositions(layer, nodePosition, nodeValueComparer);
			}
			else
			{
				laneManager.SortLayer(layer, layerIndex, XCoord, nodePosition, false);
			}
			// Mirrors the upward case: out-edges are sorted and weighed, and the next layer's
			// in-edges are re-sorted.
			if (transpositionEnabled && (!laneManager.Active || groupTranspositionEnabled))
			{
				SortByX(layer, null, primaryOutComparator);
				OptimizeLayer(layer, false, true, nodePosition);
				SortByX(nextLayer, secondaryInComparator, null);
			}
		}

		/// <summary>
		/// Collects one value per neighbor in the other layer into medianValues and returns their
		/// median. A neighbor reached through a same-layer dummy is valued by the dummy's other
		/// end. Left and Right states shift a value by 0.3 and each unit of secondary count adds
		/// 0.01, so edges sharing one neighbor still differ.
		/// </summary>
		private float MedianRanking(Node node, int layerSize, bool isDownwards, int otherLayerSize, int[] actNodePos)
		{
			int count = 0;
			if (isDownwards)
			{
				for (Edge edge = node.FirstOutEdge; edge != null; edge = edge.NextOutEdge)
				{
					int targetIndex = edge.Target.Index;
					float value;
					if (layerIndex[targetIndex] >= 0)
					{
						value = actNodePos[targetIndex];
					}
					else
					{
						Edge partner = edge.NextInEdge == null ? edge.PrevInEdge : edge.NextInEdge;
						// Going downward, the other end's position is scaled from this layer's
						// range to the other layer's; e.g. position 2 with 5 nodes here and 9
						// there gives 8*2/4 = 4.
						value = (float)((otherLayerSize - 1) * actNodePos[partner.Source.Index]) / (float)(layerSize - 1);
					}
					if (minInPrimaryStructure != null)
					{
						int edgeIndex = edge.Index;
						switch (minInPrimaryStructure[edgeIndex])
						{
						case LeftState:
							value -= 0.3f;
							break;
						case RightState:
							value += 0.3f;
							break;
						}
						value += minInSecondaryStructure[edgeIndex] * 0.01f;
					}
					medianValues[count] = value;
					count++;
				}
			}
			else
			{
				for (Edge edge = node.FirstInEdge; edge != null; edge = edge.NextInEdge)
				{
					int sourceIndex = edge.Source.Index;
					float value;
					if (layerIndex[sourceIndex] >= 0)
					{
						value = actNodePos[sourceIndex];
					}
					else
					{
						Node other = edge.NextOutEdge == null ? edge.PrevOutEdge.Target : edge.NextOutEdge.Target;
						// Going upward, the other end's position is used as it is.
						value = actNodePos[other.Index];
					}
					if (minOutPrimaryStructure != null)
					{
						int edgeIndex = edge.Index;
						switch (minOutPrimaryStructure[edgeIndex])
						{
						case LeftState:
							value -= 0.3f;
							break;
						case RightState:
							value += 0.3f;
							break;
						}
						value += minOutSecondaryStructure[edgeIndex] * 0.01f;
					}
					medianValues[count] = value;
					count++;
				}
			}
			if (count == 0)
			{
				// A node without neighbors keeps its own position, scaled to the other layer's
				// size.
				return (float)((otherLayerSize - 1) * actNodePos[node.Index]) / (float)(layerSize - 1);
			}
			ArrayUtil.Sort(medianValues, 0, count);
			int middle = count >> 1;
			if (count % 2 == 1)
			{
				return medianValues[middle];
			}
			if (count == 2)
			{
				return (medianValues[0] + medianValues[1]) * 0.5f;
			}
			// For an even count above 2, each middle value is weighted by the spread on the
			// opposite side, which pulls the result toward the tighter side. E.g. [1, 2, 6, 10]
			// gives left = 1 and right = 4, so the result is (2*4 + 6*1)/5 = 2.8.
			float left = medianValues[middle - 1] - medianValues[0];
			float right = medianValues[count - 1] - medianValues[middle];
			// When both spreads are zero, the plain mean avoids a division by zero.
			if (left == 0f && right == 0f)
			{
				return (medianValues[middle - 1] + medianValues[middle]) * 0.5f;
			}
			return (medianValues[middle - 1] * right + medianValues[middle] * left) / (left + right);
		}

		/// <summary>
		/// Averages neighbor positions over the node's degree in that direction, with the same 0.3
		/// state and 0.01 count adjustments as MedianRanking. Through a dummy, the partner edge's
		/// state on the other side is read and applied with the opposite sign.
		/// </summary>
		private float BarycenterRanking(Node node, int layerSize, bool isDownwards, int otherLayerSize, int[] actNodePos)
		{
			float num = 0f;
			int degree = isDownwards ? node.OutDegree : node.InDegree;
			if (degree == 0)
			{
				// Without edges in this direction the node keeps its own position scaled to the
				// other layer, as in MedianRanking.
				return (float)((otherLayerSize - 1) * actNodePos[node.Index]) / (float)(layerSize - 1);
			}
			if (isDownwards)
			{
				for (Edge edge = node.FirstOutEdge; edge != null; edge = edge.NextOutEdge)
				{
					int targetIndex = edge.Target.Index;
					if (layerIndex[targetIndex] >= 0)
					{
						num += actNodePos[targetIndex];
						if (minInPrimaryStructure != null)
						{
							switch (minInPrimaryStructure[edge.Index])
							{
							case LeftState:
								num -= 0.3f;
								break;
							case RightState:
								num += 0.3f;
								break;
							}
							num += minInSecondaryStructure[edge.Index] * 0.01f;
						}
					}
					else
					{
						Edge partner = edge.NextInEdge == null ? edge.PrevInEdge : edge.NextInEdge;
						num += (float)((otherLayerSize - 1) * actNodePos[partner.Source.Index]) / (float)(layerSize - 1);
						if (minOutPrimaryStructure != null)
						{
							switch (minOutPrimaryStructure[partner.Index])
							{
							case LeftState:
								num += 0.3f;
								break;
							case RightState:
								num -= 0.3f;
								break;
							}
							num -= minOutSecondaryStructure[partner.Index] * 0.01f;
						}
					}
				}
			}
			else
			{
				for (Edge edge = node.FirstInEdge; edge != null; edge = edge.NextInEdge)
				{
					int sourceIndex = edge.Source.Index;
					if (layerIndex[sourceIndex] >= 0)
					{
						num += actNodePos[sourceIndex];
						if (minOutPrimaryStructure != null)
						{
							switch (minOutPrimaryStructure[edge.Index])
							{
							case RightState:
								num += 0.3f;
								break;
							case LeftState:
								num -= 0.3f;
								break;
							}
							num += minOutSecondaryStructure[edge.Index] * 0.01f;
						}
					}
					else
					{
						Edge partner = edge.NextOutEdge == null ? edge.PrevOutEdge : edge.NextOutEdge;
						num += (float)((otherLayerSize - 1) * actNodePos[partner.Target.Index]) / (float)(layerSize - 1);
						if (minInPrimaryStructure != null)
						{
							switch (minInPrimaryStructure[partner.Index])
							{
							case RightState:
								num -= 0.3f;
								break;
							case LeftState:
								num += 0.3f;
								break;
							}
							num -= minInSecondaryStructure[partner.Index] * 0.01f;
						}
					}
				}
			}
			num /= degree;
			return num;
		}
	}
}
