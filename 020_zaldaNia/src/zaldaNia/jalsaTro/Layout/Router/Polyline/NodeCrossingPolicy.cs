using System;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Util;

using IList = zaldaNia.jalsaTro.Util.IList;
using IIterator = zaldaNia.jalsaTro.Util.IIterator;

namespace zaldaNia.jalsaTro.Layout.Router.Polyline
{
  /// <summary>
  /// Charges the node crossing penalty for each node, other than the edge's own ends, that covers a
  /// cell the route enters.
  /// </summary>
  public class NodeCrossingPolicy : PathSearchPolicy
  {
    protected override double CalculateCostsBetweenEntrancesAndCells( SearchEntrance currentEntrance,
        PartitionCell enteredCell, CellInterval enterInterval, PolylineEdgeRoute edgeCellInfo, double maxAllowedCosts )
    {
      Edge edge = Context.CurrentEdge;
      int crossed = 0;
      for (INodeCursor nc = NodeObstacleFilter.GetNodes( enteredCell ).Nodes(); nc.Ok; nc.Next())
      {
        if (nc.Node != edge.Source && nc.Node != edge.Target)
          crossed++;
      }
      return crossed * Context.CurrentEdgeLayoutDescriptor.PenaltySettings.NodeCrossingPenalty;
    }
  }
}
