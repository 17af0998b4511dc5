/*
 * An abstract base for a tree tool that stores its settings in fields behind get/set accessor
 * pairs and offers static helpers for rooted trees. The five-argument edge picker passes the
 * stored orientation h() and majority flag m() to the seven-argument helper. That helper scans the
 * root's edges, then takes a qualifying edge, relabels edges through RelabelEdges, or picks one
 * through FindStartEdge, and writes its secondary results into one-element arrays. The chain test
 * a(gqJh, ...) combines HaveSameGroup, HasNoBranching and IsConsistentlyDirected. Other helpers
 * reorder a node's edges by position and collect edges per node list.
 */
using System;
using System.Collections.Generic;

namespace qAP9
{
	internal abstract class CVEw
	{
		private bool firstFlag;

		private IList<object> components;

		private chOO helper;

		private sbyte mode;

		private sbyte orientation;

		private int parameter;

		private sbyte policy;

		private int minimumNodeCount;

		private bool secondFlag;

		private XqXT dataMap;

		private Tlcn defaultEdgeData;

		private bool thirdFlag;

		/// <summary>
		/// Starts true, so the seven-argument helper relabels edges through RelabelEdges unless
		/// b(bool) turns this off.
		/// </summary>
		private bool useMajorityDirection = true;

		internal static readonly object mVEZ = "AbstractTreeTool_YTF_TEST_DPKEY";

		/// <summary>
		/// A fresh object equals only itself, so every node without a group maps to this one key,
		/// and such nodes count as one shared group in HaveSameGroup.
		/// </summary>
		private static readonly object NoGroupKey = new object();

		public abstract bool RjoK(LqyC graph);

		public abstract void wjoC(LqyC graph);

		public abstract bool mjor(LqyC graph);

		public abstract void ojot(LqyC graph, mV0i edgeInfo, XV3n edgeOrder);

		public abstract void jjoL(LqyC graph, mV0i edgeInfo);

		public abstract ICollection<object> g9();

		public abstract void wjon(LqyC graph);

		internal CVEw()
		{
		}

		internal virtual IList<object> c()
		{
			return components;
		}

		internal virtual void a(IList<object> value)
		{
			components = value;
		}

		internal virtual chOO d()
		{
			return helper;
		}

		internal virtual void a(chOO value)
		{
			helper = value;
		}

		public virtual XqXT e()
		{
			return dataMap;
		}

		public virtual void a(XqXT value)
		{
			dataMap = value;
		}

		public virtual Tlcn f()
		{
			return defaultEdgeData;
		}

		public virtual void a(Tlcn value)
		{
			defaultEdgeData = value;
		}

		public virtual Qlc8 g()
		{
			return (Qlc8)mode;
		}

		public virtual void a(Qlc8 value)
		{
			mode = (sbyte)value;
		}

		public virtual sbyte h()
		{
			return orientation;
		}

		public virtual void b(sbyte value)
		{
			orientation = value;
		}

		public virtual int i()
		{
			return parameter;
		}

		public virtual void a(int value)
		{
			parameter = value;
		}

		public virtual ChainSubstructureStyle j()
		{
			return (ChainSubstructureStyle)policy;
		}

		public virtual void a(ChainSubstructureStyle value)
		{
			policy = (sbyte)value;
		}

		public virtual int k()
		{
			return minimumNodeCount;
		}

		public virtual void b(int value)
		{
			minimumNodeCount = value;
		}

		public virtual bool l()
		{
			return firstFlag;
		}

		public virtual void a(bool value)
		{
			firstFlag = value;
		}

		public virtual bool m()
		{
			return useMajorityDirection;
		}

		public virtual void b(bool value)
		{
			useMajorityDirection = value;
		}

		public virtual bool n()
		{
			return secondFlag;
		}

		public virtual void c(bool value)
		{
			secondFlag = value;
		}

		public virtual bool o()
		{
			return thirdFlag;
		}

		public virtual void d(bool value)
		{
			thirdFlag = value;
		}

		/// <summary>
		/// Calls xY6i on the helper only when components has been set and mqf8.b returns false for
		/// it.
		/// </summary>
		public virtual void p()
		{
			if (components != null && !mqf8.b<object>(components))
			{
				d().xY6i();
			}
		}

