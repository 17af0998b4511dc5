using System;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Util;

using IList = zaldaNia.jalsaTro.Util.IList;
using IIterator = zaldaNia.jalsaTro.Util.IIterator;

namespace zaldaNia.jalsaTro.Layout.Router.Polyline
{
  /// <summary>
  /// Charges the minimal first/last segment length penalty where a route makes its first bend in a
  /// cell that reaches less far from its source than the edge's minimal first segment length.
  /// </summary>
  public class FirstSegmentPolicy : PathSearchPolicy
  {
    /// <summary>
    /// How far the cell reaches from the node's bounds in the direction, at most.
    /// </summary>
    internal static double Reach( RectangleD node, PartitionCell cell, Direction direction )
    {
      switch (direction)
      {
        case Direction.Right: return cell.MaxX - (node.X + node.Width);
        case Direction.Left: return node.X - cell.MinX;
        case Direction.Down: return cell.MaxY - (node.Y + node.Height);
        case Direction.Up: return node.Y - cell.MinY;
        default: return double.MaxValue;
      }
    }

    protected override double CalculateCostsBetweenEntrancesAndCells( SearchEntrance currentEntrance,
        PartitionCell enteredCell, CellInterval enterInterval, PolylineEdgeRoute edgeCellInfo, double maxAllowedCosts )
    {
      if (edgeCellInfo.BendCount == 0 || !IsStraightFromSource( currentEntrance ))
        return 0;
      PolylineRouterSettings descriptor = Context.CurrentEdgeLayoutDescriptor;
      RectangleD source = Configuration.Graph.GetBounds( Context.CurrentEdge.Source );
      return Reach( source, currentEntrance.Cell, currentEntrance.EnterDirection ) < descriptor.MinimalFirstSegmentLength
          ? descriptor.PenaltySettings.MinimalFirstLastSegmentLengthPenalty : 0;
    }

    /// <summary>
    /// Whether the route came to the entrance from its source without a bend.
    /// </summary>
    private static bool IsStraightFromSource( SearchEntrance entrance )
    {
      for (SearchEntrance e = entrance; e.PreviousEntrance != null; e = e.PreviousEntrance)
      {
        if (e.EnterDirection != entrance.EnterDirection)
          return false;
      }
      return true;
    }
  }
}
