/*
 * Groups items into rows and columns. Items are sorted by their row or column coordinate, and a
 * centre row and centre column are built first from the items nearest the middle of the sorted
 * lists. Four LineBuilder sweeps then walk outward from the middle in both directions, alternating
 * row and column steps. Each builder collects items that share a kind, a group and a band of width
 * tolerance from its first item, and it emits a Line whenever the next item doesn't fit. Builders
 * read and write each item's membership flags and provisional indices, so the centre lines must
 * claim their items before the sweeps run; at the end the lines are sorted by provisional Index
 * and renumbered from zero.
 */
using System;
using System.Collections.Generic;

namespace qAP9
{
	internal class RowColumnAssignment
	{
		/// <summary>
		/// Its count / 2 picks the starting position of both sweeps, and it is returned as is in
		/// the Result.
		/// </summary>
		private readonly lqaY items;

		/// <summary>
		/// Closed column lines from both column builders plus the centre column; they are sorted
		/// and renumbered at the end of Calculate.
		/// </summary>
		private readonly lqaY columns;

		/// <summary>
		/// Closed row lines from both row builders plus the centre row.
		/// </summary>
		private readonly lqaY rows;

		/// <summary>
		/// Band width: a builder accepts items whose line coordinate lies within tolerance of its
		/// first item, and centre lines take items within tolerance/2 of the centre item.
		/// </summary>
		private readonly double tolerance;

		/// <summary>
		/// 0 builds rows only, 1 columns only and 2 both; any other value gives empty candidate
		/// lists and no lines.
		/// </summary>
		private readonly sbyte mode;

		/// <summary>
		/// Checked once per sweep step; when nYq9() returns true, Calculate stops.
		/// </summary>
		private readonly khli abortHandler;

		internal RowColumnAssignment(lqaY items, double tolerance, sbyte mode, khli abortHandler)
		{
			this.abortHandler = abortHandler;
			this.items = items;
			this.tolerance = tolerance;
			columns = new lqaY();
			rows = new lqaY();
			this.mode = mode;
		}

		internal virtual Result Calculate()
		{
			lqaY columnCandidates = GetCandidates(true);
			lqaY rowCandidates = GetCandidates(false);
			// Centre lines run first so the items they take are already marked InRow/InColumn and
			// the sweeps skip them; the sweep loop never visits the centre position itself.
			Line[] centerLines = CreateCenterLines(columnCandidates, rowCandidates);
			LineBuilder forwardRow = new LineBuilder(this, true, false);
			LineBuilder forwardColumn = new LineBuilder(this, false, false);
			LineBuilder reverseRow = new LineBuilder(this, true, true);
			LineBuilder reverseColumn = new LineBuilder(this, false, true);
			// Positions are indices into the sorted candidate lists, not coordinates. Example:
			// with 7 items center is 3, the reverse builders visit 2, 1, 0 and the forward
			// builders 4, 5, 6, so the loop runs three rounds of four steps.
			int center = items.a() / 2;
			// The array order fixes the round robin: even slots hold row builders and odd slots
			// column builders; slots 0–1 move to lower positions and slots 2–3 to higher ones.
			LineBuilder[] builders = new LineBuilder[] { reverseRow, reverseColumn, forwardRow, forwardColumn };
			int[] indices = new int[] { center - 1, center - 1, center + 1, center + 1 };
			int index = 0;
			// Runs until both directions have passed both ends. AddItem ignores out-of-range
			// positions, so a list that runs out early only turns its steps into no-ops.
			while (indices[0] >= 0 || indices[1] >= 0 || indices[2] < rowCandidates.a() || indices[3] < columnCandidates.a())
			{
				if (abortHandler.nYq9())
				{
					// The partly filled rows and columns aren't returned, but the flags and
					// indices already set on items stay.
					return new Result();
				}
				bool isRow = index % 2 == 0;
				LineBuilder builder = builders[index];
				int position = indices[index];
				lqaY candidates = isRow ? rowCandidates : columnCandidates;
				lqaY lines = isRow ? rows : columns;
				AddItem(builder, position, candidates, lines);
				if (index >= 2)
				{
					indices[index]++;
				}
				else
				{
					indices[index]--;
				}
				index = (index + 1) % 4;
			}
			IComparer<object> comparer = new LineIndexComparer();
			if (mode == 2 || mode == 1)
			{
				// Each builder still holds its last, unfinished line, which AddLine flushes; the
				// centre column is added only when it took at least one item.
				AddLine(columns, forwardColumn);
				AddLine(columns, reverseColumn);
				if (!centerLines[1].Items.d())
				{
					columns.a(centerLines[1]);
				}
				// Sorting by provisional Index puts the reverse lines first (farthest first), then
				// the centre line at 0, then the forward lines. AssignIndices then renumbers them,
				// so indices -2, -1, 0, 1 become 0, 1, 2, 3.
				columns.a(comparer);
				AssignIndices(columns, true);
			}
			if (mode == 2 || mode == 0)
			{
				AddLine(rows, forwardRow);
				AddLine(rows, reverseRow);
				if (!centerLines[0].Items.d())
				{
					rows.a(centerLines[0]);
				}
				rows.a(comparer);
				AssignIndices(rows, false);
			}
			return new Result(rows, columns, items);
		}

