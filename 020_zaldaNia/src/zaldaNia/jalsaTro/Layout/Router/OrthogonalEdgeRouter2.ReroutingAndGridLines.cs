/*
 * Picks edges whose current orthogonal routes cross others so they can be routed again, and
 * supplies the helpers used while routing. SelectEdgesToReroute gets candidate edges from
 * MarkEdgesToRoute, splits their present paths into horizontal and vertical segments, charges each
 * crossing to one edge by priority, and returns a bounded list in the order set by
 * CrossingCountComparer. The other methods read and update the router's shared maps (infoMap,
 * nodeBoxes, nodeMap, edgeWeights, markedNodes and the two predecessor maps) together with
 * geometry. They build fallback direct routes, rebuild a path found by a bidirectional search,
 * find the interval beside a node side, and count grid lines inside an interval. CheckSegmentSpace
 * combines the grid-line counts or the corner distance to decide whether a chain of segments has
 * room, penalizing and optionally marking the nodes of cramped segments.
 */
using System;
using System.Collections;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Algorithms.Util;
using IList = zaldaNia.jalsaTro.Util.IList;

namespace zaldaNia.jalsaTro.Layout.Router
{
	/// <summary>
	/// Computes orthogonal edge routes for specific edges.
  /// </summary>
  public partial class OrthogonalEdgeRouter2 : LayoutStage
  {
    /// <summary>
    /// Sets marks in markMap according to layoutMode2 and returns how many it set. Mode 2 takes
    /// only selected edges, mode 4 takes edges with a selected source or target node, and any other
    /// mode takes every edge. SelectEdgesToReroute uses the returned count to size its edge array.
    /// </summary>
    internal virtual int MarkEdgesToRoute(IEdgeMap markMap)
    {
      int emptyBinsCount = 0;
      IDataAccessor selectedNodes = geometry.GetDataProvider(SelectedNodesDpKey);
      IDataAccessor selectedEdges = geometry.GetDataProvider(SelectedEdgesDpKey);
      IEdgeCursor edges = geometry.CreateEdgeCursor();
      while (edges.Ok)
      {
        if (layoutMode2 == 2)
        {
          // only the selected edges
          if (selectedEdges.GetBool(edges.Edge))
          {
            markMap.SetBool(edges.Edge, true);
            emptyBinsCount++;
          }
        }
        else if (layoutMode2 == 4)
        {
          // edges at selected nodes
          Edge edge = edges.Edge;
          // An edge that is already true in markMap is neither set again nor counted.
          if ((selectedNodes.GetBool(edge.Source) || selectedNodes.GetBool(edge.Target))
            && !markMap.GetBool(edge))
          {
            markMap.SetBool(edge, true);
            emptyBinsCount++;
          }
        }
        else
        {
          markMap.SetBool(edges.Edge, true);
          emptyBinsCount++;
        }
        edges.Next();
      }
      return emptyBinsCount;
    }

