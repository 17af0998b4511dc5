/*
 * Moves the vertical segments of orthogonally routed edges, and through a LeftToRight zAM9 stage
 * the horizontal ones, so that segments sharing nearly the same coordinate sit at least a minimum
 * distance apart between node sides and segments already placed. ApplyLayout first sweeps the
 * graph in both orientations to collect signed votes on the relative order of overlapping segments
 * from different edges. ComputeRanks turns those votes into an acyclic constraint graph and one
 * rank per edge and direction. A second pair of sweeps groups nearby segments, gathers obstacles
 * to their left and node sides to their right, and hands each overlapping cluster to the nested
 * SegmentDistributor, which uses the ranks to break ties. State is carried in instance fields
 * between phases, so ranks must exist before distribution, and the orientation and firstPass flags
 * are set before each sweep.
 */
using qAP9;
using System;
using System.Collections.Generic;

namespace qAP9
{
  public class PlBs : nAvr
  {
    /// <summary>
    /// Default key for the data provider that decides which edges may have their segments moved;
    /// PjkK starts out with this key.
    /// </summary>
    [NotNull]
    public static readonly phhg<bool> HlBa = new phhg<bool>(typeof (PlBs), "OrthogonalSegmentDistributionStage", "DefaultAffectedEdgesDpKey");
    /// <summary>
    /// Graph of the current ApplyLayout call; ComputeRanks reads its E to size the rank arrays, and
    /// PlaceSegments stores rewritten paths through it.
    /// </summary>
    private LqyC currentGraph;
    /// <summary>
    /// Created per run by khli.shl7; its nYq9 is called between phases and once per 100 events in
    /// SweepDistribute.
    /// </summary>
    private khli abortHandler;
    /// <summary>
    /// When set, the first and last segment of every affected edge are locked, so they act only as
    /// obstacles.
    /// </summary>
    private bool lockEndSegments;
    /// <summary>
    /// Starting distance between neighbouring segments; PlaceSegments lowers a local copy of it per
    /// cluster when reduceDistance is set.
    /// </summary>
    private double minimumDistance = 10.0;
    /// <summary>
    /// Grid step used when gridEnabled; PlaceSegments halves a local copy while a placement still
    /// has excess.
    /// </summary>
    private double gridSpacing = 10.0;
    /// <summary>
    /// Tie breaker handed to every distributor; it reads upwardRanks and downwardRanks, so
    /// ComputeRanks must run before any distribution.
    /// </summary>
    private IComparer<object> segmentComparer;
    /// <summary>
    /// Rank per edge index for segments whose start Y is not less than their end Y, taken from the
    /// first half of the constraint nodes.
    /// </summary>
    private int[] upwardRanks;
    /// <summary>
    /// Rank per edge index for segments running the other way, taken from the second half of the
    /// constraint nodes.
    /// </summary>
    private int[] downwardRanks;
    /// <summary>
    /// Key under which the graph's edge-selection data provider is looked up; the PjkK setter keeps
    /// it non-null.
    /// </summary>
    private object affectedEdgesKey;
    /// <summary>
    /// When false, PlaceSegments gives the distributor no grid, so positions are not snapped.
    /// </summary>
    private bool gridEnabled;
    /// <summary>
    /// Grid origin on the first axis; used only while firstPass is true.
    /// </summary>
    private double gridOriginX;
    /// <summary>
    /// Grid origin on the second axis; used by the rotated distribution pass.
    /// </summary>
    private double gridOriginY;
    /// <summary>
    /// True only during the unrotated distribution pass; picks which grid origin PlaceSegments
    /// uses.
    /// </summary>
    private bool firstPass;
    /// <summary>
    /// Lets PlaceSegments retry with half the grid spacing while excess remains.
    /// </summary>
    private bool reduceGridSpacing;
    /// <summary>
    /// Lets PlaceSegments retry a cluster with a smaller segment distance while excess remains.
    /// </summary>
    private bool reduceDistance;
    /// <summary>
    /// Passed to the port candidate offset methods; TopToBottom for the direct sweeps and
    /// LeftToRight inside the rotated stages.
    /// </summary>
    private YqQ4 orientation;

    /// <summary>
    /// Key of the edge-selection data provider; the setter throws ArgumentException on null.
    /// </summary>
    [NotNull]
    public virtual object PjkK
    {
      get
      {
        return this.affectedEdgesKey;
      }
      set
      {
        if (value == null)
          throw new ArgumentException("The given data provider key is null.");
        this.affectedEdgesKey = value;
      }
    }

    /// <summary>
    /// Hands null to the base, selects the default key, enables both reduction strategies and binds
    /// the rank-based tie breaker to this instance.
    /// </summary>
    public PlBs()
      : base((jAYF) null)
    {
      this.affectedEdgesKey = PlBs.HlBa;
      this.reduceGridSpacing = true;
      this.reduceDistance = true;
      this.segmentComparer = (IComparer<object>) new PlBs.SegmentComparer(this);
    }

    /// <summary>
    /// Runs the whole pipeline: vote collection in both orientations, ranking, then distribution in
    /// both orientations. When vAmy() is zero it returns right after Yji9, before any handler or
    /// matrix exists.
    /// </summary>
    public override void ApplyLayout([NotNull] LqyC graph)
    {
      this.currentGraph = graph;
      this.Yji9(graph);
      if (graph.vAmy() == 0)
        return;
      this.abortHandler = khli.shl7(graph);
      // Vote matrix indexed on both axes by direction index: e for edge e with start Y not below
      // end Y, e plus E for the other direction. Only cells whose row exceeds the column are
      // written and read.
      sbyte[][] order = (sbyte[][]) gqw7.a(typeof (sbyte), graph.vAmy() * 2, graph.vAmy() * 2);
      this.orientation = YqQ4.TopToBottom;
      // First vote collection, over vertical segments in the unrotated coordinates.
      this.CollectOrder(graph, order);
      // OrderStage runs inside a zAM9 LeftToRight stage, so this second collection sees the graph
      // in rotated coordinates and adds its votes to the same matrix.
      new zAM9(YqQ4.LeftToRight)
      {
        fjMc = new PlBs.OrderStage(this, order)
      }.ApplyLayout(graph);
      this.abortHandler.nYq9();
      // Both vote passes must finish first, since ComputeRanks reads the complete matrix.
      this.ComputeRanks(order);
      this.abortHandler.nYq9();
      // firstPass makes PlaceSegments snap to gridOriginX during this unrotated pass.
      this.firstPass = true;
      this.orientation = YqQ4.TopToBottom;
      this.Distribute(graph);
      this.abortHandler.nYq9();
      // The rotated pass runs DistributionStage with firstPass false, so gridOriginY applies; it
      // sees the paths already rewritten by the first pass.
      zAM9 rotatedStage = new zAM9(YqQ4.LeftToRight);
      this.firstPass = false;
      rotatedStage.fjMc = new PlBs.DistributionStage(this);
      rotatedStage.ApplyLayout(graph);
    }

    /// <summary>
    /// Builds events for vertical segments and for both sides of every node, then lets SweepOrder
    /// turn overlapping groups into votes in order.
    /// </summary>
    private void CollectOrder(LqyC graph, sbyte[][] order)
    {
      IList<object> events = this.CollectSegments(graph);
      mqf8.b<object>((ICollection<object>) events, (IEnumerable<object>) this.CollectNodeSides(graph));
      Eqfc.a(events, (IComparer<object>) null);
      this.SweepOrder(events, order);
    }

    /// <summary>
    /// Builds the same events as CollectOrder from the current geometry and lets SweepDistribute
    /// move segments.
    /// </summary>
    private void Distribute(LqyC graph)
    {
      IList<object> events = this.CollectSegments(graph);
      mqf8.b<object>((ICollection<object>) events, (IEnumerable<object>) this.CollectNodeSides(graph));
      Eqfc.a(events, (IComparer<object>) null);
      this.SweepDistribute(events);
    }

    /// <summary>
    /// Walks the events in list order, gathering segments whose position lies within 5 of the
    /// group's first segment. A segment outside that band, or any node side, closes the group and
    /// passes it to DistributeGroup with the obstacles gathered so far. Example: segments at 100,
    /// 103 and 104.9 form one group; one at 105.5 starts the next.
    /// </summary>
    private void SweepDistribute(IList<object> events)
    {
      // DistributeGroup clears the list on every call, so the else branch below can add straight
      // after flushing.
      IList<object> group = (IList<object>) new Lqf3();
      // Starting at MinValue guarantees that the first segment opens a new group.
      double groupX = double.MinValue;
      // Left obstacles with MinValue as their default x; node sides are added here, locked and
      // placed segments by DistributeGroup and PlaceSegments.
      zh1E leftObstacles = new zh1E(double.MinValue);
      // Counts down so the handler's nYq9 runs once per 100 events.
      int checkCountdown = 100;
      for (int index = 0; index < events.Count; ++index)
      {
        if (checkCountdown == 0)
        {
          this.abortHandler.nYq9();
          checkCountdown = 100;
        }
        PlBs.SweepEvent current = (PlBs.SweepEvent) events[index];
        sbyte kind = current.GetKind();
        if (kind == (sbyte) 0)
        {
          // Same band as the group's first segment: join the group.
          if (Math.Abs(current.GetPosition() - groupX) < 5.0)
          {
            group.Add((object) current);
          }
          else
          {
            if (group.Count > 0)
              this.DistributeGroup(group, leftObstacles, index, events);
            group.Add((object) current);
            groupX = current.GetPosition();
          }
        }
        else if (kind == (sbyte) 2)
        {
          if (group.Count > 0)
            this.DistributeGroup(group, leftObstacles, index, events);
          PlBs.NodeSide side = (PlBs.NodeSide) current;
          leftObstacles.TY6a(side.GetSide().mjxT.Y - 2.0, side.GetSide().djx6.Y + 2.0, current.GetPosition());
        }
        else if (kind == (sbyte) 1)
        {
          if (group.Count > 0)
            this.DistributeGroup(group, leftObstacles, index, events);
          PlBs.NodeSide side = (PlBs.NodeSide) current;
          leftObstacles.TY6a(side.GetSide().mjxT.Y, side.GetSide().djx6.Y, current.GetPosition());
        }
        --checkCountdown;
      }
      // Flushes the last group; passing events.Count gives ComputeRightBounds no further events to
      // scan.
      this.DistributeGroup(group, leftObstacles, events.Count, events);
    }

    /// <summary>
    /// Same grouping as SweepDistribute, but only groups of two or more are examined, node sides
    /// merely close a group, and no obstacles are tracked because nothing moves.
    /// </summary>
    private void SweepOrder(IList<object> events, sbyte[][] order)
    {
      IList<object> group = (IList<object>) new Lqf3();
      double groupX = double.MinValue;
      for (int index = 0; index < events.Count; ++index)
      {
        PlBs.SweepEvent current = (PlBs.SweepEvent) events[index];
        sbyte kind = current.GetKind();
        if (kind == (sbyte) 0)
        {
          if (Math.Abs(current.GetPosition() - groupX) < 5.0)
          {
            group.Add((object) current);
          }
          else
          {
            if (group.Count > 1)
              this.OrderGroup(group, order);
            group.Clear();
            group.Add((object) current);
            groupX = current.GetPosition();
          }
        }
        else if (kind == (sbyte) 2 || kind == (sbyte) 1)
        {
          if (group.Count > 1)
            this.OrderGroup(group, order);
          group.Clear();
        }
      }
      if (group.Count > 1)
        this.OrderGroup(group, order);
      group.Clear();
    }

