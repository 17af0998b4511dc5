using System;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Util;

using IList = zaldaNia.jalsaTro.Util.IList;
using IIterator = zaldaNia.jalsaTro.Util.IIterator;

namespace zaldaNia.jalsaTro.Layout.Router.Polyline
{
  /// <summary>
  /// Charges the edge crossing penalty for each route of another edge, registered in the cell the
  /// route enters, that runs across the route's direction there.
  /// </summary>
  public class EdgeCrossingPolicy : PathSearchPolicy
  {
    protected override double CalculateCostsBetweenEntrancesAndCells( SearchEntrance currentEntrance,
        PartitionCell enteredCell, CellInterval enterInterval, PolylineEdgeRoute edgeCellInfo, double maxAllowedCosts )
    {
      CellEdgeSegmentManager manager = enteredCell.GetSegmentManager();
      if (manager == null)
        return 0;
      // A route enters through a horizontal border moving vertically, and the other way round.
      bool movingVertically = !enterInterval.Vertical;
      int crossings = 0;
      IIterator it = manager.Entries.GetIterator();
      while (it.HasNext)
      {
        PolylineEdgeRoute other = ((CellEdgeSegmentManager.CellEntry) it.Next()).Info;
        if (other.Edge != Context.CurrentEdge && RunsAcross( other, movingVertically ))
          crossings++;
      }
      return crossings * Context.CurrentEdgeLayoutDescriptor.PenaltySettings.EdgeCrossingPenalty;
    }

    private static bool RunsAcross( PolylineEdgeRoute other, bool vertically )
    {
      return (other.EnterDirection != Direction.None && other.EnterDirection.Vertical != vertically)
             || (other.ExitDirection != Direction.None && other.ExitDirection.Vertical != vertically);
    }
  }
}
