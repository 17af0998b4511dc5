/*
 * Runs a plane sweep over line segments, with events keyed by point in a map ordered by the
 * geometry kernel's point comparer, and a status list of segment cells. Each segment is normalised
 * so that start precedes end under that comparer. Every event first collects the segments passing
 * through its point, then removes ending segments, reverses those that cross there and inserts
 * starting ones. Finally it tests the newly adjacent status neighbours for a later crossing. In
 * mode 1 every pair of segments meeting at an event is reported to a listener. In mode 0 each
 * event becomes a graph node, and each passing segment adds an edge from its previous node, so
 * segments are split at every crossing.
 */
using System;
using System.Collections.Generic;
using zaldaNia.Algorithms;
using zaldaNia.Algorithms.Util;
namespace sPgj {
internal class SweepLineIntersector {
  [TxGp]  private SweepLineIntersector.IEventListener eventListener;
  private zaldaNia.Algorithms.Graph graph;
  private oc6f edgeSegments;
  private IcHO nodePoints;
  private SweepLineIntersector.IIntersectionListener intersectionListener;
  /// <summary>
  /// 0 builds a graph in Sweep, 1 reports intersecting pairs; set by the public entry points before
  /// Sweep runs.
  /// </summary>
  protected int mode;
  private JEeA geometry;
  
  [System.Runtime.CompilerServices.SpecialName]
  public virtual void SetEventListener(SweepLineIntersector.IEventListener listener) {
    eventListener = listener;
  }
  
  public virtual void ReportIntersections(JEeA geometryKernel, ICollection<object> segments, SweepLineIntersector.IIntersectionListener listener) {
    intersectionListener = listener;
    graph = null;
    edgeSegments = null;
    nodePoints = null;
    mode = 1;
    Sweep(geometryKernel, segments);
  }
  
  /// <summary>
  /// Each edge in segmentMap first holds its Segment and, once this returns, holds the caller's
  /// original segment object.
  /// </summary>
  public virtual void BuildGraph([GxGX] JEeA geometryKernel, [GxGX] ICollection<object> segments, [GxGX] GE06 copier, [GxGX] IcHO pointMap, [GxGX] oc6f segmentMap) {
    graph = copier.j();
    graph.OSoj();
    nodePoints = pointMap;
    edgeSegments = segmentMap;
    mode = 0;
    Sweep(geometryKernel, segments);
    // Edges are copied into a list first so the reverse edges added below are not visited.
    QcsB edges = new QcsB(graph.EPRY());
    TcvV cursor = graph.wSod();
    while (cursor.HSNU()) {
      edges.Add(cursor.MSAT);
      cursor.mSNN();
    }
    
    jcsO.a(edges, new SweepLineIntersector.EdgeOrder(this, segmentMap));
    for (int i = 0; i < edges.Count; i++) {
      zaldaNia.Algorithms.Edge edge = (zaldaNia.Algorithms.Edge) edges[i];
      // Adds the opposite-direction partner of each sweep edge.
      zaldaNia.Algorithms.Edge reverse = graph.lSog(edge.Target, edge.Target.BPGk, edge.Source, null, ox3E.Before, ox3E.Before);
      copier.c(edge, reverse);
      // The Segment must be read here, before the map entry is replaced by the original object
      // below.
      SweepLineIntersector.Segment segment = (SweepLineIntersector.Segment) segmentMap.TSZU(edge);
      // IsForward tells which of the pair runs the same way as the original segment's a-to-b
      // direction.
      if (segment.IsForward()) {
        copier.YSNQ(edge);
      } else {
        copier.YSNQ(reverse);
      }
      
      segmentMap.Set(edge, segment.original);
      segmentMap.Set(reverse, segment.original);
    }
    
  }
  
  public virtual void BuildGraph([GxGX] JEeA geometryKernel, [GxGX] ICollection<object> segments, [GxGX] zaldaNia.Algorithms.Graph target, [GxGX] IcHO pointMap, [GxGX] oc6f segmentMap) {
    graph = target;
    target.OSoj();
    nodePoints = pointMap;
    edgeSegments = segmentMap;
    mode = 0;
    Sweep(geometryKernel, segments);
    TcvV cursor = target.wSod();
    while (cursor.HSNU()) {
      zaldaNia.Algorithms.Edge edge = cursor.MSAT;
      // Swaps each edge's Segment for the original object it was built from.
      object original =                   ((SweepLineIntersector.Segment) segmentMap.TSZU(edge)).original;
      segmentMap.Set(edge, original);
      cursor.mSNN();
    }
    
  }
  
