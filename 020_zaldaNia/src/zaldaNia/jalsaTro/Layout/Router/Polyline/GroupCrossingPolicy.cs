using System;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Layout.Grouping;
using zaldaNia.jalsaTro.Util;

using IList = zaldaNia.jalsaTro.Util.IList;
using IIterator = zaldaNia.jalsaTro.Util.IIterator;

namespace zaldaNia.jalsaTro.Layout.Router.Polyline
{
  /// <summary>
  /// Charges the group node crossing penalty for each group border that a route crosses, unless the
  /// group is one of the edge's ends or holds one of them (the route must cross its border then).
  /// </summary>
  public class GroupCrossingPolicy : PathSearchPolicy
  {
    protected override double CalculateCostsBetweenEntrancesAndCells( SearchEntrance currentEntrance,
        PartitionCell enteredCell, CellInterval enterInterval, PolylineEdgeRoute edgeCellInfo, double maxAllowedCosts )
    {
      NodeList left = GroupObstacleFilter.GetGroups( currentEntrance.Cell );
      NodeList entered = GroupObstacleFilter.GetGroups( enteredCell );
      int crossed = Count( left, entered ) + Count( entered, left );
      return crossed * Context.CurrentEdgeLayoutDescriptor.PenaltySettings.GroupNodeCrossingPenalty;
    }

    /// <summary>
    /// The groups of the first list, missing in the second, whose borders the edge need not cross.
    /// </summary>
    private int Count( NodeList groups, NodeList others )
    {
      Edge edge = Context.CurrentEdge;
      int count = 0;
      for (INodeCursor nc = groups.Nodes(); nc.Ok; nc.Next())
      {
        Node group = nc.Node;
        if (!others.Contains( group ) && !IsEndOrAncestor( Configuration.Grouping, group, edge.Source ) && !IsEndOrAncestor( Configuration.Grouping, group, edge.Target ))
          count++;
      }
      return count;
    }

    /// <summary>
    /// Whether the group is the node itself or holds it.
    /// </summary>
    internal static bool IsEndOrAncestor( GroupHierarchy grouping, Node group, Node node )
    {
      return node == group || grouping.GetRepresentativeInGroup( node, group ) != null;
    }
  }
}
