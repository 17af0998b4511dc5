/*
 * Represents a piecewise linear function of one variable as a doubly linked list of segments. Each
 * segment stores its start position, the value there and a slope, and ends where the following
 * segment starts. A final terminator segment marks the upper end of the domain. Stored positions
 * and values are relative to two offsets, so shifting the whole function takes constant time and
 * every read adds the offsets back. Callers build a function, edit it with SetSegment, the shift
 * methods or ShiftSegments, and combine two functions through Merge. They can also query values,
 * extremes over a range and the smallest gap to another function; in the list, Previous() steps
 * toward higher positions and Next() toward lower ones.
 */
namespace zaldaNia.jalsaTro.Algorithms.Geometry
{
    /// <summary>
    /// Every constructor leaves at least two cells in the list: a real segment at the domain start
    /// and the terminator at the domain end. First, Last, FirstCell and LastCell are read without
    /// checks on that basis.
    /// </summary>
    public class PiecewiseLinearFunction
    {
        private const double Epsilon = 0.001d;
        /// <summary>
        /// Added to every stored value when read; ShiftValues changes only this, so stored segment
        /// values are relative to it.
        /// </summary>
        private double valueOffset;
        /// <summary>
        /// Ordered by position from FirstCell at the domain start to LastCell, the terminator at
        /// the domain end; each Segment keeps its own node in Cell so neighbours can be reached
        /// from the segment itself.
        /// </summary>
        private DoublyLinkedList segments;
        /// <summary>
        /// Added to every stored position when read; methods that take a caller position subtract
        /// it before comparing with stored segment positions.
        /// </summary>
        private double positionOffset;

        /// <summary>
        /// A constant function over the whole double range, with the terminator at double.MaxValue.
        /// </summary>
        public PiecewiseLinearFunction( double value )
            : this( double.MinValue, double.MaxValue, value )
        { }

        /// <summary>
        /// A constant function on [min, max]: one flat segment at min and the terminator at max.
        /// min equal to max is allowed and gives an empty domain, for which MinValue and MaxValue
        /// both report double.MaxValue.
        /// </summary>
        public PiecewiseLinearFunction( double min, double max, double value )
        {
            if ( min > max )
                throw new System.ArgumentException( "min (" + min + ") must not be greater than max(" + max + ")" );

            segments = new DoublyLinkedList();
            Segment first = Segment.Create( min, value, 0.0 );
            first.Cell = segments.AddFirst( first );
            // The terminator holds 0 and a flat slope here; its Position marks where the real
            // segment before it ends.
            Segment end = Segment.Create( max, 0.0, 0.0 );
            end.Cell = segments.AddLast( end );
        }

        /// <summary>
        /// A single line through (min, valueAtMin) and (max, valueAtMax). Example: min 0, max 4 and
        /// values 2 and 10 give slope (10 − 2) / 4 = 2.
        /// </summary>
        public PiecewiseLinearFunction( double min, double max, double valueAtMin, double valueAtMax )
        {
            if ( min > max )
                throw new System.ArgumentException( "min (" + min + ") must not be greater than max(" + max + ")" );

            segments = new DoublyLinkedList();
            double slope;
            // A zero-width domain would divide by zero, so the slope is forced to 0.
            if ( min == max )
            {
                slope = 0.0;
            }
            else
            {
                slope = ( valueAtMax - valueAtMin ) / ( max - min );
            }
            Segment first = Segment.Create( min, valueAtMin, slope );
            first.Cell = segments.AddFirst( first );
            Segment end = Segment.Create( max, 0.0, 0.0 );
            end.Cell = segments.AddLast( end );
        }

        /// <summary>
        /// Builds a single-segment function from a start value and a slope, without the min ≤ max
        /// check of the public constructors; both offsets keep their default of 0.
        /// </summary>
        internal static PiecewiseLinearFunction Create( double min, double max, double value, double slope )
        {
            PiecewiseLinearFunction function = new PiecewiseLinearFunction();
            function.segments = new DoublyLinkedList();
            Segment first = Segment.Create( min, value, slope );
            first.Cell = function.segments.AddFirst( first );
            Segment end = Segment.Create( max, 0.0, 0.0 );
            end.Cell = function.segments.AddLast( end );
            return function;
        }

        /// <summary>
        /// Used by the internal factory and by Copy, which set segments themselves right after
        /// construction.
        /// </summary>
        private PiecewiseLinearFunction()
        { }

        /// <summary>
        /// Builds a new list with the offsets folded into the stored numbers, so the copy starts
        /// with zero offsets. negateOffsets mirrors positions, x becoming −x, and walks the source
        /// from its last real segment downward so the copy is again in ascending order.
        /// negateValues flips the sign of values. The source list and its offsets are not changed.
        /// </summary>
        public virtual PiecewiseLinearFunction Copy( bool negateValues, bool negateOffsets )
        {
            DoublyLinkedList list = new DoublyLinkedList();
            if ( negateOffsets )
            {
                // Starting at the cell before the terminator and walking with Next() visits the
                // real segments from the highest position down; each one's negated end becomes the
                // start of a mirrored segment.
                for ( LinkedNode cell = segments.LastCell.Next(); cell != null; cell = cell.Next() )
                {
                    Segment segment;
                    if ( negateValues )
                    {
                        segment = Segment.Create( -EndOfCell( cell ), -ValueOfCell( cell ), SlopeOfCell( cell ) );
                    }
                    else
                    {
                        segment = Segment.Create( -EndOfCell( cell ), ValueOfCell( cell ), -SlopeOfCell( cell ) );
                    }
                    segment.Cell = list.AddLast( segment );
                }
                // The source's start, mirrored, becomes the copy's end. Example: a source on [2,
                // 7] yields a copy on [−7, −2].
                Segment end = Segment.Create( -Min, 0.0, 0.0 );
                end.Cell = list.AddLast( end );
            }
            else
            {
                // This walk includes the terminator, so the copy keeps the same domain end.
                for ( LinkedNode cell = segments.FirstCell; cell != null; cell = cell.Previous() )
                {
                    Segment segment;
                    if ( negateValues )
                    {
                        segment = Segment.Create( PositionOfCell( cell ), -ValueOfCell( cell ), -SlopeOfCell( cell ) );
                    }
                    else
                    {
                        segment = Segment.Create( PositionOfCell( cell ), ValueOfCell( cell ), SlopeOfCell( cell ) );
                    }
                    segment.Cell = list.AddLast( segment );
                }
            }
            PiecewiseLinearFunction copy = new PiecewiseLinearFunction();
            // The copied numbers already include the source offsets, hence both offsets start at
            // 0.
            copy.positionOffset = 0.0;
            copy.valueOffset = 0.0;
            copy.segments = list;
            return copy;
        }

        /// <summary>
        /// Merges a temporary constant function on [min, max] into this one. consumeOther is true
        /// because the temporary is not used afterwards, so its cells may be moved into this list
        /// rather than copied.
        /// </summary>
        public virtual void TakeMaximumWith( double min, double max, double value )
        {
            Merge( new PiecewiseLinearFunction( min, max, value ), false, true );
        }

        /// <summary>
        /// Same pattern as TakeMaximumWith, differing only in the flag that tells Merge which of
        /// the two values to keep.
        /// </summary>
        public virtual void TakeMinimumWith( double min, double max, double value )
        {
            Merge( new PiecewiseLinearFunction( min, max, value ), true, true );
        }

        /// <summary>
        /// Shares the other function's list instead of copying it. Afterwards both objects refer to
        /// the same cells, so an in-place change through either one, such as SetSegment,
        /// ShiftSegments or a merge that moves cells, is seen by both; offset shifts stay separate.
        /// </summary>
        public virtual void CopyFrom( PiecewiseLinearFunction other )
        {
            segments = other.segments;
            positionOffset = other.positionOffset;
            valueOffset = other.valueOffset;
        }