		/// <summary>
		/// Falls back to defaultEdgeData when the provider is null or holds no entry for the edge,
		/// so callers get a stored default instead of null.
		/// </summary>
		internal virtual Tlcn a(IDataProvider edgeData, zaldaNia.Algorithms.Edge edge)
		{
			if (edgeData != null)
			{
				Tlcn result = (Tlcn)edgeData.Get(edge);
				if (result != null)
				{
					return result;
				}
			}
			return defaultEdgeData;
		}

		internal virtual zaldaNia.Algorithms.Edge a(rAp6 root, mV0i edgeInfo, XV3n edgeOrder, VVeD[] directionResult, bool[] flagResult)
		{
			return a(root, edgeInfo, edgeOrder, directionResult, flagResult, h(), m());
		}

		/// <summary>
		/// Returns true only with exactly one tree, a graph accepted by ahuU.vhuB, and the tree's
		/// LhYr count equal to graph.yAmf().
		/// </summary>
		protected virtual bool a(zaldaNia.Algorithms.Graph graph, IList<object> trees)
		{
			if (trees.Count != 1)
			{
				return false;
			}
			if (!ahuU.vhuB(graph))
			{
				return false;
			}
			return ((thYK)trees[0]).LhYr.Count == graph.yAmf();
		}

		/// <summary>
		/// Returns the chosen edge and passes the direction out through directionResult[0] and a
		/// flag through flagResult[0]. The flag is false only when FindStartEdge made the choice.
		/// An orientation of 4 means no fixed direction.
		/// </summary>
		internal static zaldaNia.Algorithms.Edge a(rAp6 root, mV0i edgeInfo, XV3n edgeOrder, VVeD[] directionResult, bool[] flagResult, sbyte treeOrientation, bool useMajority)
		{
			zaldaNia.Algorithms.Edge edge = null;
			// Tallies each edge's first direction by its index f(). With no fixed orientation, the
			// least-used direction wins: counts {3,0,2,1} give index 1.
			int[] counts = new int[4];
			bool oriented = treeOrientation != 4;
			VVeD direction = oriented ? a(treeOrientation) : null;
			// With no edge order, or XApW() of zero on the root, it returns null with the flag
			// true and the orientation's direction, which is null for orientation 4.
			if (edgeOrder.l() == null || root.XApW() == 0)
			{
				flagResult[0] = true;
				directionResult[0] = direction;
				return null;
			}
			fqJR cursor = root.BApE(null);
			while (cursor.vj5N())
			{
				zaldaNia.Algorithms.Edge current = cursor.SjnK;
				int labelCount = edgeInfo.Vjew(current);
				VVeD firstDirection = edgeInfo.Kj26(current);
				counts[firstDirection.f()]++;
				// Only edges carrying more than one label count. With no fixed orientation, the
				// first such edge is taken at once.
				if (labelCount > 1)
				{
					if (!oriented)
					{
						edge = current;
						break;
					}
					if (!direction.b(firstDirection))
					{
						// A count of 4 is accepted outright. Otherwise the directions c(1) to
						// c(labelCount-1) are checked against the direction of the orientation.
						bool found = labelCount == 4;
						for (int index = 0; !found && index < labelCount - 1; index++)
						{
							VVeD nextDirection = firstDirection.c(index + 1);
							if (treeOrientation == 0)
							{
								found = VVeD.QVef.b(nextDirection);
							}
							else if (treeOrientation == 1)
							{
								found = VVeD.pVeI.b(nextDirection);
							}
							else if (treeOrientation == 2)
							{
								found = VVeD.rVe8.b(nextDirection);
							}
							else if (treeOrientation == 3)
							{
								found = VVeD.SVew.b(nextDirection);
							}
						}
						if (found)
						{
							edge = current;
							break;
						}
					}
				}
				cursor.fj57();
			}
			if (edge != null)
			{
				flagResult[0] = true;
				// With no orientation, the result direction is b() of the found edge's first
				// direction.
				directionResult[0] = oriented ? direction : edgeInfo.Kj26(edge).b();
				return edge;
			}
			if (oriented)
			{
				if (useMajority)
				{
					edge = RelabelEdges(root, direction, edgeInfo, edgeOrder);
					flagResult[0] = true;
				}
				else
				{
					edge = FindStartEdge(edgeInfo, direction, root.GApt);
					flagResult[0] = false;
				}
				directionResult[0] = direction;
				return edge;
			}
			// The strict comparison in IndexOfMinimum sends ties to the lower index.
			VVeD chosenDirection = VVeD.a(IndexOfMinimum(counts));
			if (useMajority)
			{
				edge = RelabelEdges(root, chosenDirection, edgeInfo, edgeOrder);
				flagResult[0] = true;
			}
			else
			{
				edge = FindStartEdge(edgeInfo, chosenDirection, root.GApt);
				flagResult[0] = false;
			}
			directionResult[0] = chosenDirection;
			return edge;
		}

