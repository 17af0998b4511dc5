/*
 * Groups paths whose segments at the same index share a coordinate interval, and temporarily
 * rewires a graph's affected-edges data provider around a routing run. AffectedEdgesScope swaps
 * the router scope and the provider in Prepare and puts both back in Restore, so Restore must
 * follow Prepare. SegmentGroupBuilder sorts paths by interval, builds overlapping candidates, then
 * greedily picks the cheapest candidate. It attaches one group object to that candidate's segments
 * and hands the paths that continue to a new builder for the next segment index. GroupPair is an
 * ordered, value-equal key for two groups.
 */
using System.Collections.Generic;
using zaldaNia.Layout;
using zaldaNia.Layout.Router;
using zaldaNia.Layout.Router.Polyline;
using zaldaNia.Algorithms;

namespace qAP9
{
	/// <summary>
	/// Holds the state that Prepare saves and Restore reads back; calling Restore without Prepare
	/// would write scope value 0 back to the router.
	/// </summary>
	internal class AffectedEdgesScope
	{
		private readonly LqyC graph;

		private readonly bALm router;

		private sbyte originalScope;

		/// <summary>
		/// A null here means nothing was registered under the affected-edges key before Prepare, so
		/// Restore removes the key instead of registering null.
		/// </summary>
		private IDataProvider originalAffectedEdges;

		/// <summary>
		/// Only created when router.mjcO() returns null during Prepare; Restore calls fjMD only
		/// when it exists.
		/// </summary>
		private YA5z helper;

		internal AffectedEdgesScope(LqyC layoutGraph, bALm edgeRouter)
		{
			graph = layoutGraph;
			router = edgeRouter;
		}

		internal virtual YA5z GetHelper()
		{
			return helper;
		}

		internal virtual void CheckDataProviders()
		{
			// Only these two scopes are checked; any other scope value passes without looking up a
			// provider.
			if (router.Qjkg == Scope.RouteAffectedEdges)
			{
				object affectedEdgesKey = router.PjkK;
				if (graph.ijb7(affectedEdgesKey) == null)
				{
					throw new System.InvalidOperationException("No DataProvider " + affectedEdgesKey + " registered with graph!");
				}
			}
			else if (router.Qjkg == Scope.RouteEdgesAtAffectedNodes)
			{
				object affectedNodesKey = router.ujkW;
				if (graph.ijb7(affectedNodesKey) == null)
				{
					throw new System.InvalidOperationException("No DataProvider " + affectedNodesKey + " registered with graph!");
				}
			}
		}

		internal virtual void Prepare()
		{
			// The old scope is saved before it is overwritten, because the router is forced to
			// RouteAffectedEdges until Restore.
			originalScope = (sbyte)router.Qjkg;
			router.Qjkg = Scope.RouteAffectedEdges;
			object affectedEdgesKey = router.PjkK;
			originalAffectedEdges = graph.ijb7(affectedEdgesKey);
			// The replacement provider keeps the original scope and both original providers, and
			// it takes over the affected-edges key until Restore.
			MA4R scopeProvider = new MA4R(originalScope, graph.ijb7(router.ujkW), originalAffectedEdges);
			graph.ujeh(affectedEdgesKey, scopeProvider);
			if (router.mjcO() == null)
			{
				helper = new YA5z(router);
				IDataProvider provider = helper.a(graph, router, scopeProvider);
				// A null result from the helper leaves scopeProvider registered under the key.
				if (provider != null)
				{
					graph.ujeh(affectedEdgesKey, provider);
				}
			}
		}

		internal virtual void Restore()
		{
			object affectedEdgesKey = router.PjkK;
			// The provider is restored before the scope, and helper cleanup runs last, after the
			// graph is back in its original registration state.
			if (originalAffectedEdges == null)
			{
				graph.Ijbk(affectedEdgesKey);
			}
			else
			{
				graph.ujeh(affectedEdgesKey, originalAffectedEdges);
			}
			router.Qjkg = (Scope)originalScope;
			if (helper != null)
			{
				helper.fjMD(graph);
			}
		}
	}

	internal class SegmentGroupBuilder
	{
		/// <summary>
		/// The paths being grouped at segmentIndex; the constructor reads pathList[0], so the list
		/// must not be empty.
		/// </summary>
		internal readonly IList<object> paths;

		internal readonly int segmentIndex;

		/// <summary>
		/// Every interval a Candidate was created with; MergeCandidates consults it so an overlap
		/// that already has a candidate is not created twice.
		/// </summary>
		internal readonly oqwb knownIntervals;