		/// <summary>
		/// A disabled direction gets an empty list, which makes every sweep step and the centre
		/// line in that direction empty.
		/// </summary>
		private lqaY GetCandidates(bool forColumns)
		{
			bool enabled = forColumns ? (mode == 1 || mode == 2) : (mode == 0 || mode == 2);
			if (enabled)
			{
				return SortItems(items, forColumns);
			}
			return new lqaY();
		}

		/// <summary>
		/// Grouped items are sorted by group id, then coordinate, then Id, and ungrouped items by
		/// coordinate; the two lists are then merged by comparing their current heads. Example,
		/// byX: group 1 at 50 and 60, group 2 at 10, and ungrouped items at 20 and 55 give 20, 50,
		/// 55, 60, 10.
		/// </summary>
		internal static lqaY SortItems(lqaY items, bool byX)
		{
			lqaY grouped = new lqaY();
			lqaY ungrouped = new lqaY();
			for (int i = 0; i < items.a(); i++)
			{
				AlignmentItem item = (AlignmentItem)items.b(i);
				bool hasGroup = byX ? item.HasColumnGroup() : item.HasRowGroup();
				if (hasGroup)
				{
					grouped.a(item);
				}
				else
				{
					ungrouped.a(item);
				}
			}
			grouped.a(new GroupedItemComparer(byX));
			ungrouped.a(new CoordinateComparer(byX));
			// When one side is empty, the other is already in its final order and is returned
			// directly.
			if (ungrouped.a() == 0)
			{
				return grouped;
			}
			if (grouped.a() == 0)
			{
				return ungrouped;
			}
			lqaY merged = new lqaY();
			int groupedIndex = 0;
			int ungroupedIndex = 0;
			while (groupedIndex < grouped.a() && ungroupedIndex < ungrouped.a())
			{
				AlignmentItem groupedItem = (AlignmentItem)grouped.b(groupedIndex);
				AlignmentItem ungroupedItem = (AlignmentItem)ungrouped.b(ungroupedIndex);
				double groupedCoordinate = byX ? groupedItem.Location.rhp3 : groupedItem.Location.LhpO;
				double ungroupedCoordinate = byX ? ungroupedItem.Location.rhp3 : ungroupedItem.Location.LhpO;
				// Ties go to the ungrouped item.
				if (groupedCoordinate < ungroupedCoordinate)
				{
					merged.a(groupedItem);
					groupedIndex++;
				}
				else
				{
					merged.a(ungroupedItem);
					ungroupedIndex++;
				}
			}
			for (; groupedIndex < grouped.a(); groupedIndex++)
			{
				merged.a(grouped.b(groupedIndex));
			}
			for (; ungroupedIndex < ungrouped.a(); ungroupedIndex++)
			{
				merged.a(ungrouped.b(ungroupedIndex));
			}
			return merged;
		}

		/// <summary>
		/// An empty builder still advances its Index here but adds no line.
		/// </summary>
		private void AddLine(lqaY lines, LineBuilder builder)
		{
			Line line = builder.CreateLine();
			if (!line.Items.d())
			{
				lines.a(line);
			}
		}

		/// <summary>
		/// Skips positions outside the list, items not allowed in this direction and items already
		/// claimed by a line in this direction. When the builder rejects the item, its current line
		/// is closed and stored and the item starts the next line. TryAdd on an empty builder
		/// always returns true, so the second call can't fail.
		/// </summary>
		private void AddItem(LineBuilder builder, int index, lqaY candidates, lqaY lines)
		{
			if (index < 0 || candidates.a() <= index)
			{
				return;
			}
			AlignmentItem item = (AlignmentItem)candidates.b(index);
			bool isRow = builder.IsRow;
			if (!item.AllowsDirection(isRow))
			{
				return;
			}
			if (isRow ? item.InRow : item.InColumn)
			{
				return;
			}
			if (!builder.TryAdd(item))
			{
				Line line = builder.CreateLine();
				lines.a(line);
				builder.TryAdd(item);
			}
		}