		/// <summary>
		/// Walks the cyclic order p() from startEdge and returns the first edge whose direction
		/// does not match, once a matching one has been seen. The walk ends when it returns to
		/// startEdge. After that the fallbacks are startEdge itself (direction compared by
		/// reference), then the first edge on the gAyd chain with a label count of 4, then null.
		/// </summary>
		private static zaldaNia.Algorithms.Edge FindStartEdge(mV0i edgeInfo, VVeD direction, zaldaNia.Algorithms.Edge startEdge)
		{
			// A source whose XApW() is 1 needs no search.
			if (startEdge.Source.XApW() == 1)
			{
				return startEdge;
			}
			eVYW order = edgeInfo.b();
			bool seen = direction.b(edgeInfo.Kj26(startEdge));
			zaldaNia.Algorithms.Edge edge = order.p(startEdge);
			while (edge != startEdge)
			{
				VVeD edgeDirection = edgeInfo.Kj26(edge);
				if (seen && !direction.b(edgeDirection))
				{
					return edge;
				}
				if (direction.b(edgeDirection))
				{
					seen = true;
				}
				edge = order.p(edge);
			}
			if (edgeInfo.Kj26(startEdge) != direction)
			{
				return startEdge;
			}
			for (zaldaNia.Algorithms.Edge candidate = startEdge; candidate != null; candidate = candidate.gAyd)
			{
				if (edgeInfo.Vjew(candidate) == 4)
				{
					return candidate;
				}
			}
			return null;
		}

		/// <summary>
		/// The pivot is the first edge whose direction differs from the target. If there is one,
		/// the edges matching the target after it in edgeOrder are gathered, and the seed result is
		/// the edge after edges.RhhD(). If there is none, all of the node's edges are gathered.
		/// </summary>
		private static zaldaNia.Algorithms.Edge RelabelEdges(rAp6 node, VVeD direction, mV0i edgeInfo, XV3n edgeOrder)
		{
			zaldaNia.Algorithms.Edge pivot = null;
			fqJR cursor = node.BApE(null);
			while (cursor.vj5N())
			{
				zaldaNia.Algorithms.Edge candidate = cursor.SjnK;
				if (!edgeInfo.Kj26(candidate).b(direction))
				{
					pivot = candidate;
					break;
				}
				cursor.fj57();
			}
			zaldaNia.Algorithms.Edge result = null;
			Phhn edges = new Phhn();
			if (pivot != null)
			{
				for (zaldaNia.Algorithms.Edge edge = edgeOrder.p(pivot); edge != pivot; edge = edgeOrder.p(edge))
				{
					if (edgeInfo.Kj26(edge).b(direction))
					{
						edges.Add(edge);
					}
				}
				result = edgeOrder.p(edges.RhhD());
			}
			else
			{
				fqJR allEdges = node.BApE(null);
				while (allEdges.vj5N())
				{
					edges.Add(allEdges.SjnK);
					allEdges.fj57();
				}
			}
			// Each edge passed over is rewritten. The current result keeps its count, and a
			// previous result gets its count lowered by one when it is replaced.
			bool matched = false;
			fqJR edgeCursor = edges.thhs();
			while (edgeCursor.vj5N())
			{
				zaldaNia.Algorithms.Edge edge = edgeCursor.SjnK;
				string label = edgeInfo.BjeZ(edge);
				// A single-character label becomes a fixed two-character label picked by the
				// target direction, with its count set to 1.
				if (label.Length == 1)
				{
					if (VVeD.rVe8.b(direction))
					{
						edgeInfo.a(edge, ">^");
					}
					else if (VVeD.pVeI.b(direction))
					{
						edgeInfo.a(edge, "_>");
					}
					else if (VVeD.QVef.b(direction))
					{
						edgeInfo.a(edge, "<_");
					}
					else if (VVeD.SVew.b(direction))
					{
						edgeInfo.a(edge, "^<");
					}
					edgeInfo.a(edge, 1);
					if (result != null)
					{
						edgeInfo.a(result, edgeInfo.Vjew(result) - 1);
					}
					result = edge;
					matched = true;
				}
				else
				{
					if (!matched)
					{
						// For longer labels, matching starts at the first edge whose second
						// character maps to direction.a(), and it stays on for all later edges.
						matched = VVeD.a(label[1]).b(direction.a());
						if (matched)
						{
							if (result != null)
							{
								edgeInfo.a(result, edgeInfo.Vjew(result) - 1);
							}
							result = edge;
						}
					}
					if (matched)
					{
						// Matched labels get the prefix direction.a() and unmatched labels get
						// direction.b(). Every edge except the result drops to a count of 0.
						edgeInfo.a(edge, direction.a().ToString() + label);
						if (edge != result)
						{
							edgeInfo.a(edge, 0);
						}
					}
					else
					{
						edgeInfo.a(edge, direction.b().ToString() + label);
						edgeInfo.a(edge, 0);
						if (result == null)
						{
							result = edge;
						}
					}
				}
				// Runs for every gathered edge after its label and count are updated.
				edgeInfo.i(edge);
				edgeCursor.fj57();
			}
			return result;
		}