    /// <summary>
    /// Returns edges charged with crossings, to be routed again; it stops at the first edge without
    /// a crossing and caps the list size.
    /// </summary>
    internal virtual EdgeList SelectEdgesToReroute()
    {
      // splits holds, per edge index, the number of crossings charged to that edge.
      int[] splits = new int[geometry.E];
      IEdgeMap markMap = MapFactory.CreateIndexEdgeMap(new bool[geometry.E]);
      int count = MarkEdgesToRoute(markMap);
      var sortedEdges = new Edge[count];
      IEdgeCursor edges = geometry.CreateEdgeCursor();
      while (edges.Ok)
      {
        if (markMap.GetBool(edges.Edge))
        {
          // Filling from the end stores the marked edges in reverse cursor order, and count falls
          // back to zero once all of them are stored.
          count--;
          sortedEdges[count] = edges.Edge;
        }
        edges.Next();
      }

      IList verticalSegments = new ObjectList(geometry.E);
      IList horizontalSegments = new ObjectList(geometry.E);
      for (int i = 0; i < sortedEdges.Length; i++)
      {
        Edge edge = sortedEdges[i];
        DoublyLinkedList points = geometry.GetPathList(edge);
        // The last point is taken off and replaced by a copy moved onto the target node border, on
        // the side facing the preceding point. For example, a preceding point left of the box sets
        // the end point's x to box.X and keeps its y.
        var sourcePoint = (Point2D) points.RemoveLast();
        var targetPoint = (Point2D) points.Last;
        NodeBox box = geometry.GetLayout(edge.Target);
        // move the end point onto the border of the target node
        if (targetPoint.XValue < box.X)
        {
          sourcePoint = new Point2D(box.X, sourcePoint.YValue);
        }
        else if (targetPoint.XValue > box.X + box.Width)
        {
          sourcePoint = new Point2D(box.X + box.Width, sourcePoint.YValue);
        }
        else if (targetPoint.YValue < box.Y)
        {
          sourcePoint = new Point2D(sourcePoint.XValue, box.Y);
        }
        else if (targetPoint.YValue > box.Y + box.Height)
        {
          sourcePoint = new Point2D(sourcePoint.XValue, box.Y + box.Height);
        }
        points.Add(sourcePoint);

        // move the start point onto the border of the source node
        sourcePoint = (Point2D) points.Pop();
        // The popped first point is snapped the same way against the source node and is not put
        // back; it becomes the start of the first segment.
        targetPoint = (Point2D) points.First;
        box = geometry.GetLayout(edge.Source);
        if (targetPoint.XValue < box.X)
        {
          sourcePoint = new Point2D(box.X, sourcePoint.YValue);
        }
        else if (targetPoint.XValue > box.X + box.Width)
        {
          sourcePoint = new Point2D(box.X + box.Width, sourcePoint.YValue);
        }
        else if (targetPoint.YValue < box.Y)
        {
          sourcePoint = new Point2D(sourcePoint.XValue, box.Y);
        }
        else if (targetPoint.YValue > box.Y + box.Height)
        {
          sourcePoint = new Point2D(sourcePoint.XValue, box.Y + box.Height);
        }

        // Each remaining point closes a segment from the previous point. A segment whose x
        // coordinates differ by less than Epsilon counts as vertical, and any other segment counts
        // as horizontal.
        while (!points.Empty)
        {
          targetPoint = (Point2D) points.Pop();
          var segment = new EdgeSegment(sourcePoint, targetPoint, edge);
          if (Math.Abs(sourcePoint.XValue - targetPoint.XValue) < Epsilon)
          {
            verticalSegments.Add(segment);
          }
          else
          {
            horizontalSegments.Add(segment);
          }
          sourcePoint = targetPoint;
        }
      }

      // The horizontal segments are sorted once so that, for each vertical segment, two binary
      // searches bound the candidate range. lowerKey and upperKey are reused as search keys with
      // only Start set.
      IComparer comparator = new SegmentEndpointComparer();
      SortHelper.Sort(horizontalSegments, comparator);
      var lowerKey = new EdgeSegment(null, null, null);
      var upperKey = new EdgeSegment(null, null, null);
      for (int i = 0; i < verticalSegments.Count; i++)
      {
        var vertical = (EdgeSegment) verticalSegments.Get(i);
        int priority = ((EdgeRouteRequest) edgeDataMap.Get(vertical.SourceEdge)).Priority;
        double x = vertical.Start.XValue;
        double minY;
        double maxY;
        if (vertical.Start.YValue < vertical.End.YValue)
        {
          minY = vertical.Start.YValue;
          maxY = vertical.End.YValue;
          lowerKey.Start = vertical.Start;
          upperKey.Start = vertical.End;
        }
        else
        {
          minY = vertical.End.YValue;
          maxY = vertical.Start.YValue;
          lowerKey.Start = vertical.End;
          upperKey.Start = vertical.Start;
        }

        int from = PortCandidateSource.BinarySearch(horizontalSegments, lowerKey, comparator);
        // A negative search result encodes the insertion point as -(point)-1, so it is turned back
        // into an index.
        if (from < 0)
        {
          from = -from - 1;
        }
        int to = PortCandidateSource.BinarySearch(horizontalSegments, upperKey, comparator);
        if (to < 0)
        {
          to = -to - 1;
        }

        for (int j = from; j < to; j++)
        {
          var horizontal = (EdgeSegment) horizontalSegments.Get(j);
          // A crossing counts only when the horizontal y lies strictly between the vertical ends
          // and the horizontal span strictly contains x; touching at an end does not count.
          if (horizontal.Start.YValue <= minY || horizontal.Start.YValue >= maxY)
          {
            continue;
          }
          double left = horizontal.Start.XValue;
          double right = horizontal.End.XValue;
          if (left > right)
          {
            right = horizontal.Start.XValue;
            left = horizontal.End.XValue;
          }
          if (left < x && right > x)
          {
            // the edge with the lower priority takes the crossing
            int otherPriority = ((EdgeRouteRequest) edgeDataMap.Get(horizontal.SourceEdge)).Priority;
            // The crossing is charged to the edge whose Priority value is smaller; equal
            // priorities charge neither edge.
            if (priority > otherPriority)
            {
              splits[horizontal.SourceEdge.Index]++;
            }
            else if (priority < otherPriority)
            {
              splits[vertical.SourceEdge.Index]++;
            }
          }
        }
      }

      SortHelper.Sort(sortedEdges, new CrossingCountComparer(splits));
      var result = new EdgeList();
      // maxEdges is a tenth of the edge count but at least 5. Because the check runs before each
      // add, the list can reach one more than maxEdges: E = 30 gives up to 6 edges, and E = 200 up
      // to 21.
      double maxEdges = Math.Max(0.1 * geometry.E, 5);
      for (int i = 0; i < sortedEdges.Length; i++)
      {
        Edge edge = sortedEdges[i];
        // The loop stops at the first edge with no charged crossings, so which edges are returned
        // depends on the comparer's order.
        if (splits[edge.Index] == 0 || result.Count > maxEdges)
        {
          break;
        }
        result.Add(edge);
      }
      return result;
    }

