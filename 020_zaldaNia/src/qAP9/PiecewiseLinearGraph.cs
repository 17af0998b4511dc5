/*
 * Models a piecewise linear function of x as an ordered qqOh list of Segment cells. Each cell
 * holds its start x, its value there and a slope, and a final terminal cell marks the right end of
 * the domain. Stored coordinates are relative to xOffset and yOffset, so shifting the graph only
 * changes an offset, and every public reader adds the offsets back. setValuesFor overwrites an
 * interval in place, and combine sweeps the breakpoints of two graphs together to build their
 * pointwise maximum or minimum; maximum, minimum and the bound methods are built on it.
 * computeEnvelope turns the graph into a step function by sweeping over start and end events,
 * while the query methods walk cells from a located segment to find extremes or the smallest gap
 * to another graph.
 */
using System;
using System.Text;

namespace qAP9
{


	/// <summary>
	/// Represents a piecewise linear function.
	/// <p>
	/// The X-axis of such a function is subdivided in a finite set of disjoint intervals, each described
	/// by an associated linear segment.
	/// </p>
	/// <p>
	/// The breaking points of the function are tracked in a list of segments. The last entry of this list
	/// only marks the right end of the function.
	/// </p>
	/// </summary>
	public class PiecewiseLinearGraph
	{
	  /// <summary>
	  /// Added to every stored segment value to give the real y; moveVertically only changes this,
	  /// so shifting never touches the cells.
	  /// </summary>
	  private double yOffset;
	  /// <summary>
	  /// Cells are in increasing order of start x; the last one is the terminal cell whose min is
	  /// the right end of the domain, and getCell returns it for x equal to MaxX.
	  /// </summary>
	  private qqOh segments;
	  /// <summary>
	  /// Added to every stored segment start to give the real x, so a horizontal shift costs one
	  /// addition.
	  /// </summary>
	  private double xOffset;

	  /// <summary>
	  /// Spans the whole double range with a constant value; Segment.getValue returns the value
	  /// directly for slope 0, so x - double.MinValue is never multiplied out.
	  /// </summary>
	  public PiecewiseLinearGraph(double minimumYValue) : this(double.MinValue, double.MaxValue, minimumYValue)
	  {
	  }

	  public PiecewiseLinearGraph(double minimumX, double maximumX, double minimumYValue)
	  {
		if (minimumX > maximumX)
		{
		  throw new System.ArgumentException("min (" + minimumX + ") must not be greater than max(" + maximumX + ")");
		}
		this.segments = new qqOh();
		PiecewiseLinearGraph.Segment leftSegment = PiecewiseLinearGraph.Segment.create(minimumX, minimumYValue, 0);
		leftSegment.cell = this.segments.bqOR(leftSegment);

		// The right cell only marks maximumX; its value and slope of 0 are set but it starts no
		// segment of its own.
		PiecewiseLinearGraph.Segment rightSegment = PiecewiseLinearGraph.Segment.create(maximumX, 0, 0);
		rightSegment.cell = this.segments.XqOG(rightSegment);
	  }

	  public PiecewiseLinearGraph(double minimumX, double maximumX, double minimumYValue, double maximumYValue)
	  {
		if (minimumX > maximumX)
		{
		  throw new System.ArgumentException("min (" + minimumX + ") must not be greater than max(" + maximumX + ")");
		}
		this.segments = new qqOh();
		// A line through (minimumX, minimumYValue) and (maximumX, maximumYValue), e.g. 0..10 from
		// 2 to 7 gives slope 0.5; a zero width gives slope 0 instead of dividing by zero.
		double slope = minimumX == maximumX ? 0 : (maximumYValue - minimumYValue) / (maximumX - minimumX);

		PiecewiseLinearGraph.Segment leftSegment = PiecewiseLinearGraph.Segment.create(minimumX, minimumYValue, slope);
		leftSegment.cell = this.segments.bqOR(leftSegment);

		PiecewiseLinearGraph.Segment rightSegment = PiecewiseLinearGraph.Segment.create(maximumX, 0, 0);
		rightSegment.cell = this.segments.XqOG(rightSegment);
	  }

	  /// <summary>
	  /// Builds the same two-cell layout as the constructors but with a free slope, going through
	  /// the private constructor; both offsets stay 0.
	  /// </summary>
	  [NotNull]
	  internal static PiecewiseLinearGraph create(double minimumX, double maximumX, double value, double slope)
	  {
		PiecewiseLinearGraph result = new PiecewiseLinearGraph();
		result.segments = new qqOh();
		PiecewiseLinearGraph.Segment leftSegment = PiecewiseLinearGraph.Segment.create(minimumX, value, slope);
		leftSegment.cell = result.segments.bqOR(leftSegment);

		PiecewiseLinearGraph.Segment rightSegment = PiecewiseLinearGraph.Segment.create(maximumX, 0, 0);
		rightSegment.cell = result.segments.XqOG(rightSegment);
		return result;
	  }

	  /// <summary>
	  /// Leaves segments unset, so every caller must assign the list before the graph is used.
	  /// </summary>
	  private PiecewiseLinearGraph()
	  {
	  }

	  /// <summary>
	  /// Creates a copy of this function whose offsets are both 0. The copy may be negated and/or mirrored
	  /// at the vertical axis.
	  /// </summary>
	  [NotNull]
	  public virtual PiecewiseLinearGraph createCopy(bool negate, bool mirror)
	  {
		// create a new list
		qqOh s = new qqOh();

		// Mirroring walks the real segments backwards from the one before the terminal; each copy
		// starts at the negated right end of its source and carries the value there, e.g. a
		// segment 0..10 with value 2, slope 1 becomes a segment from -10 with value 12, slope -1.
		if (mirror)
		{
		  HhGx cell = this.segments.TqOI.dhG5();
		  while (cell != null)
		  {
			PiecewiseLinearGraph.Segment segmentCopy;
			if (negate)
			{
			  // Negating a mirrored segment flips the slope sign twice, so the source slope is
			  // kept.
			  segmentCopy = PiecewiseLinearGraph.Segment.create(-this.cellMax(cell), -this.getValue(cell, this.cellMax(cell)), this.cellSlope(cell));
			}
			else
			{
			  segmentCopy = PiecewiseLinearGraph.Segment.create(-this.cellMax(cell), this.getValue(cell, this.cellMax(cell)), -this.cellSlope(cell));
			}
			segmentCopy.cell = s.XqOG(segmentCopy);
			cell = cell.dhG5();
		  }
		  // The old left end, negated, becomes the new right end.
		  PiecewiseLinearGraph.Segment end = PiecewiseLinearGraph.Segment.create(-this.MinX, 0, 0);
		  end.cell = s.XqOG(end);
		}
		else
		{
		  // Without mirroring every cell, the terminal included, is copied with the offsets folded
		  // into the stored coordinates.
		  HhGx cell = this.segments.kqOD;
		  while (cell != null)
		  {
			PiecewiseLinearGraph.Segment segmentCopy;
			if (negate)
			{
			  segmentCopy = PiecewiseLinearGraph.Segment.create(this.cellMin(cell), -this.cellValue(cell), -this.cellSlope(cell));
			}
			else
			{
			  segmentCopy = PiecewiseLinearGraph.Segment.create(this.cellMin(cell), this.cellValue(cell), this.cellSlope(cell));
			}
			segmentCopy.cell = s.XqOG(segmentCopy);
			cell = cell.ShGg();
		  }
		}

		// create new function handle with new segment list
		return new PiecewiseLinearGraph(){xOffset = 0, yOffset = 0, segments = s};
	  }