		/// <summary>
		/// Returns the first index of the smallest value. It needs at least one element, because it
		/// reads values[0].
		/// </summary>
		private static int IndexOfMinimum(int[] values)
		{
			int result = 0;
			int minimum = values[0];
			for (int i = 1; i < values.Length; i++)
			{
				if (values[i] < minimum)
				{
					minimum = values[i];
					result = i;
				}
			}
			return result;
		}

		/// <summary>
		/// Maps orientations 0 to 3 onto the four directions and throws for any other value,
		/// including 4. The helper above never calls this with 4.
		/// </summary>
		internal static VVeD a(sbyte treeOrientation)
		{
			if (treeOrientation == 0)
			{
				return VVeD.QVef;
			}
			if (treeOrientation == 1)
			{
				return VVeD.pVeI;
			}
			if (treeOrientation == 2)
			{
				return VVeD.rVe8;
			}
			if (treeOrientation == 3)
			{
				return VVeD.SVew;
			}
			throw new ArgumentException("Illegal tree orientation");
		}

		/// <summary>
		/// Inverse of the mapping above, so a(a(o)) == o for o in 0 to 3.
		/// </summary>
		internal static sbyte a(VVeD direction)
		{
			if (VVeD.QVef.b(direction))
			{
				return 0;
			}
			if (VVeD.pVeI.b(direction))
			{
				return 1;
			}
			if (VVeD.rVe8.b(direction))
			{
				return 2;
			}
			if (VVeD.SVew.b(direction))
			{
				return 3;
			}
			throw new ArgumentException("Illegal direction.");
		}

		/// <summary>
		/// Numbers the node's edges 0, 1, 2 and so on in their current order, puts the moved edge
		/// half a step after or before the reference, and sorts by these numbers. Moving e3 before
		/// e1 in e0..e3 gives e3 the value 0.5, so the order becomes e0, e3, e1, e2.
		/// </summary>
		internal static void a(rAp6 node, zaldaNia.Algorithms.Edge movedEdge, zaldaNia.Algorithms.Edge referenceEdge, bool after)
		{
			XqXT positions = uhOT.ahOd();
			double position = 0.0;
			fqJR cursor = node.BApE(null);
			while (cursor.vj5N())
			{
				positions.SetDouble(cursor.SjnK, position++);
				cursor.fj57();
			}
			double referencePosition = positions.GetDouble(referenceEdge);
			double newPosition;
			if (after)
			{
				newPosition = referencePosition + 0.5;
			}
			else
			{
				newPosition = referencePosition - 0.5;
			}
			positions.SetDouble(movedEdge, newPosition);
			node.RApk(new PositionComparer(positions));
		}