    /// <summary>
    /// Turns the votes into ranks. Each of the 2·E constraint nodes stands for one edge in one
    /// direction; a positive cell order[i][j] adds an edge from i to j, a negative one from j to i,
    /// and zero adds nothing. After cycles are cut, nodes leave the queue once all their
    /// predecessors have left it, and the negated release numbers become upwardRanks and
    /// downwardRanks.
    /// </summary>
    private void ComputeRanks(sbyte[][] order)
    {
      zaldaNia.Algorithms.Graph constraintGraph = new zaldaNia.Algorithms.Graph();
      int edgeCount = this.currentGraph.E;
      // Later code treats mApJ() of these nodes as their position in this array.
      rAp6[] nodes = new rAp6[edgeCount * 2];
      for (int index = 0; index < edgeCount * 2; ++index)
        nodes[index] = constraintGraph.tjbA();
      // Reads only the lower triangle, matching RecordOrder, which always writes with the larger
      // index as row.
      for (int first = 1; first < edgeCount * 2; ++first)
      {
        for (int second = 0; second < first; ++second)
        {
          sbyte value = order[first][second];
          if (value > (sbyte) 0)
            constraintGraph.fjbV(nodes[first], nodes[second]);
          else if (value < (sbyte) 0)
            constraintGraph.fjbV(nodes[second], nodes[first]);
        }
      }
      // half pairs the twins: index i and i plus or minus half are the same edge in opposite
      // directions.
      int half = constraintGraph.qAm8() / 2;
      // RemoveCycles must run first; a remaining cycle would leave its nodes with a non-zero count
      // and they would never enter the queue.
      PlBs.RemoveCycles(constraintGraph, nodes, half);
      // The queue takes nodes with an integer key through BjnI and hands them out through ojnw.
      lqnD queue = new WqaV(constraintGraph);
      int priority = 1;
      int[] inDegrees = new int[constraintGraph.qAm8()];
      // A cell holds 0 until the node or its twin gives it a key, and the node's release number
      // once it leaves the queue.
      int[] ranks = new int[constraintGraph.qAm8()];
      for (int index = 0; index < nodes.Length; ++index)
      {
        rAp6 node = nodes[index];
        // A node with YAp5() incoming constraints waits; the loop below decrements its count per
        // released predecessor.
        if (node.YAp5() != 0)
        {
          inDegrees[index] = node.YAp5();
        }
        else
        {
          // Example: with E = 3, index 1 pairs with 4 and 4 with 1.
          int twin = index >= half ? index - half : index + half;
          // A free node whose twin has no rank yet takes the next fresh key; otherwise it is keyed
          // by the negated rank of its twin.
          if (ranks[twin] == 0)
          {
            ranks[index] = priority;
            queue.BjnI(node, priority++);
          }
          else
          {
            ranks[index] = -ranks[twin];
            queue.BjnI(node, ranks[index]);
          }
        }
      }
      int position = 1;
      // Each released node gets the next number; each successor whose last pending constraint this
      // was becomes free and is keyed by the same twin rule.
      while (!queue.dr())
      {
        rAp6 node = queue.ojnw();
        ranks[node.mApJ()] = position++;
        for (zaldaNia.Algorithms.Edge edge = node.GApt; edge != null; edge = edge.gAyd)
        {
          rAp6 target = edge.Target;
          int targetIndex = target.mApJ();
          int degree = inDegrees[targetIndex];
          --inDegrees[targetIndex];
          // degree holds the count before the decrement, so 1 means the target has just become
          // free.
          if (degree == 1)
          {
            rAp6 twin = targetIndex < half ? nodes[targetIndex + half] : nodes[targetIndex - half];
            int twinIndex = twin.mApJ();
            if (ranks[twinIndex] == 0)
            {
              ranks[targetIndex] = priority;
              queue.BjnI(target, priority++);
            }
            else
              queue.BjnI(target, -ranks[twinIndex]);
          }
        }
      }
      // Negation gives earlier released nodes larger ranks: released first means rank -1, released
      // third means rank -3.
      for (int index = 0; index < ranks.Length; ++index)
        ranks[index] = -ranks[index];
      this.upwardRanks = new int[edgeCount];
      this.downwardRanks = new int[edgeCount];
      // The first E ranks go to upwardRanks, the next E to downwardRanks.
      Array.Copy((Array) ranks, 0, (Array) this.upwardRanks, 0, this.upwardRanks.Length);
      Array.Copy((Array) ranks, this.upwardRanks.Length, (Array) this.downwardRanks, 0, this.downwardRanks.Length);
    }

    /// <summary>
    /// Without a registered provider every Edge counts as affected, through AllEdgesProvider.
    /// </summary>
    private IDataProvider GetAffectedEdges(LqyC graph)
    {
      IDataProvider iamr = graph.ijb7(this.affectedEdgesKey);
      if (iamr == null)
        iamr = (IDataProvider) new PlBs.AllEdgesProvider();
      return iamr;
    }

    /// <summary>
    /// Handles one group of segments at nearly the same x. A lone segment only becomes a left
    /// obstacle. Otherwise locked segments become obstacles, and the unlocked ones are split into
    /// clusters whose y spans overlap; each cluster of two or more is placed between leftObstacles
    /// and right bounds built from the events from eventIndex on. The group is cleared on both
    /// paths.
    /// </summary>
    private void DistributeGroup(IList<object> group, zh1E leftObstacles, int eventIndex, IList<object> events)
    {
      if (group.Count < 2)
      {
        if (group.Count > 0)
          this.AddObstacle(leftObstacles, (PlBs.Segment) group[0]);
        group.Clear();
        return;
      }
      IList<object> intervalEvents = (IList<object>) new Lqf3(group.Count * 2);
      IIterator segments = mqf8.c<object>(group);
      while (segments.HasNext())
      {
        PlBs.Segment segment = (PlBs.Segment) segments.Next();
        // Locked segments become obstacles before anything is placed, so the movable segments of
        // this group must keep clear of them.
        if (segment.IsLocked())
        {
          this.AddObstacle(leftObstacles, segment);
        }
        else
        {
          AA4F line = segment.GetLine();
          double startY = line.mjxT.Y;
          double endY = line.djx6.Y;
          // The start event always carries the smaller y and the end event the larger, whatever
          // the segment's direction.
          if (startY <= endY)
          {
            intervalEvents.Add((object) new PlBs.IntervalEvent((sbyte) 3, startY, segment));
            intervalEvents.Add((object) new PlBs.IntervalEvent((sbyte) 4, endY, segment));
          }
          else
          {
            intervalEvents.Add((object) new PlBs.IntervalEvent((sbyte) 3, endY, segment));
            intervalEvents.Add((object) new PlBs.IntervalEvent((sbyte) 4, startY, segment));
          }
        }
      }
      // IntervalEvent.CompareTo puts an end before a start at equal y, so spans touching at one y
      // end up in separate clusters.
      Eqfc.a(intervalEvents, (IComparer<object>) null);
      int open = 0;
      double minY = 0.0;
      double maxY = 0.0;
      IList<object> overlapping = (IList<object>) new Lqf3();
      IIterator cursor = mqf8.c<object>(intervalEvents);
      while (cursor.HasNext())
      {
        PlBs.IntervalEvent current = (PlBs.IntervalEvent) cursor.Next();
        if (current.GetKind() == (sbyte) 3)
        {
          // open == 0 means this start opens a new cluster.
          if (open == 0)
            minY = current.GetPosition();
          else
            minY = Math.Min(current.GetPosition(), minY);
          overlapping.Add((object) current.GetSegment());
          ++open;
        }
        else
        {
          --open;
          // maxY is not reset between clusters; it holds the largest end y seen so far in this
          // group.
          maxY = Math.Max(current.GetPosition(), maxY);
          if (open == 0)
          {
            // A cluster with one segment keeps its position.
            if (overlapping.Count > 1)
            {
              // Right bounds are gathered from minY - 10 to maxY + 10; example: minY 40 and maxY
              // 90 give 30 to 100.
              zh1E rightObstacles = this.ComputeRightBounds(eventIndex, events, overlapping, minY - 10.0, maxY + 10.0);
              this.PlaceSegments(overlapping, leftObstacles, rightObstacles);
            }
            overlapping.Clear();
          }
        }
      }
      group.Clear();
    }

    /// <summary>
    /// Records segment as an obstacle at its start x over its y span, with the smaller y passed
    /// first.
    /// </summary>
    private void AddObstacle(zh1E obstacles, PlBs.Segment segment)
    {
      AA4F line = segment.GetLine();
      double startY = line.mjxT.Y;
      double endY = line.djx6.Y;
      double minY = Math.Min(startY, endY);
      double maxY = Math.Max(startY, endY);
      obstacles.TY6a(minY, maxY, line.mjxT.X);
    }

    /// <summary>
    /// Vote-collecting counterpart of DistributeGroup: locked segments are ignored, and each
    /// cluster of two or more overlapping unlocked segments goes to CompareSegments instead of
    /// being moved.
    /// </summary>
    private void OrderGroup(IList<object> group, sbyte[][] order)
    {
      IList<object> intervalEvents = (IList<object>) new Lqf3(group.Count * 2);
      IIterator segments = mqf8.c<object>(group);
      while (segments.HasNext())
      {
        PlBs.Segment segment = (PlBs.Segment) segments.Next();
        if (!segment.IsLocked())
        {
          AA4F line = segment.GetLine();
          double startY = line.mjxT.Y;
          double endY = line.djx6.Y;
          if (startY <= endY)
          {
            intervalEvents.Add((object) new PlBs.IntervalEvent((sbyte) 3, startY, segment));
            intervalEvents.Add((object) new PlBs.IntervalEvent((sbyte) 4, endY, segment));
          }
          else
          {
            intervalEvents.Add((object) new PlBs.IntervalEvent((sbyte) 3, endY, segment));
            intervalEvents.Add((object) new PlBs.IntervalEvent((sbyte) 4, startY, segment));
          }
        }
      }
      Eqfc.a(intervalEvents, (IComparer<object>) null);
      int open = 0;
      IList<object> overlapping = (IList<object>) new Lqf3();
      IIterator cursor = mqf8.c<object>(intervalEvents);
      while (cursor.HasNext())
      {
        PlBs.IntervalEvent current = (PlBs.IntervalEvent) cursor.Next();
        if (current.GetKind() == (sbyte) 3)
        {
          overlapping.Add((object) current.GetSegment());
          ++open;
        }
        else
        {
          --open;
          if (open == 0)
          {
            if (overlapping.Count > 1)
              this.CompareSegments(overlapping, order);
            overlapping.Clear();
          }
        }
      }
    }

    /// <summary>
    /// Builds right-hand obstacles for a cluster from node sides after it in the sweep. The scan
    /// stops past attachedX when a segment is its edge's first or last; otherwise it stops past
    /// limit. Only sides overlapping minY..maxY count, clipped to that range, and a final bound at
    /// the last scanned position keeps the cluster's right side finite.
    /// </summary>
    private zh1E ComputeRightBounds(int startIndex, IList<object> events, IList<object> group, double minY, double maxY)
    {
      int count = group.Count;
      double attachedX = double.MinValue;
      IIterator segments = mqf8.c<object>(group);
      while (segments.HasNext())
      {
        PlBs.Segment segment = (PlBs.Segment) segments.Next();
        zaldaNia.Algorithms.Edge edge = segment.GetEdge();
        // For an end segment the scan reaches just past the attached node's right side, X + Aj2A +
        // 1; the largest such value over the cluster wins.
        if (segment.IsFirst())
        {
          eAYX sourceLayout = ((LqyC) edge.Graph).yj2l(edge.Source);
          attachedX = Math.Max(attachedX, sourceLayout.X + sourceLayout.Aj2A + 1.0);
        }
        if (segment.IsLast())
        {
          eAYX targetLayout = ((LqyC) edge.Graph).yj2l(edge.Target);
          attachedX = Math.Max(attachedX, targetLayout.X + targetLayout.Aj2A + 1.0);
        }
      }
      // Where nothing is recorded, the right bound defaults to MaxValue.
      zh1E bounds = new zh1E(double.MaxValue);
      // startIndex is at least 1 here because the cluster's segments come before it in events.
      // Example: previous event at 200, minimum distance 10, three segments: limit is 240.
      double limit = ((PlBs.SweepEvent) events[startIndex - 1]).GetPosition() + this.EYA7() * (double) (count + 1);
      double boundX = limit;
      for (int index = startIndex; index < events.Count; ++index)
      {
        PlBs.SweepEvent current = (PlBs.SweepEvent) events[index];
        boundX = current.GetPosition();
        if (attachedX > double.MinValue ? boundX > attachedX : boundX > limit)
          break;
        sbyte kind = current.GetKind();
        // West sides count over their exact y span.
        if (kind == (sbyte) 2)
        {
          AA4F side = ((PlBs.NodeSide) current).GetSide();
          double top = side.mjxT.Y;
          double bottom = side.djx6.Y;
          if (bottom > minY && top < maxY)
          {
            top = Math.Max(minY, top);
            bottom = Math.Min(bottom, maxY);
            bounds.zY6L(top, bottom, current.GetPosition());
          }
        }
        else if (kind == (sbyte) 1)
        {
          AA4F side = ((PlBs.NodeSide) current).GetSide();
          double top = side.mjxT.Y - 2.0;
          double bottom = side.djx6.Y + 2.0;
          if (bottom > minY && top < maxY)
          {
            top = Math.Max(top, minY);
            bottom = Math.Min(bottom, maxY);
            bounds.zY6L(top, bottom, current.GetPosition());
          }
        }
      }
      // boundX is the position that stopped the scan, the last event's position when the scan ran
      // out, or limit when no event was scanned.
      bounds.zY6L(minY - 20.0, maxY + 20.0, boundX);
      return bounds;
    }