        public virtual void SetValue( double min, double max, double value )
        {
            SetSegment( min, max, value, 0.0 );
        }

        /// <summary>
        /// Overwrites the function on [min, max] with the line starting at value with the given
        /// slope, and widens the domain when min is below Min or max is above Max. It finds the
        /// cell holding min and the cell holding max, inserts or edits cells at both ends, and may
        /// join with neighbours on the same line. It then unlinks every cell strictly between the
        /// two ends. The positions and the value are converted to stored coordinates before any
        /// cell is written.
        /// </summary>
        public virtual void SetSegment( double min, double max, double value, double slope )
        {
            if ( min > max )
                throw new System.ArgumentException( "min (" + min + ") must not be greater than max(" + max + ")" );

            LinkedNode startCell;
            LinkedNode endCell;
            // The new segment starts at or before the domain start, so no existing cell keeps a
            // part before it.
            if ( min <= Min )
            {
                // The new segment covers the whole domain, so the list is rebuilt from scratch
                // with zero offsets and the arguments are stored as given.
                if ( max >= Max )
                {
                    segments.Clear();
                    Segment first = Segment.Create( min, value, slope );
                    first.Cell = segments.AddFirst( first );
                    Segment end = Segment.Create( max, 0.0, 0.0 );
                    end.Cell = segments.AddLast( end );
                    valueOffset = positionOffset = 0.0;
                    return;
                }
                // A null startCell records that the new segment must become the new first cell.
                startCell = null;
                // CellAt takes a caller position, so it runs before max is converted to stored
                // coordinates.
                endCell = CellAt( max );
                max -= positionOffset;
                min -= positionOffset;
            }
            else
            {
                // The segment containing min; it keeps its part before min.
                startCell = CellAt( min );
                min -= positionOffset;
                if ( max >= Max )
                {
                    // max reaches past the domain end, so the terminator is the end cell and is
                    // later moved out to max.
                    endCell = segments.LastCell;
                    max -= positionOffset;
                }
                else
                {
                    // Walks forward from the cell after startCell to the first cell starting
                    // beyond max, then steps back one, so endCell is the cell whose span contains
                    // max. Example: cells at 0, 5 and 8, terminator at 10, min 2 and max 6:
                    // startCell is the cell at 0, the walk stops at 8 and endCell becomes 5. If
                    // the very next cell already starts beyond max, endCell equals startCell.
                    endCell = startCell.Previous();
                    max -= positionOffset;
                    while ( ( ( Segment )endCell.Info ).Position <= max )
                    {
                        endCell = endCell.Previous();
                    }
                    endCell = endCell.Next();
                }
            }
            // Stored values are relative to valueOffset.
            value -= valueOffset;

            if ( startCell == endCell )
            {
                // the new segment lies inside a single existing segment
                Segment segment = ( Segment )endCell.Info;
                // The tail continues the old line from max on: its start value is the old
                // segment's value at max, so the function is unchanged after max.
                Segment tail = Segment.Create( max, segment.ValueAt( max ), segment.Slope );
                tail.Cell = segments.InsertAfter( tail, segment.Cell );
                // If the old segment starts exactly at min it takes the new line itself. Otherwise
                // a head cell is inserted right after it; since the tail was inserted there first,
                // the order becomes old part, new part, tail.
                if ( segment.Position != min )
                {
                    Segment head = Segment.Create( min, value, slope );
                    head.Cell = segments.InsertAfter( head, segment.Cell );
                    return;
                }
                segment.Value = value;
                segment.Slope = slope;
                return;
            }

            // An existing cell starting exactly at min is overwritten; otherwise the new segment
            // goes right after the cell containing min, which then ends at min.
            if ( startCell != null )
            {
                Segment first = ( Segment )startCell.Info;
                if ( first.Position == min )
                {
                    first.Value = value;
                    first.Slope = slope;
                }
                else
                {
                    Segment inserted = Segment.Create( min, value, slope );
                    startCell = inserted.Cell = segments.InsertAfter( inserted, first.Cell );
                }
            }
            else
            {
                // min lies at or before Min, so the new segment becomes the first cell and extends
                // the domain down to min.
                Segment inserted = Segment.Create( min, value, slope );
                startCell = inserted.Cell = segments.AddFirst( inserted );
            }
            // endCell is moved to start at max with its value recomputed from its own line, so its
            // part after max is unchanged; when endCell is the terminator, this moves the domain
            // end out to max.
            if ( endCell != null )
            {
                Segment last = ( Segment )endCell.Info;
                // The value must be computed before Position changes, because ValueAt measures the
                // distance from the current Position.
                last.Value = last.ValueAt( max );
                last.Position = max;
            }

            // join with neighbours that continue the same line
            Segment beforeStart = startCell.Next() != null ? ( Segment )startCell.Next().Info : null;
            // beforeStart is the cell before startCell in position order. If it lies on the same
            // line, with the same slope and reaching startCell's value at startCell's start,
            // startCell steps back to it. The removal loop below then also unlinks the new cell,
            // and the earlier cell simply runs on.
            Segment startSegment = ( Segment )startCell.Info;
            if ( beforeStart != null
                 && beforeStart.Slope == startSegment.Slope
                 && beforeStart.ValueAt( startSegment.Position ) == startSegment.Value )
            {
                startCell = startCell.Next();
            }
            // Likewise at the end: if the cell just before endCell reaches endCell's start on the
            // same line, endCell advances one cell so the removal loop also unlinks the old
            // endCell. The terminator is excluded, so the domain end keeps its cell. Both joins
            // use exact equality, so values that differ only by rounding stay in separate cells.
            Segment beforeEnd = endCell != null && endCell.Next() != null ? ( Segment )endCell.Next().Info : null;
            Segment endSegment = endCell != null ? ( Segment )endCell.Info : null;
            if ( endCell != null
                 && endCell != segments.LastCell
                 && beforeEnd != null
                 && beforeEnd.Slope == endSegment.Slope
                 && beforeEnd.ValueAt( endSegment.Position ) == endSegment.Value )
            {
                endCell = endCell.Previous();
            }

            // remove the covered segments
            for ( startCell = startCell.Previous(); startCell != endCell; startCell = startCell.Previous() )
            {
                // Unlinks every cell strictly after startCell and before endCell; startCell and
                // endCell themselves stay in the list.
                segments.RemoveCell( startCell );
            }
        }

        /// <summary>
        /// Constant time: stored values are untouched and every read adds valueOffset.
        /// </summary>
        public virtual void ShiftValues( double delta )
        {
            valueOffset += delta;
        }

        /// <summary>
        /// Moves the whole function along the axis. Example: after ShiftPositions(3), a function on
        /// [0, 10] reports Min 3 and Max 13.
        /// </summary>
        public virtual void ShiftPositions( double delta )
        {
            positionOffset += delta;
        }

        public virtual double Min
        {
            // The start of the first cell in caller coordinates.
            get { return ( ( Segment )segments.First ).Position + positionOffset; }
        }

        public virtual double Max
        {
            // The start of the terminator, which is the domain end.
            get { return ( ( Segment )segments.Last ).Position + positionOffset; }
        }

        public virtual double MinValue
        {
            // Scans the whole domain through MinimumBetween.
            get { return MinimumBetween( Min, Max ); }
        }

        public virtual double MaxValue
        {
            get { return MaximumBetween( Min, Max ); }
        }