		internal virtual bool a(Cqsf nodeList, IDataProvider edgeWeights, IDataProvider nodeGroups)
		{
			gqJh cursor = nodeList.iqsw();
			return this.a(cursor, edgeWeights, nodeGroups);
		}

		/// <summary>
		/// Rejects when the style is the default, when there are fewer nodes than k(), or when the
		/// nodes' groups differ. Without weights, the only check left is that no node has EApx()
		/// above 2.
		/// </summary>
		internal virtual bool a(gqJh nodes, IDataProvider edgeWeights, IDataProvider nodeGroups)
		{
			if (j() == default(ChainSubstructureStyle))
			{
				return false;
			}
			if (nodes.lj5o < k())
			{
				return false;
			}
			if (!HaveSameGroup(nodes, nodeGroups))
			{
				return false;
			}
			// HaveSameGroup has moved the cursor forward, so nj5c is called before the next pass
			// over it.
			nodes.nj5c();
			if (edgeWeights == null)
			{
				return HasNoBranching(nodes);
			}
			// Any node with EApx() above 2 rejects the set. The last node with EApx() of 1 becomes
			// the end the walk starts from, and with no such node the set is rejected.
			rAp6 end = null;
			while (nodes.vj5N())
			{
				rAp6 node = nodes.qjnJ;
				if (node.EApx() > 2)
				{
					return false;
				}
				if (node.EApx() == 1)
				{
					end = node;
				}
				nodes.fj57();
			}
			if (end == null)
			{
				return false;
			}
			zaldaNia.Algorithms.Edge edge = end.QApv().SjnK;
			// A nonzero first weight switches to the direction check. Otherwise every edge along
			// the chain must have a weight of zero until the walk reaches a node whose EApx() is
			// not 2.
			if (edgeWeights.GetDouble(edge) != 0.0)
			{
				return IsConsistentlyDirected(end, edge, edgeWeights);
			}
			rAp6 previous = end;
			while (edge != null)
			{
				if (edgeWeights.GetDouble(edge) != 0.0)
				{
					return false;
				}
				rAp6 next = edge.jAye(previous);
				if (next.EApx() != 2)
				{
					return true;
				}
				fqJR cursor = next.QApv();
				// Skips the edge the walk arrived by, so the cursor yields the node's other edge.
				if (cursor.SjnK == edge)
				{
					cursor.fj57();
				}
				edge = cursor.SjnK;
				previous = next;
			}
			return true;
		}

		/// <summary>
		/// A null provider means one group for all. The first node's group is compared with every
		/// node's group, including its own.
		/// </summary>
		private static bool HaveSameGroup(gqJh nodes, IDataProvider nodeGroups)
		{
			if (nodeGroups == null)
			{
				return true;
			}
			object group = GetGroup(nodes.qjnJ, nodeGroups);
			while (nodes.vj5N())
			{
				if (!group.Equals(GetGroup(nodes.qjnJ, nodeGroups)))
				{
					return false;
				}
				nodes.fj57();
			}
			return true;
		}

		private static object GetGroup(rAp6 node, IDataProvider nodeGroups)
		{
			if (nodeGroups != null)
			{
				object result = nodeGroups.Get(node);
				if (result != null)
				{
					return result;
				}
			}
			return NoGroupKey;
		}

