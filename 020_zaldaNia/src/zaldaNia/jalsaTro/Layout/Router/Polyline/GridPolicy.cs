using System;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Util;

using IList = zaldaNia.jalsaTro.Util.IList;
using IIterator = zaldaNia.jalsaTro.Util.IIterator;

namespace zaldaNia.jalsaTro.Layout.Router.Polyline
{
  /// <summary>
  /// Where the router has a grid, charges the bend penalty for entering a cell that no grid line of
  /// the route's direction runs through: the route would have to jog to come onto the grid.
  /// </summary>
  public class GridPolicy : PathSearchPolicy
  {
    protected override double CalculateCostsBetweenEntrancesAndCells( SearchEntrance currentEntrance,
        PartitionCell enteredCell, CellInterval enterInterval, PolylineEdgeRoute edgeCellInfo, double maxAllowedCosts )
    {
      double[] lines = enteredCell.GetData( GridObstacleFilter.GridLinesKey ) as double[];
      if (lines == null)
        return 0;
      // Moving vertically (through a horizontal border), the route needs a vertical line, an x.
      double line = enterInterval.Vertical ? lines[1] : lines[0];
      return double.IsNaN( line ) ? Context.CurrentEdgeLayoutDescriptor.PenaltySettings.BendPenalty : 0;
    }
  }
}
