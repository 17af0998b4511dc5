using System;
using zaldaNia.jalsaTro.Algorithms.Geometry;

namespace zaldaNia.jalsaTro.Layout.Router.Polyline
{
  /// <summary>
  /// A closed interval [Min, Max] of coordinates on one axis: a segment's location range or extension,
  /// a channel's width or length.
  /// </summary>
  public class Interval
  {
    private readonly double min;
    private readonly double max;

    /// <summary>
    /// The interval between the two bounds, given in either order.
    /// </summary>
    public Interval( double bound1, double bound2 )
    {
      this.min = Math.Min( bound1, bound2 );
      this.max = Math.Max( bound1, bound2 );
    }

    public virtual double Min
    {
      get { return min; }
    }

    public virtual double Max
    {
      get { return max; }
    }

    public virtual double Size
    {
      get { return max - min; }
    }

    public virtual double Center
    {
      get { return (min + max) / 2; }
    }

    public virtual bool Contains( double value )
    {
      return min <= value && value <= max;
    }

    public virtual bool Contains( Interval other )
    {
      return min <= other.min && other.max <= max;
    }

    public virtual bool Intersects( Interval other )
    {
      return Intersects( other, 0 );
    }

    /// <summary>
    /// Whether the two intervals share a point, the given tolerance being added to the overlap.
    /// </summary>
    public virtual bool Intersects( Interval other, double epsilon )
    {
      return other.min <= max + epsilon && min <= other.max + epsilon;
    }

    /// <summary>
    /// The length of the gap between the two intervals, 0 when they intersect.
    /// </summary>
    public virtual double DistanceTo( Interval other )
    {
      return Math.Max( 0, Math.Max( other.min - max, min - other.max ) );
    }

    /// <summary>
    /// The point of this interval that is nearest to the given value.
    /// </summary>
    public virtual double GetClosest( double value )
    {
      return Math.Min( max, Math.Max( min, value ) );
    }

    /// <summary>
    /// The smallest interval that holds both intervals.
    /// </summary>
    public static Interval Union( Interval first, Interval second )
    {
      return new Interval( Math.Min( first.min, second.min ), Math.Max( first.max, second.max ) );
    }

    /// <summary>
    /// Like <see cref="Union"/>.
    /// </summary>
    public static Interval Combine( Interval first, Interval second )
    {
      return Union( first, second );
    }

    public static Interval CalcUnion( Interval first, Interval second )
    {
      return Union( first, second );
    }

    /// <summary>
    /// The smallest interval that holds the interval and the value.
    /// </summary>
    public static Interval CalcUnion( Interval interval, double value )
    {
      return new Interval( Math.Min( interval.min, value ), Math.Max( interval.max, value ) );
    }

    /// <summary>
    /// The common part of both intervals, or <c>null</c> when they are disjoint.
    /// </summary>
    public static Interval Intersection( Interval first, Interval second )
    {
      double low = Math.Max( first.min, second.min );
      double high = Math.Min( first.max, second.max );
      return low <= high ? new Interval( low, high ) : null;
    }

    /// <summary>
    /// The interval between two disjoint intervals, or <c>null</c> when they intersect.
    /// </summary>
    public static Interval CalcGap( Interval first, Interval second )
    {
      if (first.max < second.min)
      {
        return new Interval( first.max, second.min );
      }
      if (second.max < first.min)
      {
        return new Interval( second.max, first.min );
      }
      return null;
    }

    /// <summary>
    /// The rectangle spanned by an interval on the x-axis and one on the y-axis.
    /// </summary>
    public static RectangleD CreateRectangle( Interval xInterval, Interval yInterval )
    {
      return new RectangleD( xInterval.min, yInterval.min, xInterval.Size, yInterval.Size );
    }

    public override string ToString()
    {
      return "[" + min + ", " + max + "]";
    }
  }
}