		/// <summary>
		/// Taken from the first path only, so all paths are treated as having the orientation of
		/// that path's segment.
		/// </summary>
		internal readonly bool vertical;

		internal readonly Grid grid;

		internal SegmentGroupBuilder(IList<object> pathList, int index, Grid routingGrid)
		{
			knownIntervals = new oqwb();
			paths = pathList;
			segmentIndex = index;
			grid = routingGrid;
			vertical = ((ElbN)pathList[0]).VYq8(index).CYV2;
		}

		internal virtual qqOh Build()
		{
			qqOh groups = new qqOh();
			qqOh candidates = CreateCandidates();
			Bqwq cellsByPath = new Bqwq();
			// Costs are computed once up front. Each path is mapped to every candidate cell
			// holding it, so CreateGroup can find the competing candidates of the chosen paths
			// without scanning the whole list.
			for (HhGx cell = candidates.kqOD; cell != null; cell = cell.ShGg())
			{
				Candidate candidate = (Candidate)cell.AhGX;
				candidate.UpdateCost();
				IIterator cursor = candidate.paths.b();
				while (cursor.HasNext())
				{
					ElbN path = (ElbN)cursor.Next();
					IList<object> list;
					if (cellsByPath.ContainsKey(path))
					{
						list = (IList<object>)cellsByPath[path];
					}
					else
					{
						list = new qqOh();
						cellsByPath[path] = list;
					}
					list.Add(cell);
				}
			}
			// Greedy loop: each pass removes at least the cheapest cell, so it ends. The result
			// holds builders for the next segment index, not the groups themselves.
			while (candidates.Count > 0)
			{
				HhGx bestCell = FindCheapest(candidates);
				Candidate best = (Candidate)bestCell.AhGX;
				candidates.WqOM(bestCell);
				SegmentGroupBuilder next = CreateGroup(best, candidates, cellsByPath);
				if (next != null)
				{
					groups.Add(next);
				}
			}
			return groups;
		}

		/// <summary>
		/// Two paths count as duplicates when their edges join the same pair of node indices in
		/// either direction, for example A-&gt;B and B-&gt;A.
		/// </summary>
		private static bool ContainsDuplicateEdges(Candidate candidate)
		{
			oqwb seen = new oqwb();
			IIterator cursor = candidate.paths.b();
			while (cursor.HasNext())
			{
				ElbN path = (ElbN)cursor.Next();
				if (!seen.Add(new EndpointPair(path.SjnK)))
				{
					return true;
				}
			}
			return false;
		}

		private SegmentGroupBuilder CreateGroup(Candidate candidate, qqOh candidates, Bqwq cellsByPath)
		{
			oqwb visitedCells = new oqwb();
			Lqf3 affectedCells = new Lqf3();
			Lqf3 nextPaths = new Lqf3();
			IList<object> segments = new Lqf3(5);
			Ul7q group = new Ul7q(candidate.interval, segments);
			bool distinctEdges = !ContainsDuplicateEdges(candidate);
			IIterator cursor = candidate.paths.b();
			while (cursor.HasNext())
			{
				ElbN path = (ElbN)cursor.Next();
				ql7P segment = path.VYq8(segmentIndex);
				// A single-path candidate forms no group but still withdraws its path from every
				// other candidate below.
				if (candidate.paths.Count > 1)
				{
					segments.Add(segment);
					segment.IYVc(group);
					ulb3[] links = path.SYqa();
					for (int i = 0; i < links.Length; i++)
					{
						ulb3 link = links[i];
						// Links whose ends sit at this segment index get the group assigned on the
						// matching side.
						if (link.PYA8() != null && link.KYqi() == segmentIndex)
						{
							link.dYqx(group);
						}
						if (link.vYqJ() != null && link.LYq7() == segmentIndex)
						{
							link.JYqo(group);
						}
					}
					int lastIndex = path.SegmentCount() - 1;
					// With duplicate edges a path needs one more remaining segment to continue.
					// With 4 segments and segmentIndex 2, lastIndex is 3: distinct paths continue
					// (3 > 2), duplicate ones stop (3 > 3 is false).
					int firstIndex = distinctEdges ? segmentIndex : segmentIndex + 1;
					if (lastIndex > firstIndex)
					{
						nextPaths.Add(path);
					}
				}
				IIterator cellCursor = mqf8.c<object>((IList<object>)cellsByPath[path]);
				while (cellCursor.HasNext())
				{
					HhGx cell = (HhGx)cellCursor.Next();
					if (cell.AhGX == candidate)
					{
						continue;
					}
					// visitedCells keeps a cell shared by several chosen paths from being listed
					// twice.
					if (!visitedCells.Add(cell))
					{
						continue;
					}
					affectedCells.Add(cell);
				}
			}
			if (group.JYhS().Count > 0)
			{
				group.fYhz();
			}
			for (int i = 0; i < affectedCells.Count; i++)
			{
				HhGx cell = (HhGx)affectedCells[i];
				// A candidate that loses all its paths is dropped; otherwise RemovePaths has
				// already recomputed its cost.
				if (((Candidate)cell.AhGX).RemovePaths(candidate.paths))
				{
					candidates.WqOM(cell);
				}
			}
			// At least two continuing paths are needed, since one path alone cannot form a group
			// at the next index.
			if (nextPaths.Count > 1)
			{
				return new SegmentGroupBuilder(nextPaths, segmentIndex + 1, grid);
			}
			return null;
		}

