using System.Collections.Generic;
using zaldaNia.belsaLix.Algorithms.Router.Polyline;
using Edge = zaldaNia.Algorithms.Edge;
using Path = zaldaNia.Layout.Router.Polyline.Path;

namespace zaldaNia.belsaLix.Algorithms.Router.Polyline
{
  /// <summary>
  ///   This path search extension keeps edge routes at a minimum distance from their source and target nodes.
  ///   <para>
  ///     Cells around the constrained end points are marked as source or target cells. Leaving the source area
  ///     and entering the target area costs at least the minimum distance, and the final end points of the edges
  ///     are taken from the constraints.
  ///   </para>
  /// </summary>
  internal class RouteDistanceConstraintStage : PathSearchExtensionBase, IIntervalProvider
  {
    private IRouteDistanceConstraints routeConstraints;
    private bool hasIncomingConstraint;
    private bool hasOutgoingConstraint;
    private bool insideIncomingArea;
    private double minimumDistance;

    // whether we should consider distance constraints at all
    private bool hasConstraints;

    // all outgoing constraints
    private IList<object> outgoing;

    protected internal override void Initialize(LayoutGraph graph)
    {
      base.Initialize(graph);
    }

    /// <summary>
    ///   Clears the variables with long ranges.
    /// </summary>
    protected internal override void CleanUp()
    {
      base.CleanUp();
      routeConstraints = null;
      outgoing = null;
    }

    /// <summary>
    ///   Determines whether incoming and/or outgoing constraints are present for the current edge and marks the
    ///   cells at the constrained end points.
    /// </summary>
    protected internal override void InitializeEdge(PathSearchContext context)
    {
      base.InitializeEdge(context);
      minimumDistance = context.GetSettings().Distances.GetMinimumDistance();
      // short cut
      if (minimumDistance <= 0)
      {
        hasConstraints = false;
        return;
      }
      routeConstraints = context.GetCurrentEdgeData().GetDistanceConstraints();
      var governing = routeConstraints.GetConstraints(true);
      hasIncomingConstraint = governing != null && !CollectionUtil.IsEmpty<object>(governing);
      governing = routeConstraints.GetConstraints(false);
      hasOutgoingConstraint = governing != null && !CollectionUtil.IsEmpty<object>(governing);
      hasConstraints = hasIncomingConstraint || hasOutgoingConstraint;
      if (hasConstraints)
      {
        var incoming = routeConstraints.GetTerminalConstraints(true);
        if (incoming.Count > 0)
        {
          AddTerminalCells(context.GetCurrentEdgeData(), incoming, true);
        }

        outgoing = routeConstraints.GetTerminalConstraints(false);
        if (outgoing.Count > 0)
        {
          AddTerminalCells(context.GetCurrentEdgeData(), outgoing, false);
          context.IntervalProviders.Add(this);
        }
      }
    }

    /// <summary>
    ///   Marks all cells at constraint points that lie outside the source or target node as source or target cells.
    /// </summary>
    private void AddTerminalCells(EdgeRoutingData edgeData, IList<object> constraints, bool atSource)
    {
      var node = atSource ? edgeData.Source : edgeData.Target;
      var bounds = node.GetBounds();
      var enlarged = new RectD(bounds.X - 1e-06, bounds.Y - 1e-06, bounds.Width + 2e-06, bounds.Height + 2e-06);
      var i = CollectionUtil.Cursor<object>(constraints);
      while (i.HasNext())
      {
        var point = routeConstraints.GetConstraintPoint((DistanceConstraint) i.Next(), atSource);
        if (RectD.Contains(enlarged.X, enlarged.Y, enlarged.Width, enlarged.Height, point.X, point.Y, true))
        {
          continue;
        }
        var pointBox = new RectD(point.X - 1e-06, point.Y - 1e-06, 2e-06, 2e-06);
        var cells = CollectionUtil.Cursor<object>(GetConfiguration().Partition.CellIndex.FindCells(pointBox));
        while (cells.HasNext())
        {
          var cell = (PartitionCell) cells.Next();
          if (atSource)
          {
            Context.AddSourceCell(cell);
          }
          else
          {
            Context.AddTargetCell(cell);
          }
        }
      }
    }

