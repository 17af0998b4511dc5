/*
 * Lays out a graph as circles: nodes are grouped into partitions through SqgH, each partition is
 * drawn by circleLayouter, and the partition graph is arranged by treeLayouter. LayoutCircles runs
 * these steps in order. It places each partition, derives tree and edge angles, runs the tree
 * layout, then turns partition-relative node coordinates into absolute ones by adding each
 * partition center. After that it compacts nodes around labels, routes edges inside and between
 * partitions, places node labels and cleans up its temporary data providers. The steps share state
 * through fields: layoutGraph, circleLayouter, treeLayouter, originalNodeSizes and bundlingActive.
 * ApplyLayout sets bundlingActive and swaps stages and edge marks around the call to
 * base.ApplyLayout, then restores what it replaced. Nested classes handle overlap tests, label
 * boxes, angle comparisons and per-edge tree walks.
 */
using System;
using System.Collections.Generic;

namespace viewerDemo
{
  /// <summary>
  /// Public setters check their ranges and throw ArgumentException, so a field never holds an
  /// out-of-range style or policy; all geometry is done by LayoutCircles and its private helpers.
  /// </summary>
  public class CircularLayouter : bAT6
  {
    /// <summary>
    /// The key for the edge directedness data provider.
    /// </summary>
    public static readonly phhg<double> EdgeDirectednessDpKey = new phhg<double>(typeof(CircularLayouter), "CircularLayout", "EdgeDirectednessDpKey");

    /// <summary>
    /// The key for the circle id data provider.
    /// </summary>
    public static readonly ThhK<int> CircleIdDpKey = new ThhK<int>(typeof(CircularLayouter), "CircularLayout", "CircleIdDpKey");

    /// <summary>
    /// Holds the same key instance as SqgH.Nqgl, so a provider registered under either name is
    /// found under both.
    /// </summary>
    public static readonly ThhK<object> PartitionIdDpKey = SqgH.Nqgl;

    /// <summary>
    /// The key for the exterior edges data provider.
    /// </summary>
    public static readonly phhg<bool> ExteriorEdgesDpKey = new phhg<bool>(typeof(CircularLayouter), "CircularLayout", "ExteriorEdgesDpKey");

    /// <summary>
    /// The same key instance as jqdY.fqdu; LayoutCircles registers routerEdges under it while
    /// bundling is active and removes it again before returning.
    /// </summary>
    private static readonly phhg<bool> BundleEdgesDpKey = jqdY.fqdu;

    /// <summary>
    /// ResizeNode multiplies a square side by this value because a square of side s turned to any
    /// angle about its center fits in a square of side s·√2; for example a side of 20 becomes about
    /// 28.28.
    /// </summary>
    private static readonly double SquareRootOfTwo = Math.Sqrt(2d);

    // Special marker object.
    private static readonly object NoValue = new object();

    /// <summary>
    /// Kept in 0..3 by the LayoutStyle setter; 1 turns bundling off in IsBundlingActive, 2 makes
    /// ApplyLayout wrap the routing stage, and 3 changes label centering in UseCenteredLabels and
    /// PrepareNodesForLabels.
    /// </summary>
    private sbyte layoutStyle;
    private LqyC layoutGraph;
    private cVfv circleLayouter;
    private xqg2 treeLayouter;
    /// <summary>
    /// Chooses the circleLayouter type (0 cVfv, 1 and 2 EVf3 with a flag off or on, 3 Aqds); a
    /// nonzero value also turns off bundling and curved routing, and 3 switches on the square
    /// compact bounds.
    /// </summary>
    private sbyte partitionLayoutStyle;
    private bool alignTrees;
    private bool considerNodeLabels;
    private bool integratedNodeLabeling;
    /// <summary>
    /// Filled by PrepareNodesForLabels before it enlarges nodes and read back by RestoreNodeSizes,
    /// so the two calls have to stay paired or nodes keep their enlarged size.
    /// </summary>
    private NqCc originalNodeSizes;
    private iq4j edgeBundling;
    /// <summary>
    /// Recomputed at the start of every ApplyLayout and read throughout LayoutCircles; it decides
    /// whether bundle data is collected, hidden edges are bundled and temporary edge maps are
    /// created.
    /// </summary>
    private bool bundlingActive;
    /// <summary>
    /// 0 skips the whole exterior routing path in LayoutCircles (no WqxA router, no exteriorInfos);
    /// 1..3 are passed through to WqxA.
    /// </summary>
    private sbyte edgeRoutingPolicy;
    private ExteriorEdgeDescriptor exteriorEdgeDescriptor;
    private dhqK defaultEdgeDescriptor;
    private sbyte starSubstructureStyle;
    private bool skipPartitionEdgeRouting = true;
    private double nodeLabelSpacing = 2d;
    private sbyte nodeLabelingPolicy = 1;
    private int starSubstructureSize = 4;
    private bool starSubstructuresEnabled = true;

    public CircularLayouter()
    {
      edgeBundling = new iq4j();
      exteriorEdgeDescriptor = new ExteriorEdgeDescriptor();
      defaultEdgeDescriptor = new dhqK();
      // partitionLayoutStyle still holds its default 0 at this point, so the cVfv branch runs; the
      // cases repeat the PartitionLayoutStyle setter.
      switch (partitionLayoutStyle)
      {
        case 0:
          circleLayouter = new cVfv();
          break;
        case 1:
        {
          EVf3 diskLayouter = new EVf3();
          diskLayouter.a(false);
          circleLayouter = diskLayouter;
          break;
        }
        case 2:
        {
          EVf3 diskLayouter = new EVf3();
          diskLayouter.a(true);
          circleLayouter = diskLayouter;
          break;
        }
        case 3:
          circleLayouter = new Aqds();
          break;
      }
      treeLayouter = new xqg2();
      ((KlRg)gjiE).Tjwu(Eqzs.Rows);
      // The label stage is adjusted only when djig is an xlQW; any other stage type is left
      // untouched.
      mqZr labelStage = djig;
      if (labelStage is xlQW)
      {
        ((xlQW)labelStage).eYFA(false);
        ((xlQW)labelStage).HYUQ(true);
      }
    }

    /// <summary>
    /// Only valid after PartitionLayoutStyle is set to 3, because only then is circleLayouter an
    /// Aqds; any other layouter throws. The first flag is on when either label option is on, and
    /// the policy is forwarded only with integrated labeling.
    /// </summary>
    private cVfv ConfigureCompactLayouter()
    {
      if (!(circleLayouter is Aqds))
      {
        throw new InvalidOperationException("Trying to configure another layouter as multi cycle layouter");
      }
      Aqds layouter = (Aqds)circleLayouter;
      layouter.a(considerNodeLabels || integratedNodeLabeling);
      layouter.b(integratedNodeLabeling);
      if (integratedNodeLabeling)
      {
        layouter.a(nodeLabelingPolicy);
      }
      return layouter;
    }

    public virtual bool ConsiderNodeLabels
    {
      get
      {
        return considerNodeLabels;
      }
      set
      {
        considerNodeLabels = value;
      }
    }

    public virtual bool IntegratedNodeLabeling
    {
      get
      {
        return integratedNodeLabeling;
      }
      set
      {
        integratedNodeLabeling = value;
      }
    }

    /// <summary>
    /// Zero is allowed. The value is the gap between stacked labels, and in PlaceLabels also the
    /// gap between the node's circle and its outside labels.
    /// </summary>
    public virtual double NodeLabelSpacing
    {
      get
      {
        return nodeLabelSpacing;
      }
      set
      {
        if (value >= 0d)
        {
          nodeLabelSpacing = value;
        }
        else
        {
          throw new ArgumentException("Node label spacing may not be negative");
        }
      }
    }

    /// <summary>
    /// Values outside 0..2 are rejected. 2 makes every label centered in UseCenteredLabels and
    /// skips AssignLabelPlacement, and 1 stops IsChainEnd from ever reporting a chain end.
    /// </summary>
    public virtual NodeLabelingPolicy NodeLabelingPolicy
    {
      get
      {
        return (NodeLabelingPolicy)nodeLabelingPolicy;
      }
      set
      {
        sbyte v = (sbyte)value;
        if (v < 0 || v > 2)
        {
          throw new ArgumentException("Invalid node labeling policy: " + (sbyte)value);
        }
        nodeLabelingPolicy = (sbyte)value;
      }
    }

    public virtual bool SkipPartitionEdgeRouting
    {
      get
      {
        return skipPartitionEdgeRouting;
      }
      set
      {
        skipPartitionEdgeRouting = value;
      }
    }

    public virtual bool AlignTrees
    {
      get
      {
        return alignTrees;
      }
      set
      {
        alignTrees = value;
      }
    }

    public virtual StarSubstructureStyle StarSubstructureStyle
    {
      get
      {
        return (StarSubstructureStyle)starSubstructureStyle;
      }
      set
      {
        sbyte v = (sbyte)value;
        if (v < 0 || v > 2)
        {
          throw new ArgumentException("Invalid star substructure style: " + (sbyte)value);
        }
        starSubstructureStyle = (sbyte)value;
      }
    }

    /// <summary>
    /// A size below 3 throws, so a star here always has at least three nodes.
    /// </summary>
    public virtual int StarSubstructureSize
    {
      get
      {
        return starSubstructureSize;
      }
      set
      {
        if (value < 3)
        {
          throw new ArgumentException("Star structure size (number of nodes) must at least be 3");
        }
        starSubstructureSize = value;
      }
    }

    public virtual bool StarSubstructuresEnabled
    {
      get
      {
        return starSubstructuresEnabled;
      }
      set
      {
        starSubstructuresEnabled = value;
      }
    }

    /// <summary>
    /// No field backs this property; the value lives on treeLayouter, so setting it here changes
    /// the tree layouter returned by TreeLayouter.
    /// </summary>
    public virtual int MinimumNodeDistance
    {
      get
      {
        return gqw7.a(treeLayouter.c());
      }
      set
      {
        treeLayouter.a((double)value);
      }
    }

    public virtual xhqw LayoutStyle
    {
      get
      {
        return (xhqw)layoutStyle;
      }
      set
      {
        sbyte v = (sbyte)value;
        if (v < 0 || v > 3)
        {
          throw new ArgumentException("Unknown layout style: " + (sbyte)value);
        }
        layoutStyle = (sbyte)value;
      }
    }

    /// <summary>
    /// Returns whichever layouter PartitionLayoutStyle last created; after the style changes, a
    /// reference taken earlier points to the discarded layouter.
    /// </summary>
    public virtual cVfv SingleCycleLayouter
    {
      get
      {
        return circleLayouter;
      }
    }

    public virtual oqgx TreeLayouter
    {
      get
      {
        return treeLayouter;
      }
    }

    /// <summary>
    /// Every assignment creates a fresh layouter, so settings made through SingleCycleLayouter are
    /// lost. An invalid value throws before either field changes.
    /// </summary>
    public virtual dhqQ PartitionLayoutStyle
    {
      get
      {
        return (dhqQ)partitionLayoutStyle;
      }
      set
      {
        switch ((sbyte)value)
        {
          case 0:
            circleLayouter = new cVfv();
            break;
          case 1:
          {
            EVf3 diskLayouter = new EVf3();
            diskLayouter.a(false);
            circleLayouter = diskLayouter;
            break;
          }
          case 2:
          {
            EVf3 diskLayouter = new EVf3();
            diskLayouter.a(true);
            circleLayouter = diskLayouter;
            break;
          }
          case 3:
            circleLayouter = new Aqds();
            break;
          default:
            throw new ArgumentException("Unknown partition layout style!");
        }
        partitionLayoutStyle = (sbyte)value;
      }
    }

    /// <exception cref="ArgumentException">if value is <see langword="null"/>.</exception>
    public virtual ExteriorEdgeDescriptor ExteriorEdgeDescriptor
    {
      get
      {
        return exteriorEdgeDescriptor;
      }
      set
      {
        if (value == null)
        {
          throw new ArgumentException("Exterior edge descriptor must not be null.");
        }
        exteriorEdgeDescriptor = value;
      }
    }

    /// <exception cref="ArgumentException">if the specified value is <see langword="null"/></exception>
    public virtual dhqK DefaultEdgeDescriptor
    {
      get
      {
        return defaultEdgeDescriptor;
      }
      set
      {
        if (value == null)
        {
          throw new ArgumentException("Default edge descriptor must not be null.");
        }
        defaultEdgeDescriptor = value;
      }
    }

    /// <summary>
    /// Any nonzero value makes LayoutCircles build a WqxA router and route exterior edges per
    /// partition.
    /// </summary>
    public virtual ohlV EdgeRoutingPolicy
    {
      get
      {
        return (ohlV)edgeRoutingPolicy;
      }
      set
      {
        sbyte v = (sbyte)value;
        if (v < 0 || v > 3)
        {
          throw new ArgumentException("Unknown edge routing policy: " + (sbyte)value);
        }
        edgeRoutingPolicy = (sbyte)value;
      }
    }

    /// <summary>
    /// Each of these four overrides only forwards to the base implementation.
    /// </summary>
    public override void RjiQ(bool value)
    {
      base.RjiQ(value);
    }

    public override void sjiy(bool value)
    {
      base.sjiy(value);
    }

    public override void hjir(bool value)
    {
      base.hjir(value);
    }

    public override void QjiD(bool value)
    {
      base.QjiD(value);
    }

    public virtual iq4j EdgeBundling
    {
      get
      {
        return edgeBundling;
      }
    }

    /// <summary>
    /// Nothing is written when no provider is registered under CircleIdDpKey, or when the provider
    /// is not also an IDataAcceptor.
    /// </summary>
    private void WriteCircleIds(LqyC graph, SqgH partitionGraph)
    {
      IDataProvider dp = graph.ijb7(CircleIdDpKey);
      if (dp == null)
      {
        return;
      }
      bool writable = dp is IDataAcceptor;
      int circleId = 0;
      // Without a partition graph every node gets circle id 0.
      if (partitionGraph == null)
      {
        for (gqJh nodes = graph.Vjbm(); nodes.vj5N(); nodes.fj57())
        {
          if (writable)
          {
            ((IDataAcceptor)dp).SetInt(nodes.qjnJ, circleId);
          }
        }
        return;
      }
      // Kj26 and fjbI bracket the partition loop. Inside it, the layoutGraph nodes visited between
      // d(partitionNode) and e(partitionNode) get the current id, and ids count up 0, 1, 2 in
      // partition order.
      partitionGraph.Kj26();
      for (gqJh partitions = partitionGraph.Vjbm(); partitions.vj5N(); partitions.fj57())
      {
        rAp6 partitionNode = partitions.qjnJ;
        partitionGraph.d(partitionNode);
        for (gqJh nodes = graph.Vjbm(); nodes.vj5N(); nodes.fj57())
        {
          if (writable)
          {
            ((IDataAcceptor)dp).SetInt(nodes.qjnJ, circleId);
          }
        }
        circleId++;
        partitionGraph.e(partitionNode);
      }
      partitionGraph.fjbI();
    }

