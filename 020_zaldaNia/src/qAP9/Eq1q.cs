/*
 * Gives each registered item a coordinate (Mqm6) so that items whose intervals overlap are stacked
 * apart on an upper and a lower skyline of Segment cells. Items, groups and ordering constraints
 * are registered first. NjeW then folds each group into one entry, splits the intervals into
 * overlapping components, orders each component through a ranked constraint graph and seeds both
 * frontiers. LjN3 and v run NjeW and then place each component's leading entries on upperFrontier
 * and the rest, mirrored, on lowerFrontier; rj5e, Sj52 and dj5b read the components of an earlier
 * NjeW. Query methods then read positions and frontier heights.
 */
using System;
using System.Collections.Generic;
using zaldaNia.Algorithms;

namespace qAP9
{
 internal class Eq1q
 {
  /// <summary>
  /// Polled by CanContinue; once its nYq9() is true, NjeW stops adding pairwise edges by zeroing
  /// the size and edge limits.
  /// </summary>
  private readonly khli canceller;
  /// <summary>
  /// Maps a registered object, or a group's qqOh set, to its oqm3 entry; registering the same
  /// object again replaces the map value, while layoutNodeList keeps both entries.
  /// </summary>
  private IDictionary<object, object> layoutNodes;
  /// <summary>
  /// Entries in registration order, with combined group entries appended by CreateGroupNodes; NjeW
  /// sweeps this list, not layoutNodes.
  /// </summary>
  private IList<object> layoutNodeList;
  /// <summary>
  /// Largest value produced by any placement, -1 after Vjew; x() reports whether it is above zero.
  /// </summary>
  private double maxPosition;
  /// <summary>
  /// Used as both the node gap and the route gap by the a overloads that take neither.
  /// </summary>
  private double defaultGap;
  /// <summary>
  /// Maps a group key to the qqOh set holding its members' entries; the set itself later keys the
  /// group's combined entry in layoutNodes.
  /// </summary>
  private IDictionary<object, object> groups;
  /// <summary>
  /// The same sets in creation order; CreateGroupNodes walks it backwards.
  /// </summary>
  private IList<object> groupList;
  /// <summary>
  /// Maps a group member's object to its set, so Lookup can fall back from a member to its group's
  /// combined entry.
  /// </summary>
  private IDictionary<object, object> groupOfNode;
  /// <summary>
  /// Objects registered directly, plus the members of groups once CreateGroupNodes has run; c(node)
  /// tests it.
  /// </summary>
  private ISet<object> placedObjects;
  /// <summary>
  /// vqjC markers added through a(vqjC); when any exist, NjeW adds head and tail anchor nodes to
  /// each component graph.
  /// </summary>
  private ISet<object> markedItems;
  /// <summary>
  /// Optional profiles that replace the flat seeds of the two frontiers in InitFrontiers;
  /// ResolveUnplaced and i(offset) may also call into them.
  /// </summary>
  private zh1E lowerBoundary;
  private zh1E upperBoundary;
  /// <summary>
  /// Returned by e(node) when the entry's position is NaN, that is, never placed or dropped as too
  /// small.
  /// </summary>
  private double defaultPosition;
  /// <summary>
  /// Largest excess of a placed position over its entry's fqmc, also raised by the spread and gap
  /// checks; Vjew resets it to 0.
  /// </summary>
  private double overflow;
  /// <summary>
  /// Gap carried by the seed segments that InitFrontiers builds.
  /// </summary>
  private double boundaryGap;
  /// <summary>
  /// Ordering constraints stored as object[]{first, second, weight}; either end may be a group set.
  /// </summary>
  private Lqf3 constraints;
  private readonly Hqjg grid;
  /// <summary>
  /// First of the two orderings applied to each finished component; positionComparer is applied
  /// after it.
  /// </summary>
  private readonly IComparer<object> typeComparer;
  /// <summary>
  /// One oqm3[] per component, in the order the sweep closed them; null after Vjew until NjeW runs
  /// again.
  /// </summary>
  private IList<object> components;
  /// <summary>
  /// Skylines of Segment cells in nondecreasing X, which Validate enforces; lowerFrontier stores
  /// its heights negated, so the same stacking code works on both sides.
  /// </summary>
  private qqOh lowerFrontier;
  private qqOh upperFrontier;
  /// <summary>
  /// Smallest interval start and largest interval end over all entries; they bound the flat seed
  /// segments.
  /// </summary>
  private double minCoordinate;
  private double maxCoordinate;
  /// <summary>
  /// Set only by LjN3; CanContinue measures elapsed time from it.
  /// </summary>
  private long startTime;
  /// <summary>
  /// Height of the flat upper seed, and negated for the lower seed lowerBase; with the defaults
  /// both seeds start at double.MinValue.
  /// </summary>
  private double upperBase = double.MinValue;
  private double lowerBase = double.MaxValue;
  /// <summary>
  /// Skip on both sides used by the shortest registration overloads.
  /// </summary>
  private double defaultSkip = 10;
  /// <summary>
  /// When true, Place leaves entries shorter than smallNodeThreshold unplaced, with Mqm6 NaN.
  /// </summary>
  private bool ignoreSmallNodes = true;
  /// <summary>
  /// Distance within which PlaceStraight still treats a neighbouring segment as touching the
  /// entry's end.
  /// </summary>
  private double tolerance = 1;
  private double smallNodeThreshold = 0.1;
  /// <summary>
  /// Components with at most this many entries get the helper conflict graph used for the
  /// fractional rank offsets.
  /// </summary>
  private int maxExactComponentSize = 20;
  /// <summary>
  /// Passed to the ranking call and compared with elapsed time in CanContinue; long.MaxValue turns
  /// the elapsed-time check off.
  /// </summary>
  private long timeLimit = 100;
  /// <summary>
  /// A helper graph growing past this edge count is dropped, and its offsets are applied only below
  /// it.
  /// </summary>
  private int maxHelperEdges = 100;
  /// <summary>
  /// Cap on the edges added per component from constraints and CompareNodes; once reached, the
  /// pairwise loop adds no more CompareNodes edges.
  /// </summary>
  private int maxConstraintEdges = 500;
  private static readonly double Sqrt2 = Math.Sqrt(2);

  /// <summary>
  /// Only the grid and the canceller come from the caller; every collection starts empty.
  /// </summary>
  public Eq1q(Hqjg g, khli q)
  {
   groups = new Bqwq();
   groupList = new Lqf3();
   groupOfNode = new Bqwq();
   placedObjects = new oqwb();
   markedItems = new oqwb();
   constraints = new Lqf3();
   typeComparer = new TypeComparer();
   grid = g;
   canceller = q;
   layoutNodes = new Bqwq(11);
   layoutNodeList = new Lqf3(62);
  }

  public virtual double f()
  {
   return upperBase;
  }

  /// <summary>
  /// Sets the height of the flat upper seed; it takes effect when InitFrontiers next runs inside
  /// NjeW.
  /// </summary>
  public virtual void c(double value)
  {
   upperBase = value;
  }

  /// <summary>
  /// Drops all registrations, groups, markers and constraints so the instance can be refilled;
  /// settings, boundaries and the last frontiers stay, and components is null until the next NjeW.
  /// </summary>
  public virtual void Vjew()
  {
   overflow = 0.0;
   placedObjects.Clear();
   groupOfNode.Clear();
   groupList.Clear();
   markedItems.Clear();
   groups.Clear();
   layoutNodes.Clear();
   constraints.Clear();
   layoutNodeList.Clear();
   boundaryGap = 0.0;
   maxPosition = -1.0;
   components = null;
  }

  public virtual double h()
  {
   return defaultPosition;
  }

  public virtual void d(double value)
  {
   defaultPosition = value;
  }

  public virtual double i()
  {
   return boundaryGap;
  }

  public virtual void e(double value)
  {
   boundaryGap = value;
  }

  public virtual zh1E j()
  {
   return lowerBoundary;
  }

  public virtual void a(zh1E value)
  {
   lowerBoundary = value;
  }

  public virtual zh1E k()
  {
   return upperBoundary;
  }

  public virtual void b(zh1E value)
  {
   upperBoundary = value;
  }

  /// <summary>
  /// Registers a zero-width entry with defaultSkip on both sides and no separate inner range; low
  /// and high may come in either order.
  /// </summary>
  public virtual void a(object node, double low, bool lowFlag, double high, bool highFlag)
  {
   this.a(node, 0, defaultSkip, low, lowFlag, high, highFlag);
  }

  /// <summary>
  /// Markers listed here get anchor edges in NjeW; a marker entry that is not listed gets none.
  /// </summary>
  public virtual void a(vqjC marker)
  {
   markedItems.Add(marker);
  }

  public virtual void a(object node, double low, bool lowFlag, double high, bool highFlag, bool useOutside, double outsideWidth)
  {
   this.a(node, 0, defaultSkip, low, lowFlag, high, highFlag, useOutside, outsideWidth);
  }

  /// <summary>
  /// Returns only direct entries or a combined group entry keyed by its set; Lookup adds the
  /// fallback from a member to its group.
  /// </summary>
  public virtual oqm3 b(object node)
  {
   return (oqm3)layoutNodes[node];
  }

  public virtual IIterator l()
  {
   return mqf8.c<object>(layoutNodes.Values);
  }

  public virtual oqm3 a(object node, double width, double skip, double low, bool lowFlag, double high, bool highFlag)
  {
   return this.a(node, width, skip, skip, low, lowFlag, high, highFlag);
  }

  public virtual oqm3 a(object node, double width, double skipLeft, double skipRight, double low, bool lowFlag, double high, bool highFlag)
  {
   return this.a(node, width, skipLeft, skipRight, low, lowFlag, high, highFlag, false, 0);
  }

  public virtual oqm3 a(object node, double width, double skip, double low, bool lowFlag, double high, bool highFlag, bool useOutside, double outsideWidth)
  {
   return this.a(node, width, skip, skip, low, lowFlag, high, highFlag, useOutside, outsideWidth);
  }

  public virtual oqm3 a(object node, double width, double skipLeft, double skipRight, double low, bool lowFlag, double high, bool highFlag, bool useOutside, double outsideWidth)
  {
   return this.a(node, width, skipLeft, skipRight, defaultGap, defaultGap, low, lowFlag, high, highFlag, useOutside, outsideWidth);
  }

  public virtual oqm3 a(object node, double width, double skipLeft, double skipRight, double nodeGap, double routeGap, double low, bool lowFlag, double high, bool highFlag, bool useOutside, double outsideWidth)
  {
   return this.a(node, width, skipLeft, skipRight, nodeGap, routeGap, low, low, lowFlag, high, high, highFlag, useOutside, outsideWidth);
  }

  /// <summary>
  /// Every shorter overload ends here. When low &gt; high, the two ends swap together with their
  /// inner values and flags, so lqm9 is always the smaller coordinate; e.g. low 30 flagged and high
  /// 10 unflagged give lqm9 10, XqmU 30 and type 1, the flag following the end at 30. The entry
  /// replaces any earlier one for node in layoutNodes but is appended again to layoutNodeList.
  /// </summary>
  public virtual oqm3 a(object node, double width, double skipLeft, double skipRight, double nodeGap, double routeGap, double low, double innerLow, bool lowFlag, double high, double innerHigh, bool highFlag, bool useOutside, double outsideWidth)
  {
   oqm3 r;
   if (low > high)
   {
    r = oqm3.a(node, width, high, innerHigh, highFlag, low, innerLow, lowFlag, double.MinValue, double.MaxValue, skipLeft, skipRight, nodeGap, routeGap, useOutside, outsideWidth);
   }
   else
   {
    r = oqm3.a(node, width, low, innerLow, lowFlag, high, innerHigh, highFlag, double.MinValue, double.MaxValue, skipLeft, skipRight, nodeGap, routeGap, useOutside, outsideWidth);
   }
   layoutNodes[node] = r;
   layoutNodeList.Add(r);
   placedObjects.Add(node);
   return r;
  }

  public virtual oqm3 a(object node, object group, double low, bool lowFlag, double high, bool highFlag)
  {
   return this.a(node, group, 0, defaultSkip, low, lowFlag, high, highFlag);
  }

  public virtual oqm3 a(object node, object group, double width, double skip, double low, bool lowFlag, double high, bool highFlag)
  {
   return this.a(node, group, width, skip, low, lowFlag, high, highFlag, false, 0);
  }

  /// <summary>
  /// Group members do not enter layoutNodes or layoutNodeList; they only join their group's set,
  /// created on its first member, which NjeW folds into one combined entry.
  /// </summary>
  public virtual oqm3 a(object node, object group, double width, double skip, double low, bool lowFlag, double high, bool highFlag, bool useOutside, double outsideWidth)
  {
   qqOh set = (qqOh)groups[group];
   if (set == null)
   {
    set = new qqOh();
    groups[group] = set;
    groupList.Add(set);
   }
   oqm3 r = oqm3.a(node, width, low, lowFlag, high, highFlag, skip, skip, useOutside, outsideWidth);
   set.Add(r);
   groupOfNode[node] = set;
   return r;
  }

  public virtual void a(object first, object second, int weight)
  {
   constraints.Add(new object[]{first, second, weight});
  }

  /// <summary>
  /// Replaces whichever end is a group key by that group's set: first is tried before second, only
  /// one end is replaced, and nothing is stored when neither is a group key.
  /// </summary>
  public virtual void b(object first, object second, int weight)
  {
   object group = groups[first];
   if (group != null)
   {
    constraints.Add(new object[]{group, second, weight});
    return;
   }
   group = groups[second];
   if (group != null)
   {
    constraints.Add(new object[]{first, group, weight});
   }
  }

  public virtual bool c(object node)
  {
   return placedObjects.Contains(node);
  }

  /// <summary>
  /// True only after CreateGroupNodes has given node's group set a combined entry in layoutNodes.
  /// </summary>
  public virtual bool d(object node)
  {
   object group = groups[node];
   return group != null && layoutNodes.ContainsKey(group);
  }

  public virtual long m()
  {
   return timeLimit;
  }

  public virtual void a(long value)
  {
   timeLimit = value;
  }

  public virtual int n()
  {
   return maxHelperEdges;
  }

  public virtual void a(int value)
  {
   maxHelperEdges = value;
  }

  public virtual int o()
  {
   return maxExactComponentSize;
  }

  public virtual void b(int value)
  {
   maxExactComponentSize = value;
  }

  public virtual int p()
  {
   return maxConstraintEdges;
  }

  public virtual void c(int value)
  {
   maxConstraintEdges = value;
  }

