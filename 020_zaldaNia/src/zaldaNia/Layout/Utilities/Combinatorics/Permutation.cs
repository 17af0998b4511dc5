/*
 * Alternately repositions the groups of the target layer and the source layer, recounting
 * crossings after each pass. It stops when a pass fails to lower the count or when the abort and
 * time checks say stop. A pass sweeps over each group's interval, from its parent's position to
 * its child's, keeping the groups whose intervals are open in a list ordered by Position. At each
 * interval start it adds minimum-distance constraints to the nearest neighbours, then lets
 * GroupCompaction or RepeatedBarycenterHeuristic place the groups.
 */
using System;
using zaldaNia.Algorithms;
using zaldaNia.Algorithms.Util;
using zaldaNia.Layout.Hierarchic.MinCross;

namespace zaldaNia.Layout.Utilities.Combinatorics
{
	internal class Permutation : IGroupImprover
	{
		private long _checkTime;
		private AbortHandler abortHandler;
		/// <summary>
		/// 0 selects GroupCompaction; 1 and 2 select the barycenter heuristic with its compaction
		/// skipped. Any other value adds the constraints but repositions nothing.
		/// </summary>
		private int _compactionMode = 2;
		private long _timeLimit = long.MaxValue;

		public Permutation() {}

		public virtual int CompactionMode
		{
			get{ return _compactionMode; }
			set{ _compactionMode = value; }
		}

		public virtual long TimeLimit
		{
			get{ return _timeLimit; }
			set{ _timeLimit = value; }
		}

		public virtual void Improve(LayerPairGraph c, GroupLayer sourceGroup, GroupLayer targetGroup)
		{
			_checkTime = YUtil.CurrentTimeMillis(); 
			abortHandler = AbortHandler.GetFrom(c.GetGraph());
			MultipleLayerer multipleLayerer = new MultipleLayerer(sourceGroup, targetGroup);
			multipleLayerer.Layer(c);
			int minCrossings = int.MaxValue;
			int t = 0;
			int s = 1;
			// s picks the next pass. It starts at 1, so the target layer goes first, and then
			// flips through t. minCrossings is overwritten after every pass, so the loop ends at
			// the first pass that does not beat the one before it.
			bool improved = true;
			while (improved && check(c.GetGraph()))
			{
				improved = false;
				if (s == 0)
				{
					t = 1;
					PermuteAlternating(c, sourceGroup, Direction.Left);
					int left = MultipleLayerer.CalculateCrossingCount(c, sourceGroup, targetGroup);
					if (left < minCrossings)
					{
						improved = true;
					}
					minCrossings = left;
				}
				else if (s == 1)
				{
					t = 0;
					PermuteAlternating(c, targetGroup, Direction.Right);
					int right = MultipleLayerer.CalculateCrossingCount(c, sourceGroup, targetGroup);
					if (right < minCrossings)
					{
						improved = true;
					}
					minCrossings = right;
				}
				s = t;
			}
		}
		
		private bool check(Graph graph)
		{

			// An abort request stops the loop. Below 20 nodes the time limit is ignored; otherwise
			// the milliseconds elapsed since Improve began must stay under TimeLimit.
			if (abortHandler.ShouldStop())
			{
				return false; 
			}
			else
			{
				if (graph.NodeCount() < 20)
				{
					return true; 
				}
				else
				{
					if (_timeLimit == long.MaxValue)
					{
						return true; 
					}
					else
					{
						long time = YUtil.CurrentTimeMillis(); 
						return time - _checkTime < _timeLimit; 
					}
				}
			}
		}

