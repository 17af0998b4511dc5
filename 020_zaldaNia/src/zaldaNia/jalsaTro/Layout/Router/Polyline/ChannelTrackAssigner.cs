using System;
using zaldaNia.jalsaTro.Util;

using IList = zaldaNia.jalsaTro.Util.IList;
using IIterator = zaldaNia.jalsaTro.Util.IIterator;

namespace zaldaNia.jalsaTro.Layout.Router.Polyline
{
  /// <summary>
  /// Gives the segments of a channel their locations (the channel keeps them until they are
  /// applied): segments whose extensions overlap go on different tracks, the tracks spread evenly
  /// over the channel's width in the channel's order; a segment that overlaps no other then moves to
  /// its preferred place; last, every location is brought into its segment's location range.
  /// </summary>
  internal class ChannelTrackAssigner
  {
    private readonly Channel channel;
    private readonly PolylineRoutingContext context;

    internal ChannelTrackAssigner( Channel channel, PolylineRoutingContext context )
    {
      this.channel = channel;
      this.context = context;
    }

    /// <summary>
    /// Assigns the tracks.
    /// </summary>
    internal virtual void d()
    {
      IList segments = channel.GetSegments();
      IList tracks = new ObjectList();
      int[] trackOf = new int[segments.Count];
      for (int i = 0; i < segments.Count; i++)
      {
        SegmentInfo segment = (SegmentInfo) segments.Get( i );
        int track = 0;
        while (track < tracks.Count && OverlapsOther( (IList) tracks.Get( track ), segment ))
          track++;
        if (track == tracks.Count)
          tracks.Add( new ObjectList() );
        ((IList) tracks.Get( track )).Add( segment );
        trackOf[i] = track;
      }
      Interval width = channel.WidthInterval;
      for (int i = 0; i < segments.Count; i++)
      {
        SegmentInfo segment = (SegmentInfo) segments.Get( i );
        double location = segment.Fixed ? segment.Location
            : width.Min + (trackOf[i] + 0.5) * width.Size / tracks.Count;
        channel.SetLocationInternal( segment, Clamp( segment, location ) );
      }
    }

    /// <summary>
    /// Moves each free segment that overlaps no other segment of the channel to its preferred place
    /// in its location range.
    /// </summary>
    internal virtual void e()
    {
      IList segments = channel.GetSegments();
      IIterator it = segments.GetIterator();
      while (it.HasNext)
      {
        SegmentInfo segment = (SegmentInfo) it.Next();
        if (segment.Fixed || OverlapsOther( segments, segment ))
          continue;
        Interval range = segment.LocationRange;
        double location = segment.PreferredAlignment == BoundKind.Min ? range.Min
            : segment.PreferredAlignment == BoundKind.Max ? range.Max : range.Center;
        channel.SetLocationInternal( segment, location );
      }
    }

    /// <summary>
    /// Brings every free segment's location into its location range, the middle of the range where
    /// it has none.
    /// </summary>
    internal static void a( Channel channel, PolylineRoutingContext context )
    {
      IIterator it = channel.GetSegments().GetIterator();
      while (it.HasNext)
      {
        SegmentInfo segment = (SegmentInfo) it.Next();
        if (segment.Fixed)
          continue;
        double location = channel.GetLocation( segment );
        channel.SetLocationInternal( segment, double.IsNaN( location ) ? segment.LocationRange.Center : Clamp( segment, location ) );
      }
    }

    private static double Clamp( SegmentInfo segment, double location )
    {
      return Math.Max( segment.LocationRange.Min, Math.Min( segment.LocationRange.Max, location ) );
    }

    private static bool OverlapsOther( IList segments, SegmentInfo segment )
    {
      IIterator it = segments.GetIterator();
      while (it.HasNext)
      {
        SegmentInfo other = (SegmentInfo) it.Next();
        if (other != segment && other.MaxExtension.Intersects( segment.MaxExtension ))
          return true;
      }
      return false;
    }
  }
}