		/// <summary>
		/// Takes the item at centerIndex and scans outward each way while neighbours stay within
		/// tolerance/2 of its coordinate, stopping at the first one outside. The result is then
		/// ordered nearest first. Example: tolerance 10 and a centre coordinate of 100 keep the run
		/// of neighbours inside 95..105. A non-empty list holds every item, so centerIndex is in
		/// range.
		/// </summary>
		private lqaY GetItemsNear(lqaY candidates, int centerIndex, bool byX)
		{
			if (candidates.d())
			{
				return candidates;
			}
			lqaY result = new lqaY();
			AlignmentItem center = (AlignmentItem)candidates.b(centerIndex);
			result.a(center);
			double centerCoordinate = byX ? center.Location.rhp3 : center.Location.LhpO;
			for (int i = centerIndex + 1; i < candidates.a(); i++)
			{
				AlignmentItem item = (AlignmentItem)candidates.b(i);
				double coordinate = byX ? item.Location.rhp3 : item.Location.LhpO;
				if (!(coordinate <= centerCoordinate + tolerance / 2d))
				{
					break;
				}
				result.a(item);
			}
			for (int i = centerIndex - 1; i >= 0; i--)
			{
				AlignmentItem item = (AlignmentItem)candidates.b(i);
				double coordinate = byX ? item.Location.rhp3 : item.Location.LhpO;
				if (!(centerCoordinate - tolerance / 2d <= coordinate))
				{
					break;
				}
				result.a(item);
			}
			result.a(new DistanceComparer(byX, center));
			return result;
		}

		/// <summary>
		/// Alternately feeds the next near column and row candidate to builders with Index 0. The
		/// first item whose kind differs from a builder's current kind ends both lines at once.
		/// Items the builder rejects for range, group or clash are skipped. lines[0] is the row and
		/// lines[1] the column, and either may be empty.
		/// </summary>
		private Line[] CreateCenterLines(lqaY columnCandidates, lqaY rowCandidates)
		{
			int center = items.a() / 2;
			lqaY nearColumns = GetItemsNear(columnCandidates, center, true);
			lqaY nearRows = GetItemsNear(rowCandidates, center, false);
			LineBuilder row = new LineBuilder(this, true, false);
			LineBuilder column = new LineBuilder(this, false, false);
			row.Index = 0;
			column.Index = 0;
			IntervalSet rowIntervals = new IntervalSet();
			IntervalSet columnIntervals = new IntervalSet();
			int rowIndex = 0;
			int columnIndex = 0;
			Line[] lines = new Line[2];
			while (columnIndex < nearColumns.a() || rowIndex < nearRows.a())
			{
				if (columnIndex < nearColumns.a())
				{
					AlignmentItem item = (AlignmentItem)nearColumns.b(columnIndex);
					Interval interval = new Interval(item, false);
					if (columnIntervals.IsFree(interval) && item.AllowsDirection(false) && !item.InColumn)
					{
						if (column.CurrentKind != -1 && item.Kind != column.CurrentKind)
						{
							break;
						}
						column.TryAdd(item);
					}
					columnIndex++;
				}
				if (rowIndex < nearRows.a())
				{
					AlignmentItem item = (AlignmentItem)nearRows.b(rowIndex);
					Interval interval = new Interval(item, true);
					if (rowIntervals.IsFree(interval) && item.AllowsDirection(true) && !item.InRow)
					{
						if (row.CurrentKind != -1 && item.Kind != row.CurrentKind)
						{
							break;
						}
						row.TryAdd(item);
					}
					rowIndex++;
				}
			}
			lines[0] = row.CreateLine();
			lines[1] = column.CreateLine();
			return lines;
		}

		/// <summary>
		/// Replaces the provisional indices set by the builders with each line's position in the
		/// sorted list, on the Line and on every item in it.
		/// </summary>
		private void AssignIndices(lqaY lines, bool forColumns)
		{
			for (int lineIndex = 0; lineIndex < lines.a(); lineIndex++)
			{
				Line line = (Line)lines.b(lineIndex);
				line.Index = lineIndex;
				lqaY lineItems = line.Items;
				for (int itemIndex = 0; itemIndex < lineItems.a(); itemIndex++)
				{
					AlignmentItem item = (AlignmentItem)lineItems.b(itemIndex);
					if (!forColumns)
					{
						item.RowIndex = lineIndex;
					}
					else
					{
						item.ColumnIndex = lineIndex;
					}
				}
			}
		}