		private qqOh CreateCandidates()
		{
			hqSe firstDirection = null;
			Lqf3 sameDirection = new Lqf3(paths.Count);
			Lqf3 otherDirection = new Lqf3(paths.Count);
			IIterator cursor = mqf8.c<object>(paths);
			while (cursor.HasNext())
			{
				ElbN path = (ElbN)cursor.Next();
				// Directions are compared by reference against the first path's direction,
				// splitting the paths into two lists that are sorted and collected separately
				// before merging.
				hqSe direction = path.VYq8(segmentIndex).WjI7();
				if (firstDirection == null)
				{
					firstDirection = direction;
				}
				if (!ReferenceEquals(firstDirection, direction))
				{
					otherDirection.Add(path);
				}
				else
				{
					sameDirection.Add(path);
				}
			}
			IComparer<object> comparer = new IntervalComparer(this);
			Eqfc.a<object>(sameDirection, comparer);
			Eqfc.a<object>(otherDirection, comparer);
			qqOh first = CollectCandidates(sameDirection);
			qqOh second = CollectCandidates(otherDirection);
			return MergeCandidates(first, second);
		}

		private qqOh CollectCandidates(Lqf3 sortedPaths)
		{
			qqOh candidates = new qqOh();
			Candidate current = null;
			for (int i = 0; i < sortedPaths.Count; i++)
			{
				ElbN path = (ElbN)sortedPaths[i];
				// Paths are sorted, so equal intervals are adjacent and fall into one candidate
				// when rYl0 matches within 1E-06.
				if (current != null && current.interval.rYl0(path.VYq8(segmentIndex).dYVT(), 1E-06))
				{
					current.AddPath(path);
				}
				else
				{
					current = new Candidate(this, path);
					candidates.Add(current);
				}
			}
			HhGx cell = candidates.kqOD;
			while (cell != null)
			{
				Candidate candidate = (Candidate)cell.AhGX;
				vliw interval = candidate.interval;
				// Each cell is compared only with earlier cells. Combined candidates are inserted
				// after the current cell, so the walk later reaches them and compares them too.
				for (HhGx other = candidates.kqOD; other != cell; other = other.ShGg())
				{
					Candidate otherCandidate = (Candidate)other.AhGX;
					vliw otherInterval = otherCandidate.interval;
					if (interval.jYl9(otherInterval, 1E-06))
					{
						candidate.AddPaths(otherCandidate.paths);
					}
					else if (interval.vjxN(otherInterval, 1E-06))
					{
						vliw overlap = vliw.YliZ(interval, otherInterval);
						bool exists = false;
						HhGx position = cell.ShGg();
						while (position != null)
						{
							vliw positionInterval = ((Candidate)position.AhGX).interval;
							// The scan stops early once a later interval's fYlu exceeds, or its
							// BYlO falls below, the overlap's value by more than the tolerance;
							// the insertion point is where it stopped.
							if (positionInterval.fYlu() > overlap.fYlu() + 1E-06)
							{
								break;
							}
							if (positionInterval.BYlO() < overlap.BYlO() - 1E-06)
							{
								break;
							}
							if (positionInterval.rYl0(overlap, 1E-06))
							{
								exists = true;
								break;
							}
							position = position.ShGg();
						}
						if (!exists)
						{
							Candidate combined = new Candidate(this, candidate, otherCandidate, overlap);
							if (position != null)
							{
								candidates.qqO3(combined, position);
							}
							else
							{
								candidates.XqOG(combined);
							}
						}
					}
				}
				cell = cell.ShGg();
			}
			return candidates;
		}