  /// <summary>
  /// Rebuilds components and both frontiers from the current registrations; every placement pass
  /// depends on its results.
  /// </summary>
  public virtual void NjeW()
  {
   // Groups are folded first so that their combined entries take part in the sweep like any other
   // entry.
   if (groups.Count > 0)
   {
    CreateGroupNodes();
   }
   IComparer<object> positionComparer = new PositionComparer();
   components = new Lqf3();
   oqm3[] nodes = new oqm3[layoutNodeList.Count];
   minCoordinate = double.MaxValue;
   maxCoordinate = double.MinValue;
   // Collects every entry and the overall span; minCoordinate and maxCoordinate bound the seeds
   // built by InitFrontiers.
   for (int index = layoutNodeList.Count - 1; index >= 0; --index)
   {
    oqm3 node = (oqm3)layoutNodeList[index];
    maxCoordinate = Math.Max(maxCoordinate, node.XqmU);
    minCoordinate = Math.Min(minCoordinate, node.lqm9);
    nodes[index] = node;
   }
   oqm3[] copy = new oqm3[nodes.Length];
   Array.Copy(nodes, 0, copy, 0, nodes.Length);
   // Each entry yields a start and an end event at its interval widened by zqmM and its
   // half-width; e.g. lqm9 10, XqmU 30, skips 5 and 10 and width 4 give events at -2 and 42.
   Event[] events = new Event[copy.Length * 2];
   for (int index = 0; index < copy.Length; ++index)
   {
    oqm3 node = copy[index];
    Event start = new Event();
    start.Position = node.lqm9 - node.zqmM - node.vqmv;
    start.IsStart = true;
    start.Node = node;
    events[index * 2] = start;
    Event end = new Event();
    end.Position = node.XqmU + node.zqmM + node.vqmv;
    end.IsStart = false;
    end.Node = node;
    events[index * 2 + 1] = end;
   }
   // EventComparer orders by Position alone; the sweep below reads the events in the array's order
   // after this call.
   Mqfm.a(events, new EventComparer());
   // open counts the widened intervals still open. When it returns to zero, everything collected
   // since the last zero forms one component, so entries whose widened intervals chain together by
   // overlap share a component. AqmX records each entry's index in its component.
   int open = 0;
   bool haveMarked = !mqf8.b<object>(markedItems);
   Lqf3 component = new Lqf3(copy.Length);
   for (int eventIndex = 0; eventIndex < events.Length; ++eventIndex)
   {
    Event current = events[eventIndex];
    if (current.IsStart)
    {
     open++;
     current.Node.AqmX = component.Count;
     component.Add(current.Node);
     continue;
    }
    open--;
    if (open != 0)
    {
     continue;
    }
    int size = component.Count;
    // A lone entry needs no graph; its Mqm6 stays as it is until placement.
    if (size > 1)
    {
     rAp6[] graphNodes = new rAp6[size];
     Graph graph = new Graph();
     Graph helper = new Graph();
     NqCc helperNodeInfo;
     rAp6[] helperNodes;
     // Small components also get a helper graph whose edges mark conflicting pairs; the parts that
     // jhG7.hhGk returns for it set fractional offsets at the end.
     if (size <= maxExactComponentSize)
     {
      helperNodeInfo = helper.IjbT();
      helperNodes = new rAp6[component.Count];
     }
     else
     {
      helper = null;
      helperNodeInfo = null;
      helperNodes = null;
     }
     // Anchors exist only when markers were registered. Ordinary entries get edges
     // head->entry->tail; a listed marker gets tail->marker, or marker->head when its type is 0.
     // All these edges have length 3 and weight 1.
     rAp6 headAnchor = haveMarked ? graph.tjbA() : null;
     rAp6 tailAnchor = haveMarked ? graph.tjbA() : null;
     XqXT minLengths = graph.Cjb0();
     XqXT weights = graph.Cjb0();
     NqCc nodeInfo = uhOT.chOk();
     for (int index = 0; index < size; ++index)
     {
      graphNodes[index] = graph.tjbA();
      oqm3 node = (oqm3)component[index];
      nodeInfo.Set(graphNodes[index], node);
      if (helper != null)
      {
       rAp6 helperNode = helper.tjbA();
       helperNodes[index] = helperNode;
       helperNodeInfo.Set(helperNode, node);
      }
      if (haveMarked)
      {
       if (!IsMarker(node))
       {
        MarkEdge(graph.fjbV(headAnchor, graphNodes[index]), minLengths, weights);
        MarkEdge(graph.fjbV(graphNodes[index], tailAnchor), minLengths, weights);
       }
       else if (IsMarked(node))
       {
        Edge edge = node.a() != 0 ? graph.fjbV(tailAnchor, graphNodes[index]) : graph.fjbV(graphNodes[index], headAnchor);
        MarkEdge(edge, minLengths, weights);
       }
      }
     }
     // An anchor that gained no edges, as EApx() reports 0, is removed again.
     if (haveMarked)
     {
      if (headAnchor.EApx() == 0)
      {
       graph.ejbq(headAnchor);
      }
      if (tailAnchor.EApx() == 0)
      {
       graph.ejbq(tailAnchor);
      }
     }
     // A constraint becomes an edge of length 3 only when both ends resolve through Lookup to
     // entries of this very component; the AqmX range and identity checks reject entries of other
     // components whose index happens to fall in range. Triples whose weight is not positive after
     // gqw7.b are skipped.
     int edgeCount = 0;
     IIterator constraintIterator = constraints.ri();
     while (constraintIterator.HasNext())
     {
      object[] constraint = (object[])constraintIterator.Next();
      oqm3 from = Lookup(constraint[0]);
      oqm3 to = Lookup(constraint[1]);
      if (from == null || to == null || from.AqmX < 0 || from.AqmX >= size || component[from.AqmX] != from || to.AqmX < 0 || to.AqmX >= size || component[to.AqmX] != to || gqw7.b((IConvertible)constraint[2]) <= 0)
      {
       continue;
      }
      Edge edge = graph.fjbV(graphNodes[from.AqmX], graphNodes[to.AqmX]);
      edgeCount++;
      MarkEdge(edge, minLengths, weights);
      // The helper graph records a constrained pair once, unless Djb1 already holds in either
      // direction.
      if (helper != null && !helper.Djb1(helperNodes[from.AqmX], helperNodes[to.AqmX]) && !helper.Djb1(helperNodes[to.AqmX], helperNodes[from.AqmX]))
      {
       helper.fjbV(helperNodes[from.AqmX], helperNodes[to.AqmX]);
      }
     }
     // Pairwise pass, run while a helper graph exists or the constraint-edge cap has not been met.
     if (helper != null || edgeCount < maxConstraintEdges)
     {
      for (int first = 0; first < size; ++first)
      {
       oqm3 firstNode = (oqm3)component[first];
       // When time runs out or the canceller fires, all three limits drop to 0: later pairs add no
       // CompareNodes edges, the helper is dropped on its next edge, and the limits stay at 0 for
       // later calls until set again.
       if (!CanContinue())
       {
        maxHelperEdges = 0;
        maxExactComponentSize = 0;
        maxConstraintEdges = 0;
       }
       for (int second = first + 1; second < size; ++second)
       {
        oqm3 secondNode = (oqm3)component[second];
        // The widened intervals must overlap strictly. If the intervals with half-widths are
        // apart, an edge is kept only when the two facing ends carry different flags; e.g. first
        // lying right of second, with first's low end flagged (type 0 or 2) and second's high end
        // flagged (type 0 or 1), gives no edge.
        if (helper != null && firstNode.XqmU + firstNode.zqmM + firstNode.vqmv > secondNode.lqm9 - secondNode.zqmM - secondNode.vqmv && firstNode.lqm9 - firstNode.zqmM - firstNode.vqmv < secondNode.XqmU + secondNode.zqmM + secondNode.vqmv)
        {
         bool link = true;
         if (firstNode.lqm9 - firstNode.vqmv > secondNode.XqmU + secondNode.vqmv)
         {
          if (firstNode.Bqmd == 0 || firstNode.Bqmd == 2)
          {
           if (secondNode.Bqmd == 1 || secondNode.Bqmd == 0)
           {
            link = false;
           }
          }
          else if (secondNode.Bqmd == 3 || secondNode.Bqmd == 2)
          {
           link = false;
          }
         }
         else if (secondNode.lqm9 - secondNode.vqmv > firstNode.XqmU + firstNode.vqmv)
         {
          if (firstNode.Bqmd == 0 || firstNode.Bqmd == 1)
          {
           if (secondNode.Bqmd == 2 || secondNode.Bqmd == 0)
           {
            link = false;
           }
          }
          else if (secondNode.Bqmd == 3 || secondNode.Bqmd == 1)
          {
           link = false;
          }
         }
         // Only a new pair is linked; once the edge count passes maxHelperEdges, the helper is
         // dropped for this component and no offsets are applied.
         if (link && helperNodes[first].MApN(helperNodes[second]) == null)
         {
          helper.fjbV(helperNodes[first], helperNodes[second]);
          if (helper.E > maxHelperEdges)
          {
           helper = null;
          }
         }
        }
        // CompareNodes returns a signed length: positive adds first->second, negative adds
        // second->first with the absolute value, both with weight 1; 0 adds nothing.
        if (edgeCount < maxConstraintEdges)
        {
         int order = CompareNodes(firstNode, secondNode);
         if (order != 0)
         {
          edgeCount++;
          if (order > 0)
          {
           Edge edge = graph.fjbV(graphNodes[first], graphNodes[second]);
           minLengths.SetInt(edge, order);
           weights.SetInt(edge, 1);
          }
          else
          {
           Edge edge = graph.fjbV(graphNodes[second], graphNodes[first]);
           minLengths.SetInt(edge, -order);
           weights.SetInt(edge, 1);
          }
         }
        }
       }
      }
     }
     // Source and sink are joined by a zero-length edge. Type 0 entries point to source, sink
     // points to type 3 entries, and every other entry sits between them, so along edge directions
     // the order is type 0, source, others, sink, type 3. Anchors are skipped because nodeInfo
     // holds nothing for them.
     rAp6 source = graph.tjbA();
     rAp6 sink = graph.tjbA();
     Edge spine = graph.fjbV(source, sink);
     minLengths.SetInt(spine, 0);
     for (gqJh cursor = graph.Vjbm(); cursor.vj5N(); cursor.fj57())
     {
      rAp6 graphNode = cursor.qjnJ;
      if (graphNode == source || graphNode == sink)
      {
       continue;
      }
      oqm3 node = (oqm3)nodeInfo.Get(graphNode);
      if (node == null)
      {
       continue;
      }
      if (node.a() == 0)
      {
       Edge edge = graph.fjbV(graphNode, source);
       minLengths.SetInt(edge, 0);
      }
      else if (node.a() == 3)
      {
       Edge edge = graph.fjbV(sink, graphNode);
       minLengths.SetInt(edge, 0);
      }
      else
      {
       Edge toNode = graph.fjbV(source, graphNode);
       minLengths.SetInt(toNode, 0);
       Edge toSink = graph.fjbV(graphNode, sink);
       minLengths.SetInt(toSink, 0);
      }
     }
     int[] levelCounts = new int[4];
     Phhn cycle;
     // Loops while Hhh3 returns a cycle on which kqOp() is false. The shortest edge of each cycle,
     // starting from Vhha and keeping the first found on ties, is moved to end at a new split
     // node, and its old target also gets an edge to split with the negated length; levelCounts
     // tallies the broken lengths.
     while (!(cycle = Hhhj.Hhh3(graph, true)).kqOp())
     {
      Edge weakest = cycle.Vhha();
      int weakestLength = minLengths.GetInt(weakest);
      for (fqJR edges = cycle.thhs(); edges.vj5N(); edges.fj57())
      {
       Edge edge = edges.SjnK;
       int length = minLengths.GetInt(edge);
       if (length < weakestLength)
       {
        weakestLength = length;
        weakest = edge;
       }
      }
      rAp6 split = graph.tjbA();
      Edge replacement = graph.fjbV(weakest.Target, split);
      minLengths.SetInt(replacement, -weakestLength);
      levelCounts[weakestLength]++;
      graph.xjbG(weakest, weakest.Source, split);
     }
     // factors[k] = levelCounts[k] * factors[k-1] + 1; e.g. counts 2, 1 and 1 at lengths 1, 2 and
     // 3 give factors 1, 3, 4 and 5.
     int[] factors = new int[4];
     factors[0] = 1;
     for (int level = 1; level <= 3; ++level)
     {
      factors[level] = levelCounts[level] * factors[level - 1] + 1;
     }
     // Only the replacement edges get a length, the factor of the broken length. Every other edge
     // keeps 0 in the array passed to the ranking; the constraint lengths stay in minLengths.
     NqCc ranks = uhOT.lhOB(new int[graph.yAmf()]);
     XqXT lengths = uhOT.KhOi(new int[graph.vAmy()]);
     for (fqJR edges = graph.Cjbp(); edges.vj5N(); edges.fj57())
     {
      Edge edge = edges.SjnK;
      int length = minLengths.GetInt(edge);
      if (length < 0)
      {
       lengths.SetInt(edge, factors[-length]);
      }
     }
     // Ranks every node of the graph, bounded by timeLimit.
     ohYl.JhYh(graph, ranks, lengths, weights, timeLimit);
     // The rank becomes the entry's provisional position; type 0 moves down and type 3 up by 0.25,
     // so they fall just before or after entries of equal rank.
     for (int index = 0; index < graphNodes.Length; ++index)
     {
      oqm3 node = (oqm3)component[index];
      node.Mqm6 = ranks.GetInt(graphNodes[index]);
      if (node.Bqmd == 0)
      {
       node.Mqm6 -= 0.25;
      }
      else if (node.Bqmd == 3)
      {
       node.Mqm6 += 0.25;
      }
     }
     // Part p adds p * 0.2 / parts.Length; e.g. 4 parts add 0, 0.05, 0.10 and 0.15, all below the
     // 0.25 type shift.
     if (helper != null && helper.E < maxHelperEdges)
     {
      Cqsf[] parts = jhG7.hhGk(helper);
      double step = 0.2 / parts.Length;
      for (int part = 0; part < parts.Length; ++part)
      {
       for (gqJh cursor = parts[part].iqsw(); cursor.vj5N(); cursor.fj57())
       {
        ((oqm3)helperNodeInfo.Get(cursor.qjnJ)).Mqm6 += step * part;
       }
      }
     }
    }
    // The component is copied out and the list cleared for the next one. The array goes to Mqfm.a
    // with typeComparer and then with positionComparer, and the placement methods walk this final
    // order from both ends.
    oqm3[] sorted = (oqm3[])component.ru(new oqm3[component.Count]);
    component.Clear();
    Mqfm.a(sorted, typeComparer);
    Mqfm.a(sorted, positionComparer);
    components.Add(sorted);
   }
   // The frontiers are rebuilt last because they need the span gathered above.
   InitFrontiers();
  }

  /// <summary>
  /// Anchor and constraint edges share length 3, the largest magnitude CompareNodes returns.
  /// </summary>
  private static void MarkEdge(Edge edge, XqXT minLengths, XqXT weights)
  {
   minLengths.SetInt(edge, 3);
   weights.SetInt(edge, 1);
  }

  private bool IsMarker(oqm3 node)
  {
   return node.pqm0 is vqjC;
  }

  private bool IsMarked(oqm3 node)
  {
   return markedItems.Contains(node.pqm0);
  }

  /// <summary>
  /// False once the canceller reports nYq9(); otherwise always true when timeLimit is
  /// long.MaxValue, and else true while timeLimit exceeds gqw7.d() - startTime.
  /// </summary>
  private bool CanContinue()
  {
   if (canceller != null && canceller.nYq9())
   {
    return false;
   }
   if (timeLimit == long.MaxValue)
   {
    return true;
   }
   return timeLimit > gqw7.d() - startTime;
  }