	  /// <summary>
	  /// Lowers this function to at most the given value between start and end.
	  /// </summary>
	  public virtual void applyUpperBound(double start, double end, double bound)
	  {
		// The temporary bound graph exists only on start..end and is consumed; outside that range
		// combine treats it as absent, so this graph keeps its own values there.
		this.combine(new PiecewiseLinearGraph(start, end, bound), false, true);
	  }

	  /// <summary>
	  /// Raises this function to at least the given value between start and end.
	  /// </summary>
	  public virtual void applyLowerBound(double start, double end, double bound)
	  {
		// Same as applyUpperBound but with the maximum, so values below bound are raised.
		this.combine(new PiecewiseLinearGraph(start, end, bound), true, true);
	  }

	  public virtual void reset([NotNull] PiecewiseLinearGraph other)
	  {
		// Takes over other's list and offsets as they are, without rebuilding any cell.
		this.segments = other.segments;
		this.xOffset = other.xOffset;
		this.yOffset = other.yOffset;
	  }

	  public virtual void setValuesFor(double start, double end, double value)
	  {
		this.setValuesFor(start, end, value, 0.0);
	  }

	  /// <summary>
	  /// Overwrites start..end with a line that has the given value at start; positions and value
	  /// are absolute, while the slope needs no conversion because the offsets only shift.
	  /// </summary>
	  public virtual void setValuesFor(double start, double end, double value, double slope)
	  {
		if (start > end)
		{
		  throw new System.ArgumentException("min (" + start + ") must not be greater than max(" + end + ")");
		}
		HhGx startCell;
		HhGx endCell;
		// startCell ends up as the cell holding start or null when the new segment goes in front;
		// endCell is the cell holding end, or the terminal when end reaches the right end.
		if (start <= this.MinX)
		{
		  if (end >= this.MaxX)
		  {
			// the interval covers the whole function, so it is replaced completely
			this.segments.Clear();
			Segment first = Segment.create(start, value, slope);
			first.cell = this.segments.bqOR(first);
			Segment last = Segment.create(end, 0, 0);
			last.cell = this.segments.XqOG(last);
			// The new cells were created in absolute coordinates, so the offsets must be cleared
			// to match them.
			this.xOffset = 0;
			this.yOffset = 0;
			return;
		  }
		  // A null startCell makes the new segment go in front of the list, which extends the
		  // domain leftwards when start is below MinX.
		  startCell = null;
		  endCell = this.getCell(end);
		  // getCell expects absolute x, so the conversion to stored coordinates happens only after
		  // the lookup.
		  end -= this.xOffset;
		  start -= this.xOffset;
		}
		else
		{
		  startCell = this.getCell(start);
		  start -= this.xOffset;
		  if (end >= this.MaxX)
		  {
			// The terminal becomes endCell; its min is moved to end further down, which also
			// extends the domain to the right when end exceeds MaxX.
			endCell = this.segments.TqOI;
			end -= this.xOffset;
		  }
		  else
		  {
			// move on until the cell contains the end of the interval
			endCell = startCell.ShGg();
			end -= this.xOffset;
			// Stops at the first cell starting after end and steps back once, e.g. with
			// breakpoints 0, 4, 8, 12 and end 6 it stops at 8 and returns the cell starting at 4.
			while (((Segment) endCell.AhGX).min <= end)
			{
			  endCell = endCell.ShGg();
			}
			endCell = endCell.dhG5();
		  }
		}
		// Converts the value into the stored frame; the slope stays unchanged.
		value -= this.yOffset;

		if (startCell == endCell)
		{
		  // the interval lies within a single segment, so split it up
		  Segment segment = (Segment) endCell.AhGX;
		  // The tail keeps the old line from end onward and is inserted before the new segment, so
		  // both land after segment and the order becomes segment, new, tail; e.g. value 0, slope
		  // 1 from 0 with 2..3 set to 9 gives cells at 0, 2 (value 9) and 3 (value 3).
		  Segment tail = Segment.create(end, segment.getValue(end), segment.slope);
		  tail.cell = this.segments.WqOm(tail, segment.cell);
		  if (segment.min != start)
		  {
			Segment newSegment = Segment.create(start, value, slope);
			newSegment.cell = this.segments.WqOm(newSegment, segment.cell);
			return;
		  }
		  // The interval starts exactly at this segment, so its line is overwritten and only the
		  // tail is added.
		  segment.value = value;
		  segment.slope = slope;
		  return;
		}

		if (startCell == null)
		{
		  Segment newSegment = Segment.create(start, value, slope);
		  startCell = newSegment.cell = this.segments.bqOR(newSegment);
		}
		else
		{
		  Segment startSegment = (Segment) startCell.AhGX;
		  // When start lies inside the start segment, that segment keeps its head and the new
		  // segment follows it; otherwise the segment itself is rewritten.
		  if (startSegment.min != start)
		  {
			Segment newSegment = Segment.create(start, value, slope);
			startCell = newSegment.cell = this.segments.WqOm(newSegment, startSegment.cell);
		  }
		  else
		  {
			startSegment.value = value;
			startSegment.slope = slope;
		  }
		}

		if (endCell != null)
		{
		  // the segment containing the end now starts at the end of the interval
		  Segment endSegment = (Segment) endCell.AhGX;
		  // The value must be read before min moves, since Segment.getValue measures from min.
		  endSegment.value = endSegment.getValue(end);
		  endSegment.min = end;
		}

		// merge with a collinear predecessor
		Segment previous = startCell.dhG5() != null ? (Segment) startCell.dhG5().AhGX : null;
		Segment current = (Segment) startCell.AhGX;
		if (previous != null && previous.slope == current.slope && previous.getValue(current.min) == current.value)
		{
		  startCell = startCell.dhG5();
		}

		// merge with a collinear successor
		Segment beforeEnd = endCell != null && endCell.dhG5() != null ? (Segment) endCell.dhG5().AhGX : null;
		Segment atEnd = endCell != null ? (Segment) endCell.AhGX : null;
		// The terminal is never merged away, since it carries the right end of the domain.
		if (endCell != null && endCell != this.segments.TqOI && beforeEnd != null && beforeEnd.slope == atEnd.slope && beforeEnd.getValue(atEnd.min) == atEnd.value)
		{
		  endCell = endCell.ShGg();
		}

		// remove all segments that are overwritten
		startCell = startCell.ShGg();
		while (startCell != endCell)
		{
		  this.segments.WqOM(startCell);
		  startCell = startCell.ShGg();
		}
	  }