        public virtual double ValueAt( double pos )
        {
            // Looks up the cell whose span holds pos and evaluates its line; at exactly Max that
            // cell is the terminator.
            LinkedNode cell = CellAt( pos );
            return ValueAt( cell, pos );
        }

        public virtual double ValueAt( LinkedNode cell, double pos )
        {
            Segment segment = ( Segment )cell.Info;
            return ValueAt( segment, pos );
        }

        /// <summary>
        /// pos is a caller position and is converted to stored coordinates. It may lie up to 0.01
        /// outside the segment's span before the call throws, so a value at a shared boundary can
        /// be read from either neighbour. Example: a segment on [0, 5] accepts 5.005 but rejects
        /// 5.02.
        /// </summary>
        public virtual double ValueAt( Segment segment, double pos )
        {
            double tolerance = 0.01;
            pos -= positionOffset;
            if ( pos - tolerance > segment.End || pos + tolerance < segment.Position )
                throw new System.ArgumentException( pos + " is outside of " + segment );

            return segment.ValueAt( pos ) + valueOffset;
        }

        /// <summary>
        /// Copies whichever input has fewer cells and merges the other into that copy through
        /// ApplyMaximum, which copies the other's cells rather than moving them. On equal counts,
        /// other is the one copied.
        /// </summary>
        public virtual PiecewiseLinearFunction CreateMaximum( PiecewiseLinearFunction other )
        {
            if ( segments.Count < other.segments.Count )
            {
                PiecewiseLinearFunction result = Copy( false, false );
                result.ApplyMaximum( other );
                return result;
            }
            else
            {
                PiecewiseLinearFunction result = other.Copy( false, false );
                result.ApplyMaximum( this );
                return result;
            }
        }

        /// <summary>
        /// Same choice of which input to copy as CreateMaximum, merging through ApplyMinimum.
        /// </summary>
        public virtual PiecewiseLinearFunction CreateMinimum( PiecewiseLinearFunction other )
        {
            if ( segments.Count < other.segments.Count )
            {
                PiecewiseLinearFunction result = Copy( false, false );
                result.ApplyMinimum( other );
                return result;
            }
            else
            {
                PiecewiseLinearFunction result = other.Copy( false, false );
                result.ApplyMinimum( this );
                return result;
            }
        }

        /// <summary>
        /// Merges other into this list by copying its cells, since consumeOther is false, so the
        /// result keeps this function's offsets.
        /// </summary>
        public virtual void ApplyMaximum( PiecewiseLinearFunction other )
        {
            Merge( other, true, false );
        }

        /// <summary>
        /// Same as ApplyMaximum with the maximum flag set to false.
        /// </summary>
        public virtual void ApplyMinimum( PiecewiseLinearFunction other )
        {
            Merge( other, false, false );
        }

        /// <summary>
        /// Returns the crossing point of the two lines in the coordinates the segments hold. It
        /// returns null when they are parallel or, in the general case, when they move apart after
        /// the later of the two starts. Example: first starts at 0 with value 0 and slope 1, second
        /// at 2 with value 4 and slope −1. At start 2 the gap is 4 − 2 = 2 and the slope difference
        /// is 2, so they meet at x = 3, y = 3.
        /// </summary>
        private static Point2D Intersection( Segment first, Segment second )
        {
            if ( first.Slope == second.Slope )
            {
                return null;
            }
            // A flat first line meets the second where the second reaches first.Value. Example:
            // first flat at 5, second starting at 0 with value 1 and slope 2 gives x = 0 + (5 − 1)
            // / 2 = 2. This x may lie before either segment's start.
            if ( first.Slope == 0.0 )
            {
                double value = first.Value;
                double position = second.Position;
                double startValue = second.Value;
                double slope = second.Slope;
                double x = position + ( value - startValue ) / slope;
                return new Point2D( x, value );
            }
            if ( second.Slope == 0.0 )
            {
                double value = second.Value;
                double position = first.Position;
                double startValue = first.Value;
                double slope = first.Slope;
                double x = position + ( value - startValue ) / slope;
                return new Point2D( x, value );
            }
            // Both lines are compared from the later of the two starts, and the crossing is
            // measured from there.
            double start = System.Math.Max( first.Position, second.Position );
            double firstValue = first.ValueAt( start );
            double secondValue = second.ValueAt( start );
            double valueDiff = secondValue - firstValue;
            double slopeDiff = first.Slope - second.Slope;
            // Equal values at the later start mean the lines meet right there.
            if ( valueDiff == 0.0 )
                return new Point2D( start, firstValue );

            // A value gap and a slope difference of opposite sign, or a zero slope difference,
            // mean the gap does not close after start.
            if ( valueDiff * slopeDiff <= 0.0 )
                return null;

            double intersectionX = start + ( valueDiff / slopeDiff );
            return new Point2D( intersectionX, first.ValueAt( intersectionX ) );
        }

