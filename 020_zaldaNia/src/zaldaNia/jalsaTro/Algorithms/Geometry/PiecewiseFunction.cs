/*
 * Stores a step function over an interval of doubles as a sorted list of segments, each holding a
 * start position and a constant value. A final end-marker cell records where the domain stops.
 * Stored positions and values are relative to two offsets, so ShiftPositions and ShiftValues cost
 * one addition each, and every read adds the offsets back. SetValue overwrites a range in place.
 * Envelope builds a new list by sweeping both inputs' breakpoints in order, while Merge does the
 * same sweep in place, moving existing cells between lists rather than copying them. The query
 * methods walk segments forward from a located start segment.
 */
using System;
using System.Text;

namespace zaldaNia.jalsaTro.Algorithms.Geometry
{


	/// <summary>
	/// The segment list is kept in ascending Position order. Every cell but the last covers [its
	/// Position, next cell's Position) with its Value. The last cell's Position is the domain end,
	/// and its Value is not part of the function except where ValueAt reads it at exactly Max.
	/// </summary>
	public class PiecewiseFunction
	{


		/// <summary>
		/// One list entry; its Value and Position only mean something together with the owning
		/// function's offsets.
		/// </summary>
		public class Segment
		{
			internal static Segment Create(double position, double value)
			{
				return new Segment(position, value);
			}

			internal Segment(double position, double value)
			{
				Position = position;
				Value = value;
			}

			/// <summary>
			/// Back-reference to the list cell holding this segment; every creation site sets it
			/// right after inserting the segment, and the navigation methods rely on it.
			/// </summary>
			internal ListCell cell;
			/// <summary>
			/// Stored value; the real value is this plus the owner's valueOffset.
			/// </summary>
			internal double Value;
			/// <summary>
			/// Stored start; the real start is this plus the owner's positionOffset.
			/// </summary>
			internal double Position;

			/// <summary>
			/// Returns null for the first segment.
			/// </summary>
			public Segment Previous()
			{
				if (cell.tapt() != null)
					return (Segment)cell.tapt().Info;
				else
					return null;
			}

			/// <summary>
			/// Returns null both when the following cell is the end marker and when there is no
			/// following cell, so a walk using Next stops at the last real segment and never yields
			/// the end marker.
			/// </summary>
			public Segment Next()
			{
				if ((cell.qnng() == null) || (cell.qnng().qnng() == null))
					return null;
				else
					return (Segment)cell.qnng().Info;
			}
		}

		/// <summary>
		/// Added to every stored Value when reading; ShiftValues only changes this field.
		/// </summary>
		private double valueOffset;
		private CellList segments;
		/// <summary>
		/// Added to every stored Position when reading; ShiftPositions only changes this field.
		/// </summary>
		private double positionOffset;

		/// <summary>
		/// Spans the whole double range with one constant value.
		/// </summary>
		public PiecewiseFunction(double value)
			: this(double.MinValue, double.MaxValue, value)
		{
		}

		/// <summary>
		/// Builds exactly two cells: one segment at min holding value, and the end marker at max.
		/// With min == max the domain is empty.
		/// </summary>
		public PiecewiseFunction(double min, double max, double value)
		{
			if (min > max)
				throw new System.ArgumentException("min (" + min + ") must not be greater than max(" + max + ")");

			segments = new CellList();
			
			Segment first = Segment.Create(min, value);
			first.cell = segments.AddFirst(first);

			// The end marker's value 0 is a placeholder; the function's value on [min,max) is the
			// first cell's.
			Segment last = Segment.Create(max, 0);
			last.cell = segments.AddLast(last);
		}

		/// <summary>
		/// Used only by Negate and Envelope, which assign segments and both offsets themselves.
		/// </summary>
		private PiecewiseFunction()
		{
		}

		/// <summary>
		/// Builds a new function with both offsets folded into the stored numbers. With
		/// negateOffsets, the x axis is mirrored, so a segment [a,b) becomes [-b,-a). For example,
		/// [0,2):5,[2,4):7 ending at 4 becomes [-4,-2):7,[-2,0):5 ending at 0.
		/// </summary>
		public virtual PiecewiseFunction Negate(bool negateValues, bool negateOffsets)
		{
			CellList newSegments = new CellList();

			if (negateOffsets)
			{
				// Walks backward from the last real segment, so the mirrored segments come out in
				// ascending order. Each one starts at the negated end of its source.
				for (ListCell cell = segments.LastCell.tapt(); cell != null; cell = cell.tapt())
				{
					if (negateValues)
					{
						Segment next = Segment.Create(-EndOf(cell), -ValueOf(cell));
						next.cell = newSegments.AddLast(next);
					}
					else
					{
						Segment next = Segment.Create(-EndOf(cell), ValueOf(cell));
						next.cell = newSegments.AddLast(next);
					}
				}

				// The mirrored domain ends at the negated old start.
				Segment last = Segment.Create(-Min, 0);
				last.cell = newSegments.AddLast(last);
			}
			else
				for (ListCell cell = segments.FirstCell; cell != null; cell = cell.qnng())
				{
					// Without mirroring, every cell is copied with the same start, including the
					// end marker. Its value is negated too when negateValues is set.
					if (negateValues)
					{
						Segment next = Segment.Create(StartOf(cell), -ValueOf(cell));
						next.cell = newSegments.AddLast(next);
					}
					else
					{
						Segment next = Segment.Create(StartOf(cell), ValueOf(cell));
						next.cell = newSegments.AddLast(next);
					}
				}

			// Offsets are zero because the values written above already include them.
			PiecewiseFunction result = new PiecewiseFunction();
			result.positionOffset = 0;
			result.valueOffset = 0;
			result.segments = newSegments;
			return result;
		}