	  public virtual void moveVertically(double delta)
	  {
		this.yOffset += delta;
	  }

	  public virtual void moveHorizontally(double delta)
	  {
		this.xOffset += delta;
	  }

	  public virtual double MinX
	  {
		get
		{
		  // The first stored start plus the horizontal offset.
		  return ((PiecewiseLinearGraph.Segment) this.segments.HqOL).min + this.xOffset;
		}
	  }

	  public virtual double MaxX
	  {
		get
		{
		  // The terminal cell's stored start plus the horizontal offset.
		  return ((PiecewiseLinearGraph.Segment) this.segments.AqOs).min + this.xOffset;
		}
	  }

	  public virtual double MinY
	  {
		get
		{
		  // Covers the whole domain; a zero-width graph yields double.MaxValue here and
		  // double.MinValue for MaxY.
		  return this.getMinimum(this.MinX, this.MaxX);
		}
	  }

	  public virtual double MaxY
	  {
		get
		{
		  return this.getMaximum(this.MinX, this.MaxX);
		}
	  }

	  public virtual double getValue(double x)
	  {
		// At exactly MaxX the terminal cell is found and its stored value is returned.
		HhGx cell = this.getCell(x);
		return this.getValue(cell, x);
	  }

	  public virtual double getValue([NotNull] HhGx cell, double x)
	  {
		PiecewiseLinearGraph.Segment segment = (PiecewiseLinearGraph.Segment) cell.AhGX;
		return this.getValue(segment, x);
	  }

	  public virtual double getValue([NotNull] PiecewiseLinearGraph.Segment segment, double x)
	  {
		// x may lie up to 0.01 past either end of the segment and is then extrapolated along its
		// line, e.g. 5.005 on a segment 2..5.
		double tolerance = 0.01;
		x -= this.xOffset;
		if (x - tolerance > segment.Max || x + tolerance < segment.min)
		{
		  throw new System.ArgumentException(x + " is outside of " + segment);
		}
		return segment.getValue(x) + this.yOffset;
	  }

	  /// <summary>
	  /// Returns a new function that is the pointwise maximum of this function and the other one.
	  /// </summary>
	  [NotNull]
	  public virtual PiecewiseLinearGraph maximum([NotNull] PiecewiseLinearGraph other)
	  {
		// Copies whichever graph has fewer cells, the other one on a tie, and merges the remaining
		// graph into that copy, whose offsets are 0.
		if (this.segments.Count < other.segments.Count)
		{
		  PiecewiseLinearGraph result = this.createCopy(false, false);
		  result.maximize(other);
		  return result;
		}
		PiecewiseLinearGraph otherCopy = other.createCopy(false, false);
		otherCopy.maximize(this);
		return otherCopy;
	  }

	  /// <summary>
	  /// Returns a new function that is the pointwise minimum of this function and the other one.
	  /// </summary>
	  [NotNull]
	  public virtual PiecewiseLinearGraph minimum([NotNull] PiecewiseLinearGraph other)
	  {
		if (this.segments.Count < other.segments.Count)
		{
		  PiecewiseLinearGraph result = this.createCopy(false, false);
		  result.minimize(other);
		  return result;
		}
		PiecewiseLinearGraph otherCopy = other.createCopy(false, false);
		otherCopy.minimize(this);
		return otherCopy;
	  }

	  public virtual void maximize([NotNull] PiecewiseLinearGraph other)
	  {
		// Merges other into this graph without consuming it; other's cells are copied.
		this.combine(other, true, false);
	  }

	  public virtual void minimize([NotNull] PiecewiseLinearGraph other)
	  {
		this.combine(other, false, false);
	  }

	  /// <summary>
	  /// Calculates the intersection point of segment1 and segment2.
	  /// </summary>
	  /// <param name="segment1"> left segment </param>
	  /// <param name="segment2"> right segment </param>
	  /// <returns> The point representing the intersection or null </returns>
	  [CanBeNull]
	  private static fhpl intersection([NotNull] Segment segment1, [NotNull] Segment segment2)
	  {
		// Equal slopes never meet at a single point, so no intersection is reported even if the
		// lines coincide.
		if (segment1.slope == segment2.slope)
		{
		  // parallel
		  return null;
		}
		if (segment1.slope == 0) // segment 1 is horizontal
		{
		  double y1 = segment1.value;
		  // Solves segment2's line for the height y1; the horizontal branches return the crossing
		  // wherever it lies, even left of either start.
		  double x = segment2.min + (y1 - segment2.value) / segment2.slope;
		  return new fhpl(x, y1);
		}
		if (segment2.slope == 0) // segment 2 is horizontal
		{
		  double y2 = segment2.value;
		  double x = segment1.min + (y2 - segment1.value) / segment1.slope;
		  return new fhpl(x, y2);
		}
		// Measures from the later start: b is the gap segment2 - segment1 there and c the
		// difference in slopes, so the lines meet b / c further right.
		double start = Math.Max(segment1.min, segment2.min);
		double a = segment1.getValue(start);
		double b = segment2.getValue(start) - a;
		double c = segment1.slope - segment2.slope;
		if (b == 0)
		{
		  return new fhpl(start, a);
		}
		// With b * c <= 0 the gap grows to the right, so the crossing lies at or before start and
		// is not reported.
		if (b * c <= 0)
		{
		  return null;
		}
		// E.g. segment1 value 0, slope 2 from 0 and segment2 value 5, slope 1 from 1 give start 1,
		// a 2, b 3, c 1, so they cross at (4, 8).
		double crossing = start + b / c;
		return new fhpl(crossing, segment1.getValue(crossing));
	  }