  /// <summary>
  /// Returns a signed edge length in -3..3 for two entries of one component: positive means an edge
  /// first-&gt;second, negative the reverse, 0 none. Entries whose intervals, widened by zqmM, do
  /// not overlap get 0.
  /// </summary>
  private int CompareNodes(oqm3 first, oqm3 second)
  {
   if (first.XqmU + first.zqmM < second.lqm9 - second.zqmM)
   {
    return 0;
   }
   if (first.lqm9 - first.zqmM > second.XqmU + second.zqmM)
   {
    return 0;
   }
   // For different types, a type 0 entry always becomes the edge's source and a type 3 entry its
   // target, with length 3. A mix of types 1 and 2 is decided by whether the inner starts (nqmF)
   // and inner ends (hqmT) lie within IsClose distance.
   if (second.a() != first.a())
   {
    if (second.a() == 0)
    {
     return -3;
    }
    if (first.a() == 0)
    {
     return 3;
    }
    if (second.a() == 3)
    {
     return 3;
    }
    if (first.a() == 3)
    {
     return -3;
    }
    bool nearLow = IsClose(first.nqmF, first.zqmM, second.nqmF, second.zqmM);
    bool nearHigh = IsClose(first.hqmT, first.zqmM, second.hqmT, second.zqmM);
    // First of type 2: near starts with far ends give 2, and near ends alone give -2. When both
    // are near, the distances are compared; e.g. a start distance of 1 and an end distance of 3
    // give 1.
    if (first.a() == 2)
    {
     if (nearLow)
     {
      if (!nearHigh)
      {
       return 2;
      }
      double lowDistance = Math.Abs(first.nqmF - second.nqmF);
      double highDistance = Math.Abs(first.hqmT - second.hqmT);
      if (lowDistance == highDistance)
      {
       return 0;
      }
      return lowDistance > highDistance ? -1 : 1;
     }
     return nearHigh ? -2 : 0;
    }
    // First of type 1 mirrors the signs of the branch above.
    if (nearLow)
    {
     if (!nearHigh)
     {
      return -2;
     }
     double lowDistance = Math.Abs(first.nqmF - second.nqmF);
     double highDistance = Math.Abs(first.hqmT - second.hqmT);
     if (lowDistance == highDistance)
     {
      return 0;
     }
     return lowDistance > highDistance ? 1 : -1;
    }
    return nearHigh ? 2 : 0;
   }
   // For the same type, inner ranges decide. For types 1 and 2, equal starts or ends are settled
   // by the other end, nesting by IsClose, and a plain shift gives ±2; e.g. type 1 with equal nqmF
   // and first.hqmT 20 against 15 returns -1.
   switch (second.a())
   {
    case 1:
     if (first.nqmF == second.nqmF)
     {
      if (first.hqmT > second.hqmT)
      {
       return -1;
      }
      return first.hqmT < second.hqmT ? 1 : 0;
     }
     if (first.hqmT == second.hqmT)
     {
      if (first.nqmF > second.nqmF)
      {
       return -1;
      }
      return first.nqmF < second.nqmF ? 1 : 0;
     }
     if (first.nqmF < second.nqmF && first.hqmT > second.hqmT)
     {
      bool nearLow = IsClose(first.nqmF, first.zqmM, second.nqmF, second.zqmM);
      bool nearHigh = IsClose(first.hqmT, first.zqmM, second.hqmT, second.zqmM);
      if (nearLow)
      {
       return nearHigh ? 0 : 1;
      }
      return nearHigh ? -1 : 0;
     }
     if (second.nqmF < first.nqmF && second.hqmT > first.hqmT)
     {
      bool nearLow = IsClose(first.nqmF, first.zqmM, second.nqmF, second.zqmM);
      bool nearHigh = IsClose(first.hqmT, first.zqmM, second.hqmT, second.zqmM);
      if (nearLow)
      {
       return nearHigh ? 0 : -1;
      }
      return nearHigh ? 1 : 0;
     }
     if (first.nqmF < second.nqmF && first.hqmT < second.hqmT)
     {
      return 2;
     }
     if (second.nqmF < first.nqmF && second.hqmT < first.hqmT)
     {
      return -2;
     }
     return 0;
    case 2:
     if (first.nqmF == second.nqmF)
     {
      if (first.hqmT > second.hqmT)
      {
       return 1;
      }
      return first.hqmT < second.hqmT ? -1 : 0;
     }
     if (first.hqmT == second.hqmT)
     {
      if (first.nqmF > second.nqmF)
      {
       return 1;
      }
      return first.nqmF < second.nqmF ? -1 : 0;
     }
     if (first.nqmF < second.nqmF && first.hqmT > second.hqmT)
     {
      bool nearLow = IsClose(first.nqmF, first.zqmM, second.nqmF, second.zqmM);
      bool nearHigh = IsClose(first.hqmT, first.zqmM, second.hqmT, second.zqmM);
      if (nearLow)
      {
       return nearHigh ? 0 : -1;
      }
      return nearHigh ? 1 : 0;
     }
     if (second.nqmF < first.nqmF && second.hqmT > first.hqmT)
     {
      bool nearLow = IsClose(first.nqmF, first.zqmM, second.nqmF, second.zqmM);
      bool nearHigh = IsClose(first.hqmT, first.zqmM, second.hqmT, second.zqmM);
      if (nearLow)
      {
       return nearHigh ? 0 : 1;
      }
      return nearHigh ? -1 : 0;
     }
     if (first.nqmF < second.nqmF && first.hqmT < second.hqmT)
     {
      return -2;
     }
     if (second.nqmF < first.nqmF && second.hqmT < first.hqmT)
     {
      return 2;
     }
     return 0;
    // For types 3 and 0, a marker (UqmE) and a multi-member group (dqmB) first order each other
    // with length 2, and then the inner ranges are compared.
    case 3:
     if (first.UqmE && second.dqmB)
     {
      return -2;
     }
     if (first.dqmB && second.UqmE)
     {
      return 2;
     }
     if (first.nqmF == second.nqmF)
     {
      if (first.hqmT < second.hqmT)
      {
       return -1;
      }
      return first.hqmT != second.hqmT ? 1 : 0;
     }
     if (first.hqmT == second.hqmT)
     {
      return first.nqmF > second.hqmT ? -1 : 1;
     }
     if (first.nqmF < second.nqmF)
     {
      return first.hqmT > second.hqmT ? 2 : 0;
     }
     return first.hqmT < second.hqmT ? -2 : 0;
    case 0:
    default:
     if (first.UqmE && second.dqmB)
     {
      return 2;
     }
     if (first.dqmB && second.UqmE)
     {
      return -2;
     }
     if (first.nqmF == second.nqmF)
     {
      if (first.hqmT < second.hqmT)
      {
       return 1;
      }
      if (first.hqmT == second.hqmT)
      {
       return 0;
      }
      return -1;
     }
     if (first.hqmT == second.hqmT)
     {
      return first.nqmF > second.hqmT ? 1 : -1;
     }
     if (first.nqmF < second.nqmF)
     {
      return first.hqmT > second.hqmT ? -2 : 0;
     }
     return first.hqmT < second.hqmT ? 2 : 0;
   }
  }

  /// <summary>
  /// True when two coordinates differ by less than the smaller tolerance; e.g. 10 and 13 with
  /// tolerances 5 and 4 are close, since 3 &lt; 4.
  /// </summary>
  private bool IsClose(double x0, double y0, double x1, double y1)
  {
   return Math.Abs(x0 - x1) < Math.Min(y0, y1);
  }

  /// <summary>
  /// Seeds both frontiers for a new placement run. Without a boundary, each side gets two flat
  /// segments at minCoordinate and maxCoordinate: the lower side uses -lowerBase with valley false,
  /// the upper side upperBase with valley true.
  /// </summary>
  private void InitFrontiers()
  {
   lowerFrontier = new qqOh();
   if (lowerBoundary == null)
   {
    // The five-argument Segment form is (x, y, radius, gap, valley), so the 0 here is the radius
    // and boundaryGap the gap.
    lowerFrontier.bqOR(new Segment(minCoordinate, -lowerBase, 0, boundaryGap, false));
    lowerFrontier.XqOG(new Segment(maxCoordinate, -lowerBase, 0, boundaryGap, false));
   }
   else
   {
    // With a boundary, a flat seed covers the span before its first cell, and each cell adds a
    // segment with its X, slope and value. Lower-side values and slopes are negated to match
    // lowerFrontier's stored sign, and the side's sentinel value falls back to the base height.
    zh1E.th1J first = lowerBoundary.AYvl();
    if (lowerBoundary.QY3G(first) > minCoordinate)
    {
     lowerFrontier.bqOR(new Segment(minCoordinate, -lowerBase, 0, boundaryGap, false));
    }
    for (zh1E.th1J cell = lowerBoundary.AYvl(); cell != null; cell = lowerBoundary.fj57(cell))
    {
     double x = lowerBoundary.QY3G(cell);
     double slope = -lowerBoundary.aYvV(cell);
     double value = lowerBoundary.pYvA(cell);
     double y = value == double.MaxValue ? -lowerBase : -value;
     lowerFrontier.XqOG(new Segment(x, y, slope, 0, boundaryGap, false));
    }
    // A trailing flat seed covers the rest of the span when the boundary ends early; otherwise one
    // is added at the last cell's DY3P when that is finite.
    zh1E.th1J last = lowerBoundary.MYvh();
    if (lowerBoundary.QY3G(last) < maxCoordinate)
    {
     lowerFrontier.XqOG(new Segment(maxCoordinate, -lowerBase, 0, boundaryGap, false));
    }
    else if (lowerBoundary.DY3P(last) < double.MaxValue)
    {
     lowerFrontier.XqOG(new Segment(lowerBoundary.DY3P(last), -lowerBase, 0, boundaryGap, false));
    }
   }
   upperFrontier = new qqOh();
   if (upperBoundary == null)
   {
    upperFrontier.bqOR(new Segment(minCoordinate, upperBase, 0, boundaryGap, true));
    upperFrontier.XqOG(new Segment(maxCoordinate, upperBase, 0, boundaryGap, true));
    return;
   }
   zh1E.th1J head = upperBoundary.AYvl();
   if (upperBoundary.QY3G(head) > minCoordinate)
   {
    upperFrontier.bqOR(new Segment(minCoordinate, upperBase, 0, boundaryGap, true));
   }
   for (zh1E.th1J cell = upperBoundary.AYvl(); cell != null; cell = upperBoundary.fj57(cell))
   {
    double x = upperBoundary.QY3G(cell);
    double slope = upperBoundary.aYvV(cell);
    double value = upperBoundary.pYvA(cell);
    double y = value == double.MinValue ? upperBase : value;
    upperFrontier.XqOG(new Segment(x, y, slope, 0, boundaryGap, true));
   }
   // Unlike the lower side, the upper side always ends with a seed at the tail's DY3P when the
   // boundary reaches maxCoordinate.
   zh1E.th1J tail = upperBoundary.MYvh();
   if (upperBoundary.QY3G(tail) < maxCoordinate)
   {
    upperFrontier.XqOG(new Segment(maxCoordinate, upperBase, 0, boundaryGap, true));
    return;
   }
   upperFrontier.XqOG(new Segment(upperBoundary.DY3P(tail), upperBase, 0, boundaryGap, true));
  }

  /// <summary>
  /// Turns a frontier into flat segments for distance checks; null frontiers and those for which
  /// kqOp() holds come back unchanged. Each segment is flattened and given an opening and a closing
  /// Switch, and a sweep over the switches emits the tallest active segment between consecutive
  /// positions.
  /// </summary>
  private static qqOh Normalize(qqOh frontier, bool upper)
  {
   if (frontier == null || frontier.kqOp())
   {
    return frontier;
   }
   Lqf3 switches = new Lqf3();
   Segment previous = null;
   for (HhGx cell = frontier.kqOD; cell != null; cell = cell.ShGg())
   {
    Segment segment = Flatten((Segment)cell.AhGX, cell.ShGg());
    if (previous == null)
    {
     // The first segment opens Radius + Gap before its X unless X is double.MinValue. Between
     // neighbours, the taller one's span is stretched by its Radius + Gap over the lower one; e.g.
     // a drop from Y 10 to Y 4 at X 50, with previous Radius 2 and Gap 1, closes the previous
     // segment at 53.
     Switch start = new Switch(segment.X == double.MinValue ? segment.X : segment.X - (segment.Radius + segment.Gap), 0, segment);
     switches.Add(start);
    }
    else
    {
     bool lower = segment.Y < previous.Y;
     Switch close = new Switch(segment.X + (lower ? previous.Radius + previous.Gap : 0), 1, previous);
     switches.Add(close);
     Switch open = new Switch(segment.X - (lower ? 0 : segment.Radius + segment.Gap), 0, segment);
     switches.Add(open);
    }
    previous = segment;
   }
   // Eqfc.c is applied to the switches before the sweep; Switch.CompareTo looks only at Position.
   Eqfc.c(switches);
   qqOh newRoot = new qqOh();
   SweepSet active = new SweepSet();
   Segment prevNode = null;
   double begin = ((Switch)switches[0]).Position;
   IIterator iterator = switches.ri();
   while (iterator.HasNext())
   {
    Switch sw = (Switch)iterator.Next();
    // On reaching a new position, the top of the active set at the old position is emitted, unless
    // it matches the last output in Y, Gap, Radius, Valley and Margin.
    if (begin != sw.Position)
    {
     Segment newNode = active.Top(begin);
     if (newNode != null)
     {
      if (prevNode == null || prevNode.Y != newNode.Y || prevNode.Gap != newNode.Gap || prevNode.Radius != newNode.Radius || prevNode.Valley != newNode.Valley || prevNode.Margin != newNode.Margin)
      {
       newRoot.Add(newNode);
       prevNode = newNode;
      }
     }
     begin = sw.Position;
    }
    if (sw.IsOpening())
    {
     active.Add(sw.Line);
    }
    else
    {
     active.Remove(sw.Line);
    }
   }
   Segment lastNode = active.Top(begin);
   if (lastNode != null)
   {
    if (prevNode == null || prevNode.Y != lastNode.Y || prevNode.Gap != lastNode.Gap || prevNode.Radius != lastNode.Radius || prevNode.Valley != lastNode.Valley || prevNode.Margin != lastNode.Margin)
    {
     newRoot.Add(lastNode);
    }
   }
   return newRoot;
  }

  /// <summary>
  /// Replaces a rising segment by a flat one at the height it reaches where the next segment
  /// starts; e.g. X 10, Y 5 and slope 0.5 followed by X 30 give Y 15. Falling or flat segments, the
  /// last segment, and those followed by an X of double.MaxValue keep their Y.
  /// </summary>
  private static Segment Flatten(Segment start, HhGx next)
  {
   double newY;
   if (start.Slope > 0 && next != null)
   {
    Segment following = (Segment)next.AhGX;
    if (following.X != double.MaxValue)
    {
     if (start.Slope != 1)
     {
      newY = start.Y + (following.X - start.X) * start.Slope;
     }
     else
     {
      newY = start.Y + following.X - start.X;
     }
    }
    else
    {
     newY = start.Y;
    }
   }
   else
   {
    newY = start.Y;
   }
   return new Segment(start.X, newY, 0, start.Radius, start.Gap, start.Margin, start.Valley);
  }

