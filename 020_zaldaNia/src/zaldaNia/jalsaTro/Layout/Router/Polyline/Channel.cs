/*
 * Collects segments that share one orientation, which the first segment sets, and keeps the span
 * they cover: the width interval unites their location ranges and the length interval unites their
 * maximal extensions. Locations chosen for segments are kept in a map keyed by segment. Other
 * channels of the same orientation can be merged in through Splice. Splice partners are a separate
 * list of segment groups that is only stored and read back by index.
 */
namespace zaldaNia.jalsaTro.Layout.Router.Polyline
{
    using Algorithms;
    using Algorithms.Geometry;
    using System.Diagnostics.CodeAnalysis;
    using zaldaNia.jalsaTro.Util;

    /// <summary>
    /// A channel that collects segments of the same orientation and the locations assigned to them.
    /// </summary>
    public class Channel
    {
        private readonly bool vertical;
        /// <summary>
        /// Set only through SetOnlyContainingSegmentsOfFixedEdges; nothing here derives it from the
        /// segments, and it starts false.
        /// </summary>
        private bool onlyFixedEdgeSegments;
        private readonly ObjectList segments;
        private readonly HashMapping segment_to_location;
        private Interval width;
        private Interval length;
        private IList splice_partners;

        /// <summary>
        /// The orientation is taken from the first segment before AddSegment runs, so that segment
        /// always passes the orientation check.
        /// </summary>
        public Channel(SegmentInfo segment)
        {
            segments = new ObjectList();

            segment_to_location = new HashMapping();
            vertical = segment.Vertical;

            AddSegment(segment);

            splice_partners = new ObjectList();

        }

        public virtual void AddSegment(SegmentInfo segment)
        {
            if (segment.Vertical != vertical)
            {
                throw new System.ArgumentException("segment is not " + (vertical ? "vertical!" : "horizontal!"));
            }
            segments.Add(segment);
            // Width is null only before the first segment, which then supplies both intervals as
            // they are; later segments widen them through Interval.Union.
            if (width == null)
            {
                width = segment.LocationRange;
                length = segment.MaxExtension;
            }
            else
            {
                width = Interval.Union(width, segment.LocationRange);
                length = Interval.Union(length, segment.MaxExtension);
            }
        }

        public virtual Interval WidthInterval
        {
            get
            {
                return width;
            }
        }

        public virtual Interval LengthInterval
        {
            get
            {
                return length;
            }
        }

        public virtual int SegmentCount()
        {
            return segments.Count;
        }

        public virtual bool Vertical
        {
            get
            {
                return vertical;
            }
        }

        internal virtual IList GetSegments()
        {
            return segments;
        }

        public virtual SegmentInfo GetSegment(int index)
        {
            return (SegmentInfo)segments.Get(index);
        }

        public virtual int SpliceCount()
        {
            return splice_partners.Count;
        }

        public virtual void AddSplice(FixedLocationSegmentGroup group)
        {
            splice_partners.Add(group);
        }

        public virtual FixedLocationSegmentGroup GetSegmentGroup(int index)
        {
            return (FixedLocationSegmentGroup)splice_partners.Get(index);
        }

        internal virtual bool IsOnlyContainingSegmentsOfFixedEdges()
        {
            return onlyFixedEdgeSegments;
        }

        internal virtual void SetOnlyContainingSegmentsOfFixedEdges(bool onlyContainingSegmentsOfFixedEdges)
        {
            this.onlyFixedEdgeSegments = onlyContainingSegmentsOfFixedEdges;
        }

        public virtual double GetLocation(SegmentInfo segmentInfo)
        {
            // A segment that never received a location yields NaN, so callers must test with
            // double.IsNaN, because NaN compares unequal to everything, itself included.
            double? location = (double?)segment_to_location.Get(segmentInfo);
            if (location != null)
            {
                return location.Value;
            }
            else
            {
                return double.NaN;
            }
        }

        public virtual void SetLocationInternal(SegmentInfo segmentInfo, double location)
        {
            // Unlike the Location setter of SegmentInfo, this stores the value without a range
            // check and without fixing the segment, and a second call overwrites the first.
            segment_to_location.Put(segmentInfo, location);
        }

        public virtual RectangleD Bounds
        {
            get
            {
                // For a vertical channel the locations are x values, so width is the horizontal
                // interval and length the vertical one; for a horizontal channel the two roles
                // swap.
                return Interval.CreateRectangle(vertical ? width : length, vertical ? length : width);
            }
        }

        internal virtual void Splice(Channel channel)
        {
            // Splicing a channel into itself is skipped, which keeps AddAll from doubling the
            // channel's own segment list.
            if (channel == this)
            {
                return;
            }
            if (vertical != channel.vertical)
            {
                throw new System.InvalidOperationException("cannot splice channels!");
            }
            // Only segments and extents are taken over; the other channel's stored locations,
            // splice groups and fixed-edge flag stay behind.
            segments.AddAll(channel.segments);
            width = Interval.Union(width, channel.width);
            length = Interval.Union(length, channel.length);
        }

        public override string ToString()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            for (int i = 0; i < segments.Count; i++)
            {
                SegmentInfo segment = (SegmentInfo)segments.Get(i);
                sb.Append('\n');
                sb.Append('\t');
                sb.Append(segment);
            }
            return "Channel{" +
                   "isVertical=" + vertical +
                   ", width=" + width +
                   ", length=" + length +
                   ", segments=" + sb +
                   '}';
        }
    }
}