	  /// <summary>
	  /// Replaces this function by the pointwise maximum or minimum of this function and the other one.
	  /// If the other function may be consumed, its cells are moved instead of copied.
	  /// </summary>
	  private void combine([NotNull] PiecewiseLinearGraph other, bool maximum, bool consumeOther)
	  {
		// with a consumable other graph, the result may use the coordinates of the other graph
		bool adoptOther = consumeOther && this.segments.Count <= other.segments.Count;
		// When other is adopted, this graph's cells are re-framed into other's offsets by adding
		// this.xOffset - other.xOffset; with x offsets 5 and 2 a stored start 1 (absolute 6)
		// becomes 4.
		double targetXOffset = adoptOther ? other.xOffset : this.xOffset;
		double targetYOffset = adoptOther ? other.yOffset : this.yOffset;
		// Where one graph is absent it takes this value, so the other graph always wins the
		// comparison.
		double neutral = maximum ? double.MinValue : double.MaxValue;
		double minX = this.MinX;
		double otherMinX = other.MinX;
		double maxX = this.MaxX;
		double otherMaxX = other.MaxX;
		qqOh ownList = this.segments;
		qqOh otherList = other.segments;
		HhGx ownCell = ownList.kqOD;
		HhGx otherCell = otherList.kqOD;
		qqOh result = new qqOh();

		if (maxX < otherMinX)
		{
		  // this graph lies completely left of the other graph
		  if (adoptOther)
		  {
			for (; ownCell != null; ownCell = ownCell.ShGg())
			{
			  Segment segment = (Segment) ownCell.AhGX;
			  segment.min = segment.min + (this.xOffset - other.xOffset);
			  segment.value = segment.value + (this.yOffset - other.yOffset);
			}
		  }
		  ((Segment) ownList.AqOs).value = neutral - targetYOffset;
		  while (otherCell != null)
		  {
			HhGx cell = otherCell;
			otherCell = otherCell.ShGg();
			if (!consumeOther)
			{
			  // Copies are written straight into the target frame, so the result needs no later
			  // conversion.
			  Segment copy = Segment.create(other.cellMin(cell) - targetXOffset, other.cellValue(cell) - targetYOffset, other.cellSlope(cell));
			  copy.cell = ownList.XqOG(copy);
			}
			else
			{
			  otherList.WqOM(cell);
			  if (!adoptOther)
			  {
				Segment segment = (Segment) cell.AhGX;
				// cellValue and cellMin still read with other's offsets, and the result is stored
				// in this graph's frame.
				segment.value = other.cellValue(cell) - this.yOffset;
				segment.min = other.cellMin(cell) - this.xOffset;
			  }
			  ownList.MqOP(cell);
			}
		  }
		  this.xOffset = targetXOffset;
		  this.yOffset = targetYOffset;
		  return;
		}

		if (otherMaxX < minX)
		{
		  // the other graph lies completely left of this graph
		  ((Segment) otherList.AqOs).value = neutral - targetYOffset;
		  while (otherCell != null)
		  {
			HhGx cell = otherCell;
			otherCell = otherCell.ShGg();
			double value = otherCell == null ? neutral : other.cellValue(cell);
			if (!consumeOther)
			{
			  Segment copy = Segment.create(other.cellMin(cell) - targetXOffset, value - targetYOffset, other.cellSlope(cell));
			  copy.cell = result.XqOG(copy);
			}
			else
			{
			  otherList.WqOM(cell);
			  if (!adoptOther)
			  {
				Segment segment = (Segment) cell.AhGX;
				segment.value = value - this.yOffset;
				segment.min = other.cellMin(cell) - this.xOffset;
			  }
			  result.MqOP(cell);
			}
		  }
		  if (adoptOther)
		  {
			for (; ownCell != null; ownCell = ownCell.ShGg())
			{
			  Segment segment = (Segment) ownCell.AhGX;
			  segment.min = segment.min + (this.xOffset - other.xOffset);
			  segment.value = segment.value + (this.yOffset - other.yOffset);
			}
		  }
		  // This graph's cells follow the moved ones, and the combined list becomes the new
		  // segments.
		  result.sqOo(ownList);
		  this.segments = result;
		  this.xOffset = targetXOffset;
		  this.yOffset = targetYOffset;
		  return;
		}

		// the graphs overlap: take over the leading part and set up the working segments
		Segment own;
		Segment foreign;
		// Starts within 0.001 of each other count as one common start, so both working lines begin
		// at minX.
		if (equal(minX, otherMinX))
		{
		  own = Segment.create(minX, this.cellValue(ownCell), this.cellSlope(ownCell));
		  foreign = Segment.create(minX, other.cellValue(otherCell), other.cellSlope(otherCell));
		}
		else if (minX < otherMinX)
		{
		  // Walks from the front when otherMinX is closer to minX than to maxX, and from the back
		  // otherwise; with adoption only the front walk is used, because it re-frames each cell
		  // it moves.
		  if (adoptOther || Math.Abs(minX - otherMinX) < Math.Abs(maxX - otherMinX))
		  {
			// move the leading segments of this graph from the front
			HhGx lastOwnCell;
			do
			{
			  HhGx moved = ownCell;
			  if (adoptOther)
			  {
				Segment segment = (Segment) moved.AhGX;
				segment.min = segment.min + (this.xOffset - other.xOffset);
				segment.value = segment.value + (this.yOffset - other.yOffset);
			  }
			  ownCell = ownCell.ShGg();
			  ownList.WqOM(moved);
			  result.MqOP(moved);
			  // The loop stops at ownList's last cell, so the terminal is never moved into result.
			  lastOwnCell = ownList.TqOI;
			}
			while (ownCell != lastOwnCell && this.cellMin(ownCell) < otherMinX);

			HhGx lastCell = result.TqOI;
			// The last moved cell is read with the offsets of the frame it is now stored in.
			double startValue = adoptOther ? other.getValue(lastCell, otherMinX) : this.getValue(lastCell, otherMinX);
			own = Segment.create(otherMinX, startValue, this.cellSlope(lastCell));
		  }
		  else
		  {
			// take all segments and move the overlapping ones back from the end
			result.sqOo(ownList);
			ownCell = result.TqOI;
			HhGx moved = ownCell;
			ownCell = ownCell.dhG5();
			result.WqOM(moved);
			ownList.FqOj(moved);
			HhGx firstCell = result.kqOD;
			while (ownCell != firstCell && this.cellMin(ownCell) >= otherMinX)
			{
			  moved = ownCell;
			  ownCell = ownCell.dhG5();
			  result.WqOM(moved);
			  ownList.FqOj(moved);
			}
			// ownCell now points at the first cell left in ownList, which starts at or after
			// otherMinX.
			ownCell = moved;
			HhGx lastCell = result.TqOI;
			own = Segment.create(otherMinX, this.getValue(lastCell, otherMinX), this.cellSlope(lastCell));
		  }
		  foreign = Segment.create(other.cellMin(otherCell), other.cellValue(otherCell), other.cellSlope(otherCell));
		}
		else
		{
		  // take over the leading segments of the other graph
		  HhGx lastOtherCell = otherList.TqOI;
		  // The other graph's terminal is never taken, because the loop stops at lastOtherCell.
		  while (otherCell != lastOtherCell && other.cellMin(otherCell) < minX)
		  {
			HhGx cell = otherCell;
			otherCell = otherCell.ShGg();
			if (!consumeOther)
			{
			  Segment copy = Segment.create(other.cellMin(cell) - targetXOffset, other.cellValue(cell) - targetYOffset, other.cellSlope(cell));
			  copy.cell = result.XqOG(copy);
			}
			else
			{
			  otherList.WqOM(cell);
			  if (!adoptOther)
			  {
				Segment segment = (Segment) cell.AhGX;
				segment.value = other.cellValue(cell) - this.yOffset;
				segment.min = other.cellMin(cell) - this.xOffset;
			  }
			  result.MqOP(cell);
			}
		  }
		  Segment previous = (Segment) result.TqOI.AhGX;
		  own = Segment.create(minX, this.getValue(ownCell, minX), this.cellSlope(ownCell));
		  // previous is stored in the target frame in every branch, which is why target offsets
		  // are taken away before evaluating and added back after.
		  foreign = Segment.create(minX, previous.getValue(minX - targetXOffset) + targetYOffset, this.getSegmentSlope(previous));
		}

		// own and foreign hold absolute lines that persist across iterations and are reloaded only
		// when a new cell of their graph starts at x.
		double next = Math.Max(minX, otherMinX);
		while (ownCell != null && otherCell != null)
		{
		  double x = next;
		  HhGx freeCell = null;
		  bool detached = false;

		  double ownStart = this.cellMin(ownCell);
		  // A cell starting at x replaces own's line and is detached so it can be reused for the
		  // result.
		  if (ownStart != x)
		  {
			next = ownStart;
		  }
		  else
		  {
			own.min = x;
			own.value = this.cellValue(ownCell);
			own.slope = this.cellSlope(ownCell);
			freeCell = ownCell;
			ownCell = ownCell.ShGg();
			ownList.WqOM(freeCell);
			detached = true;
			if (ownCell != null)
			{
			  next = this.cellMin(ownCell);
			}
			else
			{
			  // Once this graph is exhausted, own holds the neutral value so foreign wins
			  // everywhere after x.
			  own.value = neutral;
			  next = double.MaxValue;
			}
		  }

		  double otherStart = other.cellMin(otherCell);
		  if (otherStart != x)
		  {
			next = Math.Min(next, otherStart);
		  }
		  else
		  {
			foreign.min = x;
			foreign.value = other.cellValue(otherCell);
			foreign.slope = other.cellSlope(otherCell);
			// Only one cell can be reused per step, so when own already freed a cell, other's cell
			// is simply skipped or removed.
			if (freeCell != null)
			{
			  HhGx cell = otherCell;
			  otherCell = otherCell.ShGg();
			  if (consumeOther)
			  {
				otherList.WqOM(cell);
			  }
			}
			else
			{
			  // Other's cell is reused only when other is consumed; otherwise detached stays false
			  // and a new segment is created below.
			  freeCell = otherCell;
			  otherCell = otherCell.ShGg();
			  if (consumeOther)
			  {
				otherList.WqOM(freeCell);
				detached = true;
			  }
			}
			if (otherCell != null)
			{
			  next = Math.Min(next, other.cellMin(otherCell));
			}
			else
			{
			  foreign.value = neutral;
			  foreign.slope = 0;
			}
		  }

		  // Both graphs end at x, so a terminal cell with the neutral value closes the result, and
		  // the loop exits because ownCell is null.
		  if (next == double.MaxValue && maxX != double.MaxValue)
		  {
			// both graphs end here, so only the terminating segment is added
			Segment segment = (Segment) freeCell.AhGX;
			if (!detached)
			{
			  Segment copy = Segment.create(segment.min, segment.value, segment.slope);
			  copy.cell = result.XqOG(copy);
			}
			else
			{
			  segment.min = x - targetXOffset;
			  segment.value = neutral - targetYOffset;
			  segment.slope = 0;
			  result.MqOP(freeCell);
			}
			continue;
		  }

		  double ownValueAtStart = own.getValue(x);
		  double otherValueAtStart = foreign.getValue(x);
		  double ownValueAtEnd = own.getValue(next);
		  double otherValueAtEnd = foreign.getValue(next);
		  bool ownAtStart = maximum ? ownValueAtStart >= otherValueAtStart : ownValueAtStart <= otherValueAtStart;
		  bool ownAtEnd = maximum ? ownValueAtEnd >= otherValueAtEnd : ownValueAtEnd <= otherValueAtEnd;

		  bool ownWins;
		  // E.g. for a maximum of own value 0, slope 1 and foreign value 5, slope 0 on 0..10,
		  // foreign wins at 0 and own at 10, so the crossing at 5 becomes next; foreign takes 0..5
		  // and own wins the following step.
		  if (ownAtStart == ownAtEnd)
		  {
			ownWins = ownAtStart;
		  }
		  else if (equal(ownValueAtStart, otherValueAtStart))
		  {
			ownWins = ownAtEnd;
		  }
		  else if (equal(ownValueAtEnd, otherValueAtEnd))
		  {
			ownWins = ownAtStart;
		  }
		  else
		  {
			// the segments cross, so the next breaking point is the intersection
			fhpl crossing = intersection(own, foreign);
			// The crossing only shortens the step if it lies after x; horizontal lines can report
			// a crossing at or before x.
			if (crossing.X > x)
			{
			  next = crossing.X;
			}
			ownWins = ownAtStart;
		  }

		  double slope = ownWins ? own.slope : foreign.slope;
		  double value = ownWins ? ownValueAtStart : otherValueAtStart;

		  // Compares in absolute coordinates, because the last result segment is stored in the
		  // target frame.
		  Segment last = !result.kqOp() ? (Segment) result.AqOs : null;
		  if (last != null && last.slope == slope && equal(last.getValue(x - targetXOffset) + targetYOffset, value))
		  {
			// the last segment simply continues
			continue;
		  }
		  // A detached cell is reused for the result instead of allocating a new segment.
		  if (freeCell != null && detached)
		  {
			Segment segment = (Segment) freeCell.AhGX;
			segment.min = x - targetXOffset;
			segment.value = value - targetYOffset;
			segment.slope = slope;
			result.MqOP(freeCell);
		  }
		  else
		  {
			Segment newSegment = Segment.create(x - targetXOffset, value - targetYOffset, slope);
			newSegment.cell = result.XqOG(newSegment);
		  }
		}

		// append what is left over
		if (ownCell != null)
		{
		  if (adoptOther)
		  {
			while (ownCell != null)
			{
			  Segment segment = (Segment) ownCell.AhGX;
			  segment.min = segment.min + (this.xOffset - other.xOffset);
			  segment.value = segment.value + (this.yOffset - other.yOffset);
			  HhGx cell = ownCell;
			  ownCell = ownCell.ShGg();
			  ownList.WqOM(cell);
			  result.MqOP(cell);
			}
		  }
		  else
		  {
			result.sqOo(ownList);
		  }
		}
		while (otherCell != null)
		{
		  HhGx cell = otherCell;
		  otherCell = otherCell.ShGg();
		  if (!consumeOther)
		  {
			Segment copy = Segment.create(other.cellMin(cell) - targetXOffset, other.cellValue(cell) - targetYOffset, other.cellSlope(cell));
			copy.cell = result.XqOG(copy);
		  }
		  else
		  {
			otherList.WqOM(cell);
			if (!adoptOther)
			{
			  Segment segment = (Segment) cell.AhGX;
			  // Converts other's stored coordinates into this graph's frame by the difference of
			  // the offsets.
			  segment.min = segment.min + (other.xOffset - this.xOffset);
			  segment.value = segment.value + (other.yOffset - this.yOffset);
			}
			result.MqOP(cell);
		  }
		}
		if (adoptOther)
		{
		  this.xOffset = other.xOffset;
		  this.yOffset = other.yOffset;
		}
		this.segments = result;
	  }