    /// <summary>
    ///   Removes the stage as interval provider when the current edge is done.
    /// </summary>
    protected internal override void CleanupEdge(PathSearchContext context)
    {
      base.CleanupEdge(context);
      if (hasConstraints)
      {
        if (outgoing.Count > 0)
        {
          context.IntervalProviders.Remove(this);
        }
      }
    }

    /// <summary>
    ///   Removes the stage as interval provider when a path has been found.
    /// </summary>
    protected internal override void FinalizePath(Path route)
    {
      base.FinalizePath(route);
      if (hasConstraints)
      {
        if (outgoing.Count > 0)
        {
          Context.IntervalProviders.Remove(this);
        }
      }
    }

    /// <summary>
    ///   Determines whether the path so far lies completely in the source area before the costs are calculated.
    /// </summary>
    internal override void CalculateCosts(CellEntrance entrance, PartitionCell enteredCell,
      OrthogonalInterval[] intervals, EdgeCellInfo[] cellInfos, double[] costs, double[] maxCosts)
    {
      if (hasConstraints)
      {
        insideIncomingArea = hasIncomingConstraint;
        var current = entrance;
        while (insideIncomingArea && current != null)
        {
          insideIncomingArea = Context.IsSourceCell(current.Cell);
          current = current.GetPrevious();
        }
        base.CalculateCosts(entrance, enteredCell, intervals, cellInfos, costs, maxCosts);
      }
    }

    /// <summary>
    ///   Returns the cost for leaving the source area and entering the target area.
    /// </summary>
    protected override double CalculateCost(CellEntrance entrance, PartitionCell enteredCell,
      OrthogonalInterval interval, EdgeCellInfo cellInfo, double maxCost)
    {
      var cell = entrance.Cell;
      double cost = 0;
      if (insideIncomingArea)
      {
        cost = minimumDistance;
        var i = CollectionUtil.Cursor<object>(routeConstraints.GetConstraints(cell, enteredCell, interval, true));
        while (i.HasNext())
        {
          var constraint = (DistanceConstraint) i.Next();
          cost = System.Math.Min(cost, constraint.GetMinimumDistance());
        }
      }
      if (cost > maxCost)
      {
        return cost;
      }
      var targetCost = ComputeCost(cell, enteredCell, interval);
      return cost + targetCost;
    }

    /// <summary>
    ///   Returns the cost for entering the target area.
    /// </summary>
    private double ComputeCost(PartitionCell source, PartitionCell target, OrthogonalInterval interval)
    {
      double cost = 0;
      if (hasOutgoingConstraint)
      {
        if (!Context.IsTargetCell(source))
        {
          if (Context.IsTargetCell(target))
          {
            cost = minimumDistance;
            var i = CollectionUtil.Cursor<object>(routeConstraints.GetConstraints(source, target, interval, false));
            while (i.HasNext())
            {
              var constraint = (DistanceConstraint) i.Next();
              cost = System.Math.Min(cost, routeConstraints.GetDistance(constraint));
            }
          }
        }
      }
      return cost;
    }

    /// <summary>
    ///   Adds single point intervals at the constraint points where the given interval enters the target area.
    /// </summary>
    public virtual void AppendIntervals(CellEntrance entrance, PartitionCell cell, OrthogonalInterval interval,
      IList<object> result, PathSearchContext context)
    {
      if (outgoing.Count > 0)
      {
        if (context.IsTargetCell(cell))
        {
          var i = CollectionUtil.Cursor<object>(routeConstraints.GetConstraints(outgoing, entrance.Cell, cell, false));
          while (i.HasNext())
          {
            var constraint = (DistanceConstraint) i.Next();
            var point = routeConstraints.GetConstraintPoint(constraint, false);
            var coordinate = interval.Vertical ? point.Y : point.X;
            if (interval.Range.Contains(coordinate))
            {
              result.Add(new OrthogonalInterval(coordinate, coordinate, interval.LineCoordinate, interval.Vertical));
            }
          }
        }
      }
    }

    /// <summary>
    ///   Determines the minimum cost that can be added to the given entrance due to constraints.
    /// </summary>
    protected internal override double CalculateHeuristicCost(CellEntrance entrance)
    {
      if (!hasConstraints)
      {
        return 0;
      }
      var previous = entrance.GetPrevious();
      double cost1 = 0;
      double cost2 = 0;
      if (previous != null)
      {
        if (hasIncomingConstraint && Context.IsSourceCell(previous.Cell))
        {
          cost1 = minimumDistance;
          var i = CollectionUtil.Cursor<object>(
            routeConstraints.GetConstraints(previous.Cell, entrance.Cell, entrance.GetInterval(), true));
          while (i.HasNext())
          {
            var constraint = (DistanceConstraint) i.Next();
            cost1 = System.Math.Min(cost1, constraint.GetMinimumDistance());
          }
        }
        cost2 = ComputeCost(previous.Cell, entrance.Cell, entrance.GetInterval());
      }
      return cost1 + cost2;
    }

