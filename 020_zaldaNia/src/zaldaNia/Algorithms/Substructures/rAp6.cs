/*
 * Finds group and chain substructures in a layout graph and supplies circular arrangement for
 * them. GroupSubstructureDetector accepts group nodes whose children meet size, exclusion, scope
 * and candidate rules. ChainSubstructureDetector hides every node and edge that cannot belong to a
 * chain, reads paths off the remaining connected components, and splits those paths into runs of
 * equal node type. DiskChainSubstructure arranges a chain on a circle in chain order and rotates
 * it toward its connection. CircleSubstructureLayouter runs the circular arranger, with node halos
 * optionally forced to zero while it works.
 */
using System;
using System.Collections.Generic;

namespace zaldaNia.Algorithms.Substructures
{
  /// <summary>
  /// Turns qualifying group nodes into GroupSubstructure instances, using the layouter's
  /// GroupSubstructureSize as the minimum child count.
  /// </summary>
  internal class GroupSubstructureDetector : SubstructureDetector
  {
    internal GroupSubstructureDetector(OrganicLayouter layouter, INodeMap nodeTypes) : base(layouter, nodeTypes)
    {
      MinimumSize = layouter.GroupSubstructureSize;
    }

    /// <summary>
    /// Creates one non-nested GroupSubstructure per group found, with the group node first in its
    /// node list.
    /// </summary>
    internal override IList<object> Detect(LayoutGraph graph)
    {
      ObjectVector groups = FindGroups(graph);
      ObjectList result = new ObjectList();
      for (int i = 0; i < groups.Size(); i++)
      {
        NodeList nodes = (NodeList) groups.ElementAt(i);
        result.Add(new GroupSubstructure(nodes, graph, Options, false));
      }
      return result;
    }

    /// <summary>
    /// A group is rejected if it is not a candidate or has fewer children than MinimumSize (for
    /// example, 2 children with a minimum of 3). It is also rejected if it is marked in the
    /// excluded map, or if it fails the isolation rule that GroupSubstructureScope selects.
    /// Finally, all children must be plain candidates.
    /// </summary>
    protected virtual bool IsGroupSubstructure(INodeMap excludedGroups, Grouping grouping, Node node)
    {
      if (!grouping.IsGroupNode(node) || !IsCandidate(node))
        return false;
      if (grouping.GetChildren(node).Count < MinimumSize)
        return false;
      if (excludedGroups != null && excludedGroups.GetBool(node))
        return false;
      if (RequiresIsolatedGroup() && !HasNoInterEdges(grouping, node))
        return false;
      if (RequiresIsolatedChildren() && !AreChildrenIsolated(grouping, node))
        return false;
      return AreChildrenCandidates(grouping, node);
    }

    /// <summary>
    /// A child that is itself a group, or is not a candidate, rejects the whole group, so only flat
    /// groups qualify.
    /// </summary>
    protected virtual bool AreChildrenCandidates(Grouping grouping, Node group)
    {
      for (INodeCursor cursor = grouping.GetChildren(group).Nodes(); cursor.Ok; cursor.Next())
      {
        Node child = cursor.Node;
        if (grouping.IsGroupNode(child) || !IsCandidate(child))
          return false;
      }
      return true;
    }

    /// <summary>
    /// Any child with at least one edge counts as not isolated.
    /// </summary>
    private bool AreChildrenIsolated(Grouping grouping, Node group)
    {
      for (INodeCursor cursor = grouping.GetChildren(group).Nodes(); cursor.Ok; cursor.Next())
      {
        if (cursor.Node.Degree() > 0)
          return false;
      }
      return true;
    }

    /// <summary>
    /// A group is isolated only when no edge crosses its boundary in either direction.
    /// </summary>
    private bool HasNoInterEdges(Grouping grouping, Node group)
    {
      return grouping.GetEdgesGoingIn(group).IsEmpty() && grouping.GetEdgesGoingOut(group).IsEmpty();
    }

    protected virtual NodeList CollectNodes(Grouping grouping, Node group)
    {
      NodeList result = new NodeList();
      result.Add(group);
      for (INodeCursor cursor = grouping.GetChildren(group).Nodes(); cursor.Ok; cursor.Next())
      {
        result.Add(cursor.Node);
      }
      return result;
    }