	  private static bool equal(double a, double b)
	  {
		// Absolute tolerance of 0.001, so 1.0005 and 1.0 count as equal.
		return Math.Abs(a - b) < 0.001;
	  }

	  private double cellValue([NotNull] HhGx cell)
	  {
		// The cell helpers read with this graph's offsets, so they must be called on the graph
		// whose list holds the cell.
		return this.getSegmentValue((Segment) cell.AhGX);
	  }

	  private double cellMin([NotNull] HhGx cell)
	  {
		return this.getSegmentMin((Segment) cell.AhGX);
	  }

	  private double cellSlope([NotNull] HhGx cell)
	  {
		return this.getSegmentSlope((Segment) cell.AhGX);
	  }

	  private double cellMax([NotNull] HhGx cell)
	  {
		// The terminal cell has no successor and therefore no right end.
		if (cell.ShGg() == null)
		{
		  throw new System.ArgumentException("Cell is unbound!");
		}
		return ((Segment) cell.ShGg().AhGX).min + this.xOffset;
	  }

	  [CanBeNull]
	  private HhGx getCell(double x)
	  {
		// Returns the cell whose interval holds x, null outside the domain, and the terminal at
		// exactly the right end.
		HhGx cell = this.segments.kqOD;
		double min = ((Segment) cell.AhGX).min;
		double max = ((Segment) this.segments.AqOs).min;
		x -= this.xOffset;
		if (x < min || x > max)
		{
		  return null;
		}
		if (x == max)
		{
		  // we are right at the end
		  return this.segments.TqOI;
		}
		// find the right segment for x
		double nextMin = ((Segment) cell.ShGg().AhGX).min;
		// At a breakpoint the segment starting there is chosen, e.g. with starts 0, 5 and terminal
		// 10, x = 5 returns the cell at 5; the walk never passes the terminal because x is below
		// max here.
		while (x >= nextMin)
		{
		  // move on..
		  cell = cell.ShGg();
		  nextMin = ((Segment) cell.ShGg().AhGX).min;
		}
		return cell;
	  }

