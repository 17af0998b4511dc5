using System;
using System.Collections;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;

namespace zaldaNia.jalsaTro.Layout
{
  /// <summary>
  /// A stage that handles parallel edges.
  /// </summary>
  /// <remarks>
  /// Edges that connect the same pair of nodes are collected into bundles. All members of a bundle
  /// except one are hidden while the core layout runs. Afterwards they are reinserted and routed
  /// along the remaining edge, spread apart by the <see cref="LineDistance"/>.
  /// </remarks>
  public class ParallelEdgeLayouter : CoreDelegatingLayouter
  {
    #region Inner class

    /// <summary>
    /// Orders parallel lines by their constant term, ascending, which sorts them by offset across
    /// their shared direction.
    /// </summary>
    internal class CoordinateComparer : IComparer
    {
      public virtual int Compare(Object o1, Object o2)
      {
        LineEquation l1 = (LineEquation)o1, l2 = (LineEquation)o2;
        if (l1.Constant < l2.Constant)
          return -1;
        if (l1.Constant > l2.Constant)
          return 1;
        return 0;
      }
    }

    /// <summary>
    /// Sorts edges whose flag is true ahead of the others. Edges with equal flags compare as equal.
    /// </summary>
    private class FlagComparer : IComparer
    {
      internal readonly IDataAccessor flags;

      internal FlagComparer(IDataAccessor flags)
      {
        this.flags = flags;
      }

      public virtual int Compare(Object o1, Object o2)
      {
        if (flags.GetBool(o1) && !flags.GetBool(o2))
        {
          return -1;
        }
        if (!flags.GetBool(o1) && flags.GetBool(o2))
        {
          return 1;
        }
        return 0;
      }
    }

    #endregion

    private const double EPS = 0.001;

    /// <summary>
    /// Data provider key that marks the edges which are taken into account when bundles are built.
    /// </summary>
    public static readonly Object ScopeDpKey = "y.layout.ParallelEdgeLayouter.SCOPE_DPKEY";

    /// <summary>
    /// Data provider key that marks the edges which are preferred as the leading edge of a bundle.
    /// </summary>
    public static readonly Object LeadingEdgeDpKey = "y.layout.ParallelEdgeLayouter.MASTER_EDGE_DPKEY";

    double absJoinEndDistance = 20;
    double relJoinEndDistance = 0.1;
    bool adjustLeadingEdge = true;
    bool adaptiveLineDistances = true;

    protected EdgeList hiddenEdges;
    public IEdgeMap parallelEdges;

    double minimalDistance;
    internal bool directedMode;
    bool joinEnds;

    /// <summary>
    /// Creates a ParallelEdgeLayouter instance with the specified core layouter.
    /// </summary>
    /// <param name="coreLayouter">The core layouter used by this instance.</param>
    public ParallelEdgeLayouter(ILayoutStage coreLayouter)
      : this()
    {
      CoreLayouter = coreLayouter;
    }
    /// <summary>
    /// Creates a ParallelEdgeLayouter instance.
    /// </summary>
    public ParallelEdgeLayouter()
    {
      hiddenEdges = new EdgeList();
      minimalDistance = 10;
    }


    /// <summary>
    /// States whether the layouter pays attention to the given directions of edges.
    /// If set to <c>true</c>, only edges that share both source and target are bundled.
    /// </summary>
    public virtual bool DirectedMode
    {
      set { directedMode = value; }
      get { return directedMode; }
    }

    /// <summary>
    /// Specifies whether the distance between bundle members is adapted to the space
    /// available at their end nodes.
    /// </summary>
    public virtual bool AdaptiveLineDistances
    {
      set { adaptiveLineDistances = value; }
      get { return adaptiveLineDistances; }
    }

    /// <summary>
    /// Standard minimal distance used for bundle members.
    /// Actual distance is determined by available space at each node port.
    /// </summary>
    public virtual double LineDistance
    {
      set { minimalDistance = value; }
      get { return minimalDistance; }
    }

    /// <summary>
    /// Hides the parallel edges, invokes the core layouter and routes the hidden edges afterwards.
    /// </summary>
    /// <param name="graph">the graph that is being laid out.</param>
    public override void PerformLayout(LayoutGraph graph)
    {
      // The map must exist before PrepareParallelEdges fills it, and it is only read after
      // AddHiddenEdges has put the members back.
      parallelEdges = graph.CreateEdgeMap();
      PrepareParallelEdges(graph);
      ApplyCoreLayout(graph);
      AddHiddenEdges(graph);
      ProcessParallelGroups(graph, parallelEdges);
      graph.DisposeEdgeMap(parallelEdges);
    }