        /// <summary>
        /// Replaces this function with a combination of this and other over the union of both
        /// domains. On the overlap, each piece keeps the larger value when maximum is true and the
        /// smaller otherwise. A gap between disjoint domains is filled with boundValue. When
        /// consumeOther is true, other's cells are unlinked from its list and reused; otherwise
        /// they are copied. Stored numbers in the result are relative to positionShift and
        /// valueShift.
        /// </summary>
        private void Merge( PiecewiseLinearFunction other, bool maximum, bool consumeOther )
        {
            // Adopting other's offsets requires consuming, since only then are other's cells moved
            // as they are. It is chosen when this list is not longer than other's, so fewer cells
            // need rebasing.
            bool adoptOffsets = consumeOther && !( segments.Count > other.segments.Count );
            double positionShift = adoptOffsets ? other.positionOffset : positionOffset;
            double valueShift = adoptOffsets ? other.valueOffset : valueOffset;

            // Stands in for a function that has no value at a point. With maximum true it is
            // double.MinValue, so any real value beats it; otherwise it is double.MaxValue.
            double boundValue = maximum ? double.MinValue : double.MaxValue;

            // All four bounds are caller positions that include each function's offsets.
            double thisMin = Min;
            double otherMin = other.Min;
            double thisMax = Max;
            double otherMax = other.Max;

            DoublyLinkedList ownList = segments;
            DoublyLinkedList otherList = other.segments;
            LinkedNode ownCell = ownList.FirstCell;
            LinkedNode otherCell = otherList.FirstCell;

            // Receives the merged cells in ascending order. It replaces segments at the end,
            // except in the first disjoint case, which extends ownList in place.
            DoublyLinkedList result = new DoublyLinkedList();

            // Disjoint, with this before other: this function's terminator becomes a flat gap
            // segment at boundValue up to otherMin, and every cell of other follows, including its
            // terminator. Example with maximum true: this on [0, 2] and other on [5, 9] give one
            // function on [0, 9] that is double.MinValue on [2, 5).
            if ( thisMax < otherMin )
            {
                if ( adoptOffsets )
                {
                    // Rebasing from this function's offsets to other's: the real position is
                    // stored + positionOffset, so the new stored position is stored +
                    // positionOffset − other.positionOffset, and values likewise.
                    for ( ; ownCell != null; ownCell = ownCell.Previous() )
                    {
                        Segment segment = ( Segment )ownCell.Info;
                        segment.Position += positionOffset - other.positionOffset;
                        segment.Value += valueOffset - other.valueOffset;
                    }
                }
                ( ( Segment )ownList.Last ).Value = boundValue - valueShift;
                // otherCell is advanced before moved is unlinked, so the walk can continue past
                // it.
                while ( otherCell != null )
                {
                    LinkedNode moved = otherCell;
                    otherCell = otherCell.Previous();
                    if ( consumeOther )
                    {
                        otherList.RemoveCell( moved );

                        if ( !adoptOffsets )
                        {
                            Segment segment = ( Segment )moved.Info;

                            // When not adopting, kept cells must be relative to this function's
                            // offsets, so the real numbers are read through other and this
                            // function's offsets are subtracted.
                            segment.Value = other.ValueOfCell( moved ) - valueOffset;
                            segment.Position = other.PositionOfCell( moved ) - positionOffset;
                        }

                        ownList.AddLastCell( moved );
                    }
                    else
                    {
                        // A copy rebases other's real numbers onto the result's shifts.
                        Segment copy = Segment.Create( other.PositionOfCell( moved ) - positionShift, other.ValueOfCell( moved ) - valueShift, other.SlopeOfCell( moved ) );
                        copy.Cell = ownList.AddLast( copy );
                    }
                }
                // The list stays ownList; only the offsets may change.
                positionOffset = positionShift;
                valueOffset = valueShift;
                return;
            }
            // Disjoint, with other before this: other's cells go first into result, with other's
            // terminator becoming the flat gap segment up to thisMin, and this function's cells
            // follow.
            if ( otherMax < thisMin )
            {
                ( ( Segment )otherList.Last ).Value = boundValue - valueShift;
                while ( otherCell != null )
                {
                    LinkedNode moved = otherCell;
                    otherCell = otherCell.Previous();
                    // For other's terminator, the cell after which nothing follows, the gap value
                    // boundValue is used instead of its stored value.
                    double value = otherCell == null ? boundValue : other.ValueOfCell( moved );

                    if ( consumeOther )
                    {
                        otherList.RemoveCell( moved );

                        if ( !adoptOffsets )
                        {
                            Segment segment = ( Segment )moved.Info;

                            segment.Value = value - valueOffset;
                            segment.Position = other.PositionOfCell( moved ) - positionOffset;
                        }

                        result.AddLastCell( moved );
                    }
                    else
                    {
                        Segment copy = Segment.Create( other.PositionOfCell( moved ) - positionShift, value - valueShift, other.SlopeOfCell( moved ) );
                        copy.Cell = result.AddLast( copy );
                    }
                }
                if ( adoptOffsets )
                {
                    for ( ; ownCell != null; ownCell = ownCell.Previous() )
                    {
                        Segment segment = ( Segment )ownCell.Info;
                        segment.Position += positionOffset - other.positionOffset;
                        segment.Value += valueOffset - other.valueOffset;
                    }
                }
                result.AppendAll( ownList );
                segments = result;
                positionOffset = positionShift;
                valueOffset = valueShift;
                return;
            }

            // Overlapping domains: the part before the overlap is first moved into result.
            // ownSegment and otherSegment are then prepared as loose working copies of each
            // function's current line in caller coordinates, both placed at the overlap start.
            Segment ownSegment;
            Segment otherSegment;

            // Starts within 0.001 of each other count as equal, and both working lines begin at
            // thisMin.
            if ( AreEqual( thisMin, otherMin ) )
            {
                ownSegment = Segment.Create( thisMin, ValueOfCell( ownCell ), SlopeOfCell( ownCell ) );
                otherSegment = Segment.Create( thisMin, other.ValueOfCell( otherCell ), other.SlopeOfCell( otherCell ) );
            }
            else if ( thisMin < otherMin )
            {
                // This function starts first. If adopting, or if the overlap start is nearer
                // thisMin than thisMax, cells before otherMin are moved one at a time from the
                // front of ownList. Otherwise the whole list goes to result and the cells from
                // otherMin on are moved back from its end, which walks fewer cells. Example: this
                // on [0, 100] and other from 90 give 90 against 10, so the second way is taken.
                if ( adoptOffsets || System.Math.Abs( thisMin - otherMin ) < System.Math.Abs( thisMax - otherMin ) )
                {
                    // The first cell is moved without a test, because it starts before otherMin.
                    LinkedNode moved = ownCell;
                    if ( adoptOffsets )
                    {
                        Segment segment = ( Segment )moved.Info;
                        segment.Position += positionOffset - other.positionOffset;
                        segment.Value += valueOffset - other.valueOffset;
                    }
                    ownCell = ownCell.Previous();
                    ownList.RemoveCell( moved );
                    result.AddLastCell( moved );
                    LinkedNode ownLast = ownList.LastCell;
                    // Stops at the terminator or at the first cell starting at or after otherMin,
                    // which is left as ownCell.
                    while ( ownCell != ownLast && PositionOfCell( ownCell ) < otherMin )
                    {
                        moved = ownCell;
                        if ( adoptOffsets )
                        {
                            Segment segment = ( Segment )moved.Info;
                            segment.Position += positionOffset - other.positionOffset;
                            segment.Value += valueOffset - other.valueOffset;
                        }
                        ownCell = ownCell.Previous();
                        ownList.RemoveCell( moved );
                        result.AddLastCell( moved );
                    }
                    LinkedNode lastMoved = result.LastCell;
                    // The last moved cell still runs into the overlap, so ownSegment continues its
                    // line from otherMin. When adopting, that cell is already rebased to other's
                    // offsets, so other's ValueAt turns it back into a caller value.
                    ownSegment = Segment.Create( otherMin, adoptOffsets ? other.ValueAt( lastMoved, otherMin ) : ValueAt( lastMoved, otherMin ), SlopeOfCell( lastMoved ) );
                }
                else
                {
                    // The terminator is moved back without a test, then further cells while they
                    // start at or after otherMin; the first cell of result is not moved back.
                    // After the loop, ownCell is the last cell moved back, the first own cell at
                    // or after otherMin.
                    result.AppendAll( ownList );
                    ownCell = result.LastCell;
                    LinkedNode moved = ownCell;
                    ownCell = ownCell.Next();
                    result.RemoveCell( moved );
                    ownList.AddFirstCell( moved );
                    LinkedNode resultFirst = result.FirstCell;
                    while ( ownCell != resultFirst && PositionOfCell( ownCell ) >= otherMin )
                    {
                        moved = ownCell;
                        ownCell = ownCell.Next();
                        result.RemoveCell( moved );
                        ownList.AddFirstCell( moved );
                    }
                    ownCell = moved;
                    LinkedNode lastKept = result.LastCell;
                    ownSegment = Segment.Create( otherMin, ValueAt( lastKept, otherMin ), SlopeOfCell( lastKept ) );
                }
                // other's first cell starts exactly at otherMin, the overlap start.
                otherSegment = Segment.Create( other.PositionOfCell( otherCell ), other.ValueOfCell( otherCell ), other.SlopeOfCell( otherCell ) );
            }
            else
            {
                // other starts first: its cells before thisMin go to result, moved and rebased
                // when consuming and copied otherwise.
                LinkedNode otherLast = otherList.LastCell;
                while ( otherCell != otherLast && other.PositionOfCell( otherCell ) < thisMin )
                {
                    LinkedNode moved = otherCell;
                    otherCell = otherCell.Previous();
                    if ( consumeOther )
                    {
                        otherList.RemoveCell( moved );

                        if ( !adoptOffsets )
                        {
                            Segment segment = ( Segment )moved.Info;

                            segment.Value = other.ValueOfCell( moved ) - valueOffset;
                            segment.Position = other.PositionOfCell( moved ) - positionOffset;
                        }

                        result.AddLastCell( moved );
                    }
                    else
                    {
                        Segment copy = Segment.Create( other.PositionOfCell( moved ) - positionShift, other.ValueOfCell( moved ) - valueShift, other.SlopeOfCell( moved ) );
                        copy.Cell = result.AddLast( copy );
                    }
                }
                LinkedNode lastMovedCell = result.LastCell;
                Segment lastMoved = ( Segment )lastMovedCell.Info;
                ownSegment = Segment.Create( thisMin, ValueAt( ownCell, thisMin ), SlopeOfCell( ownCell ) );
                // otherSegment continues the last cell placed in result. That cell is stored
                // relative to the result's shifts, hence the conversion at thisMin.
                otherSegment = Segment.Create( thisMin, lastMoved.ValueAt( thisMin - positionShift ) + valueShift, GetSlope( lastMoved ) );
            }

            // position marks the end of the piece being decided. It starts at the overlap start,
            // and ownValue and otherValue hold both functions' values there.
            double position = System.Math.Max( thisMin, otherMin );
            double ownValue = ownSegment.ValueAt( position );
            double otherValue = otherSegment.ValueAt( position );

            // Each pass decides one piece [start, position). position is pulled down to the next
            // cell start of either function or to a crossing point, and the winning line for the
            // piece is appended unless it continues the result's last segment. The loop ends as
            // soon as either list runs out of cells.
            while ( ownCell != null && otherCell != null )
            {
                double start = position;
                LinkedNode reused = null;
                bool reusable = false;
                double ownStart = PositionOfCell( ownCell );
                // A cell of this function starts here: its line is loaded into ownSegment, and the
                // cell is unlinked and kept as reused so it can serve as the output cell. If it
                // was the terminator, this function has ended: its working line takes boundValue,
                // and position is pushed to double.MaxValue so other decides where the piece ends.
                if ( ownStart == start )
                {
                    ownSegment.Position = start;
                    ownSegment.Value = ValueOfCell( ownCell );
                    ownSegment.Slope = SlopeOfCell( ownCell );
                    reused = ownCell;
                    ownCell = ownCell.Previous();
                    ownList.RemoveCell( reused );
                    reusable = true;
                    if ( ownCell == null )
                    {
                        ownSegment.Value = boundValue;
                        position = double.MaxValue;
                    }
                    else
                    {
                        position = PositionOfCell( ownCell );
                    }
                    // Recomputed at start, because the loaded line differs from the previous one.
                    ownValue = ownSegment.ValueAt( start );
                }
                else
                {
                    // The current own line continues, and the piece ends no later than this
                    // function's next cell.
                    position = ownStart;
                }
                double otherStart = other.PositionOfCell( otherCell );
                // Same for other. Its cell is recycled only if no own cell was, and only when
                // consuming. Without consuming, the cell stays in other's list and reusable stays
                // false, so a new output cell is created. A cell of other loaded while an own cell
                // was recycled is dropped or skipped.
                if ( otherStart == start )
                {
                    otherSegment.Position = start;
                    otherSegment.Value = other.ValueOfCell( otherCell );
                    otherSegment.Slope = other.SlopeOfCell( otherCell );
                    if ( reused == null )
                    {
                        reused = otherCell;
                        otherCell = otherCell.Previous();
                        if ( consumeOther )
                        {
                            otherList.RemoveCell( reused );
                            reusable = true;
                        }
                    }
                    else
                    {
                        if ( consumeOther )
                        {
                            LinkedNode dropped = otherCell;
                            otherCell = otherCell.Previous();
                            otherList.RemoveCell( dropped );
                        }
                        else
                        {
                            otherCell = otherCell.Previous();
                        }
                    }
                    // other has ended: its working line is flat at boundValue from here on.
                    if ( otherCell == null )
                    {
                        otherSegment.Value = boundValue;
                        otherSegment.Slope = 0.0;
                    }
                    else
                    {
                        position = System.Math.Min( position, other.PositionOfCell( otherCell ) );
                    }
                    otherValue = otherSegment.ValueAt( start );
                }
                else
                {
                    position = System.Math.Min( position, otherStart );
                }
                // Both functions ended at this start, so the recycled terminator becomes the
                // result's terminator at start with the neutral value and a flat slope.
                if ( position == double.MaxValue && thisMax != double.MaxValue )
                {
                    // the last segment is reused for setting the end values
                    Segment end = ( Segment )reused.Info;
                    if ( reusable )
                    {
                        end.Position = start - positionShift;
                        end.Value = boundValue - valueShift;
                        end.Slope = 0.0;
                        result.AddLastCell( reused );
                    }
                    else
                    {
                        Segment copy = Segment.Create( end.Position, end.Value, end.Slope );
                        copy.Cell = result.AddLast( copy );
                    }
                }
                else
                {
                    // The values at the piece's start and end decide the winner; ties count for
                    // this function.
                    double previousOwnValue = ownValue;
                    double previousOtherValue = otherValue;
                    ownValue = ownSegment.ValueAt( position );
                    otherValue = otherSegment.ValueAt( position );

                    bool ownWinsAtStart = ( maximum && ( previousOwnValue >= previousOtherValue ) || ( !maximum && ( previousOwnValue <= previousOtherValue ) ) );
                    bool ownWinsAtEnd = ( maximum && ( ownValue >= otherValue ) || ( !maximum && ( ownValue <= otherValue ) ) );

                    // A winner that changes between start and end means the lines cross inside the
                    // piece. The exception is a tie within 0.001 on one side, which is then
                    // ignored in favour of the other side.
                    bool ownWins;
                    if ( ownWinsAtStart == ownWinsAtEnd )
                    {
                        ownWins = ownWinsAtStart;
                    }
                    else if ( AreEqual( previousOwnValue, previousOtherValue ) )
                    {
                        ownWins = ownWinsAtEnd;
                    }
                    else if ( AreEqual( ownValue, otherValue ) )
                    {
                        ownWins = ownWinsAtStart;
                    }
                    else
                    {
                        // the segments cross: continue with the next iteration at the intersection
                        Point2D intersection = Intersection( ownSegment, otherSegment );
                        // Shrinking position to the crossing ends this piece there. The next pass
                        // starts at the crossing with equal values, so the tie rule takes the
                        // winner from that piece's end. Example with maximum true: own from 0 with
                        // slope 1 and other from 0 at 4 with slope −1, next breakpoint 4. other
                        // wins at 0 and own at 4, so [0, 2) goes to other.
                        position = intersection.X;
                        ownValue = intersection.Y;
                        otherValue = intersection.Y;
                        ownWins = ownWinsAtStart;
                    }
                    // The winning line's slope and its value at start describe the output piece.
                    double slope = ownWins ? ownSegment.Slope : otherSegment.Slope;
                    double value = ownWins ? previousOwnValue : previousOtherValue;
                    // If the result's last segment already follows the same line up to start, with
                    // the same slope and a value within 0.001, it simply runs on and no cell is
                    // added. A recycled cell is then discarded.
                    Segment lastResult = result.Empty ? null : ( Segment )result.Last;
                    if ( lastResult == null
                         || lastResult.Slope != slope
                         || !AreEqual( lastResult.ValueAt( start - positionShift ) + valueShift, value ) )
                    {
                        // Stored relative to the result's shifts.
                        if ( reused != null && reusable != false )
                        {
                            Segment target = ( Segment )reused.Info;
                            target.Position = start - positionShift;
                            target.Value = value - valueShift;
                            target.Slope = slope;
                            result.AddLastCell( reused );
                        }
                        else
                        {
                            Segment created = Segment.Create( start - positionShift, value - valueShift, slope );
                            created.Cell = result.AddLast( created );
                        }
                    }
                }
            }

            // Leftover cells of this function extend past other's end. They are rebased when
            // adopting; otherwise they are moved as they are, because the result already uses this
            // function's offsets.
            if ( ownCell != null )
            {
                if ( adoptOffsets )
                {
                    while ( ownCell != null )
                    {
                        Segment segment = ( Segment )ownCell.Info;
                        segment.Position += positionOffset - other.positionOffset;
                        segment.Value += valueOffset - other.valueOffset;

                        LinkedNode moved = ownCell;
                        ownCell = ownCell.Previous();
                        ownList.RemoveCell( moved );
                        result.AddLastCell( moved );
                    }
                }
                else
                {
                    result.AppendAll( ownList );
                }
            }

            // Leftover cells of other extend past this function's end.
            while ( otherCell != null )
            {
                LinkedNode moved = otherCell;
                otherCell = otherCell.Previous();
                if ( consumeOther )
                {
                    otherList.RemoveCell( moved );
                    if ( !adoptOffsets )
                    {
                        Segment segment = ( Segment )moved.Info;
                        // Rebasing from other's offsets to this function's: stored +
                        // other.positionOffset − positionOffset, and values likewise.
                        segment.Position += other.positionOffset - positionOffset;
                        segment.Value += other.valueOffset - valueOffset;
                    }
                    result.AddLastCell( moved );
                }
                else
                {
                    Segment copy = Segment.Create( other.PositionOfCell( moved ) - positionShift, other.ValueOfCell( moved ) - valueShift, other.SlopeOfCell( moved ) );
                    copy.Cell = result.AddLast( copy );
                }
            }

            // In the overlap case, adopting changes this function's offsets only here, after every
            // cell is in the result.
            if ( adoptOffsets )
            {
                positionOffset = other.positionOffset;
                valueOffset = other.valueOffset;
            }

            segments = result;
        }