	  public virtual double getSegmentValue([NotNull] Segment s)
	  {
		// Converts a stored segment to absolute coordinates; the slope needs no conversion.
		return this.yOffset + s.value;
	  }

	  public virtual double getSegmentMin([NotNull] Segment s)
	  {
		return s.min + this.xOffset;
	  }

	  public virtual double getSegmentSlope([NotNull] Segment s)
	  {
		return s.slope;
	  }

	  /// <summary>
	  /// This method gets the segment intersecting x
	  /// </summary>
	  /// <param name="x"> the horizontal coordinate to find the segment for </param>
	  /// <returns> the segment that intersects the vertical line x or null if there is no such segment </returns>
	  [CanBeNull]
	  public virtual Segment getSegment(double x)
	  {
		HhGx cell = this.getCell(x);
		if (cell == null)
		{
		  return null;
		}
		return (Segment) cell.AhGX;
	  }

	  public virtual double getSegmentMax([NotNull] Segment s)
	  {
		// The right end is the next cell's start, which the terminal does not have.
		if (s.cell.ShGg() == null)
		{
		  throw new System.ArgumentException("Segment is unbound!");
		}
		return ((Segment) s.cell.ShGg().AhGX).min + this.xOffset;
	  }

	  [CanBeNull]
	  public virtual Segment getFirstSegment()
	  {
		HhGx cell = this.segments.kqOD;
		if (cell == null)
		{
		  return null;
		}
		return (Segment) cell.AhGX;
	  }

	  [CanBeNull]
	  public virtual Segment getLastSegment()
	  {
		// The cell before the terminal holds the last real segment.
		return (Segment) this.segments.TqOI.dhG5().AhGX;
	  }

	  [CanBeNull]
	  public virtual Segment getPreviousSegment([NotNull] Segment s)
	  {
		if (s.cell.dhG5() != null)
		{
		  return (Segment) s.cell.dhG5().AhGX;
		}
		return null;
	  }

	  [CanBeNull]
	  public virtual Segment getNextSegment([NotNull] Segment s)
	  {
		// Returns null for the last real segment, so the terminal is never handed out.
		if ((object) s.cell.ShGg() != (object) this.segments.TqOI)
		{
		  return (Segment) s.cell.ShGg().AhGX;
		}
		return null;
	  }

	  /// <summary>
	  /// Gets the maximum value of the piecewise linear function between the horizontal coordinates <tt>from</tt> and <tt>to</tt>.
	  /// </summary>
	  /// <param name="from"> the left border of the range </param>
	  /// <param name="to"> the right border of the range </param>
	  /// <returns> the maximum value of the piecewise linear function between the horizontal coordinates <tt>from</tt> and <tt>to</tt> </returns>
	  public virtual double getMaximum(double from, double to)
	  {
		// Clips the range to the domain and takes the value at the start, the start and end values
		// of each segment lying fully inside, and the value at end; a line has its extremes at its
		// ends. E.g. value 0, slope 2 on 0..5 and value 10, slope -1 on 5..10 give 10 for 2..8.
		double minX = this.MinX;
		double maxX = this.MaxX;
		// An empty domain or range yields double.MinValue, which never wins a maximum.
		if (maxX <= minX || to <= from)
		{
		  return double.MinValue;
		}
		double start = Math.Max(minX, from);
		double end = Math.Min(maxX, to);
		if (start >= end)
		{
		  return double.MinValue;
		}

		Segment cur = minX < from ? this.getSegment(start) : this.getFirstSegment();
		double result = cur.getValue(start - this.xOffset) + this.yOffset;
		double segmentEnd = this.getSegmentMax(cur);
		if (segmentEnd < end)
		{
		  cur = this.getNextSegment(cur);
		}
		while (segmentEnd < end && (object) cur != this.segments.AqOs)
		{
		  result = Math.Max(result, this.getSegmentValue(cur));
		  result = Math.Max(result, this.getValue(cur, this.getSegmentMax(cur)));
		  segmentEnd = this.getSegmentMax(cur);
		  if (segmentEnd >= end)
		  {
			break;
		  }
		  cur = this.getNextSegment(cur);
		}
		result = Math.Max(result, cur.getValue(end - this.xOffset) + this.yOffset);
		return result;
	  }

