/*
 * Assigns x positions to the nodes of a layered graph so that runs of nodes with exactly one
 * in-edge and one out-edge line up. The remaining nodes are then moved toward the median position
 * of their neighbors. PositionLayers groups nodes into units: whole chains, or single nodes. These
 * units go into a temporary graph, with an edge from each unit to the next one in every layer, and
 * its topological order sets the order in which units get an x. CopyNodeChains builds that graph
 * and splits chains whose order would conflict between layers. BalanceLayers then runs repeated
 * downward and upward sweeps that move only non-chain nodes.
 */
using System;
using System.Collections;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Algorithms.Util;
using System.Collections.Generic;

namespace zaldaNia.jalsaTro.Layout.Hierarchic
{
	/// <summary> Positions the nodes of a layered graph, keeping chains of nodes
	/// with one incoming and one outgoing edge aligned, and balances the nodes
	/// towards the median of their neighbors.
	/// </summary>
	public class LayerBalancer : plophigdildcol
	{
		/// <summary>
		/// Units are placed in topological order. Each unit gets one x, the largest left bound over
		/// the layers its nodes occupy, so every node of a chain gets the same x.
		/// </summary>
		protected override void PositionLayers(Algorithms.NodeList[] layers, Algorithms.IDataAccessor layerID)
		{
			ComputeLayerPositions(graph, layers);
			Algorithms.Graph tmpGraph = new Algorithms.Graph();
			Algorithms.INodeMap tmpToMapMap = tmpGraph.ekaggqcndrslh();
			CopyNodeChains(graph, layers, tmpGraph, tmpToMapMap);
			Algorithms.NodeList leftMostLayer = Algorithms.TopologicalSort.SortNodes(tmpGraph);
			double[] layerWidth = new double[layers.Length];
			for (Algorithms.INodeCursor tmpNodes = leftMostLayer.Nodes(); tmpNodes.Ok; tmpNodes.Next())
			{
				Algorithms.Node tmpSource = tmpNodes.Node;
				Algorithms.NodeList l = (Algorithms.NodeList) tmpToMapMap.Get(tmpSource);
				double layerX = 0;
				for (Algorithms.INodeCursor n = l.Nodes(); n.Ok; n.Next())
				{
					Algorithms.Node node = n.Node;
					// Example: layerWidth is 0 in layer 0 and 30 in layer 1, and each node's
					// graph.gbgmjmil value is 20. Then layerX is max(10, 40) = 40.
					layerX = Math.Max(layerX, layerWidth[layerID.GetInt(node)] + graph.gbgmjmil(node) / 2);
				}
				for (Algorithms.INodeCursor n = l.Nodes(); n.Ok; n.Next())
				{
					Algorithms.Node node = n.Node;
					double nodeWidth = graph.bbqcgsllfo(node);
					graph.cjpolpqmf(node, layerX, nodeWidth);
					// The next unit in this layer must start at least minimalNodeDistance past
					// half of this node's graph.gbgmjmil value to the right of layerX.
					layerWidth[layerID.GetInt(node)] = layerX + (graph.gbgmjmil(node) / 2) + minimalNodeDistance;
				}
			}
			// Balancing runs after the aligned placement and only moves nodes that are not chain
			// nodes, so chains keep their shared x.
			BalanceLayers(layers);
		}