		/// <summary>
		/// Combines with Math.Min, which caps the function at value on [min,max]. Outside that
		/// range the temporary function counts as neutral, and the domain grows to cover both
		/// ranges.
		/// </summary>
		public virtual void ApplyMax(double min, double max, double value)
		{
			Merge(new PiecewiseFunction(min, max, value), false, true);
		}

		/// <summary>
		/// Combines with Math.Max, which raises the function to at least value on [min,max].
		/// </summary>
		public virtual void ApplyMin(double min, double max, double value)
		{
			Merge(new PiecewiseFunction(min, max, value), true, true);
		}

		/// <summary>
		/// Takes other's list object and both offsets, so afterwards this function reports exactly
		/// what other did.
		/// </summary>
		public virtual void CopyFrom(PiecewiseFunction other)
		{
			segments = other.segments;
			positionOffset = other.positionOffset;
			valueOffset = other.valueOffset;
		}

		/// <summary>
		/// Makes the function equal value on [min,max). If the range reaches past either end, it
		/// extends the domain. Example: [0,2):1,[2,4):2,[4,6):3 with SetValue(1,5,9) gives
		/// [0,1):1,[1,5):9,[5,6):3. The cell at 2 is removed, and the cell at 4 now starts at 5.
		/// </summary>
		public virtual void SetValue(double min, double max, double value)
		{
			ListCell startCell;
			ListCell endCell;

			// Covering the whole domain replaces everything with two cells. Resetting the offsets
			// lets min and max be stored as given.
			if (min <= Min)
			{
				if (max >= Max)
				{
					segments.Clear();
					Segment first = Segment.Create(min, value);
					first.cell = segments.AddFirst(first);
					Segment last = Segment.Create(max, 0);
					last.cell = segments.AddLast(last);
					positionOffset = valueOffset = 0;
					return;
				}

				// A null startCell means the new range begins before the domain, so a new first
				// cell is added further down.
				startCell = null;
				max -= positionOffset;
				min -= positionOffset;
				endCell = FindCell(max);
			}
			else
			{
				// startCell is the segment containing min, in stored coordinates.
				min -= positionOffset;
				startCell = FindCell(min);

				if (max >= Max)
				{
					endCell = segments.LastCell;
					max -= positionOffset;
				}
				else
				{
					// Scans forward until a start exceeds max, then steps back one cell. That
					// leaves endCell as the segment containing max, whose tail beyond max keeps
					// its old value.
					endCell = startCell.qnng();
					max -= positionOffset;

					while (((Segment)endCell.Info).Position <= max)
						endCell = endCell.qnng();

					endCell = endCell.tapt();
				}
			}

			// From here on, value is in stored coordinates like the list.
			value -= valueOffset;

			// The interval lies inside a single segment, which gets split.
			if (startCell == endCell)
			{
				// Example: a single segment [0,10):3 with SetValue(2,5,7) becomes
				// [0,2):3,[2,5):7,[5,10):3.
				Segment segment = (Segment)endCell.Info;

				// The tail is inserted first, so the middle cell inserted after the same segment
				// lands in front of it.
				Segment tail = Segment.Create(max, segment.Value);
				tail.cell = segments.InsertAfter(tail, segment.cell);

				if (segment.Position != min)
				{
					Segment middle = Segment.Create(min, value);
					middle.cell = segments.InsertAfter(middle, segment.cell);
				}
				else
					segment.Value = value;
				return;
			}

			// Reuses the start segment when it begins exactly at min; otherwise a new cell at min
			// splits it.
			if (startCell != null)
			{
				Segment segment = (Segment)startCell.Info;
				if (segment.Position != min)
				{
					Segment inserted = Segment.Create(min, value);
					startCell = inserted.cell = segments.InsertAfter(inserted, segment.cell);
				}
				else
					segment.Value = value;
			}
			else
			{
				// The range starts below Min, so a new first cell at min extends the domain
				// downward.
				Segment first = Segment.Create(min, value);
				startCell = first.cell = segments.AddFirst(first);
			}

			// The segment containing max now starts at max and keeps its value. If it is the end
			// marker, this extends the domain up to max.
			if (endCell != null)
				((Segment)endCell.Info).Position = max;

			// Neighbours with equal values are joined.
			if (startCell.tapt() != null && ((Segment)startCell.tapt().Info).Value == ((Segment)startCell.Info).Value)
				startCell = startCell.tapt();

			if (endCell != null && endCell != segments.LastCell
				&& ((Segment)endCell.tapt().Info).Value == ((Segment)endCell.Info).Value)
				endCell = endCell.qnng();

			// Removes every cell strictly between startCell and endCell. Their ranges are now
			// covered by the new value or by a neighbour that was joined above.
			startCell = startCell.qnng();
			while (startCell != endCell)
			{
				segments.RemoveCell(startCell);
				startCell = startCell.qnng();
			}
		}

