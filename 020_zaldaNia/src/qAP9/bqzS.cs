/*
 * Cuts a wide graph drawing along x into strips and places them one after another along y,
 * rerouting every edge that crosses a strip border. ApplyLayout turns nodes and edge points into
 * x-sorted events and groups nodes that overlap in x into blocks that must not be cut.
 * CreateStrips then sweeps those events into strips of a target width, which is either
 * preferredWidth or found by bisection against aspectRatio. Edges are split so that no segment
 * skips a strip, border crossings get ordered slots, ArrangeStrips computes each strip's offset,
 * RouteEdges adds channel detours and MoveNodes shifts the nodes. All steps read and mutate the
 * same Strip and event objects, so the order of calls in ApplyLayout matters.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
namespace qAP9;
#nullable disable
public class bqzS : nAvr
{
  /// <summary>
  /// When set, strips are cut at preferredWidth with no aspect-ratio search, and splitting is
  /// attempted even if the drawing already fits the ratio.
  /// </summary>
  private bool optimizeWidth;
  /// <summary>
  /// When set, the layout runs between two graph transforms and the target ratio is inverted; see
  /// ApplyLayout.
  /// </summary>
  private bool rotated;
  private double minimumDistance = 10.0;
  /// <summary>
  /// When true, every odd-indexed strip is mirrored in both x and y, so the channels that join
  /// consecutive strips alternate between the right and the left side.
  /// </summary>
  private bool alternateDirection = true;
  private double aspectRatio = 1.0;
  private double preferredWidth = 500.0;
  /// <summary>
  /// Gap between parallel edge lanes in a border channel; a channel with n slots is (n - 1) *
  /// edgeSpacing + minimumDistance wide.
  /// </summary>
  internal double edgeSpacing = 5.0;

  public bqzS()
    : base((qAML) null)
  {
  }

  public virtual double FjDy() => this.edgeSpacing;

  public virtual void KjDS(double d)
  {
    // Zero is accepted; a negative value throws before the field changes.
    if (d < 0.0)
      throw new ArgumentException("Negative edge spacing: " + d.ToString());
    this.edgeSpacing = d;
  }

  public virtual bool ejDQ() => this.rotated;

  public virtual void djDz(bool d) => this.rotated = d;

  public virtual double rjiP() => this.minimumDistance;

  public virtual void Gjij(double d)
  {
    if (d < 0.0)
      throw new ArgumentException();
    this.minimumDistance = d;
  }

  public virtual bool Wj8A() => this.alternateDirection;

  public virtual void Jj8V(bool d) => this.alternateDirection = d;

  public virtual bool nj8l() => this.optimizeWidth;

  public virtual void oj8h(bool d) => this.optimizeWidth = d;

  public virtual double vj8G() => this.aspectRatio;

  public virtual void Dj8P(double d)
  {
    // Zero is rejected along with negatives, because the ratio is inverted when rotated and is
    // used as a divisor in the width search.
    if (d <= 0.0)
      throw new ArgumentException();
    this.aspectRatio = d;
  }

  public virtual double pj8Y() => this.preferredWidth;

  /// <summary>
  /// CreateStrips gives every strip a width of at least 100, so small or negative values still
  /// yield strips that are at least 100 wide.
  /// </summary>
  public virtual void Jj8u(double d) => this.preferredWidth = d;

  public override void ApplyLayout([NotNull] LqyC graph)
  {
    // The wrapped layouter runs first, so the strips are cut from its finished coordinates.
    if (this.fjMc != null)
      this.fjMc.ApplyLayout(graph);
    if (graph == null || graph.yAmf() <= 0)
      return;
    double ratio = this.aspectRatio;
    zAM9 firstTransform = (zAM9) null;
    zAM9 secondTransform = (zAM9) null;
    // Two transforms are applied here and undone in reverse order at the end; the target ratio is
    // inverted to match, so 2.0 becomes 0.5.
    if (this.rotated)
    {
      firstTransform = new zAM9((YqQ4) (sbyte) 2);
      secondTransform = new zAM9((YqQ4) (sbyte) 1);
      firstTransform.GjMS(graph);
      secondTransform.GjMS(graph);
      ratio = 1.0 / this.aspectRatio;
    }
    CqDv bounds = graph.Njax();
    // Ratio of the current drawing's bounds; the splitting path is entered only when the target is
    // below this value or optimizeWidth is set.
    double graphRatio = (double) bounds.HqD2 / (double) bounds.VqDe;
    IComparer<object> comparer = new bqzS.EventComparer();
    if (this.optimizeWidth || ratio < graphRatio)
    {
      // Indexed by edge index (nAyb); AddEdgeEvents fills each entry.
      bqzS.EdgeEvent[][] edgeEvents = new bqzS.EdgeEvent[graph.E][];
      qqOh events = this.CreateNodeEvents(graph, edgeEvents);
      events.iqOg(comparer);
      IList<object> blocks = new Lqf3();
      int depth = 0;
      double blockStart = ((bqzS.NodeEvent) events.HqOL).X;
      bqzS.BlockEvent openBlock = (bqzS.BlockEvent) null;
      // Sweeps the sorted node events. depth counts the nodes whose x-span is open, and each run
      // from depth leaving zero to depth returning to zero forms one block of horizontally
      // overlapping nodes.
      for (HhGx cell = events.kqOD; cell != null; cell = cell.ShGg())
      {
        bqzS.NodeEvent nodeEvent = (bqzS.NodeEvent) cell.AhGX;
        if (nodeEvent.Begin)
        {
          if (depth == 0)
          {
            // The begin marker goes in without moving the cursor, so the sweep continues with this
            // node event. Its Extent is filled in at block end, so GetEnd reports the block's
            // right edge.
            events.qqO3(openBlock = new bqzS.BlockEvent(nodeEvent.X, true), cell);
            blockStart = nodeEvent.X;
          }
          ++depth;
        }
        else
        {
          --depth;
          if (depth == 0)
          {
            openBlock.Extent = nodeEvent.X;
            openBlock = (bqzS.BlockEvent) null;
            // The end marker's cell becomes the cursor, so the next step resumes past the marker
            // instead of casting it as a node event.
            cell = events.WqOm(new bqzS.BlockEvent(nodeEvent.X, false), cell);
            blocks.Add((object) new double[2]
            {
              blockStart,
              nodeEvent.X
            });
          }
        }
      }
      // With one block, the nodes' x-spans chain together with no gap, and nothing is split.
      if (blocks.Count > 1)
      {
        // Edge events are added only after the blocks are known, and the whole list is sorted
        // again so that block markers, node events and edge events interleave by x.
        this.AddEdgeEvents(graph, edgeEvents, events);
        events.iqOg(comparer);
        bqzS.Strip[] nodeStrips = new bqzS.Strip[graph.qAm8()];
        bqzS.Strip[] strips = this.optimizeWidth ? this.CreateStrips(events, edgeEvents, nodeStrips, this.preferredWidth) : this.CreateStripsForAspectRatio(events, edgeEvents, nodeStrips, ratio);
        // Order matters here. End strips must be set before SplitEdges measures strip distances,
        // crossings need the split edges, slots need the crossings, and offsets need the slot
        // counts. RouteEdges uses unmoved point coordinates plus strip offsets before MoveNodes
        // rewrites the node positions.
        this.AssignEndStrips(graph, nodeStrips, edgeEvents);
        this.SplitEdges(graph, edgeEvents, strips);
        this.AddCrossingEvents(graph, edgeEvents);
        this.AssignEdgeSlots(strips);
        int[] slotCounts = this.ArrangeStrips(strips);
        this.RouteEdges(graph, edgeEvents, strips, slotCounts);
        this.MoveNodes(strips, graph);
        new slR2().ApplyLayout(graph);
      }
    }
    // Undone in the reverse order of application.
    if (this.rotated)
    {
      secondTransform.jjM4(graph);
      firstTransform.jjM4(graph);
    }
  }

  /// <summary>
  /// Bisection on the cut width, between a narrowest candidate of 50 and a widest of the event span
  /// plus 1000. The ratio is measured as bounds width over height after a trial arrangement. If the
  /// target lies outside what these two extremes give, that extreme's strips are returned directly.
  /// </summary>
  private bqzS.Strip[] CreateStripsForAspectRatio(
    qqOh events,
    bqzS.EdgeEvent[][] edgeEvents,
    bqzS.Strip[] nodeStrips,
    double ratio)
  {
    double lowWidth = 50.0;
    bqzS.Strip[] strips = this.CreateStrips(events, edgeEvents, nodeStrips, lowWidth);
    DqDb bounds = this.CalculateBounds(strips);
    double lowRatio = bounds.oqDk / bounds.DqDc;
    // Narrower cuts give more strips and a smaller ratio, so no width in the search range gets
    // below this one.
    if (ratio < lowRatio)
      return strips;
    double highWidth = ((bqzS.Event) events.TqOI.AhGX).X - ((bqzS.Event) events.kqOD.AhGX).X + 1000.0;
    strips = this.CreateStrips(events, edgeEvents, nodeStrips, highWidth);
    bounds = this.CalculateBounds(strips);
    double highRatio = bounds.oqDk / bounds.DqDc;
    if (ratio > highRatio)
      return strips;
    double bestWidth = highWidth;
    double bestRatio = highRatio;
    // Whichever endpoint has the smaller relative error |r / target - 1| seeds the best candidate.
    if (Math.Abs(lowRatio / ratio - 1.0) < Math.Abs(bestRatio / ratio - 1.0))
    {
      bestWidth = lowWidth;
      bestRatio = lowRatio;
    }
    // Example: low 50 and high 2050 give a first probe at 1050; a ratio above the target moves
    // high to 1050, otherwise low moves there. The loop makes at most 20 probes and stops once the
    // interval is narrower than 10.
    for (int iteration = 0; iteration < 20; ++iteration)
    {
      double width = highWidth * 0.5 + lowWidth * 0.5;
      strips = this.CreateStrips(events, edgeEvents, nodeStrips, width);
      bounds = this.CalculateBounds(strips);
      double currentRatio = bounds.oqDk / bounds.DqDc;
      if (Math.Abs(currentRatio / ratio - 1.0) < Math.Abs(bestRatio / ratio - 1.0))
      {
        bestWidth = width;
        bestRatio = currentRatio;
      }
      if (currentRatio > ratio)
        highWidth = width;
      else
        lowWidth = width;
      if (highWidth - lowWidth < 10.0)
        break;
    }
    // Every CreateStrips call overwrites the strips stored in the shared events and in nodeStrips,
    // so the chosen width is rebuilt last to leave that state matching the returned strips.
    return this.CreateStrips(events, edgeEvents, nodeStrips, bestWidth);
  }

  /// <summary>
  /// Trial arrangement: runs ArrangeStrips for offsets, then unions each shifted strip's bounds
  /// widened by its channel margin of edgeSpacing * count + minimumDistance. All offsets are reset
  /// to zero afterwards so later steps start from zero. Before AddCrossingEvents fills the strips'
  /// crossing lists, every count is zero and only the shifted bounds count.
  /// </summary>
  private DqDb CalculateBounds(bqzS.Strip[] strips)
  {
    int[] slotCounts = this.ArrangeStrips(strips);
    DqDb bounds = new DqDb(0.0, 0.0, -1.0, -1.0);
    for (int index = 0; index < strips.Length; ++index)
    {
      bqzS.Strip strip = strips[index];
      DqDb rect = (DqDb) strip.Bounds.Clone();
      rect.LqDN += strip.DeltaX;
      rect.xqD7 += strip.DeltaY;
      int count = slotCounts[index];
      if (count > 0)
      {
        // In alternating mode, an odd strip also extends its margin to the left.
        if (this.alternateDirection && (index & 1) == 1)
          rect.LqDN -= this.edgeSpacing * count + this.minimumDistance;
        rect.oqDk += this.edgeSpacing * count + this.minimumDistance;
      }
      // Without alternation, each strip also carries the previous strip's channel, and even strips
      // extend it to the left.
      if (index > 0 && !this.alternateDirection)
      {
        int previousCount = slotCounts[index - 1];
        if (previousCount > 0)
        {
          if ((index & 1) == 0)
            rect.LqDN -= this.edgeSpacing * previousCount + this.minimumDistance;
          rect.oqDk += this.edgeSpacing * previousCount + this.minimumDistance;
        }
      }
      // Merged into the running bounds, which start with size -1.
      ih1s.WhmA(bounds, rect, bounds);
    }
    for (int index = 0; index < strips.Length; ++index)
    {
      bqzS.Strip strip = strips[index];
      strip.DeltaX = strip.DeltaY = 0.0;
    }
    return bounds;
  }

  /// <summary>
  /// Adds one begin event at the node's x and one end event at x plus the node's width (Aj2A) for
  /// each node; the caller does the sorting.
  /// </summary>
  private qqOh CreateNodeEvents(LqyC graph, bqzS.EdgeEvent[][] edgeEvents)
  {
    qqOh events = new qqOh();
    for (gqJh cursor = graph.Vjbm(); cursor.vj5N(); cursor.fj57())
    {
      rAp6 node = cursor.qjnJ;
      eAYX layout = graph.OjLx(node);
      events.Add((object) new bqzS.NodeEvent(node, layout.X, true));
      events.Add((object) new bqzS.NodeEvent(node, layout.X + layout.Aj2A, false));
    }
    return events;
  }

  /// <summary>
  /// Builds an array of bend count + 2 events for each edge: kind 0 at the source with index 0,
  /// kind 1 for each bend, and kind 2 at the target. Two bends give indices 0, 0, 1, 2, and segment
  /// i runs from array position i to i + 1. The same objects go into the sweep list, so strips set
  /// during the sweep are visible through the array.
  /// </summary>
  private void AddEdgeEvents(LqyC graph, bqzS.EdgeEvent[][] edgeEvents, qqOh events)
  {
    for (fqJR cursor = graph.Cjbp(); cursor.vj5N(); cursor.fj57())
    {
      zaldaNia.Algorithms.Edge edge = cursor.SjnK;
      bqzS.EdgeEvent[] eventArray = new bqzS.EdgeEvent[graph.OjLx(edge).Jjep() + 2];
      edgeEvents[edge.nAyb()] = eventArray;
      bqzS.EdgeEvent edgeEvent;
      eventArray[0] = edgeEvent = new bqzS.EdgeEvent(edge, graph.ajbS(edge), 0, (sbyte) 0);
      events.Add((object) edgeEvent);
      int index = 0;
      for (HhGx cell = graph.tja0(edge).kqOD; cell != null; cell = cell.ShGg())
      {
        fhpl point = (fhpl) cell.AhGX;
        eventArray[index + 1] = edgeEvent = new bqzS.EdgeEvent(edge, point, index, (sbyte) 1);
        events.Add((object) edgeEvent);
        ++index;
      }
      eventArray[index + 1] = edgeEvent = new bqzS.EdgeEvent(edge, graph.wjaN(edge), index, (sbyte) 2);
      events.Add((object) edgeEvent);
    }
  }

  /// <summary>
  /// Applies the final offsets to the nodes; strip 0 keeps a zero offset and is skipped. In
  /// mirrored odd strips, each node is reflected in x and y inside the strip bounds and the end
  /// offsets of its edges are negated to turn with it. Nodes in other strips are only translated.
  /// </summary>
  private void MoveNodes(bqzS.Strip[] strips, LqyC graph)
  {
    for (int index = 1; index < strips.Length; ++index)
    {
      bqzS.Strip strip = strips[index];
      if ((index & 1) != 0 && this.alternateDirection)
      {
        for (HhGx cell = strip.Nodes.kqOD; cell != null; cell = cell.ShGg())
        {
          rAp6 node = (rAp6) cell.AhGX;
          eAYX layout = graph.OjLx(node);
          // Reflection example: strip bounds 100..300 and a node at 120 of width 30 give 100 +
          // (300 - 150) = 250, before DeltaX is added.
          double x = strip.Bounds.LqDN + strip.DeltaX + (strip.Bounds.rjse() - (layout.X + layout.Aj2A));
          layout.Hje1(x, strip.DeltaY + strip.Bounds.xqD7 + (strip.Bounds.xqD7 + strip.Bounds.DqDc) - (layout.Y + layout.Vj2V));
          // These are the edges whose last event AssignEndStrips ties to this node, so the offset
          // negated here belongs to their target end.
          for (zaldaNia.Algorithms.Edge edge = node.CApn; edge != null; edge = edge.cAyg)
          {
            fhpl offset = graph.Wjab(edge);
            graph.PjaM(edge, new fhpl(-offset.rhp3, -offset.LhpO));
          }
          // These are the edges whose first event is tied to this node, so this is their
          // source-end offset.
          for (zaldaNia.Algorithms.Edge edge = node.GApt; edge != null; edge = edge.gAyd)
          {
            fhpl offset = graph.Fja2(edge);
            graph.sjai(edge, new fhpl(-offset.rhp3, -offset.LhpO));
          }
        }
      }
      else
      {
        double dx = strip.DeltaX;
        double dy = strip.DeltaY;
        for (HhGx cell = strip.Nodes.kqOD; cell != null; cell = cell.ShGg())
        {
          rAp6 node = (rAp6) cell.AhGX;
          eAYX layout = graph.OjLx(node);
          layout.Hje1(layout.X + dx, layout.Y + dy);
        }
      }
    }
  }

  /// <summary>
  /// Rebuilds each edge's bend list from its event array. Between consecutive points in different
  /// strips, AddBends inserts the channel detour, and each original bend is mirrored or shifted
  /// with its strip. index starts at 1 because events[0] is the source event. Source and target are
  /// not part of the list, so a detour into the target's strip is added after the loop when needed.
  /// </summary>
  private void RouteEdges(LqyC graph, bqzS.EdgeEvent[][] edgeEvents, bqzS.Strip[] strips, int[] slotCounts)
  {
    for (fqJR cursor = graph.Cjbp(); cursor.vj5N(); cursor.fj57())
    {
      zaldaNia.Algorithms.Edge edge = cursor.SjnK;
      int index = 1;
      qqOh points = graph.tja0(edge);
      qqOh path = new qqOh();
      bqzS.EdgeEvent[] events = edgeEvents[edge.nAyb()];
      bqzS.Strip previousStrip = events[0].Strip;
      fhpl previousPoint = graph.ajbS(edge);
      for (HhGx cell = points.kqOD; cell != null; cell = cell.ShGg())
      {
        fhpl point = (fhpl) cell.AhGX;
        bqzS.EdgeEvent edgeEvent = events[index];
        bqzS.Strip strip = edgeEvent.Strip;
        this.AddBends(strip, previousStrip, strips, previousPoint, point, path, edgeEvent.Slot, slotCounts);
        previousPoint = point;
        previousStrip = strip;
        if (this.alternateDirection && (strip.Index & 1) != 0)
        {
          // The same reflection as in MoveNodes, applied to a bend point.
          double y = strip.DeltaY + strip.Bounds.xqD7 + (strip.Bounds.xqD7 + strip.Bounds.DqDc - point.LhpO);
          double x = strip.Bounds.LqDN + strip.DeltaX + (strip.Bounds.rjse() - point.rhp3);
          path.Add(new fhpl(x, y));
        }
        else
          path.Add(new fhpl(point.rhp3 + strip.DeltaX, point.LhpO + strip.DeltaY));
        ++index;
      }
      fhpl target = graph.wjaN(edge);
      bqzS.EdgeEvent lastEvent = events[events.Length - 1];
      // A target in the same strip as the last point needs no detour; the comparison is by
      // reference.
      if ((object) lastEvent.Strip != (object) previousStrip)
        this.AddBends(lastEvent.Strip, previousStrip, strips, previousPoint, target, path, lastEvent.Slot, slotCounts);
      graph.hjaE(edge, path);
    }
  }

  /// <summary>
  /// Counts slots from each strip's crossing list, then places each strip relative to the one
  /// before it: left edges aligned and y placed minimumDistance past the previous strip's lower
  /// bound (sjsb). Non-alternating mode adds the channel depth. A second pass adds horizontal room
  /// for the channels. This method also sets each strip's Index.
  /// </summary>
  private int[] ArrangeStrips(bqzS.Strip[] strips)
  {
    int[] slotCounts = new int[strips.Length];
    for (int index = 0; index < strips.Length; ++index)
      slotCounts[index] = bqzS.CountSlots(strips[index].EdgeEvents);
    for (int index = 1; index < strips.Length; ++index)
    {
      bqzS.Strip previous = strips[index - 1];
      bqzS.Strip strip = strips[index];
      strip.Index = index;
      // Strips whose bounds are still empty, with size -1, keep zero offsets.
      if (strip.Bounds.oqDk >= 0.0)
      {
        double dx = previous.Bounds.LqDN + previous.DeltaX - strip.Bounds.LqDN;
        double dy;
        if (this.alternateDirection)
          dy = previous.Bounds.sjsb() + previous.DeltaY - strip.Bounds.xqD7 + this.minimumDistance;
        else if (slotCounts[index - 1] > 0)
          dy = previous.DeltaY + previous.Bounds.sjsb() - strip.Bounds.xqD7 + slotCounts[index - 1] * this.edgeSpacing - this.edgeSpacing + this.minimumDistance * 2.0;
        else
          dy = previous.DeltaY + previous.Bounds.sjsb() - strip.Bounds.xqD7 + this.minimumDistance;
        strip.DeltaX = dx;
        strip.DeltaY = dy;
      }
    }
    // The first pass read previous.DeltaX before these shifts, so the shifts do not accumulate
    // along the stack.
    if (this.alternateDirection)
    {
      for (int index = 1; index < strips.Length; ++index)
      {
        // An odd strip and the even strip after it share the odd strip's count, so both move right
        // by the same amount; index 3 and index 4 both use slotCounts[3].
        int countIndex = (index & 1) == 1 ? index : index - 1;
        bqzS.Strip strip = strips[index];
        if (slotCounts[countIndex] > 0)
          strip.DeltaX += slotCounts[countIndex] * this.edgeSpacing - this.edgeSpacing + this.minimumDistance;
      }
    }
    else
    {
      for (int index = 1; index < strips.Length; ++index)
      {
        // Each strip moves right by the width of the previous strip's channel.
        int countIndex = index - 1;
        bqzS.Strip strip = strips[index];
        if (slotCounts[countIndex] > 0)
          strip.DeltaX += slotCounts[countIndex] * this.edgeSpacing - this.edgeSpacing + this.minimumDistance;
      }
    }
    return slotCounts;
  }

  /// <summary>
  /// For each strip, sorts the crossings on its right border by y and numbers them; equal y values
  /// share a slot, so 10, 10, 25 get slots 0, 0, 1. The bounds of this strip and of the next are
  /// widened by a zero-width rectangle at the border that spans the crossings; for index &gt; 0, a
  /// rectangle is also added at the previous strip's End.
  /// </summary>
  private void AssignEdgeSlots(bqzS.Strip[] strips)
  {
    for (int index = 0; index < strips.Length; ++index)
    {
      bqzS.Strip strip = strips[index];
      strip.EdgeEvents.iqOg(new bqzS.YComparer());
      int slot = -1;
      double maxY = double.MinValue;
      double minY = double.MaxValue;
      double lastY = double.MaxValue;
      for (HhGx cell = strip.EdgeEvents.kqOD; cell != null; cell = cell.ShGg())
      {
        bqzS.EdgeEvent edgeEvent = (bqzS.EdgeEvent) cell.AhGX;
        if (lastY != edgeEvent.Y)
        {
          ++slot;
          lastY = edgeEvent.Y;
        }
        edgeEvent.Slot = slot;
        maxY = Math.Max(maxY, edgeEvent.Y);
        minY = Math.Min(minY, edgeEvent.Y);
      }
      if (strip.EdgeEvents.Count > 0)
      {
        if (index > 0)
        {
          ih1s.WhmA(strip.Bounds, new DqDb(strips[index - 1].End, minY, 0.0, maxY - minY), strip.Bounds);
          ih1s.WhmA(strip.Bounds, new DqDb(strip.End, minY, 0.0, maxY - minY), strip.Bounds);
        }
        else
          ih1s.WhmA(strip.Bounds, new DqDb(strip.End, minY, 0.0, maxY - minY), strip.Bounds);
        if (index < strips.Length - 1)
          ih1s.WhmA(strips[index + 1].Bounds, new DqDb(strip.End, minY, 0.0, maxY - minY), strips[index + 1].Bounds);
      }
    }
  }

  /// <summary>
  /// After SplitEdges, consecutive events of an edge are at most one strip apart. Where they
  /// differ, the later event gets the y at which the segment meets the lower-indexed strip's End,
  /// and is filed in that strip's crossing list.
  /// </summary>
  private void AddCrossingEvents(LqyC graph, bqzS.EdgeEvent[][] edgeEvents)
  {
    for (fqJR cursor = graph.Cjbp(); cursor.vj5N(); cursor.fj57())
    {
      zaldaNia.Algorithms.Edge edge = cursor.SjnK;
      bqzS.EdgeEvent[] events = edgeEvents[edge.nAyb()];
      bqzS.EdgeEvent previous = events[0];
      for (int index = 1; index < events.Length; ++index)
      {
        bqzS.EdgeEvent current = events[index];
        int distance = current.Strip.Index - previous.Strip.Index;
        if (distance != 0)
        {
          // The lower-indexed strip owns the shared border, whichever way the edge runs.
          bqzS.Strip strip = distance > 0 ? previous.Strip : current.Strip;
          current.Y = this.InterpolateY(current.Point, previous.Point, strip);
          strip.EdgeEvents.Add((object) current);
        }
        previous = current;
      }
    }
  }

  /// <summary>
  /// Inserts points so that no segment skips a strip. While two consecutive events are more than
  /// one strip apart, a point on the next border, with y interpolated along the segment, is added
  /// to both the event array and the graph's bend list, and later events are renumbered. Events in
  /// strips 0 and 3 get two inserted points, in strips 1 and 2.
  /// </summary>
  private void SplitEdges(LqyC graph, bqzS.EdgeEvent[][] edgeEvents, bqzS.Strip[] strips)
  {
    for (fqJR cursor = graph.Cjbp(); cursor.vj5N(); cursor.fj57())
    {
      zaldaNia.Algorithms.Edge edge = cursor.SjnK;
      bqzS.EdgeEvent[] events = edgeEvents[edge.nAyb()];
      bqzS.EdgeEvent previous = events[0];
      int index = 1;
      while (index < events.Length)
      {
        bqzS.EdgeEvent current = events[index];
        int distance = current.Strip.Index - previous.Strip.Index;
        while (distance > 1 || distance < -1)
        {
          IList<object> list = new Lqf3((ICollection<object>) Mqfm.a((Array) events));
          bqzS.Strip strip;
          fhpl point;
          if (distance > 0)
          {
            strip = strips[previous.Strip.Index + 1];
            // Moving right, the point sits on the current strip's End and belongs to the strip
            // after it.
            point = new fhpl(previous.Strip.End, this.InterpolateY(current.Point, previous.Point, previous.Strip));
          }
          else
          {
            strip = strips[previous.Strip.Index - 1];
            // Moving left, the point sits on the End of the strip being entered and belongs to
            // that strip.
            point = new fhpl(strip.End, this.InterpolateY(current.Point, previous.Point, strip));
          }
          bqzS.EdgeEvent inserted = previous = new bqzS.EdgeEvent(edge, point, index, (sbyte) 1);
          inserted.Strip = strip;
          list.Insert(index, (object) inserted);
          qqOh path = graph.tja0(edge);
          // The bend list index is one below the event index, because events[0] is the source.
          path.Insert(index - 1, point);
          graph.hjaE(edge, path);
          for (int next = index + 1; next < list.Count; ++next)
            ((bqzS.EdgeEvent) list[next]).Index = next;
          // The array is replaced in edgeEvents, so later steps must read from edgeEvents instead
          // of keeping the old array.
          events = (bqzS.EdgeEvent[]) (object) mqf8.a<object>((ICollection<object>) list, (Array) new bqzS.EdgeEvent[list.Count]);
          edgeEvents[edge.nAyb()] = events;
          ++index;
          if (distance > 0)
            --distance;
          else
            ++distance;
        }
        // previous becomes the original event that was just reached, and the scan moves on.
        previous = events[index];
        ++index;
      }
    }
  }

  /// <summary>
  /// Sets the first and last event of each edge to the strip its node ended in during the sweep, so
  /// edge ends follow their nodes rather than the strip in which the point itself was swept.
  /// </summary>
  private void AssignEndStrips(LqyC graph, bqzS.Strip[] nodeStrips, bqzS.EdgeEvent[][] edgeEvents)
  {
    for (gqJh cursor = graph.Vjbm(); cursor.vj5N(); cursor.fj57())
    {
      rAp6 node = cursor.qjnJ;
      bqzS.Strip strip = nodeStrips[node.mApJ()];
      for (zaldaNia.Algorithms.Edge edge = node.CApn; edge != null; edge = edge.cAyg)
      {
        bqzS.EdgeEvent[] events = edgeEvents[edge.nAyb()];
        events[events.Length - 1].Strip = strip;
      }
      for (zaldaNia.Algorithms.Edge edge = node.GApt; edge != null; edge = edge.gAyd)
        edgeEvents[edge.nAyb()][0].Strip = strip;
    }
  }

  /// <summary>
  /// Sweeps the sorted events once and cuts a new strip when an event lies beyond both everything
  /// swept so far (maxEnd) and the current strip width. The strip width is the target width minus
  /// the channel widths on both sides, with a minimum of 100. Example: width 500, a previous
  /// channel of 20 and 3 open slots (channel 20) give 460.
  /// </summary>
  private bqzS.Strip[] CreateStrips(
    qqOh events,
    bqzS.EdgeEvent[][] edgeEvents,
    bqzS.Strip[] nodeStrips,
    double width)
  {
    Lqf3 strips = new Lqf3();
    qqOh openNodes = new qqOh();
    qqOh openEdges = new qqOh();
    double lastX = double.MinValue;
    double stripStart = ((bqzS.Event) events.HqOL).X;
    double previousSlotWidth = 0.0;
    // End stays MaxValue until the strip is closed; the last strip takes the final x after the
    // loop.
    bqzS.Strip strip = new bqzS.Strip(double.MaxValue);
    strips.Add((object) strip);
    double maxEnd = stripStart;
    for (HhGx cell = events.kqOD; cell != null; cell = cell.ShGg())
    {
      bqzS.Event current = (bqzS.Event) cell.AhGX;
      // maxEnd includes GetEnd of begin events, so no cut happens while a node, or a whole block
      // through its marker's Extent, is still open.
      if (lastX < current.X && current.X > maxEnd)
      {
        int slotCount = bqzS.CountSlots(openEdges);
        double slotWidth = slotCount > 0 ? slotCount * this.edgeSpacing - this.edgeSpacing + this.minimumDistance : 0.0;
        double stripWidth = Math.Max(width - previousSlotWidth - slotWidth, 100.0);
        // One event far beyond the strip can cause several cuts in a row, leaving strips with no
        // content in between.
        while (current.X >= stripStart + stripWidth)
        {
          qqOh passingEdges = openEdges;
          // The closed strip keeps the old open list as OpenEdgeEvents, and the new strip
          // continues with a copy of it.
          openEdges = new qqOh((IEnumerable<object>) openEdges);
          lastX = Math.Max(lastX, stripStart + stripWidth);
          previousSlotWidth = slotWidth;
          stripStart = lastX;
          stripWidth = Math.Max(width - previousSlotWidth - slotWidth, 100.0);
          stripWidth = Math.Max(stripWidth, stripStart - current.GetEnd() + 1.0);
          strip.OpenEdgeEvents = passingEdges;
          strip.End = lastX;
          strip = this.StartStrip(strip, strips, openEdges, lastX);
        }
        // An event that starts inside the strip but ends beyond it causes a cut at its own x. A
        // new strip opens only if the current strip's bounds are not empty; otherwise only
        // stripStart moves.
        if (current.X > stripStart && current.GetEnd() > stripStart + stripWidth)
        {
          qqOh passingEdges = openEdges;
          openEdges = new qqOh((IEnumerable<object>) openEdges);
          lastX = current.X;
          previousSlotWidth = slotWidth;
          stripStart = lastX;
          if (strip.Bounds.DqDc >= 0.0)
          {
            strip.OpenEdgeEvents = passingEdges;
            strip.End = lastX;
            strip = this.StartStrip(strip, strips, openEdges, lastX);
          }
        }
      }
      maxEnd = Math.Max(maxEnd, current.GetEnd());
      lastX = current.X;
      // Handle runs after any cut, so the event is recorded in the strip it now belongs to.
      current.Handle(openNodes, openEdges, strip, edgeEvents, nodeStrips);
    }
    strip.End = lastX;
    return (bqzS.Strip[]) (object) strips.ru(new bqzS.Strip[strips.get_Count()]);
  }

  /// <summary>
  /// Edge events whose Y is unset, the field's default equal to double.MinValue, count one slot
  /// each; all others count one slot per distinct Y. Unset, unset, 3, 3, 7 give 4.
  /// </summary>
  private static int CountSlots(qqOh edgeEvents)
  {
    if (edgeEvents == null)
      return 0;
    // The sort runs on a copy, so the caller's list keeps its order.
    qqOh sorted = new qqOh((IEnumerable<object>) edgeEvents);
    sorted.iqOg(new bqzS.SlotComparer());
    double lastY = double.MinValue;
    int count = 0;
    for (HhGx cell = sorted.kqOD; cell != null; cell = cell.ShGg())
    {
      bqzS.EdgeEvent edgeEvent = (bqzS.EdgeEvent) cell.AhGX;
      if (edgeEvent.Y == double.MinValue)
        ++count;
      else if (edgeEvent.Y > lastY)
      {
        ++count;
        lastY = edgeEvent.Y;
      }
    }
    return count;
  }

  /// <summary>
  /// Opens the next strip. For segments still open across the cut, it computes where each meets the
  /// previous strip's End, then widens the previous strip's bounds by a 1-wide band at that End and
  /// starts the new strip's bounds as a 1-wide band at start, both covering those y values.
  /// </summary>
  private bqzS.Strip StartStrip(
    bqzS.Strip previous,
    Lqf3 strips,
    qqOh openEdges,
    double start)
  {
    bqzS.Strip strip = new bqzS.Strip(double.MaxValue);
    strip.Index = strips.get_Count();
    strips.Add((object) strip);
    if (openEdges.Count > 0)
    {
      double minY = double.MaxValue;
      double maxY = double.MinValue;
      for (HhGx cell = openEdges.kqOD; cell != null; cell = cell.ShGg())
      {
        bqzS.EdgeEvent edgeEvent = (bqzS.EdgeEvent) cell.AhGX;
        zaldaNia.Algorithms.Edge edge = edgeEvent.Edge;
        qqOh path = ((LqyC) edge.Graph).njav(edge);
        fhpl point = edgeEvent.Point;
        // For a source event the far end of its segment is path[1]; for others it is path[Index +
        // 1].
        object nextObject = edgeEvent.Kind == (sbyte) 0 ? path[1] : path[edgeEvent.Index + 1];
        fhpl next = (fhpl) nextObject;
        double y = this.InterpolateY(point, next, previous);
        edgeEvent.Y = y;
        minY = Math.Min(minY, y);
        maxY = Math.Max(maxY, y);
      }
      DqDb bounds = previous.Bounds;
      ih1s.WhmA(bounds, new DqDb(previous.End, minY, 1.0, maxY - minY), bounds);
      strip.Bounds.Mjsp(start, minY, 1.0, maxY - minY);
    }
    return strip;
  }

  /// <summary>
  /// Linear interpolation of the line through both points at x = strip.End: other (0, 0), point
  /// (100, 50) and End 40 give 20. A vertical segment returns the midpoint of its y values.
  /// </summary>
  private double InterpolateY(fhpl point, fhpl other, bqzS.Strip strip)
  {
    if (point.rhp3 != other.rhp3)
      return other.LhpO + (point.LhpO - other.LhpO) * (strip.End - other.rhp3) / (point.rhp3 - other.rhp3);
    return (other.LhpO + point.LhpO) * 0.5;
  }

  /// <summary>
  /// Appends the detour bends for moving from the previous strip to the current one, one border at
  /// a time. Lanes use slotOffset = slot * edgeSpacing and shift = (count - 1) * edgeSpacing; with
  /// 3 slots and spacing 5, slot 0 sits 10 past the base line and slot 2 on it, keeping the lanes
  /// edgeSpacing apart.
  /// </summary>
  private void AddBends(
    bqzS.Strip current,
    bqzS.Strip previous,
    bqzS.Strip[] strips,
    fhpl previousPoint,
    fhpl point,
    qqOh path,
    int slot,
    int[] slotCounts)
  {
    int distance = current.Index - previous.Index;
    if (distance == 0)
      return;
    double slotOffset = slot * this.edgeSpacing;
    if (distance > 0)
    {
      for (int index = previous.Index; index < current.Index; ++index)
      {
        bqzS.Strip strip = strips[index];
        double shift = slotCounts[index] * this.edgeSpacing - this.edgeSpacing;
        double y = this.InterpolateY(previousPoint, point, strip);
        bqzS.Strip next = strips[index + 1];
        DqDb bounds = strip.Bounds;
        if (this.alternateDirection)
        {
          // The destination strip's parity picks the side. When entering an odd, mirrored strip,
          // the detour turns right of both strips and lands at the mirrored border of the next
          // strip.
          if ((current.Index & 1) == 1)
          {
            path.Add(new fhpl(strip.End + strip.DeltaX, y + strip.DeltaY));
            double x = Math.Max(strip.Bounds.rjse() + strip.DeltaX + this.minimumDistance, next.Bounds.rjse() + next.DeltaX + this.minimumDistance);
            path.Add(new fhpl(x + shift - slotOffset, y + strip.DeltaY));
            double nextY = next.DeltaY + next.Bounds.xqD7 + (next.Bounds.xqD7 + next.Bounds.DqDc - y);
            path.Add(new fhpl(x + shift - slotOffset, nextY));
            path.Add(new fhpl(next.DeltaX + next.Bounds.LqDN + (next.Bounds.rjse() - strip.End), nextY));
          }
          else
          {
            double mirroredY = bounds.xqD7 + strip.DeltaY + (bounds.xqD7 + bounds.DqDc - y);
            path.Add(new fhpl(strip.Bounds.LqDN + strip.DeltaX + (bounds.rjse() - strip.End), mirroredY));
            double x = Math.Min(strip.Bounds.LqDN + strip.DeltaX - this.minimumDistance, next.Bounds.LqDN + next.DeltaX - this.minimumDistance);
            path.Add(new fhpl(x - slotOffset, mirroredY));
            double nextY = y + next.DeltaY;
            path.Add(new fhpl(x - slotOffset, nextY));
            path.Add(new fhpl(strip.End + next.DeltaX, nextY));
          }
        }
        else
        {
          // Non-alternating route, six points per border: right of the strip, along a channel past
          // its lower bound, left of the next strip's left side, then to the border at the
          // segment's y in the next strip.
          path.Add(new fhpl(strip.End + strip.DeltaX, y + strip.DeltaY));
          double x = bounds.rjse() + strip.DeltaX + this.minimumDistance;
          path.Add(new fhpl(x + shift - slotOffset, y + strip.DeltaY));
          double channelY = strip.DeltaY + bounds.sjsb() + this.minimumDistance + shift - slotOffset;
          path.Add(new fhpl(x + shift - slotOffset, channelY));
          path.Add(new fhpl(next.Bounds.LqDN + next.DeltaX - this.minimumDistance - slotOffset, channelY));
          path.Add(new fhpl(next.Bounds.LqDN + next.DeltaX - this.minimumDistance - slotOffset, y + next.DeltaY));
          path.Add(new fhpl(strip.End + next.DeltaX, y + next.DeltaY));
        }
      }
    }
    else
    {
      // Moving backwards, each border crossed is the right border of the lower-indexed strip, and
      // y is interpolated there.
      for (int index = previous.Index; index > current.Index; --index)
      {
        bqzS.Strip strip = strips[index];
        bqzS.Strip before = strips[index - 1];
        double shift = slotCounts[index - 1] * this.edgeSpacing - this.edgeSpacing;
        double y = this.InterpolateY(point, previousPoint, before);
        if (this.alternateDirection)
        {
          DqDb bounds = before.Bounds;
          if ((current.Index & 1) == 1)
          {
            double mirroredY = bounds.xqD7 + before.DeltaY + (bounds.xqD7 + bounds.DqDc - y);
            path.Add(new fhpl(before.End + strip.DeltaX, y + strip.DeltaY));
            double x = Math.Min(before.Bounds.LqDN + before.DeltaX, strip.Bounds.LqDN + strip.DeltaX);
            path.Add(new fhpl(x - this.minimumDistance - slotOffset, y + strip.DeltaY));
            path.Add(new fhpl(x - this.minimumDistance - slotOffset, mirroredY));
            path.Add(new fhpl(before.DeltaX + before.Bounds.LqDN + (before.Bounds.rjse() - before.End), mirroredY));
          }
          else
          {
            double beforeY = y + before.DeltaY;
            double mirroredY = strip.DeltaY + strip.Bounds.xqD7 + (strip.Bounds.xqD7 + strip.Bounds.DqDc - y);
            double x = Math.Max(strip.Bounds.rjse() + strip.DeltaX, before.Bounds.rjse() + before.DeltaX);
            path.Add(new fhpl(strip.DeltaX + strip.End + strip.Bounds.rjse() - strip.End, mirroredY));
            path.Add(new fhpl(x + this.minimumDistance + shift - slotOffset, mirroredY));
            path.Add(new fhpl(x + this.minimumDistance + shift - slotOffset, beforeY));
            path.Add(new fhpl(before.End + before.DeltaX, beforeY));
          }
        }
        else
        {
          // Reverse of the forward non-alternating route, using the channel of the lower-indexed
          // strip.
          path.Add(new fhpl(before.End + strip.DeltaX, y + strip.DeltaY));
          path.Add(new fhpl(strip.Bounds.LqDN + strip.DeltaX - this.minimumDistance - slotOffset, y + strip.DeltaY));
          double channelY = before.DeltaY + before.Bounds.sjsb() + this.minimumDistance + shift - slotOffset;
          path.Add(new fhpl(strip.Bounds.LqDN + strip.DeltaX - this.minimumDistance - slotOffset, channelY));
          path.Add(new fhpl(before.Bounds.rjse() + before.DeltaX + this.minimumDistance + shift - slotOffset, channelY));
          path.Add(new fhpl(before.Bounds.rjse() + before.DeltaX + this.minimumDistance + shift - slotOffset, y + before.DeltaY));
          path.Add(new fhpl(before.End + before.DeltaX, y + before.DeltaY));
        }
      }
    }
  }

  /// <summary>
  /// Orders crossing events by Y for slot numbering.
  /// </summary>
  private sealed class YComparer : IComparer<object>
  {
    public int Compare(object d, object e) => aA0I.uA6H(((bqzS.EdgeEvent) d).Y, ((bqzS.EdgeEvent) e).Y);
  }

  /// <summary>
  /// The same ordering by Y, used when counting distinct slots.
  /// </summary>
  private sealed class SlotComparer : IComparer<object>
  {
    public int Compare(object d, object e) => aA0I.uA6H(((bqzS.EdgeEvent) d).Y, ((bqzS.EdgeEvent) e).Y);
  }

  /// <summary>
  /// Orders events by X and breaks ties by kind. At equal X, block begin markers come first and
  /// block end markers last, edge events precede node events, and node begins precede node ends.
  /// Ties within one kind compare indices with the arguments swapped.
  /// </summary>
  private class EventComparer : IComparer<object>
  {
    public virtual int Compare(object d, object e)
    {
      bqzS.Event first = (bqzS.Event) d;
      bqzS.Event second = (bqzS.Event) e;
      int num = aA0I.uA6H(first.X, second.X);
      if (num != 0)
        return num;
      switch (first)
      {
        case bqzS.NodeEvent _:
          return bqzS.EventComparer.CompareNodeEvent((bqzS.NodeEvent) first, second);
        case bqzS.EdgeEvent _:
          return bqzS.EventComparer.CompareEdgeEvent((bqzS.EdgeEvent) first, second);
        case bqzS.BlockEvent _:
          return bqzS.EventComparer.CompareBlockEvent((bqzS.BlockEvent) first, second);
        default:
          throw new ArgumentException("Unknown event type: " + ((object) first).GetType().FullName);
      }
    }

    /// <summary>
    /// Edge events compare edge index, then Index, then Kind.
    /// </summary>
    private static int CompareEdgeEvent(bqzS.EdgeEvent edgeEvent, bqzS.Event other)
    {
      switch (other)
      {
        case bqzS.EdgeEvent _:
          bqzS.EdgeEvent otherEdgeEvent = (bqzS.EdgeEvent) other;
          int num = aA0I.a(otherEdgeEvent.Edge.nAyb(), edgeEvent.Edge.nAyb());
          if (num != 0)
            return num;
          num = aA0I.a(otherEdgeEvent.Index, edgeEvent.Index);
          return num != 0 ? num : aA0I.a(otherEdgeEvent.Kind, edgeEvent.Kind);
        case bqzS.BlockEvent _:
          return ((bqzS.BlockEvent) other).Begin ? 1 : -1;
        default:
          return -1;
      }
    }

    private static int CompareNodeEvent(bqzS.NodeEvent nodeEvent, bqzS.Event other)
    {
      switch (other)
      {
        case bqzS.NodeEvent _:
          bqzS.NodeEvent otherNodeEvent = (bqzS.NodeEvent) other;
          return otherNodeEvent.Begin == nodeEvent.Begin ? aA0I.a(otherNodeEvent.Node.mApJ(), nodeEvent.Node.mApJ()) : (nodeEvent.Begin ? -1 : 1);
        case bqzS.BlockEvent _:
          return ((bqzS.BlockEvent) other).Begin ? 1 : -1;
        default:
          return 1;
      }
    }

    /// <summary>
    /// Two markers with the same Begin value tie; otherwise a begin marker sorts first and an end
    /// marker last.
    /// </summary>
    private static int CompareBlockEvent(bqzS.BlockEvent blockEvent, bqzS.Event other)
    {
      if (other is bqzS.BlockEvent && ((bqzS.BlockEvent) other).Begin == blockEvent.Begin)
        return 0;
      return blockEvent.Begin ? -1 : 1;
    }
  }

  /// <summary>
  /// Base for sweep events. X is the sort key and GetEnd is the rightmost x covered by the event's
  /// object, which holds back cuts in CreateStrips.
  /// </summary>
  private abstract class Event
  {
    internal double X;
    internal bqzS.Strip Strip;

    [SpecialName]
    public abstract double GetEnd();

    public abstract void Handle(
      qqOh openNodes,
      qqOh openEdges,
      bqzS.Strip strip,
      bqzS.EdgeEvent[][] edgeEvents,
      bqzS.Strip[] nodeStrips);

    protected Event(double d) => this.X = d;
  }

  /// <summary>
  /// End is the strip's right border (MaxValue while open), DeltaX and DeltaY come from
  /// ArrangeStrips, Nodes holds the nodes whose end event fell in this strip, and EdgeEvents holds
  /// the crossings of its right border. Bounds starts empty with size -1.
  /// </summary>
  private sealed class Strip
  {
    internal double End;
    internal double DeltaX;
    internal double DeltaY;
    internal int Index;
    internal readonly qqOh Nodes;
    internal readonly qqOh ClosedEdgeEvents;
    internal readonly qqOh EdgeEvents;
    internal readonly DqDb Bounds;
    internal qqOh OpenEdgeEvents;

    public Strip(double d)
    {
      this.Nodes = new qqOh();
      this.ClosedEdgeEvents = new qqOh();
      this.EdgeEvents = new qqOh();
      this.Bounds = new DqDb(0.0, 0.0, -1.0, -1.0);
      this.End = d;
    }
  }

  private class EdgeEvent : bqzS.Event
  {
    internal readonly zaldaNia.Algorithms.Edge Edge;
    internal readonly fhpl Point;
    internal int Index;
    internal readonly sbyte Kind;
    internal int Slot;
    /// <summary>
    /// The default equals double.MinValue and means the Y has not been interpolated yet; CountSlots
    /// gives each such event its own slot.
    /// </summary>
    internal double Y = -1.7976931348623157E+308;

    public EdgeEvent(zaldaNia.Algorithms.Edge d, fhpl e, int f, sbyte g)
      : base(e.rhp3)
    {
      this.Edge = d;
      this.Point = e;
      this.Index = f;
      this.Kind = g;
    }

    [SpecialName]
    public override double GetEnd()
    {
      // A source or target extends to its node's right side when that lies further right, so a cut
      // does not separate an edge end from its node.
      switch (this.Kind)
      {
        case 0:
        {
          rAp6 source = this.Edge.Source;
          eAYX layout = ((LqyC) source.Graph).yj2l(source);
          return Math.Max(this.X, layout.X + layout.Aj2A);
        }
        case 1:
          return this.X;
        case 2:
        {
          rAp6 target = this.Edge.Target;
          eAYX layout = ((LqyC) target.Graph).yj2l(target);
          return Math.Max(this.X, layout.X + layout.Aj2A);
        }
        default:
          return this.X;
      }
    }

    /// <summary>
    /// Maintains the open-segment list e: a segment is open while exactly one of its two points has
    /// been swept, and it is matched by edge and Index. The strip bounds grow by a 1x1 rectangle at
    /// the point.
    /// </summary>
    public override void Handle(
      qqOh d,
      qqOh e,
      bqzS.Strip f,
      bqzS.EdgeEvent[][] g,
      bqzS.Strip[] h)
    {
      this.Strip = f;
      DqDb bounds = this.Strip.Bounds;
      ih1s.WhmA(bounds, new DqDb(this.Point.rhp3, this.Point.LhpO, 1.0, 1.0), bounds);
      // A source or target touches one segment: it closes that segment if it is already open and
      // opens it otherwise.
      if (this.Kind == (sbyte) 0 || this.Kind == (sbyte) 2)
      {
        for (HhGx cell = e.kqOD; cell != null; cell = cell.ShGg())
        {
          bqzS.EdgeEvent other = (bqzS.EdgeEvent) cell.AhGX;
          if ((object) other.Edge == (object) this.Edge && other.Index == this.Index)
          {
            e.WqOM(cell);
            f.ClosedEdgeEvents.Add((object) this);
            return;
          }
        }
        e.Add((object) this);
      }
      else if (this.Kind == (sbyte) 1)
      {
        // A bend ends segment Index and starts segment Index + 1; the event array entry at Index +
        // 1 gets this strip.
        g[this.Edge.nAyb()][this.Index + 1].Strip = f;
        bool removedOwn = false;
        bool removedNext = false;
        for (HhGx cell = e.kqOD; cell != null; cell = cell.ShGg())
        {
          bqzS.EdgeEvent other = (bqzS.EdgeEvent) cell.AhGX;
          if ((object) other.Edge != (object) this.Edge)
            continue;
          if (other.Index == this.Index)
          {
            e.WqOM(cell);
            f.ClosedEdgeEvents.Add((object) this);
            removedOwn = true;
            if (removedNext)
              break;
          }
          else if (other.Index == this.Index + 1)
          {
            e.WqOM(cell);
            f.ClosedEdgeEvents.Add((object) other);
            removedNext = true;
            if (removedOwn)
              break;
          }
        }
        if (!removedOwn)
          e.Add((object) this);
        if (!removedNext)
          e.Add((object) new bqzS.EdgeEvent(this.Edge, this.Point, this.Index + 1, (sbyte) 1));
      }
    }

    public override string ToString()
    {
      return "EdgeEvent{edge=" + this.Edge?.ToString() + ", point=" + this.Point?.ToString() + ", index=" + this.Index.ToString() + ", type=" + this.Kind.ToString() + ", x=" + this.X.ToString() + "}";
    }
  }

  /// <summary>
  /// Extent is the block's right edge, set in ApplyLayout. Handle does nothing, so the marker
  /// affects only the sort order and maxEnd.
  /// </summary>
  private class BlockEvent : bqzS.Event
  {
    internal bool Begin;
    internal double Extent;

    protected internal BlockEvent(double d, bool e)
      : base(d)
    {
      this.Begin = e;
      this.Extent = d;
    }

    [SpecialName]
    public override double GetEnd() => this.Extent;

    public override void Handle(
      qqOh d,
      qqOh e,
      bqzS.Strip f,
      bqzS.EdgeEvent[][] g,
      bqzS.Strip[] h)
    {
    }

    public override string ToString()
    {
      return "BlockEvent{x = " + this.X.ToString() + ", begin=" + this.Begin.ToString() + ", extent=" + this.Extent.ToString() + "}";
    }
  }

  private class NodeEvent : bqzS.Event
  {
    internal readonly rAp6 Node;
    internal bool Begin;

    public NodeEvent(rAp6 d, double e, bool f)
      : base(e)
    {
      this.Node = d;
      this.Begin = f;
    }

    [SpecialName]
    public override double GetEnd()
    {
      // Only begin events reach out to the node's right side; end events already sit there.
      if (!this.Begin)
        return this.X;
      return ((LqyC) this.Node.Graph).yj2l(this.Node).Aj2A + this.X;
    }

    public override string ToString()
    {
      return "NodeEvent{node=" + this.Node?.ToString() + ", begin=" + this.Begin.ToString() + ", x=" + this.X.ToString() + "}";
    }

    /// <summary>
    /// A node's first event opens it, and its second closes it, adding the node to the strip and
    /// merging its full rectangle into the bounds. nodeStrips is overwritten on each call, so it
    /// ends up holding the strip of the end event.
    /// </summary>
    public override void Handle(
      qqOh d,
      qqOh e,
      bqzS.Strip f,
      bqzS.EdgeEvent[][] g,
      bqzS.Strip[] h)
    {
      h[this.Node.mApJ()] = f;
      this.Strip = f;
      for (HhGx cell = d.kqOD; cell != null; cell = cell.ShGg())
      {
        rAp6 node = (rAp6) cell.AhGX;
        if ((object) node == (object) this.Node)
        {
          d.WqOM(cell);
          f.Nodes.Add((object) node);
          this.Strip = f;
          eAYX layout = ((LqyC) node.Graph).OjLx(node);
          ih1s.WhmA(f.Bounds, new DqDb(layout.X, layout.Y, layout.Aj2A, layout.Vj2V), f.Bounds);
          return;
        }
      }
      d.Add((object) this.Node);
    }
  }
}