    /// <summary>
    /// Scans every node in the graph. The Grouping helper is disposed before returning, and the
    /// excluded-groups map may be absent.
    /// </summary>
    protected virtual ObjectVector FindGroups(LayoutGraph graph)
    {
      Grouping grouping = new Grouping(graph);
      ObjectVector result = new ObjectVector();
      INodeMap excludedGroups = (INodeMap) graph.GetDataProvider(OrganicLayouter.ExcludedGroupsDpKey);
      for (INodeCursor cursor = graph.GetNodeCursor(); cursor.Ok; cursor.Next())
      {
        Node node = cursor.Node;
        if (IsGroupSubstructure(excludedGroups, grouping, node))
          result.Append(CollectNodes(grouping, node));
      }
      grouping.Dispose();
      return result;
    }

    private bool RequiresIsolatedGroup()
    {
      return Options.GroupSubstructureScope == GroupSubstructureScope.IsolatedGroups;
    }

    private bool RequiresIsolatedChildren()
    {
      return Options.GroupSubstructureScope == GroupSubstructureScope.IsolatedChildren;
    }
  }

  /// <summary>
  /// Builds chain substructures from paths of candidate nodes. ChainSubstructureSize sets the
  /// shortest accepted chain.
  /// </summary>
  internal class ChainSubstructureDetector : SubstructureDetector
  {
    internal ChainSubstructureDetector(OrganicLayouter layouter, INodeMap nodeTypes) : base(layouter, nodeTypes)
    {
      MinimumSize = layouter.ChainSubstructureSize;
    }

    /// <summary>
    /// The chain style picks the class: rectangular first, then disk, else straight. The distance
    /// computed here is passed to the rectangular and straight classes, while the disk class
    /// derives its own from Options.
    /// </summary>
    internal override IList<object> Detect(LayoutGraph graph)
    {
      NodeList[] chains = FindChains(graph);
      ObjectList result = new ObjectList();
      bool nested = IsNestedStyle();
      bool rectangular = IsRectangularStyle();
      bool disk = IsDiskStyle();
      for (int i = 0; i < chains.Length; i++)
      {
        double distance = Math.Max(SubstructureUtil.GetMinimumDistance(Options),
            SubstructureUtil.GetMinimumDistance(Options, graph, chains[i], true));
        Substructure chain;
        if (rectangular)
          chain = new RectangularChainSubstructure(chains[i], graph, distance, nested);
        else if (disk)
          chain = new DiskChainSubstructure(chains[i], graph, Options, nested);
        else
          chain = new StraightChainSubstructure(chains[i], graph, distance, nested);
        result.Add(chain);
      }
      return result;
    }

    private bool IsRectangularStyle()
    {
      ChainSubstructureStyle style = Options.ChainSubstructureStyle;
      return style == ChainSubstructureStyle.Rectangular || style == ChainSubstructureStyle.RectangularNested;
    }

    private bool IsDiskStyle()
    {
      ChainSubstructureStyle style = Options.ChainSubstructureStyle;
      return style == ChainSubstructureStyle.DiskNested || style == ChainSubstructureStyle.Disk;
    }

    private bool IsNestedStyle()
    {
      ChainSubstructureStyle style = Options.ChainSubstructureStyle;
      return style == ChainSubstructureStyle.StraightNested
          || style == ChainSubstructureStyle.RectangularNested
          || style == ChainSubstructureStyle.DiskNested;
    }

