/*
 * Chooses a port candidate for each end of an edge and turns it into a Jlly side constraint. For
 * candidates with XjIk set, it also writes an offset to the graph. Candidates come from the edge's
 * own data in layoutData, or else from the PortCandidateSet that nodeCandidateSets gives for the
 * node; a proxy node takes the set of the node returned by kjge(). NodeAssignment objects are
 * cached per node for the life of the assigner, so each node candidate's capacity is used up
 * across calls. The order in which edges are handled therefore decides which edges get the
 * lower-EjIW candidates. A constraint already stored in the edge's data limits which candidates
 * may be chosen.
 */
using System;
using System.Collections.Generic;

namespace ZENVARA.Algorithms
{

	internal class PortCandidateAssigner
	{
		/// <summary>
		/// Cast to YqQ4 whenever candidate directions or offsets are read, so every side and offset
		/// computed here depends on this value.
		/// </summary>
		private readonly sbyte orientation;
		/// <summary>
		/// Cast to Wqzp and passed together with orientation whenever an offset is read, both in
		/// CreateConstraint and in Matches.
		/// </summary>
		private readonly int mirrorMask;
		private readonly pVhg layoutData;
		private readonly IDataProvider nodeCandidateSets;
		/// <summary>
		/// Holds one cached NodeAssignment per node that has a candidate set, keyed by the
		/// proxy-resolved node. It carries the remaining capacities, so it must live as long as one
		/// assignment pass.
		/// </summary>
		private readonly Dictionary<rAp6, NodeAssignment> assignments = new Dictionary<rAp6, NodeAssignment>();

		public PortCandidateAssigner(sbyte orientation, int mirrorMask, pVhg layoutData, IDataProvider nodeCandidateSets)
		{
			this.orientation = orientation;
			this.mirrorMask = mirrorMask;
			this.layoutData = layoutData;
			this.nodeCandidateSets = nodeCandidateSets;
		}

		/// <summary>
		/// Resolves the edge end and gets that node's assignment state, which may be shared with
		/// other edges, then asks it for a constraint. The listener hears only of non-null results.
		/// </summary>
		public virtual Jlly AssignConstraint(zaldaNia.Algorithms.Edge edge, LqyC graph, Iqqv listener, bool atSource)
		{
			rAp6 node = atSource ? edge.Source : edge.Target;
			NodeAssignment assignment = CreateAssignment(node);
			Jlly constraint = Assign(edge, graph, assignment, atSource);
			if (constraint != null && listener != null)
			{
				listener.jjt3(edge, atSource, constraint);
			}
			return constraint;
		}

		public virtual Jlly AssignConstraint(zaldaNia.Algorithms.Edge edge, LqyC graph, bool atSource)
		{
			return AssignConstraint(edge, graph, null, atSource);
		}

		/// <summary>
		/// True only when the edge's own data holds a non-null collection that mqf8.b does not
		/// report as empty. Node-level candidate sets are not consulted.
		/// </summary>
		internal bool HasEdgeCandidates(zaldaNia.Algorithms.Edge edge, bool atSource)
		{
			EqhX data = layoutData.Ajgf(edge);
			ICollection<object> candidates = atSource ? data.Oj7z() : data.rjkA();
			if (candidates == null)
			{
				return false;
			}
			return !mqf8.b<object>(candidates);
		}

		private bool HasNodeCandidates(rAp6 node)
		{
			return nodeCandidateSets != null && nodeCandidateSets.Get(node) != null;
		}

		/// <summary>
		/// Edge candidates take precedence; the node's set is checked only when the edge has none.
		/// The node is not proxy-resolved here, unlike in CreateAssignment.
		/// </summary>
		public virtual bool HasCandidates(zaldaNia.Algorithms.Edge edge, bool atSource)
		{
			if (!HasEdgeCandidates(edge, atSource))
			{
				return HasNodeCandidates(atSource ? edge.Source : edge.Target);
			}
			return true;
		}