		/// <summary>
		/// Resets every item's Overlapping list, then sweeps all item extents along one axis into a
		/// list of non-overlapping pieces kept in start order. Each new interval trims, splits or
		/// replaces the stored pieces it meets, so each span belongs to the item processed last
		/// over it.
		/// </summary>
		internal static void ComputeOverlaps(lqaY lines, bool horizontal)
		{
			for (int lineIndex = 0; lineIndex < lines.a(); lineIndex++)
			{
				lqaY lineItems = ((Line)lines.b(lineIndex)).Items;
				for (int itemIndex = 0; itemIndex < lineItems.a(); itemIndex++)
				{
					((AlignmentItem)lineItems.b(itemIndex)).Overlapping = new lqaY();
				}
			}
			lqaY intervals = new lqaY();
			for (int lineIndex = 0; lineIndex < lines.a(); lineIndex++)
			{
				lqaY lineItems = ((Line)lines.b(lineIndex)).Items;
				for (int itemIndex = 0; itemIndex < lineItems.a(); itemIndex++)
				{
					Interval interval = new Interval((AlignmentItem)lineItems.b(itemIndex), horizontal);
					// The first interval seeds the list, so the search below has an element at
					// position 0.
					if (lineIndex == 0 && itemIndex == 0)
					{
						intervals.a(interval);
						continue;
					}
					bool inserted = false;
					int position = 0;
					Interval current = (Interval)intervals.b(position);
					// Skips pieces that end at or before the new start; the walk stops at the last
					// piece, so position stays in range.
					while (current.End <= interval.Start && position < intervals.a() - 1)
					{
						position++;
						current = (Interval)intervals.b(position);
					}
					// No stored piece reaches past the new start, so the new interval goes after
					// the last piece.
					if (!(current.End > interval.Start))
					{
						position++;
					}
					else
					{
						while (current.Start < interval.End)
						{
							// Example for a new interval 10..20: a stored 12..18 gives 0 and is
							// dropped; 15..25 gives 1 and becomes 20..25; 5..15 gives -1 and
							// becomes 5..10; 5..25 gives 2 and is split into 5..10 and 20..25
							// around the new one.
							sbyte relation = GetOverlapKind(interval, current);
							// The overlap is recorded only on the stored piece's item and points
							// at the new item.
							current.AddOverlap(interval);
							if (relation == 0)
							{
								// The first fully covered piece is replaced in place by the new
								// interval. For later ones, position steps back so that the
								// increment below lands on the next piece.
								intervals.a(position);
								if (inserted)
								{
									position--;
								}
								else
								{
									intervals.b(position, interval);
									inserted = true;
								}
							}
							else if (relation == 1)
							{
								current.Start = interval.End;
								if (!inserted)
								{
									intervals.b(position, interval);
									position++;
									inserted = true;
								}
							}
							else if (relation == -1)
							{
								current.End = interval.Start;
							}
							else
							{
								// The new interval lies strictly inside current: current keeps its
								// left part, the new interval follows, and rest holds the right
								// part.
								Interval rest = new Interval(current.Item, horizontal);
								rest.End = current.End;
								rest.Start = interval.End;
								current.End = interval.Start;
								if (!inserted)
								{
									position++;
									intervals.b(position, interval);
									inserted = true;
								}
								position++;
								intervals.b(position, rest);
							}
							position++;
							if (position >= intervals.a())
							{
								break;
							}
							current = (Interval)intervals.b(position);
						}
					}
					// Reached when the touched pieces only lost their ends, or none was touched;
					// position is then just past them.
					if (!inserted)
					{
						intervals.b(position, interval);
					}
				}
			}
		}

		/// <summary>
		/// 0: other lies within interval. 1: other starts at or after interval's start and ends
		/// past it. -1: other starts before and ends within. 2: other spans interval on both sides.
		/// </summary>
		private static sbyte GetOverlapKind(Interval interval, Interval other)
		{
			sbyte covered = 0;
			sbyte startCovered = 1;
			sbyte endCovered = -1;
			sbyte inside = 2;
			if (other.Start >= interval.Start)
			{
				return other.End <= interval.End ? covered : startCovered;
			}
			return other.End <= interval.End ? endCovered : inside;
		}

		private sealed class LineIndexComparer : IComparer<object>
		{
			public LineIndexComparer()
			{
			}

			public int Compare(object x, object y)
			{
				return aA0I.a(((Line)x).Index, ((Line)y).Index);
			}
		}

		/// <summary>
		/// Orders by group id, then coordinate along the axis, then Id, so equal coordinates still
		/// get a fixed order.
		/// </summary>
		private sealed class GroupedItemComparer : IComparer<object>
		{
			private readonly bool byX;

			public GroupedItemComparer(bool byX)
			{
				this.byX = byX;
			}

