using System.Collections;
using zaldaNia.jalsaTro.Algorithms;

namespace zaldaNia.jalsaTro.Layout.Router.Polyline
{
  /// <summary>
  /// Orders the segments of a channel across it: by the middle of their location ranges, then by
  /// where their extensions start, then by their edges' indices, so that the order is total.
  /// </summary>
  internal class ChannelOrderComparer : IComparer
  {
    /// <summary>
    /// The order needs only the segments themselves, not the channels or routes it is made for.
    /// </summary>
    internal ChannelOrderComparer( DoublyLinkedList channels, PathInfoCache pathSearchResult, PolylineRoutingContext configuration )
    {
    }

    public virtual int Compare( object o1, object o2 )
    {
      SegmentInfo first = (SegmentInfo) o1;
      SegmentInfo second = (SegmentInfo) o2;
      int result = first.LocationRange.Center.CompareTo( second.LocationRange.Center );
      if (result == 0)
        result = first.MaxExtension.Min.CompareTo( second.MaxExtension.Min );
      if (result == 0)
        result = first.Edge.Index.CompareTo( second.Edge.Index );
      return result;
    }
  }
}