    /// <summary>
    /// Hides nodes of degree above 2, group nodes and non-candidates. It also hides edges that join
    /// different parents or incompatible nodes. With directedness data, it breaks the remaining
    /// paths where edge directions do not continue consistently. Each remaining component that
    /// meets MinimumSize and has exactly two degree-1 ends is a path and is split into typed
    /// chains. Cycles and isolated nodes have no such ends and are skipped. Everything is unhidden
    /// afterwards.
    /// </summary>
    private NodeList[] FindChains(LayoutGraph graph)
    {
      Grouping grouping = new Grouping(graph);

      // nodes that can't be part of a chain
      NodeList excluded = new NodeList();
      for (INodeCursor cursor = graph.GetNodeCursor(); cursor.Ok; cursor.Next())
      {
        Node node = cursor.Node;
        if (node.Degree() > 2 || grouping.IsGroupNode(node) || !IsCandidate(node))
          excluded.Add(node);
      }

      LayoutGraphHider hider = new LayoutGraphHider(graph);
      hider.Hide(excluded);

      for (IEdgeCursor cursor = graph.GetEdgeCursor(); cursor.Ok; cursor.Next())
      {
        Edge edge = cursor.Edge;
        if (grouping.GetParent(edge.Source) != grouping.GetParent(edge.Target)
            || !AreCompatible(edge.Source, edge.Target))
          hider.Hide(edge);
      }

      IDataProvider directedness = graph.GetDataProvider(OrganicLayouter.EdgeDirectednessDpKey);
      if (directedness != null)
      {
        for (INodeCursor cursor = graph.GetNodeCursor(); cursor.Ok; cursor.Next())
        {
          Node node = cursor.Node;
          if (node.Degree() != 2)
            continue;
          IEdgeCursor edges = node.GetEdgeCursor();
          Edge first = edges.Edge;
          bool firstDirected = directedness.GetDouble(first) != 0d;
          edges.Next();
          Edge second = edges.Edge;
          bool secondDirected = directedness.GetDouble(second) != 0d;
          // The same edge seen twice means a self-loop, so the node is removed from chain
          // candidates.
          if (first == second)
          {
            hider.Hide(node);
          }
          else if (firstDirected != secondDirected
              || (firstDirected && (node.OutDegree() != 1 || node.InDegree() != 1)))
          {
            // Hiding the second edge ends the chain at this node when one edge is directed and the
            // other is not, or when a directed pass-through lacks exactly one incoming and one
            // outgoing edge.
            hider.Hide(second);
          }
        }
      }

      YList chains = new YList();
      NodeList[] components = ConnectivityUtil.GetConnectedComponents(graph);
      for (int i = 0; i < components.Length; i++)
      {
        NodeList component = components[i];
        if (component.Count < MinimumSize)
          continue;
        Node firstEnd = null;
        Node secondEnd = null;
        for (INodeCursor cursor = component.Nodes(); cursor.Ok; cursor.Next())
        {
          Node node = cursor.Node;
          if (node.Degree() != 1)
            continue;
          if (firstEnd == null)
          {
            firstEnd = node;
          }
          else
          {
            // After the hiding above, a component should be a simple path, so a third end signals
            // an inconsistent graph.
            if (secondEnd != null)
              throw new InvalidOperationException("More than two terminal nodes for chain found!");
            secondEnd = node;
          }
        }
        if (firstEnd != null && secondEnd != null)
          chains.Splice(SplitChain(firstEnd));
      }

      NodeList[] result = new NodeList[chains.Count];
      int index = 0;
      while (!chains.IsEmpty())
      {
        result[index++] = (NodeList) chains.Pop();
      }
      hider.UnhideAll();
      grouping.Dispose();
      return result;
    }

    /// <summary>
    /// Returns an empty list for paths shorter than MinimumSize. With no node types, the whole path
    /// is returned. Otherwise consecutive runs of equal type become parts, and runs below
    /// MinimumSize are dropped. For example, with a minimum of 3, types A A A B B A A A A give
    /// [AAA] and [AAAA], and BB is discarded.
    /// </summary>
    private YList SplitChain(Node start)
    {
      YList result = new YList();
      NodeList chain = CollectChain(start);
      if (chain.Count < MinimumSize)
        return result;
      if (NodeTypes == null)
      {
        result.Add(chain);
        return result;
      }

      // split the chain into parts of equal node type
      NodeList part = new NodeList();
      object lastType = null;
      while (!chain.IsEmpty())
      {
        Node node = chain.PopNode();
        object type = GetNodeType(node);
        if (part.IsEmpty() || AreEqual(type, lastType))
        {
          part.Add(node);
        }
        else
        {
          if (part.Count >= MinimumSize)
            result.Add(part);
          part = new NodeList(node);
        }
        lastType = type;
      }
      if (part.Count >= MinimumSize)
        result.Add(part);
      return result;
    }

