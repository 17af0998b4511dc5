/*
 * Adjusts integer ranks so that a tree of tight edges grows over the graph. A tight edge is one
 * whose rank difference equals its minimum length. Calculate starts at graph.aApH and alternates
 * two steps. growTightTree adds neighbors reached over tight edges, and shiftTree moves the ranks
 * of the active tree by the smallest positive slack so that edge becomes tight. Nodes with no edge
 * left to a non-tree node are retired; shifts applied after a node retires are logged in
 * nodeDfsList and added back in one backward pass. Working state lives in fields that Calculate
 * sets up, so one instance cannot serve two calculations at once.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace qAP9
{
	internal class TightTreeBuilder
	{
		/// <summary>
		/// ranks is indexed by node id (mApJ) and changed in place; minLengths is indexed by edge
		/// index (nAyb). Returns max − min + 1 of the final ranks.
		/// </summary>
		public virtual int Calculate(zaldaNia.Algorithms.Graph graph, int[] ranks, int[] minLengths, long maxDuration)
		{
			long startTime = gqw7.d();
			khli abortHandler = khli.shl7(graph);
			__nodeData = new HhGx[graph.qAm8()];
			treeNodes = new Cqsf();
			_pnlData = ranks;
			_pnsData = minLengths;
			_speData = new int[graph.qAm8()];
			treeMarker = 0;
			_dfsStack = new pqnz(__nodeData.Length);
			nodeDfsList = new Lqf3(graph.qAm8() * 2);
			currentTreeDepth = 0;
			rAp6 initialNode = graph.aApH;
			int id = initialNode.mApJ();
			_dfsStack.b((System.Object)initialNode);
			__nodeData[id] = treeNodes.bqOR(initialNode);
			while (!(_dfsStack.g()))
			{
				// Stopping early still runs the backward pass and the normalization below, so
				// ranks reflect every shift applied so far.
				if (gqw7.d() - startTime >= maxDuration || abortHandler.nYq9())
				{
					break;
				}
				growTightTree();
				// A shift is needed only while some node has neither joined the tree nor retired.
				// treeNodes counts the active tree nodes and currentTreeDepth counts the retired
				// ones.
				if (treeNodes.Count + currentTreeDepth < graph.qAm8())
				{
					shiftTree();
				}
			}

			int shift = 0;
			// Walking nodeDfsList backwards sums the shifts logged after each node retired and
			// adds that sum to the node's rank. For example, entries [x, +2, y, −1] give y −1 and
			// x +1.
			for (int i = nodeDfsList.Count - 1; i >= 0; --i)
			{
				System.Object obj = nodeDfsList[i];
				if (obj is System.Int32)
				{
					shift = shift + gqw7.b((System.IConvertible)obj);
					continue;
				}
				_pnlData[((rAp6)obj).mApJ()] = _pnlData[((rAp6)obj).mApJ()] + shift;
			}
			int min = int.MaxValue;
			int max = 0;
			// Example: final ranks {2, 5, 3} give min 2, the ranks {0, 3, 1} and a result of 4.
			for (int i = _pnlData.Length - 1; i >= 0; --i)
			{
				min = System.Math.Min(min, _pnlData[i]);
				max = System.Math.Max(max, _pnlData[i]);
			}
			for (int i = ranks.Length - 1; i >= 0; --i)
			{
				ranks[i] = ranks[i] - min;
			}

			__nodeData = null;
			treeNodes = null;
			nodeDfsList = null;
			_pnsData = null;
			_dfsStack = null;
			_pnlData = null;
			return max - min + 1;
		}

		public virtual int Calculate(zaldaNia.Algorithms.Graph graph, int[] ranks, int[] minLengths)
		{
			// long.MaxValue as the limit leaves the abort handler as the only early stop.
			return this.Calculate(graph, ranks, minLengths, long.MaxValue);
		}

		/// <summary>
		/// Scans the active tree nodes for edges to non-tree nodes and tracks the smallest positive
		/// slack; edges with zero or negative slack are never candidates. Ties count only when they
		/// come from the same direction (incoming or outgoing) as the current minimum.
		/// </summary>
		private void shiftTree()
		{
			treeMarker++;
			int minDiff = int.MaxValue;
			bool incomingMin = true;
			for (HhGx it = treeNodes.kqOD; it != null; it = it.ShGg())
			{
				rAp6 treeNode = (rAp6)it.AhGX;
				bool finished = true;
				for (zaldaNia.Algorithms.Edge edge = treeNode.CApn; edge != null; edge = edge.cAyg)
				{
					rAp6 opposite = edge.Source;
					if (__nodeData[opposite.mApJ()] != null)
					{
						continue;
					}
					finished = false;
					// Slack of an incoming edge from a non-tree source. Example: tree rank 5,
					// source rank 1 and minimum length 1 give 3, and the later shift of −3 brings
					// the tree to rank 2, making the edge tight.
					int diff = _pnlData[treeNode.mApJ()] - _pnlData[opposite.mApJ()] - _pnsData[edge.nAyb()];
					if (diff <= 0)
					{
						continue;
					}
					if (diff < minDiff)
					{
						minDiff = diff;
						_dfsStack.d();
						// Raising treeMarker on a new minimum makes the older marks in _speData
						// stale. An equal-slack tie is accepted only while its mark is older than
						// treeMarker, which keeps a node from being gathered twice in one round.
						treeMarker++;
						_dfsStack.a((System.Object)opposite);
						_speData[opposite.mApJ()] = treeMarker;
						incomingMin = true;
					}
					else if (incomingMin && diff == minDiff && _speData[opposite.mApJ()] < treeMarker)
					{
						_dfsStack.a((System.Object)opposite);
						_speData[opposite.mApJ()] = treeMarker;
					}
				}
				for (zaldaNia.Algorithms.Edge edge = treeNode.GApt; edge != null; edge = edge.gAyd)
				{
					rAp6 opposite = edge.Target;
					if (__nodeData[opposite.mApJ()] != null)
					{
						continue;
					}
					finished = false;
					int diff = _pnlData[opposite.mApJ()] - _pnlData[treeNode.mApJ()] - _pnsData[edge.nAyb()];
					if (diff <= 0)
					{
						continue;
					}
					if (diff < minDiff)
					{
						minDiff = diff;
						_dfsStack.d();
						treeMarker++;
						_dfsStack.a((System.Object)opposite);
						_speData[opposite.mApJ()] = treeMarker;
						incomingMin = false;
					}
					else if (!incomingMin && diff == minDiff && _speData[opposite.mApJ()] < treeMarker)
					{
						_dfsStack.a((System.Object)opposite);
						_speData[opposite.mApJ()] = treeMarker;
					}
				}
				// A retired node is logged, counted and dropped from treeNodes, so later shifts
				// skip it until the backward pass.
				if (finished)
				{
					nodeDfsList.Add(treeNode);
					currentTreeDepth++;
					treeNodes.WqOM(__nodeData[treeNode.mApJ()]);
				}
			}

			// An incoming-edge minimum moves the tree down by minDiff and an outgoing one moves it
			// up, which closes that slack.
			int shift = incomingMin ? -minDiff : minDiff;
			nodeDfsList.Add(shift);
			for (HhGx cell = treeNodes.kqOD; cell != null; cell = cell.ShGg())
			{
				_pnlData[((rAp6)cell.AhGX).mApJ()] += shift;
			}
			// Each gathered candidate is entered in treeNodes and __nodeData, so it counts as a
			// tree node during the next growTightTree.
			for (int count = _dfsStack.e(); count > 0; count--)
			{
				rAp6 node = (rAp6)_dfsStack.b();
				__nodeData[node.mApJ()] = treeNodes.bqOR(node);
				_dfsStack.a((System.Object)node);
			}
		}

		/// <summary>
		/// A non-tree neighbor joins the tree only if the connecting edge has zero slack. The node
		/// is retired only if no non-tree neighbor was left behind by nonzero slack. The first loop
		/// covers edges where the node is the source, the second those where it is the target.
		/// </summary>
		private void growTightTree()
		{
			while (!_dfsStack.g())
			{
				bool finished = true;
				rAp6 node = (rAp6)_dfsStack.b();
				int id = node.mApJ();
				for (zaldaNia.Algorithms.Edge edge = node.GApt; edge != null; edge = edge.gAyd)
				{
					rAp6 opposite = edge.Target;
					if (__nodeData[opposite.mApJ()] != null)
					{
						continue;
					}
					if (_pnlData[opposite.mApJ()] - _pnlData[id] - _pnsData[edge.nAyb()] != 0)
					{
						finished = false;
						continue;
					}
					_dfsStack.a((System.Object)opposite);
					__nodeData[opposite.mApJ()] = treeNodes.bqOR(opposite);
				}
				for (zaldaNia.Algorithms.Edge edge = node.CApn; edge != null; edge = edge.cAyg)
				{
					rAp6 opposite = edge.Source;
					if (__nodeData[opposite.mApJ()] != null)
					{
						continue;
					}
					if (_pnlData[id] - _pnlData[opposite.mApJ()] - _pnsData[edge.nAyb()] != 0)
					{
						finished = false;
						continue;
					}
					_dfsStack.a((System.Object)opposite);
					__nodeData[opposite.mApJ()] = treeNodes.bqOR(opposite);
				}
				if (finished)
				{
					nodeDfsList.Add(node);
					currentTreeDepth++;
					treeNodes.WqOM(__nodeData[id]);
				}
			}
		}

		/// <summary>
		/// Per node id, the node's cell in treeNodes. A non-null entry marks a node that joined the
		/// tree, and it stays set after the node retires.
		/// </summary>
		private HhGx[] __nodeData;
		private Cqsf treeNodes;
		/// <summary>
		/// A mix of retired rAp6 nodes and boxed Int32 shifts, kept in the order they happened.
		/// </summary>
		private System.Collections.Generic.IList<object> nodeDfsList;
		private int currentTreeDepth;
		private int[] _pnlData;
		private int[] _pnsData;
		/// <summary>
		/// Per node id, the treeMarker value at which the node was last gathered as a shift
		/// candidate.
		/// </summary>
		private int[] _speData;
		private int treeMarker;
		private pqnz _dfsStack;
		public TightTreeBuilder()
		{
		}
	}
}