		/// <summary>
		/// O(1): only the offset changes, and every read adds it.
		/// </summary>
		public virtual void ShiftValues(double delta)
		{
			valueOffset += delta;
		}

		/// <summary>
		/// O(1): moves the whole function along the axis by delta.
		/// </summary>
		public virtual void ShiftPositions(double delta)
		{
			positionOffset += delta;
		}

		/// <summary>
		/// Start of the domain: the first cell's stored start plus positionOffset.
		/// </summary>
		public virtual double Min
		{
			get
			{
				Segment segment = (Segment)segments.First;
				return segment.Position + positionOffset;
			}
		}

		/// <summary>
		/// End of the domain: the end marker's stored position plus positionOffset.
		/// </summary>
		public virtual double Max
		{
			get
			{
				Segment segment = (Segment)segments.Last;
				return segment.Position + positionOffset;
			}
		}

		public virtual double MinValue
		{
			get
			{
				return MinValueIn(Min, Max);
			}
		}

		public virtual double MaxValue
		{
			get
			{
				return MaxValueIn(Min, Max);
			}
		}

		/// <summary>
		/// Positions outside [Min,Max] throw. At exactly Max, FindCell returns the end marker, so
		/// the result is that cell's stored value plus valueOffset.
		/// </summary>
		public virtual double ValueAt(double pos)
		{
			if (pos > Max || pos < Min)
				throw new System.IndexOutOfRangeException();

			pos -= positionOffset;

			return ((Segment)FindCell(pos).Info).Value + valueOffset;
		}

		public virtual PiecewiseFunction MinimumWith(PiecewiseFunction other)
		{
			return Envelope(other, false);
		}

		public virtual PiecewiseFunction MaximumWith(PiecewiseFunction other)
		{
			return Envelope(other, true);
		}

		public virtual void ApplyMinimum(PiecewiseFunction other)
		{
			Merge(other, true, false);
		}

		public virtual void ApplyMaximum(PiecewiseFunction other)
		{
			Merge(other, false, false);
		}

		/// <summary>
		/// Sweeps both breakpoint lists in position order into a new list. It tracks each
		/// function's current value; a function counts as neutral before its start and after its
		/// end. Example with useMax false: [0,4):2 and [2,6):5 give [0,4):2,[4,6):5 ending at 6.
		/// </summary>
		private PiecewiseFunction Envelope(PiecewiseFunction other, bool useMax)
		{
			// The neutral value never wins the chosen comparison, so a function that has ended or
			// not begun leaves the other's value unchanged.
			double neutral = useMax ? double.MinValue : double.MaxValue;
			double start = Min, otherStart = other.Min;
			ListCell cell = segments.FirstCell;
			ListCell otherCell = other.segments.FirstCell;

			CellList result = new CellList();

			double value = neutral, otherValue = neutral;

			// The earlier function opens the result. If both start together, the other's first
			// cell arrives at the same position in the loop and overwrites this value with the
			// combined one.
			if (start <= otherStart)
			{
				Segment segment = Segment.Create(StartOf(cell), value = ValueOf(cell));
				segment.cell = result.AddLast(segment);
				cell = cell.qnng();
			}
			else
			{
				Segment segment = Segment.Create(other.StartOf(otherCell), otherValue = other.ValueOf(otherCell));
				segment.cell = result.AddLast(segment);
				otherCell = otherCell.qnng();
			}

			// Each step consumes whichever breakpoint comes first. Ties go to this function.
			while (cell != null && otherCell != null)
			{
				double position;
				if (StartOf(cell) <= other.StartOf(otherCell))
				{
					position = StartOf(cell);
					value = ValueOf(cell);
					cell = cell.qnng();
					// Consuming the end marker means this function has ended, so its contribution
					// becomes neutral from here on.
					if (cell == null)
						value = neutral;
				}
				else
				{
					position = other.StartOf(otherCell);
					otherValue = other.ValueOf(otherCell);
					otherCell = otherCell.qnng();
					if (otherCell == null)
						otherValue = neutral;
				}

				double combined = useMax ? Math.Max(value, otherValue) : Math.Min(value, otherValue);

				// Breakpoints at the same position overwrite the last value. A new cell is added
				// only when the combined value changes, so adjacent equal segments are never
				// created here.
				Segment last = (Segment)result.Last;
				if (position == last.Position)
					last.Value = combined;
				else if (combined != last.Value)
				{
					Segment segment = Segment.Create(position, combined);
					segment.cell = result.AddLast(segment);
				}
			}

			// Once one list is exhausted, the other's remaining breakpoints are copied unchanged,
			// since the exhausted side is now neutral.
			while (cell != null)
			{
				Segment segment = Segment.Create(StartOf(cell), ValueOf(cell));
				segment.cell = result.AddLast(segment);

				cell = cell.qnng();
			}

			while (otherCell != null)
			{
				if (((Segment)result.Last).Position != other.StartOf(otherCell))
				{
					Segment segment = Segment.Create(other.StartOf(otherCell), other.ValueOf(otherCell));
					segment.cell = result.AddLast(segment);
				}
				else
					((Segment)result.Last).Value = other.ValueOf(otherCell);

				otherCell = otherCell.qnng();
			}

			PiecewiseFunction function = new PiecewiseFunction();
			function.positionOffset = 0;
			function.valueOffset = 0;
			function.segments = result;
			return function;
		}