    /// <summary>
    /// Determines whether the core layouter can handle the graph without its parallel edges.
    /// </summary>
    /// <param name="graph">the graph that is about to be laid out</param>
    /// <returns>
    /// <c>true</c> if there is no core layouter or the core layouter can handle the graph.
    /// </returns>
    public override bool CanLayout(LayoutGraph graph)
    {
      if (CoreLayouter == null)
      {
        return true;
      }
      // The bundles are hidden only while the core's check runs and are reinserted before
      // returning, so the graph is left with its edges unchanged.
      parallelEdges = graph.CreateEdgeMap();
      PrepareParallelEdges(graph);
      bool result = CanApplyCoreLayout(graph);
      AddHiddenEdges(graph);
      graph.DisposeEdgeMap(parallelEdges);
      return result;
    }

    /// <summary>
    /// A path counts as linear when it has exactly two points closer than EPS, so source and target
    /// points coincide and there is no direction to spread the members along.
    /// </summary>
    private static bool IsLinear(PointPath path)
    {
      return (path.Length() == 2 && path.GetLineSegment(0).Length() < EPS);
    }

    /// <summary>
    /// Routes the members of each bundle along the route of the edge that represented the bundle
    /// during the core layout.
    /// </summary>
    /// <param name="graph">the sketch of the diagram</param>
    /// <param name="parallelEdges">maps each representing edge to the list of its hidden bundle members</param>
    protected virtual void ProcessParallelGroups(LayoutGraph graph, IEdgeMap parallelEdges)
    {
      IEdgeCursor ec = graph.CreateEdgeCursor();
      for (; ec.Ok; ec.Next())
      {
        Edge e = ec.Edge;
        if (parallelEdges.Get(e) == null)
        {
          continue;
        }

        EdgeList supports = (EdgeList)parallelEdges.Get(e);
        double diff = minimalDistance;
        PointPath originalPath = GetPath(e, graph);

        // Straightened members need no spacing, so the bundle skips distribution.
        if (IsLinear(originalPath))
        {
          IEdgeCursor sc = supports.Edges();
          for (; sc.Ok; sc.Next())
          {
            LayoutHelper.ResetPath(graph, sc.Edge, false);
          }
          continue;
        }

        // Without adaptive spacing, or when ends are joined, members get the plain LineDistance
        // and are not re-anchored at the nodes.
        if (!adaptiveLineDistances || joinEnds)
        {
          // Self-loops never join their ends, whatever JoinEnds is set to.
          if (e.SelfLoop)
          {
            LayoutHelper.CreateParallelEdgeLayout(graph, e, supports, Math.Floor(diff), adjustLeadingEdge, false,
                                              absJoinEndDistance, relJoinEndDistance);
          }
          else
          {
            LayoutHelper.CreateParallelEdgeLayout(graph, e, supports, Math.Floor(diff), adjustLeadingEdge, joinEnds,
                                              absJoinEndDistance, relJoinEndDistance);
          }
          continue;
        }

        if (e.SelfLoop)
        {
          int max = supports.Count + 1;
          // available space governs maximum separation
          RectangleD box = graph.GetBounds(e.Source);
          // Spacing shrinks with the smaller side of the node. Example: a 60x40 node with 2 hidden
          // members gives max = 3 and 40 * 0.5 / 4 = 5.
          double slope = Math.Min(box.Width, box.Height) * .5 / (max + 1);
          LayoutHelper.CreateParallelEdgeLayout(graph, e, supports, Math.Floor(Math.Min(slope, minimalDistance)),
                                            adjustLeadingEdge, false,
                                            absJoinEndDistance, relJoinEndDistance);
          continue;
        }

        if (!graph.GetEdgePathPoints(e).Empty)
        {
          // get directions of original line
          Vector2D vector = originalPath.GetLineSegment(0).ToVector();
          RectangleD sourceBox = graph.GetBounds(e.Source);
          DoublyLinkedList sourceConstraints = GetBestSourceConstraint(sourceBox, vector);
          LineEquation sourceLine = new LineEquation(graph.GetAbsoluteSourcePoint(e), vector);
          // The half-width of the source node across the route, shared among the members plus two
          // margins. Example: a node 50 wide with 3 hidden members gives 2 * 25 / 5 = 10.
          double limit = 2 * Math.Min(NodeSizeRestriction((LineEquation)sourceConstraints.First, sourceLine, vector),
                                      NodeSizeRestriction((LineEquation)sourceConstraints.Last, sourceLine, vector))
                         / (supports.Count + 2);

          vector = originalPath.GetLineSegment(originalPath.Length() - 2).ToVector();
          RectangleD targetBox = graph.GetBounds(e.Target);
          DoublyLinkedList targetConstraints = GetBestSourceConstraint(targetBox, vector);
          // Caps the spacing by the target node's full width across the last segment's direction,
          // divided over the same number of slots.
          limit = Math.Min(limit,
                           NodeSizeRestriction((LineEquation)targetConstraints.First,
                                               (LineEquation)targetConstraints.Last, vector) / (supports.Count + 2));

          // The spacing is floored and never exceeds LineDistance, even when the nodes leave more
          // room.
          LayoutHelper.CreateParallelEdgeLayout(graph, e, supports, Math.Floor(Math.Min(limit, diff)),
                                            adjustLeadingEdge, joinEnds, absJoinEndDistance, relJoinEndDistance);

          AnchorEdgeMembers(supports, e.Source, graph.GetAbsoluteSourcePoint(e),
                            (LineEquation)sourceConstraints.First, (LineEquation)sourceConstraints.Last, graph);
          AnchorEdgeMembers(supports, e.Target, graph.GetAbsoluteTargetPoint(e),
                            (LineEquation)targetConstraints.First, (LineEquation)targetConstraints.Last, graph);
        }
        else
        {
          Vector2D direction = new Vector2D(graph.GetAbsoluteSourcePoint(e), graph.GetAbsoluteTargetPoint(e));
          RectangleD sourceBox = graph.GetBounds(e.Source);
          DoublyLinkedList anchorPairs = GetBestSourceConstraint(sourceBox, direction);
          RectangleD targetBox = graph.GetBounds(e.Target);
          anchorPairs.AppendAll(GetBestSourceConstraint(targetBox, direction));
          anchorPairs.Sort(new CoordinateComparer());
          // Each node contributes its two outermost lines, giving four lines sorted by offset.
          // Elements 1 and 2 are the inner pair, so the corridor only spans the part both end
          // nodes share.
          LineEquation port0 = (LineEquation)anchorPairs.Get(1);
          LineEquation port1 = (LineEquation)anchorPairs.Get(2);
          LineEquation spanLine = new LineEquation(graph.GetAbsoluteSourcePoint(e), direction);
          double limit = 2 * Math.Min(NodeSizeRestriction(port0, spanLine, direction),
                                      NodeSizeRestriction(port1, spanLine, direction))
                         / (supports.Count + 2);
          LayoutHelper.CreateParallelEdgeLayout(graph, e, supports, Math.Floor(Math.Min(limit, diff)), adjustLeadingEdge,
                                            joinEnds, absJoinEndDistance, relJoinEndDistance);
          AnchorEdgeMembers(supports, e.Source, graph.GetAbsoluteSourcePoint(e), port0, port1, graph);
          AnchorEdgeMembers(supports, e.Target, graph.GetAbsoluteTargetPoint(e), port0, port1, graph);
        }
      }
    }