    /// <summary>
    /// Places one cluster with a fresh SegmentDistributor and writes the result into the edge
    /// paths. The inner loop lowers the segment distance by excess / (count + 1) while excess
    /// remains; the outer loop halves the grid spacing while snapping is on and excess remains. If
    /// excess is still above 0.001, nothing is written and the segments keep their coordinates.
    /// </summary>
    private void PlaceSegments(IList<object> group, zh1E leftObstacles, zh1E rightObstacles)
    {
      PlBs.SegmentDistributor distributor = new PlBs.SegmentDistributor();
      // A NaN default keeps unplaced segments, such as very short ones, recognisable, so the
      // write-back skips them.
      distributor.SetDefaultPosition(double.NaN);
      distributor.SetTieBreaker(this.segmentComparer);
      if (this.gridEnabled)
      {
        distributor.SetGridSpacing(this.gridSpacing);
        distributor.SetGridOrigin(this.firstPass ? this.gridOriginX : this.gridOriginY);
      }
      // Local copy; the gridSpacing field itself does not change here.
      double spacing = this.gridSpacing;
      // iteration is shared by both loops, so once it passes 20, each further grid halving gets
      // only one placement.
      int iteration = 0;
      do
      {
        double distance = this.EYA7();
        do
        {
          // Each attempt starts from an empty distributor, since AddSegment and placement change
          // its state.
          distributor.Reset();
          IIterator segments = mqf8.c<object>(group);
          while (segments.HasNext())
          {
            PlBs.Segment segment = (PlBs.Segment) segments.Next();
            AA4F line = segment.GetLine();
            // Width 0 and a margin equal to the current distance; IsZShape sets movability, so end
            // segments and segments whose neighbours lie on opposite sides are the ones balanced.
            distributor.AddSegment((object) segment, 0.0, distance, line.mjxT.Y, segment.ComesFromLeft(), line.djx6.Y, segment.GoesToLeft(), segment.IsZShape());
          }
          distributor.SetRightBounds(rightObstacles);
          distributor.SetLeftBounds(leftObstacles);
          distributor.PlaceAllBalanced();
          // Example: 3 segments with excess 8 lower the distance by 8 / 4 = 2, from 10 to 8.
          distance -= distributor.GetExcess() / (double) (group.Count + 1);
          ++iteration;
        }
        while (this.reduceDistance && distributor.GetExcess() > 0.001 && distance > 0.1 && iteration <= 20);
        // Example: spacing 10 gives attempts at 10, 5, 2.5 and 1.25; the loop stops once the
        // halved value falls below 1.
        spacing /= 2.0;
        distributor.SetGridSpacing(spacing);
      }
      while (this.gridEnabled && this.reduceGridSpacing && distributor.GetExcess() > 0.0 && spacing >= 1.0);
      if (distributor.GetExcess() > 0.001)
        return;
      IIterator placed = mqf8.c<object>(group);
      while (placed.HasNext())
      {
        PlBs.Segment segment = (PlBs.Segment) placed.Next();
        double x = distributor.GetPosition((object) segment);
        zaldaNia.Algorithms.Edge edge = segment.GetEdge();
        // Locked segments keep their place, and NaN marks segments the distributor skipped.
        if (segment.IsLocked() || double.IsNaN(x))
          continue;
        qqOh path = ((LqyC) edge.Graph).njav(edge);
        // Segment i runs from point i to point i + 1 of the list returned by njav, so both points
        // get the new x and keep their LhpO.
        int segmentIndex = segment.GetIndex();
        HhGx firstCell = path.CqOX(segmentIndex);
        fhpl first = (fhpl) firstCell.AhGX;
        HhGx secondCell = path.CqOX(segmentIndex + 1);
        fhpl second = (fhpl) secondCell.AhGX;
        first = new fhpl(x, first.LhpO);
        second = new fhpl(x, second.LhpO);
        double minY = Math.Min(first.LhpO, second.LhpO);
        double maxY = Math.Max(first.LhpO, second.LhpO);
        // A segment longer than 4 is recorded 1 shorter at each end: y 10..50 gives 11..49, while
        // y 10..13 stays 10..13.
        if (minY + 2.0 < maxY - 2.0)
        {
          ++minY;
          --maxY;
        }
        // The placed segment becomes a left obstacle for groups later in the sweep.
        leftObstacles.QY6n(minY, maxY, x);
        firstCell.AhGX = (object) first;
        secondCell.AhGX = (object) second;
        // HjaB stores the changed path back for the edge.
        this.currentGraph.HjaB(edge, path);
      }
      distributor.Reset();
    }

    /// <summary>
    /// Uses a SegmentDistributor only to turn each segment into an Interval with a kind, then
    /// compares every pair from different edges with an IntervalComparer that has no tie breaker.
    /// Each outcome is recorded twice: once for the segments' actual directions, and once negated
    /// for both directions reversed.
    /// </summary>
    private void CompareSegments(IList<object> group, sbyte[][] order)
    {
      PlBs.SegmentDistributor distributor = new PlBs.SegmentDistributor();
      PlBs.SegmentDistributor.Interval[] intervals = new PlBs.SegmentDistributor.Interval[group.Count];
      int count = 0;
      IIterator segments = mqf8.c<object>(group);
      while (segments.HasNext())
      {
        PlBs.Segment segment = (PlBs.Segment) segments.Next();
        AA4F line = segment.GetLine();
        // The margin of 10 plays no part here; the comparer looks only at kind, start, end and tie
        // breaker.
        intervals[count] = distributor.AddSegment((object) segment, 0.0, 10.0, line.mjxT.Y, segment.ComesFromLeft(), line.djx6.Y, segment.GoesToLeft());
        ++count;
      }
      IComparer<object> comparer = (IComparer<object>) new PlBs.SegmentDistributor.IntervalComparer((IComparer<object>) null);
      int edgeCount = this.currentGraph.E;
      for (int firstIndex = 0; firstIndex < intervals.Length; ++firstIndex)
      {
        PlBs.SegmentDistributor.Interval first = intervals[firstIndex];
        for (int secondIndex = firstIndex + 1; secondIndex < intervals.Length; ++secondIndex)
        {
          PlBs.SegmentDistributor.Interval second = intervals[secondIndex];
          int firstEdge = ((PlBs.Segment) first.GetKey()).edge.nAyb();
          int secondEdge = ((PlBs.Segment) second.GetKey()).edge.nAyb();
          // Segments of the same edge never vote against each other.
          if (firstEdge == secondEdge)
            continue;
          int comparison = comparer.Compare((object) first, (object) second);
          AA4F firstLine = ((PlBs.Segment) first.GetKey()).GetLine();
          // Up means start Y not below end Y; it decides whether the edge index or index plus E is
          // used.
          bool firstUp = firstLine.mjxT.Y >= firstLine.djx6.Y;
          AA4F secondLine = ((PlBs.Segment) second.GetKey()).GetLine();
          bool secondUp = secondLine.mjxT.Y >= secondLine.djx6.Y;
          // Kind 3 intervals are the ones placed from the right in SegmentDistributor, so when
          // both are kind 3 the comparison is flipped before recording.
          if (first.Kind == (sbyte) 3 && second.Kind == (sbyte) 3)
            comparison = -comparison;
          this.RecordOrder(firstEdge, secondEdge, firstUp, secondUp, edgeCount, comparison, order);
          this.RecordOrder(firstEdge, secondEdge, !firstUp, !secondUp, edgeCount, -comparison, order);
        }
      }
    }

    /// <summary>
    /// Adds one vote to a lower-triangle cell. A non-up index is shifted by offset; the pair is
    /// then swapped so first is larger, and the comparison is negated with it. Positive increments
    /// and negative decrements, both stopping at the sbyte limits, and zero records nothing.
    /// Example: edges 2 and 5 with offset 10, 5 not up: indices 2 and 15 become (15, 2), and a
    /// comparison of 1 decrements order[15][2].
    /// </summary>
    private void RecordOrder(int first, int second, bool firstUp, bool secondUp, int offset, int comparison, sbyte[][] order)
    {
      if (!firstUp)
        first += offset;
      if (!secondUp)
        second += offset;
      if (first < second)
      {
        int swap = second;
        second = first;
        first = swap;
        comparison = -comparison;
      }
      if (comparison == 0)
        return;
      int value = (int) order[first][second];
      if (comparison > 0)
      {
        if (value < (int) sbyte.MaxValue)
          order[first][second] = (sbyte) (value + 1);
      }
      else if (value > (int) sbyte.MinValue)
        order[first][second] = (sbyte) (value - 1);
    }

    /// <summary>
    /// Creates a west and an east side event for every node; NodeSide reads the node's layout, so
    /// positions follow the current coordinates.
    /// </summary>
    private IList<object> CollectNodeSides(LqyC graph)
    {
      IList<object> sides = (IList<object>) new Lqf3(graph.qAm8() * 2);
      gqJh nodes = graph.Vjbm();
      while (nodes.vj5N())
      {
        rAp6 node = nodes.qjnJ;
        sides.Add((object) new PlBs.NodeSide(node, (sbyte) 0));
        sides.Add((object) new PlBs.NodeSide(node, (sbyte) 1));
        nodes.fj57();
      }
      return sides;
    }

    /// <summary>
    /// Gathers the vertical segments of every edge, visiting each edge once through its source's
    /// out-edges. Each segment keeps its index in the path, so non-vertical segments still advance
    /// the counter. A segment is locked when its edge is not affected, when lockEndSegments is set
    /// and it is first or last, or when it is first or last and its port is fixed by a strong
    /// constraint or a matching candidate.
    /// </summary>
    private IList<object> CollectSegments(LqyC graph)
    {
      IDataProvider affectedEdges = this.GetAffectedEdges(graph);
      IList<object> segments = (IList<object>) new Lqf3();
      IDataProvider sourcePortConstraints = graph.ijb7(Ulh1.Wlhm);
      IDataProvider targetPortConstraints = graph.ijb7(Ulh1.Rlhp);
      IDataProvider sourceCandidates = graph.ijb7(LllN.dllK);
      IDataProvider targetCandidates = graph.ijb7(LllN.sllC);
      gqJh nodes = graph.Vjbm();
      while (nodes.vj5N())
      {
        fqJR outEdges = nodes.qjnJ.BApE(null);
        while (outEdges.vj5N())
        {
          zaldaNia.Algorithms.Edge edge = outEdges.SjnK;
          int segmentIndex = 0;
          // lastIndex is EhpF() minus 2; a segment with this index counts as the edge's last.
          int lastIndex = graph.hja6(edge).EhpF() - 2;
          ohmq cursor = graph.hja6(edge).ShpT();
          while (cursor.vj5N())
          {
            AA4F line = cursor.xYv3;
            bool locked;
            if (!affectedEdges.GetBool((object) edge))
              locked = true;
            else if (this.lockEndSegments && (segmentIndex == 0 || segmentIndex + 1 == cursor.lj5o))
              locked = true;
            else
              locked = (segmentIndex == 0 && (this.HasStrongPortConstraint(edge, sourcePortConstraints) || this.HasFixedPortCandidate(graph, edge, sourceCandidates, true)))
                || (segmentIndex == lastIndex && (this.HasStrongPortConstraint(edge, targetPortConstraints) || this.HasFixedPortCandidate(graph, edge, targetCandidates, false)));
            // Kept only when the x ends lie within 0.001 and the y ends at least 0.001 apart, so
            // horizontal and zero-length segments are dropped.
            if (Math.Abs(line.mjxT.X - line.djx6.X) < 0.001 && Math.Abs(line.mjxT.Y - line.djx6.Y) >= 0.001)
              segments.Add((object) new PlBs.Segment((sbyte) 0, line, edge, locked, segmentIndex, segmentIndex == 0, segmentIndex == lastIndex));
            cursor.fj57();
            ++segmentIndex;
          }
          outEdges.fj57();
        }
        nodes.fj57();
      }
      return segments;
    }

    /// <summary>
    /// True when a candidate with XjIk set, placed at the node's centre plus its offsets for the
    /// current orientation, lies within 0.001 of the edge's port at that end. A missing provider or
    /// candidate collection gives false.
    /// </summary>
    private bool HasFixedPortCandidate(LqyC graph, zaldaNia.Algorithms.Edge edge, IDataProvider candidatesProvider, bool atSource)
    {
      if (candidatesProvider == null)
        return false;
      System.Collections.IEnumerable candidates = mqfE.a(candidatesProvider.Get(edge));
      if (candidates == null)
        return false;
      IIterator cursor = mqf8.b(candidates);
      while (cursor.HasNext())
      {
        LllN candidate = (LllN) cursor.Next();
        if (!candidate.XjIk)
          continue;
        eAYX nodeLayout;
        fhpl port;
        if (atSource)
        {
          nodeLayout = graph.yj2l(edge.Source);
          port = graph.hja6(edge).UhpB;
        }
        else
        {
          nodeLayout = graph.yj2l(edge.Target);
          port = graph.hja6(edge).ihpe;
        }
        // Example: a node at x 100 with width 40 and an offset of 5 puts the candidate at 125.
        double candidateX = nodeLayout.X + 0.5 * nodeLayout.Aj2A + candidate.hjIJ(this.orientation);
        double candidateY = nodeLayout.Y + 0.5 * nodeLayout.Vj2V + candidate.mjIK(this.orientation);
        if (Math.Abs(candidateX - port.X) < 0.001 && Math.Abs(candidateY - port.Y) < 0.001)
          return true;
      }
      return false;
    }

