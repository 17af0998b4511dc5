/*
 * Routes every self-loop of one node as a polyline of bends around the node's sides, either
 * orthogonal or with 45-degree cut corners. The collecting methods fill pooled SelfLoopSlot
 * objects with each loop's edge and its source and target side codes: 0 top, 1 right, 2 bottom, 3
 * left. LayoutHelper builds one BorderRoute per side, bounded by optional border functions.
 * AssignRoutes adds a span to every side a loop runs along, each route's Calculate then places the
 * spans, and the path builders turn the resulting distances into bend points on the edge layout.
 * The slot pool and slot array are instance state that every call reuses, so one calculation has
 * to finish before the next starts on the same instance.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
  using System;
  using YGraph = zaldaNia.jalsaTro.Algorithms.Graph;
  using YEdge = zaldaNia.jalsaTro.Algorithms.Edge;
  using YNode = zaldaNia.jalsaTro.Algorithms.Node;
  using YList = zaldaNia.jalsaTro.Util.IList;
  using ICollection = zaldaNia.jalsaTro.Util.ICollection;
  using IDataAccessor = zaldaNia.jalsaTro.Algorithms.IDataAccessor;
  using DoublyLinkedList = zaldaNia.jalsaTro.Algorithms.DoublyLinkedList;
  using LinkedNode = zaldaNia.jalsaTro.Algorithms.LinkedNode;
  using ListCursor = zaldaNia.jalsaTro.Algorithms.ListCursor;
  using Point2D = zaldaNia.jalsaTro.Algorithms.Geometry.Point2D;
  using Dimension2D = zaldaNia.jalsaTro.Algorithms.Geometry.Dimension2D;
  using PiecewiseLinearFunction = zaldaNia.jalsaTro.Algorithms.Geometry.PiecewiseLinearFunction;
  
  
  /// <summary>
  /// A special layouter for selfloops.
  /// </summary>
  public class SelfLoopCalculator
  {
    /// <summary>
    /// Ratio between the length of a 45-degree segment and its horizontal or vertical extent.
    /// Dividing a minimum octilinear length by it gives that extent, for example 10 / 1.414 ≈ 7.07,
    /// which AssignRoutes uses as octilinearOffset.
    /// </summary>
    private static readonly double LengthAimRatio = Math.Sqrt(2.0);

    /// <summary>
    /// Pool of SelfLoopSlot objects kept between calls. Each call overwrites the entries from index
    /// 0 up to its loop count, and any entries beyond that still hold the edges and sides of an
    /// earlier call with more loops.
    /// </summary>
    private YList selfLoopInfos;
    /// <summary>
    /// Array view of the pool, refreshed at the start of LayoutHelper; AssignRoutes and the path
    /// loop read only its first n entries. The locals named sli in the collecting methods shadow
    /// this field and refer to single slots.
    /// </summary>
    private SelfLoopSlot[] sli;
    /// <summary>
    /// Fallback minimum first segment length, returned by GetMinimumFirstSegmentLength when the
    /// graph has no provider for that key; also an input of the fallback node distance.
    /// </summary>
    private double minLength;
    /// <summary>
    /// Fallback minimum last segment length, returned by GetMinimumLastSegmentLength without a
    /// provider; the constructor gives it the same value as minLength.
    /// </summary>
    private double lastSLLength;
    /// <summary>
    /// Fallback distance between edges, returned by GetMinimumEdgeDistance without a provider and
    /// also an input of the fallback node distance in GetMinimumNodeDistance.
    /// </summary>
    private double minEdgeDistance;

    /// <summary>
    /// Creates a new instance of SelfLoopCalculator
    /// </summary>
    /// <param name="minFirstSegmentLength"> the minimum length of the first segment of a selfloop.</param>
    /// <param name="minEdgeDistance"> the minimum distance between edges of the same orientation that are incident to the same side of a node. </param>
    public SelfLoopCalculator(double minFirstSegmentLength, double minEdgeDistance)
    {
      // The array starts with 60 null entries; LayoutHelper replaces it from the pool before
      // reading it, so only the pool decides which slots are used.
      selfLoopInfos = new ObjectBuffer(60);
      sli = new SelfLoopSlot[60];
      this.minEdgeDistance = minEdgeDistance;
      // Both segment fallbacks get the same value, so the fallback node distance is the larger of
      // minEdgeDistance and minFirstSegmentLength, e.g. 15 for values 5 and 15.
      minLength = lastSLLength = minFirstSegmentLength;
    }

    /// <summary>
    /// Routes the selfloops among the outgoing edges of the given node.
    /// </summary>
    public virtual void CalculateSelfLoops(LayoutGraph graph, YNode node, IDataAccessor spc, IDataAccessor tpc)
    {
      // Counts the loops found so far and is also the index of the pool slot to fill next, so the
      // first size pool entries describe exactly this node's loops.
      int size = 0;
      // Only outgoing edges are walked; a self-loop is also an incoming edge of the same node, so
      // this finds each loop once.
      for (YEdge sl = node.FirstOutEdge; sl != null; sl = sl.NextOutEdge)
      {
        if(sl.SelfLoop)
        {
          SelfLoopSlot sli;
          // Reuses the slot at this index when an earlier call already created it and appends a
          // new one otherwise, so the pool only grows.
          if (selfLoopInfos.Count > size)
          {
            sli = (SelfLoopSlot) selfLoopInfos.Get(size);
          } else {
            sli = new SelfLoopSlot();
            selfLoopInfos.Add(sli);
          }
          sli.Edge = sl;
          // Side codes match ComputePortPoint. With no source provider the loop leaves on the left
          // side (3); otherwise GetSide maps the edge's port constraint, with 3 passed as the
          // fallback.
          sli.SourceSide = spc == null ? 3 : GroupedSameLayerHandler.GetSide((PortConstraint) spc.Get(sl), 3);
          // Without a target provider, or without a constraint for the loop, it returns on the top.
          sli.TargetSide = tpc == null ? 0 : GroupedSameLayerHandler.GetSide((PortConstraint) tpc.Get(sl), 0);
          size++;
        }
      }
      // A node without loops leaves every edge layout untouched, and LayoutHelper is not called.
      if (size > 0)
      {
        // No border functions are passed, so every side keeps the zero bound built in
        // LayoutHelper.
        LayoutHelper(graph, node, size, null);
      }
    }

    /// <summary>
    /// Routes the selfloops of the given node that are contained in the given list.
    /// </summary>
    public virtual void CalculateSelfLoops(LayoutGraph graph, YNode node, DoublyLinkedList selfLoops, IDataAccessor spc, IDataAccessor tpc)
    {
      // Starts at the list's first cell and passes null borders; the walk continues through
      // Previous from there, exactly as in CalculateCellSelfLoops.
      CalculateCellSelfLoops(graph, node, selfLoops.FirstCell, spc, tpc, null);
    }

    /// <summary>
    /// Routes the selfloops of a node that are found starting at the specified cell.
    /// </summary>
    /// <param name="graph"> the graph.</param>
    /// <param name="node"> the node for which the selfloops should be computed</param>
    /// <param name="cell"> the cell the selfloops are to be found.</param>
    /// <param name="spc"> provider that stores initial port constraints of edges at their source extremity.</param>
    /// <param name="tpc"> provider that stores initial port constraints of edges at their target extremity.</param>
    /// <param name="borders"> the border functions for each side of the node, or <code>null</code>
    /// </param>
    internal virtual void CalculateCellSelfLoops(LayoutGraph graph, YNode node, LinkedNode cell, IDataAccessor spc, IDataAccessor tpc, PiecewiseLinearFunction[] borders)
    {
      // Same slot filling as the out-edge overload, but the loops come from the given cell and its
      // predecessors instead of from the node's edge lists.
      int size = 0;
      while (cell != null)
      {
        // Each visited cell's Info must be an edge: the cast throws for any other object, while
        // edges that are not self-loops are simply skipped.
        YEdge e = (YEdge) cell.Info;
        if (e.SelfLoop)
        {
          SelfLoopSlot sli;
          if (selfLoopInfos.Count > size)
          {
            sli = (SelfLoopSlot) selfLoopInfos.Get(size);
          }
          else
          {
            sli = new SelfLoopSlot();
            selfLoopInfos.Add(sli);
          }
          sli.Edge = e;
          sli.SourceSide = spc == null ? 3 : GroupedSameLayerHandler.GetSide((PortConstraint) spc.Get(e), 3);
          sli.TargetSide = tpc == null ? 0 : GroupedSameLayerHandler.GetSide((PortConstraint) tpc.Get(e), 0);
          size++;
        }
        // Moves to the predecessor cell, so loops are collected from the given cell towards the
        // front of the list, and the slots, and with them the order of spans added later, follow
        // that order.
        cell = cell.Previous();
      }
      if (size > 0)
      {
        // borders is passed on unchanged and may be null or shorter than four entries;
        // LayoutHelper checks each index.
        LayoutHelper(graph, node, size, borders);
      }
    }

    /// <summary>
    /// Builds the four side routes, lets AssignRoutes add the spans of the first n slots,
    /// calculates every route, and then replaces each loop's bends with a path built from the
    /// distances or spans the routes assigned.
    /// </summary>
    private void LayoutHelper(LayoutGraph graph, YNode node, int n, PiecewiseLinearFunction[] borders)
    {
      // Refreshes the array from the pool so that its first n entries are the slots just filled by
      // the caller; the earlier array is handed to ToArray and may be reused or replaced.
      sli = (SelfLoopSlot[]) ((ICollection) selfLoopInfos).ToArray(sli);

      NodeLayout nodeBox = graph.GetNodeLayout(node);
      // The same weight c = 1.0 is passed to every AddSpan call for every loop.
      double c = 1.0;
      // Node-level distance that each route keeps as its minimum; it is separate from the per-edge
      // dEdge that AssignRoutes reads for each span.
      double dEdge = GetMinimumNodeDistance(graph, node);
      // Index y of this array is the side code, 0 top, 1 right, 2 bottom, 3 left, matching
      // SourceSide and TargetSide of the slots.
      BorderRoute[] routes = new BorderRoute[4];

      for (int y = 0; y < 4; y++)
      {
        routes[y] = new BorderRoute();
        routes[y].SetMinimumDistance(dEdge);
        // Starts every side with a bound that is 0 over the whole position range; a given border
        // is merged into it with ApplyMaximum.
        PiecewiseLinearFunction bound = new PiecewiseLinearFunction(double.MinValue, double.MaxValue, 0d);
        // A border is used only when the array is long enough and has an entry for this side; any
        // other side keeps the zero bound.
        if (borders != null && borders.Length > y && borders[y] != null)
        {
          PiecewiseLinearFunction border = borders[y];
          PiecewiseLinearFunction sideBorder = new PiecewiseLinearFunction(double.MinValue, double.MaxValue, 0d);
          PiecewiseLinearFunction.Segment segment;
          // Converts the border into the side's own frame: positions run along the side from the
          // node center, mirrored for bottom and left, and values become distances outward from
          // that side. The shifts applied to the caller's border are undone afterwards.
          switch (y)
          {
            case 0:
              // Top side: positions are moved so the node center is 0, e.g. 70 on a node 100 wide
              // becomes 20, and values are negated, so a value of -25 becomes a bound of 25.
              border.ShiftPositions(-nodeBox.Width * 0.5);
              for (segment = border.LastSegment(); segment != null; segment = segment.PreviousSegment())
              {
                sideBorder.SetValue(border.GetPosition(segment), border.GetEndPosition(segment), -border.GetValue(segment));
              }
              // Shifts the caller's border back, so it keeps its original offsets after this side
              // is built.
              border.ShiftPositions(nodeBox.Width * 0.5);
              break;
            case 1:
              border.ShiftPositions(-nodeBox.Height * 0.5);
              // Right side: values lose the node width, so for width 100 a value of 130 becomes a
              // bound of 30 beyond the right side; positions lose half the height.
              border.ShiftValues(-nodeBox.Width);
              for (segment = border.LastSegment(); segment != null; segment = segment.PreviousSegment())
              {
                sideBorder.SetValue(border.GetPosition(segment), border.GetEndPosition(segment), border.GetValue(segment));
              }
              // Undoes both shifts in reverse order so the caller's border is restored.
              border.ShiftValues(nodeBox.Width);
              border.ShiftPositions(nodeBox.Height * 0.5);
              break;
            case 2:
              border.ShiftPositions(-nodeBox.Width * 0.5);
              border.ShiftValues(-nodeBox.Height);
              for (segment = border.LastSegment(); segment != null; segment = segment.PreviousSegment())
              {
                // Bottom side: positions are mirrored and a segment from a to b becomes -b to -a,
                // e.g. 10..30 becomes -30..-10, matching the negated x coordinates AssignRoutes
                // uses on that side; values lose the node height.
                sideBorder.SetValue(-border.GetEndPosition(segment), -border.GetPosition(segment), border.GetValue(segment));
              }
              border.ShiftValues(nodeBox.Height);
              border.ShiftPositions(nodeBox.Width * 0.5);
              break;
            case 3:
              border.ShiftPositions(-nodeBox.Height * 0.5);
              for (segment = border.LastSegment(); segment != null; segment = segment.PreviousSegment())
              {
                // Left side: positions are mirrored like the bottom and values negated like the
                // top, so a value of -15 becomes a bound of 15.
                sideBorder.SetValue(-border.GetEndPosition(segment), -border.GetPosition(segment), -border.GetValue(segment));
              }
              border.ShiftPositions(nodeBox.Height * 0.5);
              break;
          }
          // Merges the converted border into the zero bound before it is handed to the route.
          bound.ApplyMaximum(sideBorder);
        }
        routes[y].SetBorder(bound);
      }

      // Order matters: all spans must be added before any route's Calculate runs, and the
      // distances and spans are read only after all four routes have been calculated.
      AssignRoutes(graph, n, nodeBox, routes, c);
      for (int y = 0; y < 4; y++)
      {
        routes[y].Calculate();
      }

      // Second pass over the same n slots, now turning each slot's calculated route data into bend
      // points.
      for (int i = 0; i < n; i++)
      {
        SelfLoopSlot slot = sli[i];
        IEdgeLayout edgeLayout = graph.GetEdgeLayout(slot.Edge);
        // Removes any earlier bends so that the points added below replace them rather than being
        // appended.
        edgeLayout.ClearPoints();
        // Number of clockwise side steps from source to target side. Leaving left (3) and entering
        // top (0) gives (4 + 0 - 3) & 3 = 1; the same side gives 0.
        int turns = (4 + slot.TargetSide - slot.SourceSide) & 3;
        // Port points relative to the node center; the path builders add X + Width/2 or Y +
        // Height/2 to make them absolute.
        Point2D sp = graph.GetSourcePointRelative(slot.Edge);
        Point2D tp = graph.GetTargetPointRelative(slot.Edge);
        DoublyLinkedList points;
        // The octilinear path builder cuts every corner with 45-degree points taken from the
        // spans; the orthogonal one places right-angle bends at the route distances.
        if (IsOctilinear(graph, slot.Edge))
        {
          points = CreateOctilinearPath(nodeBox, routes, slot, turns, sp, tp);
        }
        else
        {
          points = CreateOrthogonalPath(nodeBox, routes, slot, turns, sp, tp);
        }
        // Copies each path point into the edge layout in order; the points are the bends between
        // the source and target ports.
        for (ListCursor cursor = points.Cursor(); cursor.Ok; cursor.Next())
        {
          Point2D p = (Point2D) cursor.Current;
          edgeLayout.AddPoint(p.XValue, p.YValue);
        }
      }
    }

    /// <summary>
    /// Registers, for each loop, one span on every side it runs along, with positions along that
    /// side, required distances from label extents and a minimum segment length derived from
    /// segment, octilinear and label constraints.
    /// </summary>
    private void AssignRoutes(LayoutGraph graph, int n, NodeLayout nodeBox, BorderRoute[] routes, double c)
    {
      // A position beyond anything reachable along a side. For a node 100 wide and 60 high it is
      // (100 + 50) * 4 = 600, while positions on a side stay within ±50, so far ± coordinate lies
      // past the corner and still orders loops by where they attach on the other side.
      double far = (Math.Max(nodeBox.Width, nodeBox.Height) + 50d) * 4d;
      SwimLaneDistanceHelper helper = SwimLaneDistanceHelper.Create((YGraph) graph);
      for (int i = 0; i < n; i++)
      {
        SelfLoopSlot slot = sli[i];
        YEdge e = slot.Edge;
        // Same turns formula as in LayoutHelper; 0 keeps the loop on one side, 1 and 3 span two
        // sides around one corner, and 2 spans three sides.
        int turns = (4 + slot.TargetSide - slot.SourceSide) & 3;
        Point2D sp = graph.GetSourcePointRelative(e);
        Point2D tp = graph.GetTargetPointRelative(e);
        bool octilinear = IsOctilinear(graph, e);
        // With no provider this is 0, so octilinearOffset and labelOffset become 0 and the
        // octilinear terms below fall back to firstLength and lastLength whenever the port lies
        // inside the node side.
        double octilinearLength = GetMinimumOctilinearSegmentLength(graph, e);
        double octilinearOffset = octilinearLength / LengthAimRatio;
        double dEdge = GetMinimumEdgeDistance(graph, e);
        double firstLength = GetMinimumFirstSegmentLength(graph, e);
        double lastLength = GetMinimumLastSegmentLength(graph, e);
        // GetLabelExtent writes two extents into this array; each AddSpan call below turns them
        // into distances of at least dEdge and at least twice each extent.
        double[] labels = new double[2];
        // Octilinear loops add the 45-degree extent to label overlaps, since a cut corner takes
        // that much space from the straight segment next to it.
        double labelOffset = octilinear ? octilinearOffset : 0d;
        double sourceStart, sourceEnd, targetStart, targetEnd, overlap, sourceLength, middleLength, targetLength;
        Dimension2D labelSize;
        Dimension2D targetLabelSize;
        double[] targetLabels;
        switch (turns)
        {
          // Source and target on the same side: one span from the source position to the target
          // position on that side, whose minimum segment length is the larger of the first and
          // last lengths.
          case 0:
            switch (slot.SourceSide)
            {
              case 1:
                // Positions along a side run clockwise: y on the right side, -x on the bottom, -y
                // on the left, x on the top; the same convention is used for the border
                // conversion.
                sourceStart = sp.YValue;
                targetStart = tp.YValue;
                helper.GetLabelExtent(graph, e, 1, labels, false, sp.YValue < tp.YValue);
                routes[slot.SourceSide].AddSpan(slot, c, Math.Max(dEdge, labels[0] * 2d), Math.Max(dEdge, labels[1] * 2d), sourceStart, true, targetStart, true, octilinear, octilinearLength).MinimumSegmentLength = Math.Max(firstLength, lastLength);
                break;
              case 2:
                sourceStart = -sp.XValue;
                targetStart = -tp.XValue;
                helper.GetLabelExtent(graph, e, 0, labels, true, sp.XValue < tp.XValue);
                routes[slot.SourceSide].AddSpan(slot, c, Math.Max(dEdge, labels[0] * 2d), Math.Max(dEdge, labels[1] * 2d), sourceStart, true, targetStart, true, octilinear, octilinearLength).MinimumSegmentLength = Math.Max(firstLength, lastLength);
                break;
              case 3:
                sourceStart = -sp.YValue;
                targetStart = -tp.YValue;
                helper.GetLabelExtent(graph, e, 1, labels, false, sp.YValue < tp.YValue);
                // For the left and top sides the two label extents are passed in swapped order
                // compared with the right and bottom sides.
                routes[slot.SourceSide].AddSpan(slot, c, Math.Max(dEdge, labels[1] * 2d), Math.Max(dEdge, labels[0] * 2d), sourceStart, true, targetStart, true, octilinear, octilinearLength).MinimumSegmentLength = Math.Max(firstLength, lastLength);
                break;
              default:
                sourceStart = sp.XValue;
                targetStart = tp.XValue;
                helper.GetLabelExtent(graph, e, 0, labels, true, sp.XValue < tp.XValue);
                routes[slot.SourceSide].AddSpan(slot, c, Math.Max(dEdge, labels[1] * 2d), Math.Max(dEdge, labels[0] * 2d), sourceStart, true, targetStart, true, octilinear, octilinearLength).MinimumSegmentLength = Math.Max(firstLength, lastLength);
                break;
            }
            break;
          // One clockwise corner: the source span runs from the port to sourceEnd past that
          // corner, and the target span runs from targetEnd, before the start of the target side,
          // to the target port.
          case 1:
            switch (slot.SourceSide)
            {
              case 1:
                sourceStart = sp.YValue;
                targetStart = -tp.XValue;
                // Loops whose target port sits nearer the shared corner get a smaller sourceEnd,
                // so their spans along the right side end earlier.
                sourceEnd = far - tp.XValue;
                targetEnd = -far + sp.YValue;
                labelSize = helper.GetLabelExtent(graph, e, 0, labels, true, false);
                // How much the label width, plus labelOffset, exceeds w/2 - tp.X, the distance
                // from the target port to the right edge. With w 100, tp.X -20 and a label 90
                // wide: 90 - 70 = 20; clamped at 0 and applied to the source span.
                overlap = Math.Max(0d, labelSize.WidthValue - nodeBox.Width * 0.5 - targetStart + labelOffset);
                // Octilinear loops need room for a cut corner beyond the node: with w 100, tp.X
                // 45, octilinear length 10 and firstLength 10 this gives max(10, 7.07 + 10 - 5) =
                // 12.07.
                sourceLength = octilinear ? Math.Max(firstLength, octilinearOffset + octilinearLength - (nodeBox.Width * 0.5 - tp.XValue)) : firstLength;
                // The source span takes only dEdge as its distance, while the label extents go to
                // the target span on the next side.
                routes[slot.SourceSide].AddSpan(slot, c, dEdge, sourceStart, true, sourceEnd, true, octilinear, octilinearLength).MinimumSegmentLength = Math.Max(sourceLength, overlap);
                targetLength = octilinear ? Math.Max(lastLength, octilinearOffset + octilinearLength - (nodeBox.Height * 0.5 - sp.YValue)) : lastLength;
                routes[slot.TargetSide].AddSpan(slot, c, Math.Max(dEdge, labels[0] * 2d), Math.Max(dEdge, labels[1] * 2d), targetStart, true, targetEnd, true, octilinear, octilinearLength).MinimumSegmentLength = targetLength;
                break;
              case 2:
                sourceStart = -sp.XValue;
                targetStart = -tp.YValue;
                sourceEnd = far - tp.YValue;
                targetEnd = -far - sp.XValue;
                labelSize = helper.GetLabelExtent(graph, e, 0, labels, true, false);
                // Bottom source: the overlap uses w/2 + sourceStart = w/2 - sp.X, the distance
                // from the source port to the right end of the bottom side, and it is applied to
                // the target span instead.
                overlap = Math.Max(0d, labelSize.WidthValue - nodeBox.Width * 0.5 + sourceStart + labelOffset);
                sourceLength = octilinear ? Math.Max(firstLength, octilinearOffset + octilinearLength - (nodeBox.Height * 0.5 - tp.YValue)) : firstLength;
                routes[slot.SourceSide].AddSpan(slot, c, Math.Max(dEdge, labels[0] * 2d), Math.Max(dEdge, labels[1] * 2d), sourceStart, true, sourceEnd, true, octilinear, octilinearLength).MinimumSegmentLength = sourceLength;
                targetLength = octilinear ? Math.Max(lastLength, octilinearOffset + octilinearLength - (nodeBox.Width * 0.5 + sp.XValue)) : lastLength;
                // The overlap raises the target span's minimum here, because for this source side
                // the label extents were attached to the source span.
                routes[slot.TargetSide].AddSpan(slot, c, dEdge, targetStart, true, targetEnd, true, octilinear, octilinearLength).MinimumSegmentLength = Math.Max(targetLength, overlap);
                break;
              case 3:
                sourceStart = -sp.YValue;
                targetStart = tp.XValue;
                // Left source turning to the top: sourceEnd grows with the target x, so loops
                // reaching the top nearer the top-left corner end earlier on the left side.
                sourceEnd = far + tp.XValue;
                targetEnd = -far - sp.YValue;
                labelSize = helper.GetLabelExtent(graph, e, 0, labels, true, true);
                overlap = Math.Max(0d, labelSize.WidthValue - nodeBox.Width * 0.5 - targetStart + labelOffset);
                sourceLength = octilinear ? Math.Max(firstLength, octilinearOffset + octilinearLength - (nodeBox.Width * 0.5 + tp.XValue)) : firstLength;
                routes[slot.SourceSide].AddSpan(slot, c, dEdge, sourceStart, true, sourceEnd, true, octilinear, octilinearLength).MinimumSegmentLength = Math.Max(sourceLength, overlap);
                targetLength = octilinear ? Math.Max(lastLength, octilinearOffset + octilinearLength - (nodeBox.Height * 0.5 + sp.YValue)) : lastLength;
                routes[slot.TargetSide].AddSpan(slot, c, Math.Max(dEdge, labels[1] * 2d), Math.Max(dEdge, labels[0] * 2d), targetStart, true, targetEnd, true, octilinear, octilinearLength).MinimumSegmentLength = targetLength;
                break;
              default:
                sourceStart = sp.XValue;
                targetStart = tp.YValue;
                sourceEnd = far + tp.YValue;
                targetEnd = -far + sp.XValue;
                labelSize = helper.GetLabelExtent(graph, e, 0, labels, true, true);
                overlap = Math.Max(0d, labelSize.WidthValue - nodeBox.Width * 0.5 + sourceStart + labelOffset);
                sourceLength = octilinear ? Math.Max(firstLength, octilinearOffset + octilinearLength - (nodeBox.Height * 0.5 + tp.YValue)) : firstLength;
                routes[slot.SourceSide].AddSpan(slot, c, Math.Max(dEdge, labels[1] * 2d), Math.Max(dEdge, labels[0] * 2d), sourceStart, true, sourceEnd, true, octilinear, octilinearLength).MinimumSegmentLength = sourceLength;
                targetLength = octilinear ? Math.Max(lastLength, octilinearOffset + octilinearLength - (nodeBox.Width * 0.5 - sp.XValue)) : lastLength;
                routes[slot.TargetSide].AddSpan(slot, c, dEdge, targetStart, true, targetEnd, true, octilinear, octilinearLength).MinimumSegmentLength = Math.Max(targetLength, overlap);
                break;
            }
            break;
          // Two corners: source span, a middle span on the side clockwise after the source
          // ((SourceSide + 1) & 3), and target span on the opposite side. targetLabels is needed
          // only where two label extents are gathered.
          case 2:
            targetLabels = new double[2];
            switch (slot.SourceSide)
            {
              case 1:
                sourceStart = sp.YValue;
                targetStart = -tp.YValue;
                sourceEnd = far - tp.YValue;
                targetEnd = -far + sp.YValue;
                labelSize = helper.GetLabelExtent(graph, e, 0, labels, true, false);
                // Label overlap for a loop that wraps around the node: only the part of the label
                // wider than the whole node counts, e.g. 130 - 100 = 30.
                overlap = Math.Max(0d, labelSize.WidthValue - nodeBox.Width);
                // Octilinear first segments need (octilinear length - width) / 2 only when that
                // length exceeds the node width; otherwise firstLength wins.
                sourceLength = octilinear ? Math.Max(firstLength, (octilinearLength - nodeBox.Width) * 0.5) : firstLength;
                // The source span ends at sourceEnd + far, a further far beyond the middle span's
                // own start, and the target span below likewise starts at targetEnd - far.
                routes[slot.SourceSide].AddSpan(slot, c, dEdge, sourceStart, true, sourceEnd + far, true, octilinear, octilinearLength).MinimumSegmentLength = Math.Max(sourceLength, overlap);
                // Measures from the lower of the two ports to the bottom edge: with h 60, sp.Y -10
                // and tp.Y 5 that is 25, so for octilinear length 10 the term is 17.07 - 25 < 0
                // and lastLength applies.
                middleLength = octilinear ? Math.Max(lastLength, octilinearOffset + octilinearLength - (nodeBox.Height * 0.5 - Math.Max(sp.YValue, tp.YValue))) : lastLength;
                routes[(slot.SourceSide + 1) & 3].AddSpan(slot, c, Math.Max(dEdge, labels[0] * 2d), Math.Max(dEdge, labels[1] * 2d), sourceEnd, true, targetEnd, true, octilinear, octilinearLength).MinimumSegmentLength = middleLength;
                targetLength = octilinear ? Math.Max(lastLength, (octilinearLength - nodeBox.Width) * 0.5) : lastLength;
                routes[slot.TargetSide].AddSpan(slot, c, dEdge, targetStart, true, targetEnd - far, true, octilinear, octilinearLength).MinimumSegmentLength = targetLength;
                break;
              case 2:
                sourceStart = -sp.XValue;
                targetStart = tp.XValue;
                sourceEnd = far + tp.XValue;
                targetEnd = -far - sp.XValue;
                // Bottom source looping to the top: the extents are read twice, into labels for
                // the source span and into targetLabels for the target span; the extra last
                // argument differs between the two reads.
                labelSize = helper.GetLabelExtent(graph, e, 0, labels, true, false, 2);
                targetLabelSize = helper.GetLabelExtent(graph, e, 0, targetLabels, true, true, 1);
                overlap = Math.Max(0d, labelSize.WidthValue - nodeBox.Width * 0.5 + sourceStart + labelOffset);
                // Keeps the larger of both overlaps, measured from the source and target ports to
                // opposite ends of the node width, and applies it to the middle span on the left
                // side.
                overlap = Math.Max(overlap, targetLabelSize.WidthValue - nodeBox.Width * 0.5 - targetStart + labelOffset);
                sourceLength = octilinear ? Math.Max(firstLength, (octilinearLength - nodeBox.Height) * 0.5) : firstLength;
                routes[slot.SourceSide].AddSpan(slot, c, Math.Max(dEdge, labels[0] * 2d), Math.Max(dEdge, labels[1] * 2d), sourceStart, true, sourceEnd + far, true, octilinear, octilinearLength).MinimumSegmentLength = sourceLength;
                middleLength = octilinear ? Math.Max(lastLength, octilinearOffset + octilinearLength - (nodeBox.Width * 0.5 + Math.Min(sp.XValue, tp.XValue))) : lastLength;
                routes[(slot.SourceSide + 1) & 3].AddSpan(slot, c, dEdge, sourceEnd, true, targetEnd, true, octilinear, octilinearLength).MinimumSegmentLength = Math.Max(middleLength, overlap);
                targetLength = octilinear ? Math.Max(lastLength, (octilinearLength - nodeBox.Height) * 0.5) : lastLength;
                routes[slot.TargetSide].AddSpan(slot, c, Math.Max(dEdge, targetLabels[1] * 2d), Math.Max(dEdge, targetLabels[0] * 2d), targetStart, true, targetEnd - far, true, octilinear, octilinearLength).MinimumSegmentLength = targetLength;
                break;
              case 3:
                sourceStart = -sp.YValue;
                targetStart = tp.YValue;
                sourceEnd = far + tp.YValue;
                targetEnd = -far - sp.YValue;
                labelSize = helper.GetLabelExtent(graph, e, 0, labels, true, true);
                overlap = Math.Max(0d, labelSize.WidthValue - nodeBox.Width);
                sourceLength = octilinear ? Math.Max(firstLength, (octilinearLength - nodeBox.Width) * 0.5) : firstLength;
                routes[slot.SourceSide].AddSpan(slot, c, dEdge, sourceStart, true, sourceEnd + far, true, octilinear, octilinearLength).MinimumSegmentLength = Math.Max(sourceLength, overlap);
                middleLength = octilinear ? Math.Max(lastLength, octilinearOffset + octilinearLength - (nodeBox.Height * 0.5 + Math.Min(sp.YValue, tp.YValue))) : lastLength;
                routes[(slot.SourceSide + 1) & 3].AddSpan(slot, c, Math.Max(dEdge, labels[1] * 2d), Math.Max(dEdge, labels[0] * 2d), sourceEnd, true, targetEnd, true, octilinear, octilinearLength).MinimumSegmentLength = middleLength;
                targetLength = octilinear ? Math.Max(lastLength, (octilinearLength - nodeBox.Width) * 0.5) : lastLength;
                routes[slot.TargetSide].AddSpan(slot, c, dEdge, targetStart, true, targetEnd - far, true, octilinear, octilinearLength).MinimumSegmentLength = targetLength;
                break;
              default:
                sourceStart = sp.XValue;
                targetStart = -tp.XValue;
                sourceEnd = far - tp.XValue;
                targetEnd = -far + sp.XValue;
                // Top source looping to the bottom mirrors the bottom case: both extents are read,
                // and the larger overlap goes to the middle span on the right side.
                labelSize = helper.GetLabelExtent(graph, e, 0, labels, true, true, 2);
                targetLabelSize = helper.GetLabelExtent(graph, e, 0, targetLabels, true, false, 1);
                overlap = Math.Max(0d, labelSize.WidthValue - nodeBox.Width * 0.5 + sourceStart + labelOffset);
                overlap = Math.Max(overlap, targetLabelSize.WidthValue - nodeBox.Width * 0.5 - targetStart + labelOffset);
                sourceLength = octilinear ? Math.Max(firstLength, (octilinearLength - nodeBox.Height) * 0.5) : firstLength;
                routes[slot.SourceSide].AddSpan(slot, c, Math.Max(dEdge, labels[1] * 2d), Math.Max(dEdge, labels[0] * 2d), sourceStart, true, sourceEnd + far, true, octilinear, octilinearLength).MinimumSegmentLength = sourceLength;
                middleLength = octilinear ? Math.Max(lastLength, octilinearOffset + octilinearLength - (nodeBox.Width * 0.5 - Math.Max(sp.XValue, tp.XValue))) : lastLength;
                routes[(slot.SourceSide + 1) & 3].AddSpan(slot, c, dEdge, sourceEnd, true, targetEnd, true, octilinear, octilinearLength).MinimumSegmentLength = Math.Max(middleLength, overlap);
                targetLength = octilinear ? Math.Max(lastLength, (octilinearLength - nodeBox.Height) * 0.5) : lastLength;
                routes[slot.TargetSide].AddSpan(slot, c, Math.Max(dEdge, targetLabels[0] * 2d), Math.Max(dEdge, targetLabels[1] * 2d), targetStart, true, targetEnd - far, true, octilinear, octilinearLength).MinimumSegmentLength = targetLength;
                break;
            }
            break;
          // One counter-clockwise corner: sourceEnd lies near -far because positions along the
          // source side decrease towards that corner, and targetEnd near +far on the target side.
          case 3:
            switch (slot.SourceSide)
            {
              case 1:
                sourceStart = sp.YValue;
                targetStart = tp.XValue;
                sourceEnd = -far + tp.XValue;
                targetEnd = far + sp.YValue;
                labelSize = helper.GetLabelExtent(graph, e, 0, labels, true, false);
                // Right source turning to the top: the overlap compares the label with w/2 + tp.X,
                // the distance from the target port to the left edge.
                overlap = Math.Max(0d, labelSize.WidthValue - nodeBox.Width * 0.5 + targetStart + labelOffset);
                sourceLength = octilinear ? Math.Max(firstLength, octilinearOffset + octilinearLength - (nodeBox.Width * 0.5 - tp.XValue)) : firstLength;
                routes[slot.SourceSide].AddSpan(slot, c, dEdge, sourceStart, true, sourceEnd, true, octilinear, octilinearLength).MinimumSegmentLength = Math.Max(sourceLength, overlap);
                targetLength = octilinear ? Math.Max(lastLength, octilinearOffset + octilinearLength - (nodeBox.Height * 0.5 + sp.YValue)) : lastLength;
                routes[slot.TargetSide].AddSpan(slot, c, Math.Max(dEdge, labels[1] * 2d), Math.Max(dEdge, labels[0] * 2d), targetStart, true, targetEnd, true, octilinear, octilinearLength).MinimumSegmentLength = targetLength;
                break;
              case 2:
                sourceStart = -sp.XValue;
                targetStart = tp.YValue;
                sourceEnd = -far + tp.YValue;
                targetEnd = far - sp.XValue;
                labelSize = helper.GetLabelExtent(graph, e, 0, labels, true, true);
                // Bottom source turning right: compares the label with w/2 + sp.X, the distance
                // from the source port to the left edge, and puts the overlap on the target span.
                overlap = Math.Max(0d, labelSize.WidthValue - nodeBox.Width * 0.5 - sourceStart + labelOffset);
                sourceLength = octilinear ? Math.Max(firstLength, octilinearOffset + octilinearLength - (nodeBox.Height * 0.5 - tp.YValue)) : firstLength;
                routes[slot.SourceSide].AddSpan(slot, c, Math.Max(dEdge, labels[0] * 2d), Math.Max(dEdge, labels[1] * 2d), sourceStart, true, sourceEnd, true, octilinear, octilinearLength).MinimumSegmentLength = sourceLength;
                targetLength = octilinear ? Math.Max(lastLength, octilinearOffset + octilinearLength - (nodeBox.Width * 0.5 - sp.XValue)) : lastLength;
                routes[slot.TargetSide].AddSpan(slot, c, dEdge, targetStart, true, targetEnd, true, octilinear, octilinearLength).MinimumSegmentLength = Math.Max(targetLength, overlap);
                break;
              case 3:
                sourceStart = -sp.YValue;
                targetStart = -tp.XValue;
                sourceEnd = -far - tp.XValue;
                targetEnd = far - sp.YValue;
                labelSize = helper.GetLabelExtent(graph, e, 0, labels, true, true);
                // Left source turning to the bottom: the overlap compares the label with w/2 -
                // tp.X, the distance from the target port to the right edge.
                overlap = Math.Max(0d, labelSize.WidthValue - nodeBox.Width * 0.5 + targetStart + labelOffset);
                sourceLength = octilinear ? Math.Max(firstLength, octilinearOffset + octilinearLength - (nodeBox.Width * 0.5 + tp.XValue)) : firstLength;
                routes[slot.SourceSide].AddSpan(slot, c, dEdge, sourceStart, true, sourceEnd, true, octilinear, octilinearLength).MinimumSegmentLength = Math.Max(sourceLength, overlap);
                targetLength = octilinear ? Math.Max(lastLength, octilinearOffset + octilinearLength - (nodeBox.Height * 0.5 - sp.YValue)) : lastLength;
                routes[slot.TargetSide].AddSpan(slot, c, Math.Max(dEdge, labels[0] * 2d), Math.Max(dEdge, labels[1] * 2d), targetStart, true, targetEnd, true, octilinear, octilinearLength).MinimumSegmentLength = targetLength;
                break;
              default:
                sourceStart = sp.XValue;
                targetStart = -tp.YValue;
                sourceEnd = -far - tp.YValue;
                targetEnd = far + sp.XValue;
                labelSize = helper.GetLabelExtent(graph, e, 0, labels, true, false);
                // Top source turning left: the overlap uses w/2 - sp.X, the distance from the
                // source port to the right edge, and goes to the target span.
                overlap = Math.Max(0d, labelSize.WidthValue - nodeBox.Width * 0.5 - sourceStart + labelOffset);
                sourceLength = octilinear ? Math.Max(firstLength, octilinearOffset + octilinearLength - (nodeBox.Height * 0.5 + tp.YValue)) : firstLength;
                routes[slot.SourceSide].AddSpan(slot, c, Math.Max(dEdge, labels[1] * 2d), Math.Max(dEdge, labels[0] * 2d), sourceStart, true, sourceEnd, true, octilinear, octilinearLength).MinimumSegmentLength = sourceLength;
                targetLength = octilinear ? Math.Max(lastLength, octilinearOffset + octilinearLength - (nodeBox.Width * 0.5 + sp.XValue)) : lastLength;
                routes[slot.TargetSide].AddSpan(slot, c, dEdge, targetStart, true, targetEnd, true, octilinear, octilinearLength).MinimumSegmentLength = Math.Max(targetLength, overlap);
                break;
            }
            break;
        }
      }
    }

    /// <summary>
    /// Builds right-angle bends from the distances the routes assigned: one point level with each
    /// port on its route line, plus the corners between the lines.
    /// </summary>
    private static DoublyLinkedList CreateOrthogonalPath(NodeLayout nodeBox, BorderRoute[] routes, SelfLoopSlot slot, int turns, Point2D sourcePoint, Point2D targetPoint)
    {
      DoublyLinkedList path = new DoublyLinkedList();
      int sourceSide = slot.SourceSide;
      int targetSide = slot.TargetSide;
      // Even side codes are top and bottom; for one-corner loops this decides which coordinate the
      // single corner takes from the start point.
      bool targetTopOrBottom = (slot.TargetSide & 1) == 0;
      Point2D start;
      Point2D end;
      double distance;
      switch (turns)
      {
        case 2:
          // Each port point sits on its side's route line at the distance that route assigned to
          // this loop; ComputePortPoint makes it absolute.
          start = ComputePortPoint(nodeBox, sourcePoint, sourceSide, routes[slot.SourceSide].GetDistance(slot));
          end = ComputePortPoint(nodeBox, targetPoint, targetSide, routes[slot.TargetSide].GetDistance(slot));
          // Distance of the middle line from the side clockwise after the source, where both
          // corner points of a two-corner loop lie.
          distance = routes[(slot.SourceSide + 1) & 3].GetDistance(slot);
          path.Add(start);
          switch (slot.SourceSide)
          {
            case 0:
              // Top source: the middle line is vertical, to the right of the node, and meets the
              // start and end rows.
              path.Add(new Point2D(nodeBox.X + nodeBox.Width + distance, start.YValue));
              path.Add(new Point2D(nodeBox.X + nodeBox.Width + distance, end.YValue));
              break;
            case 1:
              path.Add(new Point2D(start.XValue, nodeBox.Y + nodeBox.Height + distance));
              path.Add(new Point2D(end.XValue, nodeBox.Y + nodeBox.Height + distance));
              break;
            case 2:
              // Bottom source: the middle line is vertical, left of the node.
              path.Add(new Point2D(nodeBox.X - distance, start.YValue));
              path.Add(new Point2D(nodeBox.X - distance, end.YValue));
              break;
            case 3:
              path.Add(new Point2D(start.XValue, nodeBox.Y - distance));
              path.Add(new Point2D(end.XValue, nodeBox.Y - distance));
              break;
          }
          path.Add(end);
          break;
        case 1:
        case 3:
          start = ComputePortPoint(nodeBox, sourcePoint, sourceSide, routes[slot.SourceSide].GetDistance(slot));
          path.Add(start);
          end = ComputePortPoint(nodeBox, targetPoint, targetSide, routes[slot.TargetSide].GetDistance(slot));
          // Left source to top: start (X - dLeft, port y) and end (port x, Y - dTop) give the
          // corner (start x, end y), outside the top-left corner.
          if (targetTopOrBottom)
          {
            path.Add(new Point2D(start.XValue, end.YValue));
          }
          else
          {
            path.Add(new Point2D(end.XValue, start.YValue));
          }
          path.Add(end);
          break;
        // Same side: the loop needs only the two points on the route line level with the ports.
        case 0:
          start = ComputePortPoint(nodeBox, sourcePoint, sourceSide, routes[slot.SourceSide].GetDistance(slot));
          path.Add(start);
          end = ComputePortPoint(nodeBox, targetPoint, targetSide, routes[slot.TargetSide].GetDistance(slot));
          path.Add(end);
          break;
      }
      return path;
    }

    /// <summary>
    /// Builds the same shapes as the orthogonal path but replaces each corner with two points
    /// offset by a bend size taken from the span, so every corner becomes a 45-degree segment.
    /// </summary>
    private static DoublyLinkedList CreateOctilinearPath(NodeLayout nodeBox, BorderRoute[] routes, SelfLoopSlot slot, int turns, Point2D sourcePoint, Point2D targetPoint)
    {
      DoublyLinkedList path = new DoublyLinkedList();
      // Absolute right and bottom edges of the node, used as bases for route lines beyond those
      // sides.
      double right = nodeBox.X + nodeBox.Width;
      double bottom = nodeBox.Y + nodeBox.Height;
      BorderRoute.BorderSpan sourceSpan;
      BorderRoute.BorderSpan middleSpan;
      BorderRoute.BorderSpan targetSpan;
      double sourceBend;
      double targetBend;
      double start;
      double end;
      double firstLine;
      double secondLine;
      double thirdLine;
      switch (turns)
      {
        case 0:
          sourceSpan = routes[slot.SourceSide].GetSpan(slot);
          // Corner cut for the source span: outer minus inner source position of its span from the
          // route.
          sourceBend = sourceSpan.SourceOuter - sourceSpan.SourceInner;
          switch (slot.SourceSide)
          {
            case 1:
              // Absolute y of the source port, from the node center plus the relative port y.
              start = nodeBox.Y + nodeBox.Height * 0.5 + sourcePoint.YValue;
              end = nodeBox.Y + nodeBox.Height * 0.5 + targetPoint.YValue;
              // Route line beyond the right side at the span's distance; the first point stops
              // sourceBend short of it so the turn is cut diagonally.
              firstLine = right + sourceSpan.Distance;
              path.Add(new Point2D(firstLine - sourceBend, start));
              // Diagonals point towards the other port: with bend 5, start 20 and end 40 the
              // points are (line-5, 20), (line, 25), (line, 35), (line-5, 40).
              path.Add(new Point2D(firstLine, start < end ? start + sourceBend : start - sourceBend));
              path.Add(new Point2D(firstLine, start < end ? end - sourceBend : end + sourceBend));
              path.Add(new Point2D(firstLine - sourceBend, end));
              break;
            case 2:
              start = nodeBox.X + nodeBox.Width * 0.5 + sourcePoint.XValue;
              end = nodeBox.X + nodeBox.Width * 0.5 + targetPoint.XValue;
              firstLine = bottom + sourceSpan.Distance;
              path.Add(new Point2D(start, firstLine - sourceBend));
              path.Add(new Point2D(start < end ? start + sourceBend : start - sourceBend, firstLine));
              path.Add(new Point2D(start < end ? end - sourceBend : end + sourceBend, firstLine));
              path.Add(new Point2D(end, firstLine - sourceBend));
              break;
            case 3:
              start = nodeBox.Y + nodeBox.Height * 0.5 + sourcePoint.YValue;
              end = nodeBox.Y + nodeBox.Height * 0.5 + targetPoint.YValue;
              firstLine = nodeBox.X - sourceSpan.Distance;
              path.Add(new Point2D(firstLine + sourceBend, start));
              path.Add(new Point2D(firstLine, start < end ? start + sourceBend : start - sourceBend));
              path.Add(new Point2D(firstLine, start < end ? end - sourceBend : end + sourceBend));
              path.Add(new Point2D(firstLine + sourceBend, end));
              break;
            default:
              start = nodeBox.X + nodeBox.Width * 0.5 + sourcePoint.XValue;
              end = nodeBox.X + nodeBox.Width * 0.5 + targetPoint.XValue;
              firstLine = nodeBox.Y - sourceSpan.Distance;
              path.Add(new Point2D(start, firstLine + sourceBend));
              path.Add(new Point2D(start < end ? start + sourceBend : start - sourceBend, firstLine));
              path.Add(new Point2D(start < end ? end - sourceBend : end + sourceBend, firstLine));
              path.Add(new Point2D(end, firstLine + sourceBend));
              break;
          }
          break;
        // One clockwise corner: six points, a cut turn onto the source line, a cut corner between
        // the source and target lines, and a cut turn onto the target port.
        case 1:
          sourceSpan = routes[slot.SourceSide].GetSpan(slot);
          targetSpan = routes[slot.TargetSide].GetSpan(slot);
          sourceBend = sourceSpan.SourceOuter - sourceSpan.SourceInner;
          // Target bend comes from the target span's own outer and inner target values, while the
          // source bend comes from the source span.
          targetBend = targetSpan.TargetOuter - targetSpan.TargetInner;
          switch (slot.SourceSide)
          {
            case 1:
              start = nodeBox.Y + nodeBox.Height * 0.5 + sourcePoint.YValue;
              end = nodeBox.X + nodeBox.Width * 0.5 + targetPoint.XValue;
              firstLine = right + sourceSpan.Distance;
              secondLine = bottom + targetSpan.Distance;
              path.Add(new Point2D(firstLine - sourceBend, start));
              path.Add(new Point2D(firstLine, start + sourceBend));
              // The corner between the two lines is cut by targetBend on both legs, so the two
              // legs meet at 45 degrees.
              path.Add(new Point2D(firstLine, secondLine - targetBend));
              path.Add(new Point2D(firstLine - targetBend, secondLine));
              path.Add(new Point2D(end + targetBend, secondLine));
              path.Add(new Point2D(end, secondLine - targetBend));
              break;
            case 2:
              start = nodeBox.X + nodeBox.Width * 0.5 + sourcePoint.XValue;
              end = nodeBox.Y + nodeBox.Height * 0.5 + targetPoint.YValue;
              firstLine = bottom + sourceSpan.Distance;
              secondLine = nodeBox.X - targetSpan.Distance;
              path.Add(new Point2D(start, firstLine - sourceBend));
              path.Add(new Point2D(start - sourceBend, firstLine));
              path.Add(new Point2D(secondLine + targetBend, firstLine));
              path.Add(new Point2D(secondLine, firstLine - targetBend));
              path.Add(new Point2D(secondLine, end + targetBend));
              path.Add(new Point2D(secondLine + targetBend, end));
              break;
            case 3:
              start = nodeBox.Y + nodeBox.Height * 0.5 + sourcePoint.YValue;
              end = nodeBox.X + nodeBox.Width * 0.5 + targetPoint.XValue;
              firstLine = nodeBox.X - sourceSpan.Distance;
              secondLine = nodeBox.Y - targetSpan.Distance;
              path.Add(new Point2D(firstLine + sourceBend, start));
              path.Add(new Point2D(firstLine, start - sourceBend));
              path.Add(new Point2D(firstLine, secondLine + targetBend));
              path.Add(new Point2D(firstLine + targetBend, secondLine));
              path.Add(new Point2D(end - targetBend, secondLine));
              path.Add(new Point2D(end, secondLine + targetBend));
              break;
            default:
              start = nodeBox.X + nodeBox.Width * 0.5 + sourcePoint.XValue;
              end = nodeBox.Y + nodeBox.Height * 0.5 + targetPoint.YValue;
              firstLine = nodeBox.Y - sourceSpan.Distance;
              secondLine = right + targetSpan.Distance;
              path.Add(new Point2D(start, firstLine + sourceBend));
              path.Add(new Point2D(start + sourceBend, firstLine));
              path.Add(new Point2D(secondLine - targetBend, firstLine));
              path.Add(new Point2D(secondLine, firstLine + targetBend));
              path.Add(new Point2D(secondLine, end - targetBend));
              path.Add(new Point2D(secondLine - targetBend, end));
              break;
          }
          break;
        // Two corners: eight points; the middle span supplies only the distance of the middle
        // line, while the corner cuts use sourceBend and then targetBend.
        case 2:
          sourceSpan = routes[slot.SourceSide].GetSpan(slot);
          middleSpan = routes[(slot.SourceSide + 1) & 3].GetSpan(slot);
          targetSpan = routes[slot.TargetSide].GetSpan(slot);
          sourceBend = sourceSpan.SourceOuter - sourceSpan.SourceInner;
          targetBend = targetSpan.TargetOuter - targetSpan.TargetInner;
          switch (slot.SourceSide)
          {
            case 1:
              start = nodeBox.Y + nodeBox.Height * 0.5 + sourcePoint.YValue;
              end = nodeBox.Y + nodeBox.Height * 0.5 + targetPoint.YValue;
              firstLine = right + sourceSpan.Distance;
              secondLine = bottom + middleSpan.Distance;
              thirdLine = nodeBox.X - targetSpan.Distance;
              path.Add(new Point2D(firstLine - sourceBend, start));
              path.Add(new Point2D(firstLine, start + sourceBend));
              // The corner between the source line and the middle line is cut with sourceBend, the
              // one between the middle and target lines with targetBend.
              path.Add(new Point2D(firstLine, secondLine - sourceBend));
              path.Add(new Point2D(firstLine - sourceBend, secondLine));
              path.Add(new Point2D(thirdLine + targetBend, secondLine));
              path.Add(new Point2D(thirdLine, secondLine - targetBend));
              path.Add(new Point2D(thirdLine, end + targetBend));
              path.Add(new Point2D(thirdLine + targetBend, end));
              break;
            case 2:
              start = nodeBox.X + nodeBox.Width * 0.5 + sourcePoint.XValue;
              end = nodeBox.X + nodeBox.Width * 0.5 + targetPoint.XValue;
              firstLine = bottom + sourceSpan.Distance;
              secondLine = nodeBox.X - middleSpan.Distance;
              thirdLine = nodeBox.Y - targetSpan.Distance;
              path.Add(new Point2D(start, firstLine - sourceBend));
              path.Add(new Point2D(start - sourceBend, firstLine));
              path.Add(new Point2D(secondLine + sourceBend, firstLine));
              path.Add(new Point2D(secondLine, firstLine - sourceBend));
              path.Add(new Point2D(secondLine, thirdLine + targetBend));
              path.Add(new Point2D(secondLine + targetBend, thirdLine));
              path.Add(new Point2D(end - targetBend, thirdLine));
              path.Add(new Point2D(end, thirdLine + targetBend));
              break;
            case 3:
              start = nodeBox.Y + nodeBox.Height * 0.5 + sourcePoint.YValue;
              end = nodeBox.Y + nodeBox.Height * 0.5 + targetPoint.YValue;
              firstLine = nodeBox.X - sourceSpan.Distance;
              secondLine = nodeBox.Y - middleSpan.Distance;
              thirdLine = right + targetSpan.Distance;
              path.Add(new Point2D(firstLine + sourceBend, start));
              path.Add(new Point2D(firstLine, start - sourceBend));
              path.Add(new Point2D(firstLine, secondLine + sourceBend));
              path.Add(new Point2D(firstLine + sourceBend, secondLine));
              path.Add(new Point2D(thirdLine - targetBend, secondLine));
              path.Add(new Point2D(thirdLine, secondLine + targetBend));
              path.Add(new Point2D(thirdLine, end - targetBend));
              path.Add(new Point2D(thirdLine - targetBend, end));
              break;
            default:
              start = nodeBox.X + nodeBox.Width * 0.5 + sourcePoint.XValue;
              end = nodeBox.X + nodeBox.Width * 0.5 + targetPoint.XValue;
              firstLine = nodeBox.Y - sourceSpan.Distance;
              secondLine = right + middleSpan.Distance;
              thirdLine = bottom + targetSpan.Distance;
              path.Add(new Point2D(start, firstLine + sourceBend));
              path.Add(new Point2D(start + sourceBend, firstLine));
              path.Add(new Point2D(secondLine - sourceBend, firstLine));
              path.Add(new Point2D(secondLine, firstLine + sourceBend));
              path.Add(new Point2D(secondLine, thirdLine - targetBend));
              path.Add(new Point2D(secondLine - targetBend, thirdLine));
              path.Add(new Point2D(end + targetBend, thirdLine));
              path.Add(new Point2D(end, thirdLine - targetBend));
              break;
          }
          break;
        // One counter-clockwise corner: like the clockwise case, but the diagonals point the other
        // way around the node.
        case 3:
          sourceSpan = routes[slot.SourceSide].GetSpan(slot);
          targetSpan = routes[slot.TargetSide].GetSpan(slot);
          sourceBend = sourceSpan.SourceOuter - sourceSpan.SourceInner;
          targetBend = targetSpan.TargetOuter - targetSpan.TargetInner;
          switch (slot.SourceSide)
          {
            case 1:
              start = nodeBox.Y + nodeBox.Height * 0.5 + sourcePoint.YValue;
              end = nodeBox.X + nodeBox.Width * 0.5 + targetPoint.XValue;
              firstLine = right + sourceSpan.Distance;
              secondLine = nodeBox.Y - targetSpan.Distance;
              path.Add(new Point2D(firstLine - sourceBend, start));
              // The loop leaves the right side upwards, so the first diagonal goes to start -
              // sourceBend.
              path.Add(new Point2D(firstLine, start - sourceBend));
              path.Add(new Point2D(firstLine, secondLine + targetBend));
              path.Add(new Point2D(firstLine - targetBend, secondLine));
              path.Add(new Point2D(end + targetBend, secondLine));
              path.Add(new Point2D(end, secondLine + targetBend));
              break;
            case 2:
              start = nodeBox.X + nodeBox.Width * 0.5 + sourcePoint.XValue;
              end = nodeBox.Y + nodeBox.Height * 0.5 + targetPoint.YValue;
              firstLine = bottom + sourceSpan.Distance;
              secondLine = right + targetSpan.Distance;
              path.Add(new Point2D(start, firstLine - sourceBend));
              path.Add(new Point2D(start + sourceBend, firstLine));
              path.Add(new Point2D(secondLine - targetBend, firstLine));
              path.Add(new Point2D(secondLine, firstLine - targetBend));
              path.Add(new Point2D(secondLine, end + targetBend));
              path.Add(new Point2D(secondLine - targetBend, end));
              break;
            case 3:
              start = nodeBox.Y + nodeBox.Height * 0.5 + sourcePoint.YValue;
              end = nodeBox.X + nodeBox.Width * 0.5 + targetPoint.XValue;
              firstLine = nodeBox.X - sourceSpan.Distance;
              secondLine = bottom + targetSpan.Distance;
              path.Add(new Point2D(firstLine + sourceBend, start));
              path.Add(new Point2D(firstLine, start + sourceBend));
              path.Add(new Point2D(firstLine, secondLine - targetBend));
              path.Add(new Point2D(firstLine + targetBend, secondLine));
              path.Add(new Point2D(end - targetBend, secondLine));
              path.Add(new Point2D(end, secondLine - targetBend));
              break;
            default:
              start = nodeBox.X + nodeBox.Width * 0.5 + sourcePoint.XValue;
              end = nodeBox.Y + nodeBox.Height * 0.5 + targetPoint.YValue;
              firstLine = nodeBox.Y - sourceSpan.Distance;
              secondLine = nodeBox.X - targetSpan.Distance;
              path.Add(new Point2D(start, firstLine + sourceBend));
              path.Add(new Point2D(start - sourceBend, firstLine));
              path.Add(new Point2D(secondLine + targetBend, firstLine));
              path.Add(new Point2D(secondLine, firstLine + targetBend));
              path.Add(new Point2D(secondLine, end - targetBend));
              path.Add(new Point2D(secondLine + targetBend, end));
              break;
          }
          break;
      }
      return path;
    }

    /// <summary>
    /// Turns a port point relative to the node center into an absolute point on the given side,
    /// pushed outward by distance. For X 0, Y 0, W 100, H 60, point (10, -5), side 1 and distance
    /// 20: (120, 25).
    /// </summary>
    internal static Point2D ComputePortPoint(NodeLayout nodeBox, Point2D relativePoint, int side, double distance)
    {
      switch (side)
      {
        case 2:
          return new Point2D(relativePoint.XValue + nodeBox.X + nodeBox.Width * 0.5, nodeBox.Y + nodeBox.Height + distance);
        case 1:
          return new Point2D(nodeBox.X + nodeBox.Width + distance, nodeBox.Y + nodeBox.Height * 0.5 + relativePoint.YValue);
        case 3:
          return new Point2D(nodeBox.X - distance, nodeBox.Y + nodeBox.Height * 0.5 + relativePoint.YValue);
        // Any side code other than 1, 2 or 3 is treated as the top side.
        default:
          return new Point2D(relativePoint.XValue + nodeBox.X + nodeBox.Width * 0.5, nodeBox.Y - distance);
      }
    }

    /// <summary>
    /// Per-edge minimum first segment length from the graph's data provider, or minLength when the
    /// graph has none; the provider's value is used as given.
    /// </summary>
    protected virtual double GetMinimumFirstSegmentLength(LayoutGraph graph, YEdge edge)
    {
      IDataAccessor mslProvider = graph.GetDataProvider(MinimumFirstSegmentLengthDpKey);
      if (mslProvider != null)
      {
        return mslProvider.GetDouble(edge);
      }
      else
      {
        return minLength;
      }
    }

    /// <summary>
    /// An edge is octilinear only when the graph has a provider for this key and it returns true
    /// for the edge.
    /// </summary>
    protected virtual bool IsOctilinear(LayoutGraph graph, YEdge edge)
    {
      IDataAccessor iobProvider = graph.GetDataProvider(IsOctilinearDpKey);
      return iobProvider != null && iobProvider.GetBool(edge);
    }

    /// <summary>
    /// Per-edge minimum octilinear segment length, or 0 without a provider.
    /// </summary>
    protected virtual double GetMinimumOctilinearSegmentLength(LayoutGraph graph, YEdge edge)
    {
      IDataAccessor moslProvider = graph.GetDataProvider(MinimumOctilinearSegmentLengthDpKey);
      if (moslProvider != null)
      {
        return moslProvider.GetDouble(edge);
      }
      else
      {
        return 0;
      }
    }

    /// <summary>
    /// Per-edge minimum last segment length, or lastSLLength without a provider.
    /// </summary>
    protected virtual double GetMinimumLastSegmentLength(LayoutGraph graph, YEdge edge)
    {
      IDataAccessor mllProvider = graph.GetDataProvider(MinimumLastSegmentLengthDpKey);
      if (mllProvider != null)
      {
        return mllProvider.GetDouble(edge);
      }

      return lastSLLength;
    }

    /// <summary>
    /// Per-edge minimum edge distance, or minEdgeDistance without a provider; AssignRoutes uses it
    /// as the lower limit of each span's distances.
    /// </summary>
    protected virtual double GetMinimumEdgeDistance(LayoutGraph graph, YEdge edge)
    {
      IDataAccessor medProvider = graph.GetDataProvider(MinimumEdgeDistanceDpKey);
      if (medProvider != null)
      {
        return medProvider.GetDouble(edge);
      }

      return minEdgeDistance;
    }

    /// <summary>
    /// Per-node distance each side route keeps as its minimum; a provider is read for the node
    /// itself, not for its edges.
    /// </summary>
    protected virtual double GetMinimumNodeDistance(LayoutGraph graph, YNode node)
    {
      IDataAccessor medProvider = graph.GetDataProvider(MinimumNodeDistanceDpKey);
      if (medProvider != null)
      {
        return medProvider.GetDouble(node);
      }

      // Without a provider the largest of the three constructor values is used, e.g. max(5,
      // max(15, 15)) = 15.
      return Math.Max(minEdgeDistance, Math.Max(minLength, lastSLLength));
    }

    /// <summary>
    /// Dataprovider key for the possible value of the minimum node distance
    /// for a certain node.
    /// </summary>
    public static readonly object MinimumNodeDistanceDpKey = "y.layout.hierarchic.incremental.SelfloopCalculator.MINIMUM_NODE_DISTANCE_DPKEY";
    /// <summary>
    /// Dataprovider key for the possible value of the octilinear
    /// flag for a certain edge.
    /// </summary>
    public static readonly object IsOctilinearDpKey = "y.layout.hierarchic.incremental.SelfloopCalculator.IS_OCTILINEAR_DPKEY";
    /// <summary>
    /// Dataprovider key for the possible value of the minimum octilinear segment length for a certain edge.
    /// </summary>
    public static readonly object MinimumOctilinearSegmentLengthDpKey = "y.layout.hierarchic.incremental.SelfloopCalculator.MINIMUM_OCTILINEAR_SEGMENT_LENGTH_DPKEY";
    /// <summary>
    /// Dataprovider key for the possible value of the minimum first segment length
    /// for a certain edge.
    /// </summary>
    public static readonly object MinimumFirstSegmentLengthDpKey = "y.layout.hierarchic.incremental.SelfloopCalculator.MINIMUM_FIRST_SEGMENT_LENGTH_DPKEY";
    /// <summary>
    /// Dataprovider key for the possible value of the minimum last segment length for a certain edge.
    /// </summary>
    public static readonly object MinimumLastSegmentLengthDpKey = "y.layout.hierarchic.incremental.SelfloopCalculator.MINIMUM_LAST_SEGMENT_LENGTH_DPKEY";
    /// <summary>
    /// Dataprovider key for the possible value of the minimum edge distance for a certain edge.
    /// </summary>
    public static readonly object MinimumEdgeDistanceDpKey = "y.layout.hierarchic.incremental.SelfloopCalculator.MINIMUM_EDGE_DISTANCE_DPKEY";

    /// <summary>
    /// A helperclass for selfloops.
    /// </summary>
    sealed internal class SelfLoopSlot
    {
      /// <summary>
      /// The loop edge; a pooled slot keeps its last edge until a later call overwrites it. The
      /// routes use the slot itself to find this loop's span and distance.
      /// </summary>
      internal YEdge Edge;
      /// <summary>
      /// Side code where the loop leaves: 0 top, 1 right, 2 bottom, 3 left. It is also the index
      /// into the four routes.
      /// </summary>
      internal int SourceSide;
      /// <summary>
      /// Side code where the loop returns; with SourceSide it fixes the number of turns and the
      /// sides that get spans.
      /// </summary>
      internal int TargetSide;

      /// <summary>
      /// Slots are created empty and filled by the collecting methods right after construction.
      /// </summary>
      public SelfLoopSlot()
      {
      }
    }
  }
}