		private qqOh MergeCandidates(qqOh first, qqOh second)
		{
			qqOh merged = new qqOh();
			// Walks the second list from TqOI via dhG5 and compares each candidate with the first
			// list. On an rYl0 match it is folded into that candidate and dropped; if jYl9 holds
			// it absorbs that candidate's paths and is kept. Otherwise it is kept after the last
			// comparison, and the first list is appended at the end.
			for (HhGx cell = second.TqOI; cell != null; cell = cell.dhG5())
			{
				Candidate candidate = (Candidate)cell.AhGX;
				vliw interval = candidate.interval;
				HhGx other = first.TqOI;
				while (other != null)
				{
					Candidate otherCandidate = (Candidate)other.AhGX;
					vliw otherInterval = otherCandidate.interval;
					if (otherInterval.rYl0(interval, 1E-06))
					{
						otherCandidate.Merge(candidate);
						break;
					}
					if (interval.jYl9(otherInterval, 1E-06))
					{
						candidate.AddPaths(otherCandidate.paths);
						merged.Add(candidate);
						break;
					}
					if (otherInterval.jYl9(interval, 1E-06))
					{
						otherCandidate.AddPaths(candidate.paths);
					}
					else if (otherInterval.vjxN(interval, 1E-06))
					{
						vliw overlap = vliw.YliZ(otherInterval, interval);
						// Overlaps whose interval is already recorded in knownIntervals are
						// skipped.
						if (!knownIntervals.Contains(overlap))
						{
							Candidate combined = new Candidate(this, otherCandidate, candidate, overlap);
							merged.Add(combined);
						}
					}
					other = other.dhG5();
					if (other == null)
					{
						merged.Add(candidate);
					}
				}
			}
			merged.sqOo(first);
			return merged;
		}

		private HhGx FindCheapest(qqOh candidates)
		{
			// The strict comparison keeps the earliest cell on ties; an empty list gives null,
			// which Build avoids by looping only while candidates remain.
			double minCost = double.MaxValue;
			HhGx result = null;
			for (HhGx cell = candidates.kqOD; cell != null; cell = cell.ShGg())
			{
				double cost = ((Candidate)cell.AhGX).GetCost();
				if (cost < minCost)
				{
					minCost = cost;
					result = cell;
				}
			}
			return result;
		}

		/// <summary>
		/// Stores the two node indices sorted, so edge direction does not matter; for indices 7 and
		/// 3 it holds 3 and 7, hashing to 31*3+7 = 100.
		/// </summary>
		private class EndpointPair
		{
			private int minIndex;

			private int maxIndex;

			internal EndpointPair(zaldaNia.Algorithms.Edge edge) : this(edge.Source, edge.Target)
			{
			}

			internal EndpointPair(rAp6 first, rAp6 second)
			{
				minIndex = System.Math.Min(first.mApJ(), second.mApJ());
				maxIndex = System.Math.Max(first.mApJ(), second.mApJ());
			}

			public override bool Equals(object obj)
			{
				if (this != obj)
				{
					if (obj == null)
					{
						return false;
					}
					if (GetType() != obj.GetType())
					{
						return false;
					}
					EndpointPair other = (EndpointPair)obj;
					if (minIndex != other.minIndex)
					{
						return false;
					}
					if (maxIndex != other.maxIndex)
					{
						return false;
					}
				}
				return true;
			}

			public override int GetHashCode()
			{
				int hash = minIndex;
				return 31 * hash + maxIndex;
			}
		}

		private sealed class IntervalComparer : IComparer<object>
		{
			private readonly SegmentGroupBuilder owner;

			public IntervalComparer(SegmentGroupBuilder builder)
			{
				owner = builder;
			}

			/// <summary>
			/// Orders by the fYlu value ascending, then by BYlO descending, so for intervals with
			/// equal fYlu the one with the larger BYlO sorts first.
			/// </summary>
			public int Compare(object x, object y)
			{
				vliw first = ((ElbN)x).VYq8(owner.segmentIndex).dYVT();
				double firstMin = first.fYlu();
				vliw second = ((ElbN)y).VYq8(owner.segmentIndex).dYVT();
				double secondMin = second.fYlu();
				if (firstMin < secondMin)
				{
					return -1;
				}
				if (firstMin > secondMin)
				{
					return 1;
				}
				double firstMax = first.BYlO();
				double secondMax = second.BYlO();
				if (firstMax > secondMax)
				{
					return -1;
				}
				if (firstMax < secondMax)
				{
					return 1;
				}
				return 0;
			}
		}

		internal class Candidate
		{
			/// <summary>
			/// Ordered path list, kept alongside pathSet for membership tests.
			/// </summary>
			internal qqOh paths;

			internal ISet<object> pathSet;

			internal vliw interval;

			internal double cost;

			private readonly SegmentGroupBuilder owner;