  /// <summary>
  /// A point where several segments start, end or cross is handled once, as one event, because
  /// events are keyed by point.
  /// </summary>
  public virtual void Sweep([GxGX] JEeA geometryKernel, [GxGX] ICollection<object> segments) {
    geometry = geometryKernel;
    ycnv events =       new ycnv(geometryKernel.e3());
    SweepLineIntersector.SweepStatus status = new SweepLineIntersector.SweepStatus(this);
    CreateEvents(segments, events, status);
    SweepLineIntersector.Segment[] neighbours = new SweepLineIntersector.Segment[2];
    QcsB passing = new QcsB();
    OPGL node = null;
    while (!events.r1()) {
      object key = events.b();
      SweepLineIntersector.SweepEvent sweepEvent = (SweepLineIntersector.SweepEvent) events[key];
      nEem point = sweepEvent.point;
      events.r5(key);
      if (eventListener != null) {
        eventListener.OnEvent(sweepEvent);
      }
      
      // Collect runs before any removal, so segments ending at this point still count as passing
      // and still get their final edge.
      status.Collect(point, passing, neighbours);
      if (mode == 0){
        // Each event point gets one node, even for a zero-length segment, which has events but no
        // Segment.
        node = graph.ASoV();
        nodePoints.Set(node, point);
        for (int j = 0; j < passing.Count; j++) {
          SweepLineIntersector.Segment segment =               (SweepLineIntersector.Segment) passing[j];
          // Joins the node reached last on the segment to this new node, splitting the segment
          // here.
          zaldaNia.Algorithms.Edge edge = graph.lSog(node, node.BPGk, segment.lastNode, null, ox3E.Before, ox3E.Before);
          edgeSegments.Set(edge, segment);
          segment.lastNode = node;
        }
        
      }
      
      // Ending segments leave first, so Reorder only reverses segments that continue past the
      // point.
      for (int j = 0; j < sweepEvent.Ending.Count; j++) {
        status.Remove((SweepLineIntersector.Segment) sweepEvent.Ending[j]);
      }
      
      status.Reorder(point);
      for (int j = 0; j < sweepEvent.Starting.Count; j++) {
        SweepLineIntersector.Segment segment = (SweepLineIntersector.Segment) sweepEvent.Starting[j];
        // In mode 1 node stays null, so lastNode is only meaningful in mode 0.
        segment.lastNode = node;
        status.Insert(point, segment);
      }
      
      if (mode == 1) {
        passing.ro(sweepEvent.Starting);
        // Every unordered pair is reported once; for three segments meeting at a point that is
        // three calls.
        for (int j = 0; j < passing.Count; j++) {
          object first = passing[j];
          for (int k = j + 1; k < passing.Count; k++) {
            object second = passing[k];
            intersectionListener.OnIntersection(first, second);
          }
          
        }
        
      }
      
      // After the status change, the cell below the old upper neighbour and the one above the old
      // lower neighbour are newly adjacent to them, so only those two pairs need testing.
      SweepLineIntersector.Segment successor = status.Successor(neighbours[0]);
      AddIntersectionEvent(point, events, neighbours[0], successor);
      SweepLineIntersector.Segment predecessor = status.Predecessor(neighbours[1]);
      AddIntersectionEvent(point, events, predecessor, neighbours[1]);
    }
    
  }
  