		/// <summary>
		/// Ends whose node has type ProxyNode are skipped. The source end is handled before the
		/// target end, which matters for a self-loop, whose two ends draw on one node's capacities.
		/// </summary>
		public virtual void AssignConstraints(zaldaNia.Algorithms.Edge edge, LqyC graph, Iqqv listener)
		{
			if (layoutData.rjgw(edge.Source).Wjg7 != HierarchicNodeType.ProxyNode && HasCandidates(edge, true))
			{
				AssignConstraint(edge, graph, listener, true);
			}
			if (layoutData.rjgw(edge.Target).Wjg7 != HierarchicNodeType.ProxyNode && HasCandidates(edge, false))
			{
				AssignConstraint(edge, graph, listener, false);
			}
		}

		/// <summary>
		/// A node with a set gets one NodeAssignment, built on first use from the set's entries and
		/// reused afterwards. A node without a set gets a fresh, empty one on each call, so nothing
		/// about it is tracked.
		/// </summary>
		private NodeAssignment CreateAssignment(rAp6 node)
		{
			oVhv data = layoutData.rjgw(node);
			rAp6 candidateNode = data.Wjg7 == HierarchicNodeType.ProxyNode ? data.kjge() : node;
			if (nodeCandidateSets != null)
			{
				PortCandidateSet set = (PortCandidateSet) nodeCandidateSets.Get(candidateNode);
				if (set != null)
				{
					NodeAssignment cached;
					if (!assignments.TryGetValue(candidateNode, out cached))
					{
						cached = new NodeAssignment(this, set.EntryCursor);
						assignments[candidateNode] = cached;
					}
					return cached;
				}
			}
			return new NodeAssignment(this);
		}

		/// <summary>
		/// Maps a direction code to a side index and returns it relative to the reference, as a
		/// value from 0 to 3. Codes 16, 32, 64, 128 and 255 are first replaced by withTheFlow,
		/// againstTheFlow, leftInFlow, rightInFlow and any. Then 4, 2 and 8 become indices 1, 2 and
		/// 3, and every other value becomes 0.
		/// </summary>
		internal int GetSideIndexOffset(int reference, int withTheFlow, int againstTheFlow, int rightInFlow, int leftInFlow, int any, LllN candidate)
		{
			int candidateIndex = 0;
			int direction = (int) candidate.sjIX((YqQ4) orientation);
			switch (direction)
			{
				case 16:
					direction = withTheFlow;
					break;
				case 32:
					direction = againstTheFlow;
					break;
				case 64:
					direction = leftInFlow;
					break;
				case 128:
					direction = rightInFlow;
					break;
				case 255:
					direction = any;
					break;
			}
			switch (direction)
			{
				case 4:
					candidateIndex = 1;
					break;
				case 2:
					candidateIndex = 2;
					break;
				case 8:
					candidateIndex = 3;
					break;
			}

			int referenceIndex = 0;
			int referenceDirection = reference;
			switch (referenceDirection)
			{
				case 16:
					referenceDirection = withTheFlow;
					break;
				case 32:
					referenceDirection = againstTheFlow;
					break;
				case 64:
					referenceDirection = leftInFlow;
					break;
				case 128:
					referenceDirection = rightInFlow;
					break;
				case 255:
					referenceDirection = any;
					break;
			}
			switch (referenceDirection)
			{
				case 4:
					referenceIndex = 1;
					break;
				case 2:
					referenceIndex = 2;
					break;
				case 8:
					referenceIndex = 3;
					break;
			}

			// Wraps the difference into 0..3. With reference index 3 and candidate index 1, the
			// result is 5 - 3 = 2.
			if (candidateIndex < referenceIndex)
			{
				candidateIndex += 4;
			}
			return candidateIndex - referenceIndex;
		}

		private Jlly Assign(zaldaNia.Algorithms.Edge edge, LqyC graph, NodeAssignment assignment, bool atSource)
		{
			return assignment.Assign(edge, atSource, graph);
		}

