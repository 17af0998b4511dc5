using System;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Util;

using IList = zaldaNia.jalsaTro.Util.IList;
using IIterator = zaldaNia.jalsaTro.Util.IIterator;

namespace zaldaNia.jalsaTro.Layout.Router.Polyline
{
  /// <summary>
  /// Prices the length of a route: the distance between the middles of the intervals through which
  /// it enters a cell and leaves it, and as the estimate of the rest the distance to the target's
  /// cells. A length of the whole routing area (its width plus height) costs <see cref="LengthCost"/>.
  /// </summary>
  public class PathLengthPolicy : PathSearchPolicy
  {
    internal const double LengthCost = 10;

    /// <summary>
    /// The middle of the interval, or of the cell where the interval is missing.
    /// </summary>
    internal static Point2D GetMiddle( CellInterval interval, PartitionCell cell )
    {
      if (interval == null)
        return new Point2D( (cell.MinX + cell.MaxX) * 0.5, (cell.MinY + cell.MaxY) * 0.5 );
      return interval.Vertical
          ? new Point2D( interval.Location, interval.Range.Center )
          : new Point2D( interval.Range.Center, interval.Location );
    }

    private double Scale
    {
      get { return LengthCost / Math.Max( 1, Context.GetRoutingSize() ); }
    }

    protected override double CalculateCostsBetweenEntrancesAndCells( SearchEntrance currentEntrance,
        PartitionCell enteredCell, CellInterval enterInterval, PolylineEdgeRoute edgeCellInfo, double maxAllowedCosts )
    {
      Point2D from = GetMiddle( currentEntrance.EnterInterval, currentEntrance.Cell );
      Point2D to = GetMiddle( enterInterval, enteredCell );
      return Scale * (Math.Abs( to.X - from.X ) + Math.Abs( to.Y - from.Y ));
    }

    protected internal override double GetFastCosts( SearchEntrance entrance )
    {
      Point2D p = GetMiddle( entrance.EnterInterval, entrance.Cell );
      PartitionCell target = Context.CombinedTargetCell;
      double dx = Math.Max( 0, Math.Max( target.MinX - p.X, p.X - target.MaxX ) );
      double dy = Math.Max( 0, Math.Max( target.MinY - p.Y, p.Y - target.MaxY ) );
      return Scale * (dx + dy);
    }
  }
}
