/*
 * Lays out and orients several kinds of substructure for an organic layout: stars, trees,
 * rectangular chains, groups and parallel structures. Each Substructure builds its own
 * SubstructureLayouter in CreateLayouter, and overrides Orient to rotate or mirror the finished
 * arrangement so it fits the edges that connect it to the rest of the graph. Several nested
 * layouters write results back into their owning substructure: TreeLayouter stores rootDirection
 * and the parallel layouters create connectingEdge. Those results are only valid after the
 * layouter's CompleteLayout has run, and Orient, Collapse and Expand read them later.
 */
using System;
using System.Collections.Generic;

namespace zaldaNia.Algorithms.Substructures
{
  /// <summary>
  /// Places nodes on one circle of fixed radius, optionally around a center node pinned at the
  /// origin. The node order on the circle can be fixed through NodeComparer.
  /// </summary>
  internal class StarSubstructureLayouter : SubstructureLayouter
  {
    private readonly SingleCycleLayouter cycleLayouter;
    private double distance;
    private Node centerNode;

    /// <summary>
    /// Automatic radius is switched off and the fixed radius is switched on, so the radius DoLayout
    /// computes is the one used. When no center is set, DoLayout sets no radius, and the cycle
    /// layouter keeps whatever fixed radius it already had.
    /// </summary>
    internal StarSubstructureLayouter()
    {
      cycleLayouter = new SingleCycleLayouter();
      cycleLayouter.SetAutomaticRadius(false);
      cycleLayouter.SetFixedRadiusUsage(true);
    }

    public virtual double Distance
    {
      get { return distance; }
      set { distance = value; }
    }

    public virtual Node CenterNode
    {
      get { return centerNode; }
      set { centerNode = value; }
    }

    /// <summary>
    /// Gives half of what SubstructureUtil.GetDiagonal returns for the node, used as a circular
    /// extent. For example, a diagonal of 40 gives 20.
    /// </summary>
    private static double GetRadius(LayoutGraph graph, Node node)
    {
      return SubstructureUtil.GetDiagonal(graph, node) * 0.5;
    }

    /// <summary>
    /// The center is moved to (0,0) and hidden, so that the radius loop and the cycle layout see
    /// only the other nodes. The center is unhidden only after ApplyLayout, so it stays at the
    /// origin. Radius = largest outer half-diagonal + center half-diagonal + distance. For example,
    /// an outer maximum of 15, a center of 10 and a distance of 10 give 35.
    /// </summary>
    protected internal override void DoLayout(LayoutGraph graph)
    {
      Node center = centerNode == null ? null : GetLayoutNode(centerNode);
      if (center != null)
      {
        graph.SetCenter(center, 0d, 0d);
        graph.Hide(center);
        double maxRadius = 0d;
        for (INodeCursor cursor = graph.GetNodeCursor(); cursor.Ok; cursor.Next())
        {
          maxRadius = Math.Max(maxRadius, GetRadius(graph, cursor.Node));
        }
        cycleLayouter.SetFixedRadius(maxRadius + GetRadius(graph, center) + distance);
      }
      // The nodes are sorted once, and FixedNodeSequencer hands that sorted list to the cycle
      // layouter. Without a comparer, the cycle layouter uses its own sequencer.
      if (NodeComparer != null)
      {
        NodeList nodes = new NodeList(graph.GetNodeCursor());
        nodes.Sort(NodeComparer);
        cycleLayouter.NodeSequencer = new FixedNodeSequencer(nodes);
      }
      cycleLayouter.SetMinimumNodeDistance(DistanceUtil.Normalize(distance));
      cycleLayouter.ApplyLayout(graph);
      if (center != null)
        graph.Unhide(center);
      // Edge paths are reset after the nodes have moved.
      LayoutTool.ResetPaths(graph, true);
    }

    /// <summary>
    /// Returns the same precomputed list every time and ignores the graph argument, so the list
    /// must hold the nodes of the graph being laid out.
    /// </summary>
    private sealed class FixedNodeSequencer : INodeSequencer
    {
      private readonly NodeList nodes;

      public FixedNodeSequencer(NodeList nodes)
      {
        this.nodes = nodes;
      }

      public INodeCursor SequenceNodes(Graph graph)
      {
        return nodes.Nodes();
      }
    }
  }