    /// <summary>
    /// Compact style (3) always answers false here, even with label flags set. Otherwise either
    /// label flag is enough. Without flags, the method scans the Wlql.LlqP provider and answers
    /// true for the first node whose value is non-null and not Wlql.Alqj; no provider or an empty
    /// graph gives false.
    /// </summary>
    private bool HasNodeLabelsToConsider(LqyC graph)
    {
      if (IsCompactPartitionStyle())
      {
        return false;
      }
      if (considerNodeLabels || integratedNodeLabeling)
      {
        return true;
      }
      IDataProvider dp = graph.ijb7(Wlql.LlqP);
      if (dp == null)
      {
        return false;
      }
      for (gqJh nodes = graph.Vjbm(); nodes.vj5N(); nodes.fj57())
      {
        Wlql value = (Wlql)dp.Get(nodes.qjnJ);
        if (value != null && !value.Equals(Wlql.Alqj))
        {
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// Bundling needs partition style 0, a layout style other than 1, and at least two edges that
    /// CountBundledEdges reports as bundled; a single bundled edge gives false.
    /// </summary>
    private bool IsBundlingActive(LqyC graph)
    {
      if (partitionLayoutStyle != 0)
      {
        return false;
      }
      if (layoutStyle == 1)
      {
        return false;
      }
      return CountBundledEdges(graph, EdgeBundling) > 1;
    }

    /// <summary>
    /// Without a provider under iq4j.Yq4Y, the default descriptor decides for all edges at once:
    /// every edge (vAmy) or none. With a provider, each null entry falls back to the default.
    /// Example: three edges whose descriptors are xjDG true, false and null, with a default that is
    /// true, give 2.
    /// </summary>
    private static int CountBundledEdges(LqyC graph, iq4j bundling)
    {
      IDataProvider dp = graph.ijb7(iq4j.Yq4Y);
      if (dp == null)
      {
        return bundling.XjDU.xjDG() ? graph.vAmy() : 0;
      }
      int count = 0;
      for (fqJR edges = graph.Cjbp(); edges.vj5N(); edges.fj57())
      {
        object descriptor = dp.Get(edges.SjnK);
        if (descriptor == null)
        {
          if (bundling.XjDU.xjDG())
          {
            count++;
          }
        }
        else if (((Lq4h)descriptor).xjDG())
        {
          count++;
        }
      }
      return count;
    }

    /// <summary>
    /// A null dp or a null entry falls back to the EdgeBundling default descriptor.
    /// </summary>
    private Lq4h GetBundleDescriptor(zaldaNia.Algorithms.Edge edge, IDataProvider dp)
    {
      if (dp != null && dp.Get(edge) != null)
      {
        return (Lq4h)dp.Get(edge);
      }
      return EdgeBundling.XjDU;
    }

    /// <summary>
    /// An edge whose descriptor answers xjDG false gets a mark: the selection's value when a
    /// selection exists, otherwise true. Bundled edges are skipped and keep whatever the new map
    /// holds by default. The map replaces the provider under ElqN.Elqk, and ApplyLayout puts the
    /// caller's provider back afterwards.
    /// </summary>
    private void MarkUnbundledEdges(LqyC graph, IDataProvider selection)
    {
      bool hasSelection = selection != null;
      IDataProvider dp = graph.ijb7(iq4j.Yq4Y);
      Lq4h defaultDescriptor = edgeBundling.XjDU;
      XqXT marks = uhOT.ahOd();
      for (fqJR edges = graph.Cjbp(); edges.vj5N(); edges.fj57())
      {
        zaldaNia.Algorithms.Edge edge = edges.SjnK;
        Lq4h descriptor = defaultDescriptor;
        if (dp != null)
        {
          object value = dp.Get(edge);
          if (value != null)
          {
            descriptor = (Lq4h)value;
          }
        }
        if (descriptor.xjDG())
        {
          continue;
        }
        if (hasSelection)
        {
          marks.SetBool(edge, selection.GetBool(edge));
        }
        else
        {
          marks.SetBool(edge, true);
        }
      }
      graph.ujeh(ElqN.Elqk, marks);
    }

    /// <summary>
    /// Each node whose filter.a test is false gets a list, which may be empty; filtered nodes get
    /// no entry, and later code treats that as having no label obstacles.
    /// </summary>
    private NqCc CollectLabelBoxes(aqdT filter)
    {
      NqCc result = uhOT.chOk();
      for (gqJh nodes = layoutGraph.Vjbm(); nodes.vj5N(); nodes.fj57())
      {
        rAp6 node = nodes.qjnJ;
        if (filter.a(node))
        {
          continue;
        }
        vAxE nodeBox = layoutGraph.QjaU(node);
        gAYd[] labels = layoutGraph.Ej2R(node);
        qqOh boxes = new qqOh();
        for (int i = 0; i < labels.Length; i++)
        {
          gAYd label = labels[i];
          // With integrated labeling, the label box is given the up vector (0, -1) and centered on
          // the node center, because PrepareNodesForLabels and PlaceLabels later decide where it
          // really goes.
          if (integratedNodeLabeling)
          {
            nhmK box = label.CjeS;
            box.UYve(0d, -1d);
            boxes.Add(new LabelBox(this, null, node, new vAxE(layoutGraph.ajKU(node) - box.Aj2A * 0.5, layoutGraph.EjKF(node) - box.Vj2V * 0.5, box.Aj2A, box.Vj2V)));
          }
          else
          {
            // Otherwise the box comes from the label's own model; boxes that lie inside the node
            // box are dropped, since enlarging the node cannot make room for them.
            vAxE bounds = labels[i].hjez.HjEM(labels[i].CjeS.lj5o, layoutGraph.yj2l(node), labels[i].djeQ).Oje4;
            if (!nodeBox.SjbO(bounds))
            {
              boxes.Add(new LabelBox(this, null, node, bounds));
            }
          }
        }
        result.Set(node, boxes);
      }
      return result;
    }

    /// <summary>
    /// Pulls the nodes of group toward their common center until they overlap one another or their
    /// labels, or until the first node comes within outerRadius. Fewer than two nodes leave
    /// everything unchanged.
    /// </summary>
    private void CompactNodes(Cqsf group, Cqsf allNodes, NqCc labelBoxes)
    {
      if (group.Count < 2)
      {
        return;
      }
      NqCc inGroup = uhOT.chOk();
      for (gqJh nodes = group.iqsw(); nodes.vj5N(); nodes.fj57())
      {
        inGroup.SetBool(nodes.qjnJ, true);
      }
      // The center comes from the first node positions of the group. distance is measured once,
      // before any move, and fixes the step size of the second phase.
      fhpl center = GetCenter(group.iqsw(), layoutGraph);
      rAp6 first = group.CqsZ();
      double distance = fhpl.Distance(center, layoutGraph.JjK9(first));
      double outerRadius = 0d;
      // outerRadius is the farthest distance from the center to any node outside the group; while
      // it is 0 that stop rule stays off.
      if (center != null)
      {
        for (gqJh nodes = layoutGraph.Vjbm(); nodes.vj5N(); nodes.fj57())
        {
          rAp6 node = nodes.qjnJ;
          if (!inGroup.GetBool(node))
          {
            outerRadius = Math.Max(outerRadius, fhpl.Distance(center.rhp3, center.LhpO, layoutGraph.ajKU(node), layoutGraph.EjKF(node)));
          }
        }
      }
      // ScaleAndCheckOverlaps overwrites this map with each moved node's position from before the
      // scaling step, so RestorePositions always steps back exactly one scaling.
      NqCc previousPositions = uhOT.chOk();
      // Coarse phase with at most 20 steps of factor 0.9. If all 20 steps end without a stop, the
      // restore below still undoes the 20th.
      for (int i = 0; i < 20; i++)
      {
        if (ScaleAndCheckOverlaps(allNodes, inGroup, labelBoxes, center, 0.9, previousPositions))
        {
          break;
        }
        if (outerRadius > 0d && fhpl.Distance(center, layoutGraph.JjK9(first)) < outerRadius)
        {
          break;
        }
      }
      RestorePositions(group, previousPositions);
      // Fine phase: each step moves the first node about 5 units closer. Example: a distance of
      // 100 gives factor 0.95, so a node 100 away moves to 95 in the first step.
      double factor = 1d - 5d / distance;
      for (int i = 0; i < 10; i++)
      {
        if (ScaleAndCheckOverlaps(allNodes, inGroup, labelBoxes, center, factor, previousPositions))
        {
          break;
        }
        if (outerRadius > 0d && fhpl.Distance(center, layoutGraph.JjK9(first)) < outerRadius)
        {
          break;
        }
      }
      RestorePositions(group, previousPositions);
    }

    /// <summary>
    /// Each node of nodes is expected to have an entry in positions, written by
    /// ScaleAndCheckOverlaps.
    /// </summary>
    private void RestorePositions(Cqsf nodes, NqCc positions)
    {
      for (gqJh it = nodes.iqsw(); it.vj5N(); it.fj57())
      {
        rAp6 node = it.qjnJ;
        fhpl position = (fhpl)positions.Get(node);
        layoutGraph.djKu(node, position);
      }
    }

    /// <summary>
    /// Grows the box by margin on all four sides. Example: (10, 20, 30, 40) with margin 2 becomes
    /// (8, 18, 34, 44).
    /// </summary>
    private static vAxE Enlarge(vAxE box, double margin)
    {
      return new vAxE(box.X - margin, box.Y - margin, box.Width + 2d * margin, box.Height + 2d * margin);
    }

    /// <summary>
    /// Moves each node marked in moved by factor toward center, (p − c)·factor + c, so (100, 0)
    /// around (0, 0) with factor 0.9 becomes (90, 0). It then checks every node and label box for
    /// spacing violations. The moved positions stay in place even when an overlap is found; the
    /// caller undoes them with RestorePositions.
    /// </summary>
    private bool ScaleAndCheckOverlaps(Cqsf nodes, NqCc moved, NqCc labelBoxes, fhpl center, double factor, NqCc previousPositions)
    {
      double spacing = circleLayouter.ojcJ();
      // The label gap is the circle layouter's spacing capped at 2.
      double labelSpacing = Math.Min(spacing, 2d);
      qqOh boxes = new qqOh();
      for (gqJh it = nodes.iqsw(); it.vj5N(); it.fj57())
      {
        rAp6 node = it.qjnJ;
        if (moved.GetBool(node))
        {
          fhpl position = layoutGraph.JjK9(node);
          previousPositions.Set(node, position);
          double centerX = center.X;
          double centerY = center.Y;
          layoutGraph.djKu(node, new fhpl((position.X - centerX) * factor + centerX, (position.Y - centerY) * factor + centerY));
        }
        vAxE bounds = Wlql.hlqG(layoutGraph, node);
        // Boxes are padded by half the gap, so two padded boxes touch exactly when their real
        // boxes are one full gap apart.
        boxes.Add(new BoxItem(Enlarge(bounds, spacing * 0.5), bounds, node, 0));
        qqOh labels = (qqOh)labelBoxes.Get(node);
        if (labels == null)
        {
          continue;
        }
        for (WVYw cursor = labels.Cursor(); cursor.vj5N(); cursor.fj57())
        {
          vAxE labelBounds = ((LabelBox)cursor.sj55).Bounds;
          boxes.Add(new BoxItem(Enlarge(labelBounds, labelSpacing * 0.5), labelBounds, node, 1));
        }
      }
      // The handler ignores pairs where neither node moved, so only the compacted group can
      // trigger a stop.
      OverlapHandler handler = new OverlapHandler(spacing, labelSpacing, moved);
      lAu0.MAu6(boxes, handler);
      return handler.HasOverlap;
    }

    /// <summary>
    /// The checks run in a fixed order and the first match decides. Policy 2 or a nonzero partition
    /// style gives true, layout style 3 gives false, no partition graph gives true, an exterior
    /// node gives false, and policy 1 gives true. For policy 0, a partition holding more than one
    /// node or one whose EApx() exceeds 2 gives true.
    /// </summary>
    private bool UseCenteredLabels(rAp6 node, SqgH partitionGraph)
    {
      if (nodeLabelingPolicy == 2)
      {
        return true;
      }
      if (partitionLayoutStyle != 0)
      {
        return true;
      }
      if (layoutStyle == 3)
      {
        return false;
      }
      if (partitionGraph == null)
      {
        return true;
      }
      if (IsExteriorNode(node, partitionGraph))
      {
        return false;
      }
      if (nodeLabelingPolicy != 0)
      {
        return true;
      }
      rAp6 partitionNode = partitionGraph.f(node);
      if (partitionGraph.a(partitionNode).Count > 1)
      {
        return true;
      }
      return partitionNode.EApx() > 2;
    }

    /// <summary>
    /// For every unfiltered node, labelInfos must hold a LabelInfo whenever partitionGraph is
    /// non-null, because its PartitionCenter is overwritten before the labels are placed.
    /// </summary>
    private void PlaceNodeLabels(LqyC graph, NqCc labelInfos, SqgH partitionGraph, aqdT filter)
    {
      for (gqJh nodes = graph.Vjbm(); nodes.vj5N(); nodes.fj57())
      {
        rAp6 node = nodes.qjnJ;
        if (filter.a(node))
        {
          continue;
        }
        if (partitionGraph != null)
        {
          rAp6 partitionNode = partitionGraph.f(node);
          ((LabelInfo)labelInfos.Get(node)).PartitionCenter = partitionGraph.JjK9(partitionNode);
        }
        PlaceLabels(graph, node, labelInfos);
      }
    }

    /// <summary>
    /// Stacks all labels of node along an up vector, which stays (0, −1) for centered labels. For
    /// other labels, up is derived from a direction: toward the neighbor on the first incoming edge
    /// (CApn) when YAp5() &gt; 0, otherwise on the first outgoing edge (GApt), or else toward the
    /// partition center.
    /// </summary>
    private void PlaceLabels(LqyC graph, rAp6 node, NqCc labelInfos)
    {
      LabelInfo info = (LabelInfo)labelInfos.Get(node);
      nhpx up;
      fhpl anchor = graph.JjK9(node);
      nhpx direction = null;
      up = new nhpx(0d, -1d);
      bool centered = info.Centered;
      if (!centered)
      {
        if (info.AlongEdge)
        {
          zaldaNia.Algorithms.Edge edge = node.YAp5() > 0 ? node.CApn : node.GApt;
          if (edge != null)
          {
            direction = new nhpx(graph.JjK9(node), node.YAp5() > 0 ? graph.JjK9(edge.Source) : graph.JjK9(edge.Target));
          }
        }
        else
        {
          // If the node sits exactly on the partition center, the second point is null and nhpx
          // decides the direction.
          direction = !anchor.Equals(info.PartitionCenter) ? new nhpx(anchor, info.PartitionCenter) : new nhpx(anchor, (fhpl)null);
        }
      }
      if (direction != null)
      {
        if (direction.X != 0d)
        {
          up = nhpx.whpo(direction);
        }
        else
        {
          // A direction with X equal to 0 is turned by −π/2 instead of going through whpo.
          up = direction.lYTS(-Math.PI / 2d);
        }
      }
      gAYd[] labels = graph.Ej2R(node);
      double offset = info.Height / 2d;
      for (int i = 0; i < labels.Length; i++)
      {
        gAYd label = labels[i];
        nhmK box = label.CjeS;
        box.UYve(up.X, up.Y);
        if (!centered && direction != null)
        {
          direction.tYvc();
          double radius = GetNodeDiameter(graph, node) / 2d;
          // How far the anchor sits from the node center. Example: radius 15, spacing 2,
          // info.Width 40 and a label 30 wide give 15 + 2 + 20 − 5 = 32. An inner label gives 0 −
          // 5 = −5, which is not positive, so the anchor stays where it was.
          double distance = (info.Inner ? 0d : radius + nodeLabelSpacing + info.Width / 2d) - (info.Width - box.Aj2A) / 2d;
          if (distance > 0d)
          {
            direction.EjfS(distance);
            anchor = nhpx.Add(graph.JjK9(node), direction);
          }
        }
        nhpx shift = new nhpx(up);
        // offset starts at half the stack height and drops by each label height plus the spacing.
        // Example: two labels 10 high with spacing 2 give a height of 22; the first label is
        // shifted 11 − 5 = 6 along up and the second −1 − 5 = −6, leaving a gap of 2 between them.
        double shiftLength = offset - box.Vj2V / 2d;
        if (shiftLength == 0d)
        {
          box.NYl1 = anchor;
        }
        else
        {
          shift.EjfS(shiftLength);
          box.NYl1 = nhpx.Add(anchor, shift);
        }
        offset -= box.Vj2V;
        offset -= nodeLabelSpacing;
        // The final box is converted back into a parameter of the label's model, so the label
        // keeps the placed position.
        label.djeQ = label.hjez.GjEb(box, graph.yj2l(node));
      }
    }

    /// <summary>
    /// Example: a 30×40 node has diameter 50 plus the circle layouter's spacing; a node with zero
    /// width and height counts as 1 plus that spacing.
    /// </summary>
    internal double GetNodeDiameter(LqyC graph, rAp6 node)
    {
      double width = graph.rjam(node);
      double height = graph.Cjap(node);
      double diameter = 1d;
      if (width > 0d || height > 0d)
      {
        diameter = Math.Sqrt(width * width + height * height);
      }
      diameter += circleLayouter.ojcJ();
      return diameter;
    }

    /// <summary>
    /// Without a partition graph every node counts as exterior. For a partition whose node
    /// collection holds more than one entry, a node is exterior when it is not in
    /// partitionGraph.b(partitionNode). For a single-node partition, it is exterior when the
    /// partition node's XApW() is 0 or the node's HApe().lj5o is 1.
    /// </summary>
    private bool IsExteriorNode(rAp6 node, SqgH partitionGraph)
    {
      if (partitionGraph == null)
      {
        return true;
      }
      rAp6 partitionNode = partitionGraph.f(node);
      if (partitionGraph.a(partitionNode).Count > 1)
      {
        return !new oqwb((ICollection<object>)partitionGraph.b(partitionNode)).Contains(node);
      }
      if (partitionNode.XApW() == 0)
      {
        return true;
      }
      return node.HApe().lj5o == 1;
    }

    /// <summary>
    /// Policy 1 or no partition graph gives false. With a nonzero partition style the test uses
    /// only the node's own YAp5() and XApW(), both of which must be 1. With style 0, a multi-node
    /// partition is never a chain end, and a single-node one is when its partition node's EApx() is
    /// exactly 2.
    /// </summary>
    private bool IsChainEnd(rAp6 node, SqgH partitionGraph)
    {
      if (nodeLabelingPolicy == 1)
      {
        return false;
      }
      if (partitionGraph == null)
      {
        return false;
      }
      rAp6 partitionNode = partitionGraph.f(node);
      if (partitionLayoutStyle != 0)
      {
        if (node.YAp5() != 1)
        {
          return false;
        }
        return node.XApW() == 1;
      }
      if (partitionGraph.a(partitionNode).Count >= 2)
      {
        return false;
      }
      return partitionNode.EApx() == 2;
    }

    /// <summary>
    /// Advances the caller's cursor and reads at most its first three nodes. Below two (lj5o) it
    /// returns null. Two nodes give WhpP of their positions. Three or more pass WhpP and whpo of
    /// the first two and of the second two pairs to ih1s.Xh1y, and nodes after the third are
    /// ignored.
    /// </summary>
    internal static fhpl GetCenter(gqJh nodes, LqyC graph)
    {
      if (nodes.lj5o < 2)
      {
        return null;
      }
      if (nodes.lj5o == 2)
      {
        fhpl first = graph.JjK9(nodes.qjnJ);
        nodes.fj57();
        fhpl second = graph.JjK9(nodes.qjnJ);
        return fhpl.WhpP(first, second);
      }
      fhpl p1 = graph.JjK9(nodes.qjnJ);
      nodes.fj57();
      fhpl p2 = graph.JjK9(nodes.qjnJ);
      nodes.fj57();
      fhpl p3 = graph.JjK9(nodes.qjnJ);
      return ih1s.Xh1y(fhpl.WhpP(p1, p2), nhpx.whpo(new nhpx(p1, p2)), fhpl.WhpP(p2, p3), nhpx.whpo(new nhpx(p2, p3)));
    }

    internal virtual void LayoutCircles(aqdT filter)
    {
      VlAI.blAz(layoutGraph, true);
      SqgH partitionGraph = new SqgH(layoutGraph);
      // Stays null unless bundling is active; the bundling pass at the end checks it before
      // reading.
      NqCc bundleInfos = bundlingActive ? uhOT.chOk() : null;
      partitionGraph.a(layoutStyle);
      WriteCircleIds(layoutGraph, partitionGraph);
      // Always non-null, so later lookups need no null check; it is empty when neither label flag
      // is set.
      NqCc labelBoxes = (considerNodeLabels || integratedNodeLabeling) ? CollectLabelBoxes(filter) : uhOT.chOk();
      NqCc labelInfos = uhOT.chOk();
      // Nodes are enlarged here, before the circles are laid out, so that space is kept for
      // labels. RestoreNodeSizes undoes this after the tree layout.
      if (HasNodeLabelsToConsider(layoutGraph))
      {
        PrepareNodesForLabels(labelBoxes, true, labelInfos, partitionGraph);
      }
      rAp6 root = partitionGraph.i();
      XqXT treeAngles = partitionGraph.Cjb0();
      // Tree angles are read from positions before this layout changes them.
      if (alignTrees)
      {
        ComputeTreeAngles(partitionGraph, treeAngles);
      }
      // Each partition node gets the value shared by all nodes in its border collection, or
      // NoValue when they differ or one is missing. The map is registered on partitionGraph and
      // removed again near the end.
      IDataProvider partitionData = layoutGraph.ijb7(ElHJ.QlHL);
      if (partitionData != null)
      {
        NqCc commonValues = uhOT.chOk();
        for (gqJh partitions = partitionGraph.Vjbm(); partitions.vj5N(); partitions.fj57())
        {
          rAp6 partitionNode = partitions.qjnJ;
          Cqsf borderNodes = partitionGraph.b(partitionNode);
          commonValues.Set(partitionNode, GetCommonValue(borderNodes, partitionData));
        }
        partitionGraph.ujeh(ElHJ.QlHL, commonValues);
      }
      // Keeps LjKx of each circle layout; after the tree layout it decides which nodes
      // CompactNodes moves.
      NqCc cycleData = partitionGraph.IjbT();
      partitionGraph.Kj26();
      Lqf3 exteriorList = null;
      NqCc exteriorInfos = null;
      WqxA exteriorRouter = null;
      if (edgeRoutingPolicy != 0)
      {
        exteriorList = new Lqf3(partitionGraph.yAmf());
        exteriorInfos = partitionGraph.IjbT();
        exteriorRouter = new WqxA(layoutGraph, edgeRoutingPolicy, exteriorEdgeDescriptor);
      }
      for (gqJh partitions = partitionGraph.Vjbm(); partitions.vj5N(); partitions.fj57())
      {
        rAp6 partitionNode = partitions.qjnJ;
        partitionGraph.d(partitionNode);
        int nodeCount = layoutGraph.qAm8();
        // The circle layouter runs for partitions with two or more nodes, or with one node in
        // compact style. Other single nodes are centered at the origin at their own size, and
        // empty partitions become 1×1.
        if (nodeCount > 1 || (nodeCount == 1 && partitionLayoutStyle == 3))
        {
          if (circleLayouter is EVf3)
          {
            ((EVf3)circleLayouter).a(partitionGraph.b(partitionNode));
          }
          if (alignTrees)
          {
            if (partitionNode != root)
            {
              // After NormalizeAngle the angle is in [0, 2π), so a positive angle a becomes π − a
              // (π/3 becomes 2π/3), and only an exact 0 reaches the else branch, giving −π.
              double angle = NormalizeAngle(treeAngles.GetDouble(partitionNode.CApn));
              if (angle > 0d)
              {
                angle = Math.PI - angle;
              }
              else
              {
                angle = -Math.PI - angle;
              }
              circleLayouter.ijKJ(angle);
            }
            else
            {
              circleLayouter.ijKJ(0d);
            }
          }
          // Example: a partition of 6 nodes gives π/6.
          double sector = Math.PI / layoutGraph.qAm8();
          circleLayouter.AjKW(sector);
          if (bundlingActive)
          {
            // zjKy is set before Yji9 so that the circle layout fills it; the filled object is
            // then stored per partition for the bundling pass.
            circleLayouter.zjKy = new cVfv.rhl0(layoutGraph, 1, edgeBundling.XjDO());
          }
          circleLayouter.ljKL(bundlingActive);
          if (edgeRoutingPolicy != 0)
          {
            circleLayouter.AjKg(new Cqsf());
          }
          circleLayouter.Yji9(layoutGraph);
          if (bundleInfos != null)
          {
            bundleInfos.Set(partitionNode, circleLayouter.zjKy);
          }
          // The partition node takes the size of the finished circle, a square in compact style,
          // and is enlarged again below when the exterior routing result (c()) is wider or taller.
          CqDv bounds = GetLayoutBounds(layoutGraph);
          partitionGraph.Mjem(partitionNode, bounds.HqD2, bounds.VqDe);
          cycleData.Set(partitionNode, circleLayouter.LjKx());
          if (edgeRoutingPolicy != 0)
          {
            WqxA.zqxm exterior = exteriorRouter.a(circleLayouter);
            if (exterior != null)
            {
              exteriorList.Add(exterior);
              exteriorInfos.Set(partitionNode, exterior);
              exterior.b(circleLayouter.vjKz());
              double size = exterior.c();
              if (size > bounds.HqD2 || size > bounds.VqDe)
              {
                partitionGraph.Mjem(partitionNode, size, size);
              }
            }
          }
        }
        else if (nodeCount == 1)
        {
          rAp6 node = layoutGraph.aApH;
          partitionGraph.Mjem(partitionNode, layoutGraph.Hja9(node));
          layoutGraph.djKu(node, 0d, 0d);
        }
        else
        {
          partitionGraph.Mjem(partitionNode, 1d, 1d);
        }
        partitionGraph.e(partitionNode);
      }
      partitionGraph.fjbI();
      // AssignTreeAngles fills both maps by walking from the root, and they must be complete
      // before sorting, gap alignment and the tree layout use them.
      NqCc nodeAngles = partitionGraph.IjbT();
      XqXT edgeAngles = partitionGraph.Cjb0();
      AssignTreeAngles(partitionGraph, edgeAngles, nodeAngles);
      SortEdgesByAngle(partitionGraph, edgeAngles, treeAngles, root);
      // The angle returned turns the root's cycle so its largest gap between child edges is used;
      // it is undone on the whole drawing further down when alignTrees is set.
      double rotation = AlignToLargestGap(partitionGraph, root, edgeAngles, treeAngles);
      treeLayouter.a(edgeAngles, nodeAngles);
      if (alignTrees)
      {
        treeLayouter.a(treeAngles);
      }
      XqXT bundledEdges = null;
      XqXT routerEdges = null;
      // Marks the edges of each partition's own cycle set, plus every partition edge that stands
      // for exactly one original edge; jqdY later bundles only these.
      if (bundlingActive)
      {
        bundledEdges = layoutGraph.Cjb0();
        for (gqJh partitions = partitionGraph.Vjbm(); partitions.vj5N(); partitions.fj57())
        {
          rAp6 partitionNode = partitions.qjnJ;
          for (fqJR edges = partitionGraph.c(partitionNode).thhs(); edges.vj5N(); edges.fj57())
          {
            bundledEdges.SetBool(edges.SjnK, true);
          }
        }
        for (fqJR partitionEdges = partitionGraph.Cjbp(); partitionEdges.vj5N(); partitionEdges.fj57())
        {
          Phhn edges = partitionGraph.a(partitionEdges.SjnK);
          if (edges.Count == 1)
          {
            bundledEdges.SetBool(edges.Vhha(), true);
          }
        }
        routerEdges = layoutGraph.Cjb0();
        layoutGraph.ujeh(BundleEdgesDpKey, routerEdges);
      }
      // Grows each partition node by its largest node size plus 10 per original edge behind its
      // partition edges, keeping the center. Example: width 100, node size 20 and 3 edges give
      // 150.
      if (defaultEdgeDescriptor.rY06() != bhlY.None)
      {
        for (gqJh partitions = partitionGraph.Vjbm(); partitions.vj5N(); partitions.fj57())
        {
          rAp6 partitionNode = partitions.qjnJ;
          double width = partitionGraph.rjam(partitionNode);
          double height = partitionGraph.Cjap(partitionNode);
          double nodeSize = GetMaxNodeSize(partitionNode, partitionGraph);
          int edgeCount = 0;
          for (fqJR edges = partitionNode.QApv(); edges.vj5N(); edges.fj57())
          {
            edgeCount += partitionGraph.a(edges.SjnK).Count;
          }
          fhpl center = partitionGraph.JjK9(partitionNode);
          partitionGraph.Mjem(partitionNode, width + nodeSize + 10 * edgeCount, height + nodeSize + 10 * edgeCount);
          partitionGraph.djKu(partitionNode, center);
        }
      }
      treeLayouter.Yji9(partitionGraph);
      RotateSubtrees(partitionGraph, root, nodeAngles);
      // Moves the drawing by the negated djsi and pjsN of the root partition's bounds, turns it by
      // −rotation and moves it back, so the turn happens about that point. Both graphs are moved
      // so that they stay consistent.
      if (alignTrees && rotation != 0d)
      {
        DqDb rootBounds = GetBounds(layoutGraph, partitionGraph.a(root).iqsw());
        double dx = rootBounds.djsi;
        double dy = rootBounds.pjsN;
        if (dx != 0d || dy != 0d)
        {
          LlUU.tlU6(layoutGraph, -dx, -dy);
          LlUU.tlU6(partitionGraph, -dx, -dy);
        }
        LlUU rotator = new LlUU();
        rotator.QjQb(HlU3.Rotate);
        rotator.pjQN(-rotation);
        rotator.Yji9(layoutGraph);
        rotator.Yji9(partitionGraph);
        if (dx != 0d || dy != 0d)
        {
          LlUU.tlU6(layoutGraph, dx, dy);
          LlUU.tlU6(partitionGraph, dx, dy);
        }
      }
      // Node sizes go back to their originals before compaction, so overlap checks measure real
      // nodes and their label boxes, not the enlarged ones.
      if (HasNodeLabelsToConsider(layoutGraph))
      {
        RestoreNodeSizes();
        for (gqJh partitions = partitionGraph.Vjbm(); partitions.vj5N(); partitions.fj57())
        {
          rAp6 partitionNode = partitions.qjnJ;
          Cqsf nodes = partitionGraph.a(partitionNode);
          if (nodes.Count <= 1)
          {
            continue;
          }
          Cqsf group = nodes;
          if (cycleData.Get(partitionNode) != null)
          {
            group = (Cqsf)cycleData.Get(partitionNode);
          }
          CompactNodes(group, nodes, labelBoxes);
        }
        FitPartitionNodes(partitionGraph, exteriorInfos);
      }
      partitionGraph.Djb6(cycleData);
      // Node coordinates have been relative to their partition up to here; adding the partition
      // center makes them absolute.
      for (gqJh partitions = partitionGraph.Vjbm(); partitions.vj5N(); partitions.fj57())
      {
        rAp6 partitionNode = partitions.qjnJ;
        fhpl center = partitionGraph.JjK9(partitionNode);
        for (gqJh nodes = partitionGraph.a(partitionNode).iqsw(); nodes.vj5N(); nodes.fj57())
        {
          rAp6 node = nodes.qjnJ;
          layoutGraph.djKu(node, center.X + layoutGraph.ajKU(node), center.Y + layoutGraph.EjKF(node));
        }
      }
      // Runs after positions are absolute, since AssignLabelPlacement tests membership of each
      // node position in the hull.
      if (integratedNodeLabeling && !IsCompactPartitionStyle())
      {
        AssignLabelPlacement(partitionGraph, labelInfos);
      }
      // Routing inside partitions: it resizes partition nodes, tags each with a routing type (1 or
      // 0), registers empty obstacle lists and edge paths, runs the router, then moves member
      // nodes by however far their partition node moved. Every temporary provider is removed
      // afterwards.
      if (!skipPartitionEdgeRouting)
      {
        bool hasLabels = Wlql.nlqh(layoutGraph);
        if (hasLabels && !IsCompactPartitionStyle())
        {
          PrepareNodesForLabels(null, false, labelInfos, partitionGraph);
        }
        NqCc oldCenters = partitionGraph.IjbT();
        for (gqJh partitions = partitionGraph.Vjbm(); partitions.vj5N(); partitions.fj57())
        {
          rAp6 partitionNode = partitions.qjnJ;
          oldCenters.Set(partitionNode, partitionGraph.JjK9(partitionNode));
        }
        NqCc routingTypes = partitionGraph.IjbT();
        partitionGraph.ujeh(sq5B.Eq5e, routingTypes);
        NqCc obstacles = partitionGraph.IjbT();
        partitionGraph.ujeh(sq5B.Oq52, obstacles);
        for (gqJh partitions = partitionGraph.Vjbm(); partitions.vj5N(); partitions.fj57())
        {
          rAp6 partitionNode = partitions.qjnJ;
          Cqsf nodes = partitionGraph.a(partitionNode);
          // A filtered single-node partition keeps its size but still gets routing type 1.
          bool filtered = nodes.Count == 1 && filter.a(nodes.CqsZ());
          bool large = hasLabels || nodes.Count > 1;
          if (large || filtered || integratedNodeLabeling || defaultEdgeDescriptor.wY0p() == bhlY.Enabled)
          {
            if (!filtered)
            {
              ResizePartitionNode(partitionNode, partitionGraph, exteriorInfos, labelInfos);
            }
            routingTypes.SetInt(partitionNode, 1);
          }
          else
          {
            routingTypes.SetInt(partitionNode, 0);
          }
          obstacles.Set(partitionNode, new qqOh());
        }
        XqXT edgePaths = partitionGraph.Cjb0();
        partitionGraph.ujeh(sq5B.tq5b, edgePaths);
        for (fqJR partitionEdges = partitionGraph.Cjbp(); partitionEdges.vj5N(); partitionEdges.fj57())
        {
          zaldaNia.Algorithms.Edge partitionEdge = partitionEdges.SjnK;
          Phhn edges = partitionGraph.a(partitionEdge);
          if (edges == null || edges.kqOp())
          {
            continue;
          }
          zaldaNia.Algorithms.Edge first = edges.Ohh8();
          // Picks, for each end of the partition edge, the endpoint of the original edge that lies
          // in that partition, so each segment runs from the source side to the target side.
          rAp6 source = partitionEdge.Source == partitionGraph.f(first.Source) ? first.Source : first.Target;
          rAp6 target = partitionEdge.Target == partitionGraph.f(first.Target) ? first.Target : first.Source;
          partitionGraph.Ija7(partitionEdge, layoutGraph.JjK9(source));
          partitionGraph.djak(partitionEdge, layoutGraph.JjK9(target));
          qqOh segments = new qqOh();
          for (fqJR parts = edges.thhs(); parts.vj5N(); parts.fj57())
          {
            zaldaNia.Algorithms.Edge part = parts.SjnK;
            rAp6 from = partitionEdge.Source == partitionGraph.f(part.Source) ? part.Source : part.Target;
            rAp6 to = partitionEdge.Target == partitionGraph.f(part.Target) ? part.Target : part.Source;
            segments.Add(new sq5B.oqoP(partitionEdge, layoutGraph.JjK9(from), layoutGraph.JjK9(to)));
          }
          edgePaths.Set(partitionEdge, segments);
        }
        if (considerNodeLabels || integratedNodeLabeling)
        {
          for (gqJh nodes = layoutGraph.Vjbm(); nodes.vj5N(); nodes.fj57())
          {
            rAp6 node = nodes.qjnJ;
            qqOh boxes = (qqOh)labelBoxes.Get(node);
            if (boxes == null)
            {
              continue;
            }
            rAp6 partitionNode = partitionGraph.f(node);
            fhpl center = partitionGraph.JjK9(partitionNode);
            for (WVYw cursor = boxes.Cursor(); cursor.vj5N(); cursor.fj57())
            {
              vAxE box = ((LabelBox)cursor.sj55).Bounds;
              // Label obstacles are stored relative to the partition center.
              vAxE relativeBox = new vAxE(box.X - center.X, box.Y - center.Y, box.Width, box.Height);
              ((qqOh)obstacles.Get(partitionNode)).Add(relativeBox);
            }
          }
        }
        RouteInsidePartitions(partitionGraph, treeLayouter);
        for (gqJh partitions = partitionGraph.Vjbm(); partitions.vj5N(); partitions.fj57())
        {
          rAp6 partitionNode = partitions.qjnJ;
          // dx and dy measure how far the router moved the partition node, and member nodes follow
          // by the same amount.
          fhpl oldCenter = (fhpl)oldCenters.Get(partitionNode);
          double dx = partitionGraph.ajKU(partitionNode) - oldCenter.X;
          double dy = partitionGraph.EjKF(partitionNode) - oldCenter.Y;
          for (gqJh nodes = partitionGraph.a(partitionNode).iqsw(); nodes.vj5N(); nodes.fj57())
          {
            rAp6 node = nodes.qjnJ;
            layoutGraph.djKu(node, dx + layoutGraph.ajKU(node), dy + layoutGraph.EjKF(node));
          }
        }
        if (hasLabels && !IsCompactPartitionStyle())
        {
          RestoreNodeSizes();
        }
        partitionGraph.Djb6(oldCenters);
        partitionGraph.Ijbk(sq5B.Eq5e);
        partitionGraph.Djb6(routingTypes);
        partitionGraph.Ijbk(sq5B.Oq52);
        partitionGraph.Djb6(obstacles);
        partitionGraph.Ijbk(sq5B.tq5b);
        partitionGraph.Fjbv(edgePaths);
      }
      oqwb handledEdges = null;
      if (exteriorList != null)
      {
        // handledEdges is only created when bundling or curved routing follows, so those passes
        // can skip edges the exterior router already routed.
        handledEdges = (bundlingActive || UsesCurvedRouting()) ? new oqwb() : null;
        for (IIterator exteriors = exteriorList.ri(); exteriors.HasNext();)
        {
          WqxA.zqxm exterior = (WqxA.zqxm)exteriors.Next();
          fhpl center = GetCenter(new Cqsf(exterior.b()).iqsw(), layoutGraph);
          exteriorRouter.a(exterior, center, handledEdges);
        }
        partitionGraph.Djb6(exteriorInfos);
      }
      // Labels are placed only after every position is final; compact style instead hands the
      // spacing to Aqds, except under policy 2.
      if (integratedNodeLabeling)
      {
        if (!IsCompactPartitionStyle())
        {
          PlaceNodeLabels(layoutGraph, labelInfos, partitionGraph, filter);
        }
        else if (circleLayouter is Aqds && nodeLabelingPolicy != 2)
        {
          ((Aqds)circleLayouter).a(nodeLabelSpacing);
        }
      }
      if (bundlingActive)
      {
        partitionGraph.Kj26();
        for (gqJh partitions = partitionGraph.Vjbm(); partitions.vj5N(); partitions.fj57())
        {
          rAp6 partitionNode = partitions.qjnJ;
          partitionGraph.d(partitionNode);
          Cqsf nodes = partitionGraph.a(partitionNode);
          if (!nodes.kqOp())
          {
            rAp6 firstNode = (rAp6)nodes[0];
            // The radius is the distance from the partition center to its first node.
            double radius = partitionGraph.JjK9(partitionNode).XhpR(layoutGraph.JjK9(firstNode));
            if (bundleInfos != null && bundleInfos.Get(partitionNode) != null)
            {
              IDataProvider bundleData = layoutGraph.ijb7(iq4j.Yq4Y);
              // Edges that are not bundled, or were already routed by the exterior router, are
              // hidden while DjCH runs and shown again by xY6i, so the bundler only sees the edges
              // it should route.
              chOO hider = new chOO(layoutGraph);
              for (fqJR edges = layoutGraph.Cjbp(); edges.vj5N(); edges.fj57())
              {
                zaldaNia.Algorithms.Edge edge = edges.SjnK;
                if (!GetBundleDescriptor(edge, bundleData).xjDG() || (handledEdges != null && handledEdges.Contains(edge)))
                {
                  hider.xjbP(edge);
                }
              }
              circleLayouter.DjCH((OVrF)bundleInfos.Get(partitionNode), radius);
              hider.xY6i();
            }
          }
          partitionGraph.e(partitionNode);
        }
        partitionGraph.fjbI();
        // jqdY then routes the edges marked in bundledEdges across the partition graph.
        new jqdY(layoutGraph, bundledEdges).ApplyLayout(partitionGraph);
      }
      else if (UsesCurvedRouting())
      {
        RouteEdges(layoutGraph, partitionGraph, handledEdges);
      }
      if (partitionGraph.ijb7(ElHJ.QlHL) != null)
      {
        partitionGraph.Ijbk(ElHJ.QlHL);
      }
      if (bundledEdges != null)
      {
        layoutGraph.Fjbv(bundledEdges);
      }
      if (routerEdges != null)
      {
        layoutGraph.Ijbk(BundleEdgesDpKey);
        layoutGraph.Fjbv(routerEdges);
      }
      // Removes everything registered on the partition graph; it must run last because earlier
      // steps still read from it.
      partitionGraph.Vjew();
    }

    private DqDb GetBounds(LqyC graph, gqJh nodes)
    {
      if (IsCompactPartitionStyle())
      {
        DqDb bounds = VlAI.slVu(graph, nodes);
        CqDv size = GetCompactBounds(graph, nodes, new CqDv(gqw7.a(Math.Floor(bounds.Aj2A)), gqw7.a(Math.Floor(bounds.Vj2V))));
        return new DqDb(size.hqDB, size.RqDE, size.HqD2, size.VqDe);
      }
      return VlAI.slVu(graph, nodes);
    }

    private CqDv GetLayoutBounds(LqyC graph)
    {
      if (IsCompactPartitionStyle())
      {
        CqDv bounds = graph.Njax();
        return GetCompactBounds(graph, graph.Vjbm(), bounds);
      }
      return graph.Njax();
    }

    /// <summary>
    /// Builds a square centered on djsi/pjsN of bounds. For each node, the Aqds box is floored to
    /// whole numbers, the larger distance of its two sides from the center is rounded up and
    /// doubled, and the largest width or height over all nodes gives the side. Using the larger
    /// side distance keeps the square symmetric about the center. Outside compact style the plain
    /// graph bounds are returned.
    /// </summary>
    private CqDv GetCompactBounds(LqyC graph, gqJh nodes, CqDv bounds)
    {
      if (!IsCompactPartitionStyle())
      {
        return graph.Njax();
      }
      fhpl center = new fhpl(bounds.djsi, bounds.pjsN);
      double width = 0d;
      double height = 0d;
      for (gqJh it = nodes; it.vj5N(); it.fj57())
      {
        rAp6 node = it.qjnJ;
        vAxE box = Aqds.a(graph, node, considerNodeLabels || integratedNodeLabeling);
        CqDv rounded = new CqDv(gqw7.a(Math.Floor(box.X)), gqw7.a(Math.Floor(box.Y)), gqw7.a(Math.Floor(box.X + box.Width)), gqw7.a(Math.Floor(box.Y + box.Height)));
        double halfWidth = Math.Ceiling(Math.Max(Math.Abs(center.X - rounded.X), Math.Abs(rounded.X + rounded.Aj2A - center.X)));
        double halfHeight = Math.Ceiling(Math.Max(Math.Abs(center.Y - rounded.Y), Math.Abs(rounded.Y + rounded.Vj2V - center.Y)));
        width = Math.Max(width, halfWidth * 2d);
        height = Math.Max(height, halfHeight * 2d);
      }
      double size = Math.Max(width, height);
      return new CqDv(0, 0, gqw7.a(Math.Floor(size)), gqw7.a(Math.Floor(size)));
    }

    /// <summary>
    /// Sets the Centered, Inner and AlongEdge flags from final positions. Policy 2 skips every
    /// partition, keeping the flags from PrepareNodesForLabels. Nodes without a LabelInfo are
    /// skipped.
    /// </summary>
    private void AssignLabelPlacement(SqgH partitionGraph, NqCc labelInfos)
    {
      for (gqJh partitions = partitionGraph.Vjbm(); partitions.vj5N(); partitions.fj57())
      {
        rAp6 partitionNode = partitions.qjnJ;
        oqwb borderNodes = new oqwb((ICollection<object>)partitionGraph.b(partitionNode));
        if (nodeLabelingPolicy == 2)
        {
          continue;
        }
        Cqsf nodes = partitionGraph.a(partitionNode);
        oqwb hull = nodes.kqOp() ? new oqwb() : GetConvexHull(nodes);
        for (gqJh it = nodes.iqsw(); it.vj5N(); it.fj57())
        {
          rAp6 node = it.qjnJ;
          LabelInfo info = (LabelInfo)labelInfos.Get(node);
          if (info == null)
          {
            continue;
          }
          bool centered;
          bool inner;
          bool alongEdge;
          // A single-node partition uses the same rules as PrepareNodesForLabels.
          if (nodes.Count == 1)
          {
            bool exterior = IsExteriorNode(node, partitionGraph);
            centered = UseCenteredLabels(node, partitionGraph);
            inner = (centered || exterior) ? false : IsChainEnd(node, partitionGraph);
            alongEdge = exterior | inner;
          }
          else
          {
            // In a multi-node partition a node on the hull gets a label outside the circle
            // (centered only if it is a border node), and a node off the hull gets a centered,
            // inner label along an edge.
            bool onHull = hull.Contains(layoutGraph.JjK9(node));
            centered = !onHull || borderNodes.Contains(node);
            inner = !onHull;
            alongEdge = !onHull;
          }
          info.Centered = centered;
          info.Inner = inner;
          info.AlongEdge = alongEdge;
        }
      }
    }

    private bool IsCompactPartitionStyle()
    {
      return partitionLayoutStyle == 3;
    }

    /// <summary>
    /// The result is wrapped in an oqwb so that AssignLabelPlacement can test a node position with
    /// Contains.
    /// </summary>
    private oqwb GetConvexHull(Cqsf nodes)
    {
      qqOh points = new qqOh();
      for (gqJh it = nodes.iqsw(); it.vj5N(); it.fj57())
      {
        points.Add(layoutGraph.JjK9(it.qjnJ));
      }
      return new oqwb((ICollection<object>)ih1s.Jh1f(points));
    }

    /// <summary>
    /// radius starts as the farthest node corner from the partition center. Example: a corner 50
    /// away, an inner label width of 40 and an outer one of 30 give 50 + max(20, 30) = 80. With
    /// wY0p enabled it grows by half the largest node size plus 10 per original edge. Each side
    /// becomes the largest of the exterior size, the current size and 2·radius, here 160.
    /// </summary>
    private void ResizePartitionNode(rAp6 partitionNode, SqgH partitionGraph, NqCc exteriorInfos, NqCc labelInfos)
    {
      fhpl center = partitionGraph.JjK9(partitionNode);
      double radius = 0d;
      for (gqJh nodes = partitionGraph.a(partitionNode).iqsw(); nodes.vj5N(); nodes.fj57())
      {
        radius = Math.Max(radius, GetMaxCornerDistance(layoutGraph.QjaU(nodes.qjnJ), center));
      }
      if (integratedNodeLabeling && !IsCompactPartitionStyle())
      {
        double outerWidth = 0d;
        double innerWidth = 0d;
        for (gqJh nodes = partitionGraph.a(partitionNode).iqsw(); nodes.vj5N(); nodes.fj57())
        {
          LabelInfo info = (LabelInfo)labelInfos.Get(nodes.qjnJ);
          if (info == null)
          {
            continue;
          }
          if (info.Centered || info.Inner)
          {
            innerWidth = Math.Max(info.Width, innerWidth);
          }
          else
          {
            outerWidth = Math.Max(info.Width, outerWidth);
          }
        }
        radius += Math.Max(innerWidth * 0.5, outerWidth);
      }
      WqxA.zqxm exterior = exteriorInfos == null ? null : (WqxA.zqxm)exteriorInfos.Get(partitionNode);
      double minimumSize = exterior == null ? 0d : exterior.c();
      if (defaultEdgeDescriptor.wY0p() == bhlY.Enabled)
      {
        int edgeCount = 0;
        double nodeSize = GetMaxNodeSize(partitionNode, partitionGraph);
        for (fqJR edges = partitionNode.QApv(); edges.vj5N(); edges.fj57())
        {
          edgeCount += partitionGraph.a(edges.SjnK).Count;
        }
        radius += nodeSize / 2d + 10 * edgeCount;
      }
      partitionGraph.Mjem(partitionNode, Math.Max(minimumSize, Math.Max(partitionGraph.rjam(partitionNode), 2d * radius)), Math.Max(minimumSize, Math.Max(partitionGraph.Cjap(partitionNode), 2d * radius)));
      partitionGraph.djKu(partitionNode, center);
    }

    /// <summary>
    /// Example: the box (0, 0, 30, 40) seen from (0, 0) gives 50, the distance to the opposite
    /// corner.
    /// </summary>
    private static double GetMaxCornerDistance(vAxE box, fhpl point)
    {
      fhpl topLeft = box.Location;
      fhpl bottomRight = new fhpl(box.X + box.Width, box.Y + box.Height);
      fhpl bottomLeft = new fhpl(box.X, box.Y + box.Height);
      fhpl topRight = new fhpl(box.X + box.Width, box.Y);
      return Math.Max(Math.Max(Math.Max(fhpl.Distance(point, topLeft), fhpl.Distance(point, bottomRight)), fhpl.Distance(point, bottomLeft)), fhpl.Distance(point, topRight));
    }

    /// <summary>
    /// Grows each node to cover its labels and records its original size first. With labelBoxes
    /// null, as in the routing pass, only the node box from Wlql.hlqG is compared with the node
    /// size, and the node is still resized when they differ.
    /// </summary>
    private void PrepareNodesForLabels(NqCc labelBoxes, bool squareNodes, NqCc labelInfos, SqgH partitionGraph)
    {
      for (gqJh nodes = layoutGraph.Vjbm(); nodes.vj5N(); nodes.fj57())
      {
        rAp6 node = nodes.qjnJ;
        vAxE box = Wlql.hlqG(layoutGraph, node);
        if (labelBoxes != null && labelBoxes.Get(node) != null)
        {
          qqOh labels = (qqOh)labelBoxes.Get(node);
          if (IntegratedNodeLabeling)
          {
            bool centered = UseCenteredLabels(node, partitionGraph);
            // Stack height is the sum of label heights with the spacing between them, and width is
            // the widest label. Example: labels 10 and 12 high, 40 and 30 wide, with spacing 2,
            // give height 24 and width 40.
            double height = 0d;
            double width = 0d;
            int count = 0;
            for (IIterator it = labels.b(); it.HasNext();)
            {
              LabelBox label = (LabelBox)it.Next();
              height += label.Bounds.Height;
              if (count > 0)
              {
                height += nodeLabelSpacing;
              }
              width = Math.Max(width, label.Bounds.Width);
              count++;
            }
            fhpl partitionCenter = new fhpl();
            bool inner = false;
            bool alongEdge = false;
            bool exterior = IsExteriorNode(node, partitionGraph);
            if (partitionGraph != null && !centered)
            {
              rAp6 partitionNode = partitionGraph.f(node);
              partitionCenter = partitionGraph.JjK9(partitionNode);
              inner = exterior ? false : IsChainEnd(node, partitionGraph);
              alongEdge = exterior | inner;
            }
            LabelInfo info = new LabelInfo();
            info.Centered = centered;
            info.Height = height;
            info.Width = width;
            info.AlongEdge = alongEdge;
            info.Inner = inner;
            info.PartitionCenter = partitionCenter;
            labelInfos.Set(node, info);
            vAxE labelBox = null;
            // Centered or inner labels add a full centered label box. Exterior labels add one only
            // when the stack is taller than twice the node or the layout style is not 3, and that
            // box keeps the node's width.
            if (centered | inner)
            {
              labelBox = new vAxE(box.X + box.Width / 2d - width / 2d, box.Y + box.Height / 2d - height / 2d, width, height);
            }
            else if (exterior && (height > 2d * box.Height || layoutStyle != 3))
            {
              labelBox = new vAxE(box.X + box.Width / 2d - width / 2d, box.Y + box.Height / 2d - height / 2d, box.Width, height);
            }
            if (labelBox != null)
            {
              box = Union(box, labelBox);
            }
          }
          else if (ConsiderNodeLabels)
          {
            for (IIterator it = labels.b(); it.HasNext();)
            {
              LabelBox label = (LabelBox)it.Next();
              box = Union(box, label.Bounds);
            }
          }
        }
        Bhm5 size = layoutGraph.Hja9(node);
        originalNodeSizes.Set(node, size);
        if (box.Width != size.Width || box.Height != size.Height)
        {
          ResizeNode(node, box, layoutGraph, squareNodes);
        }
      }
    }

    /// <summary>
    /// Keeps the node center. Each half size is the larger distance from the center to either side
    /// of box, rounded up. Example: center (50, 50) and box (30, 45, 50, 10) give halfWidth 30 and
    /// halfHeight 5, so a 60×10 node, or with square set about 84.85×84.85.
    /// </summary>
    private static void ResizeNode(rAp6 node, vAxE box, LqyC graph, bool square)
    {
      fhpl center = graph.JjK9(node);
      double centerX = center.X;
      double centerY = center.Y;
      double boxX = box.X;
      double boxY = box.Y;
      double halfWidth = Math.Ceiling(Round(Math.Max(centerX - boxX, boxX + box.Width - centerX)));
      double halfHeight = Math.Ceiling(Round(Math.Max(centerY - boxY, boxY + box.Height - centerY)));
      if (square)
      {
        double size = Math.Max(halfWidth, halfHeight) * 2d;
        graph.Mjem(node, SquareRootOfTwo * size, SquareRootOfTwo * size);
      }
      else
      {
        graph.Mjem(node, halfWidth * 2d, halfHeight * 2d);
      }
      graph.djKu(node, center);
    }

    private static double Round(double value)
    {
      return gqw7.d(value * 1000d) / 1000d;
    }

    /// <summary>
    /// Every node needs an entry in originalNodeSizes; the center is read first so the node stays
    /// in place when its size changes.
    /// </summary>
    private void RestoreNodeSizes()
    {
      for (gqJh nodes = layoutGraph.Vjbm(); nodes.vj5N(); nodes.fj57())
      {
        rAp6 node = nodes.qjnJ;
        fhpl center = layoutGraph.JjK9(node);
        layoutGraph.Mjem(node, (Bhm5)originalNodeSizes.Get(node));
        layoutGraph.djKu(node, center);
      }
    }

    /// <summary>
    /// Node coordinates are relative to the partition center here. The partition node is refitted
    /// to the union of its node boxes, or to the exterior size when that is larger, and the nodes
    /// are given coordinates relative to the new center. Example: a node at relative x 10 with
    /// center x 100 sits at 110; with a new center of 105 it becomes 5.
    /// </summary>
    private void FitPartitionNodes(SqgH partitionGraph, NqCc exteriorInfos)
    {
      for (gqJh partitions = partitionGraph.Vjbm(); partitions.vj5N(); partitions.fj57())
      {
        rAp6 partitionNode = partitions.qjnJ;
        fhpl center = partitionGraph.JjK9(partitionNode);
        Cqsf nodes = partitionGraph.a(partitionNode);
        if (nodes.kqOp())
        {
          continue;
        }
        WqxA.zqxm exterior = exteriorInfos == null ? null : (WqxA.zqxm)exteriorInfos.Get(partitionNode);
        vAxE bounds = null;
        for (gqJh it = nodes.iqsw(); it.vj5N(); it.fj57())
        {
          vAxE box = GetRelativeBox(it.qjnJ, center);
          bounds = Union(bounds, box);
        }
        double centerX = bounds.X + bounds.Width * 0.5;
        double centerY = bounds.Y + bounds.Height * 0.5;
        double width = exterior == null ? bounds.Width : Math.Max(bounds.Width, exterior.c());
        double height = exterior == null ? bounds.Height : Math.Max(bounds.Height, exterior.c());
        partitionGraph.Mjem(partitionNode, width, height);
        partitionGraph.djKu(partitionNode, centerX, centerY);
        for (gqJh it = nodes.iqsw(); it.vj5N(); it.fj57())
        {
          rAp6 node = it.qjnJ;
          fhpl position = layoutGraph.JjK9(node);
          double x = center.X + position.X;
          double y = center.Y + position.Y;
          layoutGraph.djKu(node, x - centerX, y - centerY);
        }
      }
    }

    /// <summary>
    /// Returns the node's box moved by offset.
    /// </summary>
    private vAxE GetRelativeBox(rAp6 node, fhpl offset)
    {
      vAxE box = layoutGraph.QjaU(node);
      return new vAxE(offset.X + box.X, offset.Y + box.Y, box.Width, box.Height);
    }

    /// <summary>
    /// Example: values A, A, A give A; A, B give NoValue, as does an empty collection or a missing
    /// first value. The loop checks the first node again, which cannot change the result.
    /// </summary>
    private static object GetCommonValue(Cqsf nodes, IDataProvider dp)
    {
      if (nodes.kqOp())
      {
        return NoValue;
      }
      object value = GetValue(nodes.CqsZ(), dp);
      if (value.Equals(NoValue))
      {
        return NoValue;
      }
      for (gqJh it = nodes.iqsw(); it.vj5N(); it.fj57())
      {
        if (!value.Equals(GetValue(it.qjnJ, dp)))
        {
          return NoValue;
        }
      }
      return value;
    }

    private static object GetValue(rAp6 node, IDataProvider dp)
    {
      object value = dp.Get(node);
      if (value == null)
      {
        return NoValue;
      }
      return value;
    }

    /// <summary>
    /// Takes both router settings from the tree layouter, so spacing inside partitions matches the
    /// spacing between them.
    /// </summary>
    private void RouteInsidePartitions(SqgH partitionGraph, xqg2 layouter)
    {
      sq5B router = new sq5B();
      router.a(layouter.UjnV());
      router.b(layouter.ojcJ());
      router.ApplyLayout(partitionGraph);
      router.ApplyLayout(partitionGraph);
    }

    /// <summary>
    /// Computes, for each partition edge, the angle from a partition's center to its child's
    /// center. The centers array is indexed by mApJ(), which must lie below the partition count. A
    /// partition with nodes uses the average node position, and an empty one uses the average of
    /// its neighbors' centers.
    /// </summary>
    private void ComputeTreeAngles(SqgH partitionGraph, XqXT angles)
    {
      fhpl[] centers = new fhpl[partitionGraph.qAm8()];
      for (gqJh partitions = partitionGraph.Vjbm(); partitions.vj5N(); partitions.fj57())
      {
        rAp6 partitionNode = partitions.qjnJ;
        Cqsf nodes = partitionGraph.a(partitionNode);
        if (centers[partitionNode.mApJ()] != null)
        {
          continue;
        }
        if (nodes.Count > 0)
        {
          centers[partitionNode.mApJ()] = GetAverageCenter(nodes);
          continue;
        }
        int count = 0;
        double x = 0d;
        double y = 0d;
        for (fqJR edges = partitionNode.QApv(); edges.vj5N(); edges.fj57())
        {
          rAp6 neighbor = edges.SjnK.jAye(partitionNode);
          if (centers[neighbor.mApJ()] == null)
          {
            centers[neighbor.mApJ()] = GetAverageCenter(partitionGraph.a(neighbor));
          }
          x += centers[neighbor.mApJ()].X;
          y += centers[neighbor.mApJ()].Y;
          count++;
        }
        x /= count;
        y /= count;
        centers[partitionNode.mApJ()] = new fhpl(x, y);
      }
      for (gqJh partitions = partitionGraph.Vjbm(); partitions.vj5N(); partitions.fj57())
      {
        rAp6 partitionNode = partitions.qjnJ;
        double x = centers[partitionNode.mApJ()].X;
        double y = centers[partitionNode.mApJ()].Y;
        for (zaldaNia.Algorithms.Edge edge = partitionNode.GApt; edge != null; edge = edge.gAyd)
        {
          fhpl parentCenter = partitionNode.YAp5() > 0 ? centers[partitionNode.CApn.Source.mApJ()] : null;
          double parentAngle = parentCenter == null ? Math.PI : Math.Atan2(parentCenter.Y - y, parentCenter.X - x);
          double targetX = centers[edge.Target.mApJ()].X;
          double angle = Math.Atan2(centers[edge.Target.mApJ()].Y - y, targetX - x);
          // Angles below the direction of the parent partition are raised by 2π, so sorting starts
          // just past the parent. Without a parent the bound is π. Example: a parent at π/2 and a
          // child at 0 store 2π.
          if (angle < parentAngle)
          {
            angle += 2d * Math.PI;
          }
          angles.SetDouble(edge, angle);
        }
      }
    }

    /// <summary>
    /// Each node's edges are reordered in place with RApk and the shared comparer.
    /// </summary>
    internal virtual void SortEdgesByAngle(zaldaNia.Algorithms.Graph graph, XqXT angles, XqXT treeAngles, rAp6 root)
    {
      IComparer<object> comparer = new EdgeAngleComparer(this, angles, treeAngles, root);
      for (gqJh nodes = graph.Vjbm(); nodes.vj5N(); nodes.fj57())
      {
        nodes.qjnJ.RApk(comparer);
      }
    }

    /// <summary>
    /// Turns the root partition so that the largest gap between its child edge angles, which wrap
    /// at 360, is centered at 0. Edges must already be sorted by ascending angle. Example: angles
    /// 30, 100 and 120 have gaps 30, 70 and 20, but the wrap gap of 240 is larger, so the rotation
    /// is (360 + 120) / 2 = 240, and the angles become 150, 220 and 240.
    /// </summary>
    internal virtual double AlignToLargestGap(SqgH partitionGraph, rAp6 root, XqXT edgeAngles, XqXT treeAngles)
    {
      if (partitionGraph.a(root).Count <= 1)
      {
        return 0d;
      }
      double previous = 0d;
      double largestGap = 0d;
      double rotation = 0d;
      for (fqJR edges = root.BApE(null); edges.vj5N(); edges.fj57())
      {
        double angle = edgeAngles.GetDouble(edges.SjnK);
        if (angle - previous > largestGap)
        {
          largestGap = angle - previous;
          rotation = (previous + angle) / 2d;
        }
        previous = angle;
      }
      // The wrap gap from the last angle back to 360 replaces the rotation without updating
      // largestGap, since it is the final candidate.
      if (360d - previous > largestGap)
      {
        rotation = (360d + previous) / 2d;
      }
      RotatePartition(partitionGraph, root, rotation);
      for (fqJR edges = root.BApE(null); edges.vj5N(); edges.fj57())
      {
        zaldaNia.Algorithms.Edge edge = edges.SjnK;
        double angle = edgeAngles.GetDouble(edge);
        angle -= rotation;
        while (angle < 0d)
        {
          angle += 360d;
        }
        edgeAngles.SetDouble(edge, angle);
        if (alignTrees)
        {
          treeAngles.SetDouble(edge, treeAngles.GetDouble(edge) - ih1s.kh1w(rotation));
        }
      }
      // Angles that wrapped past 0 need the root's edges to be sorted again.
      root.RApk(new EdgeAngleComparer(this, edgeAngles, treeAngles, root));
      return rotation;
    }

    /// <summary>
    /// SubtreeRotator's ajNt turns the target partition of each edge it visits, starting from root.
    /// </summary>
    internal virtual void RotateSubtrees(SqgH partitionGraph, rAp6 root, NqCc nodeAngles)
    {
      SubtreeRotator rotator = new SubtreeRotator(this, partitionGraph, nodeAngles);
      rotator.CjNK(true);
      rotator.Start(partitionGraph, root);
    }

    /// <summary>
    /// Turns partition-relative coordinates about (0, 0); a partition with one node or none is left
    /// alone. Example: with a converted angle of π/2, (10, 0) becomes (0, 10).
    /// </summary>
    internal virtual void RotatePartition(SqgH partitionGraph, rAp6 partitionNode, double angle)
    {
      angle = ih1s.kh1w(angle);
      Cqsf nodes = partitionGraph.a(partitionNode);
      if (nodes.Count <= 1)
      {
        return;
      }
      for (gqJh it = nodes.iqsw(); it.vj5N(); it.fj57())
      {
        rAp6 node = it.qjnJ;
        double x = layoutGraph.ajKU(node);
        double y = layoutGraph.EjKF(node);
        double cos = Math.Cos(angle);
        double sin = Math.Sin(angle);
        double rotatedX = x * cos - sin * y;
        double rotatedY = x * sin + cos * y;
        layoutGraph.djKu(node, rotatedX, rotatedY);
      }
    }

    /// <summary>
    /// partitionIds maps each original node's mApJ() to its partition's mApJ(), so AngleAssigner
    /// can tell which end of an original edge lies in the source partition.
    /// </summary>
    internal virtual void AssignTreeAngles(SqgH partitionGraph, XqXT edgeAngles, NqCc nodeAngles)
    {
      int[] partitionIds = new int[layoutGraph.yAmf()];
      for (gqJh partitions = partitionGraph.Vjbm(); partitions.vj5N(); partitions.fj57())
      {
        rAp6 partitionNode = partitions.qjnJ;
        for (gqJh nodes = partitionGraph.a(partitionNode).iqsw(); nodes.vj5N(); nodes.fj57())
        {
          partitionIds[nodes.qjnJ.mApJ()] = partitionNode.mApJ();
        }
      }
      rAp6 root = partitionGraph.i();
      AssignTreeAngles(partitionGraph, root, partitionIds, edgeAngles, nodeAngles);
    }

    internal virtual void AssignTreeAngles(SqgH partitionGraph, rAp6 root, int[] partitionIds, XqXT edgeAngles, NqCc nodeAngles)
    {
      AngleAssigner assigner = new AngleAssigner(this, nodeAngles, partitionGraph, partitionIds, edgeAngles);
      assigner.CjNK(true);
      assigner.Start(partitionGraph, root);
    }

    /// <summary>
    /// Only partition style 0 can route curved, and then any one of the three edge descriptor
    /// settings is enough.
    /// </summary>
    private bool UsesCurvedRouting()
    {
      if (partitionLayoutStyle != 0)
      {
        return false;
      }
      if (defaultEdgeDescriptor.wY0p() == bhlY.Enabled)
      {
        return true;
      }
      if (defaultEdgeDescriptor.rY06() == bhlY.Enabled)
      {
        return true;
      }
      return defaultEdgeDescriptor.bY0F() != Rhl3.None;
    }

    /// <summary>
    /// Cycle edges are routed per partition. All other edges are routed only when rY06 is Enabled,
    /// and are left as they are otherwise.
    /// </summary>
    private void RouteEdges(LqyC graph, SqgH partitionGraph, oqwb excludedEdges)
    {
      oqwb routedEdges = new oqwb();
      for (gqJh partitions = partitionGraph.Vjbm(); partitions.vj5N(); partitions.fj57())
      {
        rAp6 partitionNode = partitions.qjnJ;
        fhpl center = partitionGraph.JjK9(partitionNode);
        Phhn edges = partitionGraph.c(partitionNode);
        RouteCycleEdges(edges, center, graph, excludedEdges);
        routedEdges.ro(edges);
      }
      Phhn remainingEdges = new Phhn();
      for (fqJR edges = graph.Cjbp(); edges.vj5N(); edges.fj57())
      {
        zaldaNia.Algorithms.Edge edge = edges.SjnK;
        if (!routedEdges.Contains(edge))
        {
          remainingEdges.Add(edge);
        }
      }
      if (defaultEdgeDescriptor.rY06() == bhlY.Enabled)
      {
        RouteConnectionEdges(remainingEdges, graph, partitionGraph);
      }
    }

    /// <summary>
    /// Sorts the cycle's nodes by angle around the center to find cycle neighbors: indices
    /// differing by 1, or the first and last nodes. Edges in excludedEdges get no new path and no
    /// smoothing.
    /// </summary>
    private void RouteCycleEdges(Phhn edges, fhpl center, LqyC graph, oqwb excludedEdges)
    {
      Bqwq indices = new Bqwq();
      int index = 0;
      oqwb nodeSet = new oqwb();
      for (fqJR it = edges.thhs(); it.vj5N(); it.fj57())
      {
        zaldaNia.Algorithms.Edge edge = it.SjnK;
        nodeSet.Add(edge.Source);
        nodeSet.Add(edge.Target);
      }
      Cqsf nodes = new Cqsf(nodeSet.ri());
      nodes.iqOg(new NodeAngleComparer(graph, center));
      for (gqJh it = nodes.iqsw(); it.vj5N(); it.fj57())
      {
        indices[it.qjnJ] = index++;
      }
      for (fqJR it = edges.thhs(); it.vj5N(); it.fj57())
      {
        zaldaNia.Algorithms.Edge edge = it.SjnK;
        if (excludedEdges != null && excludedEdges.Contains(edge))
        {
          continue;
        }
        int sourceIndex = gqw7.b((IConvertible)indices[edge.Source]);
        int targetIndex = gqw7.b((IConvertible)indices[edge.Target]);
        bool neighbors = Math.Abs(sourceIndex - targetIndex) == 1 || Math.Abs(sourceIndex - targetIndex) == nodes.Count - 1;
        // A bent neighbor edge gets one bend, added twice, at the mean angle of its two ends on
        // the source radius. For the first-and-last pair the mean points the wrong way, so π is
        // added. Example: ends at 170° and −170° average to 0°, and adding π gives 180°, between
        // them.
        if (neighbors && defaultEdgeDescriptor.bY0F() == Rhl3.Bent)
        {
          fhpl sourcePoint = graph.ajbS(edge);
          fhpl targetPoint = graph.wjaN(edge);
          double radius = sourcePoint.XhpR(center);
          double sourceAngle = Math.Atan2(sourcePoint.LhpO - center.LhpO, sourcePoint.rhp3 - center.rhp3);
          double bendAngle = (Math.Atan2(targetPoint.LhpO - center.LhpO, targetPoint.rhp3 - center.rhp3) + sourceAngle) * 0.5;
          if (Math.Abs(sourceIndex - targetIndex) == nodes.Count - 1)
          {
            bendAngle += Math.PI;
          }
          fhpl bend = new fhpl(Math.Cos(bendAngle) * radius + center.rhp3, Math.Sin(bendAngle) * radius + center.LhpO);
          qqOh path = new qqOh();
          path.Add(bend);
          path.Add(bend);
          graph.hjaE(edge, path);
        }
        else if (neighbors ? defaultEdgeDescriptor.bY0F() == Rhl3.Curved : defaultEdgeDescriptor.wY0p() == bhlY.Enabled)
        {
          fhpl sourcePoint = graph.ajbS(edge);
          fhpl targetPoint = graph.wjaN(edge);
          double angle = Math.Atan2(targetPoint.LhpO - center.LhpO, targetPoint.rhp3 - center.rhp3) - Math.Atan2(sourcePoint.LhpO - center.LhpO, sourcePoint.rhp3 - center.rhp3);
          if (angle > Math.PI)
          {
            angle -= 2d * Math.PI;
          }
          else if (angle < -Math.PI)
          {
            angle += 2d * Math.PI;
          }
          // The farther apart the two ends lie on the circle, the deeper the control points reach
          // toward the center. Example: ends π/2 apart give 0.1 + 0.45 = 0.55 of the way.
          double ratio = 0.1 + 0.9 * Math.Abs(angle) / Math.PI;
          double firstX = sourcePoint.rhp3 + (center.rhp3 - sourcePoint.rhp3) * ratio;
          double firstY = sourcePoint.LhpO + (center.LhpO - sourcePoint.LhpO) * ratio;
          double secondX = targetPoint.rhp3 + (center.rhp3 - targetPoint.rhp3) * ratio;
          double secondY = targetPoint.LhpO + (center.LhpO - targetPoint.LhpO) * ratio;
          qqOh path = new qqOh();
          path.Add(new fhpl(firstX, firstY));
          path.Add(new fhpl(secondX, secondY));
          graph.hjaE(edge, path);
        }
        // Paths are smoothed unless Wj7u() holds; non-neighbor edges without a new path are
        // smoothed too.
        if (!defaultEdgeDescriptor.Wj7u())
        {
          SmoothPath(edge);
        }
      }
    }

    /// <summary>
    /// Only paths with more than two points are replaced by the result of gAOt.a.
    /// </summary>
    private void SmoothPath(zaldaNia.Algorithms.Edge edge)
    {
      qqOh points = layoutGraph.njav(edge);
      if (points.Count > 2)
      {
        qqOh smoothed = gAOt.a(points);
        layoutGraph.HjaB(edge, smoothed);
      }
    }

    /// <summary>
    /// Groups edges between a pair of partitions, with at least one partition holding several
    /// nodes, under one key whatever their direction. The key (source, target) is tried first, then
    /// (target, source), and a new group is stored under the second. Edges between two single-node
    /// partitions are skipped.
    /// </summary>
    private void RouteConnectionEdges(Phhn edges, LqyC graph, SqgH partitionGraph)
    {
      Lqf3 pairs = new Lqf3();
      Bqwq edgesByPair = new Bqwq();
      Bqwq sizeCache;
      for (fqJR it = edges.thhs(); it.vj5N(); it.fj57())
      {
        zaldaNia.Algorithms.Edge edge = it.SjnK;
        rAp6 sourcePartition = partitionGraph.f(edge.Source);
        rAp6 targetPartition = partitionGraph.f(edge.Target);
        if (partitionGraph.a(sourcePartition).Count != 1 || partitionGraph.a(targetPartition).Count != 1)
        {
          Cons pair = new Cons(sourcePartition, targetPartition);
          Phhn group = (Phhn)edgesByPair[pair];
          if (group == null)
          {
            pair = new Cons(targetPartition, sourcePartition);
            group = (Phhn)edgesByPair[pair];
            if (group == null)
            {
              group = new Phhn();
              edgesByPair[pair] = group;
              pairs.Add(pair);
            }
          }
          group.Add(edge);
        }
      }
      sizeCache = new Bqwq();
      for (IIterator it = pairs.ri(); it.HasNext();)
      {
        Cons pair = (Cons)it.Next();
        Phhn group = (Phhn)edgesByPair[pair];
        rAp6 first = null;
        rAp6 second = null;
        rAp6 sourceNode = null;
        rAp6 targetNode = null;
        for (fqJR groupEdges = group.thhs(); groupEdges.vj5N(); groupEdges.fj57())
        {
          zaldaNia.Algorithms.Edge edge = groupEdges.SjnK;
          rAp6 source = edge.Source;
          rAp6 target = edge.Target;
          // The first edge of a group decides orientation. A single-node end becomes first. If
          // both ends hold several nodes, its endpoints are kept and the next edges that differ
          // from them pick the order; if none do, the pair key's order is used.
          if (sourceNode == null && targetNode == null)
          {
            rAp6 sourcePartition = partitionGraph.f(source);
            rAp6 targetPartition = partitionGraph.f(target);
            int sourceCount = partitionGraph.a(sourcePartition).Count;
            int targetCount = partitionGraph.a(targetPartition).Count;
            if (sourceCount > 1 && targetCount > 1)
            {
              sourceNode = source;
              targetNode = target;
            }
            else if (sourceCount == 1)
            {
              first = sourcePartition;
              second = targetPartition;
            }
            else
            {
              first = targetPartition;
              second = sourcePartition;
            }
          }
          else if (sourceNode == source)
          {
            if (targetNode != target)
            {
              first = partitionGraph.f(sourceNode);
              second = partitionGraph.f(targetNode);
            }
          }
          else if (sourceNode != target)
          {
            first = partitionGraph.f(targetNode);
            second = partitionGraph.f(sourceNode);
          }
        }
        if (first == null && second == null)
        {
          first = (rAp6)pair.Car;
          second = (rAp6)pair.Cdr;
        }
        fhpl firstCenter = partitionGraph.JjK9(first);
        fhpl secondCenter = partitionGraph.JjK9(second);
        double firstRadius = GetPartitionRadius(first, partitionGraph, graph);
        double secondRadius = GetPartitionRadius(second, partitionGraph, graph);
        // gap is the free space between the two partitions, each measured by GetPartitionRadius.
        double gap = firstCenter.XhpR(secondCenter) - firstRadius - secondRadius;
        double nodeSize = GetCachedMaxNodeSize(second, sizeCache, partitionGraph);
        nhpx axis = new nhpx(secondCenter, firstCenter);
        axis.tYvc();
        nhpx normal = axis.lYTS(-Math.PI / 2d);
        for (fqJR groupEdges = group.thhs(); groupEdges.vj5N(); groupEdges.fj57())
        {
          zaldaNia.Algorithms.Edge edge = groupEdges.SjnK;
          bool reversed = !(partitionGraph.f(edge.Source) == first);
          fhpl start = reversed ? graph.wjaN(edge) : graph.ajbS(edge);
          fhpl end = reversed ? graph.ajbS(edge) : graph.wjaN(edge);
          double angle = GetRelativeAngle(secondCenter, axis, end);
          // ratio is 1 when the edge's end lies along the axis from the second center and 0 when
          // it lies opposite, so it picks a point on the curve.
          double ratio = 1d - Math.Abs(angle / Math.PI);
          bool negative = angle < 0d;
          int firstSideCount = CountSides(group, second, secondCenter, axis, partitionGraph, graph, true);
          int secondSideCount = CountSides(group, second, secondCenter, axis, partitionGraph, graph, false);
          nhpx oppositeNormal = new nhpx(normal);
          oppositeNormal.EjfS(-1d);
          // The sign of the end point's angle chooses which side of the second partition the curve
          // passes, and the count of edges on that side widens it.
          CAYj curve = negative ? CreateCurve(firstCenter, secondCenter, firstRadius, secondRadius, gap, axis, normal, secondSideCount, nodeSize) : CreateCurve(firstCenter, secondCenter, firstRadius, secondRadius, gap, axis, oppositeNormal, firstSideCount, nodeSize);
          fhpl exitPoint = firstCenter.ghpj(axis.X * (firstRadius + gap * 0.3), axis.Y * (firstRadius + gap * 0.3));
          fhpl curvePoint = curve.a(ratio);
          nhpx toCenter = new nhpx(end, secondCenter);
          toCenter.tYvc();
          toCenter.EjfS(0.1 * start.XhpR(end));
          // The entry point lies a tenth of the start-to-end distance from the end, toward the
          // second partition center.
          fhpl entryPoint = nhpx.Add(end, toCenter);
          nhpx back = new nhpx(entryPoint, start);
          back.tYvc();
          back.EjfS(Math.Min(0.6, Math.Max(0.3, ratio)) * end.XhpR(exitPoint));
          fhpl approachPoint = nhpx.Add(curve.a(ratio), back);
          fhpl corner = ih1s.Xh1y(curve.a(0), normal, curvePoint, back);
          qqOh path = new qqOh();
          path.Add(exitPoint);
          path.Add(corner);
          path.Add(curvePoint);
          path.Add(approachPoint);
          path.Add(entryPoint);
          // Paths are built from first to second, so an edge that starts in second has its points
          // reversed.
          if (reversed)
          {
            path.LqOx();
          }
          graph.hjaE(edge, path);
          if (!defaultEdgeDescriptor.Wj7u())
          {
            SmoothPath(edge);
          }
        }
      }
    }

    /// <summary>
    /// Half the larger extent of the node centers, ignoring node sizes. Example: x in [0, 80] and y
    /// in [10, 50] give 40. An empty partition gives 0.
    /// </summary>
    private double GetPartitionRadius(rAp6 partitionNode, SqgH partitionGraph, LqyC graph)
    {
      Cqsf nodes = partitionGraph.a(partitionNode);
      if (nodes.Count == 0)
      {
        return 0d;
      }
      double minX = double.MaxValue;
      double maxX = double.MinValue;
      double minY = double.MaxValue;
      double maxY = double.MinValue;
      for (gqJh it = nodes.iqsw(); it.vj5N(); it.fj57())
      {
        fhpl position = graph.JjK9(it.qjnJ);
        minX = Math.Min(minX, position.rhp3);
        maxX = Math.Max(maxX, position.rhp3);
        minY = Math.Min(minY, position.LhpO);
        maxY = Math.Max(maxY, position.LhpO);
      }
      return Math.Max((maxX - minX) * 0.5, (maxY - minY) * 0.5);
    }

    /// <summary>
    /// The first call for a partition stores its size, and later calls read the boxed double back.
    /// </summary>
    private double GetCachedMaxNodeSize(rAp6 partitionNode, Bqwq cache, SqgH partitionGraph)
    {
      if (!cache.ContainsKey(partitionNode))
      {
        double size = GetMaxNodeSize(partitionNode, partitionGraph);
        cache[partitionNode] = size;
        return size;
      }
      return gqw7.f((IConvertible)cache[partitionNode]);
    }

    /// <summary>
    /// The largest width or height (Aj2A, Vj2V) of any node box in the partition, or 0 when it is
    /// empty.
    /// </summary>
    private double GetMaxNodeSize(rAp6 partitionNode, SqgH partitionGraph)
    {
      double size = 0d;
      for (gqJh it = partitionGraph.a(partitionNode).iqsw(); it.vj5N(); it.fj57())
      {
        eAYX box = layoutGraph.OjLx(it.qjnJ);
        size = Math.Max(size, Math.Max(box.Aj2A, box.Vj2V));
      }
      return size;
    }

    /// <summary>
    /// Sorts edges into two sides of the axis by the end point that lies in partitionNode. For
    /// edges entering it the target point is used, for others the source point with the sides
    /// swapped, and firstSide picks which count is returned.
    /// </summary>
    private int CountSides(Phhn edges, rAp6 partitionNode, fhpl center, nhpx axis, SqgH partitionGraph, LqyC graph, bool firstSide)
    {
      int firstCount = 0;
      int secondCount = 0;
      for (fqJR it = edges.thhs(); it.vj5N(); it.fj57())
      {
        zaldaNia.Algorithms.Edge edge = it.SjnK;
        if (partitionGraph.f(edge.Target) == partitionNode)
        {
          fhpl targetPoint = graph.wjaN(edge);
          if (GetRelativeAngle(center, axis, targetPoint) < 0d)
          {
            secondCount++;
          }
          else
          {
            firstCount++;
          }
        }
        else
        {
          fhpl sourcePoint = graph.ajbS(edge);
          if (GetRelativeAngle(center, axis, sourcePoint) < 0d)
          {
            firstCount++;
          }
          else
          {
            secondCount++;
          }
        }
      }
      if (firstSide)
      {
        return firstCount;
      }
      return secondCount;
    }

    /// <summary>
    /// Wraps the difference into [−π, π]. Example: a point at 170° against an axis at −170° gives
    /// 340°, which becomes −20°.
    /// </summary>
    private double GetRelativeAngle(fhpl origin, nhpx axis, fhpl point)
    {
      double angle = Math.Atan2(point.LhpO - origin.LhpO, point.rhp3 - origin.rhp3) - Math.Atan2(axis.Y, axis.X);
      if (angle < -Math.PI)
      {
        angle += 2d * Math.PI;
      }
      else if (angle > Math.PI)
      {
        angle -= 2d * Math.PI;
      }
      return angle;
    }

    /// <summary>
    /// Builds the four points of a CAYj curve. Start and first control lie along the axis at
    /// firstRadius plus 0.5 and 0.7 of the gap. The end lies along normal from the second center at
    /// secondRadius + nodeSize + 10 per edge (30, 20 and 2 edges give 70), and the second control
    /// is the end moved back by secondRadius against the axis.
    /// </summary>
    private CAYj CreateCurve(fhpl firstCenter, fhpl secondCenter, double firstRadius, double secondRadius, double gap, nhpx axis, nhpx normal, int edgeCount, double nodeSize)
    {
      fhpl start = firstCenter.ghpj(axis.X * (firstRadius + gap * 0.5), axis.Y * (firstRadius + gap * 0.5));
      fhpl firstControl = firstCenter.ghpj(axis.X * (firstRadius + gap * 0.7), axis.Y * (firstRadius + gap * 0.7));
      fhpl end = secondCenter.ghpj(normal.X * (secondRadius + nodeSize + 10 * edgeCount), normal.Y * (secondRadius + nodeSize + 10 * edgeCount));
      fhpl secondControl = end.ghpj(-axis.X * secondRadius, -axis.Y * secondRadius);
      return new CAYj(start, firstControl, secondControl, end);
    }

    public override void ApplyLayout(LqyC graph)
    {
      // Set before anything else, since the marking step below and LayoutCircles both read it.
      bundlingActive = IsBundlingActive(graph);
      IDataProvider previousMarks = null;
      // While bundling, the caller's ElqN.Elqk provider is put aside and replaced by marks for
      // unbundled edges; after the layout the temporary marks are removed and the old provider, if
      // there was one, is put back.
      if (bundlingActive && yjMH() && vjib is ElqN)
      {
        previousMarks = graph.ijb7(ElqN.Elqk);
        MarkUnbundledEdges(graph, previousMarks);
      }
      if (alignTrees && xji4() && zjiN is KVln)
      {
        ((KVln)zjiN).sjg0(Bq4a.SourceSide | Bq4a.TargetSide);
      }
      // Layout style 2 wraps the current routing stage in an Rqxo and turns the circle layouter's
      // own RjiQ setting off for the run; both are restored afterwards.
      if (xji4() && layoutStyle == 2)
      {
        mqZr previousStage = zjiN;
        bool previousRouting = circleLayouter.xji4();
        Rqxo stage = new Rqxo(previousStage);
        stage.a(true);
        zjiN = stage;
        circleLayouter.RjiQ(false);
        base.ApplyLayout(graph);
        circleLayouter.RjiQ(previousRouting);
        zjiN = previousStage;
      }
      else
      {
        base.ApplyLayout(graph);
      }
      if (bundlingActive && yjMH() && vjib is ElqN)
      {
        graph.Ijbk(ElqN.Elqk);
      }
      if (previousMarks != null)
      {
        graph.ujeh(ElqN.Elqk, previousMarks);
      }
    }

    /// <summary>
    /// An empty collection gives (0, 0).
    /// </summary>
    internal virtual fhpl GetAverageCenter(Cqsf nodes)
    {
      double x = 0d;
      double y = 0d;
      if (nodes.Count > 0)
      {
        for (gqJh it = nodes.iqsw(); it.vj5N(); it.fj57())
        {
          rAp6 node = it.qjnJ;
          x += layoutGraph.ajKU(node);
          y += layoutGraph.EjKF(node);
        }
        x /= nodes.Count;
        y /= nodes.Count;
      }
      return new fhpl(x, y);
    }

    /// <summary>
    /// Brings the angle into [0, 2π). Example: −π/2 becomes 3π/2, and 5π becomes π.
    /// </summary>
    internal static double NormalizeAngle(double angle)
    {
      while (angle < 0d)
      {
        angle += 2d * Math.PI;
      }
      while (angle >= 2d * Math.PI)
      {
        angle -= 2d * Math.PI;
      }
      return angle;
    }

    /// <summary>
    /// A null argument returns the other box unchanged; two boxes give the smallest box covering
    /// both, so (0, 0, 10, 10) and (5, 5, 10, 10) give (0, 0, 15, 15).
    /// </summary>
    private static vAxE Union(vAxE first, vAxE second)
    {
      if (first == null)
      {
        return second;
      }
      if (second == null)
      {
        return first;
      }
      double minX = Math.Min(first.X, second.X);
      double maxX = Math.Max(first.X + first.Width, second.X + second.Width);
      double minY = Math.Min(first.Y, second.Y);
      double maxY = Math.Max(first.Y + first.Height, second.Y + second.Height);
      return new vAxE(minX, minY, maxX - minX, maxY - minY);
    }

    /// <summary>
    /// Called by lAu0.MAu6 for candidate box pairs; once overlapFound is set it stays set for the
    /// whole check.
    /// </summary>
    internal class OverlapHandler : lAu0.wAuB
    {
      private bool overlapFound;
      private double nodeSpacing;
      private double labelSpacing;
      private NqCc movedNodes;

      internal OverlapHandler(double nodeSpacing, double labelSpacing, NqCc movedNodes)
      {
        this.nodeSpacing = nodeSpacing;
        this.labelSpacing = labelSpacing;
        this.movedNodes = movedNodes;
      }

      public virtual bool HasOverlap
      {
        get
        {
          return overlapFound;
        }
      }

      public virtual void Ej2q(object first, object second)
      {
        BoxItem firstItem = (BoxItem)first;
        BoxItem secondItem = (BoxItem)second;
        // Boxes of the same node, such as a node and its own label, are never compared with each
        // other.
        if (firstItem.Node == secondItem.Node)
        {
          return;
        }
        if (!movedNodes.GetBool(firstItem.Node) && !movedNodes.GetBool(secondItem.Node))
        {
          return;
        }
        if (vAxE.jAx2(firstItem.Bounds, secondItem.Bounds))
        {
          overlapFound = true;
          return;
        }
        // Node-to-node pairs must keep the full node spacing, and pairs with at least one label
        // only the smaller label spacing.
        double distance = firstItem.Bounds.GjNp(secondItem.Bounds);
        if (firstItem.IsNode && secondItem.IsNode)
        {
          if (distance < nodeSpacing)
          {
            overlapFound = true;
          }
          return;
        }
        if (distance < labelSpacing)
        {
          overlapFound = true;
        }
      }
    }

    /// <summary>
    /// kind is 0 for a node box and 1 for a label box. sjev exposes the padded box, while Bounds
    /// keeps the exact box the handler measures.
    /// </summary>
    internal class BoxItem : pAuO
    {
      private vAxE enlargedBounds;
      private vAxE bounds;
      private rAp6 node;
      private sbyte kind;

      internal BoxItem(vAxE enlargedBounds, vAxE bounds, rAp6 node, sbyte kind)
      {
        this.enlargedBounds = enlargedBounds;
        this.bounds = bounds;
        this.node = node;
        this.kind = kind;
      }

      public virtual bool IsNode
      {
        get
        {
          return kind == 0;
        }
      }

      public virtual rAp6 Node
      {
        get
        {
          return node;
        }
      }

      public virtual vAxE Bounds
      {
        get
        {
          return bounds;
        }
      }

      public virtual vAxE sjev()
      {
        return enlargedBounds;
      }
    }

    /// <summary>
    /// Stores its box relative to the node center and rebuilds the absolute box on every Bounds
    /// read, so label boxes follow their node while CompactNodes moves it. Every construction here
    /// passes null for owner.
    /// </summary>
    internal class LabelBox
    {
      private vAxE relativeBounds;
      private rAp6 owner;
      private rAp6 node;
      private readonly CircularLayouter layouter;

      public LabelBox(CircularLayouter layouter, rAp6 owner, rAp6 node, vAxE bounds)
      {
        this.layouter = layouter;
        this.owner = owner;
        this.node = node;
        fhpl center = this.layouter.layoutGraph.JjK9(node);
        relativeBounds = new vAxE(bounds.X - center.X, bounds.Y - center.Y, bounds.Width, bounds.Height);
      }

      public virtual rAp6 Node
      {
        get
        {
          return node;
        }
      }

      public virtual vAxE RelativeBounds
      {
        get
        {
          return relativeBounds;
        }
      }

      public virtual vAxE Bounds
      {
        get
        {
          fhpl center = layouter.layoutGraph.JjK9(node);
          return new vAxE(center.X + relativeBounds.X, center.Y + relativeBounds.Y, relativeBounds.Width, relativeBounds.Height);
        }
      }

      public virtual rAp6 Owner
      {
        get
        {
          return owner;
        }
      }
    }

    /// <summary>
    /// Orders edges by their primary angle; ties are broken by tree angles only when alignTrees is
    /// set.
    /// </summary>
    internal class EdgeAngleComparer : IComparer<object>
    {
      internal XqXT angles;
      internal XqXT treeAngles;
      internal rAp6 root;
      private readonly CircularLayouter layouter;

      internal EdgeAngleComparer(CircularLayouter layouter, XqXT angles, XqXT treeAngles, rAp6 root)
      {
        this.layouter = layouter;
        this.angles = angles;
        this.treeAngles = treeAngles;
        this.root = root;
      }

      public virtual int Compare(object first, object second)
      {
        zaldaNia.Algorithms.Edge firstEdge = (zaldaNia.Algorithms.Edge)first;
        zaldaNia.Algorithms.Edge secondEdge = (zaldaNia.Algorithms.Edge)second;
        int result = aA0I.uA6H(angles.GetDouble(firstEdge), angles.GetDouble(secondEdge));
        if (result != 0)
        {
          return result;
        }
        if (!layouter.alignTrees)
        {
          return 0;
        }
        double firstAngle = treeAngles.GetDouble(firstEdge);
        double secondAngle = treeAngles.GetDouble(secondEdge);
        // For root edges both tree angles are brought into [0, 2π), and those below the first
        // edge's converted angle plus π are raised by 2π, so the order starts on the side opposite
        // that edge.
        if (firstEdge.Source == root)
        {
          double limit = NormalizeAngle(ih1s.kh1w(angles.GetDouble(firstEdge)) + Math.PI);
          firstAngle = NormalizeAngle(firstAngle);
          secondAngle = NormalizeAngle(secondAngle);
          if (firstAngle < limit)
          {
            firstAngle += 2d * Math.PI;
          }
          if (secondAngle < limit)
          {
            secondAngle += 2d * Math.PI;
          }
        }
        if (firstAngle > secondAngle)
        {
          return 1;
        }
        if (secondAngle > firstAngle)
        {
          return -1;
        }
        return 0;
      }
    }

    /// <summary>
    /// For each traversed edge, turns the target partition by the angle between the two partition
    /// centers (through dh1Z) plus any angle stored for the target in nodeAngles.
    /// </summary>
    private sealed class SubtreeRotator : VAWB
    {
      private readonly SqgH partitionGraph;
      private readonly NqCc nodeAngles;
      private readonly CircularLayouter layouter;

      public SubtreeRotator(CircularLayouter layouter, SqgH partitionGraph, NqCc nodeAngles)
      {
        this.layouter = layouter;
        this.partitionGraph = partitionGraph;
        this.nodeAngles = nodeAngles;
      }

      protected override void ajNt(zaldaNia.Algorithms.Edge edge, rAp6 node, bool flag)
      {
        fhpl sourceCenter = partitionGraph.JjK9(edge.Source);
        rAp6 target = edge.Target;
        fhpl targetCenter = partitionGraph.JjK9(target);
        double dx = targetCenter.X - sourceCenter.X;
        double angle = ih1s.dh1Z(Math.Atan2(targetCenter.Y - sourceCenter.Y, dx));
        if (nodeAngles.Get(target) != null)
        {
          double offset = nodeAngles.GetDouble(target);
          angle += offset;
        }
        layouter.RotatePartition(partitionGraph, target, angle);
      }
    }

    /// <summary>
    /// For each partition edge, sums the endpoints of its original edges separately on the source
    /// side and on the target side. The edge angle is taken from the source-side sum minus the
    /// source's node angle and kept non-negative in 360 steps, and the target's node angle comes
    /// from the target-side sum. A sum of exactly zero leaves the angle unset.
    /// </summary>
    private sealed class AngleAssigner : VAWB
    {
      private readonly NqCc nodeAngles;
      private readonly SqgH partitionGraph;
      private readonly int[] partitionIds;
      private readonly XqXT edgeAngles;
      private readonly CircularLayouter layouter;

      public AngleAssigner(CircularLayouter layouter, NqCc nodeAngles, SqgH partitionGraph, int[] partitionIds, XqXT edgeAngles)
      {
        this.layouter = layouter;
        this.nodeAngles = nodeAngles;
        this.partitionGraph = partitionGraph;
        this.partitionIds = partitionIds;
        this.edgeAngles = edgeAngles;
      }

      protected override void ajNt(zaldaNia.Algorithms.Edge edge, rAp6 node, bool flag)
      {
        int sourceId = edge.Source.mApJ();
        double sourceAngle = nodeAngles.GetDouble(edge.Source);
        Phhn edges = partitionGraph.a(edge);
        int targetCount = partitionGraph.a(edge.Target).Count;
        if (targetCount > 5 && edges.Count == targetCount)
        {
          edges.a(0);
        }
        double innerX = 0d;
        double innerY = 0d;
        double outerX = 0d;
        double outerY = 0d;
        for (fqJR it = edges.thhs(); it.vj5N(); it.fj57())
        {
          zaldaNia.Algorithms.Edge part = it.SjnK;
          rAp6 sourceSide;
          rAp6 targetSide;
          // partitionIds decides which end of the original edge lies in the source partition,
          // since original edges can point either way.
          if (partitionIds[part.Source.mApJ()] != sourceId)
          {
            sourceSide = part.Target;
            targetSide = part.Source;
          }
          else
          {
            sourceSide = part.Source;
            targetSide = part.Target;
          }
          // x is subtracted and y added, so each angle is of the sum mirrored across the vertical
          // axis. Example: one source-side node at (10, 0) gives (−10, 0), an angle of π before
          // dh1Z.
          outerX -= layouter.layoutGraph.ajKU(sourceSide);
          outerY += layouter.layoutGraph.EjKF(sourceSide);
          innerX -= layouter.layoutGraph.ajKU(targetSide);
          innerY += layouter.layoutGraph.EjKF(targetSide);
        }
        if (outerX != 0d || outerY != 0d)
        {
          double angle = ih1s.dh1Z(Math.Atan2(outerY, outerX)) - sourceAngle;
          while (angle < 0d)
          {
            angle += 360d;
          }
          edgeAngles.SetDouble(edge, angle);
        }
        if (innerX != 0d || innerY != 0d)
        {
          double angle = ih1s.dh1Z(Math.Atan2(innerY, innerX));
          if (angle < 0d)
          {
            angle += 360d;
          }
          nodeAngles.SetDouble(edge.Target, angle);
        }
      }
    }

    /// <summary>
    /// Sorts by descending angle of the node around center, as given by Math.Atan2, and equal
    /// angles compare as 0.
    /// </summary>
    private sealed class NodeAngleComparer : IComparer<object>
    {
      private readonly LqyC graph;
      private readonly fhpl center;

      public NodeAngleComparer(LqyC graph, fhpl center)
      {
        this.graph = graph;
        this.center = center;
      }

      public int Compare(object first, object second)
      {
        rAp6 firstNode = (rAp6)first;
        rAp6 secondNode = (rAp6)second;
        double firstAngle = Math.Atan2(graph.EjKF(firstNode) - center.LhpO, graph.ajKU(firstNode) - center.rhp3);
        double secondAngle = Math.Atan2(graph.EjKF(secondNode) - center.LhpO, graph.ajKU(secondNode) - center.rhp3);
        if (firstAngle == secondAngle)
        {
          return 0;
        }
        if (firstAngle > secondAngle)
        {
          return -1;
        }
        return 1;
      }
    }

    /// <summary>
    /// Width and Height describe the whole label stack from PrepareNodesForLabels. The flags are
    /// set there and may be overwritten by AssignLabelPlacement, and PlaceNodeLabels overwrites
    /// PartitionCenter just before placement.
    /// </summary>
    private class LabelInfo
    {
      internal double Width;
      internal double Height;
      internal bool Centered;
      internal bool AlongEdge;
      internal bool Inner;
      internal fhpl PartitionCenter;

      public LabelInfo()
      {
      }
    }
  }
}