			public int Compare(object x, object y)
			{
				AlignmentItem first = (AlignmentItem)x;
				AlignmentItem second = (AlignmentItem)y;
				int firstGroup = byX ? first.ColumnGroupId() : first.RowGroupId();
				int secondGroup = byX ? second.ColumnGroupId() : second.RowGroupId();
				if (firstGroup < secondGroup)
				{
					return -1;
				}
				if (firstGroup > secondGroup)
				{
					return 1;
				}
				double firstCoordinate = byX ? first.Location.rhp3 : first.Location.LhpO;
				double secondCoordinate = byX ? second.Location.rhp3 : second.Location.LhpO;
				if (firstCoordinate != secondCoordinate)
				{
					return aA0I.uA6H(firstCoordinate, secondCoordinate);
				}
				return aA0I.a(first.Id, second.Id);
			}
		}

		private sealed class CoordinateComparer : IComparer<object>
		{
			private readonly bool byX;

			public CoordinateComparer(bool byX)
			{
				this.byX = byX;
			}

			public int Compare(object x, object y)
			{
				AlignmentItem first = (AlignmentItem)x;
				AlignmentItem second = (AlignmentItem)y;
				double firstCoordinate = byX ? first.Location.rhp3 : first.Location.LhpO;
				double secondCoordinate = byX ? second.Location.rhp3 : second.Location.LhpO;
				return aA0I.uA6H(firstCoordinate, secondCoordinate);
			}
		}

		/// <summary>
		/// Orders by absolute distance from reference along the axis, nearest first.
		/// </summary>
		private sealed class DistanceComparer : IComparer<object>
		{
			private readonly bool byX;
			private readonly AlignmentItem reference;

			public DistanceComparer(bool byX, AlignmentItem reference)
			{
				this.byX = byX;
				this.reference = reference;
			}

			public int Compare(object x, object y)
			{
				AlignmentItem first = (AlignmentItem)x;
				AlignmentItem second = (AlignmentItem)y;
				double firstDistance = byX ? Math.Abs(reference.Location.rhp3 - first.Location.rhp3) : Math.Abs(reference.Location.LhpO - first.Location.LhpO);
				double secondDistance = byX ? Math.Abs(reference.Location.rhp3 - second.Location.rhp3) : Math.Abs(reference.Location.LhpO - second.Location.LhpO);
				return aA0I.uA6H(firstDistance, secondDistance);
			}
		}

		internal class IntervalSet
		{
			internal zqwX Intervals;

			internal IntervalSet()
			{
				Intervals = new zqwX(new IntervalComparer());
			}

			/// <summary>
			/// Answers whether any part of interval is uncovered. Each overlapping stored interval
			/// is cut out with Subtract and the leftover pieces are checked in turn: the first
			/// piece with no overlap gives true, and running out of pieces gives false. Example:
			/// 0..10 against a stored 3..5 leaves 0..2.99 and 5.01..10.
			/// </summary>
			internal virtual bool IsFree(Interval interval)
			{
				if (Intervals[interval] == null)
				{
					return true;
				}
				lqaY pending = new lqaY();
				pending.a(interval);
				while (!pending.d())
				{
					Interval current = (Interval)pending.a(pending.a() - 1);
					Interval blocking = (Interval)Intervals[current];
					if (blocking == null)
					{
						return true;
					}
					Interval[] remaining = current.Subtract(blocking);
					for (int i = 0; i < remaining.Length; i++)
					{
						pending.a(remaining[i]);
					}
				}
				return false;
			}

			private sealed class IntervalComparer : IComparer<object>
			{
				public IntervalComparer()
				{
				}

				/// <summary>
				/// Equal starts, or an overlap of more than 0.01, compare as 0. Example: 0..10
				/// against 9.995..20 gives -1 because 10 &lt; 10.005, while 0..10 against 9.9..20
				/// gives 0.
				/// </summary>
				public int Compare(object x, object y)
				{
					Interval first = (Interval)x;
					Interval second = (Interval)y;
					double firstStart = first.Start;
					double secondStart = second.Start;
					if (firstStart == secondStart)
					{
						return 0;
					}
					double firstLength = first.End - firstStart;
					double secondLength = second.End - secondStart;
					if (firstStart < secondStart)
					{
						return firstStart + firstLength < secondStart + 0.01 ? -1 : 0;
					}
					return secondStart + secondLength < firstStart + 0.01 ? 1 : 0;
				}
			}
		}

		internal class LineBuilder
		{
			internal vqZ3 Items;
			internal double Anchor;
			internal bool IsRow;
			private readonly bool reversed;
			/// <summary>
			/// Items with the most room after and before their Location across the line; they are
			/// handed to the Line.
			/// </summary>
			internal AlignmentItem MaxAfterItem;
			internal AlignmentItem MaxBeforeItem;
			internal int Index;
			internal readonly IComparer<object> Comparer;
			private readonly RowColumnAssignment owner;
			internal sbyte CurrentKind = -1;
			internal int CurrentGroup = -1;