  /// <summary>
  /// A tree laid out as a star with no center node and no comparer, then rotated so its root points
  /// toward the node outside it. The spacing is the larger of the layouter-wide and the
  /// node-dependent minimum distances.
  /// </summary>
  internal class TreeSubstructure : Substructure
  {
    private Node outerNode;
    private Node innerNode;
    private readonly double distance;
    private YVector rootDirection;

    internal TreeSubstructure(NodeList nodes, LayoutGraph graph, OrganicLayouter layouter) : base(nodes, graph)
    {
      distance = Math.Max(SubstructureUtil.GetMinimumDistance(layouter),
          SubstructureUtil.GetMinimumDistance(layouter, graph, nodes, true));
      Nested = layouter.TreeSubstructureStyle == TreeSubstructureStyle.RadialNested;
    }

    internal override SubstructureLayouter CreateLayouter()
    {
      TreeLayouter result = new TreeLayouter(this);
      result.Distance = distance;
      result.NodeComparer = null;
      return result;
    }

    /// <summary>
    /// Uses the first connecting edge to record which endpoint lies inside the substructure
    /// (innerNode) and which lies outside (outerNode). Orient and TreeLayouter depend on both. With
    /// no connecting edges, both stay null.
    /// </summary>
    protected override ObjectSet CollectNodes()
    {
      ObjectSet nodes = base.CollectNodes();
      if (ConnectingEdges != null)
      {
        Edge edge = ConnectingEdges.FirstEdge();
        if (nodes.Contains(edge.Source))
        {
          innerNode = edge.Source;
          outerNode = edge.Target;
        }
        else
        {
          innerNode = edge.Target;
          outerNode = edge.Source;
        }
      }
      return nodes;
    }

    /// <summary>
    /// rootDirection is the inner node's position in the layout copy. Subtracting it from the inner
    /// node's current center gives where the layout's origin now sits. The whole structure is then
    /// rotated about center by the angle between rootDirection and the vector formed from the outer
    /// node's center and that origin. When no connecting edge existed, rootDirection is null and
    /// nothing rotates.
    /// </summary>
    protected override void Orient(LayoutGraphHider hider, YPoint center)
    {
      if (rootDirection == null)
        return;
      YPoint innerCenter = OwnerGraph.GetCenter(innerNode);
      YPoint origin = new YPoint(innerCenter.X - rootDirection.X, innerCenter.Y - rootDirection.Y);
      YVector toOuter = SubstructureUtil.CreateVector(OwnerGraph.GetCenter(outerNode), origin);
      double angle = YVector.Angle(rootDirection, toOuter);
      SubstructureRotation rotation = new SubstructureRotation();
      rotation.SetAngle(angle);
      rotation.SetCenter(center);
      rotation.Apply(this);
    }

    private class TreeLayouter : StarSubstructureLayouter
    {
      private readonly TreeSubstructure owner;

      /// <summary>
      /// rootDirection is read after base.CompleteLayout, so it holds the inner node's final layout
      /// position.
      /// </summary>
      internal override void CompleteLayout(Substructure substructure, LayoutGraph graph, LayoutGraph copy)
      {
        base.CompleteLayout(substructure, graph, copy);
        if (owner.ConnectingEdges != null)
        {
          owner.rootDirection = SubstructureUtil.ToVector(graph.GetCenter(owner.innerNode));
        }
      }

      internal TreeLayouter(TreeSubstructure owner)
      {
        this.owner = owner;
      }
    }
  }

  /// <summary>
  /// A star laid out by StarSubstructureLayouter, using the first node of degree above 1 as the
  /// center and ordering the leaves with the substructure's node comparer.
  /// </summary>
  internal class StarSubstructure : Substructure
  {
    private readonly double distance;

    internal StarSubstructure(NodeList nodes, LayoutGraph graph, OrganicLayouter layouter) : base(nodes, graph)
    {
      distance = Math.Max(SubstructureUtil.GetMinimumDistance(layouter),
          SubstructureUtil.GetMinimumDistance(layouter, graph, nodes, true));
      Nested = layouter.StarSubstructureStyle == StarSubstructureStyle.CircularNested;
    }

    /// <summary>
    /// Returns the first node in Nodes order whose degree exceeds 1. For two nodes joined by a
    /// single edge, both have degree 1, so the result is null and the star gets no center.
    /// </summary>
    private Node FindCenter()
    {
      for (INodeCursor cursor = Nodes.Nodes(); cursor.Ok; cursor.Next())
      {
        Node node = cursor.Node;
        if (node.Degree() > 1)
          return node;
      }
      return null;
    }