	  /// <summary>
	  /// Gets the minimum value of the piecewise linear function between the horizontal coordinates <tt>from</tt> and <tt>to</tt>.
	  /// </summary>
	  /// <param name="from"> the left border of the range </param>
	  /// <param name="to"> the right border of the range </param>
	  /// <returns> the minimum value of the piecewise linear function between the horizontal coordinates <tt>from</tt> and <tt>to</tt> </returns>
	  public virtual double getMinimum(double from, double to)
	  {
		// Mirrors getMaximum with Math.Min; empty ranges yield double.MaxValue.
		double minX = this.MinX;
		double maxX = this.MaxX;
		if (maxX <= minX || to <= from)
		{
		  return double.MaxValue;
		}
		double start = Math.Max(minX, from);
		double end = Math.Min(maxX, to);
		if (start >= end)
		{
		  return double.MaxValue;
		}

		Segment cur = minX < from ? this.getSegment(start) : this.getFirstSegment();
		double result = cur.getValue(start - this.xOffset) + this.yOffset;
		double segmentEnd = this.getSegmentMax(cur);
		if (segmentEnd < end)
		{
		  cur = this.getNextSegment(cur);
		}
		while (segmentEnd < end && (object) cur != this.segments.AqOs)
		{
		  result = Math.Min(result, this.getSegmentValue(cur));
		  result = Math.Min(result, this.getValue(cur, this.getSegmentMax(cur)));
		  segmentEnd = this.getSegmentMax(cur);
		  if (segmentEnd >= end)
		  {
			break;
		  }
		  cur = this.getNextSegment(cur);
		}
		result = Math.Min(result, cur.getValue(end - this.xOffset) + this.yOffset);
		return result;
	  }

	  /// <summary>
	  /// Gets the smallest vertical distance from this function to the greater function within the range
	  /// where both are defined.
	  /// </summary>
	  public virtual double getMinimumDistance([NotNull] PiecewiseLinearGraph greater)
	  {
		double thisMinX = this.MinX;
		double otherMinX = greater.MinX;
		double thisMaxX = this.MaxX;
		double otherMaxX = greater.MaxX;

		// A single-point graph lying within the other's domain gives the difference at that point;
		// any other degenerate case yields double.MaxValue.
		if (thisMaxX <= thisMinX || otherMaxX <= otherMinX)
		{
		  // at least one of the functions is degenerated
		  if (thisMinX == thisMaxX && otherMinX <= thisMinX && otherMaxX >= thisMaxX)
		  {
			return greater.getValue(thisMinX) - this.getValue(thisMinX);
		  }
		  if (otherMinX == otherMaxX && thisMinX <= otherMinX && thisMaxX >= otherMaxX)
		  {
			return greater.getValue(otherMinX) - this.getValue(otherMinX);
		  }
		  return double.MaxValue;
		}

		double start = Math.Max(thisMinX, otherMinX);
		double end = Math.Min(thisMaxX, otherMaxX);
		if (start >= end)
		{
		  return double.MaxValue;
		}

		double x = start;
		Segment thisCur;
		Segment otherCur;
		if (thisMinX == otherMinX)
		{
		  thisCur = this.getFirstSegment();
		  otherCur = greater.getFirstSegment();
		}
		else if (thisMinX < otherMinX)
		{
		  thisCur = this.getSegment(x);
		  otherCur = greater.getFirstSegment();
		}
		else
		{
		  thisCur = this.getFirstSegment();
		  otherCur = greater.getSegment(x);
		}

		double minDifference = double.MaxValue;
		// The difference of two lines is linear between breakpoints, so evaluating at every
		// breakpoint of either graph finds the minimum; the graph whose current segment ends first
		// advances.
		while (x < end)
		{
		  minDifference = Math.Min(minDifference, greater.getValue(otherCur, x) - this.getValue(thisCur, x));
		  if (greater.getSegmentMax(otherCur) < this.getSegmentMax(thisCur))
		  {
			x = greater.getSegmentMax(otherCur);
			minDifference = Math.Min(minDifference, greater.getValue(otherCur, x) - this.getValue(thisCur, x));
			if (x < end)
			{
			  otherCur = greater.getNextSegment(otherCur);
			}
		  }
		  else
		  {
			x = this.getSegmentMax(thisCur);
			minDifference = Math.Min(minDifference, greater.getValue(otherCur, x) - this.getValue(thisCur, x));
			if (x < end)
			{
			  thisCur = this.getNextSegment(thisCur);
			}
		  }
		}
		minDifference = Math.Min(minDifference, greater.getValue(otherCur, x) - this.getValue(thisCur, x));
		return minDifference;
	  }

	  [NotNull]
	  public override string ToString()
	  {
		// Walks only real segments, because getNextSegment returns null before the terminal.
		StringBuilder buffer = new StringBuilder(this.segments.Count * 20);
		Segment cur = (Segment) this.segments.HqOL;
		while (cur != null)
		{
		  buffer.Append("Segment [").Append(cur.min + this.xOffset).Append(" - ").Append(cur.Max + this.xOffset).Append("], value=").Append(cur.value + this.yOffset).Append(", slope=").Append(cur.slope);
		  cur = this.getNextSegment(cur);
		}
		return buffer.ToString();
	  }

	  private static double getExtremeValue([NotNull] Segment s, bool maximum)
	  {
		// A rising segment peaks and a falling one bottoms out at its right end, otherwise at its
		// start; values are in the stored frame.
		if (s.slope != 0 && maximum == (s.slope > 0))
		{
		  return s.getValue(s.Max);
		}
		return s.value;
	  }

	  [NotNull]
	  private static qqOh mergeEvents([NotNull] qqOh first, [NotNull] qqOh second)
	  {
		// Merges two lists sorted by position; on equal positions the first list's event is taken
		// first.
		qqOh result = new qqOh();
		while (!first.kqOp() && !second.kqOp())
		{
		  SweepEvent left = (SweepEvent) first.HqOL;
		  SweepEvent right = (SweepEvent) second.HqOL;
		  if (left.position <= right.position)
		  {
			result.Add(first.WqO9());
		  }
		  else
		  {
			result.Add(second.WqO9());
		  }
		}
		if (!first.kqOp())
		{
		  result.sqOo(first);
		}
		else if (!second.kqOp())
		{
		  result.sqOo(second);
		}
		return result;
	  }