			internal LineBuilder(RowColumnAssignment owner, bool isRow, bool reversed)
			{
				this.owner = owner;
				Comparer = new BoundsComparer(this);
				Items = new vqZ3(Comparer);
				IsRow = isRow;
				this.reversed = reversed;
				Index = reversed ? -1 : 1;
			}

			/// <summary>
			/// Inserts all members of group or none: at the first member that can't be inserted,
			/// the members inserted before it are removed again. Items aren't marked here; the
			/// caller registers the group only after success. With no current group, the largest
			/// member group id becomes current.
			/// </summary>
			internal virtual bool TryAddGroup(Group group)
			{
				int maxGroupId = -1;
				bool startsEmpty = Items.rr();
				for (int i = 0; i < group.Items.a(); i++)
				{
					AlignmentItem item = (AlignmentItem)group.Items.b(i);
					int groupId = IsRow ? item.RowGroupId() : item.ColumnGroupId();
					bool added = false;
					// A member with no group id (-1), or one matching the current group, may join;
					// a builder that started empty takes any member.
					if (startsEmpty || CurrentGroup == -1 || groupId == -1 || groupId == CurrentGroup)
					{
						added = TryInsert(item);
					}
					if (!added)
					{
						for (int j = 0; j < i; j++)
						{
							Items.Remove(group.Items.b(j));
						}
						return false;
					}
					maxGroupId = Math.Max(maxGroupId, groupId);
				}
				if (CurrentGroup == -1)
				{
					CurrentGroup = maxGroupId;
				}
				return true;
			}

			/// <summary>
			/// An empty builder always accepts: the item's line coordinate becomes Anchor, and the
			/// whole group is added if it fits, otherwise only the item. A non-empty builder
			/// rejects items beyond tolerance from Anchor, of another kind, from a different group,
			/// whose group doesn't fit whole, or that TryInsert refuses.
			/// </summary>
			internal virtual bool TryAdd(AlignmentItem item)
			{
				Group group = IsRow ? item.RowGroup : item.ColumnGroup;
				int groupId = IsRow ? item.RowGroupId() : item.ColumnGroupId();
				if (Items.rr())
				{
					Anchor = IsRow ? item.Location.LhpO : item.Location.rhp3;
					if (group != null && TryAddGroup(group))
					{
						RegisterGroup(group);
					}
					else
					{
						Items.Add(item);
						Register(item);
					}
					CurrentKind = item.GetKind();
					// Takes this item's group id even when its group couldn't be added whole.
					CurrentGroup = groupId;
					return true;
				}
				if (IsOutOfRange(item))
				{
					return false;
				}
				if (item.GetKind() != CurrentKind)
				{
					return false;
				}
				if (CurrentGroup != -1 && groupId != -1 && CurrentGroup != groupId)
				{
					return false;
				}
				if (group != null)
				{
					if (!TryAddGroup(group))
					{
						return false;
					}
					RegisterGroup(group);
					return true;
				}
				if (!TryInsert(item))
				{
					return false;
				}
				Register(item);
				if (CurrentGroup == -1)
				{
					CurrentGroup = groupId;
				}
				return true;
			}

			/// <summary>
			/// An item already placed in a line of the other direction can't share this line with
			/// another item from that same line; for example, a row never takes two items from
			/// column 3.
			/// </summary>
			private bool TryInsert(AlignmentItem item)
			{
				bool assigned = IsRow ? item.InColumn : item.InRow;
				if (assigned)
				{
					int otherIndex = IsRow ? item.ColumnIndex : item.RowIndex;
					IIterator iterator = Items.ri();
					while (iterator.HasNext())
					{
						AlignmentItem other = (AlignmentItem)iterator.Next();
						bool otherAssigned = IsRow ? other.InColumn : other.InRow;
						if (!otherAssigned)
						{
							continue;
						}
						int index = IsRow ? other.ColumnIndex : other.RowIndex;
						if (index == otherIndex)
						{
							return false;
						}
					}
				}
				return Items.Add(item);
			}

			private void Register(AlignmentItem item)
			{
				UpdateExtremes(item);
				MarkAssigned(item);
			}

			private void RegisterGroup(Group group)
			{
				for (int i = 0; i < group.Items.a(); i++)
				{
					Register((AlignmentItem)group.Items.b(i));
				}
			}

			/// <summary>
			/// Forward builders accept coordinates up to Anchor + tolerance and reversed builders
			/// down to Anchor - tolerance; anything on the other side of Anchor is in range.
			/// Example: with Anchor 100 and tolerance 8, forward takes up to 108 and reversed down
			/// to 92.
			/// </summary>
			private bool IsOutOfRange(AlignmentItem item)
			{
				double limit = Anchor + (reversed ? -owner.tolerance : owner.tolerance);
				if (reversed)
				{
					return limit > (IsRow ? item.Location.LhpO : item.Location.rhp3);
				}
				return limit < (IsRow ? item.Location.LhpO : item.Location.rhp3);
			}