    internal override SubstructureLayouter CreateLayouter()
    {
      StarSubstructureLayouter result = new StarSubstructureLayouter();
      result.Distance = distance;
      result.NodeComparer = SubstructureLayouter.CreateNodeComparer(this);
      result.CenterNode = FindCenter();
      return result;
    }
  }

  /// <summary>
  /// A chain laid out compactly by CompactChainLayouter. It is never rotated (IsRotatable is false)
  /// and is only mirrored in Orient.
  /// </summary>
  internal class RectangularChainSubstructure : Substructure
  {
    private readonly double distance;

    internal RectangularChainSubstructure(NodeList nodes, LayoutGraph graph, double distance, bool nested)
        : base(nodes, graph)
    {
      this.distance = distance;
      Nested = nested;
    }

    internal override SubstructureLayouter CreateLayouter()
    {
      CompactChainLayouter result = new CompactChainLayouter();
      result.SetDistance(distance);
      return result;
    }

    /// <summary>
    /// Computed fresh from the node bounding box in the owner graph on each access.
    /// </summary>
    protected override RectD Bounds
    {
      get
      {
        YRectangle box = LayoutTool.GetBoundingBox(OwnerGraph, Nodes.Nodes());
        return new RectD(box.X, box.Y, box.Width, box.Height);
      }
    }

    protected internal override bool IsRotatable()
    {
      return false;
    }

    /// <summary>
    /// Measures how much the first segment of the first and of the last connecting edge covers the
    /// chain's box, horizontally and vertically. If the two horizontal overlaps together exceed the
    /// box width, the chain is mirrored with SetVertical(false), and the vertical case works the
    /// same way. For example, with width 100 and overlaps of 60 and 50, 110 &gt; 100 triggers
    /// mirroring. Both mirrorings can apply.
    /// </summary>
    protected override void Orient(LayoutGraphHider hider, YPoint center)
    {
      if (ConnectingEdges == null)
        return;
      YRectangle box = LayoutTool.GetBoundingBox(OwnerGraph, Nodes.Nodes());
      Edge firstEdge = ConnectingEdges.FirstEdge();
      YDimension firstOverlap = GetOverlap(OwnerGraph.GetPath(firstEdge).GetLineSegment(0), box);
      Edge lastEdge = ConnectingEdges.LastEdge();
      YDimension lastOverlap = GetOverlap(OwnerGraph.GetPath(lastEdge).GetLineSegment(0), box);
      SubstructureMirroring mirroring = new SubstructureMirroring();
      if (firstOverlap.Width + lastOverlap.Width > box.Width)
      {
        mirroring.SetVertical(false);
        mirroring.Apply(this);
      }
      if (firstOverlap.Height + lastOverlap.Height > box.Height)
      {
        mirroring.SetVertical(true);
        mirroring.Apply(this);
      }
    }

    /// <summary>
    /// Intersects the segment's x-range and y-range with the box, clamping to 0 when they are
    /// disjoint. For example, a segment spanning x 10..80 over a box spanning x 50..150 gives a
    /// width of 80 − 50 = 30.
    /// </summary>
    private static YDimension GetOverlap(LineSegment segment, YRectangle box)
    {
      double minX = Math.Min(segment.FirstEndPoint.X, segment.SecondEndPoint.X);
      double maxX = Math.Max(segment.FirstEndPoint.X, segment.SecondEndPoint.X);
      double left = Math.Max(minX, box.X);
      double right = Math.Min(maxX, box.X + box.Width);
      double minY = Math.Min(segment.FirstEndPoint.Y, segment.SecondEndPoint.Y);
      double maxY = Math.Max(segment.FirstEndPoint.Y, segment.SecondEndPoint.Y);
      double top = Math.Max(minY, box.Y);
      double bottom = Math.Min(maxY, box.Y + box.Height);
      return new YDimension(Math.Max(0d, right - left), Math.Max(0d, bottom - top));
    }
  }

  /// <summary>
  /// A group node plus its children, arranged on a circle from the sketch and then wrapped in a
  /// group layouter that uses the layouter's group compactness and the graph's group insets
  /// provider.
  /// </summary>
  internal class GroupSubstructure : CircularSubstructure
  {
    public GroupSubstructure(NodeList nodes, LayoutGraph graph, OrganicLayouter layouter, bool nested)
        : base(nodes, graph, layouter, nested)
    {
    }