		/// <summary>
		/// In the source call, reference 1 is neither a role code nor a side code, so its index is
		/// 0 and the result is the candidate's own index. There, direction 16 gives 2 (East), 4
		/// gives 1 (South) and 8 gives 3 (West). The target call swaps the flow values, so 16 there
		/// gives 1, index 0 (North).
		/// </summary>
		internal Jlly CreateConstraint(LqyC graph, zaldaNia.Algorithms.Edge edge, LllN candidate, bool atSource)
		{
			int side = atSource
				? GetSideIndexOffset(1, 2, 1, 8, 4, 2, candidate)
				: GetSideIndexOffset(1, 1, 2, 8, 4, 1, candidate);
			// Only candidates with XjIk set carry an offset. It is written to the graph for the
			// matching edge end, and XjIk is also passed into the created constraint.
			if (candidate.XjIk)
			{
				fhpl offset = new fhpl(candidate.hjIJ((YqQ4) orientation, (Wqzp) mirrorMask), candidate.mjIK((YqQ4) orientation, (Wqzp) mirrorMask));
				if (atSource)
				{
					graph.sjai(edge, offset);
				}
				else
				{
					graph.PjaM(edge, offset);
				}
			}
			// Side index 0 falls to the default, North.
			switch (side)
			{
				case 1:
					return Jlly.Create(Nqzi.South, candidate.XjIk);
				case 2:
					return Jlly.Create(Nqzi.East, candidate.XjIk);
				case 3:
					return Jlly.Create(Nqzi.West, candidate.XjIk);
				default:
					return Jlly.Create(Nqzi.North, candidate.XjIk);
			}
		}

		/// <summary>
		/// Per-node selection state: the node's entries sorted by EntryComparer, plus a map from
		/// candidate to entry that carries each candidate's remaining capacity.
		/// </summary>
		private class NodeAssignment
		{
			private readonly qqOh sortedEntries;
			private readonly Bqwq entryMap;
			private readonly PortCandidateAssigner owner;

			public NodeAssignment(PortCandidateAssigner owner) : this(owner, null)
			{
			}

			/// <summary>
			/// Each set entry is wrapped in a NodeEntry with its own remaining count, so using
			/// capacity here leaves the PortCandidateSet itself unchanged.
			/// </summary>
			internal NodeAssignment(PortCandidateAssigner owner, IIterator entries)
			{
				this.owner = owner;
				sortedEntries = new qqOh();
				entryMap = new Bqwq();
				if (entries != null)
				{
					while (entries.HasNext())
					{
						PortCandidateSet.IEntry entry = (PortCandidateSet.IEntry) entries.Next();
						NodeEntry nodeEntry = new NodeEntry(entry);
						sortedEntries.Add(nodeEntry);
						entryMap[entry.Candidate] = nodeEntry;
					}
					sortedEntries.iqOg(new EntryComparer());
				}
			}

			/// <summary>
			/// The stored constraint wins whenever no candidate fits it. With no stored constraint,
			/// the node's ordered entries are tried first through AssignFromNode, and then the best
			/// of all candidates. With a stored constraint, the best of the candidates that fit it
			/// is taken.
			/// </summary>
			internal Jlly Assign(zaldaNia.Algorithms.Edge edge, bool atSource, LqyC graph)
			{
				Jlly constraint = GetFixedConstraint(edge, atSource);
				// The current end point is needed because, when the stored constraint's VjIt()
				// holds, Matches admits only candidates whose offset equals this point.
				fhpl point = atSource ? graph.Fja2(edge) : graph.Wjab(edge);
				ICollection<object> candidates = GetEdgeCandidates(edge, atSource);
				// With nothing to choose from, the stored constraint, which may be null, is
				// returned unchanged.
				if (candidates == null || mqf8.b<object>(candidates))
				{
					return constraint;
				}
				ICollection<object> matching = FilterMatching(candidates, constraint, point);
				if (mqf8.b<object>(matching) && constraint != null)
				{
					return constraint;
				}
				Jlly assigned = null;
				if (constraint == null)
				{
					assigned = AssignFromNode(candidates, graph, edge, atSource);
				}
				if (assigned != null)
				{
					return assigned;
				}
				LllN best = SelectBest(matching);
				return owner.CreateConstraint(graph, edge, best, atSource);
			}