  /// <summary>
  /// Walks both normalized frontiers together in X order and returns the largest factor * (larger
  /// Gap - distance), or 0 when nothing was compared. distance is -(lower Y + Radius) - (upper Y +
  /// Radius) at the later start, with the earlier side extended along its slope and the later side
  /// combined with its preceding segment there. A positive result means some distance fell short of
  /// its gap.
  /// </summary>
  private double ComputeSpread(double factor)
  {
   HhGx upper = Normalize(upperFrontier, true).kqOD;
   HhGx lower = Normalize(lowerFrontier, false).kqOD;
   double max = double.MinValue;
   while (upper != null && lower != null)
   {
    Segment top = (Segment)upper.AhGX;
    Segment bottom = (Segment)lower.AhGX;
    double distance;
    if (top.X < bottom.X)
    {
     double topY = top.Y + (bottom.X - top.X) * top.Slope;
     Segment before = (Segment)lower.dhG5().AhGX;
     distance = -(Math.Min(bottom.Y, before.Y + (bottom.X - before.X) * before.Slope) + bottom.Radius) - (topY + top.Radius);
    }
    else
    {
     double bottomY = bottom.Y + (top.X - bottom.X) * bottom.Slope;
     Segment before = (Segment)upper.dhG5().AhGX;
     double topY = Math.Max(top.Y, before.Y + (top.X - before.X) * before.Slope);
     distance = -(bottomY + bottom.Radius) - (topY + top.Radius);
    }
    max = Math.Max(max, factor * (Math.Max(top.Gap, bottom.Gap) - distance));
    HhGx nextUpper = upper.ShGg();
    HhGx nextLower = lower.ShGg();
    // Advances on whichever side's next segment starts first; once one side is exhausted, the
    // other keeps advancing alone until neither can move.
    if (nextUpper != null && nextLower != null)
    {
     if (((Segment)nextUpper.AhGX).X < ((Segment)nextLower.AhGX).X)
     {
      upper = nextUpper;
     }
     else
     {
      lower = nextLower;
     }
    }
    else if (nextLower != null)
    {
     lower = nextLower;
    }
    else if (nextUpper != null)
    {
     upper = nextUpper;
    }
    else
    {
     break;
    }
   }
   if (max == double.MinValue)
   {
    return 0;
   }
   return max;
  }

  /// <summary>
  /// Like ComputeSpread, but it compares segments as they stand, adds each side's Margin, passes
  /// the distance through grid.b and requires at least minimum. It returns minus the largest
  /// shortfall, e.g. distance 10 with gaps 2 and minimum 4 contributes -6, returned as 6; with
  /// nothing compared it returns double.MaxValue.
  /// </summary>
  private double ComputeMinGap(double minimum)
  {
   HhGx upper = Normalize(upperFrontier, true).kqOD;
   HhGx lower = Normalize(lowerFrontier, false).kqOD;
   double max = double.MinValue;
   while (upper != null && lower != null)
   {
    Segment top = (Segment)upper.AhGX;
    Segment bottom = (Segment)lower.AhGX;
    double distance = -(bottom.Y + bottom.Radius + bottom.Margin) - (top.Y + top.Radius + top.Margin);
    distance = grid.b(distance);
    max = Math.Max(max, Math.Max(minimum, Math.Max(top.Gap, bottom.Gap)) - distance);
    HhGx nextUpper = upper.ShGg();
    HhGx nextLower = lower.ShGg();
    if (nextUpper != null && nextLower != null)
    {
     if (((Segment)nextUpper.AhGX).X < ((Segment)nextLower.AhGX).X)
     {
      upper = nextUpper;
     }
     else
     {
      lower = nextLower;
     }
    }
    else if (nextLower != null)
    {
     lower = nextLower;
    }
    else if (nextUpper != null)
    {
     upper = nextUpper;
    }
    else
    {
     break;
    }
   }
   return -max;
  }

  internal virtual double DjeX()
  {
   return overflow;
  }

  /// <summary>
  /// Larger of overflow and the largest shortfall found by ComputeMinGap; a positive result means
  /// something still needs room.
  /// </summary>
  public virtual double f(double minimum)
  {
   double val = Math.Max(overflow, -ComputeMinGap(minimum));
   if (val == double.MinValue)
   {
    val = 0;
   }
   return val;
  }

  /// <summary>
  /// Places only each component's leading run of type 0 entries on upperFrontier, stopping at the
  /// first entry of another type.
  /// </summary>
  public virtual void rj5e()
  {
   IIterator it = mqf8.c<object>(components);
   while (it.HasNext())
   {
    oqm3[] nodes = (oqm3[])it.Next();
    for (int index = 0; index < nodes.Length && nodes[index].Bqmd == 0; ++index)
    {
     Place(upperFrontier, nodes[index]);
    }
   }
  }

  /// <summary>
  /// Places each component's trailing run of type 3 entries on lowerFrontier. Each entry is
  /// mirrored first: its limits are negated and swapped (Hqmk 5 and fqmc 40 become -40 and -5), and
  /// its skips and its two outside gaps are swapped. After Place the position is negated and every
  /// field restored.
  /// </summary>
  public virtual void Sj52()
  {
   IIterator it = mqf8.c<object>(components);
   while (it.HasNext())
   {
    oqm3[] nodes = (oqm3[])it.Next();
    for (int index = nodes.Length - 1; index >= 0 && nodes[index].Bqmd == 3; --index)
    {
     oqm3 first = nodes[index];
     double firstLeft = first.Hqmk;
     double firstRight = first.fqmc;
     double firstSkipLeft = first.xqme;
     double firstSkipRight = first.Pqm2;
     double firstOutsideNode = first.Sqmb;
     double firstOutsideRoute = first.tqmi;
     first.fqmc = -firstLeft;
     first.Hqmk = -firstRight;
     first.Pqm2 = firstSkipLeft;
     first.xqme = firstSkipRight;
     first.tqmi = firstOutsideNode;
     first.Sqmb = firstOutsideRoute;
     Place(lowerFrontier, first);
     first.Mqm6 = -first.Mqm6;
     first.Hqmk = firstLeft;
     first.fqmc = firstRight;
     first.Pqm2 = firstSkipRight;
     first.xqme = firstSkipLeft;
     first.tqmi = firstOutsideRoute;
     first.Sqmb = firstOutsideNode;
    }
   }
  }

  /// <summary>
  /// Places what rj5e and Sj52 leave: from past the leading type 0 run up to SplitIndex on
  /// upperFrontier, and from before the trailing type 3 run down to just past SplitIndex on
  /// lowerFrontier, mirrored as in Sj52.
  /// </summary>
  public virtual void dj5b()
  {
   IIterator it = mqf8.c<object>(components);
   while (it.HasNext())
   {
    oqm3[] nodes = (oqm3[])it.Next();
    int split = SplitIndex(nodes);
    int index = 0;
    while (index <= split && nodes[index].Bqmd == 0)
    {
     index++;
    }
    for (; index <= split; index++)
    {
     Place(upperFrontier, nodes[index]);
    }
    index = nodes.Length - 1;
    while (index > split && nodes[index].Bqmd == 3)
    {
     index--;
    }
    for (; index > split; index--)
    {
     oqm3 first = nodes[index];
     double firstLeft = first.Hqmk;
     double firstRight = first.fqmc;
     double firstSkipLeft = first.xqme;
     double firstSkipRight = first.Pqm2;
     double firstOutsideNode = first.Sqmb;
     double firstOutsideRoute = first.tqmi;
     first.fqmc = -firstLeft;
     first.Hqmk = -firstRight;
     first.xqme = firstSkipRight;
     first.Pqm2 = firstSkipLeft;
     first.Sqmb = firstOutsideRoute;
     first.tqmi = firstOutsideNode;
     Place(lowerFrontier, first);
     first.Mqm6 = -first.Mqm6;
     first.Hqmk = firstLeft;
     first.fqmc = firstRight;
     first.xqme = firstSkipLeft;
     first.Pqm2 = firstSkipRight;
     first.Sqmb = firstOutsideNode;
     first.tqmi = firstOutsideRoute;
    }
   }
  }

  /// <summary>
  /// Returns the last index placed on the upper side. topIndex is the last type 0 entry and n the
  /// first type 3 entry (nodes.Length while none is found). With both present the split falls
  /// halfway between them, e.g. types 0,0,1,2,3,3 give 1 + 3/2 = 2; otherwise all entries before
  /// the first type 3 go up.
  /// </summary>
  private int SplitIndex(oqm3[] nodes)
  {
   int topIndex = -1;
   int n = nodes.Length;
   for (int index = 0; index < nodes.Length; ++index)
   {
    oqm3 node = nodes[index];
    if (node.Bqmd == 0)
    {
     topIndex = index;
    }
    else if (node.Bqmd == 3 && n == nodes.Length)
    {
     n = index;
    }
   }
   if (n != nodes.Length && topIndex >= 0)
   {
    return Math.Min(nodes.Length - 1, topIndex + (n - topIndex) / 2);
   }
   return n - 1;
  }

  /// <summary>
  /// Retries placement with ever smaller skips and limits while overflow stays positive. Each row
  /// of steps gives PlaceScaled's skipMinimum, lowOffset and highOffset. Within a row the three
  /// scales halve before every try, and the row ends once overflow is 0 or improves by no more than
  /// 0.001. The scales carry over between rows.
  /// </summary>
  internal virtual void v()
  {
   double initial = overflow;
   double[][] steps = new double[][]
   {
    new double[]{3, 10, 15},
    new double[]{3, 2, 5},
    new double[]{2, 1, 3},
    new double[]{0, 1, 1},
    new double[3]
   };
   double skip = 1;
   double low = 1;
   double high = 1;
   // The first try runs unscaled, because PlaceScaled skips every scaling branch when a scale is
   // 1.
   overflow = PlaceScaled(skip, low, high, 0, 0, 0);
   for (int size = 0; overflow > 0 && size < steps.Length; size++)
   {
    double last = double.MaxValue;
    while (overflow > 0 && last > overflow + 0.001)
    {
     high /= 2;
     low /= 2;
     skip /= 2;
     last = overflow;
     // overflow is reset to its starting value before each try because PlaceScaled only raises it.
     overflow = initial;
     overflow = PlaceScaled(skip, low, high, steps[size][0], steps[size][1], steps[size][2]);
    }
   }
  }

  /// <summary>
  /// Runs a full placement pass like LjN3. Each entry's skips and limits are scaled only for its
  /// own Place call and restored right after. Returns the larger of overflow and
  /// ComputeSpread(skipScale).
  /// </summary>
  private double PlaceScaled(double skipScale, double lowScale, double highScale, double skipMinimum, double lowOffset, double highOffset)
  {
   NjeW();
   IIterator it = mqf8.c<object>(components);
   while (it.HasNext())
   {
    oqm3[] nodes = (oqm3[])it.Next();
    int split = SplitIndex(nodes);
    for (int index = 0; index <= split; index++)
    {
     oqm3 node = nodes[index];
     double skipLeft = node.xqme;
     double skipRight = node.Pqm2;
     // A skip above skipMinimum is scaled but kept at least skipMinimum; e.g. at scale 0.5 with
     // minimum 3, 10 becomes 5, 4 becomes 3, and 2 is left alone.
     if (skipScale != 1)
     {
      if (skipLeft > skipMinimum)
      {
       node.xqme = Math.Max(skipMinimum, skipLeft * skipScale);
      }
      if (skipRight > skipMinimum)
      {
       node.Pqm2 = Math.Max(skipMinimum, skipRight * skipScale);
      }
     }
     double right = node.fqmc;
     double left = node.Hqmk;
     // With oqm7 and YqmN at their initial double.MaxValue and double.MinValue, a finite fqmc
     // becomes double.MaxValue, since adding an offset leaves double.MaxValue unchanged, and a
     // finite Hqmk becomes Hqmk * lowScale.
     if (highScale != 1 && right < node.oqm7)
     {
      node.fqmc = Math.Max(node.oqm7 + highOffset, right * highScale);
     }
     if (skipScale != 1 && left > node.YqmN)
     {
      node.Hqmk = Math.Max(node.YqmN + lowOffset, left * lowScale);
     }
     Place(upperFrontier, node);
     node.xqme = skipLeft;
     node.Pqm2 = skipRight;
     node.fqmc = right;
     node.Hqmk = left;
    }
    // The lower side negates and swaps the limits and swaps the skips, scaling them under similar
    // conditions but without the skipMinimum floor.
    for (int index = nodes.Length - 1; index > split; index--)
    {
     oqm3 node = nodes[index];
     double left = node.Hqmk;
     double right = node.fqmc;
     if (lowScale != 1 && left > node.YqmN)
     {
      node.fqmc = -Math.Max(node.YqmN + lowOffset, left * lowScale);
     }
     else
     {
      node.fqmc = -left;
     }
     if (lowScale != 1 && right < node.oqm7)
     {
      node.Hqmk = -Math.Max(node.oqm7 + highOffset, right * highScale);
     }
     else
     {
      node.Hqmk = -right;
     }
     double skipLeft = node.xqme;
     double skipRight = node.Pqm2;
     if (skipScale != 1 && skipLeft > skipMinimum)
     {
      node.xqme = skipRight * skipScale;
     }
     else
     {
      node.xqme = skipRight;
     }
     if (skipScale != 1 && skipRight > skipMinimum)
     {
      node.Pqm2 = skipLeft * skipScale;
     }
     else
     {
      node.Pqm2 = skipLeft;
     }
     Place(lowerFrontier, node);
     node.Mqm6 = -node.Mqm6;
     node.xqme = skipLeft;
     node.Pqm2 = skipRight;
     node.Hqmk = left;
     node.fqmc = right;
    }
    ResolveUnplaced(nodes);
   }
   return Math.Max(overflow, ComputeSpread(skipScale));
  }

  /// <summary>
  /// Main placement pass. Records startTime and rebuilds components and frontiers through NjeW. In
  /// each component, indices up to SplitIndex go on upperFrontier in array order and the rest on
  /// lowerFrontier from the last index backwards. Finally f(0) is folded into overflow.
  /// </summary>
  public virtual void LjN3()
  {
   startTime = gqw7.d();
   NjeW();
   IIterator it = mqf8.c<object>(components);
   while (it.HasNext())
   {
    oqm3[] nodes = (oqm3[])it.Next();
    int split = SplitIndex(nodes);
    for (int index = 0; index <= split; index++)
    {
     Place(upperFrontier, nodes[index]);
    }
    for (int index = nodes.Length - 1; index > split; index--)
    {
     oqm3 first = nodes[index];
     double firstLeft = first.Hqmk;
     double firstRight = first.fqmc;
     double firstSkipLeft = first.xqme;
     double firstSkipRight = first.Pqm2;
     double firstOutsideNode = first.Sqmb;
     double firstOutsideRoute = first.tqmi;
     first.xqme = firstSkipRight;
     first.Pqm2 = firstSkipLeft;
     first.Sqmb = firstOutsideRoute;
     first.tqmi = firstOutsideNode;
     first.fqmc = -firstLeft;
     first.Hqmk = -firstRight;
     // On the mirrored side, types 1 and 2 trade places along with the skips, the outside gaps and
     // the negated limits; every field is restored after Place, and only the negated position is
     // kept.
     sbyte type = first.Bqmd;
     if (type == 1)
     {
      first.Bqmd = 2;
     }
     else if (type == 2)
     {
      first.Bqmd = 1;
     }
     Place(lowerFrontier, first);
     first.Mqm6 = -first.Mqm6;
     first.xqme = firstSkipLeft;
     first.Pqm2 = firstSkipRight;
     first.Sqmb = firstOutsideNode;
     first.tqmi = firstOutsideRoute;
     first.Hqmk = firstLeft;
     first.fqmc = firstRight;
     first.Bqmd = type;
    }
    ResolveUnplaced(nodes);
   }
   overflow = Math.Max(overflow, f(0d));
  }