			internal Candidate(SegmentGroupBuilder builder, ElbN path)
			{
				owner = builder;
				paths = new qqOh();
				pathSet = new oqwb();
				paths.Add(path);
				pathSet.Add(path);
				interval = path.VYq8(owner.segmentIndex).dYVT();
				owner.knownIntervals.Add(interval);
			}

			internal Candidate(SegmentGroupBuilder builder, Candidate first, Candidate second, vliw overlap)
			{
				owner = builder;
				paths = new qqOh(first.paths);
				pathSet = new oqwb(first.pathSet);
				AddPaths(second.paths);
				interval = overlap;
				owner.knownIntervals.Add(interval);
			}

			public virtual void AddPath(ElbN path)
			{
				if (mqf8.a<object>(pathSet, path))
				{
					paths.Add(path);
				}
			}

			public virtual void AddPaths(qqOh added)
			{
				IIterator cursor = added.b();
				while (cursor.HasNext())
				{
					ElbN path = (ElbN)cursor.Next();
					AddPath(path);
				}
			}

			/// <summary>
			/// Unlike AddPaths, this appends all of the other candidate's paths to the list with no
			/// membership check.
			/// </summary>
			public virtual void Merge(Candidate other)
			{
				paths.sqOo(other.paths);
				mqf8.b<object>(pathSet, other.pathSet);
			}

			public virtual double GetCost()
			{
				return cost;
			}

			/// <summary>
			/// Sum of three penalties. Size: with 6 owner paths and 2 here, (6/2-1)*5 = 10;
			/// covering all paths gives 0. Grid adds 1 when a grid exists and grid.a rejects the
			/// interval. Distance sums, for each directed segment, GYlp of its start or end over
			/// its length, averaged over all paths. Zero-length segments add nothing but still
			/// count in the average.
			/// </summary>
			internal void UpdateCost()
			{
				double count = paths.Count;
				double sizePenalty = (owner.paths.Count / count - 1.0) * 5.0;
				double gridPenalty;
				if (owner.grid == null || owner.grid.a(interval, owner.vertical))
				{
					gridPenalty = 0.0;
				}
				else
				{
					gridPenalty = 1.0;
				}
				double distancePenalty = 0.0;
				IIterator cursor = paths.b();
				while (cursor.HasNext())
				{
					ql7P segment = ((ElbN)cursor.Next()).VYq8(owner.segmentIndex);
					vliw segmentInterval = segment.dYVT();
					if (segmentInterval.lj5o == 0.0)
					{
						continue;
					}
					sbyte direction = segment.NYVv();
					if (direction == -1)
					{
						distancePenalty += interval.GYlp(segmentInterval.fYlu()) / segmentInterval.lj5o;
					}
					else if (direction == 1)
					{
						distancePenalty += interval.GYlp(segmentInterval.BYlO()) / segmentInterval.lj5o;
					}
				}
				distancePenalty /= (double)paths.Count;
				cost = sizePenalty + gridPenalty + distancePenalty;
			}

			public virtual bool RemovePaths(qqOh removed)
			{
				// Removing paths from the list comes first; an emptied candidate returns true
				// without updating its set or cost, so UpdateCost never divides by zero here.
				paths.pqOb(removed);
				if (paths.Count == 0)
				{
					return true;
				}
				mqf8.a<object>(pathSet, removed);
				UpdateCost();
				return false;
			}
		}
	}

	internal class GroupPair
	{
		private Ul7q first;

		private Ul7q second;

		internal GroupPair(Ul7q firstGroup, Ul7q secondGroup)
		{
			first = firstGroup;
			second = secondGroup;
		}

		/// <summary>
		/// Equality is ordered: (a, b) differs from (b, a). A pair with a null member equals only
		/// itself.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (this != obj)
			{
				if (obj is GroupPair)
				{
					GroupPair other = (GroupPair)obj;
					if (first == null || second == null || other.first == null || other.second == null)
					{
						return false;
					}
					if (!first.Equals(other.first))
					{
						return false;
					}
					return second.Equals(other.second);
				}
				return false;
			}
			return true;
		}

		public override int GetHashCode()
		{
			int num;
			if (first != null)
			{
				num = first.GetHashCode();
			}
			else
			{
				num = base.GetHashCode();
			}
			int num2 = num;
			int num3;
			if (second != null)
			{
				num3 = second.GetHashCode();
			}
			else
			{
				num3 = base.GetHashCode();
			}
			// A null member falls back to the identity hash, which fits its identity-only
			// equality; hashes 2 and 5 give 5 + 31*2 = 67.
			return (num3 + 31 * num2);
		}
	}
}
