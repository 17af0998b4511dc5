namespace zaldaNia.jalsaTro.Layout.Router.Polyline
{
  /// <summary>
  /// A horizontal or vertical interval at a fixed location: the part of a cell's border through which a
  /// path enters or leaves it. A vertical interval spans a range of y-coordinates at the x-coordinate
  /// <see cref="Location"/>, a horizontal one a range of x-coordinates at the y-coordinate.
  /// </summary>
  public class CellInterval
  {
    private readonly Interval range;
    private readonly double location;
    private readonly bool vertical;

    public CellInterval( Interval range, double location, bool vertical )
    {
      this.range = range;
      this.location = location;
      this.vertical = vertical;
    }

    public CellInterval( double from, double to, double location, bool vertical )
      : this( new Interval( from, to ), location, vertical )
    {
    }

    /// <summary>
    /// The interval between the points (x1, y1) and (x2, y2), which share one coordinate: vertical
    /// when they share the x-coordinate.
    /// </summary>
    public CellInterval( double x1, double y1, double x2, double y2 )
      : this( x1 == x2 ? new Interval( y1, y2 ) : new Interval( x1, x2 ), x1 == x2 ? x1 : y1, x1 == x2 )
    {
    }

    public virtual Interval Range
    {
      get { return range; }
    }

    public virtual double Location
    {
      get { return location; }
    }

    public virtual bool Vertical
    {
      get { return vertical; }
    }

    private bool IsOnSameLine( CellInterval other )
    {
      return vertical == other.vertical && location == other.location;
    }

    /// <summary>
    /// Whether the other interval lies on the same line within this one.
    /// </summary>
    public virtual bool Contains( CellInterval other )
    {
      return IsOnSameLine( other ) && range.Contains( other.range );
    }

    /// <summary>
    /// Whether the two intervals lie on the same line and share a point.
    /// </summary>
    public virtual bool Intersects( CellInterval other )
    {
      return IsOnSameLine( other ) && range.Intersects( other.range );
    }

    public virtual bool HasSameRange( CellInterval other )
    {
      return IsOnSameLine( other ) && range.Min == other.range.Min && range.Max == other.range.Max;
    }

    /// <summary>
    /// The common part of two intervals on the same line, or <c>null</c> when they share no point.
    /// </summary>
    public static CellInterval Intersection( CellInterval first, CellInterval second )
    {
      if (!first.IsOnSameLine( second ))
      {
        return null;
      }
      Interval common = Interval.Intersection( first.range, second.range );
      return common != null ? new CellInterval( common, first.location, first.vertical ) : null;
    }

    /// <summary>
    /// The smallest interval on the line of the first that holds both ranges.
    /// </summary>
    public static CellInterval Combine( CellInterval first, CellInterval second )
    {
      return new CellInterval( Interval.Union( first.range, second.range ), first.location, first.vertical );
    }
  }
}