  /// <summary>
  /// Gives positions to entries whose placement ended at double.MaxValue or double.MinValue,
  /// chaining them past the highest or lowest finite entry of the component. NaN entries are
  /// ignored throughout, and nothing changes unless such an entry exists.
  /// </summary>
  private void ResolveUnplaced(oqm3[] nodes)
  {
   oqm3 lowest = null;
   oqm3 highest = null;
   bool haveUnplaced = false;
   for (int index = 0; index < nodes.Length; index++)
   {
    oqm3 node = nodes[index];
    double position = node.Mqm6;
    if (double.IsNaN(position))
    {
     continue;
    }
    if (!(position < double.MaxValue) || !(node.Mqm6 > double.MinValue))
    {
     haveUnplaced = true;
     continue;
    }
    if (lowest == null || lowest.Mqm6 > node.Mqm6)
    {
     lowest = node;
    }
    if (highest == null || highest.Mqm6 < node.Mqm6)
    {
     highest = node;
    }
   }
   if (!haveUnplaced)
   {
    return;
   }
   // Without any finite entry, a zero-size type 3 entry at upperBoundary.BY6y() starts the upward
   // chain.
   if (highest == null)
   {
    highest = new oqm3(null, 0, 0, 0, 0, 0, 3, double.MinValue, double.MaxValue, 0, 0, 0, 0, false, 0, 0, 0);
    highest.Mqm6 = upperBoundary.BY6y();
   }
   // Each double.MaxValue entry, in array order, goes above the previous link by the larger facing
   // skip plus both half-widths, at least its Hqmk, plus the larger outside gap; e.g. a link at 50
   // with Pqm2 4 and half-width 2, and an entry with xqme 6, half-width 3 and no gaps or floor,
   // give 50 + 6 + 5 = 61.
   for (int index = 0; index < nodes.Length; index++)
   {
    oqm3 node = nodes[index];
    if (node.Mqm6 == double.MaxValue)
    {
     node.Mqm6 = Math.Max(node.Hqmk, highest.Mqm6 + Math.Max(highest.Pqm2, node.xqme) + highest.vqmv + node.vqmv) + Math.Max(highest.tqmi, node.Sqmb);
     highest = node;
    }
   }
   if (lowest == null)
   {
    lowest = new oqm3(null, 0, 0, 0, 0, 0, 3, double.MinValue, double.MaxValue, 0, 0, 0, 0, false, 0, 0, 0);
    lowest.Mqm6 = lowerBoundary.NY6w();
   }
   // double.MinValue entries are chained downwards from the lowest finite entry, walking from the
   // array's end, and capped by their fqmc.
   for (int index = nodes.Length - 1; index >= 0; index--)
   {
    oqm3 node = nodes[index];
    if (node.Mqm6 == double.MinValue)
    {
     node.Mqm6 = Math.Min(node.fqmc, lowest.Mqm6 - Math.Max(lowest.xqme, node.Pqm2) - (lowest.vqmv + node.vqmv)) - Math.Max(lowest.Sqmb, node.tqmi);
     lowest = node;
    }
   }
  }

  public virtual double Vjew(double position)
  {
   return this.a(position, 0d);
  }

  /// <summary>
  /// Height of upperFrontier at position: the Y of the segment covering it plus the larger of its
  /// Gap and gap, without slope correction.
  /// </summary>
  public virtual double a(double position, double gap)
  {
   Segment segment = FindSegment(upperFrontier, position);
   return segment.Y + Math.Max(segment.Gap, gap);
  }

  public virtual double h(double position)
  {
   return this.b(position, 0d);
  }

  /// <summary>
  /// The same for lowerFrontier, negated back to a real coordinate.
  /// </summary>
  public virtual double b(double position, double gap)
  {
   Segment segment = FindSegment(lowerFrontier, position);
   return -(segment.Y + Math.Max(segment.Gap, gap));
  }

  public virtual double a(double from, double to, double gap)
  {
   return MaxHeight(upperFrontier, from, to, gap);
  }

  public virtual double b(double from, double to, double gap)
  {
   return -MaxHeight(lowerFrontier, from, to, gap);
  }

  /// <summary>
  /// Scans from the segment covering from to the last one starting before to, keeping the largest Y
  /// plus the larger of Gap and gap, and adding each segment's Margin as it is passed. Returns NaN
  /// when no segment starts after from; when the list ends before to, the result goes through
  /// grid.a.
  /// </summary>
  private double MaxHeight(qqOh frontier, double from, double to, double gap)
  {
   Segment previous = (Segment)frontier.HqOL;
   HhGx cell = frontier.kqOD.ShGg();
   while (cell != null)
   {
    Segment current = (Segment)cell.AhGX;
    if (current.X > from)
    {
     double height = previous.Y + Math.Max(previous.Gap, gap) + previous.Margin;
     while (cell != null)
     {
      Segment segment = (Segment)cell.AhGX;
      if (segment.X >= to)
      {
       return height;
      }
      height = Math.Max(height, segment.Y + Math.Max(segment.Gap, gap)) + segment.Margin;
      cell = cell.ShGg();
     }
     return grid.a(height);
    }
    previous = current;
    cell = cell.ShGg();
   }
   return double.NaN;
  }

  /// <summary>
  /// Returns the segment whose X is at most position while the next one's X is at least position,
  /// so a position exactly at a boundary resolves to the earlier segment; null when position is
  /// outside the list.
  /// </summary>
  private Segment FindSegment(qqOh frontier, double position)
  {
   Segment previous = (Segment)frontier.HqOL;
   HhGx cell = frontier.kqOD.ShGg();
   while (cell != null)
   {
    Segment current = (Segment)cell.AhGX;
    if (previous.X <= position && current.X >= position)
    {
     return previous;
    }
    previous = current;
    cell = cell.ShGg();
   }
   return null;
  }

  /// <summary>
  /// Shifts the lower side after placement: the boundary, each placed entry past SplitIndex, and
  /// lowerFrontier move together, the frontier's Y decreasing because it is stored negated. A zero
  /// offset changes nothing; any other offset first passes through grid.a.
  /// </summary>
  public virtual void i(double offset)
  {
   if (offset == 0)
   {
    return;
   }
   offset = grid.a(offset);
   if (lowerBoundary != null)
   {
    lowerBoundary.pY68(offset);
   }
   IIterator it = mqf8.c<object>(components);
   while (it.HasNext())
   {
    oqm3[] nodes = (oqm3[])it.Next();
    for (int index = SplitIndex(nodes) + 1; index < nodes.Length; index++)
    {
     oqm3 node = nodes[index];
     if (!double.IsNaN(node.Mqm6))
     {
      node.Mqm6 += offset;
     }
    }
   }
   for (HhGx cell = lowerFrontier.kqOD; cell != null; cell = cell.ShGg())
   {
    ((Segment)cell.AhGX).Y -= offset;
   }
  }

  /// <summary>
  /// Folds each group set into one combined entry keyed by the set. Half-width, skips and gaps take
  /// the members' maxima, and the position limits their intersection. The interval runs from the
  /// smallest start to the largest end, each end keeping the flag of the member that supplied it.
  /// Slanted members (Dqmg) narrow the limits by grid.a(Mqm5 / Sqrt2) and raise both gaps to at
  /// least that amount.
  /// </summary>
  private void CreateGroupNodes()
  {
   for (int index = groupList.Count - 1; index >= 0; index--)
   {
    double low = double.MaxValue;
    double high = double.MinValue;
    double minimumJunction = double.MinValue;
    double maximumJunction = double.MaxValue;
    bool lowFlag = true;
    bool highFlag = true;
    qqOh group = (qqOh)groupList[index];
    double skipLeft = 0;
    double skipRight = 0;
    double nodeGap = 0;
    double routeGap = 0;
    double halfWidth = 0;
    for (HhGx cell = group.kqOD; cell != null; cell = cell.ShGg())
    {
     oqm3 node = (oqm3)cell.AhGX;
     halfWidth = Math.Max(halfWidth, node.vqmv);
     if (node.Dqmg)
     {
      double outside = grid.a(node.Mqm5 / Sqrt2);
      // Infinite limits are left alone, so the outside margin never shifts double.MinValue or
      // double.MaxValue.
      if (node.Hqmk > double.MinValue)
      {
       minimumJunction = Math.Max(minimumJunction, node.Hqmk + outside);
      }
      if (node.fqmc < double.MaxValue)
      {
       maximumJunction = Math.Min(maximumJunction, node.fqmc - outside);
      }
      skipRight = Math.Max(skipRight, node.Pqm2);
      skipLeft = Math.Max(skipLeft, node.xqme);
      routeGap = Math.Max(routeGap, Math.Max(node.tqmi, outside));
      nodeGap = Math.Max(nodeGap, Math.Max(node.Sqmb, outside));
     }
     else
     {
      minimumJunction = Math.Max(minimumJunction, node.Hqmk);
      maximumJunction = Math.Min(maximumJunction, node.fqmc);
      skipRight = Math.Max(skipRight, node.Pqm2);
      skipLeft = Math.Max(skipLeft, node.xqme);
      routeGap = Math.Max(routeGap, node.tqmi);
      nodeGap = Math.Max(nodeGap, node.Sqmb);
     }
     // e.g. members [10, 30] of type 0 and [5, 20] of type 3 give [5, 30] with the low end
     // unflagged and the high end flagged, which the factory turns into type 1.
     if (node.lqm9 < low)
     {
      low = node.lqm9;
      sbyte type = node.a();
      lowFlag = type == 2 || type == 0;
     }
     if (node.XqmU > high)
     {
      high = node.XqmU;
      sbyte type = node.a();
      highFlag = type == 1 || type == 0;
     }
     placedObjects.Add(node.pqm0);
    }
    // The combined entry is created with open limits, which are then replaced by the intersected
    // ones; only this entry is placed, because the members never entered layoutNodeList.
    oqm3 groupNode = oqm3.a(group, halfWidth * 2, low, lowFlag, high, highFlag, double.MinValue, double.MaxValue, skipLeft, skipRight, nodeGap, routeGap, false, 0);
    groupNode.Hqmk = minimumJunction;
    groupNode.fqmc = maximumJunction;
    layoutNodes[group] = groupNode;
    layoutNodeList.Add(groupNode);
   }
  }

  /// <summary>
  /// True once some placement produced a value above 0.
  /// </summary>
  public virtual bool x()
  {
   return maxPosition > 0;
  }

  /// <summary>
  /// Position of node, or of its group's combined entry when node is a group member; NaN falls back
  /// to defaultPosition.
  /// </summary>
  public virtual double e(object node)
  {
   double position = Lookup(node).Mqm6;
   if (double.IsNaN(position))
   {
    return defaultPosition;
   }
   return position;
  }

  public virtual double f(object node)
  {
   return Lookup(node).lqm9;
  }

  public virtual double Vjew(object node)
  {
   return Lookup(node).XqmU;
  }

  /// <summary>
  /// Position of the combined entry of the group keyed by node.
  /// </summary>
  public virtual double h(object node)
  {
   return e(groups[node]);
  }

  /// <summary>
  /// Leaves very short entries unplaced, then sends slanted entries to PlaceSlanted and the rest to
  /// PlaceStraight. The length counts the full width only for types 0 and 3; e.g. with threshold
  /// 0.1, an interval of 0.05 of type 1 is skipped, while one of type 0 with width 0.2 measures
  /// 0.25 and is placed.
  /// </summary>
  private void Place(qqOh frontier, oqm3 node)
  {
   if (ignoreSmallNodes)
   {
    double extra = node.Bqmd == 3 || node.Bqmd == 0 ? node.vqmv * 2 : 0;
    if (Math.Abs(node.XqmU - node.lqm9) + extra < smallNodeThreshold)
    {
     node.Mqm6 = double.NaN;
     return;
    }
   }
   if (node.Dqmg)
   {
    PlaceSlanted(frontier, node);
   }
   else
   {
    PlaceStraight(frontier, node);
   }
  }