		public virtual void PermuteAlternating(LayerPairGraph G, GroupLayer group, Direction q)
		{
			group.Prepare();
			ICursor nodeIt = SortNodes(group.GetGroups()).Cursor();
			ActiveGroupList active = new ActiveGroupList(group);
			while (nodeIt.IsValid())
			{
				IntervalEnd intervalEnd = (IntervalEnd)nodeIt.Current;
				int kind = intervalEnd.Kind;
				if (kind == 0)
				{
					CGroup current = intervalEnd.Group;
					ListCell cell = active.Insert(current);
					// start is the left end of the new interval. A neighbour whose interval
					// strictly contains it ends the scan in that direction.
					int start = current.ParentGroup.Position;

					ListCell next = cell.Succ();
					while (next != null)
					{
						CGroup other = (CGroup)next.Info;
						// Neighbours at the same Position, or forming a split pair with the new
						// group, are skipped. Running off the list ends the outer loop.
						while (other != null && (other.Position == current.Position || IsSplitPair(current, other)))
						{
							next = next.Succ();
							other = next != null ? (CGroup)next.Info : null;
						}
						if (other == null)
						{
							continue;
						}
						// Unless an edge runs between the groups through a shared end group, they
						// get a minimum distance. That distance is 1, plus other's
						// ClusterSizeBelow and current's ClusterSizeAbove when they share neither
						// end group.
						if (!HasXOverlappingEdge(G, other, current))
						{
							int distance = 1;
							if (!ShareEndGroup(other, current))
							{
								distance += other.ClusterSizeBelow + current.ClusterSizeAbove;
							}
							group.AddMinDistance(other, current, distance);
						}
						if (other.ParentGroup.Position < start && start < other.ChildGroup.Position)
						{
							next = null;
						}
						else
						{
							next = next.Succ();
						}
					}

					// The same scan runs toward lower positions, with the two groups swapped in
					// every call.
					ListCell previous = cell.Pred();
					while (previous != null)
					{
						CGroup other = (CGroup)previous.Info;
						while (other != null && (other.Position == current.Position || IsSplitPair(current, other)))
						{
							previous = previous.Pred();
							other = previous != null ? (CGroup)previous.Info : null;
						}
						if (other == null)
						{
							continue;
						}
						if (!HasXOverlappingEdge(G, current, other))
						{
							int distance = 1;
							if (!ShareEndGroup(current, other))
							{
								distance += current.ClusterSizeBelow + other.ClusterSizeAbove;
							}
							group.AddMinDistance(current, other, distance);
						}
						if (other.ParentGroup.Position < start && start < other.ChildGroup.Position)
						{
							previous = null;
						}
						else
						{
							previous = previous.Pred();
						}
					}
				}
				else if (kind == 1)
				{
					active.Remove(intervalEnd.Group);
				}
				nodeIt.Next();
			}

			if (_compactionMode == 0)
			{
				new GroupCompaction().Compact(group);
			}
			else if (_compactionMode == 1 || _compactionMode == 2)
			{
				RepeatedBarycenterHeuristic heuristic = new RepeatedBarycenterHeuristic();
				heuristic.SkipCompaction = true;
				heuristic.Optimize(group);
			}
		}

		/// <summary>
		/// Orders the pair by parent position, with b first on ties. It is a split pair when the
		/// first's child group and the second's parent group are distinct groups at one position,
		/// each holding exactly two nodes. They must also meet the intervals either at their last
		/// nodes with a common parent or at their first nodes with a common child.
		/// </summary>
		private static bool IsSplitPair(CGroup a, CGroup b)
		{
			CGroup first = a.ParentGroup.Position < b.ParentGroup.Position ? a : b;
			CGroup second = ReferenceEquals(first, a) ? b : a;
			CGroup firstEnd = first.ChildGroup;
			CGroup secondStart = second.ParentGroup;
			if (firstEnd.Position != secondStart.Position)
			{
				return false;
			}
			if (ReferenceEquals(firstEnd, secondStart))
			{
				return false;
			}
			if (firstEnd.GetSize() != 2d || secondStart.GetSize() != 2d)
			{
				return false;
			}
			Node lastNode = first.LastNode;
			Node firstNode = second.FirstNode;
			if (ReferenceEquals(firstEnd.LastNode, lastNode) && ReferenceEquals(secondStart.LastNode, firstNode)
				&& ReferenceEquals(firstEnd.ParentGroup, secondStart.ParentGroup))
			{
				return true;
			}
			return ReferenceEquals(firstEnd.FirstNode, lastNode) && ReferenceEquals(secondStart.FirstNode, firstNode)
				&& ReferenceEquals(firstEnd.ChildGroup, secondStart.ChildGroup);
		}