		/// <summary>
		/// markMap links each node of g to its unit node in result, and resultMap links each unit
		/// node to its list of original nodes. Chains stop at the first node that is not a chain
		/// node, so those end nodes form their own single-node units.
		/// </summary>
		internal virtual void CopyNodeChains(Algorithms.Graph g, Algorithms.NodeList[] layers, Algorithms.Graph result, Algorithms.INodeMap resultMap)
		{
			Algorithms.INodeMap markMap = g.ekaggqcndrslh();
			for (Algorithms.INodeCursor nodes = g.oqjttplshogij();nodes.Ok;nodes.Next())
			{
				Algorithms.Node v = nodes.Node;
				if (this.IsChainNode(v))
				{
					if (markMap.Get(v) == null)
					{
						//this node is part of a chain, collect the whole chain
						Algorithms.Node temp;
						Algorithms.Node copy;
						Algorithms.NodeList list = new Algorithms.NodeList();
						list.Add(v);
						copy = result.agiigfnmdc();
						markMap.Set(v, copy);
						// The walk goes backward through first in-edges and forward through first
						// out-edges. All nodes found are marked with the same unit, so the outer
						// loop skips them later.
						temp = v.FirstInEdge.Source;
						while (this.IsChainNode(temp))
						{
							markMap.Set(temp, copy);
							list.AddFirst(temp);
							temp = temp.FirstInEdge.Source;
						}
						temp = v.FirstOutEdge.Target;
						while (this.IsChainNode(temp))
						{
							markMap.Set(temp, copy);
							list.AddLast(temp);
							temp = temp.FirstOutEdge.Target;
						}
						//insert list in NodeMap
						resultMap.Set(copy, list);
					}
				}
				else
				{
					Algorithms.Node copy = result.agiigfnmdc();
					Algorithms.NodeList list = new Algorithms.NodeList();
					list.Add(v);
					resultMap.Set(copy, list);
					markMap.Set(v, copy);
				}
			}
			// countingArray holds, for each unit, its 1-based position in the last layer where it
			// occurred. A layer is checked against these positions before its own edges are added.
			int[] countingArray = new int[g.NodeCount];
			for (int i = 0; i < layers.Length; i++)
			{
				Algorithms.NodeList nlist = layers[i];
				int count = 0;
				Algorithms.INodeCursor nit = nlist.Nodes();
				for (nit.Reset2(); nit.Ok; nit.Next())
				{
					Algorithms.Node n = nit.Node;
					Algorithms.Node rn = (Algorithms.Node) markMap.Get(n);
					int rcount = countingArray[rn.Index];
					if (rcount != 0)
					{
						// A unit seen earlier at a position smaller than the largest one already
						// passed in this layer would make the unit edges form a cycle. Example: A
						// was first and B second before, and now B comes before A. The chain is
						// then split at this node.
						if (rcount >= count)
						{
							count = rcount;
						}
						else
						{
							//split the chain at this node
							Algorithms.Node split = result.agiigfnmdc();
							Algorithms.NodeList oldList = (Algorithms.NodeList) resultMap.Get(rn);
							Algorithms.NodeList newList = new Algorithms.NodeList();
							resultMap.Set(split, newList);
							// The node and the chain nodes after it move into the new unit, and
							// oldList.ceqthkd() is called once for each node moved.
							for (Algorithms.Node current = n; this.IsChainNode(current); current = current.FirstOutEdge.Target)
							{
								markMap.Set(current, split);
								newList.AddLast(current);
								oldList.ceqthkd();
							}
						}
					}
				}
				// Second pass over the layer: marks are read again so split units are used. Each
				// neighbouring pair of units gets one edge, and the positions are recorded for the
				// next layer.
				nit.Reset2();
				Algorithms.Node previous = (Algorithms.Node) markMap.Get(nit.Node);
				count = 1;
				countingArray[previous.Index] = count++;
				for (nit.Next(); nit.Ok; nit.Next())
				{
					Algorithms.Node rn = (Algorithms.Node) markMap.Get(nit.Node);
					// FindEdgeTo stops the same pair of units from getting a second edge when they
					// are neighbours in more than one layer.
					if (previous.FindEdgeTo(rn) == null)
					{
						result.CreateEdge(previous, rn);
					}
					countingArray[rn.Index] = count++;
					previous = rn;
				}
			}
			g.olrqiaqbmqbflh(markMap);
		}

		private bool IsChainNode(Algorithms.Node node)
		{
			return node.InDegree == 1 && node.OutDegree == 1;
		}

