using System;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Util;

using IList = zaldaNia.jalsaTro.Util.IList;
using IIterator = zaldaNia.jalsaTro.Util.IIterator;

namespace zaldaNia.jalsaTro.Layout.Router.Polyline
{
  /// <summary>
  /// Charges the minimal first/last segment length penalty where a route bends in the cell from
  /// which it enters its target and that cell reaches less far from the target than the edge's
  /// minimal last segment length.
  /// </summary>
  public class LastSegmentPolicy : PathSearchPolicy
  {
    protected override double CalculateCostsBetweenEntrancesAndCells( SearchEntrance currentEntrance,
        PartitionCell enteredCell, CellInterval enterInterval, PolylineEdgeRoute edgeCellInfo, double maxAllowedCosts )
    {
      if (edgeCellInfo.BendCount == 0 || !Context.ContainsTarget( enteredCell ) || Context.ContainsTarget( currentEntrance.Cell ))
        return 0;
      PolylineRouterSettings descriptor = Context.CurrentEdgeLayoutDescriptor;
      RectangleD target = Configuration.Graph.GetBounds( Context.CurrentEdge.Target );
      Direction direction = PathSearch.GetEntranceDirection( currentEntrance, enteredCell );
      // Seen from the target, the cell lies against the direction of the last segment.
      return FirstSegmentPolicy.Reach( target, currentEntrance.Cell, direction.Mirror ) < descriptor.MinimalLastSegmentLength
          ? descriptor.PenaltySettings.MinimalFirstLastSegmentLengthPenalty : 0;
    }
  }
}