    /// <summary>
    /// True only for a non-null constraint whose VjIt() is true; a missing provider or constraint
    /// counts as unconstrained.
    /// </summary>
    private bool HasStrongPortConstraint(zaldaNia.Algorithms.Edge edge, IDataProvider constraints)
    {
      if (constraints != null)
      {
        Jlly constraint = (Jlly) constraints.Get(edge);
        if (constraint != null && constraint.VjIt())
          return true;
      }
      return false;
    }

    /// <summary>
    /// Makes the constraint graph acyclic unless ihRE.fhRe already returns true. Each edge flagged
    /// in the map by Hhhj.DhhY is removed together with the edge between the twins of its
    /// endpoints, so both directions of an edge pair lose the same constraint. The map is released
    /// at the end.
    /// </summary>
    private static void RemoveCycles(zaldaNia.Algorithms.Graph graph, rAp6[] nodes, int half)
    {
      if (ihRE.fhRe(graph))
        return;
      XqXT cycleEdges = graph.Cjb0();
      Hhhj.DhhY(graph, cycleEdges, null);
      fqJR cursor = graph.Cjbp();
      while (cursor.vj5N())
      {
        zaldaNia.Algorithms.Edge edge = cursor.SjnK;
        // SjbO skips edges already removed as another edge's twin.
        if (graph.SjbO(edge) && cycleEdges.GetBool((object) edge))
        {
          graph.kjbl(edge);
          int source = edge.Source.mApJ();
          int target = edge.Target.mApJ();
          int twinSource = source >= half ? source - half : source + half;
          int twinTarget = target >= half ? target - half : target + half;
          zaldaNia.Algorithms.Edge twinEdge = nodes[twinSource].EApM(nodes[twinTarget]);
          if (graph.SjbO(twinEdge))
            graph.kjbl(twinEdge);
        }
        cursor.fj57();
      }
      graph.Fjbv(cycleEdges);
    }