        /// <summary>
        /// A tolerance of 0.001, used by Merge for overlap starts, tie detection and joining
        /// pieces.
        /// </summary>
        private static bool AreEqual( double first, double second )
        {
            return System.Math.Abs( first - second ) < 0.001d;
        }

        /// <summary>
        /// These helpers read a cell's stored numbers through this function's offsets; slopes need
        /// no conversion.
        /// </summary>
        private double ValueOfCell( LinkedNode cell )
        {
            return GetValue( ( Segment )cell.Info );
        }

        private double PositionOfCell( LinkedNode cell )
        {
            return GetPosition( ( Segment )cell.Info );
        }

        private double SlopeOfCell( LinkedNode cell )
        {
            return GetSlope( ( Segment )cell.Info );
        }

        /// <summary>
        /// A cell ends where the following one starts; the terminator has no end and throws.
        /// </summary>
        private double EndOfCell( LinkedNode cell )
        {
            if ( cell.Previous() == null )
                throw new System.ArgumentException( "Cell is unbound!" );

            return ( ( Segment )cell.Previous().Info ).Position + positionOffset;
        }

        /// <summary>
        /// Returns the cell whose span [start, next start) holds position, the terminator when
        /// position equals the domain end exactly, and null outside the domain. Example: cells at 0
        /// and 5 with the terminator at 10 give the cell at 5 for position 5, the cell at 0 for
        /// 4.9, and the terminator for 10.
        /// </summary>
        private LinkedNode CellAt( double position )
        {
            LinkedNode cell = segments.FirstCell;
            double first = ( ( Segment )cell.Info ).Position;
            double last = ( ( Segment )segments.Last ).Position;
            position -= positionOffset;
            if ( position < first )
                return null;

            if ( position > last )
                return null;

            if ( position == last )
                return segments.LastCell;

            double end = ( ( Segment )cell.Previous().Info ).Position;
            // Walks forward until the following cell starts after position. The terminator stops
            // the walk, because position is below it here.
            for ( ; position >= end; )
            {
                cell = cell.Previous();
                end = ( ( Segment )cell.Previous().Info ).Position;
            }
            return cell;
        }