    /// <summary>
    /// Returns the largest extent among the intervals of the node's neighbours, skipping
    /// self-loops. The extent is measured in y when the node's own interval is horizontal and in x
    /// otherwise. Neighbours without an infoMap entry are skipped, and 0 is returned if none
    /// remain. The node itself needs an infoMap entry.
    /// </summary>
    private double nodeHeight(Node node)
    {
      double distance = 0;
      EdgeRouteInfo nn = (EdgeRouteInfo) infoMap.Get(node);
      bool horizontal = nn.IsHorizontal();

      double penalty;
      Edge adjacent = node.FirstOutEdge;
      while (adjacent != null)
      {
        if (!adjacent.SelfLoop)
        {
          EdgeRouteInfo adj = (EdgeRouteInfo) infoMap.Get(adjacent.GetOpposite(node));
          if (adj != null)
          {
            if (horizontal)
            {
              penalty = adj.MaxPoint.YValue - adj.MinPoint.YValue;
            }
            else
            {
              penalty = adj.MaxPoint.XValue - adj.MinPoint.XValue;
            }
            if (penalty > distance)
            {
              distance = penalty;
            }
          }
        }
        adjacent = adjacent.NextOutEdge;
      }

      // Incoming edges are scanned the same way, so neighbours in both directions count.
      adjacent = node.FirstInEdge;
      while (adjacent != null)
      {
        if (!adjacent.SelfLoop)
        {
          EdgeRouteInfo adj = (EdgeRouteInfo) infoMap.Get(adjacent.GetOpposite(node));
          if (adj != null)
          {
            if (horizontal)
            {
              penalty = adj.MaxPoint.YValue - adj.MinPoint.YValue;
            }
            else
            {
              penalty = adj.MaxPoint.XValue - adj.MinPoint.XValue;
            }
            if (penalty > distance)
            {
              distance = penalty;
            }
          }
        }
        adjacent = adjacent.NextInEdge;
      }
      return distance;
    }

