using zaldaNia.Canvas.Geometry;
using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.UI.Drawing
{
  /// <summary>
  /// Contains information about a segment of an edge.
  /// </summary>
  public struct SegmentLocation
  {
    private int segmentCount;
    private int index;
    private IOrientedAnchor bounds;
    private bool flip;

    /// <summary>
    /// Initializes a new instance of <see cref="SegmentLocation"/>.
    /// </summary>
    /// <param name="segmentCount">The count of segments.</param>
    /// <param name="index">The index of the segment.</param>
    /// <param name="bounds">The bounds of the segment.</param>
    /// <param name="flipped">Whether the bounds are flipped.</param>
    public SegmentLocation(int segmentCount, int index, [NotNull] IOrientedAnchor bounds, bool flipped)
    {
      // A struct constructor must assign every field before the property setters may be used;
      // clearing the struct first satisfies that.
      this = default(SegmentLocation);
      SegmentCount = segmentCount;
      Index = index;
      // Not checked for null here, despite the NotNull annotation on the parameter.
      Bounds = bounds;
      Flipped = flipped;
    }

    /// <summary>
    /// Gets the count of segments.
    /// </summary>
    public int SegmentCount
    {
      get { return segmentCount; }
      private set { segmentCount = value; }
    }

    /// <summary>
    /// Gets the index.
    /// </summary>
    public int Index
    {
      get { return index; }
      private set { index = value; }
    }

    /// <summary>
    /// Gets the bounds.
    /// </summary>
    [NotNull]
    public IOrientedAnchor Bounds
    {
      get { return bounds; }
      private set { bounds = value; }
    }

    /// <summary>
    /// Gets whether the bounds are flipped.
    /// </summary>
    public bool Flipped
    {
      get { return flip; }
      private set { flip = value; }
    }
  }
}