		private static bool ShareEndGroup(CGroup a, CGroup b)
		{
			return ReferenceEquals(a.ParentGroup, b.ParentGroup) || ReferenceEquals(a.ChildGroup, b.ChildGroup);
		}

		/// <summary>
		/// One end of a group's interval. Kind 0 is the start, at the parent's position; kind 1 is
		/// the end, at the child's position.
		/// </summary>
		internal class IntervalEnd
		{
			private double position;
			private int kind;
			private CGroup group;

			public IntervalEnd(double position, int kind, CGroup group)
			{
				this.group = group;
				this.position = position;
				this.kind = kind;
			}

			public virtual double Position
			{
				get { return position; }
			}

			public virtual int Kind
			{
				get { return kind; }
			}

			public virtual CGroup Group
			{
				get { return group; }
			}

			public override string ToString()
			{
				switch (kind)
				{
					case 0: 
						return "S: " + position + " " + group;

					case 1: 
						return "E: " + position + " " + group;

				}
				return null;
			}
		}

		public class IntervalEndComparer : System.Collections.Generic.IComparer<object>
		{
		    private readonly Permutation owner;


		    public virtual int Compare(object c, object d)
			{
				IntervalEnd a = (IntervalEnd)c;
				IntervalEnd b = (IntervalEnd)d;
				// Ends are sorted by position. At equal positions, starts come before ends, so
				// intervals that only touch still meet in the active list; remaining ties fall to
				// group Position.
				if (a.Position < b.Position)
					return -1;
				if (a.Position > b.Position)
					return 1;
				if (a.Kind == 1 && b.Kind == 0)
					return 1;
				if (a.Kind == 0 && b.Kind == 1)
					return -1;
				if (a.Group.Position < b.Group.Position)
					return -1;
				if (a.Group.Position > b.Group.Position)
					return 1;
				return 0;
			}

			internal IntervalEndComparer(Permutation owner)
			{
				this.owner = owner;
			}
		}

		protected virtual YList SortNodes(ICursor cu)
		{
			YList tempTL = new YList();
			while (cu.IsValid())
			{
				CGroup n = (CGroup)cu.Current;
				IntervalEnd A = new IntervalEnd(n.ParentGroup.Position, 0, n);
				IntervalEnd B = new IntervalEnd(n.ChildGroup.Position, 1, n);
				tempTL.Add(A);
				tempTL.Add(B);
				cu.Next();
			}
			tempTL.Sort(new IntervalEndComparer(this));
			return tempTL;
		}
	
		/// <summary>
		/// True only when one group's child group is the other's parent group and an edge runs from
		/// the earlier group's last node to the later group's first node.
		/// </summary>
		protected static bool HasXOverlappingEdge(LayerPairGraph graph, CGroup a, CGroup b)
		{
			if (ReferenceEquals(a.ChildGroup, b.ParentGroup))
			{
				return a.LastNode.GetEdgeTo(b.FirstNode) != null;
			}
			else if (ReferenceEquals(b.ChildGroup, a.ParentGroup))
			{
				return b.LastNode.GetEdgeTo(a.FirstNode) != null;
			}
			return false;
		}

        internal class ActiveGroupList
        {
            internal GroupLayer layer;
            internal YList groups;


            internal ActiveGroupList(GroupLayer c)
            {
                groups = new YList();
                layer = c;
            }


            /// <summary>
            /// A linear scan keeps the list ordered: the new group goes before the first group
            /// whose Position is at least its own. The returned cell is where both neighbour scans
            /// start.
            /// </summary>
            public virtual ListCell Insert(CGroup group)
            {
                ListCell dh = groups.FirstCell;
                while (dh != null)
                {
                    if (((CGroup)groups.GetInfo(dh)).Position >= group.Position)
                        break;
                    dh = groups.Succ(dh);
                }
                return groups.InsertBefore(group, dh);
            }


            public virtual void Remove(CGroup group)
            {
                groups.Remove(group);
            }
        }
    }
}