    /// <summary>
    ///   Adds start entrances at the constraint points on the border of the source area.
    /// </summary>
    protected internal override void AppendStartEntrances(IList<object> entrances)
    {
      if (!hasConstraints)
      {
        return;
      }
      var incoming = routeConstraints.GetTerminalConstraints(true);
      if (CollectionUtil.IsEmpty<object>(incoming))
      {
        return;
      }
      var context = Context;
      var portConstraint = context.GetCurrentEdgeData().GetSourcePortConstraint();
      var side = portConstraint != null && portConstraint.HasSide() ? portConstraint.GetSide() : null;
      for (int index = 0, count = context.GetSourceCellCount(); index < count; index++)
      {
        var cell = context.GetSourceCell(index);
        var entrance = new CellEntrance(cell);
        var neighbors = CollectionUtil.Cursor<object>(GetConfiguration().Partition.CellIndex.GetNeighbors(cell));
        while (neighbors.HasNext())
        {
          var neighbor = (PartitionCell) neighbors.Next();
          if (context.IsSourceCell(neighbor))
          {
            continue;
          }
          if (side != null && !PartitionCell.GetSides(neighbor).Contains(side))
          {
            continue;
          }
          var commonInterval = PartitionUtil.GetCommonInterval(cell, neighbor);
          var i = CollectionUtil.Cursor<object>(routeConstraints.GetConstraints(incoming, cell, neighbor, true));
          while (i.HasNext())
          {
            var constraint = (DistanceConstraint) i.Next();
            var point = routeConstraints.GetConstraintPoint(constraint, true);
            var coordinate = commonInterval.Vertical ? point.Y : point.X;
            if (commonInterval.Range.Contains(coordinate))
            {
              var direction = PartitionUtil.GetDirection(entrance, neighbor);
              var interval = new OrthogonalInterval(coordinate, coordinate, commonInterval.LineCoordinate,
                commonInterval.Vertical);
              var startEntrance = new CellEntrance(neighbor);
              startEntrance.SetDirection(direction);
              startEntrance.SetInterval(interval);
              startEntrance.SetPrevious(entrance);
              entrances.Add(startEntrance);
            }
          }
        }
      }
    }

    /// <summary>
    ///   Assigns the constraints to the found paths and moves the end points of the edges to the constraint points.
    /// </summary>
    protected internal override void FinalizeResult(PathSearchResult result)
    {
      base.FinalizeResult(result);
      var edges = Context.GetEdges();
      while (edges.Ok())
      {
        var edge = edges.Edge;
        var path = result.GetPath(edge);
        if (path != null)
        {
          var constraints = Context.GetEdgeData(edge).GetDistanceConstraints();
          var mappers1 = constraints.GetConstraints(path, true);
          var mappers2 = constraints.GetConstraints(path, false);
          constraints.AssignConstraints(path, mappers1, true);
          constraints.AssignConstraints(path, mappers2, false);
          ApplyEndPoint(edge, constraints, mappers1, true);
          ApplyEndPoint(edge, constraints, mappers2, false);
        }
        edges.Next();
      }
    }

    /// <summary>
    ///   Sets the source or target point of the edge to the point of the first effective constraint.
    /// </summary>
    private void ApplyEndPoint(Edge edge, IRouteDistanceConstraints constraints, IList<object> assigned,
      bool atSource)
    {
      if (assigned != null && assigned.Count > 0)
      {
        var effective = constraints.GetEffectiveConstraints(assigned);
        var constraint = effective.Count > 0 ? (DistanceConstraint) effective[0] : null;
        if (constraint != null)
        {
          var point = constraints.GetConstraintPoint(constraint, atSource);
          var edgeLayout = Context.GetGraphLayout().GetEdgeLayout(edge);
          if (atSource)
          {
            edgeLayout.SetSourcePoint(point);
          }
          else
          {
            edgeLayout.SetTargetPoint(point);
          }
        }
      }
    }
  }
}