		/// <summary>
		/// A merge that may reuse other's cells works in whichever list is longer. MergeIntoThis
		/// runs when reuse is off or this list has more cells; otherwise MergeIntoOther builds in
		/// other's list and coordinates.
		/// </summary>
		private void Merge(PiecewiseFunction other, bool useMax, bool reuseOther)
		{
			if (!reuseOther || segments.Count > other.segments.Count)
				MergeIntoThis(other, useMax, reuseOther);
			else
				MergeIntoOther(other, useMax);
		}

		/// <summary>
		/// Same sweep as Envelope, but in place. Own cells are moved into the result, and other's
		/// values and positions are converted into this function's frame by subtracting this
		/// function's offsets. With reuseOther, other's cells are detached from its list and reused
		/// instead of allocating new ones.
		/// </summary>
		private void MergeIntoThis(PiecewiseFunction other, bool useMax, bool reuseOther)
		{
			// As in Envelope, neutral stands for a function outside its domain.
			double neutral = useMax ? double.MinValue : double.MaxValue;
			double start = Min, otherStart = other.Min;
			double end = Max, otherEnd = other.Max;
			CellList own = segments;
			ListCell cell = own.FirstCell;
			ListCell otherCell = other.segments.FirstCell;

			CellList result = new CellList();

			double value = neutral, otherValue = neutral;

			// This function ends before the other one starts.
			if (end < otherStart)
			{
				((Segment)own.Last).Value = neutral - valueOffset;

				// The old end marker now fills the gap up to other.Min with neutral. Other's
				// cells, including its end marker, follow in this frame.
				while (otherCell != null)
				{
					ListCell current = otherCell;
					otherCell = otherCell.qnng();

					if (reuseOther)
					{
						other.segments.RemoveCell(current);
						Segment segment = (Segment)current.Info;
						segment.Value = other.ValueOf(current) - valueOffset;
						segment.Position = other.StartOf(current) - positionOffset;
						own.AddLastCell(current);
					}
					else
					{
						Segment segment = Segment.Create(other.StartOf(current) - positionOffset, other.ValueOf(current) - valueOffset);
						segment.cell = own.AddLast(segment);
					}
				}
				return;
			}

			// The other function ends before this one starts.
			if (otherEnd < start)
			{
				// Other lies wholly before this function. Its cells come first, and its end marker
				// takes neutral so the gap up to Min is neutral.
				while (otherCell != null)
				{
					ListCell current = otherCell;
					otherCell = otherCell.qnng();

					// current is other's end marker exactly when no cell follows it.
					double currentValue = otherCell == null ? neutral : other.ValueOf(current);

					if (reuseOther)
					{
						other.segments.RemoveCell(current);
						Segment segment = (Segment)current.Info;
						segment.Value = currentValue - valueOffset;
						segment.Position = other.StartOf(current) - positionOffset;
						result.AddLastCell(current);
					}
					else
					{
						Segment segment = Segment.Create(other.StartOf(current) - positionOffset, currentValue - valueOffset);
						segment.cell = result.AddLast(segment);
					}
				}

				result.idfpaf(own);
				segments = result;
				return;
			}

			// Cells starting before otherStart meet only a neutral other, so they pass to the
			// result unchanged. The split point is then found from whichever end is nearer.
			if (start <= otherStart)
			{
				// Example: start 0, end 100, otherStart 10 is nearer the front, so at most a few
				// leading cells are moved. With otherStart 95, the trailing cells are handed back
				// instead.
				if (Math.Abs(start - otherStart) < Math.Abs(end - otherStart))
				{
					// Take over the leading cells from the front.
					ListCell moved = cell;
					cell = cell.qnng();
					own.RemoveCell(moved);
					result.AddLastCell(moved);

					ListCell ownLast = own.LastCell;
					while (cell != ownLast && StartOf(cell) < otherStart)
					{
						moved = cell;
						cell = cell.qnng();
						own.RemoveCell(moved);
						result.AddLastCell(moved);
					}

					// value becomes this function's value at otherStart: the last segment moved
					// into the result.
					value = cell == null ? neutral : ValueOf(result.LastCell);
				}
				else
				{
					// Take over all cells and hand the trailing ones back.
					result.idfpaf(own);
					cell = result.LastCell;
					ListCell moved = cell;
					cell = cell.tapt();
					result.RemoveCell(moved);
					own.AddFirstCell(moved);

					ListCell resultFirst = result.FirstCell;
					while (cell != resultFirst && StartOf(cell) >= otherStart)
					{
						moved = cell;
						cell = cell.tapt();
						result.RemoveCell(moved);
						own.AddFirstCell(moved);
					}

					cell = moved;
					value = ValueOf(result.LastCell);
				}
			}
			else
			{
				// Other starts first, so its first cell opens the result, converted into this
				// frame.
				Segment segment = Segment.Create(other.StartOf(otherCell) - positionOffset, (otherValue = other.ValueOf(otherCell)) - valueOffset);
				segment.cell = result.AddLast(segment);
				otherCell = otherCell.qnng();
			}

			// Own breakpoints win ties, as in Envelope.
			while (cell != null && otherCell != null)
			{
				if (StartOf(cell) <= other.StartOf(otherCell))
				{
					value = ValueOf(cell);
					ListCell current = cell;
					cell = cell.qnng();
					if (cell == null)
						value = neutral;

					double combined = useMax ? Math.Max(value, otherValue) : Math.Min(value, otherValue);

					// The own cell is always detached. It is put back only if it changes the
					// running value; otherwise it is dropped so equal neighbours merge.
					own.RemoveCell(current);
					if (((Segment)result.Last).Value != combined - valueOffset)
					{
						((Segment)current.Info).Value = combined - valueOffset;
						result.AddLastCell(current);
					}
				}
				else
				{
					double position = other.StartOf(otherCell);
					otherValue = other.ValueOf(otherCell);
					ListCell current = otherCell;
					otherCell = otherCell.qnng();
					if (otherCell == null)
						otherValue = neutral;

					double combined = useMax ? Math.Max(value, otherValue) : Math.Min(value, otherValue);

					Segment last = (Segment)result.Last;
					// An other breakpoint at the position of the last result cell overwrites that
					// cell's value instead of adding a zero-width segment.
					if (last.Position == position - positionOffset)
						last.Value = combined - valueOffset;
					else if (last.Value != combined - valueOffset)
					{
						if (reuseOther)
						{
							other.segments.RemoveCell(current);
							Segment segment = (Segment)current.Info;
							segment.Value = combined - valueOffset;
							segment.Position = position - positionOffset;
							result.AddLastCell(current);
						}
						else
						{
							Segment segment = Segment.Create(position - positionOffset, combined - valueOffset);
							segment.cell = result.AddLast(segment);
						}
					}
				}
			}

			// Other has ended, so the remaining own cells keep their values and go to the result
			// as they are.
			if (cell != null)
				result.idfpaf(own);

			// This function has ended; the rest of other is added in this frame. A cell whose
			// start equals the last result start overwrites that cell's value.
			while (otherCell != null)
			{
				if (((Segment)result.Last).Position != other.StartOf(otherCell) - positionOffset)
				{
					ListCell current = otherCell;
					otherCell = otherCell.qnng();

					if (reuseOther)
					{
						other.segments.RemoveCell(current);
						Segment segment = (Segment)current.Info;
						segment.Value = other.ValueOf(current) - valueOffset;
						segment.Position = other.StartOf(current) - positionOffset;
						result.AddLastCell(current);
					}
					else
					{
						Segment segment = Segment.Create(other.StartOf(current) - positionOffset, other.ValueOf(current) - valueOffset);
						segment.cell = result.AddLast(segment);
					}
				}
				else
				{
					((Segment)result.Last).Value = other.ValueOf(otherCell) - valueOffset;
					otherCell = otherCell.qnng();
				}
			}

			// The result replaces the list; offsets stay unchanged because everything was written
			// in this frame.
			segments = result;
		}