    private static PointPath GetPath(Edge e, LayoutGraph g)
    {
      return new PointPath(LayoutHelper.RemoveCollinearBends(g.GetEdgePathPoints(e)));
    }

    private void AnchorEdgeMembers(EdgeList supports, Node node, Point2D anchor,
                                   LineEquation port0, LineEquation port1, LayoutGraph graph)
    {
      RectangleD r = graph.GetBounds(node);
      // An anchor outside the node bounds is used as the reference point, so the members meet the
      // node near that anchor and not at its center.
      bool guidedAnchoring = !r.Contains(anchor);
      Point2D center = guidedAnchoring ? anchor : graph.GetCenter(node);
      LineEquation horizontal = new LineEquation(center, new Vector2D(1, 0));
      LineEquation vertical = new LineEquation(center, new Vector2D(0, 1));

      // When true, members end where their end segment crosses the horizontal line through the
      // reference point. Otherwise they end on the vertical line.
      bool isDirected = IsConstantDirection(r, vertical, horizontal, port0, port1);

      // place edges according to direction
      IEdgeCursor edges = supports.Edges();

      for (; edges.Ok; edges.Next())
      {
        Edge sd = edges.Edge;

        bool isSource = sd.Source == node;

        PointPath path = GetPath(sd, graph);
        LineSegment segment =
          isSource ? path.GetLineSegment(0) : path.GetLineSegment(path.Length() - 2);
        LineEquation segmentLine = segment.ToLineEquation();
        Point2D lastPort =
          isDirected ? LineEquation.Intersect(horizontal, segmentLine) : LineEquation.Intersect(vertical, segmentLine);

        if (isSource)
        {
          graph.SetAbsoluteSourcePoint(sd, lastPort);
        }
        else
        {
          graph.SetAbsoluteTargetPoint(sd, lastPort);
        }
      }
    }