    internal override SubstructureLayouter CreateLayouter()
    {
      GroupLayouterWrapper result = new GroupLayouterWrapper(base.CreateLayouter(), layouter.GroupCompactness);
      result.SetInsetsProvider(OwnerGraph.GetDataProvider(GroupingKeys.GroupNodeInsetsDpKey));
      return result;
    }

    protected override CircleSubstructureLayouter CreateArranger()
    {
      CircleSubstructureLayouter result = new CircleSubstructureLayouter();
      result.SetMinimumDistance(Layouter.MinimumNodeDistance);
      result.FromSketch = true;
      return result;
    }
  }

  /// <summary>
  /// Nodes hanging between two endpoints, laid out straight or radially. During layout a temporary
  /// edge between the endpoints (connectingEdge) is created. Collapse gives it a length, and Expand
  /// removes it again.
  /// </summary>
  internal class ParallelSubstructure : TwoEndpointSubstructure
  {
    private readonly bool straight;
    private readonly IEdgeMap edgeLengths;
    private readonly bool adjustIncidentEdges;
    private Edge connectingEdge;

    internal ParallelSubstructure(Node firstEndpoint, Node secondEndpoint, NodeList nodes, LayoutGraph graph,
        OrganicLayouter layouter, IEdgeMap edgeLengths, bool straight, bool adjustIncidentEdges)
        : base(firstEndpoint, secondEndpoint, nodes, graph, layouter)
    {
      this.edgeLengths = edgeLengths;
      this.straight = straight;
      this.adjustIncidentEdges = adjustIncidentEdges;
    }

    internal override SubstructureLayouter CreateLayouter()
    {
      // Both variants share the same minimum distance and node comparer and differ only in the
      // layouter class.
      double distance = SubstructureUtil.GetMinimumDistance(Options);
      IComparer<object> comparer = SubstructureLayouter.CreateNodeComparer(this);
      if (straight)
      {
        StraightParallelLayouter straightLayouter = new StraightParallelLayouter(this);
        straightLayouter.NodeComparer = comparer;
        straightLayouter.SetMinimumDistance(distance);
        return straightLayouter;
      }
      RadialParallelLayouter radialLayouter = new RadialParallelLayouter(this);
      radialLayouter.NodeComparer = comparer;
      radialLayouter.SetMinimumDistance(distance);
      return radialLayouter;
    }

    public override void Collapse(LayoutGraphHider hider)
    {
      // Length of connectingEdge = representative diagonal + 2 × max(global, node-dependent
      // distance). For example, a diagonal of 50 with a distance of 20 gives 90, and incident
      // edges then get max(20, 90 × 0.33 = 29.7) = 29.7. Edge lengths are written only when a map
      // was supplied.
      double distance = SubstructureUtil.GetMinimumDistance(Options, OwnerGraph, Nodes, false);
      base.Collapse(hider);
      if (edgeLengths != null)
      {
        double minimumDistance = Math.Max(SubstructureUtil.GetMinimumDistance(Options), distance);
        double length = SubstructureUtil.GetDiagonal(OwnerGraph, RepresentativeNode) + 2d * minimumDistance;
        edgeLengths.SetDouble(connectingEdge, length);
        if (adjustIncidentEdges)
        {
          for (IEdgeCursor cursor = RepresentativeNode.GetEdgeCursor(); cursor.Ok; cursor.Next())
          {
            edgeLengths.SetDouble(cursor.Edge, Math.Max(minimumDistance, length * 0.33));
          }
        }
      }
    }

    /// <summary>
    /// connectingEdge was only a helper for the collapsed state, so it is removed once the nodes
    /// are back.
    /// </summary>
    public override void Expand(LayoutGraphHider hider)
    {
      base.Expand(hider);
      OwnerGraph.RemoveEdge(connectingEdge);
      if (HasBundles)
      {
        AddBundleBends((IList<object>) FirstBundles);
        AddBundleBends((IList<object>) SecondBundles);
      }
    }