		/// <summary>
		/// Takes an edge as pointing away from the walk when its weight is positive and its source
		/// is where the walk stands, or its weight is negative and its target is. A weight of -1
		/// with start as the target counts as outgoing. Each later edge must agree with the first.
		/// A zero weight fails, and reaching a node whose EApx() is not 2 succeeds.
		/// </summary>
		private static bool IsConsistentlyDirected(rAp6 start, zaldaNia.Algorithms.Edge firstEdge, IDataProvider edgeWeights)
		{
			double weight = edgeWeights.GetDouble(firstEdge);
			bool outgoing;
			if (weight > 0.0 && firstEdge.Source == start)
			{
				outgoing = true;
			}
			else if (weight < 0.0)
			{
				outgoing = firstEdge.Target == start;
			}
			else
			{
				outgoing = false;
			}
			zaldaNia.Algorithms.Edge previousEdge = firstEdge;
			rAp6 node = firstEdge.jAye(start);
			while (node != null)
			{
				if (node != start && node.EApx() != 2)
				{
					return true;
				}
				fqJR cursor = node.QApv();
				if (cursor.SjnK == previousEdge)
				{
					cursor.fj57();
				}
				zaldaNia.Algorithms.Edge edge = cursor.SjnK;
				double edgeWeight = edgeWeights.GetDouble(edge);
				if (edgeWeight == 0.0)
				{
					return false;
				}
				bool forward;
				if (edgeWeight > 0.0 && edge.Source == node)
				{
					forward = true;
				}
				else if (edgeWeight < 0.0)
				{
					forward = edge.Target == node;
				}
				else
				{
					forward = false;
				}
				if (forward != outgoing)
				{
					return false;
				}
				node = edge.jAye(node);
				previousEdge = edge;
			}
			return true;
		}

		private static bool HasNoBranching(gqJh nodes)
		{
			while (nodes.vj5N())
			{
				if (nodes.qjnJ.EApx() > 2)
				{
					return false;
				}
				nodes.fj57();
			}
			return true;
		}

		/// <summary>
		/// Runs the VAWB traversal from root, with CjNK(false) set before Start, and keeps tree
		/// edges in the order their source node reports them.
		/// </summary>
		internal static Phhn a(zaldaNia.Algorithms.Graph graph, rAp6 root)
		{
			Phhn edges = new Phhn();
			OutEdgeCollector collector = new OutEdgeCollector(edges);
			collector.CjNK(false);
			collector.Start(graph, root);
			return edges;
		}

		/// <summary>
		/// Gives each node list its own stamp value, so the marks array needs no clearing between
		/// lists. An edge is kept when its other endpoint carries the current stamp and gAy7() is
		/// false. Node indices from mApJ() must be below graph.yAmf().
		/// </summary>
		internal static Lqf3 a(zaldaNia.Algorithms.Graph graph, Lqf3 nodeLists)
		{
			Lqf3 result = new Lqf3(nodeLists.get_Count());
			int[] marks = new int[graph.yAmf()];
			int mark = 1;
			for (int i = 0; i < nodeLists.get_Count(); i++)
			{
				Cqsf nodeList = (Cqsf)nodeLists.get_Item(i);
				Phhn edges = new Phhn();
				gqJh markCursor = nodeList.iqsw();
				while (markCursor.vj5N())
				{
					marks[markCursor.qjnJ.mApJ()] = mark;
					markCursor.fj57();
				}
				gqJh nodeCursor = nodeList.iqsw();
				while (nodeCursor.vj5N())
				{
					rAp6 node = nodeCursor.qjnJ;
					fqJR edgeCursor = node.BApE(null);
					while (edgeCursor.vj5N())
					{
						zaldaNia.Algorithms.Edge edge = edgeCursor.SjnK;
						if (marks[edge.jAye(node).mApJ()] == mark && !edge.gAy7())
						{
							edges.zqOU(edge);
						}
						edgeCursor.fj57();
					}
					nodeCursor.fj57();
				}
				result.Add(edges);
				mark++;
			}
			return result;
		}

		private sealed class PositionComparer : IComparer<object>
		{
			private readonly XqXT positions;

			public PositionComparer(XqXT positions)
			{
				this.positions = positions;
			}

			/// <summary>
			/// Orders edges by the doubles stored in positions, compared through aA0I.uA6H.
			/// </summary>
			public int Compare(object first, object second)
			{
				return aA0I.uA6H(positions.GetDouble(first), positions.GetDouble(second));
			}
		}

		private sealed class OutEdgeCollector : VAWB
		{
			private readonly Phhn edges;

			public OutEdgeCollector(Phhn edges)
			{
				this.edges = edges;
			}

			/// <summary>
			/// Keeps an edge only when it is a tree edge reported from its source node.
			/// </summary>
			protected override void ajNt(zaldaNia.Algorithms.Edge edge, rAp6 node, bool isTreeEdge)
			{
				if (isTreeEdge && edge.Source == node)
				{
					edges.zqOU(edge);
				}
			}
		}
	}
}