  /// <summary>
  /// Lifts the entry above every frontier segment it would touch and replaces those segments by one
  /// plateau at its position. position holds the entry's lower edge during the scan, and the
  /// half-width and Sqmb are added at the end; e.g. over flat Y 0 with Radius 1, Gap 2 and no
  /// margin, an entry with xqme 3, half-width 2 and Sqmb 0 gets 0 + 1 + 3 + 2 = 6 before grid.a.
  /// </summary>
  private void PlaceStraight(qqOh frontier, oqm3 node)
  {
   sbyte type = node.a();
   // The markers carry the entry's end flags in Valley: the start the low-end flag (types 0 and
   // 2), the end the high-end flag (types 0 and 1); Pqm2 becomes their gap and tqmi their margin.
   Segment start = new Segment(node.lqm9, 0, 0, node.vqmv, node.Pqm2, node.tqmi, type == 0 || type == 2);
   Segment end = new Segment(node.XqmU, 0, 0, node.vqmv, node.Pqm2, node.tqmi, type == 1 || type == 0);
   HhGx cell = frontier.kqOD;
   Segment current = (Segment)cell.AhGX;
   Segment previous = current;
   double gap = Math.Max(node.xqme, current.Gap);
   double position = current.Y + current.Radius + gap + current.Margin;
   position = Math.Max(position, node.Hqmk - node.vqmv);
   // Skips segments whose reach ends before the entry's left edge, widened by half-width and gap.
   while (node.lqm9 - node.vqmv - gap > current.X + current.Radius)
   {
    previous = current;
    cell = cell.ShGg();
    current = (Segment)cell.AhGX;
    gap = Math.Max(node.xqme, current.Gap);
   }
   // Segments starting before lqm9 count only where their Valley differs from the start's,
   // together with the segment before them; the covering segment is always checked through
   // ClearanceAt.
   for (; cell != null && node.lqm9 > current.X; cell = cell.ShGg(), current = (Segment)cell.AhGX)
   {
    if (start.Valley != current.Valley)
    {
     if (cell.dhG5() != null)
     {
      Segment before = (Segment)cell.dhG5().AhGX;
      position = Math.Max(position, before.Y + before.Radius + before.Margin + Math.Max(node.xqme, before.Gap));
     }
     position = Math.Max(position, current.Y + current.Radius + current.Margin + Math.Max(current.Gap, node.xqme));
    }
    previous = current;
   }
   position = Math.Max(position, ClearanceAt(previous, node.lqm9, node));
   // The start marker enters the frontier at cell; the returned cell later receives the final
   // plateau segment.
   HhGx inserted = frontier.qqO3(start, cell);
   // Each segment starting within the interval raises position and is removed. previous keeps the
   // last one removed so that its height resumes after the entry, and ClearanceAt checks its slope
   // up to the next start or XqmU.
   while (node.XqmU >= current.X)
   {
    previous = current;
    position = Math.Max(position, current.Y + current.Radius + current.Margin + Math.Max(current.Gap, node.xqme));
    frontier.WqOM(cell);
    cell = cell.ShGg();
    if (cell == null)
    {
     position = Math.Max(position, ClearanceAt(previous, node.XqmU, node));
     break;
    }
    current = (Segment)cell.AhGX;
    position = Math.Max(position, ClearanceAt(previous, Math.Min(node.XqmU, current.X), node));
   }
   gap = Math.Max(node.xqme, current.Gap);
   // Segments within reach beyond the right end count only where their flag differs from the
   // end's.
   while (cell != null && node.XqmU + node.vqmv + gap > current.X - current.Radius)
   {
    if (end.Valley != current.Valley)
    {
     position = Math.Max(current.Y + current.Radius + gap + current.Margin, position);
    }
    cell = cell.ShGg();
    if (cell == null)
    {
     break;
    }
    current = (Segment)cell.AhGX;
    gap = Math.Max(node.xqme, current.Gap);
   }
   // Within tolerance of either end, a neighbour with a differing flag also counts; on the left,
   // the height taken is that of the segment two cells back.
   if (inserted.dhG5() != null)
   {
    Segment before = (Segment)inserted.dhG5().AhGX;
    if (before.X + tolerance > node.lqm9 && before.Valley != start.Valley && inserted.dhG5().dhG5() != null)
    {
     before = (Segment)inserted.dhG5().dhG5().AhGX;
     position = Math.Max(position, before.Y + before.Radius + before.Margin + Math.Max(before.Gap, node.xqme));
    }
   }
   if (inserted.ShGg() != null)
   {
    Segment after = (Segment)inserted.ShGg().AhGX;
    if (after.X - tolerance < node.XqmU && after.Valley != end.Valley)
    {
     position = Math.Max(position, after.Y + after.Radius + after.Margin + Math.Max(after.Gap, node.xqme));
    }
   }
   position += node.vqmv + node.Sqmb;
   position = grid.a(position);
   // The plateau keeps the low-end flag, and a new segment at XqmU restores previous's height with
   // the high-end flag, so the frontier returns to its old level after the entry.
   inserted.AhGX = new Segment(node.lqm9, position, 0, node.vqmv, node.Pqm2, node.tqmi, node.Bqmd == 2 || node.Bqmd == 0);
   frontier.WqOm(new Segment(node.XqmU, previous.Y, 0, previous.Radius, previous.Gap, previous.Margin, node.Bqmd == 0 || node.Bqmd == 1), inserted);
   node.Mqm6 = position;
   // overflow grows when the position passes fqmc, and maxPosition tracks the highest position.
   overflow = Math.Max(overflow, position - node.fqmc);
   maxPosition = Math.Max(maxPosition, position);
  }

  /// <summary>
  /// Lowest edge position that clears segment at x: its height extended along Slope to x (unless x
  /// is double.MaxValue), plus Radius, the larger of Gap and xqme, and Margin, but at least Hqmk.
  /// </summary>
  private static double ClearanceAt(Segment segment, double x, oqm3 node)
  {
   double y;
   if (x == double.MaxValue)
   {
    y = segment.Y;
   }
   else
   {
    y = segment.Y + (x - segment.X) * segment.Slope;
   }
   return Math.Max(node.Hqmk, y + segment.Radius + Math.Max(segment.Gap, node.xqme) + segment.Margin);
  }

  /// <summary>
  /// Type 1 entries get a shape falling with slope -1 towards XqmU, type 2 one rising with slope 1,
  /// and types 0 and 3 a trapezoid from PlaceAuto; the returned top of the shape feeds overflow and
  /// maxPosition.
  /// </summary>
  private void PlaceSlanted(qqOh frontier, oqm3 node)
  {
   double result;
   sbyte type = node.a();
   if (type == 1)
   {
    result = PlaceLeftToRight(frontier, node);
   }
   else if (type == 2)
   {
    result = PlaceRightToLeft(frontier, node);
   }
   else
   {
    result = PlaceAuto(frontier, node);
   }
   overflow = Math.Max(overflow, result - node.fqmc);
   maxPosition = Math.Max(maxPosition, result);
  }

  /// <summary>
  /// Lowest center position that clears segment at x: its height along the slope, plus Radius, the
  /// larger gap, half-width and Margin, at least Hqmk, then plus Sqmb; e.g. Y 10 and slope 0.5 at 4
  /// past X, Radius 2, Gap 1, xqme 3, half-width 2 and no margin give 19 before Sqmb. Required is
  /// the same without slope.
  /// </summary>
  private static double RequiredAt(Segment segment, double x, oqm3 node)
  {
   return Math.Max(node.Hqmk, segment.Y + segment.Radius + Math.Max(segment.Gap, node.xqme) + node.vqmv + (x - segment.X) * segment.Slope + segment.Margin) + node.Sqmb;
  }

  private static double Required(Segment segment, oqm3 node)
  {
   return Math.Max(node.Hqmk, segment.Y + segment.Radius + Math.Max(segment.Gap, node.xqme) + node.vqmv + segment.Margin) + node.Sqmb;
  }

  /// <summary>
  /// Builds a trapezoid over the inner range nqmF..hqmT: slope 1 up over slopeWidth, a flat top at
  /// peakY, slope -1 down over slopeWidth. lowY, peakY and highY are raised together, keeping peakY
  /// = lowY + rise, until every segment below is cleared; segments before lqm9 count only when not
  /// valley.
  /// </summary>
  private double PlaceAuto(qqOh frontier, oqm3 node)
  {
   HhGx cell = frontier.kqOD;
   Segment current = (Segment)cell.AhGX;
   Segment previous = current;
   while (node.lqm9 - node.vqmv - Math.Max(node.xqme, current.Gap) > current.X + current.Radius)
   {
    previous = current;
    cell = cell.ShGg();
    if (cell != null)
    {
     current = (Segment)cell.AhGX;
    }
   }
   double floor = node.Hqmk;
   while (cell != null && node.lqm9 > current.X)
   {
    if (!current.Valley)
    {
     if (previous != null)
     {
      floor = Math.Max(floor, Required(previous, node));
     }
     floor = Math.Max(floor, Required(current, node));
    }
    previous = current;
    cell = cell.ShGg();
    if (cell != null)
    {
     current = (Segment)cell.AhGX;
    }
   }
   // slopeWidth grows with Mqm5 and half-width. When the inner span is at most three slope widths,
   // each ramp takes 35% of the span instead; e.g. span 30 with slopeWidth 12 gives ramps of 10.5
   // and a top of 9.
   double slopeWidth = (node.Mqm5 + Math.Tan(0.39269908169872414) * node.vqmv) / Sqrt2;
   slopeWidth = grid.a(slopeWidth);
   double span = node.hqmT - node.nqmF;
   if (span <= slopeWidth * 3)
   {
    slopeWidth = span * 0.35;
   }
   double low = node.nqmF;
   double high = node.hqmT;
   double rampEnd = low + slopeWidth;
   double rampStart = high - slopeWidth;
   double up = 1;
   double down = -1;
   double rise = (rampEnd - low) * up;
   double lowY = Math.Max(floor, RequiredAt(previous, low, node));
   // On the rising ramp, a segment at offset d past nqmF needs lowY + d to reach its required
   // height.
   while (cell != null && current.X < rampEnd)
   {
    double x = current.X;
    double needed = Math.Max(RequiredAt(previous, x, node), Required(current, node));
    double offset = Math.Min(slopeWidth, x - low);
    if (needed > lowY + offset * up)
    {
     lowY = needed - offset * up;
    }
    previous = current;
    cell = cell.ShGg();
    if (cell != null)
    {
     current = (Segment)cell.AhGX;
    }
   }
   double rampY = RequiredAt(previous, rampEnd, node);
   if (rampY > lowY + rise)
   {
    lowY = rampY - rise;
   }
   double peakY = lowY + rise;
   while (cell != null && current.X < rampStart)
   {
    double needed = Math.Max(RequiredAt(previous, current.X, node), Required(current, node));
    if (needed > peakY)
    {
     peakY = needed;
     lowY = peakY - rise;
    }
    previous = current;
    cell = cell.ShGg();
    if (cell != null)
    {
     current = (Segment)cell.AhGX;
    }
   }
   double endY = RequiredAt(previous, rampStart, node);
   if (endY > peakY)
   {
    peakY = endY;
    lowY = peakY - rise;
   }
   double highY = peakY;
   // On the falling ramp, the allowed height drops by the offset past rampStart, so a need there
   // raises highY by that offset more.
   while (cell != null && current.X < node.XqmU)
   {
    double x = current.X;
    double needed = Math.Max(RequiredAt(previous, x, node), Required(current, node));
    double offset = Math.Min(slopeWidth, x - rampStart);
    if (needed > highY + offset * down)
    {
     highY = needed - offset * down;
     peakY = highY;
     lowY = peakY - rise;
    }
    previous = current;
    cell = cell.ShGg();
    if (cell != null)
    {
     current = (Segment)cell.AhGX;
    }
   }
   double tailLimit = highY + (high - rampStart) * down;
   double tailY = RequiredAt(previous, high, node);
   if (tailY > tailLimit)
   {
    highY = tailY - (high - rampStart) * down;
    peakY = highY;
    lowY = peakY - rise;
   }
   while (cell != null && node.XqmU + node.vqmv + Math.Max(node.xqme, current.Gap) > current.X - current.Radius)
   {
    double x = current.X;
    if (!current.Valley)
    {
     double needed = Required(current, node);
     double offset = Math.Min(slopeWidth, x - rampStart);
     if (needed > highY + offset * down)
     {
      highY = needed - offset * down;
      peakY = highY;
      lowY = peakY - rise;
     }
    }
    previous = current;
    cell = cell.ShGg();
    if (cell != null)
    {
     current = (Segment)cell.AhGX;
    }
   }
   peakY = grid.a(peakY);
   highY = peakY;
   qqOh result = new qqOh();
   // A single flat segment at lowY when grid.b() holds and low equals high; one flat segment at
   // peakY when the interval extends past the inner range; otherwise the full trapezoid. Each ends
   // with a double.MinValue marker that Merge drops or replaces with the old frontier height.
   if (grid.b() && span >= 3 * slopeWidth && low == high)
   {
    result.Add(new Segment(low, lowY, 0, node.vqmv, node.Pqm2, node.tqmi, true));
    result.Add(new Segment(high + 1, double.MinValue, 0, 0, 0, true));
   }
   else if (node.lqm9 < node.nqmF || node.XqmU > node.hqmT)
   {
    result.Add(new Segment(node.lqm9, peakY, 0, node.vqmv, node.Pqm2, node.tqmi, true));
    result.Add(new Segment(node.XqmU, double.MinValue, 0, 0, 0, true));
   }
   else
   {
    result.Add(new Segment(low, lowY, up, node.vqmv, node.Pqm2, node.tqmi, true));
    result.Add(new Segment(rampEnd, peakY, 0, node.vqmv, node.Pqm2, node.tqmi, true));
    result.Add(new Segment(rampStart, highY, down, node.vqmv, node.Pqm2, node.tqmi, true));
    result.Add(new Segment(high, double.MinValue, 0, 0, 0, true));
   }
   Merge(frontier, result);
   Validate(frontier);
   // Dqmo and HqmW keep where the flat top starts and ends, and Mqm6 its center height; the return
   // adds the half-width.
   node.Dqmo = rampEnd;
   node.HqmW = rampStart;
   node.Mqm6 = peakY;
   return peakY + node.vqmv;
  }