			private void MarkAssigned(AlignmentItem item)
			{
				if (IsRow)
				{
					item.InRow = true;
					item.RowIndex = Index;
					return;
				}
				item.InColumn = true;
				item.ColumnIndex = Index;
			}

			/// <summary>
			/// Keeps the item with the greatest space after (SpaceBelow for rows, SpaceRight for
			/// columns) and before; ties keep the earlier item.
			/// </summary>
			private void UpdateExtremes(AlignmentItem item)
			{
				if (MaxAfterItem == null)
				{
					MaxAfterItem = item;
					MaxBeforeItem = item;
					return;
				}
				double currentAfter = IsRow ? MaxAfterItem.SpaceBelow() : MaxAfterItem.SpaceRight();
				double itemAfter = IsRow ? item.SpaceBelow() : item.SpaceRight();
				if (currentAfter < itemAfter)
				{
					MaxAfterItem = item;
				}
				double currentBefore = IsRow ? MaxBeforeItem.SpaceAbove() : MaxBeforeItem.SpaceLeft();
				double itemBefore = IsRow ? item.SpaceAbove() : item.SpaceLeft();
				if (currentBefore < itemBefore)
				{
					MaxBeforeItem = item;
				}
			}

			/// <summary>
			/// Index moves one step in the builder's direction. Anchor, CurrentKind and
			/// CurrentGroup stay until the next TryAdd on the empty builder resets them.
			/// </summary>
			internal virtual Line CreateLine()
			{
				Line line = new Line(new lqaY(Items), MaxAfterItem, MaxBeforeItem, Index, CurrentKind);
				Index += reversed ? -1 : 1;
				MaxAfterItem = null;
				MaxBeforeItem = null;
				Items.Clear();
				return line;
			}

			private sealed class BoundsComparer : IComparer<object>
			{
				private readonly LineBuilder builder;

				public BoundsComparer(LineBuilder builder)
				{
					this.builder = builder;
				}

				/// <summary>
				/// Compares Bounds extents along the line: BAxN/EhmX for rows, cAx7/rhmJ for
				/// columns. Extents overlapping by more than 0.01 compare as 0.
				/// </summary>
				public int Compare(object x, object y)
				{
					vAxE first = ((AlignmentItem)x).Bounds;
					vAxE second = ((AlignmentItem)y).Bounds;
					double firstStart = builder.IsRow ? first.BAxN : first.cAx7;
					double secondStart = builder.IsRow ? second.BAxN : second.cAx7;
					if (firstStart == secondStart)
					{
						return 0;
					}
					double firstSize = builder.IsRow ? first.EhmX : first.rhmJ;
					double secondSize = builder.IsRow ? second.EhmX : second.rhmJ;
					if (firstStart < secondStart)
					{
						return firstStart + firstSize < secondStart + 0.01 ? -1 : 0;
					}
					return secondStart + secondSize < firstStart + 0.01 ? 1 : 0;
				}
			}
		}

		internal class Line
		{
			internal lqaY Items;
			internal readonly AlignmentItem MaxAfterItem;
			internal readonly AlignmentItem MaxBeforeItem;
			internal int Index;
			internal sbyte Kind;

			internal Line(lqaY items, AlignmentItem maxAfterItem, AlignmentItem maxBeforeItem, int index, sbyte kind)
			{
				Items = items;
				MaxAfterItem = maxAfterItem;
				MaxBeforeItem = maxBeforeItem;
				Index = index;
				Kind = kind;
			}
		}

		internal class Result
		{
			internal lqaY Rows = new lqaY();
			internal lqaY Columns = new lqaY();
			internal lqaY Items = new lqaY();

			public Result()
			{
			}

			public Result(lqaY rows, lqaY columns, lqaY items)
			{
				Rows = rows;
				Columns = columns;
				Items = items;
			}
		}

		/// <summary>
		/// Index is the group id of the last item added, or -1 while the group is empty.
		/// </summary>
		internal class Group
		{
			internal lqaY Items = new lqaY();
			internal int Index = -1;

			internal virtual void Add(bool row, AlignmentItem item)
			{
				Index = row ? item.RowGroupId() : item.ColumnGroupId();
				Items.a(item);
			}

			/// <summary>
			/// Accepts everything while Index is -1; otherwise it accepts items with no group in
			/// that direction or with the same id.
			/// </summary>
			internal virtual bool Accepts(bool row, AlignmentItem item)
			{
				if (Index == -1)
				{
					return true;
				}
				if (row)
				{
					if (!item.HasRowGroup())
					{
						return true;
					}
					return Index == item.RowGroupId();
				}
				if (!item.HasColumnGroup())
				{
					return true;
				}
				return Index == item.ColumnGroupId();
			}

