using System;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Util;

using IList = zaldaNia.jalsaTro.Util.IList;
using IIterator = zaldaNia.jalsaTro.Util.IIterator;

namespace zaldaNia.jalsaTro.Layout.Router.Polyline
{
  /// <summary>
  /// Charges the minimal node to edge (or group node to edge) distance penalty where a route enters
  /// a cell through an interval that lies wholly closer than the router's minimal node to edge
  /// distance to a node other than its ends (or a group holding neither) near the two cells, and the
  /// bends in node to edge distance penalty where it bends in a cell entered so.
  /// </summary>
  public class MinimumDistancePolicy : PathSearchPolicy
  {
    protected override double CalculateCostsBetweenEntrancesAndCells( SearchEntrance currentEntrance,
        PartitionCell enteredCell, CellInterval enterInterval, PolylineEdgeRoute edgeCellInfo, double maxAllowedCosts )
    {
      PenaltySettings penalties = Context.CurrentEdgeLayoutDescriptor.PenaltySettings;
      double costs = 0;
      bool node, group;
      Check( enterInterval, currentEntrance.Cell, enteredCell, out node, out group );
      if (node)
        costs += penalties.MinimalNodeToEdgeDistancePenalty;
      if (group)
        costs += penalties.MinimalGroupNodeToEdgeDistancePenalty;
      if (edgeCellInfo.BendCount > 0 && currentEntrance.EnterInterval != null && currentEntrance.PreviousEntrance != null)
      {
        Check( currentEntrance.EnterInterval, currentEntrance.PreviousEntrance.Cell, currentEntrance.Cell, out node, out group );
        if (node || group)
          costs += penalties.BendsInNodeToEdgeDistancePenalty;
      }
      return costs;
    }

    /// <summary>
    /// Whether the interval, on the border of the two cells, lies wholly too close to a node, or to a
    /// group node, that covers one of the two cells or a neighbour of theirs.
    /// </summary>
    private void Check( CellInterval interval, PartitionCell first, PartitionCell second, out bool node, out bool group )
    {
      node = group = false;
      double distance = Configuration.Edgerouter.MinimalNodeToEdgeDistance;
      if (distance <= 0)
        return;
      Point2D a = interval.Vertical ? new Point2D( interval.Location, interval.Range.Min ) : new Point2D( interval.Range.Min, interval.Location );
      Point2D b = interval.Vertical ? new Point2D( interval.Location, interval.Range.Max ) : new Point2D( interval.Range.Max, interval.Location );
      Edge edge = Context.CurrentEdge;
      GraphPartition partition = Configuration.Edgerouter.Partition;
      IList cells = new ObjectList();
      cells.Add( first );
      cells.Add( second );
      cells.AddAll( partition.GetNeighbors( first ) );
      cells.AddAll( partition.GetNeighbors( second ) );
      IIterator it = cells.GetIterator();
      while (it.HasNext && !(node && group))
      {
        PartitionCell cell = (PartitionCell) it.Next();
        for (INodeCursor nc = NodeObstacleFilter.GetNodes( cell ).Nodes(); nc.Ok; nc.Next())
        {
          if (nc.Node != edge.Source && nc.Node != edge.Target && IsTooClose( nc.Node, a, b, distance ))
            node = true;
        }
        for (INodeCursor nc = GroupObstacleFilter.GetGroups( cell ).Nodes(); nc.Ok; nc.Next())
        {
          if (!GroupCrossingPolicy.IsEndOrAncestor( Configuration.Grouping, nc.Node, edge.Source )
              && !GroupCrossingPolicy.IsEndOrAncestor( Configuration.Grouping, nc.Node, edge.Target ) && IsTooClose( nc.Node, a, b, distance ))
            group = true;
        }
      }
    }

    /// <summary>
    /// Whether both ends of the interval, and so all of it, lie closer than the distance to the
    /// node's bounds (the distance to a rectangle is largest at an end of a segment).
    /// </summary>
    private bool IsTooClose( Node node, Point2D a, Point2D b, double distance )
    {
      RectangleD bounds = Configuration.Graph.GetBounds( node );
      return DistanceTo( bounds, a ) < distance && DistanceTo( bounds, b ) < distance;
    }

    private static double DistanceTo( RectangleD r, Point2D p )
    {
      double dx = Math.Max( 0, Math.Max( r.X - p.X, p.X - (r.X + r.Width) ) );
      double dy = Math.Max( 0, Math.Max( r.Y - p.Y, p.Y - (r.Y + r.Height) ) );
      return Math.Sqrt( dx * dx + dy * dy );
    }
  }
}