		/// <summary>
		/// Mirror of MergeIntoThis with the roles swapped. This function's cells are converted into
		/// other's frame by subtracting other's offsets, and the merge runs in other's list. Both
		/// callers pass a freshly built temporary as other.
		/// </summary>
		private void MergeIntoOther(PiecewiseFunction other, bool useMax)
		{
			double neutral = useMax ? double.MinValue : double.MaxValue;
			double start = Min, otherStart = other.Min;
			double end = Max, otherEnd = other.Max;
			CellList own = segments;
			CellList others = other.segments;
			ListCell cell = own.FirstCell;
			ListCell otherCell = others.FirstCell;

			CellList result = new CellList();

			double value = neutral, otherValue = neutral;

			// This function ends before the other one starts.
			if (end < otherStart)
			{
				while (cell != null)
				{
					ListCell current = cell;
					cell = cell.qnng();

					double currentValue = cell == null ? neutral : ValueOf(current);

					Segment segment = (Segment)current.Info;
					segment.Value = currentValue - other.valueOffset;
					segment.Position = StartOf(current) - other.positionOffset;
				}

				own.idfpaf(others);
				// The result is stored in other's frame, so this function takes over other's
				// offsets.
				valueOffset = other.valueOffset;
				positionOffset = other.positionOffset;
				return;
			}

			// The other function ends before this one starts.
			if (otherEnd < start)
			{
				result.idfpaf(others);
				((Segment)result.Last).Value = neutral - other.valueOffset;

				while (cell != null)
				{
					ListCell current = cell;
					cell = cell.qnng();

					Segment segment = (Segment)current.Info;
					segment.Value = ValueOf(current) - other.valueOffset;
					segment.Position = StartOf(current) - other.positionOffset;
					result.AddLastCell(current);
				}

				segments = result;
				valueOffset = other.valueOffset;
				positionOffset = other.positionOffset;
				return;
			}

			// Other's cells before start meet a neutral this function, so they are kept as they
			// are. The split end is again chosen by distance.
			if (otherStart <= start)
			{
				if (Math.Abs(start - otherStart) < Math.Abs(otherEnd - start))
				{
					// Take over the leading cells from the front.
					ListCell moved = otherCell;
					otherCell = otherCell.qnng();
					others.RemoveCell(moved);
					result.AddLastCell(moved);

					ListCell othersLast = others.LastCell;
					while (otherCell != othersLast && other.StartOf(otherCell) < start)
					{
						moved = otherCell;
						otherCell = otherCell.qnng();
						others.RemoveCell(moved);
						result.AddLastCell(moved);
					}

					otherValue = otherCell == null ? neutral : other.ValueOf(result.LastCell);
				}
				else
				{
					// Take over all cells and hand the trailing ones back.
					result.idfpaf(others);
					otherCell = result.LastCell;
					ListCell moved = otherCell;
					otherCell = otherCell.tapt();
					result.RemoveCell(moved);
					others.AddFirstCell(moved);

					ListCell resultFirst = result.FirstCell;
					while (otherCell != resultFirst && other.StartOf(otherCell) >= start)
					{
						moved = otherCell;
						otherCell = otherCell.tapt();
						result.RemoveCell(moved);
						others.AddFirstCell(moved);
					}

					otherCell = moved;
					otherValue = other.ValueOf(result.LastCell);
				}
			}
			else
			{
				// This function starts first; its first cell opens the result in other's frame.
				Segment segment = Segment.Create(StartOf(cell) - other.positionOffset, (value = ValueOf(cell)) - other.valueOffset);
				segment.cell = result.AddLast(segment);
				cell = cell.qnng();
			}

			// Here ties go to other's breakpoints, the reverse of MergeIntoThis.
			while (cell != null && otherCell != null)
			{
				if (other.StartOf(otherCell) <= StartOf(cell))
				{
					otherValue = other.ValueOf(otherCell);
					ListCell current = otherCell;
					otherCell = otherCell.qnng();
					if (otherCell == null)
						otherValue = neutral;

					double combined = useMax ? Math.Max(value, otherValue) : Math.Min(value, otherValue);

					others.RemoveCell(current);
					if (((Segment)result.Last).Value != combined - other.valueOffset)
					{
						((Segment)current.Info).Value = combined - other.valueOffset;
						result.AddLastCell(current);
					}
				}
				else
				{
					double position = StartOf(cell);
					value = ValueOf(cell);
					ListCell current = cell;
					cell = cell.qnng();
					if (cell == null)
						value = neutral;

					double combined = useMax ? Math.Max(value, otherValue) : Math.Min(value, otherValue);

					Segment last = (Segment)result.Last;
					if (last.Position == position - other.positionOffset)
						last.Value = combined - other.valueOffset;
					else if (last.Value != combined - other.valueOffset)
					{
						Segment segment = (Segment)current.Info;
						segment.Value = combined - other.valueOffset;
						segment.Position = position - other.positionOffset;
						result.AddLastCell(current);
					}
				}
			}

			if (otherCell != null)
				result.idfpaf(others);

			while (cell != null)
			{
				if (((Segment)result.Last).Position != StartOf(cell) - other.positionOffset)
				{
					ListCell current = cell;
					cell = cell.qnng();

					Segment segment = (Segment)current.Info;
					segment.Value = ValueOf(current) - other.valueOffset;
					segment.Position = StartOf(current) - other.positionOffset;
					result.AddLastCell(current);
				}
				else
				{
					((Segment)result.Last).Value = ValueOf(cell) - other.valueOffset;
					cell = cell.qnng();
				}
			}

			// Adopting other's offsets makes the stored numbers, written in other's frame, read
			// back as real values.
			segments = result;
			valueOffset = other.valueOffset;
			positionOffset = other.positionOffset;
		}