    /// <summary>
    /// Builds the source-to-target edge list of a bidirectional search meeting at meetingNode.
    /// Forward predecessors lead back to source and are reversed; backward predecessors then lead
    /// on to target. Both predecessor chains must be complete, and when meetingNode is source or
    /// target that half of the list is empty.
    /// </summary>
    private EdgeList CollectPathEdges(Node source, Node meetingNode, Node target)
    {
      var path = new EdgeList();
      Node node = meetingNode;
      while (node != source)
      {
        var edge = (Edge) forwardPredecessorMap.Get(node);
        path.Add(edge);
        node = edge.GetOpposite(node);
      }
      path.Reverse();
      node = meetingNode;
      while (node != target)
      {
        var edge = (Edge) backwardPredecessorMap.Get(node);
        path.Add(edge);
        node = edge.GetOpposite(node);
      }
      return path;
    }

    /// <summary>
    /// Sets a fallback route between the edge's absolute source and target points without avoiding
    /// obstacles.
    /// </summary>
    private void CreateDirectRoute(Edge edge)
    {
      Node source = edge.Source;
      Node target = edge.Target;
      var points = new DoublyLinkedList();
      Point2D sourcePoint = geometry.GetSourcePointAbs(edge);
      Point2D targetPoint = geometry.GetTargetPointAbs(edge);
      points.Add(sourcePoint);
      if (edge.SelfLoop)
      {
        // A self-loop leaves vertically to margin below or above the source box, whichever side of
        // the centre the source point lies on. It then runs horizontally to margin right or left
        // of the target box and returns at the target point's height, which adds three bends.
        double margin = Math.Max(10, baseSpacing);
        NodeBox box = geometry.GetLayout(source);
        double y = sourcePoint.YValue > geometry.GetCenterY(source)
          ? box.Y + box.Height + margin
          : box.Y - margin;
        box = geometry.GetLayout(target);
        double x = targetPoint.XValue > geometry.GetCenterX(target)
          ? box.X + box.Width + margin
          : box.X - margin;
        points.Add(new Point2D(sourcePoint.XValue, y));
        points.Add(new Point2D(x, y));
        points.Add(new Point2D(x, targetPoint.YValue));
      }
      else if (sourcePoint.XValue != targetPoint.XValue && sourcePoint.YValue != targetPoint.YValue)
      {
        points.Add(new Point2D(sourcePoint.XValue, targetPoint.YValue));
      }
      points.Add(targetPoint);
      geometry.SetPath(edge, points);
    }