			/// <summary>
			/// Acts only when the edge carries its own candidates. It keeps those that are also
			/// node entries and returns null when SelectBest yields nothing, letting Assign fall
			/// back.
			/// </summary>
			private Jlly AssignFromNode(ICollection<object> candidates, LqyC graph, zaldaNia.Algorithms.Edge edge, bool atSource)
			{
				if (owner.HasEdgeCandidates(edge, atSource))
				{
					ICollection<object> restricted = RestrictToNode(candidates);
					LllN best = SelectBest(restricted);
					if (best != null)
					{
						return owner.CreateConstraint(graph, edge, best, atSource);
					}
				}
				return null;
			}

			private Jlly GetFixedConstraint(zaldaNia.Algorithms.Edge edge, bool atSource)
			{
				if (!atSource)
				{
					return owner.layoutData.Ajgf(edge).yjtk();
				}
				return owner.layoutData.Ajgf(edge).yjt7();
			}

			private ICollection<object> FilterMatching(ICollection<object> candidates, Jlly constraint, fhpl point)
			{
				ICollection<object> result = new Lqf3();
				IIterator cursor = mqf8.c<object>(candidates);
				while (cursor.HasNext())
				{
					LllN candidate = (LllN) cursor.Next();
					if (constraint == null || Matches(candidate, constraint, point))
					{
						result.Add(candidate);
					}
				}
				return result;
			}

			/// <summary>
			/// Keeps the given candidates that are also node entries, in the node's sorted order.
			/// Entries whose capacity ran out were removed from sortedEntries by SelectBest and so
			/// drop out. When kqOp() holds on the list, the input is returned unfiltered.
			/// </summary>
			private ICollection<object> RestrictToNode(ICollection<object> candidates)
			{
				Lqf3 result = new Lqf3();
				if (sortedEntries.kqOp())
				{
					return candidates;
				}
				oqwb allowed = new oqwb(candidates);
				IIterator cursor = sortedEntries.b();
				while (cursor.HasNext())
				{
					LllN candidate = ((NodeEntry) cursor.Next()).candidate;
					if (allowed.Contains(candidate))
					{
						result.Add(candidate);
					}
				}
				return result;
			}

			/// <summary>
			/// When VjIt() holds, the candidate must have XjIk set and an offset exactly equal to
			/// the point. After that, unless vjIS() holds, its direction must equal the
			/// constraint's BjIn value.
			/// </summary>
			private bool Matches(LllN candidate, Jlly constraint, fhpl point)
			{
				int direction = (int) candidate.sjIX((YqQ4) owner.orientation);
				double x = candidate.XjIk ? candidate.hjIJ((YqQ4) owner.orientation, (Wqzp) owner.mirrorMask) : 0d;
				double y = candidate.XjIk ? candidate.mjIK((YqQ4) owner.orientation, (Wqzp) owner.mirrorMask) : 0d;
				if (constraint.VjIt())
				{
					if (!candidate.XjIk || x != point.rhp3 || y != point.LhpO)
					{
						return false;
					}
				}
				if (constraint.vjIS())
				{
					return true;
				}
				return direction == (sbyte) constraint.BjIn();
			}

