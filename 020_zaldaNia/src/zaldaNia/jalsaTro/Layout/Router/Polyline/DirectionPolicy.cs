using System;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Util;

using IList = zaldaNia.jalsaTro.Util.IList;
using IIterator = zaldaNia.jalsaTro.Util.IIterator;

namespace zaldaNia.jalsaTro.Layout.Router.Polyline
{
  /// <summary>
  /// Charges the port violation penalty where a route reaches its target from another direction
  /// than the target's port constraint gives (entering through the named side), or, for a strong
  /// constraint, not from the cell of the port itself.
  /// </summary>
  public class DirectionPolicy : PathSearchPolicy
  {
    protected override double CalculateCostsBetweenEntrancesAndCells( SearchEntrance currentEntrance,
        PartitionCell enteredCell, CellInterval enterInterval, PolylineEdgeRoute edgeCellInfo, double maxAllowedCosts )
    {
      if (!Context.ContainsTarget( enteredCell ) || Context.ContainsTarget( currentEntrance.Cell ))
        return 0;
      Edge edge = Context.CurrentEdge;
      PortConstraint pc = PortConstraint.GetTargetPortConstraint( Configuration.Graph, edge );
      if (pc == null)
        return 0;
      Direction direction = PathSearch.GetEntranceDirection( currentEntrance, enteredCell );
      int violations = 0;
      // Moving down, a route enters the target through its north side.
      if (!pc.AtAnySide && PartitionCell.Border.FromMirroredDirection( direction ) != PartitionCell.Border.FromPortConstraint( pc ))
        violations++;
      if (pc.Strong && !PortObstacleFilter.HoldsPort( currentEntrance.Cell, edge, false ))
        violations++;
      return violations * Context.CurrentEdgeLayoutDescriptor.PenaltySettings.PortViolationPenalty;
    }
  }
}