    /// <summary>
    /// Finds the interval beside one side of the node (1 north, 2 south, 4 east, 8 west) whose
    /// range contains position. The first matching primary interval wins. Otherwise, among the
    /// matching secondary intervals, the one whose position is nearest the node's y (north, south)
    /// or x (east, west) is chosen, with later ones winning ties. Returns null when nothing
    /// matches; side must be one of those four values.
    /// </summary>
    private EdgeRouteInfo FindClosestInterval(Node node, double position, sbyte side)
    {
      bool found = false;
      EdgeRouteInfo candidate;
      EdgeRouteInfo result = null;
      var sideLists = (NodeSideLists) nodeBoxes.Get(node);
      DoublyLinkedList primary = null;
      DoublyLinkedList secondary = null;
      double coordinate = 0;
      double bestDistance;
      switch (side)
      {
        case 1:
          primary = sideLists.NorthPrimary;
          secondary = sideLists.NorthSecondary;
          coordinate = geometry.GetY(node);
          break;
        case 2:
          primary = sideLists.SouthPrimary;
          secondary = sideLists.SouthSecondary;
          coordinate = geometry.GetY(node);
          break;
        case 4:
          primary = sideLists.EastPrimary;
          secondary = sideLists.EastSecondary;
          coordinate = geometry.GetX(node);
          break;
        case 8:
          primary = sideLists.WestPrimary;
          secondary = sideLists.WestSecondary;
          coordinate = geometry.GetX(node);
          break;
      }

      ICursor cursor = primary.Cursor();
      while (cursor.Ok && !found)
      {
        candidate = (EdgeRouteInfo) cursor.Current;
        if (position >= candidate.GetMin() && position <= candidate.GetMax())
        {
          result = candidate;
          found = true;
        }
        cursor.Next();
      }

      bestDistance = double.MaxValue;
      if (!found)
      {
        cursor = secondary.Cursor();
        while (cursor.Ok)
        {
          candidate = (EdgeRouteInfo) cursor.Current;
          if (position >= candidate.GetMin() && position <= candidate.GetMax()
            && Math.Abs(coordinate - candidate.GetPosition()) <= bestDistance)
          {
            bestDistance = Math.Abs(coordinate - candidate.GetPosition());
            result = candidate;
          }
          cursor.Next();
        }
      }
      return result;
    }

    /// <summary>
    /// Lists the grid values in [min, max), spaced bendLimit apart and starting from the grid
    /// offset's x (horizontal) or y. For example, offset 0, bendLimit 10, min 15 and max 40 give
    /// first 20 (since 10 is below min) and last 30 (since 40 is not below max), so the values are
    /// 20 and 30.
    /// </summary>
    private DoublyLinkedList GetGridValues(double min, double max, bool horizontal)
    {
      DoublyLinkedList values = null;
      double origin = horizontal ? gridOffset.XValue : gridOffset.YValue;
      int index = ConvertUtil.ToInt(Math.Floor((min - origin) / bendLimit));
      double first = index * bendLimit + origin;
      if (first < min)
      {
        first += bendLimit;
      }
      index = ConvertUtil.ToInt(Math.Floor((max - origin) / bendLimit));
      double last = index * bendLimit + origin;
      if (last >= max)
      {
        last -= bendLimit;
      }
      if (first >= min && last < max)
      {
        values = new DoublyLinkedList();
        // The values come from repeated addition, so they can drift slightly from exact multiples;
        // the matching in CountUsedGridLines allows 0.5 of difference.
        for (double value = first; value <= last; value += bendLimit)
        {
          values.Add(value);
        }
      }
      return values;
    }

    private DoublyLinkedList GetGridValues(EdgeRouteInfo interval)
    {
      return GetGridValues(interval.GetMin(), interval.GetMax(), interval.IsHorizontal());
    }

    /// <summary>
    /// Counts how many grid values of the interval are already taken by its recorded grid lines.
    /// Each value is removed once matched within 0.5, so it counts at most once, and scanning stops
    /// when no values remain. The interval must be a BendPenaltyInfo.
    /// </summary>
    private int CountUsedGridLines(EdgeRouteInfo interval)
    {
      int count = 0;
      var info = (BendPenaltyInfo) interval;
      if (info.HasGridLines())
      {
        DoublyLinkedList values = GetGridValues(info);
        if (values != null)
        {
          DoublyLinkedList lines = info.GetGridLines();
          ICursor lineCursor = lines.Cursor();
          while (lineCursor.Ok && !values.Empty)
          {
            double position = ((BendPenaltyInfo.GridLine) lineCursor.Current).Position;
            ICursor valueCursor = values.Cursor();
            while (valueCursor.Ok)
            {
              double value = ConvertUtil.ToDouble((IConvertible) valueCursor.Current);
              if (Math.Abs(position - value) <= 0.5)
              {
                values.RemoveAt(valueCursor);
                count++;
              }
              valueCursor.Next();
            }
            lineCursor.Next();
          }
        }
      }
      return count;
    }

