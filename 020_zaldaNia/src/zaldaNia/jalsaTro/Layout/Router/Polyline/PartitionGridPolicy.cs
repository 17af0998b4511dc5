using System;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Util;

using IList = zaldaNia.jalsaTro.Util.IList;
using IIterator = zaldaNia.jalsaTro.Util.IIterator;

namespace zaldaNia.jalsaTro.Layout.Router.Polyline
{
  /// <summary>
  /// Charges the partition cell reentrance penalty where a route enters a cell of the partition
  /// that it passed through before.
  /// </summary>
  public class PartitionGridPolicy : PathSearchPolicy
  {
    protected override double CalculateCostsBetweenEntrancesAndCells( SearchEntrance currentEntrance,
        PartitionCell enteredCell, CellInterval enterInterval, PolylineEdgeRoute edgeCellInfo, double maxAllowedCosts )
    {
      for (SearchEntrance e = currentEntrance; e != null; e = e.PreviousEntrance)
      {
        if (e.Cell == enteredCell)
          return Context.CurrentEdgeLayoutDescriptor.PenaltySettings.PartitionGridCellReentrancePenalty;
      }
      return 0;
    }
  }
}