		/// <summary>
		/// Real value of a cell: stored value plus valueOffset.
		/// </summary>
		private double ValueOf(ListCell cell)
		{
			Segment segment = (Segment)cell.Info;
			return segment.Value + valueOffset;
		}

		/// <summary>
		/// Real start of a cell: stored position plus positionOffset.
		/// </summary>
		private double StartOf(ListCell cell)
		{
			Segment segment = (Segment)cell.Info;
			return segment.Position + positionOffset;
		}

		/// <summary>
		/// Real end of a cell: the following cell's start. The end marker has none, so it throws.
		/// </summary>
		private double EndOf(ListCell cell)
		{
			if (cell.qnng() == null)
				throw new System.ArgumentException("Cell is unbound!");

			Segment segment = (Segment)cell.qnng().Info;
			return segment.Position + positionOffset;
		}

		/// <summary>
		/// position is in stored coordinates. Returns null outside [first,last], and the end marker
		/// at exactly the last position. Otherwise it returns the cell whose start is at or before
		/// position and whose following start is after it, found by a linear scan from the front.
		/// </summary>
		private ListCell FindCell(double position)
		{
			ListCell current = segments.FirstCell;

			double first = ((Segment)current.Info).Position;
			double last = ((Segment)segments.Last).Position;

			if (position < first || position > last)
				return null;

			if (position == last)
				return segments.LastCell;

			// The search position lies between the start (inclusive) and
			// end (exclusive) positions of the returned segment.
			while (position >= ((Segment)current.qnng().Info).Position)
				current = current.qnng();

			return current;
		}