			/// <summary>
			/// Picks the candidate with the lowest EjIW and keeps the first one met on ties. Node
			/// entries with no remaining capacity are skipped, while candidates absent from
			/// entryMap have no limit. The chosen entry's count drops by one, and it leaves
			/// sortedEntries at zero; a capacity of 2 serves two edges and is then skipped.
			/// </summary>
			private LllN SelectBest(ICollection<object> candidates)
			{
				LllN best = null;
				double bestScore = double.MinValue;
				IIterator cursor = mqf8.c<object>(candidates);
				while (cursor.HasNext())
				{
					LllN candidate = (LllN) cursor.Next();
					NodeEntry entry = (NodeEntry) entryMap[candidate];
					if (entry != null && entry.remaining <= 0)
					{
						continue;
					}
					double score = -candidate.EjIW();
					if (score > bestScore)
					{
						bestScore = score;
						best = candidate;
					}
				}
				NodeEntry bestEntry = (NodeEntry) entryMap[best];
				if (bestEntry != null)
				{
					bestEntry.remaining--;
					if (bestEntry.remaining <= 0)
					{
						sortedEntries.Remove(bestEntry);
					}
				}
				return best;
			}

			/// <summary>
			/// Edge-level candidates win. Otherwise the node's set is listed in full, with
			/// capacities ignored at this stage; the node is not proxy-resolved here.
			/// </summary>
			private ICollection<object> GetEdgeCandidates(zaldaNia.Algorithms.Edge edge, bool atSource)
			{
				EqhX data = owner.layoutData.Ajgf(edge);
				ICollection<object> candidates = atSource ? data.Oj7z() : data.rjkA();
				if (candidates != null && !mqf8.b<object>(candidates))
				{
					return candidates;
				}
				rAp6 node = atSource ? edge.Source : edge.Target;
				PortCandidateSet set = GetCandidateSet(node, owner.nodeCandidateSets);
				if (set == null)
				{
					return candidates;
				}
				candidates = new Lqf3();
				IIterator cursor = set.EntryCursor;
				while (cursor.HasNext())
				{
					PortCandidateSet.IEntry entry = (PortCandidateSet.IEntry) cursor.Next();
					candidates.Add(entry.Candidate);
				}
				return candidates;
			}

			private PortCandidateSet GetCandidateSet(rAp6 node, IDataProvider candidateSets)
			{
				if (candidateSets != null)
				{
					return (PortCandidateSet) candidateSets.Get(node);
				}
				return null;
			}
		}

		/// <summary>
		/// Compares entries through aA0I.uA6H, first by EjIW, then by WjI7, then within one WjI7
		/// value by Qjx2 (for 1 and 2) or VjIx (for the rest). For WjI7 2 and for values other than
		/// 1, 2 and 4, the operands are swapped, which reverses that order.
		/// </summary>
		private class EntryComparer : IComparer<object>
		{
			public virtual int Compare(object x, object y)
			{
				NodeEntry first = (NodeEntry) x;
				NodeEntry second = (NodeEntry) y;
				LllN c1 = first.Candidate;
				LllN c2 = second.Candidate;
				int result = aA0I.uA6H(c1.EjIW(), c2.EjIW());
				if (result != 0)
				{
					return result;
				}
				int side1 = (int) c1.WjI7();
				int side2 = (int) c2.WjI7();
				int sideResult = aA0I.a(side1, side2);
				if (sideResult != 0)
				{
					return sideResult;
				}
				switch (side1)
				{
					case 1:
						return aA0I.uA6H(c1.Qjx2(), c2.Qjx2());
					case 2:
						return aA0I.uA6H(c2.Qjx2(), c1.Qjx2());
					case 4:
						return aA0I.uA6H(c1.VjIx(), c2.VjIx());
					default:
						return aA0I.uA6H(c2.VjIx(), c1.VjIx());
				}
			}
		}

		/// <summary>
		/// Copy of a set entry. SelectBest decrements its remaining count, while Capacity keeps the
		/// original value.
		/// </summary>
		private sealed class NodeEntry : PortCandidateSet.IEntry
		{
			internal readonly LllN candidate;
			private readonly int capacity;
			internal int remaining;

			internal NodeEntry(PortCandidateSet.IEntry entry)
			{
				candidate = entry.Candidate;
				remaining = entry.Capacity;
				capacity = entry.Capacity;
			}

			public int Capacity
			{
				get
				{
					return capacity;
				}
			}

			public LllN Candidate
			{
				get
				{
					return candidate;
				}
			}
		}
	}
}