    /// <summary>
    /// If the vertical line meets both port lines inside the node, the vertical line is used. If
    /// the horizontal line does, the horizontal one is used. Otherwise the line whose two crossings
    /// are closer together wins. A missing crossing settles the choice at once.
    /// </summary>
    private bool IsConstantDirection(RectangleD node, LineEquation a, LineEquation b,
                                     LineEquation c, LineEquation d)
    {
      Point2D p1 = LineEquation.Intersect(a, c);
      if (p1 == null)
      {
        return true;
      }
      Point2D p2 = LineEquation.Intersect(a, d);
      if (IsContained(node, p1) && IsContained(node, p2))
      {
        return false;
      }
      Point2D p3 = LineEquation.Intersect(b, c);
      if (p3 == null)
      {
        return false;
      }
      Point2D p4 = LineEquation.Intersect(b, d);
      if (IsContained(node, p3) && IsContained(node, p4))
      {
        return true;
      }
      double xDist = Math.Abs(p3.XValue - p4.XValue);
      double yDist = Math.Abs(p1.YValue - p2.YValue);
      return xDist < yDist;
    }

    private static bool IsContained(RectangleD node, Point2D v)
    {
      // EPS tolerance keeps points that lie on the border, up to rounding, inside.
      if (v.X + EPS >= node.X)
      {
        if (v.X - node.X <= node.Width + EPS)
        {
          if (v.Y + EPS >= node.Y)
          {
            if (v.Y - node.Y <= node.Height + EPS)
            {
              return true;
            }
          }
        }
      }
      return false;
    }

    private static double NodeSizeRestriction(LineEquation radiant1, LineEquation radiant2, Vector2D direction)
    {
      // Both lines run parallel to direction, so their intersections with this perpendicular are
      // as far apart as the lines are. If either intersection is missing, 0 is returned and the
      // spacing limit drops to zero.
      LineEquation gerade = new LineEquation(new Point2D(0, 0), Vector2D.Perpendicular(direction));
      Point2D a = LineEquation.Intersect(radiant1, gerade);
      Point2D b = LineEquation.Intersect(radiant2, gerade);
      if (a == null || b == null)
      {
        return 0;
      }
      return Point2D.Distance(a, b);
    }

    /// <summary>
    /// Returns two lines parallel to orientation, each through one of the four side midpoints of
    /// the box. Sorted by offset, the first and last are the outermost, so together they bound the
    /// box's extent across orientation.
    /// </summary>
    private static DoublyLinkedList GetBestSourceConstraint(RectangleD selfLoopConstraint, Vector2D orientation)
    {
      Point2D clockwiseSelfLoop = new Point2D(
        selfLoopConstraint.X + .5 * selfLoopConstraint.Width, selfLoopConstraint.Y);
      Point2D counterclockwiseSelfLoop = new Point2D(
        selfLoopConstraint.X, selfLoopConstraint.Y + .5 * selfLoopConstraint.Height);
      Point2D bottomSelfLoop = new Point2D(
        selfLoopConstraint.X + .5 * selfLoopConstraint.Width, selfLoopConstraint.Y + selfLoopConstraint.Height);
      Point2D topSelfLoop = new Point2D(
        selfLoopConstraint.X + selfLoopConstraint.Width, selfLoopConstraint.Y + .5 * selfLoopConstraint.Height);
      DoublyLinkedList pair = new DoublyLinkedList();
      pair.Add(new LineEquation(clockwiseSelfLoop, orientation));
      pair.Add(new LineEquation(counterclockwiseSelfLoop, orientation));
      pair.Add(new LineEquation(topSelfLoop, orientation));
      pair.Add(new LineEquation(bottomSelfLoop, orientation));
      pair.Sort(new CoordinateComparer());
      DoublyLinkedList result = new DoublyLinkedList();
      result.Add(pair.First);
      result.Add(pair.Last);
      return result;
    }