  /// <summary>
  /// Also sizes a square frame from the coordinates and puts its top and bottom edges into the
  /// status.
  /// </summary>
  private void CreateEvents([GxGX] ICollection<object> segments, [GxGX] ycnv events, [GxGX] SweepLineIntersector.SweepStatus status) {
    int index = 0;
    IComparer<object> pointComparer = geometry.e3();
    double bound = 1.0;
    EEbF cursor = zcsm.c<object>(segments);
    while (cursor.fh()) {
      mEMM original =       (mEMM) cursor.ESIj();
      nEem start = original.a();
      nEem end = original.b();
      // Orders the endpoints so start is met first in the sweep.
      if (pointComparer.Compare(start, end) > 0) {
        nEem swap = end;
        end = start;
        start = swap;
      }
      
      double x1 = geometry.eSNs(start);
      double y1 = geometry.bSNn(start);
      double x2 = geometry.eSNs(end);
      double y2 = geometry.bSNn(end);
      if (x1 < 0.0) x1 = -x1;
      if (y1 < 0.0) y1 = -y1;
      if (x2 < 0.0) x2 = -x2;
      if (y2 < 0.0) y2 = -y2;
      // Bound ends as the smallest power of two above every absolute coordinate; with a largest
      // coordinate of 5 it goes 1, 2, 4, 8.
      while (x1 >= bound || y1 >= bound || x2 >= bound || y2 >= bound) {
        bound *= 2.0;
      }
      
      // Segments sharing an endpoint share one event.
      SweepLineIntersector.SweepEvent startEvent = (SweepLineIntersector.SweepEvent) events[start];
      if (startEvent == null)         {
        startEvent = new SweepLineIntersector.SweepEvent(start);
        events[start] = startEvent;
      }
      
      SweepLineIntersector.SweepEvent endEvent = (SweepLineIntersector.SweepEvent) events[end];
      if (endEvent == null)         {
        endEvent = new SweepLineIntersector.SweepEvent(end);
        events[end] = endEvent;
      }
      
      // A zero-length segment still leaves an event, and in mode 0 a node, but gets no Segment.
      if (! start.Equals(end))       {
        SweepLineIntersector.Segment segment =       new SweepLineIntersector.Segment(this, start, end, original, index++);
        startEvent.Starting.Add(segment);
        endEvent.Ending.Add(segment);
      }
      
    }
    
    // The horizontal lines at plus and minus bound lie outside every endpoint and never get
    // events, so they stay in the status for the whole sweep. This gives every event point a cell
    // on each side.
    nEem topLeft = geometry.bSNt(- bound, bound);
    nEem topRight = geometry.bSNt(bound, bound);
    nEem bottomLeft = geometry.bSNt(- bound, - bound);
    nEem bottomRight = geometry.bSNt(bound, - bound);
    mEMM topLine = geometry.GSNh(topLeft, topRight);
    mEMM bottomLine = geometry.GSNh(bottomLeft, bottomRight);
    SweepLineIntersector.Segment topBorder = new SweepLineIntersector.Segment(this, topLeft, topRight, topLine, index++);
    SweepLineIntersector.Segment bottomBorder = new SweepLineIntersector.Segment(this, bottomLeft, bottomRight, bottomLine, index++);
    // The border segments take the indices after all real segments.
    status.Insert(topLeft, topBorder);
    status.Insert(bottomLeft, bottomBorder);
  }
  
  /// <summary>
  /// Adds an event at the crossing of the two segments' lines only when it lies after the current
  /// point and, in each of the two chains, some segment ends beyond it.
  /// </summary>
  protected virtual void AddIntersectionEvent([GxGX] object current, [GxGX] ycnv events, [GxGX] SweepLineIntersector.Segment first, [GxGX] SweepLineIntersector.Segment second) {
    nEem crossing = first.line.c(second.line);
    if (crossing != null) {
      bool firstContinues = false;
      bool secondContinues = false;
      // A crossing at or before the current point has already been swept.
      if (geometry.e3().Compare(current, crossing) < 0) {
        // The walk covers first and every segment chained after it in the same cell, since any of
        // them can carry the line further.
        for (; first != null && ! firstContinues; first = first.next) {
          if (geometry.e3().Compare(crossing, first.end) < 0) {
            firstContinues = true;
          }
          
        }
        
        for (; second != null && ! secondContinues; second = second.next) {
          if (geometry.e3().Compare(crossing, second.end) < 0) {
            secondContinues = true;
          }
          
        }
        
        if (firstContinues && secondContinues) {
          // An existing event at this point is kept; a new one has empty Starting and Ending
          // lists, and Collect finds its segments.
          if (! events.ContainsKey(crossing)) {
            SweepLineIntersector.SweepEvent sweepEvent =               new SweepLineIntersector.SweepEvent(crossing);
            events[crossing] = sweepEvent;
          }
          
        }
        
      }
      
    }
    
  }
  
  /// <summary>
  /// One segment in the sweep, with start and end in sweep order. Segments on the same line share a
  /// status cell, linked by next in ascending index.
  /// </summary>
  public class Segment {
    /// <summary>
    /// The graph node this segment reached last; Sweep uses it in mode 0 to add the next edge.
    /// </summary>
    internal OPGL lastNode;
    internal zxVN cell;
    [GxGX]      internal nEem start;
    [GxGX]      internal nEem end;
    [GxGX]      internal mEMM original;
    /// <summary>
    /// Creation order; keeps each shared-cell chain sorted and is the last tie-breaker for edge
    /// sorting.
    /// </summary>
    internal int index;
    [GxGX]      internal mEMM line;
    [TxGp]      internal SweepLineIntersector.Segment next;
    private readonly SweepLineIntersector owner;
    