  /// <summary>
  /// Builds a shape falling with slope -1 from lqm9 to XqmU, with a flat middle when the interval
  /// is long enough. flatY and flatStart describe the lowest slope -1 line clearing every segment
  /// seen; startY follows it until rampEnd is passed, after which minY collects the needs of the
  /// flat part. Segments with slope in [-1, 0) go into slopes for ComputeLift.
  /// </summary>
  private double PlaceLeftToRight(qqOh frontier, oqm3 node)
  {
   HhGx cell = frontier.kqOD;
   Segment current = (Segment)cell.AhGX;
   Segment previous = current;
   while (node.lqm9 - node.vqmv - Math.Max(node.xqme, current.Gap) > current.X + current.Radius)
   {
    previous = current;
    cell = cell.ShGg();
    if (cell != null)
    {
     current = (Segment)cell.AhGX;
    }
   }
   double floor = node.Hqmk;
   while (cell != null && node.lqm9 > current.X)
   {
    // Before lqm9, only valley segments, and a distinct valley predecessor, raise floor.
    if (current.Valley)
    {
     if (previous.Valley && previous != current)
     {
      floor = Math.Max(floor, Required(previous, node));
     }
     floor = Math.Max(floor, Required(current, node));
    }
    previous = current;
    cell = cell.ShGg();
    if (cell != null)
    {
     current = (Segment)cell.AhGX;
    }
   }
   double slopeWidth = node.Mqm5 / Sqrt2;
   slopeWidth = grid.a(slopeWidth);
   double start = node.lqm9;
   double startY = Math.Max(floor, RequiredAt(previous, start, node));
   double rampEnd = start + slopeWidth;
   bool reached = false;
   double flatStart = start;
   double flatY = startY;
   double minY = node.Hqmk;
   IList<object> slopes = new Lqf3();
   while (cell != null && node.XqmU >= current.X)
   {
    double x = current.X;
    double needed = Math.Max(RequiredAt(previous, x, node), Required(current, node));
    if (!reached && current.X >= rampEnd)
    {
     double atRamp = RequiredAt(previous, rampEnd, node);
     minY = Math.Max(minY, atRamp);
     startY = Math.Max(startY, atRamp + slopeWidth);
     reached = true;
    }
    // A need above the current line lifts the line to pass through it: its height at flatStart
    // becomes needed + (x - flatStart).
    if (needed > flatY - (x - flatStart))
    {
     flatY = needed + (x - flatStart);
     if (reached)
     {
      minY = Math.Max(minY, needed);
     }
     else
     {
      startY = flatY;
     }
    }
    previous = current;
    cell = cell.ShGg();
    if (cell != null)
    {
     current = (Segment)cell.AhGX;
    }
    if (previous.Slope < 0 && previous.Slope >= -1)
    {
     slopes.Add(new SlopeRange(previous, current != null ? current.X : double.MaxValue));
    }
   }
   double endRequired = RequiredAt(previous, node.XqmU, node);
   while (cell != null && node.XqmU + node.vqmv + Math.Max(node.xqme, current.Gap) > current.X - current.Radius + 0.001)
   {
    double x = current.X;
    if (!reached && x >= rampEnd)
    {
     double atRamp = RequiredAt(previous, rampEnd, node);
     minY = Math.Max(minY, atRamp);
     startY = Math.Max(startY, atRamp + slopeWidth);
     reached = true;
    }
    if (!current.Valley)
    {
     double needed = Required(current, node);
     if (needed > flatY - (x - flatStart))
     {
      flatY = needed + (x - flatStart);
      if (!reached)
      {
       startY = flatY;
      }
      else
      {
       minY = Math.Max(minY, needed);
      }
     }
    }
    previous = current;
    cell = cell.ShGg();
    if (cell != null)
    {
     current = (Segment)cell.AhGX;
    }
   }
   double length = node.XqmU - node.lqm9;
   // baseY is the height at XqmU: the line brought down over the whole length, but at least what
   // the segment there requires.
   double baseY = grid.a(Math.Max(flatY - length, endRequired));
   qqOh result = new qqOh();
   bool narrow = length <= slopeWidth * 3;
   double half = length * 0.5;
   double middle = 0;
   double middleY = 0;
   // Wide case: the flat part sits at flatY, at least slopeWidth above baseY; flatStart is where a
   // slope -1 line from it reaches baseY at XqmU; middle is where the fall from startY meets it,
   // at least slopeWidth past start. e.g. lqm9 0, XqmU 100, baseY 20, slopeWidth 10, minY 25 and
   // startY 45 give flatY 30, flatStart 90 and middle 15, ignoring grid.a.
   if (!narrow)
   {
    if (!reached)
    {
     double atRamp = RequiredAt(previous, rampEnd, node);
     minY = Math.Max(baseY + slopeWidth, atRamp);
    }
    flatY = grid.a(Math.Max(baseY + slopeWidth, minY));
    flatStart = node.XqmU - (flatY - baseY);
    middleY = flatY;
    double excess = startY - middleY;
    if (excess >= slopeWidth)
    {
     middle = start + excess;
    }
    else
    {
     middle = start + slopeWidth;
     startY = middleY + slopeWidth;
    }
    // Falls back to the narrow shape when the flat part would be shorter than slopeWidth.
    narrow = flatStart - middle < slopeWidth;
   }
   // Narrow shape: one slope -1 segment from baseY + length at lqm9, with the position taken at
   // the midpoint.
   if (narrow)
   {
    if (grid.b())
    {
     baseY = grid.a(baseY + half);
    }
    result.Add(new Segment(node.lqm9, baseY + length, -1, node.vqmv, node.Pqm2, node.tqmi, false));
    node.Mqm6 = baseY + half;
    node.Dqmo = node.lqm9 + half;
    node.HqmW = node.Dqmo;
   }
   else
   {
    double[] positions = new double[]{start, middle, flatStart, node.XqmU};
    double[] heights = new double[]{startY, middleY, flatY, baseY};
    // ComputeLift raises the three upper heights together when a recorded sloped segment still
    // reaches above them.
    double lift = ComputeLift(slopes, positions, heights, node);
    if (lift > 0)
    {
     startY += lift;
     middleY += lift;
     flatY += lift;
    }
    if (grid.b())
    {
     double snapped = grid.a(middle);
     startY += snapped - middle;
     middle = snapped;
     if (Math.Abs(grid.a(flatStart) - node.XqmU) >= node.Mqm5 / Sqrt2)
     {
      flatStart = grid.a(flatStart);
     }
     else
     {
      double step = grid.a();
      flatStart = grid.b(flatStart);
      middleY += step;
      startY += step;
     }
    }
    result.Add(new Segment(start, startY, -1, node.vqmv, node.Pqm2, node.tqmi, false));
    result.Add(new Segment(middle, middleY, 0, node.vqmv, node.Pqm2, node.tqmi, true));
    result.Add(new Segment(flatStart, flatY, -1, node.vqmv, node.Pqm2, node.tqmi, true));
    node.Mqm6 = middleY;
    node.Dqmo = middle;
    node.HqmW = flatStart;
   }
   result.Add(new Segment(node.XqmU, double.MinValue, 0, 0, 0, true));
   Merge(frontier, result);
   Validate(frontier);
   // Returns the top edge at lqm9, where the shape is highest: Mqm6 + (Dqmo - lqm9) + half-width.
   return node.Mqm6 + node.Dqmo - node.lqm9 + node.vqmv;
  }

  /// <summary>
  /// Mirror of PlaceLeftToRight for shapes rising with slope 1 towards XqmU: the frontier is walked
  /// backwards from TqOI through dhG5, the line is tracked from flatEnd, plateauEnd and
  /// rampPosition bound the flat part, and the return is the top edge at XqmU.
  /// </summary>
  private double PlaceRightToLeft(qqOh frontier, oqm3 node)
  {
   HhGx cell = frontier.TqOI;
   Segment current = (Segment)cell.AhGX;
   Segment previous = current;
   while (node.XqmU + node.vqmv + Math.Max(node.xqme, current.Gap) < current.X + current.Radius)
   {
    previous = current;
    cell = cell.dhG5();
    if (cell != null)
    {
     current = (Segment)cell.AhGX;
    }
   }
   double floor = node.Hqmk;
   while (cell != null && node.XqmU < current.X)
   {
    if (current.Valley)
    {
     if (previous.Valley && previous != current)
     {
      floor = Math.Max(floor, Required(previous, node));
     }
     floor = Math.Max(floor, Required(current, node));
    }
    previous = current;
    cell = cell.dhG5();
    if (cell != null)
    {
     current = (Segment)cell.AhGX;
    }
   }
   double slopeWidth = node.Mqm5 / Sqrt2;
   slopeWidth = grid.a(slopeWidth);
   double end = node.XqmU;
   double endY = Math.Max(floor, RequiredAt(current, end, node));
   double rampStart = end - slopeWidth;
   bool reached = false;
   double start = node.lqm9;
   double flatEnd = end;
   double flatY = endY;
   double minY = node.Hqmk;
   IList<object> slopes = new Lqf3();
   while (cell != null && node.lqm9 <= previous.X)
   {
    double x = previous.X;
    double needed = Math.Max(Required(previous, node), RequiredAt(current, x, node));
    // Segments with slope in (0, 1) are recorded for ComputeLift, limited at previous.X.
    if (current.Slope > 0 && current.Slope < 1)
    {
     slopes.Add(new SlopeRange(current, previous.X));
    }
    if (needed > flatY - (flatEnd - x))
    {
     flatY = needed + (flatEnd - x);
     if (reached)
     {
      minY = Math.Max(minY, needed);
     }
     else
     {
      endY = flatY;
     }
    }
    if (!reached && current.X < rampStart)
    {
     double atRamp = RequiredAt(current, rampStart, node);
     minY = Math.Max(minY, atRamp);
     endY = Math.Max(endY, atRamp + slopeWidth);
     reached = true;
    }
    previous = current;
    cell = cell.dhG5();
    if (cell != null)
    {
     current = (Segment)cell.AhGX;
    }
   }
   double startRequired = RequiredAt(previous, node.lqm9, node);
   while (cell != null && node.XqmU - node.vqmv - Math.Max(node.xqme, current.Gap) < previous.X + previous.Radius - 0.001)
   {
    double x = previous.X;
    if (!current.Valley)
    {
     double needed = Required(previous, node);
     if (needed > flatY - (flatEnd - x))
     {
      flatY = needed + (flatEnd - x);
      if (reached)
      {
       minY = Math.Max(minY, needed);
      }
      else
      {
       endY = flatY;
      }
     }
    }
    if (!reached && current.X < rampStart)
    {
     double atRamp = RequiredAt(current, rampStart, node);
     minY = Math.Max(minY, atRamp);
     endY = Math.Max(endY, atRamp + slopeWidth);
     reached = true;
    }
    previous = current;
    cell = cell.dhG5();
    if (cell != null)
    {
     current = (Segment)cell.AhGX;
    }
   }
   double length = node.XqmU - node.lqm9;
   double baseY = grid.a(Math.Max(flatY - length, startRequired));
   qqOh result = new qqOh();
   bool narrow = length <= slopeWidth * 3;
   double half = length * 0.5;
   double plateauY = 0;
   double plateauEnd = 0;
   double rampY = 0;
   double rampPosition = 0;
   if (!narrow)
   {
    if (!reached)
    {
     double atRamp = RequiredAt(previous, rampStart, node);
     minY = Math.Max(endY + slopeWidth, atRamp);
    }
    plateauY = grid.a(Math.Max(baseY + slopeWidth, minY));
    plateauEnd = start + (plateauY - baseY);
    rampY = plateauY;
    double excess = endY - rampY;
    if (excess >= slopeWidth)
    {
     rampPosition = end - excess;
    }
    else
    {
     rampPosition = end - slopeWidth;
     endY = rampY + slopeWidth;
    }
    narrow = rampPosition - plateauEnd < slopeWidth;
   }
   if (narrow)
   {
    if (grid.b())
    {
     baseY = grid.a(baseY + half);
    }
    result.Add(new Segment(start, baseY, 1, node.vqmv, node.Pqm2, node.tqmi, true));
    node.Mqm6 = baseY + half;
    node.Dqmo = start + half;
    node.HqmW = node.Dqmo;
   }
   else
   {
    double[] positions = new double[]{start, plateauEnd, rampPosition, end};
    double[] heights = new double[]{baseY, plateauY, rampY, endY};
    double lift = ComputeLift(slopes, positions, heights, node);
    if (lift > 0)
    {
     baseY += lift;
     plateauY += lift;
     rampY += lift;
    }
    if (grid.b())
    {
     double step = grid.a();
     if (Math.Abs(start - grid.b(plateauEnd)) >= node.Mqm5 / Sqrt2)
     {
      double snapped = grid.b(plateauEnd);
      baseY = baseY + plateauEnd - snapped;
      plateauEnd = snapped;
     }
     else
     {
      double snapped = grid.a(plateauEnd);
      baseY += snapped - plateauEnd;
      plateauEnd = snapped;
      plateauY += step;
     }
     rampPosition = grid.b(rampPosition);
    }
    result.Add(new Segment(start, baseY, 1, node.vqmv, node.Pqm2, node.tqmi, true));
    result.Add(new Segment(plateauEnd, plateauY, 0, node.vqmv, node.Pqm2, node.tqmi, true));
    result.Add(new Segment(rampPosition, rampY, 1, node.vqmv, node.Pqm2, node.tqmi, true));
    node.Mqm6 = plateauY;
    node.Dqmo = plateauEnd;
    node.HqmW = rampPosition;
   }
   // This closing marker is not valley, unlike the markers of the other two slanted shapes.
   result.Add(new Segment(node.XqmU, double.MinValue, 0, 0, 0, false));
   Merge(frontier, result);
   Validate(frontier);
   return node.Mqm6 + node.XqmU - node.HqmW + node.vqmv;
  }

  /// <summary>
  /// Largest amount by which a recorded sloped segment needs more than the planned height at any of
  /// the key positions inside its range, passed through grid.a; 0 when slopes is null or
  /// mqf8.b(slopes) holds.
  /// </summary>
  private double ComputeLift(IList<object> slopes, double[] positions, double[] heights, oqm3 node)
  {
   if (slopes == null || mqf8.b<object>(slopes))
   {
    return 0;
   }
   double lift = 0;
   IIterator it = mqf8.c<object>(slopes);
   while (it.HasNext())
   {
    SlopeRange range = (SlopeRange)it.Next();
    for (int index = 0; index < positions.Length; index++)
    {
     double x = positions[index];
     if (range.Contains(x))
     {
      double needed = RequiredAt(range.Line, x, node);
      lift = Math.Max(lift, needed - heights[index]);
     }
    }
   }
   return grid.a(lift);
  }

  /// <summary>
  /// Splices addition, a run of segments ending in a closing marker, into frontier. When
  /// frontier.kqOp() holds, or every cell lies left of the addition, sqOo moves the addition in
  /// whole. Otherwise the added cells enter at the first cell not left of the addition's start, and
  /// frontier cells with X below the marker's X are removed.
  /// </summary>
  private static void Merge(qqOh frontier, qqOh addition)
  {
   if (frontier.kqOp())
   {
    frontier.sqOo(addition);
    return;
   }
   if (addition.kqOp())
   {
    return;
   }
   HhGx cell = frontier.kqOD;
   HhGx added = addition.kqOD;
   Segment before = null;
   while (cell != null && XOf(cell) < XOf(added))
   {
    before = (Segment)cell.AhGX;
    cell = cell.ShGg();
   }
   if (cell == null)
   {
    frontier.sqOo(addition);
    return;
   }
   HhGx last = addition.TqOI;
   while (added != null)
   {
    HhGx next = added.ShGg();
    frontier.VqOO(added, cell);
    added = next;
   }
   Segment lastSegment = (Segment)last.AhGX;
   while (cell != null && XOf(cell) < lastSegment.X)
   {
    before = (Segment)frontier.WqOM(cell);
    cell = cell.ShGg();
   }
   // When nothing precedes the splice or the list has ended, the marker keeps its double.MinValue
   // height.
   if (before == null || cell == null)
   {
    return;
   }
   // A frontier cell starting exactly at the marker's X makes the marker redundant.
   if (XOf(cell) == lastSegment.X)
   {
    frontier.WqOM(last);
    return;
   }
   // Otherwise the marker continues the last removed segment's line but keeps its own Valley; e.g.
   // a segment at X 40, Y 10 with slope -1 and a marker at 55 give Y -5.
   double y = before.Y + (lastSegment.X - before.X) * before.Slope;
   Segment replacement = new Segment(lastSegment.X, y, before.Slope, before.Radius, before.Gap, before.Margin, lastSegment.Valley);
   last.AhGX = replacement;
  }

  private static double YOf(HhGx cell)
  {
   return ((Segment)cell.AhGX).Y;
  }

  private static double XOf(HhGx cell)
  {
   return ((Segment)cell.AhGX).X;
  }

  /// <summary>
  /// Throws InvalidOperationException when a cell has no Segment or when X decreases; it runs after
  /// every slanted placement.
  /// </summary>
  private void Validate(qqOh frontier)
  {
   double prevX = double.MinValue;
   for (HhGx cell = frontier.kqOD; cell != null; cell = cell.ShGg())
   {
    if (cell.AhGX == null)
    {
     throw new InvalidOperationException("Cell.getInfo = null: " + cell);
    }
    Segment segment = (Segment)cell.AhGX;
    if (segment.X < prevX)
    {
     throw new InvalidOperationException("Wrong sorting of frontier!");
    }
    prevX = segment.X;
   }
  }

  private double ZeroHigh()
  {
   return 0;
  }

  private double ZeroLow()
  {
   return 0;
  }

  /// <summary>
  /// Direct entry first, then the combined entry of the item's group, else null.
  /// </summary>
  private oqm3 Lookup(object item)
  {
   oqm3 node = this.b(item);
   if (node != null)
   {
    return node;
   }
   object group = groupOfNode[item];
   if (group == null)
   {
    return null;
   }
   return this.b(group);
  }

  public virtual bool y()
  {
   return ignoreSmallNodes;
  }

  public virtual void a(bool value)
  {
   ignoreSmallNodes = value;
  }

  public virtual double z()
  {
   return smallNodeThreshold;
  }

  public virtual void j(double value)
  {
   smallNodeThreshold = value;
  }

