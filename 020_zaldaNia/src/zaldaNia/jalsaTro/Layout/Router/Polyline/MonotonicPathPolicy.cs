/*
 * Prices a search step into a neighbouring cell. It charges the monotony violation penalty once
 * when the step heads away from the combined target cell along an axis chosen for monotonic
 * routing. It judges this only by the coordinate ranges of the current cell and the target.
 */
using System;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Util;

using IList = zaldaNia.jalsaTro.Util.IList;
using IIterator = zaldaNia.jalsaTro.Util.IIterator;

namespace zaldaNia.jalsaTro.Layout.Router.Polyline
{
  /// <summary>
  /// Charges the monotony violation penalty where a route moves away from its target along an axis
  /// that the edge's descriptor restricts to monotonic paths (its axis selection).
  /// </summary>
  public class MonotonicPathPolicy : PathSearchPolicy
  {
    protected override double CalculateCostsBetweenEntrancesAndCells( SearchEntrance currentEntrance,
        PartitionCell enteredCell, CellInterval enterInterval, PolylineEdgeRoute edgeCellInfo, double maxAllowedCosts )
    {
      PolylineRouterSettings descriptor = Context.CurrentEdgeLayoutDescriptor;
      RoutingAxes axes = descriptor.AxisSelection;
      // No axis is restricted, so no step is charged.
      if (axes == RoutingAxes.None)
        return 0;
      PartitionCell target = Context.CombinedTargetCell;
      PartitionCell cell = currentEntrance.Cell;
      bool away;
      switch (PathSearch.GetEntranceDirection( currentEntrance, enteredCell ))
      {
        // A step is charged only when the whole target lies beyond the cell. With cell X 0..50 and
        // target MinX 60, 60 >= 50, so a left step costs. With MinX 40 the ranges overlap and it
        // costs nothing.
        case Direction.Left: away = (axes & RoutingAxes.Horizontal) != 0 && target.MinX >= cell.MaxX; break;
        case Direction.Right: away = (axes & RoutingAxes.Horizontal) != 0 && target.MaxX <= cell.MinX; break;
        case Direction.Up: away = (axes & RoutingAxes.Vertical) != 0 && target.MinY >= cell.MaxY; break;
        case Direction.Down: away = (axes & RoutingAxes.Vertical) != 0 && target.MaxY <= cell.MinY; break;
        default: away = false; break;
      }
      return away ? descriptor.PenaltySettings.MonotonyViolationPenalty : 0;
    }
  }
}