    public Segment(SweepLineIntersector owner, [GxGX] nEem start, [GxGX] nEem end, [GxGX] mEMM original,       int index) {
      this.owner = owner;
      this.start = start;
      this.end = end;
      this.index = index;
      this.original = original;
      line = this.owner.geometry.GSNh(this.start, this.end);
      next = null;
    }
    
    internal virtual void SetNext([TxGp] SweepLineIntersector.Segment segment) {
      next = segment;
    }
    
    [System.Runtime.CompilerServices.SpecialName]
    public virtual SweepLineIntersector.Segment GetNext() {
      return next;
    }
    
    [System.Runtime.CompilerServices.SpecialName]
    public virtual object GetStart() {
      return start;
    }
    
    [System.Runtime.CompilerServices.SpecialName]
    public virtual object GetEnd() {
      return end;
    }
    
    public virtual bool HasNext() {
      return next != null;
    }
    
    internal virtual void SetCell([GxGX] zxVN listCell) {
      cell = listCell;
    }
    
    [GxGX]
    public override string ToString() {
      return start + " " + end;
    }
    
    [System.Runtime.CompilerServices.SpecialName]
    public virtual bool IsForward() {
      // True when CreateEvents did not swap the endpoints.
      return start.Equals(original.a());
    }
    
    internal virtual int GetIndex() {
      return index;
    }
  }
  
  public class SweepEvent {
    [GxGX]    public QcsB Starting;
    [GxGX]    public QcsB Ending;
    [GxGX]    internal nEem point;
    
    public SweepEvent([GxGX] nEem eventPoint) {
      point = eventPoint;
      Starting = new QcsB();
      Ending = new QcsB();
    }
    
    [System.Runtime.CompilerServices.SpecialName]
    public virtual object GetPoint() {
      return point;
    }
    
    [GxGX]    public override string ToString() {
      return point.ToString();
    }
    
  }
  
  /// <summary>
  /// Holds the sweep status as a list of cells, each holding the head of a chain of collinear
  /// segments.
  /// </summary>
  private class SweepStatus {
    [GxGX]    private AcB3 cells;
    [GxGX]    private SweepLineIntersector.SweepOrder order;
    private readonly SweepLineIntersector owner;
    
    /// <summary>
    /// Walks every cell and fills passing with all chains whose line gives LSNu side 0 at point.
    /// neighbours[0] becomes the segment of the last cell with positive side, and neighbours[1]
    /// that of the first cell with negative side.
    /// </summary>
    internal virtual void Collect([GxGX] nEem point, [GxGX] QcsB passing, [GxGX] SweepLineIntersector.Segment[] neighbours) {
      passing.Clear();
      zxVN cell = cells.icBD;
      zxVN upper = null;
      zxVN lower = null;
      bool lowerFound = false;
      while (cell != null) {
        SweepLineIntersector.Segment segment =         (SweepLineIntersector.Segment) cells.KcBr(cell);
        int side = owner.geometry.LSNu(segment.line, point);
        if (side > 0) {
          upper = cell;
        }
        
        if (side == 0) {
          // The list must run positive, then zero, then negative; a zero after a negative means
          // the order is broken.
          if (lowerFound) {
            throw new       Exception("YStruct not correct on get !");
          }
          
          for (; segment != null; segment = segment.next) {
            passing.Add(segment);
          }
          
        }
        
        if (side < 0) {
          if (! lowerFound) {
            lower = cell;
          }
          
          lowerFound = true;
        }
        
        cell = cells.bcBL(cell);
      }
      
      neighbours[0] = (SweepLineIntersector.Segment) cells.KcBr(upper);
      neighbours[1] = (SweepLineIntersector.Segment) cells.KcBr(lower);
    }
    