    /// <summary>
    /// Counts multiples of bendLimit in [min, max), measured from zero rather than from gridOffset.
    /// last - first counts those in (min, max], and the corrections add min and drop max when they
    /// lie exactly on a line. With bendLimit 10, min 10 and max 35 give 3 - 1 + 1 = 3 (10, 20, 30);
    /// min 15 and max 40 give 4 - 1 - 1 = 2.
    /// </summary>
    private int CountGridLines(double min, double max)
    {
      int correction = 0;
      double first = Math.Floor(min / bendLimit);
      if (min - first * bendLimit == 0)
      {
        correction++;
      }
      double last = Math.Floor(max / bendLimit);
      if (max - last * bendLimit == 0)
      {
        correction--;
      }
      return ConvertUtil.ToInt(last - first) + correction;
    }

    /// <summary>
    /// Returns whether every checked segment of the chain has room, and false for an empty chain.
    /// Fixed first or last segments are always skipped, as are null entries. Each cramped segment
    /// sets weight BendScale on every edge of its node (found via nodeMap) and, if allowReroute,
    /// marks that node. Checking continues afterwards, so every cramped segment is handled.
    /// </summary>
    private bool CheckSegmentSpace(DoublyLinkedList segments, bool skipFirst, bool skipLast)
    {
      if (segments.Empty)
      {
        return false;
      }
      var info = (EdgeRouteInfo) segments.First;
      if (info.IsFixed)
      {
        skipFirst = true;
      }
      info = (EdgeRouteInfo) segments.Last;
      if (info.IsFixed)
      {
        skipLast = true;
      }

      bool enoughSpace = true;
      int start = skipFirst ? 1 : 0;
      int end = segments.Count - (skipLast ? 1 : 0);
      if (gridRouting)
      {
        for (int i = start; i < end; i++)
        {
          info = (EdgeRouteInfo) segments.ElementAt(i);
          if (info == null)
          {
            continue;
          }
          var node = (Node) nodeMap.Get(info);
          // In grid mode a segment needs at least one grid line inside it that is not already
          // used.
          int freeLines = CountGridLines(info.GetMin(), info.GetMax());
          freeLines -= CountUsedGridLines(info);
          if (freeLines >= 1)
          {
            continue;
          }
          IEdgeCursor edges = node.CreateEdgeCursor();
          while (edges.Ok)
          {
            edgeWeights.SetDouble(edges.Edge, BendScale);
            edges.Next();
          }
          if (allowReroute)
          {
            markedNodes.SetBool(node, true);
          }
          enoughSpace = false;
        }
      }
      else
      {
        // Without a grid, a segment narrower than two corner distances fails outright if it is
        // also narrower than cornerDistance + 1. Otherwise it fails only if RouteSegment(segments,
        // minWidth, i) returns false. With cornerDistance 5, width 5.5 fails directly, while width
        // 8 tries RouteSegment.
        double minWidth = 2 * cornerDistance;
        for (int i = start; i < end; i++)
        {
          info = (EdgeRouteInfo) segments.ElementAt(i);
          if (info == null)
          {
            continue;
          }
          var node = (Node) nodeMap.Get(info);
          if (info.GetWidth() < minWidth
            && (info.GetWidth() < cornerDistance + 1 || !RouteSegment(segments, minWidth, i)))
          {
            IEdgeCursor edges = node.CreateEdgeCursor();
            while (edges.Ok)
            {
              edgeWeights.SetDouble(edges.Edge, BendScale);
              edges.Next();
            }
            if (allowReroute)
            {
              markedNodes.SetBool(node, true);
            }
            enoughSpace = false;
          }
        }
      }
      return enoughSpace;
    }
  }
}