		public virtual double GetValue(Segment s)
		{
			return valueOffset + s.Value;
		}

		public virtual double SegmentStart(Segment s)
		{
			return s.Position + positionOffset;
		}

		/// <summary>
		/// pos is a real position. Outside [Min,Max], FindCell returns null, and reading Info from
		/// null throws NullReferenceException.
		/// </summary>
		public virtual Segment SegmentAt(double pos)
		{
			return (Segment)FindCell(pos - positionOffset).Info;
		}

		public virtual double SegmentEnd(Segment s)
		{
			if (s.cell.qnng() == null)
				throw new System.ArgumentException("Segment is unbound!");

			Segment segment = (Segment)s.cell.qnng().Info;
			return segment.Position + positionOffset;
		}

		public virtual Segment FirstSegment()
		{
			ListCell cell = segments.FirstCell;
			if (cell == null)
				return null;

			return (Segment)cell.Info;
		}

		/// <summary>
		/// Returns the last real segment, the one before the end marker.
		/// </summary>
		public virtual Segment LastSegment()
		{
			ListCell cell = segments.LastCell.tapt();
			return (Segment)cell.Info;

		}

		public virtual Segment PreviousSegment(Segment s)
		{
			if (s.cell.tapt() != null)
				return (Segment)s.cell.tapt().Info;
			else
				return null;
		}

		/// <summary>
		/// Returns null for the last real segment, so walks stop before the end marker.
		/// </summary>
		public virtual Segment Next(Segment s)
		{
			if (s.cell.qnng() != segments.LastCell)
				return (Segment)s.cell.qnng().Info;
			else
				return null;
		}

		/// <summary>
		/// Clamps [from,to] to the domain and takes the largest segment value over the overlap.
		/// Example: [0,2):1,[2,5):4,[5,8):3 with MaxValueIn(3,6) starts at segment [2,5) and
		/// returns 4. A range that misses the domain returns double.MinValue.
		/// </summary>
		public virtual double MaxValueIn(double from, double to)
		{
			double min = Min;
			double max = Max;

			if (max <= min || to <= from)
				return double.MaxValue;

			double start = Math.Max(min, from);
			double end = Math.Min(max, to);
			if (start >= end)
				return double.MinValue;

			Segment seg;
			// When the range begins inside the domain, the walk starts at the segment containing
			// start instead of the first one.
			if (min < from)
				seg = SegmentAt(start);
			else
				seg = FirstSegment();

			double result = double.MinValue;

			double position = start;
			while (position < end)
			{
				// Stops if the walk reaches the end marker.
				if ((object)seg == segments.Last)
					break;

				result = Math.Max(result, GetValue(seg));

				position = SegmentEnd(seg);
				seg = Next(seg);
			}

			return result;
		}