    /// <summary>
    /// SweepOrder is set to the insertion point, which starts the new segment, and each cell's head
    /// is compared against it.
    /// </summary>
    internal virtual void Insert([GxGX] nEem point, [GxGX] SweepLineIntersector.Segment segment) {
      zxVN cell = cells.icBD;
      order.SetPoint(point);
      while (cell != null) {
        SweepLineIntersector.Segment current =           (SweepLineIntersector.Segment) cells.KcBr(cell);
        int comparison = order.Compare(segment, current);
        if (comparison < 0) {
          cell = cells.bcBL(cell);
          continue;
        }
        
        // Ranks ahead of this cell, so a new cell is made with scBB at this position.
        if (comparison > 0) {
          zxVN inserted = cells.scBB(segment, cell);
          segment.SetCell(inserted);
          return ;
        }
        
        // Comparison 0 means the same line, so the segment joins this cell's chain at its index
        // position.
        SweepLineIntersector.Segment previous = null;
        while (current != null && current.GetIndex() < segment.GetIndex()) {
          previous = current;
          current = current.next;
        }
        
        // Smallest index: it becomes the head stored in the cell and links to the old head.
        if (previous == null) {
          current = (SweepLineIntersector.Segment)             cells.KcBr(cell);
          segment.SetNext(current);
          cells.hcBo(cell, segment);
        } else {
          segment.SetNext(previous.next);
          previous.SetNext(segment);
        }
        
        segment.SetCell(cell);
        return ;
      }
      
      // Ranked behind every cell, so it gets a new cell via rcBG.
      zxVN last = cells.rcBG(segment, null);
      segment.SetCell(last);
    }
    
    /// <summary>
    /// A non-head segment is unlinked from its chain, and a head with a successor hands the cell to
    /// it. Only a lone head deletes the cell.
    /// </summary>
    internal virtual void Remove([GxGX] SweepLineIntersector.Segment segment) {
      SweepLineIntersector.Segment head = (SweepLineIntersector.Segment)       cells.KcBr(segment.cell);
      if ((object) head == (object) segment) {
        if (segment.next != null) {
          cells.hcBo(segment.cell, segment.next);
          return ;
        }
        
      } else {
        while ((object) head.next != (object) segment)           head = head.next;
        head.next = segment.next;
        return ;
      }
      
      cells.ucB9(head.cell);
    }
    
    /// <summary>
    /// Collects the cells whose line contains point, which must be contiguous, and reverses them,
    /// since segments crossing here swap order past the point.
    /// </summary>
    internal virtual void Reorder([GxGX] nEem point) {
      QcsB through = new QcsB();
      zxVN cell = cells.icBD;
      zxVN lastThrough = null;
      bool passed = false;
      while (cell != null) {
        SweepLineIntersector.Segment segment = (SweepLineIntersector.Segment)         cells.KcBr(cell);
        if (segment.line.a(point)) {
          if (passed) {
            throw new       Exception("YStruct not correct on swap !");
          }
          
          lastThrough = cell;
          through.Add(segment);
        } else if (lastThrough != null) {
          passed = true;
        }
        
        cell = cells.bcBL(cell);
      }
      
      Reverse(through);
    }
    
    /// <summary>
    /// Example: cells holding A,B,C receive C,B,A. The loop checks that the cells still hold the
    /// list in its original order, and updates cell on every chained segment.
    /// </summary>
    internal virtual void Reverse([GxGX] QcsB segments) {
      if (segments.Count == 0) {
        return ;
      }
      
      zxVN cell = cells.icBD;
      object first = segments[0];
      while (cells.KcBr(cell) != first)         cell = cells.bcBL(cell);
      int i = segments.Count - 1;
      while (i >= 0) {
        if (! cells.KcBr(cell).Equals(segments[segments.Count - 1 - i])) {
          throw new           Exception("Cannot swap segments");
        }
        
        SweepLineIntersector.Segment segment =         (SweepLineIntersector.Segment) segments[i];
        cells.hcBo(cell, segment);
        do {
          segment.SetCell(cell);
          segment = segment.next;
        } while (segment != null);
        cell = cells.bcBL(cell);
        i--;
      }
      
    }
    
    /// <summary>
    /// Returns the segment of the next cell, or null at the end of the list.
    /// </summary>
    internal virtual SweepLineIntersector.Segment Successor([GxGX] SweepLineIntersector.Segment segment) {
      zxVN cell = cells.bcBL(segment.cell);
      return (cell == null)         ? null : (SweepLineIntersector.Segment) cells.KcBr(cell);
    }
    
    internal virtual SweepLineIntersector.Segment Predecessor([GxGX] SweepLineIntersector.Segment segment) {
      zxVN cell = cells.pcBy(segment.cell);
      return (cell == null)         ? null : (SweepLineIntersector.Segment) cells.KcBr(cell);
    }
    
    public SweepStatus(SweepLineIntersector owner) {
      this.owner = owner;
      cells = new AcB3();
      order = new SweepLineIntersector.SweepOrder(this.owner);
    }
  }
  