        /// <summary>
        /// The caller-side value at a segment's start.
        /// </summary>
        public virtual double GetValue( Segment s )
        {
            return valueOffset + s.Value;
        }

        public virtual double GetPosition( Segment s )
        {
            return s.Position + positionOffset;
        }

        public virtual double GetSlope( Segment s )
        {
            return s.Slope;
        }

        /// <summary>
        /// Null outside [Min, Max].
        /// </summary>
        public virtual Segment SegmentAt( double pos )
        {
            LinkedNode cell = CellAt( pos );
            if ( cell == null )
                return null;

            return ( Segment )cell.Info;
        }

        /// <summary>
        /// The caller-side end of s, taken from the start of the following cell; throws for the
        /// terminator.
        /// </summary>
        public virtual double GetEnd( Segment s )
        {
            if ( s.Cell.Previous() == null )
                throw new System.ArgumentException( "Segment is unbound!" );

            return ( ( Segment )s.Cell.Previous().Info ).Position + positionOffset;
        }

        /// <summary>
        /// The first cell, which starts at Min.
        /// </summary>
        public virtual Segment FirstSegment()
        {
            LinkedNode cell = segments.FirstCell;
            if ( cell == null )
                return null;

            return ( Segment )cell.Info;
        }

        /// <summary>
        /// The last real segment, the one just before the terminator.
        /// </summary>
        public virtual Segment LastSegment()
        {
            LinkedNode cell = segments.LastCell.Next();
            return ( Segment )cell.Info;
        }

        /// <summary>
        /// The segment before s in position order, or null for the first.
        /// </summary>
        public virtual Segment PreviousSegment( Segment s )
        {
            if ( s.Cell.Next() != null )
                return ( Segment )s.Cell.Next().Info;

            return null;
        }

        /// <summary>
        /// The segment after s, or null when the next cell is the terminator, so walks using it
        /// stop at the last real segment.
        /// </summary>
        public virtual Segment Next( Segment s )
        {
            return segments.LastCell != s.Cell.Previous() ? ( Segment )s.Cell.Previous().Info : null;
        }

        /// <summary>
        /// Finds the largest value over [from, to] clipped to the domain. Each piece is linear, so
        /// its extremes lie at its ends. Only the value at the clipped start, the start and end
        /// values of each segment passed, and the value at the clipped end are compared. Returns
        /// double.MaxValue for an empty domain or when from ≥ to, and double.MinValue when the
        /// window misses the domain.
        /// </summary>
        public virtual double MaximumBetween( double from, double to )
        {
            double greaterMin = this.Min;
            double greaterMax = this.Max;

            double min = from;
            double max = to;

            if ( greaterMax <= greaterMin )
                return double.MaxValue;

            if ( to <= min )
                return double.MaxValue;

            // convert min, max to boundaries
            double currMin = System.Math.Max( greaterMin, min );
            double currMax = System.Math.Min( greaterMax, max );

            if ( currMin >= currMax )
                return double.MinValue;

            // first get value of first relevant segment
            Segment s;
            // Picks the segment holding currMin: the first one, unless the window starts inside
            // the domain.
            if ( greaterMin == min )
            {
                s = FirstSegment();
            }
            else if ( greaterMin < min )
            {
                s = SegmentAt( currMin );
            }
            else
            {
                s = FirstSegment();
            }
            // The value at currMin in caller terms: converted to a stored position, then
            // valueOffset is added.
            double minNewValue = s.ValueAt( currMin - positionOffset ) + valueOffset;
            double lastX = this.GetEnd( s );
            if ( lastX < currMax )
            {
                s = Next( s );
            }
            // Each segment entered contributes its start and end values. The walk stops at the
            // segment holding currMax, whose value at currMax is added after the loop.
            for ( ; lastX < currMax; )
            {
                if ( s == segments.Last )
                {
                    break;
                }
                else
                {
                    minNewValue = System.Math.Max( minNewValue, this.GetValue( s ) );
                    minNewValue = System.Math.Max( minNewValue, this.ValueAt( s, this.GetEnd( s ) ) );
                    lastX = this.GetEnd( s );
                    if ( lastX < currMax )
                    {
                        s = Next( s );
                        continue;
                    }
                }
                break;
            }
            minNewValue = System.Math.Max( minNewValue, s.ValueAt( currMax - positionOffset ) + valueOffset );
            return minNewValue;
        }

