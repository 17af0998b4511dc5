/*
 * Describes one horizontal or vertical segment of an edge path: its direction, the edge and index
 * it belongs to, the range its location may take, and the extensions it must and may cover. A
 * segment built from a direction and intervals stays free until Location is set once, which fixes
 * it. A segment built from a drawn LineSegment is fixed at once, with its location and extensions
 * read off its end points by the static helpers. Joining a FixedLocationSegmentGroup replaces the
 * allowed range with the group's common range.
 */
namespace zaldaNia.jalsaTro.Layout.Router.Polyline
{
    using Algorithms;
    using zaldaNia.jalsaTro.Algorithms.Geometry;
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// Base class for the information about an orthogonal segment of an edge path.
    /// </summary>
    public abstract class SegmentInfo
    {
        /// <summary>
        /// Tolerance for deciding whether two end points share a coordinate and for accepting a
        /// location at the edge of its range.
        /// </summary>
        private const double Epsilon = 1.0E-6;

        private double location;
        private bool fixedz;
        private bool wasGroupedSegment;
        private readonly Direction direction;
        private readonly EdgeSegmentKey myEdgeAndIndex;
        private Interval locationRange;
        private Interval minExtension;
        private readonly Interval maxExtension;
        private FixedLocationSegmentGroup segment_group;
        private sbyte preferredAlignment;

        /// <summary>
        /// Constructs the instance.
        /// </summary>
        /// <param name="edge">The edge.</param>
        /// <param name="segmentIndex">Segment index.</param>
        /// <param name="direction">Direction.</param>
        /// <param name="locationRange">The locationRange.</param>
        /// <param name="minExtension">The minExtension.</param>
        /// <param name="maxExtension">The maxExtension.</param>
        protected SegmentInfo(Edge edge, int segmentIndex,
            Direction direction, Interval locationRange, Interval minExtension, Interval maxExtension)
        {
            // Location keeps its default of zero and stays unfixed until the Location setter
            // assigns it.
            this.direction = direction;
            myEdgeAndIndex = new EdgeSegmentKey(edge, segmentIndex);
            fixedz = false;
            wasGroupedSegment = false;
            this.locationRange = locationRange;
            this.minExtension = minExtension;
            this.maxExtension = maxExtension;
        }

        /// <summary>
        /// Example: a segment from (5,0) to (5,40) has equal x within Epsilon, so it is vertical
        /// with direction Down, location 5, location range [5,5] and an extension built from 0 and
        /// 40. Min and max extension share that interval, and the segment counts as fixed and
        /// grouped.
        /// </summary>
        protected SegmentInfo(Edge edge, int segmentNo, LineSegment segment)
        {
            direction = GetDirection(segment);
            myEdgeAndIndex = new EdgeSegmentKey(edge, segmentNo);
            location = GetLocation(segment);
            locationRange = new Interval(location, location);
            minExtension = maxExtension = GetMaximumExtension(segment);
            fixedz = true;
            wasGroupedSegment = true;
        }

        public override string ToString()
        {
            // A segment without an edge is printed as a grouped segment, and Edge.Source and
            // Edge.Target are read only when an edge is present.
            return "SegmentInfo{" +
                   (Edge == null ? "grouped Segment" : ("edge=" + Edge.Source.Index + "->" + Edge.Target.Index)) +
                   ", segmentIndex=" + SegmentIndex +
                   ", direction=" + direction +
                   ", location range=" + locationRange +
                   ", min extension=" + minExtension +
                   ", max extension=" + maxExtension +
                   '}';
        }

        internal static double GetLocation(LineSegment segment)
        {
            Point2D source = segment.FirstEndPoint;
            Point2D target = segment.SecondEndPoint;
            // Any segment whose end points differ in x by Epsilon or more is handled as horizontal
            // and gives the source's y.
            bool vertical = System.Math.Abs(source.X - target.X) < Epsilon;

            if (vertical)
            {
                return source.X;
            }
            return source.Y;
        }

        internal static Interval GetMaximumExtension(LineSegment segment)
        {
            Point2D source = segment.FirstEndPoint;
            Point2D target = segment.SecondEndPoint;
            bool vertical = System.Math.Abs(source.X - target.X) < Epsilon;

            if (vertical)
            {
                // The interval is built in source-to-target order, so for an upward segment the
                // first argument is the larger coordinate.
                return new Interval(source.Y, target.Y);
            }
            return new Interval(source.X, target.X);
        }

        internal static Direction GetDirection(LineSegment segment)
        {
            Point2D source = segment.FirstEndPoint;
            Point2D target = segment.SecondEndPoint;
            // X is tested before Y, so a segment that moves along both axes counts as Left or
            // Right. A smaller target Y gives Up, so (0,10) to (0,2) is Up. End points that are
            // equal within Epsilon on both axes throw.
            if (source.X > target.X + Epsilon)
            {
                return Direction.Left;
            }
            else if (source.X + Epsilon < target.X)
            {
                return Direction.Right;
            }
            else if (source.Y > target.Y + Epsilon)
            {
                return Direction.Up;
            }
            else if (source.Y + Epsilon < target.Y)
            {
                return Direction.Down;
            }
            else
            {
                throw new System.Exception("could not determine direction for segment " + segment);
            }
        }