  /// <summary>
  /// Ranks a segment against a cell head by the side of the sweep point relative to the head's
  /// line. Lines through the point are ordered by ReverseSegmentOrder.
  /// </summary>
  internal class SweepOrder : IComparer<object>, jPfs.APdE {
    [GxGX]    internal nEem point;
    [GxGX]    internal IComparer<object> tieBreaker;
    private readonly SweepLineIntersector owner;
    
    internal SweepOrder(SweepLineIntersector owner) {
      this.owner = owner;
      tieBreaker = new SweepLineIntersector.ReverseSegmentOrder(this.owner);
    }
    
    internal virtual void SetPoint([GxGX] nEem sweepPoint) {
      point = sweepPoint;
    }
    
    public virtual int Compare([GxGX] object o1, [GxGX] object o2) {
      SweepLineIntersector.Segment first = (SweepLineIntersector.Segment) o1;
      SweepLineIntersector.Segment second = (SweepLineIntersector.Segment) o2;
      // The first segment is not used here; the point is assumed to lie on it, as in Insert.
      int side = owner.geometry.CSNF(second.start, second.end, point);
      return (side != 0)       ? - side : tieBreaker.Compare(first, second);
    }
    
  }
  
  /// <summary>
  /// Sorts graph edges by their Segment's line in reversed line order, then by index through jPfs.a
  /// with the arguments swapped.
  /// </summary>
  internal class EdgeOrder : IComparer<object>, jPfs.APdE {
    [GxGX]    private oc6f edgeSegments;
    [GxGX]    private SweepLineIntersector.ReverseSegmentOrder segmentOrder;
    private readonly SweepLineIntersector owner;
    
    public EdgeOrder(SweepLineIntersector owner, [GxGX] oc6f segmentMap) {
      this.owner = owner;
      edgeSegments = segmentMap;
      segmentOrder = new SweepLineIntersector.ReverseSegmentOrder(this.owner);
    }
    
    public virtual int Compare([GxGX] object o1, [GxGX] object o2) {
      if (o1 == o2)       return 0;
      int result = segmentOrder.Compare(edgeSegments.TSZU(o1), edgeSegments.TSZU(o2));
      if (result != 0) {
        return result;
      }
      
      SweepLineIntersector.Segment first =       (SweepLineIntersector.Segment) edgeSegments.TSZU(o1);
      return jPfs.a(((SweepLineIntersector.Segment) edgeSegments.TSZU(o2)).GetIndex(),       first.GetIndex());
    }
    
  }
  
  /// <summary>
  /// Orders segments by their lines using the kernel's e2 comparer, and the same object always
  /// compares equal.
  /// </summary>
  internal class SegmentOrder : IComparer<object>, jPfs.APdE {
    [GxGX]    internal IComparer<object> comparer;
    private readonly SweepLineIntersector owner;
    
    public virtual int Compare([GxGX] object o1, [GxGX] object o2) {
      if (o1 == o2)       return 0;
      SweepLineIntersector.Segment first = (SweepLineIntersector.Segment) o1;
      SweepLineIntersector.Segment second = (SweepLineIntersector.Segment) o2;
      return comparer.Compare(first.line, second.line);
    }
    
    public SegmentOrder(SweepLineIntersector owner) {
      this.owner = owner;
      comparer = this.owner.geometry.e2();
    }
  }
  
  /// <summary>
  /// Same as SegmentOrder with the arguments swapped, reversing the line order.
  /// </summary>
  internal class ReverseSegmentOrder : IComparer<object>, jPfs.APdE {
    [GxGX]    internal IComparer<object> comparer;
    private readonly SweepLineIntersector owner;
    
    public virtual int Compare([GxGX] object o1, [GxGX] object o2) {
      if (o1 == o2)       return 0;
      SweepLineIntersector.Segment first = (SweepLineIntersector.Segment) o1;
      SweepLineIntersector.Segment second = (SweepLineIntersector.Segment) o2;
      return comparer.Compare(second.line, first.line);
    }
    
    public ReverseSegmentOrder(SweepLineIntersector owner) {
      this.owner = owner;
      comparer = this.owner.geometry.e2();
    }
    
  }
  public interface IEventListener {
    void OnEvent([GxGX] SweepLineIntersector.SweepEvent sweepEvent);
}
  public interface IIntersectionListener {
    void OnIntersection([GxGX] object first, [GxGX] object second);
}
}
}