        /// <summary>
        /// Mirror of MaximumBetween that keeps the smallest value; every empty-window case here
        /// returns double.MaxValue.
        /// </summary>
        public virtual double MinimumBetween( double from, double to )
        {
            double greaterMin = this.Min;
            double greaterMax = this.Max;

            double min = from;
            double max = to;

            if ( greaterMax <= greaterMin )
                return double.MaxValue;

            if ( to <= min )
            {
                return double.MaxValue;
            }
            // convert min, max to boundaries
            double currMin = System.Math.Max( greaterMin, min );
            double currMax = System.Math.Min( greaterMax, max );

            if ( currMin >= currMax )
                return double.MaxValue;

            // first get value of first relevant segment
            Segment s;
            if ( greaterMin == min )
            {
                s = FirstSegment();
            }
            else if ( greaterMin < min )
            {
                s = SegmentAt( currMin );
            }
            else
            {
                s = FirstSegment();
            }
            double minNewValue = s.ValueAt( currMin - positionOffset ) + valueOffset;
            double lastX = this.GetEnd( s );
            if ( lastX < currMax )
            {
                s = Next( s );
            }
            for ( ; lastX < currMax; )
            {
                if ( s == segments.Last )
                {
                    break;
                }
                else
                {
                    minNewValue = System.Math.Min( minNewValue, this.GetValue( s ) );
                    minNewValue = System.Math.Min( minNewValue, this.ValueAt( s, this.GetEnd( s ) ) );
                    lastX = this.GetEnd( s );
                    if ( lastX < currMax )
                    {
                        s = Next( s );
                        continue;
                    }
                }
                break;
            }
            minNewValue = System.Math.Min( minNewValue, s.ValueAt( currMax - positionOffset ) + valueOffset );
            return minNewValue;
        }

        /// <summary>
        /// Finds the smallest value of greater(x) − this(x) over the overlap of both domains. The
        /// difference is linear between the merged breakpoints of both functions, so it is
        /// evaluated only at the overlap start, at each segment end of either function, and at the
        /// overlap end. Returns double.MaxValue if either domain is empty or they do not overlap.
        /// Example: this constant 1 on [0, 10] and greater constant 3 on [5, 15] overlap on [5, 10]
        /// and give 2.
        /// </summary>
        public virtual double MinimumDifferenceTo( PiecewiseLinearFunction greater )
        {
            double resultMin = double.MaxValue;
            double greaterMin = this.Min;
            double lesserMin = greater.Min;
            double greaterMax = this.Max;
            double lesserMax = greater.Max;

            if ( greaterMax <= greaterMin )
                return double.MaxValue;

            if ( lesserMax <= lesserMin )
                return double.MaxValue;

            // convert min, max to boundaries
            double currMin = System.Math.Max( greaterMin, lesserMin );
            double currMax = System.Math.Min( greaterMax, lesserMax );

            if ( currMin >= currMax )
                return double.MaxValue;

            // get first relevant segment
            Segment currGreater;
            Segment currLesser;
            // Each function's starting segment is the one holding the overlap start.
            if ( greaterMin == lesserMin )
            {
                currGreater = FirstSegment();
                currLesser = greater.FirstSegment();
            }
            else if ( greaterMin < lesserMin )
            {
                currGreater = SegmentAt( currMin );
                currLesser = greater.FirstSegment();
            }
            else
            {
                currGreater = FirstSegment();
                currLesser = greater.SegmentAt( currMin );
            }

            double lastX = currMin;
            // Steps to whichever current segment ends first, evaluates the difference there and
            // advances that function. On equal ends, this function advances.
            while ( lastX < currMax )
            {
                resultMin = System.Math.Min( resultMin, greater.ValueAt( currLesser, lastX ) - this.ValueAt( currGreater, lastX ) );
                if ( greater.GetEnd( currLesser ) < this.GetEnd( currGreater ) )
                {
                    lastX = greater.GetEnd( currLesser );
                    resultMin = System.Math.Min( resultMin, greater.ValueAt( currLesser, lastX ) - this.ValueAt( currGreater, lastX ) );
                    if ( lastX < currMax )
                    {
                        currLesser = greater.Next( currLesser );
                    }
                }
                else
                {
                    lastX = this.GetEnd( currGreater );
                    resultMin = System.Math.Min( resultMin, greater.ValueAt( currLesser, lastX ) - this.ValueAt( currGreater, lastX ) );
                    if ( lastX < currMax )
                    {
                        currGreater = Next( currGreater );
                    }
                }
            }
            resultMin = System.Math.Min( resultMin, greater.ValueAt( currLesser, lastX ) - this.ValueAt( currGreater, lastX ) );
            return resultMin;
        }

        public override string ToString()
        {
            // One entry per real segment in caller coordinates, appended without separators; the
            // terminator is not listed, because Next stops before it.
            System.Text.StringBuilder builder = new System.Text.StringBuilder( segments.Count * 20 );
            for ( Segment segment = ( Segment )segments.First; segment != null; segment = Next( segment ) )
            {
                builder.Append( "Segment [" )
                    .Append( segment.Position + positionOffset )
                    .Append( " - " )
                    .Append( segment.End + positionOffset )
                    .Append( "], value=" )
                    .Append( segment.Value + valueOffset )
                    .Append( ", slope=" )
                    .Append( segment.Slope );
            }
            return builder.ToString();
        }

