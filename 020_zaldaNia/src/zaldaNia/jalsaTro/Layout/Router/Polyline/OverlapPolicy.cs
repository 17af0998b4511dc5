using System;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Util;

using IList = zaldaNia.jalsaTro.Util.IList;
using IIterator = zaldaNia.jalsaTro.Util.IIterator;

namespace zaldaNia.jalsaTro.Layout.Router.Polyline
{
  /// <summary>
  /// Charges the minimal edge to edge distance penalty where a route enters a cell through an
  /// interval that lies wholly closer than the edge's minimal edge to edge distance to the crossing
  /// of another edge registered on the same border: the two routes could not keep apart there.
  /// </summary>
  public class OverlapPolicy : PathSearchPolicy
  {
    protected override double CalculateCostsBetweenEntrancesAndCells( SearchEntrance currentEntrance,
        PartitionCell enteredCell, CellInterval enterInterval, PolylineEdgeRoute edgeCellInfo, double maxAllowedCosts )
    {
      CellEdgeSegmentManager manager = enteredCell.GetSegmentManager();
      if (manager == null)
        return 0;
      PolylineRouterSettings descriptor = Context.CurrentEdgeLayoutDescriptor;
      double distance = descriptor.MinimalEdgeToEdgeDistance;
      int overlaps = 0;
      IIterator it = manager.Entries.GetIterator();
      while (it.HasNext)
      {
        PolylineEdgeRoute other = ((CellEdgeSegmentManager.CellEntry) it.Next()).Info;
        if (other.Edge != Context.CurrentEdge
            && (IsTooClose( enterInterval, other.EnterInterval, distance ) || IsTooClose( enterInterval, other.ExitInterval, distance )))
          overlaps++;
      }
      return overlaps * descriptor.PenaltySettings.MinimalEdgeToEdgeDistancePenalty;
    }

    private static bool IsTooClose( CellInterval interval, CellInterval other, double distance )
    {
      return other != null && other.Vertical == interval.Vertical && Math.Abs( other.Location - interval.Location ) < 1e-6
             && interval.Range.Min > other.Range.Min - distance && interval.Range.Max < other.Range.Max + distance;
    }
  }
}