        public virtual Interval MinExtension
        {
            get { return minExtension; }
        }

        internal virtual void SetMinExtension(Interval minExtension)
        {
            this.minExtension = minExtension;
        }

        public virtual Interval MaxExtension
        {
            get { return maxExtension; }
        }

        public virtual Interval LocationRange
        {
            get { return locationRange; }
        }

        internal virtual void SetLocationRange(Interval locationRange)
        {
            this.locationRange = locationRange;
        }

        public virtual BoundKind PreferredAlignment
        {
            get
            {
                return (BoundKind) preferredAlignment;
            }

            set
            {
                // Only Any, Min and Max are accepted; any other value cast to BoundKind throws
                // before the field changes.
                switch (value)
                {
                    case BoundKind.Any: //intended fall-through
                    case BoundKind.Min: //intended fall-through
                    case BoundKind.Max:

                        preferredAlignment = (sbyte) value;
                        break;

                    default:
                        throw new System.ArgumentException("unknown alignment " + (sbyte) value);
                }
            }
        }

        public virtual double Location
        {
            get { return location; }

            set
            {
                // A location can be assigned only once. The setter fixes the segment, so a second
                // call throws, and segments built from a LineSegment reject every call.
                if (Fixed)
                {
                    throw new System.InvalidOperationException("try to change location for a fixed segment");
                }
                else if (LocationRange.Min - Epsilon > value || LocationRange.Max + Epsilon < value)
                {
                    // The range check allows Epsilon of slack: with range [10,20], 20.0000005
                    // passes while 20.00001 throws.
                    throw new System.ArgumentException("location " + value +
                                                       " does not lie in location range " + locationRange + "!");
                }
                location = value;
                fixedz = true;
            }
        }

        /// <summary>
        /// Returns whether this segment has a fixed <see cref="Location"/>.
        /// </summary>
        /// <remarks>
        /// The location of segments that have once been assigned a position using the setter
        /// can not be changed afterwards.
        /// </remarks>
        public virtual bool Fixed
        {
            get
            {
                return fixedz;
            }
        }

        /// <summary>
        /// True only for segments built from a LineSegment.
        /// </summary>
        internal virtual bool WasGroupedSegment()
        {
            return wasGroupedSegment;
        }

        public virtual bool Vertical
        {
            get
            {
                return direction.Vertical;
            }
        }

        public virtual Direction Direction
        {
            get
            {
                return direction;
            }
        }

        public virtual Edge Edge
        {
            get
            {
                return myEdgeAndIndex.edge;
            }
        }

        public virtual int SegmentIndex
        {
            get
            {
                return myEdgeAndIndex.index;
            }
        }

        internal virtual void SetSegmentIndex(int index)
        {
            // Changes the index inside the key in place; because equality and hash code of
            // EdgeSegmentKey use the index, the key compares differently afterwards.
            myEdgeAndIndex.index = index;
        }

        private EdgeSegmentKey GetEdgeAndIndex()
        {
            return myEdgeAndIndex;
        }

        public virtual FixedLocationSegmentGroup FixedLocationSegmentGroup
        {
            get
            {
                return segment_group;
            }

            set
            {
                // The value must not be null, since its common location range replaces the
                // segment's own range, which later Location calls are checked against.
                segment_group = value;
                locationRange = value.CommonLocationRange;
            }
        }

        /// <summary>
        /// Pairs an edge with a segment index.
        /// </summary>
        private class EdgeSegmentKey
        {
            internal Edge edge;
            internal int index;

            internal EdgeSegmentKey(Edge edge, int index)
            {
                this.edge = edge;
                this.index = index;
            }

            /// <summary>
            /// Keys are equal when they have the same runtime type, equal edges (two null edges
            /// count as equal) and the same index.
            /// </summary>
            public override bool Equals(object o)
            {
                if (ReferenceEquals(this, o))
                {
                    return true;
                }
                if (o == null || GetType() != o.GetType())
                {
                    return false;
                }
                EdgeSegmentKey po = (EdgeSegmentKey) o;
                if (edge != null ? !edge.Equals(po.edge) : po.edge != null)
                {
                    return false;
                }
                if (index != po.index)
                {
                    return false;
                }

                return true;
            }

            public override int GetHashCode()
            {
                // Example: an edge with hash code 7 and index 2 gives 31·7+2 = 219, and a null
                // edge gives just the index.
                int result;
                result = (edge != null ? edge.GetHashCode() : 0);
                result = 31*result + index;
                return result;
            }

            public static EdgeSegmentKey Create(Edge edge, int index)
            {
                return new EdgeSegmentKey(edge, index);
            }
        }
    }
}