        /// <summary>
        /// Reshapes the function in place. For positive true, rising segments and steps up move
        /// toward lower positions by toMin, and falling segments and steps down move toward higher
        /// positions by toMax. Flat segments are inserted to hold the value reached at each moved
        /// edge. positive false swaps the roles of rising and falling. The domain grows by toMin at
        /// the start and toMax at the end, and a final pass joins neighbours on one line.
        /// </summary>
        public virtual void ShiftSegments( double toMin, double toMax, bool positive )
        {
            LinkedNode firstCell = segments.FirstCell;
            Segment first = ( Segment )firstCell.Info;

            // first do the adjustment of the beginning
            if ( positive ? first.Slope > 0 : first.Slope < 0 )
            {
                // The first segment moves toward lower positions: a flat segment at its end value,
                // starting toMin before its end, is inserted after it, and the segment itself
                // starts toMin earlier. firstCell moves to the flat, so the loop continues from
                // there. Example with toMin 2: a rise on [0, 5] becomes a rise from −2 that
                // reaches the old end value at 3, followed by a flat to 5.
                Segment flat = Segment.Create( GetEnd( first ) - toMin, first.ValueAt( GetEnd( first ) ), 0 );
                flat.Cell = segments.InsertAfter( flat, firstCell );
                firstCell = firstCell.Previous();
                first.Position -= toMin;
            }
            else if ( positive ? first.Slope < 0 : first.Slope > 0 )
            {
                // The first segment moves the other way: a flat at its start value, starting toMin
                // earlier, is placed in front of it, and the segment itself starts toMax later.
                Segment flat = Segment.Create( first.Position - toMin, first.Value, 0 );
                flat.Cell = segments.InsertBefore( flat, firstCell );
                first.Position += toMax;
            }
            else
            {
                // A flat first segment: only the domain start moves down by toMin.
                first.Position -= toMin;
            }

            LinkedNode previousCell = firstCell;
            LinkedNode cell = previousCell.Previous();
            // Visits every real segment after the first; the terminator, with no cell after it, is
            // handled after the loop.
            while ( cell.Previous() != null )
            {
                Segment segment = ( Segment )cell.Info;
                Segment previousSegment = ( Segment )previousCell.Info;
                // The previous segment's value at its end, compared with the current start value
                // to detect a step up or down.
                double previousEnd = previousSegment.ValueAt( GetEnd( previousSegment ) );

                // Both flags can hold at once, for example a step up into a falling segment when
                // positive is true; expands is checked first.
                bool expands = positive
                    ? segment.Value > previousEnd || segment.Slope > 0
                    : segment.Value < previousEnd || segment.Slope < 0;
                bool extends = positive
                    ? segment.Value < previousEnd || segment.Slope < 0
                    : segment.Value > previousEnd || segment.Slope > 0;

                if ( expands )
                {
                    // A sloped segment keeps its end value: a flat starting toMin before its end
                    // is inserted after it. cell moves on to that flat, so it becomes the previous
                    // cell for the next pass.
                    if ( segment.Slope != 0 )
                    {
                        Segment flat = Segment.Create( GetEnd( segment ) - toMin, segment.ValueAt( GetEnd( segment ) ), 0 );
                        flat.Cell = segments.InsertAfter( flat, cell );
                        cell = cell.Previous();
                    }
                    segment.Position -= toMin;
                    // Moved exactly onto the previous segment's start: the previous one is fully
                    // covered and dropped.
                    if ( segment.Position == previousSegment.Position )
                    {
                        segments.RemoveCell( previousCell );
                    }
                    else if ( segment.Position < previousSegment.Position )
                    {
                        // the segment now covers the previous one
                        Segment beforePrevious = previousSegment.PreviousSegment();
                        // Moved past the previous segment's start: previous is dropped, and the
                        // new start is fitted against the segment before it. With two flats, if
                        // the earlier one is at least as high, the segment goes back to previous's
                        // start.
                        if ( segment.Slope == 0 && beforePrevious.Slope == 0 )
                        {
                            if ( beforePrevious.Value >= segment.Value )
                            {
                                segment.Position = previousSegment.Position;
                            }
                        }
                        else if ( beforePrevious.Slope == 0 )
                        {
                            // Earlier segment flat, this one sloped: if the flat is lower (for
                            // positive true), the sloped line is cut at the flat's height.
                            // Example: previous starts at 10, this slope is 2 with value 8 there,
                            // and the flat is at 4, so the start moves to 10 − 4 / 2 = 8 with
                            // value 4.
                            double valueAtPrevious = segment.ValueAt( previousSegment.Position );
                            if ( positive ? beforePrevious.Value < valueAtPrevious : beforePrevious.Value > valueAtPrevious )
                            {
                                double valueDiff = valueAtPrevious - beforePrevious.Value;
                                segment.Position = previousSegment.Position - valueDiff / segment.Slope;
                                segment.Value = beforePrevious.Value;
                            }
                            else
                            {
                                segment.Value = valueAtPrevious;
                                segment.Position = previousSegment.Position;
                            }
                        }
                        else if ( segment.Slope == 0 )
                        {
                            // This segment flat, the earlier one sloped: if the earlier line is
                            // above the flat at the new start (for positive true), the start moves
                            // to where that line comes down to the flat. Example: start 6, flat at
                            // 5, earlier slope −1 with value 7 at 6: the start becomes 6 − 2 / −1
                            // = 8.
                            double valueAtStart = beforePrevious.ValueAt( segment.Position );
                            if ( positive ? valueAtStart > segment.Value : valueAtStart < segment.Value )
                            {
                                double valueDiff = valueAtStart - segment.Value;
                                segment.Position = segment.Position - valueDiff / beforePrevious.Slope;
                            }
                        }
                        else if ( positive
                                  ? beforePrevious.Slope < 0 && segment.Slope > 0
                                  : beforePrevious.Slope > 0 && segment.Slope < 0 )
                        {
                            // Lines sloping toward each other: the segment starts at their
                            // crossing.
                            double crossing = Intersection( segment, beforePrevious ).X;
                            segment.Value = segment.ValueAt( crossing );
                            segment.Position = crossing;
                        }
                        segments.RemoveCell( previousCell );
                    }
                }
                else if ( extends )
                {
                    // A sloped segment first leaves a flat copy of its start in front of it, then
                    // starts toMax later.
                    if ( segment.Slope != 0 )
                    {
                        Segment flat = Segment.Create( segment.Position, segment.Value, 0 );
                        flat.Cell = segments.InsertBefore( flat, cell );
                    }
                    segment.Position += toMax;
                }

                previousCell = cell;
                cell = cell.Previous();
            }

            Segment lastSegment = ( Segment )segments.Last;
            // The domain end moves up by toMax.
            lastSegment.Position += toMax;

            // join segments that continue each other and drop empty ones
            previousCell = segments.FirstCell;
            // Compares each cell with the last kept one. A cell on the same line, with the same
            // slope and a value equal to kept's value at its end, is removed so kept runs on. A
            // cell starting where kept starts causes kept's cell to be removed. This pass also
            // reaches the terminator.
            Segment kept = ( Segment )previousCell.Info;
            cell = previousCell.Previous();
            while ( cell != null )
            {
                Segment candidate = ( Segment )cell.Info;
                if ( candidate.Slope == kept.Slope && candidate.Value == kept.ValueAt( GetEnd( kept ) ) )
                {
                    segments.RemoveCell( cell );
                }
                else if ( candidate.Position == kept.Position )
                {
                    segments.RemoveCell( previousCell );
                }
                else
                {
                    previousCell = cell;
                    kept = ( Segment )previousCell.Info;
                }
                cell = cell.Previous();
            }
        }

        /// <summary>
        /// One piece of the function in stored coordinates: the line through (Position, Value) with
        /// Slope, running up to the next cell's Position.
        /// </summary>
        public class Segment
        {
            /// <summary>
            /// The list node holding this segment; navigation in both classes goes through it, so
            /// it is assigned right after every insertion.
            /// </summary>
            internal LinkedNode Cell;
            internal double Value;
            internal double Position;
            internal double Slope;

            internal Segment( double position, double value, double slope )
            {
                Position = position;
                Value = value;
                Slope = slope;
            }

            internal static Segment Create( double position, double value, double slope )
            {
                return new Segment( position, value, slope );
            }

            /// <summary>
            /// Returning Value directly for a flat line avoids computing distance * 0 when distance
            /// overflows to infinity, which would give NaN. Example: a flat segment at
            /// double.MinValue evaluated at double.MaxValue.
            /// </summary>
            public virtual double ValueAt( double position )
            {
                if ( position == Position || Slope == 0 )
                    return Value;

                double distance = position - Position;

                return Value + ( distance * Slope );
            }

            public virtual double End
            {
                // The stored start of the next cell, or double.MaxValue for the terminator.
                get
                {
                    LinkedNode cell = Cell.Previous();
                    if ( cell == null )
                        return double.MaxValue;

                    return ( ( Segment )cell.Info ).Position;
                }
            }

            /// <summary>
            /// The segment before this one in position order, or null for the first.
            /// </summary>
            public Segment PreviousSegment()
            {
                if ( Cell.Next() != null )
                    return ( Segment )Cell.Next().Info;

                return null;
            }

            /// <summary>
            /// The following segment, or null when that is the terminator or when this is the
            /// terminator.
            /// </summary>
            public Segment Next()
            {
                if ( Cell.Previous() != null )
                    if ( Cell.Previous().Previous() != null )
                        return ( Segment )Cell.Previous().Info;

                return null;
            }

            public override string ToString()
            {
                return "Segment [" + Position + " - " + End + "], value=" + Value + ", slope=" + this.Slope;
            }
        }
    }
}