    /// <summary>
    /// Reads whether the segment distance may be lowered.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public virtual bool DYAU()
    {
      return this.reduceDistance;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual void lYAF(bool value)
    {
      this.reduceDistance = value;
    }

    /// <summary>
    /// Reads whether the grid spacing may be halved.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public virtual bool uYA0()
    {
      return this.reduceGridSpacing;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual void WYA6(bool value)
    {
      this.reduceGridSpacing = value;
    }

    /// <summary>
    /// Reads whether placements snap to the grid.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public virtual bool Mjzf()
    {
      return this.gridEnabled;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual void rjzw(bool value)
    {
      this.gridEnabled = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual double Xjgu()
    {
      return this.gridSpacing;
    }

    /// <summary>
    /// Rejects negative spacing; zero is accepted.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public virtual void djg3(double value)
    {
      if (value < 0.0)
        throw new ArgumentException("Negative grid spacing: " + value.ToString());
      this.gridSpacing = value;
    }

    /// <summary>
    /// Sets both origins at once; the unrotated pass uses originX and the rotated pass originY.
    /// </summary>
    public virtual void JYAv(double originX, double originY)
    {
      this.gridOriginX = originX;
      this.gridOriginY = originY;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual double fYAE()
    {
      return this.gridOriginX;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual double CYA2()
    {
      return this.gridOriginY;
    }

    /// <summary>
    /// Reads whether end segments are locked.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public virtual bool EYAi()
    {
      return this.lockEndSegments;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual void YYAM(bool value)
    {
      this.lockEndSegments = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual double EYA7()
    {
      return this.minimumDistance;
    }

    /// <summary>
    /// Rejects a negative minimum distance; zero is accepted.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public virtual void PYAk(double value)
    {
      if (value < 0.0)
        throw new ArgumentException("Negative minimum distance: " + value.ToString());
      this.minimumDistance = value;
    }

    /// <summary>
    /// Tie breaker for otherwise equal intervals: looks up each segment's rank by edge index in
    /// upwardRanks or downwardRanks according to its direction and returns aA0I.a of the two ranks.
    /// Needs ComputeRanks to have run.
    /// </summary>
    private sealed class SegmentComparer : IComparer<object>
    {
      private readonly PlBs owner;

      public SegmentComparer(PlBs owner)
      {
        this.owner = owner;
      }

      public int Compare(object first, object second)
      {
        PlBs.Segment firstSegment = (PlBs.Segment) first;
        AA4F firstLine = firstSegment.GetLine();
        bool firstUp = firstLine.mjxT.Y >= firstLine.djx6.Y;
        PlBs.Segment secondSegment = (PlBs.Segment) second;
        AA4F secondLine = secondSegment.GetLine();
        bool secondUp = secondLine.mjxT.Y >= secondLine.djx6.Y;
        int firstRank = firstUp ? this.owner.upwardRanks[firstSegment.edge.nAyb()] : this.owner.downwardRanks[firstSegment.edge.nAyb()];
        int secondRank = secondUp ? this.owner.upwardRanks[secondSegment.edge.nAyb()] : this.owner.downwardRanks[secondSegment.edge.nAyb()];
        return aA0I.a(firstRank, secondRank);
      }
    }

    /// <summary>
    /// Runs inside the rotated zAM9 stage; it switches orientation to LeftToRight and adds votes
    /// from that view to the shared matrix.
    /// </summary>
    private sealed class OrderStage : jAYF
    {
      private readonly sbyte[][] order;
      private readonly PlBs owner;

      public OrderStage(PlBs owner, sbyte[][] order)
      {
        this.owner = owner;
        this.order = order;
      }

      public void ApplyLayout(LqyC graph)
      {
        this.owner.orientation = YqQ4.LeftToRight;
        this.owner.CollectOrder(graph, this.order);
      }
    }

    /// <summary>
    /// Runs inside the rotated zAM9 stage; it switches orientation to LeftToRight and distributes
    /// the segments seen from that view.
    /// </summary>
    private sealed class DistributionStage : jAYF
    {
      private readonly PlBs owner;

      public DistributionStage(PlBs owner)
      {
        this.owner = owner;
      }

      public void ApplyLayout(LqyC graph)
      {
        this.owner.orientation = YqQ4.LeftToRight;
        this.owner.Distribute(graph);
      }
    }

    /// <summary>
    /// Fallback provider: every Edge is affected, anything else is not.
    /// </summary>
    private sealed class AllEdgesProvider : DataProviderBase
    {
      public AllEdgesProvider()
      {
      }

      public override bool GetBool(object item)
      {
        return item is zaldaNia.Algorithms.Edge;
      }
    }

    /// <summary>
    /// Sweep event for one vertical side of a node. sideIndex 0 gives the west side at the node's x
    /// with kind 2; sideIndex 1 gives the east side at x + width with kind 1. Both side lines run
    /// from y to y + height.
    /// </summary>
    private class NodeSide : PlBs.SweepEvent
    {
      private rAp6 node;
      private AA4F side;

      internal NodeSide(rAp6 node, sbyte sideIndex)
        : base((sbyte) 1, 0.0)
      {
        this.node = node;
        eAYX layout = ((LqyC) node.Graph).yj2l(node);
        double x = layout.X;
        double y = layout.Y;
        double height = layout.Vj2V;
        double width = layout.Aj2A;
        fhpl topLeft = new fhpl(x, y);
        fhpl topRight = new fhpl(x + width, y);
        fhpl bottomLeft = new fhpl(x, y + height);
        fhpl bottomRight = new fhpl(x + width, y + height);
        if ((int) sideIndex == 0)
        {
          this.SetKind((sbyte) 2);
          this.side = new AA4F(topLeft, bottomLeft);
          this.SetPosition(this.side.mjxT.X);
        }
        else
        {
          // Any other sideIndex leaves kind 1, position 0 and no side line.
          if ((int) sideIndex != 1)
            return;
          this.SetKind((sbyte) 1);
          this.side = new AA4F(topRight, bottomRight);
          this.SetPosition(this.side.mjxT.X);
        }
      }

      [System.Runtime.CompilerServices.SpecialName]
      public virtual rAp6 GetNode()
      {
        return this.node;
      }

      [System.Runtime.CompilerServices.SpecialName]
      public virtual AA4F GetSide()
      {
        return this.side;
      }

      public override string ToString()
      {
        string sideName = this.GetKind() == (sbyte) 1 ? "EAST" : "WEST";
        return "Node: " + this.GetNode().mApJ().ToString() + ", Side: " + sideName;
      }
    }

    /// <summary>
    /// Start (kind 3) or end (kind 4) of a segment's y span, used to split a group into overlapping
    /// clusters.
    /// </summary>
    private class IntervalEvent : PlBs.SweepEvent
    {
      private readonly PlBs.Segment segment;

      internal IntervalEvent(sbyte kind, double position, PlBs.Segment segment)
        : base(kind, position)
      {
        this.segment = segment;
      }

      internal virtual PlBs.Segment GetSegment()
      {
        return this.segment;
      }

      /// <summary>
      /// At equal position an end sorts before a start, so two spans touching at one y do not
      /// overlap.
      /// </summary>
      public override int CompareTo(object other)
      {
        PlBs.SweepEvent otherEvent = (PlBs.SweepEvent) other;
        int result = aA0I.uA6H(this.GetPosition(), otherEvent.GetPosition());
        if (result != 0)
          return result;
        sbyte kind = this.GetKind();
        if (kind == (sbyte) 3)
          return otherEvent.GetKind() == (sbyte) 4 ? 1 : 0;
        if (kind == (sbyte) 4)
          return otherEvent.GetKind() == (sbyte) 3 ? -1 : 0;
        return 0;
      }

      public override string ToString()
      {
        string kindName = this.GetKind() == (sbyte) 3 ? "Start" : "End";
        return "x = " + this.GetPosition().ToString() + ", type = " + kindName;
      }
    }

    /// <summary>
    /// Sweep event for one vertical segment of an edge path, positioned at its start x. It records
    /// whether it may move and its index in the path, and it derives from the neighbouring path
    /// points the side it is entered from and the side it leaves to.
    /// </summary>
    private class Segment : PlBs.SweepEvent
    {
      private AA4F line;
      internal zaldaNia.Algorithms.Edge edge;
      private bool locked;
      private int index;
      private readonly bool isFirst;
      private readonly bool isLast;

      public Segment(sbyte kind, AA4F line, zaldaNia.Algorithms.Edge edge, bool locked, int index, bool isFirst, bool isLast)
        : base(kind, line.mjxT.X)
      {
        this.line = line;
        this.edge = edge;
        this.locked = locked;
        this.index = index;
        this.isFirst = isFirst;
        this.isLast = isLast;
      }

      [System.Runtime.CompilerServices.SpecialName]
      public virtual AA4F GetLine()
      {
        return this.line;
      }

      private bool HasPrevious()
      {
        return this.GetIndex() > 0;
      }

      /// <summary>
      /// False only when the previous point lies at a larger x than the start. A first segment
      /// copies GoesToLeft when a next segment exists, and a lone segment counts as coming from the
      /// left. The two methods call each other only from the end that has no neighbour, so they
      /// never recurse back.
      /// </summary>
      [System.Runtime.CompilerServices.SpecialName]
      public virtual bool ComesFromLeft()
      {
        qqOh path = ((LqyC) this.GetEdge().Graph).njav(this.edge);
        if (this.HasPrevious())
        {
          fhpl previous = (fhpl) path.CqOX(this.GetIndex() - 1).AhGX;
          fhpl start = (fhpl) path.CqOX(this.GetIndex()).AhGX;
          if (previous.X > start.X)
            return false;
        }
        else if (this.HasNext())
          return this.GoesToLeft();
        return true;
      }

      /// <summary>
      /// A next segment exists when point index + 2 exists; example: 4 points give segments 0 to 2,
      /// and only 0 and 1 have a next.
      /// </summary>
      private bool HasNext()
      {
        qqOh path = ((LqyC) this.GetEdge().Graph).njav(this.edge);
        return this.GetIndex() < path.Count - 2;
      }

      /// <summary>
      /// True when the point after the end lies at a smaller x. A last segment copies ComesFromLeft
      /// when it has a previous one; a lone segment counts as going left.
      /// </summary>
      [System.Runtime.CompilerServices.SpecialName]
      public virtual bool GoesToLeft()
      {
        qqOh path = ((LqyC) this.GetEdge().Graph).njav(this.edge);
        if (this.HasNext())
        {
          fhpl end = (fhpl) path.CqOX(this.GetIndex() + 1).AhGX;
          fhpl next = (fhpl) path.CqOX(this.GetIndex() + 2).AhGX;
          if (end.X > next.X)
            return true;
        }
        else
        {
          if (this.HasPrevious())
            return this.ComesFromLeft();
          return true;
        }
        return false;
      }

      /// <summary>
      /// True for end segments and when entry and exit sides differ; PlaceSegments passes it as the
      /// interval's movable flag.
      /// </summary>
      [System.Runtime.CompilerServices.SpecialName]
      public virtual bool IsZShape()
      {
        if (!this.HasPrevious() || !this.HasNext())
          return true;
        return this.ComesFromLeft() != this.GoesToLeft();
      }

      [System.Runtime.CompilerServices.SpecialName]
      public virtual zaldaNia.Algorithms.Edge GetEdge()
      {
        return this.edge;
      }

      [System.Runtime.CompilerServices.SpecialName]
      public virtual bool IsLocked()
      {
        return this.locked;
      }

      [System.Runtime.CompilerServices.SpecialName]
      public virtual int GetIndex()
      {
        return this.index;
      }

      public override string ToString()
      {
        return "Edge: " + this.edge.Source?.ToString() + " -> " + this.edge.Target?.ToString() + ", " + (this.IsLocked() ? "locked" : "unlocked") + " segment " + this.GetIndex().ToString() + ", " + this.line.ToString();
      }

      [System.Runtime.CompilerServices.SpecialName]
      public virtual bool IsFirst()
      {
        return this.isFirst;
      }

      [System.Runtime.CompilerServices.SpecialName]
      public virtual bool IsLast()
      {
        return this.isLast;
      }
    }

    /// <summary>
    /// Base for all sweep events: a kind code and a position along the sweep axis. Kinds 0, 1 and 2
    /// are segment, east side and west side; 3 and 4 are the start and end of a y span.
    /// </summary>
    private abstract class SweepEvent : System.IComparable, aA0I.pA6A
    {
      private sbyte kind;
      private double position;

      protected SweepEvent(sbyte kind, double position)
      {
        this.kind = kind;
        this.position = position;
      }

      [System.Runtime.CompilerServices.SpecialName]
      public virtual double GetPosition()
      {
        return this.position;
      }

      [System.Runtime.CompilerServices.SpecialName]
      public virtual void SetPosition(double value)
      {
        this.position = value;
      }

      [System.Runtime.CompilerServices.SpecialName]
      public virtual sbyte GetKind()
      {
        return this.kind;
      }

      [System.Runtime.CompilerServices.SpecialName]
      public virtual void SetKind(sbyte value)
      {
        this.kind = value;
      }

      /// <summary>
      /// Decides by position through aA0I.uA6H, then at equal position puts an east side (1) before
      /// a segment (0) before a west side (2); other pairs compare equal. Example: a segment at x
      /// 50 comes after a node's east side at 50 and before another node's west side at 50.
      /// </summary>
      public virtual int CompareTo(object other)
      {
        PlBs.SweepEvent otherEvent = (PlBs.SweepEvent) other;
        int result = aA0I.uA6H(this.position, otherEvent.GetPosition());
        if (result != 0)
          return result;
        switch (this.GetKind())
        {
          case 0:
            switch (otherEvent.GetKind())
            {
              case 1:
                return 1;
              case 2:
                return -1;
              default:
                return 0;
            }
          case 1:
            switch (otherEvent.GetKind())
            {
              case 0:
                return -1;
              case 2:
                return -1;
              default:
                return 0;
            }
          case 2:
            switch (otherEvent.GetKind())
            {
              case 0:
                return 1;
              case 1:
                return 1;
              default:
                return 0;
            }
          default:
            return 0;
        }
      }
    }

    /// <summary>
    /// Places segments, each an Interval along the y axis, at x positions as close to a bound as
    /// the margins allow. Obstacles are held as profiles: lists of ProfilePoints forming a step
    /// function from y to the outermost occupied x. The right profile holds negated values, so one
    /// Place routine packs from either side. Call Reset, add segments and bounds, then PlaceAll or
    /// PlaceAllBalanced (both run Prepare), then read GetPosition and GetExcess.
    /// </summary>
    internal class SegmentDistributor
    {
      /// <summary>
      /// Interval per key, and after BuildGroupIntervals also the combined interval per group list.
      /// </summary>
      private IDictionary<object, object> intervalsByKey;
      /// <summary>
      /// Intervals of kind 3, placed against the negated right profile.
      /// </summary>
      private IList<object> rightIntervals;
      /// <summary>
      /// Intervals of kinds 0, 1 and 2, placed against the left profile.
      /// </summary>
      private IList<object> leftIntervals;
      /// <summary>
      /// Left profile value where no left bound exists; MinValue by default.
      /// </summary>
      private double leftLimit;
      /// <summary>
      /// The right profile uses -farLimit where no right bound exists.
      /// </summary>
      private double farLimit;
      /// <summary>
      /// Margin used by the AddSegment and AddGroupedSegment overloads that take none.
      /// </summary>
      private double defaultMargin;
      private double secondaryMargin;
      private bool ignoreShortSegments;
      /// <summary>
      /// Distance within which a neighbouring profile point with a different flag still counts in
      /// Place.
      /// </summary>
      private double tolerance;
      /// <summary>
      /// With ignoreShortSegments, intervals shorter than this stay unplaced.
      /// </summary>
      private double shortLength;
      /// <summary>
      /// Snap step for placements; 0 or less turns snapping off.
      /// </summary>
      private double gridSpacing;
      private double gridOrigin;
      /// <summary>
      /// Largest placed position; Reset sets it to -1.
      /// </summary>
      private double maxPosition;
      private IDictionary<object, object> groupsByKey;
      /// <summary>
      /// Group lists in creation order; BuildGroupIntervals merges each into one interval.
      /// </summary>
      private IList<object> groups;
      /// <summary>
      /// Maps a grouped key to its group list, so FindInterval can answer for grouped keys.
      /// </summary>
      private IDictionary<object, object> groupOfKey;
      private ISet<object> keys;
      private zh1E rightBounds;
      private zh1E leftBounds;
      /// <summary>
      /// Returned by GetPosition for intervals still at NaN.
      /// </summary>
      private double defaultPosition;
      /// <summary>
      /// Largest amount by which a placement exceeded its upper limit or the profiles violated a
      /// margin; Reset sets it to 0.
      /// </summary>
      private double excess;
      /// <summary>
      /// Margin given to the boundary profile points; Reset sets it to 0.
      /// </summary>
      private double margin;
      private IComparer<object> tieBreaker;
      private IComparer<object> intervalComparer;
      /// <summary>
      /// Array copies that Prepare passes to Mqfm.a with the IntervalComparer; placement runs over
      /// them in array order.
      /// </summary>
      private PlBs.SegmentDistributor.Interval[] sortedRightIntervals;
      private PlBs.SegmentDistributor.Interval[] sortedLeftIntervals;
      /// <summary>
      /// Step profiles built by BuildProfiles and raised by every Place.
      /// </summary>
      private qqOh rightProfile;
      private qqOh leftProfile;
      /// <summary>
      /// y extent of all intervals; the profiles are padded to cover it.
      /// </summary>
      private double minCoordinate;
      private double maxCoordinate;

      [System.Runtime.CompilerServices.SpecialName]
      public virtual double GetGridSpacing()
      {
        return this.gridSpacing;
      }

      [System.Runtime.CompilerServices.SpecialName]
      public virtual void SetGridSpacing(double value)
      {
        this.gridSpacing = value;
      }

      [System.Runtime.CompilerServices.SpecialName]
      public virtual double GetGridOrigin()
      {
        return this.gridOrigin;
      }

      [System.Runtime.CompilerServices.SpecialName]
      public virtual void SetGridOrigin(double value)
      {
        this.gridOrigin = value;
      }

      /// <summary>
      /// Defaults: unlimited left and right, margins 10, short segments ignored below length 0.5,
      /// neighbour tolerance 1, no grid.
      /// </summary>
      public SegmentDistributor()
      {
        this.groupsByKey = (IDictionary<object, object>) new Bqwq();
        this.groups = (IList<object>) new Lqf3();
        this.groupOfKey = (IDictionary<object, object>) new Bqwq();
        this.keys = (ISet<object>) new oqwb();
        this.intervalsByKey = (IDictionary<object, object>) new Bqwq(11);
        this.rightIntervals = (IList<object>) new Lqf3(62);
        this.leftIntervals = (IList<object>) new Lqf3(62);
        this.leftLimit = double.MinValue;
        this.farLimit = double.MaxValue;
        this.defaultMargin = 10.0;
        this.secondaryMargin = 10.0;
        this.ignoreShortSegments = true;
        this.tolerance = 1.0;
        this.shortLength = 0.5;
      }

      [System.Runtime.CompilerServices.SpecialName]
      public virtual IComparer<object> GetTieBreaker()
      {
        return this.tieBreaker;
      }

      [System.Runtime.CompilerServices.SpecialName]
      public virtual void SetTieBreaker(IComparer<object> value)
      {
        this.tieBreaker = value;
      }

      internal virtual void SetLeftLimit(double value)
      {
        this.leftLimit = value;
      }

      /// <summary>
      /// Clears intervals, groups and excess but keeps the grid, tie breaker, bounds, limits and
      /// default position, so callers set only what changes.
      /// </summary>
      public virtual void Reset()
      {
        this.excess = 0.0;
        this.keys.Clear();
        this.groupOfKey.Clear();
        this.groups.Clear();
        this.groupsByKey.Clear();
        this.intervalsByKey.Clear();
        this.rightIntervals.Clear();
        this.leftIntervals.Clear();
        this.margin = 0.0;
        this.maxPosition = -1.0;
      }

      [System.Runtime.CompilerServices.SpecialName]
      public virtual double GetDefaultPosition()
      {
        return this.defaultPosition;
      }

      [System.Runtime.CompilerServices.SpecialName]
      public virtual void SetDefaultPosition(double value)
      {
        this.defaultPosition = value;
      }

      [System.Runtime.CompilerServices.SpecialName]
      public virtual double GetMargin()
      {
        return this.margin;
      }

      [System.Runtime.CompilerServices.SpecialName]
      public virtual void SetMargin(double value)
      {
        this.margin = value;
      }

      [System.Runtime.CompilerServices.SpecialName]
      public virtual zh1E GetRightBounds()
      {
        return this.rightBounds;
      }

      [System.Runtime.CompilerServices.SpecialName]
      public virtual void SetRightBounds(zh1E value)
      {
        this.rightBounds = value;
      }

      [System.Runtime.CompilerServices.SpecialName]
      public virtual zh1E GetLeftBounds()
      {
        return this.leftBounds;
      }

      [System.Runtime.CompilerServices.SpecialName]
      public virtual void SetLeftBounds(zh1E value)
      {
        this.leftBounds = value;
      }

      /// <summary>
      /// Zero width and the default margin.
      /// </summary>
      public virtual void AddSegment(object key, double start, bool startFlag, double end, bool endFlag)
      {
        this.AddSegment(key, 0.0, this.defaultMargin, start, startFlag, end, endFlag);
      }

      /// <summary>
      /// Overrides the kind-based movable default with movable.
      /// </summary>
      public virtual PlBs.SegmentDistributor.Interval AddSegment(object key, double width, double segmentMargin, double start, bool startFlag, double end, bool endFlag, bool movable)
      {
        PlBs.SegmentDistributor.Interval interval = this.AddSegment(key, width, segmentMargin, start, startFlag, end, endFlag);
        interval.SetMovable(movable);
        return interval;
      }

      /// <summary>
      /// Orders the ends so Start &lt;= End, each flag travelling with its end. Kind 3 intervals
      /// join the right list, all others the left list.
      /// </summary>
      public virtual PlBs.SegmentDistributor.Interval AddSegment(object key, double width, double segmentMargin, double start, bool startFlag, double end, bool endFlag)
      {
        PlBs.SegmentDistributor.Interval interval = start <= end ? PlBs.SegmentDistributor.Interval.Create(key, width, segmentMargin, start, startFlag, end, endFlag) : PlBs.SegmentDistributor.Interval.Create(key, width, segmentMargin, end, endFlag, start, startFlag);
        this.intervalsByKey[key] = (object) interval;
        if ((int) interval.Kind == 3)
          this.rightIntervals.Add((object) interval);
        else
          this.leftIntervals.Add((object) interval);
        this.keys.Add(key);
        return interval;
      }

      public virtual PlBs.SegmentDistributor.Interval AddGroupedSegment(object key, object groupKey, double start, bool startFlag, double end, bool endFlag)
      {
        return this.AddGroupedSegment(key, groupKey, 0.0, this.defaultMargin, start, startFlag, end, endFlag);
      }

      /// <summary>
      /// Adds the interval only to groupKey's list, without registering it for placement; Prepare
      /// later merges each group into one interval. The key is mapped to its group so FindInterval
      /// can answer for it.
      /// </summary>
      public virtual PlBs.SegmentDistributor.Interval AddGroupedSegment(object key, object groupKey, double width, double segmentMargin, double start, bool startFlag, double end, bool endFlag)
      {
        qqOh group = (qqOh) this.groupsByKey[groupKey];
        if (group == null)
        {
          group = new qqOh();
          this.groupsByKey[groupKey] = (object) group;
          this.groups.Add((object) group);
        }
        PlBs.SegmentDistributor.Interval interval = PlBs.SegmentDistributor.Interval.Create(key, width, segmentMargin, start, startFlag, end, endFlag);
        group.Add(interval);
        this.groupOfKey[key] = (object) group;
        return interval;
      }

      public virtual IIterator GetKeys()
      {
        return mqf8.c<object>(this.keys);
      }

      public virtual bool ContainsKey(object key)
      {
        return this.keys.Contains(key);
      }

      /// <summary>
      /// True only once BuildGroupIntervals has registered the group's combined interval, that is
      /// after Prepare.
      /// </summary>
      public virtual bool IsGroupRegistered(object groupKey)
      {
        object group = this.groupsByKey[groupKey];
        return group != null && this.intervalsByKey.ContainsKey(group);
      }

      /// <summary>
      /// Merges groups, copies both lists into arrays, records the y extent of all intervals,
      /// passes the arrays with an IntervalComparer built on the tie breaker to Mqfm.a, and builds
      /// the profiles. Place relies on this array order.
      /// </summary>
      public virtual void Prepare()
      {
        if (this.groupsByKey.Count > 0)
          this.BuildGroupIntervals();
        this.sortedRightIntervals = new PlBs.SegmentDistributor.Interval[this.rightIntervals.Count];
        this.sortedLeftIntervals = new PlBs.SegmentDistributor.Interval[this.leftIntervals.Count];
        this.minCoordinate = double.MaxValue;
        this.maxCoordinate = double.MinValue;
        for (int index = this.rightIntervals.Count - 1; index >= 0; --index)
        {
          PlBs.SegmentDistributor.Interval interval = (PlBs.SegmentDistributor.Interval) this.rightIntervals[index];
          this.maxCoordinate = Math.Max(this.maxCoordinate, interval.End);
          this.minCoordinate = Math.Min(this.minCoordinate, interval.Start);
          this.sortedRightIntervals[index] = interval;
        }
        for (int index = this.leftIntervals.Count - 1; index >= 0; --index)
        {
          PlBs.SegmentDistributor.Interval interval = (PlBs.SegmentDistributor.Interval) this.leftIntervals[index];
          this.maxCoordinate = Math.Max(this.maxCoordinate, interval.End);
          this.minCoordinate = Math.Min(this.minCoordinate, interval.Start);
          this.sortedLeftIntervals[index] = interval;
        }
        this.intervalComparer = (IComparer<object>) new PlBs.SegmentDistributor.IntervalComparer(this.tieBreaker);
        Mqfm.a((Array) this.sortedRightIntervals, this.intervalComparer);
        Mqfm.a((Array) this.sortedLeftIntervals, this.intervalComparer);
        this.BuildProfiles();
      }

      /// <summary>
      /// Throws when any item compares greater than a later one; the check is quadratic in the item
      /// count.
      /// </summary>
      private void CheckSorted(object[] items, IComparer<object> comparer)
      {
        for (int first = 0; first < items.Length; ++first)
        {
          object item = items[first];
          for (int second = first; second < items.Length; ++second)
          {
            if (comparer.Compare(item, items[second]) > 0)
              throw new Exception("WooHaa!");
          }
        }
      }

      /// <summary>
      /// Turns bounds into step profiles. A missing bound gives two points at minCoordinate and
      /// maxCoordinate holding the limit. Otherwise each bound entry gives one point, MaxValue on
      /// the right and MinValue on the left fall back to the limit, and limit points pad the ends
      /// when the bounds start after minCoordinate or stop before maxCoordinate. Right values are
      /// negated: a right bound at x 300 becomes Value -300.
      /// </summary>
      private void BuildProfiles()
      {
        this.rightProfile = new qqOh();
        if (this.rightBounds == null)
        {
          this.rightProfile.bqOR((object) new PlBs.SegmentDistributor.ProfilePoint(this.minCoordinate, -this.farLimit, 0.0, this.margin, false));
          this.rightProfile.XqOG((object) new PlBs.SegmentDistributor.ProfilePoint(this.maxCoordinate, -this.farLimit, 0.0, this.margin, false));
        }
        else
        {
          zh1E.th1J firstBound = this.rightBounds.AYvl();
          if (this.rightBounds.QY3G(firstBound) > this.minCoordinate)
            this.rightProfile.bqOR((object) new PlBs.SegmentDistributor.ProfilePoint(this.minCoordinate, -this.farLimit, 0.0, this.margin, false));
          for (zh1E.th1J bound = this.rightBounds.AYvl(); bound != null; bound = this.rightBounds.fj57(bound))
          {
            double boundValue = this.rightBounds.pYvA(bound);
            double boundStart = this.rightBounds.QY3G(bound);
            double value = boundValue != double.MaxValue ? -boundValue : -this.farLimit;
            this.rightProfile.XqOG((object) new PlBs.SegmentDistributor.ProfilePoint(boundStart, value, 0.0, this.margin, false));
          }
          zh1E.th1J lastBound = this.rightBounds.MYvh();
          if (this.rightBounds.QY3G(lastBound) < this.maxCoordinate)
            this.rightProfile.XqOG((object) new PlBs.SegmentDistributor.ProfilePoint(this.maxCoordinate, -this.farLimit, 0.0, this.margin, false));
        }
        this.leftProfile = new qqOh();
        if (this.leftBounds == null)
        {
          this.leftProfile.bqOR((object) new PlBs.SegmentDistributor.ProfilePoint(this.minCoordinate, this.leftLimit, 0.0, this.margin, true));
          this.leftProfile.XqOG((object) new PlBs.SegmentDistributor.ProfilePoint(this.maxCoordinate, this.leftLimit, 0.0, this.margin, true));
          return;
        }
        zh1E.th1J firstObstacle = this.leftBounds.AYvl();
        if (this.leftBounds.QY3G(firstObstacle) > this.minCoordinate)
          this.leftProfile.bqOR((object) new PlBs.SegmentDistributor.ProfilePoint(this.minCoordinate, this.leftLimit, 0.0, this.margin, false));
        for (zh1E.th1J obstacle = this.leftBounds.AYvl(); obstacle != null; obstacle = this.leftBounds.fj57(obstacle))
        {
          double obstacleValue = this.leftBounds.pYvA(obstacle);
          double obstacleStart = this.leftBounds.QY3G(obstacle);
          double value = obstacleValue != double.MinValue ? obstacleValue : this.leftLimit;
          this.leftProfile.XqOG((object) new PlBs.SegmentDistributor.ProfilePoint(obstacleStart, value, 0.0, this.margin, false));
        }
        zh1E.th1J lastObstacle = this.leftBounds.MYvh();
        if (this.leftBounds.QY3G(lastObstacle) < this.maxCoordinate)
          this.leftProfile.XqOG((object) new PlBs.SegmentDistributor.ProfilePoint(this.maxCoordinate, this.leftLimit, 0.0, this.margin, true));
      }

      /// <summary>
      /// Walks both profiles in position order and, for each pair of current points, measures the
      /// gap between the left occupied x and the right one, then the largest margin shortfall.
      /// Returns its negation. Example: left at 100, right at 130 (stored -130), widths 0 and
      /// margin 10: gap 30, shortfall -20, so 20 is returned unless another pair is tighter.
      /// </summary>
      private double ComputeOverlap(qqOh leftSide, qqOh rightSide)
      {
        HhGx leftCell = leftSide.kqOD;
        HhGx rightCell = rightSide.kqOD;
        double maxOverlap = double.MinValue;
        while (leftCell != null && rightCell != null)
        {
          PlBs.SegmentDistributor.ProfilePoint leftPoint = (PlBs.SegmentDistributor.ProfilePoint) leftCell.AhGX;
          PlBs.SegmentDistributor.ProfilePoint rightPoint = (PlBs.SegmentDistributor.ProfilePoint) rightCell.AhGX;
          double gap = -(rightPoint.Value + rightPoint.Width) - (leftPoint.Value + leftPoint.Width);
          maxOverlap = Math.Max(maxOverlap, Math.Max(leftPoint.Margin, rightPoint.Margin) - gap);
          if (leftCell.ShGg() != null && rightCell.ShGg() != null)
          {
            if (((PlBs.SegmentDistributor.ProfilePoint) leftCell.ShGg().AhGX).Position < ((PlBs.SegmentDistributor.ProfilePoint) rightCell.ShGg().AhGX).Position)
              leftCell = leftCell.ShGg();
            else
              rightCell = rightCell.ShGg();
          }
          else if (rightCell.ShGg() != null)
            rightCell = rightCell.ShGg();
          else if (leftCell.ShGg() != null)
            leftCell = leftCell.ShGg();
          else
            break;
        }
        return -maxOverlap;
      }

      /// <summary>
      /// Keeps the larger of the running excess and the largest margin shortfall between the two
      /// profiles; a result of MinValue becomes 0.
      /// </summary>
      public virtual double ComputeExcess(qqOh leftSide, qqOh rightSide)
      {
        double result = Math.Max(this.excess, -this.ComputeOverlap(leftSide, rightSide));
        if (result == double.MinValue)
          result = 0.0;
        return result;
      }

      /// <summary>
      /// Places only the left intervals of the kind given by the flags (both set: 0, start only: 2,
      /// end only: 1); with neither flag set it places all right intervals mirrored. Needs Prepare
      /// first.
      /// </summary>
      public virtual void PlaceKind(bool startFlag, bool endFlag)
      {
        if (startFlag || endFlag)
        {
          sbyte kind = startFlag ? (endFlag ? (sbyte) 0 : (sbyte) 2) : (sbyte) 1;
          for (int index = 0; index < this.sortedLeftIntervals.Length; ++index)
          {
            if (this.sortedLeftIntervals[index].Kind == kind)
              this.Place(this.leftProfile, this.sortedLeftIntervals[index], 0.0, false);
          }
        }
        else
        {
          for (int index = 0; index < this.sortedRightIntervals.Length; ++index)
          {
            PlBs.SegmentDistributor.Interval interval = this.sortedRightIntervals[index];
            double lower = interval.GetLowerLimit();
            double upper = interval.GetUpperLimit();
            // Right placement works in negated x: limits 100..200 become -200..-100, and a result
            // of -150 turns back into 150; the limits are then restored.
            interval.SetUpperLimit(-lower);
            interval.SetLowerLimit(-upper);
            this.Place(this.rightProfile, interval, 0.0, false);
            interval.SetPosition(-interval.Position);
            interval.SetLowerLimit(lower);
            interval.SetUpperLimit(upper);
          }
        }
      }

      /// <summary>
      /// Packs every right interval against the right profile and every left interval against the
      /// left profile, each in array order, then records the excess.
      /// </summary>
      public virtual void PlaceAll()
      {
        this.Prepare();
        for (int index = 0; index < this.sortedRightIntervals.Length; ++index)
        {
          PlBs.SegmentDistributor.Interval interval = this.sortedRightIntervals[index];
          double lower = interval.GetLowerLimit();
          double upper = interval.GetUpperLimit();
          interval.SetUpperLimit(-lower);
          interval.SetLowerLimit(-upper);
          this.Place(this.rightProfile, interval, 0.0, false);
          interval.SetPosition(-interval.Position);
          interval.SetLowerLimit(lower);
          interval.SetUpperLimit(upper);
        }
        for (int index = 0; index < this.sortedLeftIntervals.Length; ++index)
        {
          PlBs.SegmentDistributor.Interval interval = this.sortedLeftIntervals[index];
          this.Place(this.leftProfile, interval, 0.0, false);
        }
        this.excess = Math.Max(this.excess, this.ComputeExcess(this.leftProfile, this.rightProfile));
      }

      /// <summary>
      /// Packs fixed right intervals and fixed kind 0 left intervals against their own profiles.
      /// Movable intervals are then packed twice on copies: from the left (left ones in order,
      /// right ones in reverse) and from the right (right ones in order, left ones in reverse).
      /// Each ends at the midpoint of its two results, for example 110 and 150 give 130. Both
      /// packings are checked for excess against the opposite real profile.
      /// </summary>
      public virtual void PlaceAllBalanced()
      {
        this.Prepare();
        for (int index = 0; index < this.sortedRightIntervals.Length; ++index)
        {
          PlBs.SegmentDistributor.Interval interval = this.sortedRightIntervals[index];
          if (interval.IsMovable())
            continue;
          double lower = interval.GetLowerLimit();
          double upper = interval.GetUpperLimit();
          interval.SetUpperLimit(-lower);
          interval.SetLowerLimit(-upper);
          this.Place(this.rightProfile, interval, 0.0, false);
          interval.SetPosition(-interval.GetPosition());
          interval.SetLowerLimit(lower);
          interval.SetUpperLimit(upper);
        }
        for (int index = 0; index < this.sortedLeftIntervals.Length; ++index)
        {
          PlBs.SegmentDistributor.Interval interval = this.sortedLeftIntervals[index];
          if (interval.GetKind() == (sbyte) 0 && !interval.IsMovable())
            this.Place(this.leftProfile, interval, 0.0, false);
        }
        // Copies keep the fixed-only profiles untouched for the two movable packings.
        qqOh rightCopy = this.CopyProfile(this.rightProfile);
        qqOh leftCopy = this.CopyProfile(this.leftProfile);
        for (int index = 0; index < this.sortedLeftIntervals.Length; ++index)
        {
          PlBs.SegmentDistributor.Interval interval = this.sortedLeftIntervals[index];
          if (interval.IsMovable())
            this.Place(leftCopy, interval, 0.0, false);
        }
        for (int index = this.sortedRightIntervals.Length - 1; index >= 0; --index)
        {
          PlBs.SegmentDistributor.Interval interval = this.sortedRightIntervals[index];
          if (interval.IsMovable())
            this.Place(leftCopy, interval, 0.0, false);
        }
        this.excess = Math.Max(this.excess, this.ComputeExcess(leftCopy, this.rightProfile));
        for (int index = 0; index < this.sortedRightIntervals.Length; ++index)
        {
          PlBs.SegmentDistributor.Interval interval = this.sortedRightIntervals[index];
          if (!interval.IsMovable())
            continue;
          double lower = interval.GetLowerLimit();
          double upper = interval.GetUpperLimit();
          interval.SetUpperLimit(-lower);
          interval.SetLowerLimit(-upper);
          double leftPosition = interval.GetPosition();
          // alignMidpoint makes Place push the value one more grid step when half the sum of it
          // and leftPosition is off the grid.
          this.Place(rightCopy, interval, leftPosition, true);
          interval.SetPosition(-interval.GetPosition());
          interval.SetPosition((interval.Position + leftPosition) * 0.5);
          interval.SetLowerLimit(lower);
          interval.SetUpperLimit(upper);
        }
        for (int index = this.sortedLeftIntervals.Length - 1; index >= 0; --index)
        {
          PlBs.SegmentDistributor.Interval interval = this.sortedLeftIntervals[index];
          if (!interval.IsMovable())
            continue;
          double lower = interval.GetLowerLimit();
          double upper = interval.GetUpperLimit();
          interval.SetUpperLimit(-lower);
          interval.SetLowerLimit(-upper);
          double leftPosition = interval.GetPosition();
          this.Place(rightCopy, interval, leftPosition, true);
          interval.SetPosition(-interval.GetPosition());
          interval.SetPosition((interval.GetPosition() + leftPosition) * 0.5);
          interval.SetLowerLimit(lower);
          interval.SetUpperLimit(upper);
        }
        this.excess = Math.Max(this.excess, this.ComputeExcess(this.leftProfile, rightCopy));
      }

      /// <summary>
      /// Clones every point, so changes to the copy's points leave the original profile unchanged.
      /// </summary>
      private qqOh CopyProfile(qqOh profile)
      {
        qqOh copy = new qqOh((IEnumerable<object>) profile);
        for (HhGx cell = copy.kqOD; cell != null; cell = cell.ShGg())
          cell.AhGX = ((PlBs.SegmentDistributor.ProfilePoint) cell.AhGX).Clone();
        return copy;
      }

      public virtual double GetLeftBoundAt(double position)
      {
        return this.GetLeftBoundAt(position, 0.0);
      }

      /// <summary>
      /// Value of the left step containing position plus the larger of its margin and minMargin.
      /// </summary>
      public virtual double GetLeftBoundAt(double position, double minMargin)
      {
        PlBs.SegmentDistributor.ProfilePoint point = this.FindPoint(this.leftProfile, position);
        return point.Value + Math.Max(point.Margin, minMargin);
      }

      public virtual double GetRightBoundAt(double position)
      {
        return this.GetRightBoundAt(position, 0.0);
      }

      /// <summary>
      /// The right profile holds negated values, hence the sign flip.
      /// </summary>
      public virtual double GetRightBoundAt(double position, double minMargin)
      {
        PlBs.SegmentDistributor.ProfilePoint point = this.FindPoint(this.rightProfile, position);
        return -(point.Value + Math.Max(point.Margin, minMargin));
      }

      public virtual double GetLeftBoundIn(double start, double end, double minMargin)
      {
        return this.MaxInRange(this.leftProfile, start, end, minMargin);
      }

      public virtual double GetRightBoundIn(double start, double end, double minMargin)
      {
        return -this.MaxInRange(this.rightProfile, start, end, minMargin);
      }

      /// <summary>
      /// Largest value plus margin over the steps overlapping start to end, beginning with the step
      /// that contains start; NaN when no point lies beyond start.
      /// </summary>
      private double MaxInRange(qqOh profile, double start, double end, double minMargin)
      {
        PlBs.SegmentDistributor.ProfilePoint current = (PlBs.SegmentDistributor.ProfilePoint) profile.HqOL;
        HhGx cell = profile.kqOD.ShGg();
        PlBs.SegmentDistributor.ProfilePoint next = null;
        while (cell != null)
        {
          next = (PlBs.SegmentDistributor.ProfilePoint) cell.AhGX;
          if (next.Position > start)
            break;
          current = next;
          cell = cell.ShGg();
        }
        if (cell == null)
          return double.NaN;
        double result = current.Value + Math.Max(current.Margin, minMargin);
        while (cell != null)
        {
          PlBs.SegmentDistributor.ProfilePoint point = (PlBs.SegmentDistributor.ProfilePoint) cell.AhGX;
          if (point.Position >= end)
            return result;
          result = Math.Max(result, point.Value + Math.Max(point.Margin, minMargin));
          cell = cell.ShGg();
        }
        return result;
      }

      /// <summary>
      /// Returns the point whose step covers position, or null when position lies outside the
      /// profile.
      /// </summary>
      private PlBs.SegmentDistributor.ProfilePoint FindPoint(qqOh profile, double position)
      {
        PlBs.SegmentDistributor.ProfilePoint current = (PlBs.SegmentDistributor.ProfilePoint) profile.HqOL;
        HhGx cell = profile.kqOD.ShGg();
        while (cell != null)
        {
          PlBs.SegmentDistributor.ProfilePoint next = (PlBs.SegmentDistributor.ProfilePoint) cell.AhGX;
          if (current.Position <= position && next.Position >= position)
            return current;
          current = next;
          cell = cell.ShGg();
        }
        return null;
      }

      /// <summary>
      /// Moves the whole right side by offset: bounds, placed right intervals and the negated right
      /// profile. Example: offset 5 moves an interval from 120 to 125 and a profile value from -130
      /// to -135. An offset of 0 changes nothing.
      /// </summary>
      public virtual void Shift(double offset)
      {
        if (offset == 0.0)
          return;
        if (this.rightBounds != null)
          this.rightBounds.pY68(offset);
        for (int index = this.rightIntervals.Count - 1; index >= 0; --index)
        {
          PlBs.SegmentDistributor.Interval interval = (PlBs.SegmentDistributor.Interval) this.rightIntervals[index];
          if (!double.IsNaN(interval.GetPosition()))
            interval.SetPosition(interval.GetPosition() + offset);
        }
        for (HhGx cell = this.rightProfile.kqOD; cell != null; cell = cell.ShGg())
          ((PlBs.SegmentDistributor.ProfilePoint) cell.AhGX).Value -= offset;
      }

      [System.Runtime.CompilerServices.SpecialName]
      public virtual double GetExcess()
      {
        return this.excess;
      }

      /// <summary>
      /// Merges each group into one interval keyed by its list. It spans the smallest start to the
      /// largest end, uses the widest half width doubled and the largest margin, and keeps only the
      /// intersection of the members' limits. The end flags come from the members that set the
      /// extreme start and end, and the member keys join keys.
      /// </summary>
      private void BuildGroupIntervals()
      {
        for (int index = this.groups.Count - 1; index >= 0; --index)
        {
          double start = double.MaxValue;
          double end = double.MinValue;
          double lower = double.MinValue;
          double upper = double.MaxValue;
          bool startFlag = true;
          bool endFlag = true;
          qqOh group = (qqOh) this.groups[index];
          double maxMargin = 0.0;
          double maxHalfWidth = 0.0;
          for (HhGx cell = group.kqOD; cell != null; cell = cell.ShGg())
          {
            PlBs.SegmentDistributor.Interval member = (PlBs.SegmentDistributor.Interval) cell.AhGX;
            lower = Math.Max(lower, member.GetLowerLimit());
            upper = Math.Min(upper, member.GetUpperLimit());
            maxHalfWidth = Math.Max(maxHalfWidth, member.HalfWidth);
            maxMargin = Math.Max(maxMargin, member.Margin);
            if (member.Start < start)
            {
              start = member.Start;
              sbyte kind = member.GetKind();
              // A start flag belongs to kinds 2 and 0.
              startFlag = kind == (sbyte) 2 || kind == (sbyte) 0;
            }
            if (member.End > end)
            {
              end = member.End;
              sbyte kind = member.GetKind();
              // An end flag belongs to kinds 1 and 0.
              endFlag = kind == (sbyte) 1 || kind == (sbyte) 0;
            }
            this.keys.Add(member.GetKey());
          }
          PlBs.SegmentDistributor.Interval combined = PlBs.SegmentDistributor.Interval.Create((object) group, maxHalfWidth * 2.0, maxMargin, start, startFlag, end, endFlag);
          combined.SetLowerLimit(lower);
          combined.SetUpperLimit(upper);
          this.intervalsByKey[(object) group] = (object) combined;
          if ((int) combined.Kind == 3)
            this.rightIntervals.Add((object) combined);
          else
            this.leftIntervals.Add((object) combined);
        }
      }

      /// <summary>
      /// Only a placement above 0 counts, since maxPosition starts at -1.
      /// </summary>
      public virtual bool HasPlacedSegments()
      {
        return this.maxPosition > 0.0;
      }

      /// <summary>
      /// NaN means not placed; then defaultPosition is returned.
      /// </summary>
      public virtual double GetPosition(object key)
      {
        double position = this.FindInterval(key).GetPosition();
        if (double.IsNaN(position))
          return this.defaultPosition;
        return position;
      }

      public virtual double GetStart(object key)
      {
        return this.FindInterval(key).Start;
      }

      public virtual double GetEnd(object key)
      {
        return this.FindInterval(key).End;
      }

      public virtual double GetGroupPosition(object groupKey)
      {
        return this.GetPosition(this.groupsByKey[groupKey]);
      }

      /// <summary>
      /// Packs interval against profile as far toward low values as the profile allows, then raises
      /// the profile over the interval's span. The result is the largest value + width + margin
      /// among the points it overlaps, including half-width slack at both ends and close neighbours
      /// with a different flag. It is at least the lower limit, snapped up to the grid, then
      /// shifted by the half width.
      /// </summary>
      private void Place(qqOh profile, PlBs.SegmentDistributor.Interval interval, double pairedPosition, bool alignMidpoint)
      {
        // Example: with shortLength 0.5, a segment from y 10 to 10.3 gets NaN and leaves the
        // profile unchanged.
        if (this.ignoreShortSegments && Math.Abs(interval.End - interval.Start) < this.shortLength)
        {
          interval.SetPosition(double.NaN);
          return;
        }
        sbyte kind = interval.GetKind();
        PlBs.SegmentDistributor.ProfilePoint startPoint = new PlBs.SegmentDistributor.ProfilePoint(interval.Start, 0.0, interval.HalfWidth, interval.Margin, kind == (sbyte) 0 || kind == (sbyte) 2);
        PlBs.SegmentDistributor.ProfilePoint endPoint = new PlBs.SegmentDistributor.ProfilePoint(interval.End, 0.0, interval.HalfWidth, interval.Margin, kind == (sbyte) 1 || kind == (sbyte) 0);
        HhGx cell = profile.kqOD;
        PlBs.SegmentDistributor.ProfilePoint point = (PlBs.SegmentDistributor.ProfilePoint) cell.AhGX;
        double position = point.Value + point.Width + Math.Max(point.Margin, interval.Margin);
        PlBs.SegmentDistributor.ProfilePoint previous = point;
        // Skips points that end before the interval's start minus its half width; position ends up
        // taken from the last skipped point.
        while (interval.Start - interval.HalfWidth > point.Position + point.Width)
        {
          position = point.Value + point.Width + Math.Max(point.Margin, interval.Margin);
          previous = point;
          cell = cell.ShGg();
          point = (PlBs.SegmentDistributor.ProfilePoint) cell.AhGX;
        }
        position = Math.Max(position, interval.GetLowerLimit());
        // Points that start before the interval's start still raise the result.
        for (; cell != null && interval.Start > point.Position; cell = cell.ShGg(), point = (PlBs.SegmentDistributor.ProfilePoint) cell.AhGX)
        {
          position = Math.Max(position, point.Value + point.Width + Math.Max(point.Margin, interval.Margin));
          previous = point;
        }
        // startPoint goes in before the first point at or after the start; it is replaced by the
        // final step below.
        HhGx inserted = profile.qqO3(startPoint, cell);
        // Points inside the span are removed, since the interval's own step now covers them, but
        // their values still count.
        while (interval.End >= point.Position)
        {
          previous = point;
          position = Math.Max(point.Value + point.Width + Math.Max(point.Margin, interval.Margin), position);
          profile.WqOM(cell);
          cell = cell.ShGg();
          if (cell == null)
            break;
          point = (PlBs.SegmentDistributor.ProfilePoint) cell.AhGX;
        }
        // Points just beyond the end, within the half width, count without being removed.
        while (cell != null && interval.End + interval.HalfWidth > point.Position - point.Width)
        {
          position = Math.Max(point.Value + point.Width + Math.Max(point.Margin, interval.Margin), position);
          cell = cell.ShGg();
          if (cell == null)
            break;
          point = (PlBs.SegmentDistributor.ProfilePoint) cell.AhGX;
        }
        if (inserted.dhG5() != null)
        {
          PlBs.SegmentDistributor.ProfilePoint before = (PlBs.SegmentDistributor.ProfilePoint) inserted.dhG5().AhGX;
          // A neighbour within tolerance of the start whose flag differs lets the point before it
          // count too.
          if (before.Position + this.tolerance > interval.Start && before.Flag != startPoint.Flag && inserted.dhG5().dhG5() != null)
          {
            before = (PlBs.SegmentDistributor.ProfilePoint) inserted.dhG5().dhG5().AhGX;
            position = Math.Max(position, before.Value + before.Width + Math.Max(before.Margin, interval.Margin));
          }
        }
        if (inserted.ShGg() != null)
        {
          PlBs.SegmentDistributor.ProfilePoint after = (PlBs.SegmentDistributor.ProfilePoint) inserted.ShGg().AhGX;
          if (after.Position - this.tolerance < interval.End && after.Flag != endPoint.Flag)
            position = Math.Max(position, after.Value + after.Width + Math.Max(after.Margin, interval.Margin));
        }
        if (this.gridSpacing > 0.0)
        {
          // Example: origin 0, spacing 10: 23 snaps to 30 and 30 stays 30.
          position = Math.Ceiling((position - this.gridOrigin) / this.gridSpacing) * this.gridSpacing + this.gridOrigin;
          if (alignMidpoint && Math.Abs(((position + pairedPosition) * 0.5 - this.gridOrigin) % this.gridSpacing) > 0.0)
            position += this.gridSpacing;
        }
        position += interval.HalfWidth;
        // The interval's own step: from Start at the new position, with full width.
        inserted.AhGX = (object) new PlBs.SegmentDistributor.ProfilePoint(interval.Start, position, interval.HalfWidth * 2.0, interval.Margin, (int) interval.Kind == 2 || (int) interval.Kind == 0);
        // A point at End restores the value in force before the end, so the profile falls back
        // after the span.
        profile.WqOm((object) new PlBs.SegmentDistributor.ProfilePoint(interval.End, previous.Value, previous.Width * 2.0, previous.Margin, (int) interval.Kind == 0 || (int) interval.Kind == 1), inserted);
        interval.SetPosition(position);
        // Going past the upper limit adds to excess; with the default MaxValue limit this cannot
        // happen.
        if (position - interval.GetUpperLimit() > this.excess)
          this.excess = Math.Max(this.excess, position - interval.GetUpperLimit());
        this.maxPosition = Math.Max(this.maxPosition, position);
      }

      /// <summary>
      /// Returns the key's own interval, else its group's combined interval, and throws
      /// ArgumentException when neither is found.
      /// </summary>
      private PlBs.SegmentDistributor.Interval FindInterval(object key)
      {
        PlBs.SegmentDistributor.Interval interval = (PlBs.SegmentDistributor.Interval) this.intervalsByKey[key];
        if (interval == null)
        {
          object group = this.groupOfKey[key];
          if (group != null)
            return (PlBs.SegmentDistributor.Interval) this.intervalsByKey[group];
          throw new ArgumentException("No such key registered!");
        }
        return interval;
      }

      [System.Runtime.CompilerServices.SpecialName]
      public virtual bool IgnoresShortSegments()
      {
        return this.ignoreShortSegments;
      }

      [System.Runtime.CompilerServices.SpecialName]
      public virtual void SetIgnoreShortSegments(bool value)
      {
        this.ignoreShortSegments = value;
      }

      [System.Runtime.CompilerServices.SpecialName]
      public virtual double GetShortLength()
      {
        return this.shortLength;
      }

      [System.Runtime.CompilerServices.SpecialName]
      public virtual void SetShortLength(double value)
      {
        this.shortLength = value;
      }

      /// <summary>
      /// One step of a profile: from Position on, Value is the outermost occupied coordinate, Width
      /// the extent beyond it and Margin the clearance required. Flag comes from the interval end
      /// that made the point and is compared in Place. Only Value can change after construction.
      /// </summary>
      private class ProfilePoint : System.ICloneable
      {
        internal readonly bool Flag;
        internal readonly double Position;
        internal double Value;
        internal readonly double Width;
        internal readonly double Margin;

        internal ProfilePoint(double position, double value)
          : this(position, value, 0.0, 0.0, true)
        {
        }

        internal ProfilePoint(double position, double value, double width, double margin)
          : this(position, value, width, margin, true)
        {
        }

        internal ProfilePoint(double position, double value, bool flag)
          : this(position, value, 0.0, 0.0, flag)
        {
        }

        internal ProfilePoint(double position, double value, double width, double margin, bool flag)
        {
          this.Margin = margin;
          this.Position = position;
          this.Width = width;
          this.Value = value;
          this.Flag = flag;
        }

        public virtual object Clone()
        {
          return this.MemberwiseClone();
        }
      }

      /// <summary>
      /// Intervals of different kinds are decided by aA0I.a on their kind codes. Within a kind, a
      /// per-kind rule on start and end applies, and exact duplicates go to the tie breaker, with
      /// its arguments swapped for kind 3.
      /// </summary>
      internal class IntervalComparer : IComparer<object>, aA0I.pA6A
      {
        private IComparer<object> tieBreaker;

        public IntervalComparer(IComparer<object> tieBreaker)
        {
          this.tieBreaker = tieBreaker;
        }

        public virtual int Compare(object first, object second)
        {
          PlBs.SegmentDistributor.Interval a = (PlBs.SegmentDistributor.Interval) first;
          PlBs.SegmentDistributor.Interval b = (PlBs.SegmentDistributor.Interval) second;
          sbyte kindA = a.GetKind();
          sbyte kindB = b.GetKind();
          if (kindA != kindB)
            return aA0I.a((int) kindA, (int) kindB);
          switch (kindA)
          {
            // Kind 0: a contained interval comes first, for example 2..8 before 0..10; otherwise
            // the smaller start comes first.
            case 0:
              if (a.Start == b.Start && a.End == b.End)
              {
                if (this.tieBreaker != null)
                  return this.tieBreaker.Compare(a.GetKey(), b.GetKey());
                return 0;
              }
              if (a.Start >= b.Start && a.End <= b.End)
                return -1;
              if (b.Start >= a.Start && b.End <= a.End)
                return 1;
              if (a.Start < b.Start)
                return -1;
              return b.Start < a.Start ? 1 : 0;
            // Kind 1: the strictly containing interval comes first; with equal starts the shorter
            // comes first, with equal ends the longer, otherwise the smaller start.
            case 1:
              if (a.Start == b.Start && a.End == b.End)
              {
                if (this.tieBreaker != null)
                  return this.tieBreaker.Compare(a.GetKey(), b.GetKey());
                return 0;
              }
              if (a.Start > b.Start && a.End < b.End)
                return 1;
              if (b.Start > a.Start && b.End < a.End)
                return -1;
              if (b.Start == a.Start)
                return a.End < b.End ? -1 : 1;
              if (b.End == a.End)
                return a.Start < b.Start ? -1 : 1;
              if (a.Start < b.Start)
                return -1;
              return b.Start < a.Start ? 1 : 0;
            // Kind 2 mirrors kind 1: a strictly contained interval comes first, equal starts put
            // the longer first, equal ends put the larger start first, otherwise the larger start
            // comes first.
            case 2:
              if (a.Start == b.Start && a.End == b.End)
              {
                if (this.tieBreaker != null)
                  return this.tieBreaker.Compare(a.GetKey(), b.GetKey());
                return 0;
              }
              if (a.Start > b.Start && a.End < b.End)
                return -1;
              if (b.Start > a.Start && b.End < a.End)
                return 1;
              if (b.Start == a.Start)
                return a.End < b.End ? 1 : -1;
              if (b.End == a.End)
                return a.Start < b.Start ? 1 : -1;
              if (a.Start < b.Start)
                return 1;
              return b.Start < a.Start ? -1 : 0;
            // Kind 3: same containment rule as kind 0, but duplicates ask the tie breaker with the
            // keys swapped.
            case 3:
              if (a.Start == b.Start && a.End == b.End)
              {
                if (this.tieBreaker != null)
                  return this.tieBreaker.Compare(b.GetKey(), a.GetKey());
                return 0;
              }
              if (a.Start >= b.Start && a.End <= b.End)
                return -1;
              if (b.Start >= a.Start && b.End <= a.End)
                return 1;
              if (a.Start < b.Start)
                return -1;
              return b.Start < a.Start ? 1 : 0;
            default:
              return 0;
          }
        }
      }

      /// <summary>
      /// Span Start..End of one segment along y, with half width, margin, position limits, kind and
      /// placed position, which stays NaN until placed. The kind encodes the end flags: 0 both, 2
      /// only at Start, 1 only at End, 3 neither. Kinds 1 and 2 start movable; 0 and 3 start fixed.
      /// </summary>
      internal class Interval
      {
        private readonly object key;
        internal readonly double Start;
        internal readonly double End;
        internal double Position;
        internal readonly double HalfWidth;
        internal readonly double Margin;
        private double lowerLimit;
        private double upperLimit;
        internal readonly sbyte Kind;
        private bool movable;

        private Interval(object key, double width, double margin, double start, double end, sbyte kind, double lowerLimit, double upperLimit)
        {
          this.SetLowerLimit(lowerLimit);
          this.SetUpperLimit(upperLimit);
          this.HalfWidth = width * 0.5;
          this.Margin = margin;
          this.key = key;
          this.SetPosition(double.NaN);
          this.Kind = kind;
          this.Start = start;
          this.End = end;
          switch (kind)
          {
            case 1:
            case 2:
              this.SetMovable(true);
              break;
            case 0:
            case 3:
              this.SetMovable(false);
              break;
            default:
              this.SetMovable(true);
              break;
          }
        }

        [System.Runtime.CompilerServices.SpecialName]
        public virtual sbyte GetKind()
        {
          return this.Kind;
        }

        internal static PlBs.SegmentDistributor.Interval Create(object key, double width, double margin, double start, bool startFlag, double end, bool endFlag)
        {
          return PlBs.SegmentDistributor.Interval.Create(key, width, margin, start, startFlag, end, endFlag, double.MinValue, double.MaxValue);
        }

        /// <summary>
        /// Normalises so Start &lt;= End, each flag travelling with its end, then derives the kind.
        /// Example: start 50 with a flag and end 20 without gives Start 20, End 50 and kind 1.
        /// </summary>
        internal static PlBs.SegmentDistributor.Interval Create(object key, double width, double margin, double start, bool startFlag, double end, bool endFlag, double lowerLimit, double upperLimit)
        {
          if (start > end)
            return new PlBs.SegmentDistributor.Interval(key, width, margin, end, start, endFlag ? (startFlag ? (sbyte) 0 : (sbyte) 2) : (startFlag ? (sbyte) 1 : (sbyte) 3), lowerLimit, upperLimit);
          return new PlBs.SegmentDistributor.Interval(key, width, margin, start, end, startFlag ? (endFlag ? (sbyte) 0 : (sbyte) 2) : (endFlag ? (sbyte) 1 : (sbyte) 3), lowerLimit, upperLimit);
        }

        [System.Runtime.CompilerServices.SpecialName]
        public virtual bool IsMovable()
        {
          return this.movable;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public virtual void SetMovable(bool value)
        {
          this.movable = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public virtual object GetKey()
        {
          return this.key;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public virtual double GetPosition()
        {
          return this.Position;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public virtual void SetPosition(double value)
        {
          this.Position = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public virtual double GetLowerLimit()
        {
          return this.lowerLimit;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public virtual void SetLowerLimit(double value)
        {
          this.lowerLimit = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public virtual double GetUpperLimit()
        {
          return this.upperLimit;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public virtual void SetUpperLimit(double value)
        {
          this.upperLimit = value;
        }
      }
    }
  }
}
