using System.Linq;
using System.ComponentModel;
using zaldaNia.Canvas.Drawing;
using zaldaNia.jalsaTro.UI.Model;
using zaldaNia.Canvas.Model;

namespace zaldaNia.jalsaTro.UI.Drawing
{
  /// <summary>
  /// A specialization of <see cref="StyledItem{T}"/> for edges.
  /// </summary>
  public class EdgeSegmentContext : StyledItem<IEdge>
  {
    /// <summary>
    /// These cached args are reused for every SegmentCount change notification.
    /// </summary>
    static readonly PropertyChangedEventArgs segmentCountEventArgs = new PropertyChangedEventArgs("SegmentCount");

    private int segmentCount;

    /// <summary>
    /// The style is passed through to the base class; EdgeStyle later casts it back, so it comes
    /// out null if Style holds something other than an IEdgeSegmentStyle.
    /// </summary>
    public EdgeSegmentContext(IPaintContext context, IEdge edge, IEdgeSegmentStyle style)
      : base(context, edge, style)
    {
    }

    /// <summary>
    /// The edge that is drawn.
    /// </summary>
    public IEdge Edge
    {
      get { return ModelItem; }
    }

    /// <summary>
    /// Returns the number of segments this edge consists of.
    /// </summary>
    public int SegmentCount
    {
      get
      {
        return segmentCount;
      }
      // Only this assembly sets the count. Setting the same value again raises no PropertyChanged
      // event.
      internal set
      {
        if (segmentCount != value)
        {
          segmentCount = value; OnPropertyChanged(segmentCountEventArgs);
        }
      }
    }

    /// <summary>
    /// Convenient accessor for the current style that is located at Style.
    /// </summary>
    public IEdgeSegmentStyle EdgeStyle
    {
      get { return Style as IEdgeSegmentStyle; }
    }

    /// <summary>
    /// Returns a context instance for the specified segment number.
    /// </summary>
    /// <param name="segment">The current segment number starting from 0.</param>
    internal EdgeSegment CreateSegment(int segment)
    {
      // Each call returns a new segment object, which starts with IsLastSegment false until it is
      // set.
      return new EdgeSegment(this, segment);
    }
  }
}