  /// <summary>
  /// Second ordering of each component: by Mqm6 through aA0I.uA6H.
  /// </summary>
  private sealed class PositionComparer : IComparer<object>
  {
   public int Compare(object o1, object o2)
   {
    if (o1 == o2)
    {
     return 0;
    }
    oqm3 node1 = (oqm3)o1;
    oqm3 node2 = (oqm3)o2;
    return aA0I.uA6H(node1.Mqm6, node2.Mqm6);
   }
  }

  private sealed class EventComparer : IComparer<object>
  {
   public int Compare(object o1, object o2)
   {
    return aA0I.uA6H(((Event)o1).Position, ((Event)o2).Position);
   }
  }

  /// <summary>
  /// One end of an entry's widened interval in NjeW's sweep.
  /// </summary>
  private sealed class Event
  {
   internal oqm3 Node;
   internal double Position;
   internal bool IsStart;
   internal int Index;
  }

  /// <summary>
  /// Opening (kind 0) or closing (kind 1) point of a segment's reach in Normalize; CompareTo looks
  /// only at Position, so points at the same position compare equal.
  /// </summary>
  private class Switch : IComparable
  {
   internal double Position;
   private sbyte kind;
   internal Segment Line;

   internal Switch(double position, sbyte kind, Segment line)
   {
    Position = position;
    this.kind = kind;
    Line = line;
   }

   internal virtual bool IsOpening()
   {
    return kind == 0;
   }

   public virtual int CompareTo(object o)
   {
    Switch other = (Switch)o;
    if (Position < other.Position)
    {
     return -1;
    }
    if (Position > other.Position)
    {
     return 1;
    }
    return 0;
   }
  }

  private class SweepSet
  {
   private Lqf3 items;

   internal SweepSet()
   {
    items = new Lqf3();
   }

   internal virtual void Add(Segment segment)
   {
    items.Add(segment);
   }

   internal virtual void Remove(Segment segment)
   {
    items.Remove(segment);
   }

   /// <summary>
   /// Returns the tallest active segment (Y + Radius) restarted at x, with its Gap widened so that
   /// Y + Radius + Gap equals the farthest reach of any active segment; e.g. A at Y 10, Radius 2,
   /// Gap 1 and B at Y 8, Radius 1, Gap 6 give A with Gap 3, reaching 15. Returns null when nothing
   /// is active.
   /// </summary>
   internal virtual Segment Top(double x)
   {
    double maxReach = double.MinValue;
    Segment best = null;
    double bestHeight = double.MinValue;
    IIterator itr = items.ri();
    while (itr.HasNext())
    {
     Segment segment = (Segment)itr.Next();
     double height = segment.Y + segment.Radius;
     if (best == null || height > bestHeight)
     {
      best = segment;
      bestHeight = height;
     }
     maxReach = Math.Max(maxReach, height + segment.Gap);
    }
    if (best == null)
    {
     return null;
    }
    double newGap = maxReach - bestHeight;
    return new Segment(x, best.Y, best.Slope, best.Radius, newGap, best.Margin, best.Valley);
   }
  }

  /// <summary>
  /// A sloped frontier segment and the X where it stops; Contains includes both ends.
  /// </summary>
  private class SlopeRange
  {
   private readonly Segment line;
   private readonly double limit;

   internal SlopeRange(Segment line, double limit)
   {
    this.line = line;
    this.limit = limit;
   }

   public virtual Segment Line
   {
    get { return line; }
   }

   public virtual double Limit
   {
    get { return limit; }
   }

   public virtual bool Contains(double x)
   {
    return line.X <= x && limit >= x;
   }
  }

  /// <summary>
  /// One frontier step from X onwards: Y is the height there and the only mutable field, Radius a
  /// half-width, Gap and Margin clearances, Slope the change of Y per unit of X, and Valley the end
  /// flag of the entry that created it.
  /// </summary>
  private sealed class Segment
  {
   internal readonly bool Valley;
   internal readonly double X;
   internal double Y;
   internal readonly double Radius;
   internal readonly double Gap;
   internal readonly double Margin;
   internal readonly double Slope;

   internal Segment(double x, double y) : this(x, y, 0, 0, true)
   {
   }

   internal Segment(double x, double y, double radius, double gap) : this(x, y, radius, gap, true)
   {
   }

   internal Segment(double x, double y, bool valley) : this(x, y, 0, 0, valley)
   {
   }

   /// <summary>
   /// Form (x, y, radius, gap, valley) with slope and margin 0: a call such as (x, y, 0, g, flag)
   /// sets radius 0 and gap g, not a slope; the six-value form puts the slope third.
   /// </summary>
   internal Segment(double x, double y, double radius, double gap, bool valley) : this(x, y, 0, radius, gap, valley)
   {
   }

   internal Segment(double x, double y, double slope, double radius, double gap, bool valley) : this(x, y, slope, radius, gap, 0, valley)
   {
   }

   internal Segment(double x, double y, double slope, double radius, double gap, double margin, bool valley)
   {
    Gap = gap;
    X = x;
    Radius = radius;
    Y = y;
    Valley = valley;
    Slope = slope;
    Margin = margin;
   }
  }

  /// <summary>
  /// First ordering of a component: by type through aA0I.a, then by inner ranges under rules that
  /// differ per type. For type 0, an entry nested in the other comes first, and of two disjoint
  /// entries the left one. For type 3, the enclosing entry and the right one come first. Undecided
  /// type 3 cases fall back to inner start, then inner end.
  /// </summary>
  private class TypeComparer : IComparer<object>, aA0I.pA6A
  {
   public virtual int Compare(object o1, object o2)
   {
    oqm3 n1 = (oqm3)o1;
    oqm3 n2 = (oqm3)o2;
    sbyte e1 = n1.a();
    sbyte e2 = n2.a();
    if (e1 != e2)
    {
     return aA0I.a(e1, e2);
    }
    double left1 = n1.nqmF;
    double right1 = n1.hqmT;
    double left2 = n2.nqmF;
    double right2 = n2.hqmT;
    switch (e1)
    {
     case 3:
      if (left1 < left2 && right1 > right2)
      {
       return -1;
      }
      if (left1 > left2 && right1 < right2)
      {
       return 1;
      }
      if (right1 < left2)
      {
       return 1;
      }
      if (right2 < left1)
      {
       return -1;
      }
      break;
     case 2:
      if (left1 > left2 && right1 > right2)
      {
       return -1;
      }
      if (left1 <= left2 && right1 <= right2)
      {
       return 1;
      }
      if (left1 == left2)
      {
       return right1 > right2 ? -1 : 1;
      }
      if (right1 != right2)
      {
       return left1 <= left2 ? -1 : 1;
      }
      return left1 > left2 ? -1 : 1;
     case 1:
      if (left1 < left2 && right1 < right2)
      {
       return -1;
      }
      if (left1 >= left2 && right1 >= right2)
      {
       return 1;
      }
      if (left1 == left2)
      {
       return right1 < right2 ? -1 : 1;
      }
      if (right1 != right2)
      {
       return left1 >= left2 ? -1 : 1;
      }
      return left1 < left2 ? -1 : 1;
     case 0:
      if (left1 > left2 && right1 < right2)
      {
       return -1;
      }
      if (left1 <= left2 && right1 >= right2)
      {
       return 1;
      }
      if (right1 < left2)
      {
       return -1;
      }
      if (right1 >= left2)
      {
       return 1;
      }
      break;
    }
    int result = aA0I.uA6H(left1, left2);
    if (result != 0)
    {
     return result;
    }
    result = aA0I.uA6H(right1, right2);
    if (result != 0)
    {
     return result;
    }
    return -aA0I.uA6H(left1, left2);
   }
  }

  /// <summary>
  /// One entry to place: an interval lqm9..XqmU, with lqm9 not above XqmU when built through the a
  /// factories, an inner range nqmF..hqmT inside it, the registered object pqm0, and the result
  /// Mqm6.
  /// </summary>
  internal class oqm3
  {
   public readonly double lqm9;
   public readonly double XqmU;
   public readonly double nqmF;
   public readonly double hqmT;
   public readonly object pqm0;
   /// <summary>
   /// NaN until placed or when dropped as too small; holds the provisional rank during NjeW.
   /// </summary>
   public double Mqm6;
   /// <summary>
   /// Half the entry's width.
   /// </summary>
   internal readonly double vqmv;
   /// <summary>
   /// dqmB is set for a qqOh with more than one member, and UqmE for a vqjC marker.
   /// </summary>
   internal readonly bool dqmB;
   internal readonly bool UqmE;
   /// <summary>
   /// xqme is the left skip and Pqm2 the right skip; they are swapped while the entry is placed on
   /// the lower frontier.
   /// </summary>
   internal double xqme;
   internal double Pqm2;
   /// <summary>
   /// Sqmb is added above the placed position, and tqmi becomes the margin of the entry's frontier
   /// segments.
   /// </summary>
   internal double Sqmb;
   internal double tqmi;
   /// <summary>
   /// Larger of the two skips; it widens the interval in NjeW's sweep and in CompareNodes.
   /// </summary>
   internal double zqmM;
   /// <summary>
   /// Hqmk is the floor for the placed position, and fqmc the ceiling against which overflow is
   /// measured.
   /// </summary>
   public double Hqmk;
   public double fqmc;
   /// <summary>
   /// Type from the end flags: 0 both ends flagged, 1 only the high end, 2 only the low end, 3
   /// neither.
   /// </summary>
   public sbyte Bqmd;
   internal GqGl bqmx;
   /// <summary>
   /// Slanted entries are placed by PlaceSlanted with ramps instead of a plateau.
   /// </summary>
   public readonly bool Dqmg;
   /// <summary>
   /// Where a slanted shape's flat part starts and ends; both begin as the inner bounds.
   /// </summary>
   public double Dqmo;
   public double HqmW;
   /// <summary>
   /// Floor and ceiling references, read only by PlaceScaled.
   /// </summary>
   internal double YqmN = double.MinValue;
   internal double oqm7 = double.MaxValue;
   /// <summary>
   /// Width that sets the ramp length of slanted shapes.
   /// </summary>
   public double Mqm5 = 20;
   /// <summary>
   /// Index within the component NjeW is building; -1 before.
   /// </summary>
   internal int AqmX = -1;

   internal oqm3(object node, double width, double low, double innerLow, double high, double innerHigh, sbyte type, double minimumJunction, double maximumJunction, double skipLeft, double skipRight, double outsideNodeGap, double outsideRouteGap, bool useOutside, double outsideWidth, double innerStart, double innerEnd)
   {
    this.dqmB = node is qqOh && ((qqOh)node).Count > 1;
    this.UqmE = node is vqjC;
    this.zqmM = Math.Max(skipLeft, skipRight);
    this.xqme = skipLeft;
    this.Pqm2 = skipRight;
    this.Sqmb = outsideNodeGap;
    this.tqmi = outsideRouteGap;
    this.Hqmk = minimumJunction;
    this.fqmc = maximumJunction;
    this.vqmv = width * 0.5;
    this.pqm0 = node;
    this.Mqm6 = double.NaN;
    this.Bqmd = type;
    this.lqm9 = low;
    this.XqmU = high;
    this.nqmF = innerLow;
    this.hqmT = innerHigh;
    this.Dqmg = useOutside;
    this.Mqm5 = outsideWidth;
    this.Dqmo = innerStart;
    this.HqmW = innerEnd;
   }

   public virtual sbyte a()
   {
    return Bqmd;
   }

   internal static oqm3 a(object node, double width, double low, bool lowFlag, double high, bool highFlag, double skipLeft, double skipRight)
   {
    return a(node, width, low, lowFlag, high, highFlag, double.MinValue, double.MaxValue, skipLeft, skipRight);
   }

   internal static oqm3 a(object node, double width, double low, bool lowFlag, double high, bool highFlag, double minimumJunction, double maximumJunction, double skipLeft, double skipRight)
   {
    return a(node, width, low, lowFlag, high, highFlag, minimumJunction, maximumJunction, skipLeft, skipRight, false, 0);
   }

   internal static oqm3 a(object node, double width, double low, bool lowFlag, double high, bool highFlag, double skipLeft, double skipRight, bool useOutside, double outsideWidth)
   {
    return a(node, width, low, lowFlag, high, highFlag, double.MinValue, double.MaxValue, skipLeft, skipRight, useOutside, outsideWidth);
   }

   internal static oqm3 a(object node, double width, double low, bool lowFlag, double high, bool highFlag, double minimumJunction, double maximumJunction, double skipLeft, double skipRight, bool useOutside, double outsideWidth)
   {
    return a(node, width, low, lowFlag, high, highFlag, minimumJunction, maximumJunction, skipLeft, skipRight, 0, 0, useOutside, outsideWidth);
   }

   internal static oqm3 a(object node, double width, double low, bool lowFlag, double high, bool highFlag, double minimumJunction, double maximumJunction, double skipLeft, double skipRight, double outsideNodeGap, double outsideRouteGap, bool useOutside, double outsideWidth)
   {
    return a(node, width, low, low, lowFlag, high, high, highFlag, minimumJunction, maximumJunction, skipLeft, skipRight, outsideNodeGap, outsideRouteGap, useOutside, outsideWidth);
   }

   /// <summary>
   /// When an inner bound differs from its outer bound, both flags must be equal and the inner
   /// range must lie inside the outer one, else ArgumentException. The type comes from the flags at
   /// the lower and upper coordinate; with low &gt; high, ends, inner values and flags swap
   /// together, e.g. low 30 flagged and high 10 unflagged give [10, 30] of type 1.
   /// </summary>
   internal static oqm3 a(object node, double width, double low, double innerLow, bool lowFlag, double high, double innerHigh, bool highFlag, double minimumJunction, double maximumJunction, double skipLeft, double skipRight, double outsideNodeGap, double outsideRouteGap, bool useOutside, double outsideWidth)
   {
    if (innerLow != low || innerHigh != high)
    {
     if (lowFlag != highFlag)
     {
      throw new ArgumentException();
     }
     if (low < high)
     {
      if (innerLow < low || innerHigh > high)
      {
       throw new ArgumentException();
      }
     }
     if (low > high)
     {
      if (innerLow > low || innerHigh < high)
      {
       throw new ArgumentException();
      }
     }
    }
    sbyte type;
    if (low > high)
    {
     if (highFlag)
     {
      type = lowFlag ? (sbyte)0 : (sbyte)2;
     }
     else
     {
      type = lowFlag ? (sbyte)1 : (sbyte)3;
     }
     return new oqm3(node, width, high, innerHigh, low, innerLow, type, minimumJunction, maximumJunction, skipLeft, skipRight, outsideNodeGap, outsideRouteGap, useOutside, outsideWidth, innerHigh, innerLow);
    }
    if (lowFlag)
    {
     type = highFlag ? (sbyte)0 : (sbyte)2;
    }
    else
    {
     type = highFlag ? (sbyte)1 : (sbyte)3;
    }
    return new oqm3(node, width, low, innerLow, high, innerHigh, type, minimumJunction, maximumJunction, skipLeft, skipRight, outsideNodeGap, outsideRouteGap, useOutside, outsideWidth, innerLow, innerHigh);
   }
  }
 }
}
