using System;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Util;

using IList = zaldaNia.jalsaTro.Util.IList;
using IIterator = zaldaNia.jalsaTro.Util.IIterator;

namespace zaldaNia.jalsaTro.Layout.Router.Polyline
{
  /// <summary>
  /// Charges the port violation penalty where a route leaves its source through another side than
  /// the source's port constraint names, or, for a strong constraint, not through the cell of the
  /// port itself.
  /// </summary>
  public class PortCandidatePolicy : PathSearchPolicy
  {
    /// <summary>
    /// Whether the entrance is a first step of a route out of its source's cells.
    /// </summary>
    internal static bool IsStart( SearchEntrance entrance )
    {
      return entrance.PreviousEntrance != null && entrance.PreviousEntrance.PreviousEntrance == null;
    }

    protected internal override double GetFastCosts( SearchEntrance entrance )
    {
      if (!IsStart( entrance ))
        return 0;
      Edge edge = Context.CurrentEdge;
      PortConstraint pc = PortConstraint.GetSourcePortConstraint( Configuration.Graph, edge );
      if (pc == null)
        return 0;
      int violations = 0;
      if (!pc.AtAnySide && PartitionCell.Border.FromDirection( entrance.EnterDirection ) != PartitionCell.Border.FromPortConstraint( pc ))
        violations++;
      if (pc.Strong && !PortObstacleFilter.HoldsPort( entrance.Cell, edge, true ))
        violations++;
      return violations * Context.CurrentEdgeLayoutDescriptor.PenaltySettings.PortViolationPenalty;
    }
  }
}