	  /// <summary>
	  /// Replaces this function by a step function. Each segment is widened by the given extensions and
	  /// contributes its extreme value; overlapping contributions are combined by maximum or minimum.
	  /// </summary>
	  public virtual void computeEnvelope(double leftExtension, double rightExtension, bool maximum)
	  {
		// Works in stored coordinates throughout, so the offsets remain valid for the new cells.
		qqOh starts = new qqOh();
		qqOh ends = new qqOh();
		HhGx cell = this.segments.kqOD;
		while (cell != null && cell.ShGg() != null)
		{
		  Segment segment = (Segment) cell.AhGX;
		  ValueEntry entry = new ValueEntry(getExtremeValue(segment, maximum));
		  // The sentinel bounds double.MinValue and double.MaxValue are kept unextended so
		  // unbounded ends stay at the sentinels.
		  double start = segment.min == double.MinValue || segment.min == double.MaxValue ? segment.min : segment.min - leftExtension;
		  starts.Add(new SweepEvent(start, 0, entry));
		  double segmentMax = segment.Max;
		  double end = segmentMax == double.MaxValue ? segmentMax : segmentMax + rightExtension;
		  ends.Add(new SweepEvent(end, 1, entry));
		  cell = cell.ShGg();
		}

		// Both lists are already sorted because segment starts and ends increase along the list.
		qqOh events = mergeEvents(starts, ends);
		ActiveValues active = new ActiveValues(maximum);
		double position = ((SweepEvent) events.HqOL).position;
		Segment last = null;
		HhGx reusableCell = this.segments.kqOD;
		IIterator cursor = events.b();
		while (cursor.HasNext())
		{
		  SweepEvent current = (SweepEvent) cursor.Next();
		  // A new position closes the step since the previous one; the active set then reflects
		  // every event at the earlier position, so the order of events at one position does not
		  // matter.
		  if (position != current.position)
		  {
			double value = active.getCurrentValue();
			if (last == null || last.value != value)
			{
			  // Existing cells are overwritten from the front and new ones appended only when they
			  // run out. E.g. a maximum of value 1 on 0..5 and 3 on 5..10, each widened by 1,
			  // gives steps -1:1 and 4:3 with a terminal at 11.
			  if (reusableCell != null)
			  {
				last = (Segment) reusableCell.AhGX;
				last.min = position;
				last.value = value;
				last.slope = 0;
				reusableCell = reusableCell.ShGg();
			  }
			  else
			  {
				last = new Segment(position, value, 0);
				last.cell = this.segments.XqOG(last);
			  }
			}
			position = current.position;
		  }
		  if (current.isStart())
		  {
			active.add(current.entry);
		  }
		  else
		  {
			// With no active entry, getCurrentValue yields the neutral bound.
			active.remove(current.entry);
		  }
		}

		// remove the cells that were not reused
		while (last != null && last.cell.ShGg() != null)
		{
		  this.segments.WqOM(last.cell.ShGg());
		}
		// The last event position becomes the right end of the envelope.
		Segment terminal = new Segment(position, 0, 0);
		terminal.cell = this.segments.XqOG(terminal);
	  }

	  /// <summary>
	  /// Keeps the cell it occupies in ActiveValues, so removal needs no search.
	  /// </summary>
	  private class ValueEntry
	  {
		internal readonly double value;
		internal HhGx cell;

		internal ValueEntry(double value)
		{
		  this.value = value;
		}
	  }

	  /// <summary>
	  /// type 0 marks a start event and 1 an end event; ordering uses the position alone.
	  /// </summary>
	  private class SweepEvent : System.IComparable
	  {
		internal readonly double position;
		private readonly sbyte type;
		internal readonly PiecewiseLinearGraph.ValueEntry entry;

		internal SweepEvent(double position, sbyte type, PiecewiseLinearGraph.ValueEntry entry)
		{
		  this.position = position;
		  this.type = type;
		  this.entry = entry;
		}

		internal virtual bool isStart()
		{
		  return this.type == 0;
		}

		public virtual int CompareTo(object other)
		{
		  return aA0I.uA6H(this.position, ((PiecewiseLinearGraph.SweepEvent) other).position);
		}
	  }

	  /// <summary>
	  /// Holds the extreme values of all segments whose widened range covers the current sweep
	  /// position.
	  /// </summary>
	  private class ActiveValues
	  {
		private readonly qqOh entries;
		private readonly bool maximum;

		internal ActiveValues(bool maximum)
		{
		  this.entries = new qqOh();
		  this.maximum = maximum;
		}

		internal virtual void add(PiecewiseLinearGraph.ValueEntry entry)
		{
		  entry.cell = this.entries.XqOG(entry);
		}

		internal virtual void remove(PiecewiseLinearGraph.ValueEntry entry)
		{
		  this.entries.WqOM(entry.cell);
		}

		internal virtual double getCurrentValue()
		{
		  // Scans every active entry on each call; an empty set gives double.MinValue for a
		  // maximum and double.MaxValue for a minimum.
		  double result = this.maximum ? double.MinValue : double.MaxValue;
		  for (HhGx cell = this.entries.kqOD; cell != null; cell = cell.ShGg())
		  {
			PiecewiseLinearGraph.ValueEntry entry = (PiecewiseLinearGraph.ValueEntry) cell.AhGX;
			if (this.maximum ? entry.value > result : entry.value < result)
			{
			  result = entry.value;
			}
		  }
		  return result;
		}
	  }

	  /// <summary>
	  /// One linear piece stored relative to the owning graph's offsets: value is the height at
	  /// min, and the right end is the next cell's min.
	  /// </summary>
	  public class Segment
	  {
		/// <summary>
		/// Without this cell link, Max, getPrevious and getNext could not find the neighbouring
		/// segments.
		/// </summary>
		internal HhGx cell;
		internal double value;
		internal double min;
		internal double slope;

		internal Segment(double min, double value, double slope)
		{
		  this.min = min;
		  this.value = value;
		  this.slope = slope;
		}

		[NotNull]
		internal static PiecewiseLinearGraph.Segment create(double min, double value, double slope)
		{
		  return new PiecewiseLinearGraph.Segment(min, value, slope);
		}

		public virtual double getValue(double x)
		{
		  // The shortcut returns exact values at the start and for flat segments, even when min is
		  // a sentinel like double.MinValue.
		  if (x == this.min || this.slope == 0)
		  {
			return this.value;
		  }
		  double delta = x - this.min;
		  return this.value + delta * this.slope;
		}

		public virtual double Max
		{
		  get
		  {
			// A cell without a successor, such as the terminal or a detached cell, reports
			// double.MaxValue.
			HhGx next = this.cell.ShGg();
			if (next == null)
			{
			  return double.MaxValue;
			}
			return ((PiecewiseLinearGraph.Segment) next.AhGX).min;
		  }
		}

		[CanBeNull]
		public PiecewiseLinearGraph.Segment getPrevious()
		{
		  if (this.cell.dhG5() != null)
		  {
			return (PiecewiseLinearGraph.Segment) this.cell.dhG5().AhGX;
		  }
		  return null;
		}

		[CanBeNull]
		public PiecewiseLinearGraph.Segment getNext()
		{
		  // Returns null when the next cell is the terminal, so only real segments come back.
		  if (this.cell.ShGg() != null && this.cell.ShGg().ShGg() != null)
		  {
			return (PiecewiseLinearGraph.Segment) this.cell.ShGg().AhGX;
		  }
		  return null;
		}

		[NotNull]
		public override string ToString()
		{
		  return "Segment [" + this.min + " - " + this.Max + "], value=" + this.value + ", slope=" + this.slope;
		}
	  }
	}

}