    private EdgeList GetAdjacentEdges(Node v)
    {
      EdgeList adjacent = new EdgeList(v.CreateOutEdgeCursor());
      IEdgeCursor inCursor = v.CreateInEdgeCursor();
      for (; inCursor.Ok; inCursor.Next())
      {
        Edge e = inCursor.Edge;
        // Self-loops already came through the out-edge cursor, so they are left out here to avoid
        // listing them twice.
        if (!e.SelfLoop)
        {
          adjacent.Add(e);
        }
      }
      return adjacent;
    }

    /// <summary>
    /// This method collects parallel edge bundles, keeps one edge of each bundle in the graph
    /// and hides all other members.
    /// </summary>
    /// <param name="graph">is the graph that is about to be modified</param>
    protected virtual void PrepareParallelEdges(Graph graph)
    {
      INodeMap representatives = graph.CreateNodeMap();
      IDataAccessor scopes = graph.GetDataProvider(ScopeDpKey);
      IDataAccessor masterEdges = graph.GetDataProvider(LeadingEdgeDpKey);
      INodeCursor nc = graph.CreateNodeCursor();
      for (; nc.Ok; nc.Next())
      {
        Node n = nc.Node;
        EdgeList candidates;
        if (directedMode)
        {
          candidates = new EdgeList(n.CreateOutEdgeCursor());
        }
        else
        {
          candidates = GetAdjacentEdges(n);
        }
        if (masterEdges != null)
        {
          // Edges flagged through LeadingEdgeDpKey sort first, so they become the representatives
          // that stay visible.
          candidates.Sort(new FlagComparer(masterEdges));
        }
        IEdgeCursor adjacentEdges = candidates.Edges();
        for (; adjacentEdges.Ok; adjacentEdges.Next())
        {
          Edge current = adjacentEdges.Edge;
          if (scopes == null || scopes.GetBool(current))
          {
            Node op = current.GetOpposite(n);
            // The representatives map is keyed by the opposite node and holds the first edge seen
            // toward it from n. Later edges to the same node join that representative's bundle.
            Edge currentOp = (Edge)representatives.Get(op);
            // An edge that already represents its pair is never added to its own bundle.
            if (currentOp == current)
            {
              continue;
            }
            if (currentOp != null)
            {
              // Bundle lists are created lazily, so parallelEdges holds null for every edge that
              // has no hidden partners.
              if (parallelEdges.Get(currentOp) == null)
              {
                parallelEdges.Set(currentOp, new EdgeList());
              }
              EdgeList list = (EdgeList)parallelEdges.Get(currentOp);
              list.Add(current);
              // Each hidden edge is both stored in the bundle and pushed on hiddenEdges, which is
              // what lets AddHiddenEdges restore it later.
              hiddenEdges.Push(current);
              // A removed edge no longer shows up when the other end node is scanned, so no pair
              // is bundled twice.
              graph.RemoveEdge(current);
            }
            else
            {
              representatives.Set(op, current);
            }
          }
        }
        // Clears the map entries set for n's neighbors, so grouping at the next node starts from
        // an empty map.
        IEdgeCursor edges = n.CreateEdgeCursor();
        for (; edges.Ok; edges.Next())
        {
          Edge e = edges.Edge;
          Node rep = e.GetOpposite(n);
          representatives.Set(rep, null);
        }
      }
      graph.DisposeNodeMap(representatives);
    }

    /// <summary>
    /// Edges are popped in reverse order of removal, so every hidden edge goes back into the graph.
    /// </summary>
    private void AddHiddenEdges(Graph graph)
    {
      while (true)
      {
        if (hiddenEdges.Empty)
        {
          break;
        }
        graph.ReinsertEdge(hiddenEdges.PopEdge());
      }
    }

    /// <summary>
    /// Specifies if the ends of the bundle members should be joined.
    /// </summary>
    public virtual bool JoinEnds
    {
      set { joinEnds = value; }
      get { return joinEnds; }
    }

    /// <summary>
    /// The absolute distance used when the <see cref="JoinEnds"/> mode is enabled.
    /// </summary>
    public virtual double AbsJoinEndDistance
    {
      set { absJoinEndDistance = value; }
      get { return absJoinEndDistance; }
    }

    /// <summary>
    /// The relative distance used when the <see cref="JoinEnds"/> mode is enabled.
    /// </summary>
    public virtual double RelJoinEndDistance
    {
      set { relJoinEndDistance = value; }
      get { return relJoinEndDistance; }
    }

    /// <summary>
    /// Specifies if the leading edge in a bundle of edges should be adjusted together
    /// with the other edges of the bundle.
    /// </summary>
    public virtual bool AdjustLeadingEdge
    {
      set { adjustLeadingEdge = value; }
      get { return adjustLeadingEdge; }
    }
  }
}