		/// <summary>
		/// Each node's out-edges are first ordered by target x and its in-edges by source x. That
		/// ordering is what lets MedianX reach the median by position. Three rounds follow, each
		/// with a downward and an upward sweep.
		/// </summary>
		internal virtual void BalanceLayers(Algorithms.NodeList[] layers)
		{
			Algorithms.Util.Logger.Log(this, "balanceLayout");
			IComparer sortInTargetX = new LayerBalancer.TargetNodeComparer(this);
			IComparer sortOutSourceX = new LayerBalancer.SourceNodeComparer(this);
			for (Algorithms.INodeCursor nodes = graph.oqjttplshogij(); nodes.Ok; nodes.Next())
			{
				Algorithms.Node n = nodes.Node;
				n.thldelaitnet(sortInTargetX);
				n.SortInEdges(sortOutSourceX);
			}
			double upperLimitX;
			double medianX;
			double lowerLimitX;
			for (int round = 0; round < 3; round++)
			{
				for (int layer = 0; layer < layers.Length - 1; layer++)
				{
					upperLimitX = double.MaxValue;
					Algorithms.INodeCursor upperList = layers[layer].Nodes();
					Algorithms.Util.Logger.Log(this, "ROW : " + layer);
					// Each layer is walked from its end backward. Each node's upper limit comes
					// from the node visited just before it, so the order within the layer is kept.
					upperList.SeekToEnd();
					while (upperList.Ok)
					{
						Algorithms.Node node = upperList.Node;
						Algorithms.Util.Logger.Log(this, "balancing node " + node + " old centerX = " + graph.pilmnjrqq(node).X);
						if (!IsChainNode(node))
						{
							medianX = MedianX(node, node.CreateSuccessorCursor()) - graph.gbgmjmil(node) / 2;
							Algorithms.Util.Logger.Log(this, "medianX = " + medianX + "  upperLimitX = " + upperLimitX);
							// A node only ever moves toward larger graph.tmkp values. Example:
							// current value 10, median 50, limit 40, gbgmjmil 20. That gives
							// max(10, min(50, 20)) = 20.
							double freshX = Math.Max(graph.tmkp(node), Math.Min(medianX, upperLimitX - graph.gbgmjmil(node)));
							Algorithms.Util.Logger.Log(this, "node " + node + " previous posX = " + graph.tmkp(node) + " freshX = " + freshX);
							graph.nanmlshktbm(node, new zaldaNia.jalsaTro.Algorithms.Geometry.Point2D(freshX, graph.mtpk(node)));
						}
						// The limit is updated for chain nodes as well, so the nodes next to a
						// chain still keep their distance from it.
						upperLimitX = graph.tmkp(node) - MinimalNodeDistance;
						upperList.Previous2();
					}
				}
				// The upward sweep mirrors the downward one. It goes from the last layer up to
				// layer 1 and uses predecessors instead of successors.
				for (int layer = layers.Length - 1; layer > 0; --layer)
				{
					lowerLimitX = double.MaxValue;
					Algorithms.INodeCursor lowerList = layers[layer].Nodes();
					lowerList.SeekToEnd();
					while (lowerList.Ok)
					{
						Algorithms.Node v = lowerList.Node;
						if (!IsChainNode(v))
						{
							medianX = MedianX(v, v.CreatePredecessorCursor()) - graph.gbgmjmil(v) / 2;
							double freshX = Math.Max(graph.tmkp(v), Math.Min(medianX, lowerLimitX - graph.gbgmjmil(v)));
							graph.nanmlshktbm(v, new zaldaNia.jalsaTro.Algorithms.Geometry.Point2D(freshX, graph.mtpk(v)));
						}
						lowerLimitX = graph.tmkp(v) - MinimalNodeDistance;
						lowerList.Previous2();
					}
				}
			}
		}

		private int CompareX(Algorithms.Node first, Algorithms.Node second)
		{
			return Compare(graph.tmkp(first), graph.tmkp(second));
		}

		/// <summary>
		/// Returns -1, 0 or 1. Two NaN values compare as 0.
		/// </summary>
		private static int Compare(double first, double second)
		{
			if (first > second)
			{
				return 1;
			}
			if (first < second)
			{
				return - 1;
			}
			return 0;
		}

		/// <summary>
		/// The cursor is moved to index (Size - 1) / 2, which is the lower median. Both 3 and 4
		/// neighbors give index 1. A node with no neighbors returns its own X, so the node stays
		/// where it is.
		/// </summary>
		internal virtual double MedianX(Algorithms.Node v, Algorithms.INodeCursor nc)
		{
			double result;
			if (nc.Ok)
			{
				int pos = (nc.Size - 1) / 2;
				while (pos > 0)
				{
					nc.Next();
					pos--;
				}
				result = graph.pilmnjrqq(nc.Node).X;
			}
			else
			{
				result = graph.pilmnjrqq(v).X;
			}
			return result;
		}

		/// <summary>
		/// Compares edges by the graph.tmkp value of their targets. BalanceLayers passes it to each
		/// node's thldelaitnet call.
		/// </summary>
		private sealed class TargetNodeComparer : IComparer
		{
			private readonly LayerBalancer owner;
			public TargetNodeComparer(LayerBalancer owner)
			{
				this.owner = owner;
			}
			public int Compare(object a, object b)
			{
				Algorithms.Node targetA = ((Algorithms.Edge) a).Target;
				Algorithms.Node targetB = ((Algorithms.Edge) b).Target;
				return this.owner.CompareX(targetA, targetB);
			}
		}

		private sealed class SourceNodeComparer : IComparer
		{
			private readonly LayerBalancer owner;
			public SourceNodeComparer(LayerBalancer owner)
			{
				this.owner = owner;
			}
			public int Compare(object a, object b)
			{
				Algorithms.Node sourceA = ((Algorithms.Edge) a).Source;
				Algorithms.Node sourceB = ((Algorithms.Edge) b).Source;
				return this.owner.CompareX(sourceA, sourceB);
			}
		}
	}
}