			/// <summary>
			/// Clears the group reference only on the first member; Items must not be empty.
			/// </summary>
			internal virtual void Detach(bool row)
			{
				if (row)
				{
					((AlignmentItem)Items.b(0)).RowGroup = null;
					return;
				}
				((AlignmentItem)Items.b(0)).ColumnGroup = null;
			}
		}

		internal abstract class AlignmentItem
		{
			internal lqaY Overlapping;
			internal readonly fhpl Location;
			internal vAxE Bounds;
			internal bool InColumn;
			internal bool InRow;
			internal int ColumnIndex;
			internal int RowIndex;
			internal int Id;
			internal sbyte Kind;
			internal sbyte Directions;
			internal Group RowGroup;
			internal Group ColumnGroup;

			public abstract object Data { get; }

			protected virtual bool CanShareLineWith(bool row, AlignmentItem other) => true;

			internal AlignmentItem(vAxE bounds, fhpl location, sbyte kind, sbyte directions, int id)
			{
				Overlapping = new lqaY();
				Bounds = bounds;
				Location = location;
				Kind = kind;
				Directions = directions;
				Id = id;
			}

			internal virtual sbyte GetKind() => Kind;

			/// <summary>
			/// Slot 0 is the row group id and slot 1 the column group id; -1 means none.
			/// </summary>
			public virtual int[] GroupIds
			{
				get
				{
					return new int[] { -1, -1 };
				}
			}

			internal virtual int RowGroupId() => GroupIds[0];

			internal virtual int ColumnGroupId() => GroupIds[1];

			internal virtual bool HasRowGroup() => GroupIds[0] != -1;

			internal virtual bool HasColumnGroup() => GroupIds[1] != -1;

			/// <summary>
			/// Distances from Location to the edges of Bounds. Example: BAxN 10, EhmX 30 and rhp3
			/// 15 give SpaceLeft 5 and SpaceRight 25.
			/// </summary>
			internal virtual double SpaceRight() => Bounds.BAxN + Bounds.EhmX - Location.rhp3;

			internal virtual double SpaceLeft() => Location.rhp3 - Bounds.BAxN;

			internal virtual double SpaceBelow() => Bounds.cAx7 + Bounds.rhmJ - Location.LhpO;

			internal virtual double SpaceAbove() => Location.LhpO - Bounds.cAx7;

			/// <summary>
			/// Directions 2 allows both directions, 0 rows only, and any other value columns only.
			/// </summary>
			public virtual bool AllowsDirection(bool row)
			{
				if (Directions == 2)
				{
					return true;
				}
				return (Directions == 0) == row;
			}
		}

		internal class Interval
		{
			internal AlignmentItem Item;
			internal double Start;
			internal double End;

			/// <summary>
			/// The span equals the item's Bounds extent: rhp3 - SpaceLeft is BAxN and rhp3 +
			/// SpaceRight is BAxN + EhmX.
			/// </summary>
			internal Interval(AlignmentItem item, bool horizontal)
			{
				Item = item;
				if (horizontal)
				{
					Start = item.Location.rhp3 - item.SpaceLeft();
					End = item.Location.rhp3 + item.SpaceRight();
					return;
				}
				Start = item.Location.LhpO - item.SpaceAbove();
				End = item.Location.LhpO + item.SpaceBelow();
			}

			internal Interval(AlignmentItem item, double start, double end)
			{
				Item = item;
				Start = start;
				End = end;
			}

			internal void AddOverlap(Interval other)
			{
				if (!Item.Overlapping.d(other.Item))
				{
					Item.Overlapping.a(other.Item);
				}
			}

			private bool Contains(Interval other) => Start <= other.Start && End >= other.End;

			/// <summary>
			/// Returns the parts of this not covered by other, kept 0.01 clear of it. Example:
			/// 0..10 minus 3..5 gives 0..2.99 and 5.01..10, minus 5..12 gives 0..4.99, and an empty
			/// array when other covers it.
			/// </summary>
			internal Interval[] Subtract(Interval other)
			{
				if (Contains(other))
				{
					return new Interval[] { new Interval(Item, Start, other.Start - 0.01), new Interval(Item, other.End + 0.01, End) };
				}
				if (Start < other.Start)
				{
					return new Interval[] { new Interval(Item, Start, other.Start - 0.01) };
				}
				if (End > other.End)
				{
					return new Interval[] { new Interval(Item, other.End + 0.01, End) };
				}
				return new Interval[0];
			}
		}
	}
}