		/// <summary>
		/// Same walk as MaxValueIn, taking the smallest value. Empty domains, empty ranges and
		/// ranges outside the domain return double.MaxValue.
		/// </summary>
		public virtual double MinValueIn(double from, double to)
		{
			double min = Min;
			double max = Max;

			if (max <= min || to <= from)
				return double.MaxValue;

			double start = Math.Max(min, from);
			double end = Math.Min(max, to);
			if (start >= end)
				return double.MaxValue;

			Segment seg;
			if (min < from)
				seg = SegmentAt(start);
			else
				seg = FirstSegment();

			double result = double.MaxValue;

			double position = start;
			while (position < end)
			{
				if ((object)seg == segments.Last)
					break;

				result = Math.Min(result, GetValue(seg));

				position = SegmentEnd(seg);
				seg = Next(seg);
			}

			return result;
		}

		/// <summary>
		/// Smallest difference greater minus this over the shared part of both domains. It walks
		/// both segment lists together and advances whichever segment ends first. Example: this
		/// [0,4):1 and greater [0,2):3,[2,6):2 give min(2,1) = 1. Returns double.MaxValue when
		/// there is no overlap.
		/// </summary>
		public virtual double MinimumGapTo(PiecewiseFunction greater)
		{
			double min = Min;
			double other_min = greater.Min;
			double max = Max;
			double other_max = greater.Max;
			if (max <= min || other_max <= other_min)
				return double.MaxValue;

			double start = Math.Max(min, other_min);
			double end = Math.Min(max, other_max);
			if (start >= end)
				return double.MaxValue;

			Segment seg;
			Segment other_seg;
			if (min == other_min)
			{
				seg = FirstSegment();
				other_seg = greater.FirstSegment();
			}
			else if (min < other_min)
			{
				seg = SegmentAt(start);
				other_seg = greater.FirstSegment();
			}
			else
			{
				seg = FirstSegment();
				other_seg = greater.SegmentAt(start);
			}

			double result = double.MaxValue;

			double position = start;
			while (position < end)
			{
				result = Math.Min(result, greater.GetValue(other_seg) - GetValue(seg));

				// Ties advance this function's segment. The loop ends once position reaches end.
				if (greater.SegmentEnd(other_seg) < SegmentEnd(seg))
				{
					position = greater.SegmentEnd(other_seg);
					other_seg = greater.Next(other_seg);
				}
				else
				{
					position = SegmentEnd(seg);
					seg = Next(seg);
				}
			}

			return result;
		}

		/// <summary>
		/// One line per real segment, as start -&gt; end : value. Next stops before the end marker,
		/// so it has no line of its own.
		/// </summary>
		public override string ToString()
		{
			StringBuilder sb = new StringBuilder(segments.Count * 20);
			for (Segment segment = (Segment)segments.First; segment != null; segment = Next(segment))
			{
				sb.Append(SegmentStart(segment)).Append(" -> ").Append(SegmentEnd(segment)).Append(" : ").Append(GetValue(segment));
				sb.Append('\n');
			}

			return sb.ToString();
		}

		/// <summary>
		/// Moves each step outward. With positive true, a rise moves earlier by toMin and a fall
		/// moves later by toMax, so higher segments widen. Example: [0,2):1,[2,4):5,[4,6):1 with
		/// toMin = toMax = 1 becomes [-1,1):1,[1,5):5,[5,7):1.
		/// </summary>
		public virtual void RescaleRange(double toMin, double toMax, bool positive)
		{
			Segment prev = FirstSegment();
			prev.Position -= toMin;

			for (Segment curr = prev.Next(); curr != null; curr = curr.Next())
			{
				if (positive == (curr.Value > prev.Value))
					curr.Position -= toMin;
				else
					curr.Position += toMax;

				prev = curr;
			}

			// The end marker moves out by toMax, so the domain grows on both sides.
			prev = (Segment)segments.Last;
			prev.Position += toMax;

			// Shifted starts may now reach or pass the previous start. Such a cell is removed and
			// its value written into the previous cell, so the later segment's value holds from
			// that earlier start.
			ListCell firstCell = segments.FirstCell;
			prev = (Segment)firstCell.Info;
			int cnt = segments.Count;
			for (ListCell oldCurr = firstCell.qnng(); oldCurr != null; oldCurr = oldCurr.qnng())
			{
				Segment oldCurInfo = (Segment)oldCurr.Info;

				if (oldCurInfo.Position <= prev.Position)
				{
					prev.Value = oldCurInfo.Value;
					segments.RemoveCell(oldCurr);
				}
				else
					prev = oldCurInfo;
			}

			// If nothing collided, no equal neighbours can have formed, so the second pass is
			// skipped.
			if (cnt == segments.Count)
				return;

			// Removes cells whose value equals the preceding kept cell's, joining runs that the
			// collision pass made equal.
			firstCell = segments.FirstCell;
			prev = (Segment)firstCell.Info;
			for (ListCell curr = firstCell.qnng(); curr != null; curr = curr.qnng())
			{
				Segment curInfo = (Segment)curr.Info;
				if (curInfo.Value != prev.Value)
					prev = curInfo;
				else
					segments.RemoveCell(curr);
			}
		}
	}
}