    /// <summary>
    /// For each keyed bundle, a base point is offset from the bundle box's center along the line
    /// through the endpoint by a quarter of (width + height). For example, a 40×20 box gives 15.
    /// The bend is that base moved further by 0.66 of the endpoint-to-base vector (straight style
    /// with several bundles) or by 0.33 otherwise. Every edge of the bundle gets the same bend
    /// appended.
    /// </summary>
    private void AddBundleBends(IList<object> bundles)
    {
      IIterator iterator = Iterators.Create<object>(bundles);
      while (iterator.HasNext())
      {
        EdgeBundle bundle = (EdgeBundle) iterator.Next();
        if (NoBundleKey.Equals(bundle.GetKey()))
          continue;
        YRectangle box = LayoutTool.GetBoundingBox(OwnerGraph, bundle.GetNodes());
        YPoint boxCenter = new YPoint(box.CenterX, box.CenterY);
        YVector direction = new YVector(OwnerGraph.GetCenter(bundle.GetEndpoint()), boxCenter);
        direction.Normalize();
        double offset = (box.Width + box.Height) / 4d;
        direction.Scale(offset);
        YPoint bendBase = YVector.Add(boxCenter, direction);
        YVector toBase = new YVector(OwnerGraph.GetCenter(bundle.GetEndpoint()), bendBase);
        double factor = straight && bundles.Count > 1 ? 0.66 : 0.33;
        toBase.Scale(factor);
        YPoint bend = YVector.Add(bendBase, toBase);
        for (IEdgeCursor cursor = bundle.GetEdges(); cursor.Ok; cursor.Next())
        {
          OwnerGraph.GetEdgeLayout(cursor.Edge).AddPoint(bend.X, bend.Y);
        }
      }
    }

    /// <summary>
    /// Rotates about center by the angle between the x-axis and the perpendicular of the vector
    /// joining the two endpoints.
    /// </summary>
    protected override void Orient(LayoutGraphHider hider, YPoint center)
    {
      YVector axis = YVector.Orthogonal(SubstructureUtil.CreateVector(
          OwnerGraph.GetCenter(FirstEndpoint), OwnerGraph.GetCenter(SecondEndpoint)));
      double angle = YVector.Angle(new YVector(1d, 0d), axis);
      SubstructureRotation rotation = new SubstructureRotation();
      rotation.SetAngle(angle);
      rotation.SetCenter(center);
      rotation.Apply(this);
    }

    /// <summary>
    /// Called after the base CompleteLayout. It creates the helper edge and drops the sequence
    /// provider that RegisterSequence added under the same key.
    /// </summary>
    internal void ConnectEndpoints(LayoutGraph graph, object key)
    {
      connectingEdge = graph.CreateEdge(FirstEndpoint, SecondEndpoint);
      if (graph.GetDataProvider(key) != null)
      {
        graph.RemoveDataProvider(key);
      }
    }

    /// <summary>
    /// Registers the substructure's sequence under key before the base PrepareLayout, so the layout
    /// can read it. Nothing is added when no sequence provider exists.
    /// </summary>
    internal void RegisterSequence(Substructure substructure, LayoutGraph graph, object key)
    {
      IDataProvider provider = SubstructureUtil.GetSequenceProvider(substructure);
      if (provider != null)
      {
        graph.AddDataProvider(key, provider);
      }
    }

    /// <summary>
    /// Wraps the straight layouter so the sequence provider is registered before layout and the
    /// endpoints are connected afterwards. RadialParallelLayouter does the same for the radial
    /// layouter.
    /// </summary>
    private class StraightParallelLayouter : StraightSubstructureLayouter
    {
      private readonly ParallelSubstructure owner;

      internal override void CompleteLayout(Substructure substructure, LayoutGraph graph, LayoutGraph copy)
      {
        base.CompleteLayout(substructure, graph, copy);
        owner.ConnectEndpoints(graph, StraightSubstructureLayouter.SequenceDpKey);
      }

      internal override void PrepareLayout(Substructure substructure, LayoutGraph graph)
      {
        owner.RegisterSequence(substructure, graph, StraightSubstructureLayouter.SequenceDpKey);
        base.PrepareLayout(substructure, graph);
      }

      internal StraightParallelLayouter(ParallelSubstructure owner)
      {
        this.owner = owner;
      }
    }

    private class RadialParallelLayouter : RadialSubstructureLayouter
    {
      private readonly ParallelSubstructure owner;

      internal override void CompleteLayout(Substructure substructure, LayoutGraph graph, LayoutGraph copy)
      {
        base.CompleteLayout(substructure, graph, copy);
        owner.ConnectEndpoints(graph, RadialSubstructureLayouter.SequenceDpKey);
      }

      internal override void PrepareLayout(Substructure substructure, LayoutGraph graph)
      {
        owner.RegisterSequence(substructure, graph, RadialSubstructureLayouter.SequenceDpKey);
        base.PrepareLayout(substructure, graph);
      }

      internal RadialParallelLayouter(ParallelSubstructure owner)
      {
        this.owner = owner;
      }
    }
  }
}