    /// <summary>
    /// Null-safe equality, so two missing types count as the same type.
    /// </summary>
    private static bool AreEqual(object first, object second)
    {
      if (first == null)
        return second == null;
      return first.Equals(second);
    }

    /// <summary>
    /// Starts at a degree-1 end and follows the one unused edge through each degree-2 node. It
    /// stops at the first node of another degree, which is added as the chain's last node.
    /// </summary>
    private static NodeList CollectChain(Node start)
    {
      NodeList chain = new NodeList();
      chain.Add(start);
      Node current = start;
      Edge edge = start.GetEdgeCursor().Edge;
      while (edge != null)
      {
        Node next = edge.Opposite(current);
        chain.Add(next);
        current = next;
        if (next.Degree() != 2)
        {
          edge = null;
        }
        else
        {
          for (IEdgeCursor cursor = next.GetEdgeCursor(); cursor.Ok; cursor.Next())
          {
            if (cursor.Edge != edge)
            {
              edge = cursor.Edge;
              break;
            }
          }
        }
      }
      return chain;
    }
  }

  /// <summary>
  /// A chain arranged on a circle in its path order, then rotated so that its connected node faces
  /// the node outside.
  /// </summary>
  internal class DiskChainSubstructure : CircularSubstructure
  {
    public DiskChainSubstructure(NodeList nodes, LayoutGraph graph, OrganicLayouter layouter, bool nested)
        : base(nodes, graph, layouter, nested)
    {
    }

    /// <summary>
    /// Keeps the sketch positions and uses the larger of the global and node-dependent distances.
    /// </summary>
    protected override CircleSubstructureLayouter CreateArranger()
    {
      CircleSubstructureLayouter result = new DiskChainLayouter(this);
      result.FromSketch = true;
      double minimumDistance = SubstructureUtil.GetMinimumDistance(layouter);
      double chainDistance = SubstructureUtil.GetMinimumDistance(layouter, OwnerGraph, Nodes, true);
      result.SetMinimumDistance(Math.Max(minimumDistance, chainDistance));
      return result;
    }

    /// <summary>
    /// True when there is no connection, which makes AssignOrder reverse the order. Otherwise true
    /// only if the inner endpoint is the last node of the chain.
    /// </summary>
    private bool IsConnectedAtLastNode()
    {
      ObjectPair connection = GetConnection();
      if (connection == null)
        return true;
      Node inner = (Node) connection.Second;
      return Nodes.LastNode() == inner;
    }

    // outer and inner endpoint of the first connecting edge
    private ObjectPair GetConnection()
    {
      if (ConnectingEdges == null)
        return null;
      Edge edge = ConnectingEdges.FirstEdge();
      Node inner = (Node) InnerEndpoints.Get(edge);
      // If the edge's target is the representative or the inner node, the source is the outer
      // side. Otherwise the target is the outer side.
      if (edge.Target == RepresentativeNode || edge.Target == inner)
        return new ObjectPair(edge.Source, inner);
      return new ObjectPair(edge.Target, inner);
    }

    /// <summary>
    /// Rotates about center by the angle between center→inner and center→outer, turning the inner
    /// endpoint toward the node it connects to.
    /// </summary>
    protected override void Orient(LayoutGraphHider hider, YPoint center)
    {
      ObjectPair connection = GetConnection();
      if (connection == null)
        return;
      Node outer = (Node) connection.First;
      Node inner = (Node) connection.Second;
      YVector toOuter = SubstructureUtil.CreateVector(center, OwnerGraph.GetCenter(outer));
      double angle = YVector.Angle(SubstructureUtil.CreateVector(center, OwnerGraph.GetCenter(inner)), toOuter);
      SubstructureRotation rotation = new SubstructureRotation();
      rotation.SetAngle(angle);
      rotation.SetCenter(center);
      rotation.Apply(this);
    }

    private sealed class DiskChainLayouter : CircleSubstructureLayouter
    {
      private readonly DiskChainSubstructure owner;

      public DiskChainLayouter(DiskChainSubstructure owner)
      {
        this.owner = owner;
      }

      /// <summary>
      /// The temporary order map exists only for this layout and is disposed afterwards.
      /// </summary>
      protected internal override void DoLayout(LayoutGraph graph)
      {
        CircularArranger arranger = GetArranger();
        INodeMap order = graph.CreateNodeMap();
        AssignOrder(order);
        arranger.SetNodeComparer(new SequenceComparer(order));
        base.DoLayout(graph);
        graph.DisposeNodeMap(order);
      }

      /// <summary>
      /// Indices are 0, 1, 2, … in chain order, negated when the chain connects at its last node.
      /// For example, four nodes get 0, −1, −2, −3, so an ascending sort puts the last node first.
      /// </summary>
      internal void AssignOrder(INodeMap order)
      {
        int direction = owner.IsConnectedAtLastNode() ? -1 : 1;
        int index = 0;
        for (INodeCursor cursor = owner.Nodes.Nodes(); cursor.Ok; cursor.Next())
        {
          Node layoutNode = GetLayoutNode(cursor.Node);
          order.SetInt(layoutNode, index * direction);
          index++;
        }
      }

      private sealed class SequenceComparer : IComparer<object>
      {
        private readonly INodeMap order;

        public SequenceComparer(INodeMap order)
        {
          this.order = order;
        }

        /// <summary>
        /// Orders nodes by their stored sequence index, in ascending order.
        /// </summary>
        public int Compare(object first, object second)
        {
          return Comparers.Compare(order.GetInt(first), order.GetInt(second));
        }
      }
    }
  }

  /// <summary>
  /// Base for circular substructures. CreateLayouter always turns halos off for the arranger that
  /// each subclass supplies.
  /// </summary>
  internal abstract class CircularSubstructure : Substructure
  {
    internal OrganicLayouter layouter;

    protected abstract CircleSubstructureLayouter CreateArranger();

    public CircularSubstructure(NodeList nodes, LayoutGraph graph, OrganicLayouter layouter, bool nested)
        : base(nodes, graph)
    {
      this.layouter = layouter;
      Nested = nested;
    }

    public virtual OrganicLayouter Layouter
    {
      get { return layouter; }
    }

    internal override SubstructureLayouter CreateLayouter()
    {
      CircleSubstructureLayouter result = CreateArranger();
      result.IgnoreHalos = true;
      return result;
    }
  }

  /// <summary>
  /// Runs a CircularArranger on the graph, optionally keeping the sketch and optionally treating
  /// every node halo as zero.
  /// </summary>
  internal class CircleSubstructureLayouter : SubstructureLayouter
  {
    private CircularArranger arranger;
    private bool ignoreHalos;
    private bool fromSketch;

    public CircleSubstructureLayouter()
    {
      arranger = new CircularArranger();
    }

    public virtual bool IgnoreHalos
    {
      get { return ignoreHalos; }
      set { ignoreHalos = value; }
    }

    public virtual bool FromSketch
    {
      get { return fromSketch; }
      set { fromSketch = value; }
    }

    internal virtual void SetMinimumDistance(double distance)
    {
      arranger.SetMinimumNodeDistance(distance);
    }

    internal virtual CircularArranger GetArranger()
    {
      return arranger;
    }

    /// <summary>
    /// The zero-halo provider is registered only around Arrange and is removed under the same key
    /// right after, so halos are ignored only during arrangement.
    /// </summary>
    protected internal override void DoLayout(LayoutGraph graph)
    {
      if (ignoreHalos)
        AddZeroHalos(graph);
      arranger.SetFromSketch(fromSketch);
      arranger.Arrange(graph);
      if (ignoreHalos)
        RemoveHalos(graph);
    }

    private void AddZeroHalos(LayoutGraph graph)
    {
      graph.AddDataProvider(NodeHalo.HaloDpKey, new ZeroHaloProvider());
    }

    private void RemoveHalos(LayoutGraph graph)
    {
      graph.RemoveDataProvider(NodeHalo.HaloDpKey);
    }

    private sealed class ZeroHaloProvider : DataProviderAdapter
    {
      public ZeroHaloProvider()
      {
      }

      /// <summary>
      /// Returns a zero-size halo for every item, whatever it is.
      /// </summary>
      public override object Get(object item)
      {
        return NodeHalo.Create(0d);
      }
    }
  }
}
