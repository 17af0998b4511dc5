/*
 * Runs the core layout with the nodes marked as affected hidden, then puts each affected node back
 * at the average position of its neighbors. Affected group nodes are placed first from their
 * children and outside neighbors, then kept inside their parent group. Remaining affected nodes
 * come off a priority queue so that nodes with more already placed neighbors are placed earlier,
 * and each placement lowers the priority of affected neighbors still waiting. Edges at affected
 * nodes can then have their bends and ports reset.
 */
using System;
using zaldaNia.Algorithms;
using zaldaNia.Annotations;
using zaldaNia.Collections;
using zaldaNia.Geometry;

namespace zaldaNia.Layout.PartitionGrid
{
  /// <summary>
  /// This helper stage places specified affected nodes at the barycenter of their adjacent nodes.
  /// </summary>    
  /// <remarks>
  /// <para>
  /// The affected nodes are hidden while the core layout runs. Afterwards they are placed one by one,
  /// starting with the nodes that have the most already placed neighbors.
  /// </para>
  /// </remarks>
  public partial class PlaceNodesAtBarycenterStage : AbstractLayoutStage {

    /// <summary>
    /// Defaults: ports kept, bends removed, groups considered.
    /// </summary>
    private bool resetPorts;
    private bool removeBends = true;
    private bool considerGroups = true;

    /// <summary>
    /// Creates an instance that uses the given core layout.
    /// </summary>
    public PlaceNodesAtBarycenterStage([CanBeNull] ILayoutAlgorithm coreLayouter = null) : base(coreLayouter) {
    }

    /// <summary>
    /// Gets or sets whether the paths of edges at affected nodes are reset.
    /// </summary>
    public virtual bool RemoveBends {
      get { return removeBends; }
      set { removeBends = value; }
    }

    /// <summary>
    /// Gets or sets whether the ports are reset together with the edge paths.
    /// </summary>
    public virtual bool ResetPorts {
      get { return resetPorts; }
      set { resetPorts = value; }
    }

    /// <summary>
    /// Gets or sets whether group nodes are taken into account.
    /// </summary>
    public virtual bool ConsiderGroups {
      get { return considerGroups; }
      set { considerGroups = value; }
    }

    /// <summary>
    /// Runs the core layout without the affected nodes and places the affected nodes afterwards.
    /// </summary>
    public override void ApplyLayout([NotNull] LayoutGraph graph) {
      IDataProvider affectedDP = graph.GetDataProvider(AffectedNodesDpKey);
      // Without the affected-nodes provider the stage only runs the core layout.
      if (affectedDP == null) {
        ApplyLayoutCore(graph);
        return;
      }

      LayoutGraphHider hider = new LayoutGraphHider(graph);
      NodeList affectedNodes = new NodeList();
      for (INodeCursor nc = graph.GetNodeCursor(); nc.Ok; nc.Next()) {
        Node node = nc.Node;
        if (affectedDP.GetBool(node)) {
          affectedNodes.Add(node);
          // Affected nodes are hidden before the core layout, so it neither places them nor sees
          // their edges.
          hider.Hide(node);
        }
      }

      ApplyLayoutCore(graph);
      // The center of the laid-out unaffected nodes is taken before unhiding and becomes the
      // fallback position for nodes with no usable neighbors.
      Point2D center = LayoutGraphUtilities.GetCenter(graph, graph.GetNodeCursor());
      YPoint defaultCenter = new YPoint(center.X, center.Y);
      hider.UnhideAll();

      // Sizes are applied before placement so clamping and barycenters use the final dimensions;
      // nodes whose size entry is null keep their size.
      IDataProvider sizeDP = graph.GetDataProvider(AffectedNodesSizeDpKey);
      if (sizeDP != null) {
        for (INodeCursor nc = affectedNodes.Nodes(); nc.Ok; nc.Next()) {
          Node node = nc.Node;
          YDimension size = (YDimension) sizeDP.Get(node);
          if (size != null) {
            graph.SetSize(node, size);
          }
        }
      }

      GroupingSupport grouping = null;
      // Group handling runs only when enabled and the graph has group nodes.
      if (considerGroups && !GroupingSupport.IsFlat(graph)) {
        grouping = new GroupingSupport(graph);
      }
      if (grouping != null) {
        PlaceGroupNodes(grouping.Root, graph, grouping, affectedDP, defaultCenter);
        // Clamping follows placement so each affected group ends up inside its parent group's
        // bounds.
        ClampGroupNodes(graph, grouping, affectedDP);
      }

      int nodeCount = graph.NodeCount;
      INodePriorityQueue queue = new IntNodePriorityQueue(graph);
      for (INodeCursor nc = affectedNodes.Nodes(); nc.Ok; nc.Next()) {
        Node node = nc.Node;
        if (grouping != null && grouping.IsGroupNode(node)) {
          // Affected group nodes were already placed above and stay out of the queue.
          continue;
        }
        int placedNeighbors = 0;
        for (INodeCursor neighbors = node.GetNeighborCursor(); neighbors.Ok; neighbors.Next()) {
          if (!affectedDP.GetBool(neighbors.Node)) {
            placedNeighbors++;
          }
        }
        // Lower priority comes out first: with 10 nodes, one with 3 unaffected neighbors gets 7
        // and is placed before one with 1 such neighbor, which gets 9.
        queue.Add(node, nodeCount - placedNeighbors);
      }

      while (!queue.IsEmpty) {
        Node node = queue.RemoveMin();
        YPoint barycenter = GetBarycenter(node, graph, queue, grouping);
        // Falls back to the default center when GetBarycenter returns null.
        graph.SetCenter(node, barycenter ?? defaultCenter);
        for (INodeCursor neighbors = node.GetNeighborCursor(); neighbors.Ok; neighbors.Next()) {
          Node neighbor = neighbors.Node;
          if (queue.Contains(neighbor) && affectedDP.GetBool(neighbor)) {
            // Placing this node gives each waiting affected neighbor one more placed neighbor, so
            // its priority drops by 1.
            queue.DecreasePriority(neighbor, queue.GetPriority(neighbor) - 1);
          }
        }
      }

      if (removeBends) {
        for (IEdgeCursor ec = graph.GetEdgeCursor(); ec.Ok; ec.Next()) {
          Edge edge = ec.Edge;
          if (affectedDP.GetBool(edge.Source) || affectedDP.GetBool(edge.Target)) {
            // Any edge touching an affected node is reset, as its old path no longer fits the new
            // positions; ports are reset only when ResetPorts is set.
            LayoutGraphUtilities.ResetPath(graph, edge, resetPorts);
          }
        }
      }

      if (grouping != null) {
        grouping.Dispose();
      }
    }

    /// <summary>
    /// Returns the area where a node's center may lie so the node stays within the bounds. Example:
    /// bounds (0,0,100,60) and size 40 by 20 give (20,10,60,40); a node larger than the bounds gets
    /// a zero-size area at the bounds' center.
    /// </summary>
    private static YRectangle GetCenterArea(YRectangle bounds, YDimension size) {
      double width = Math.Max(0d, bounds.Width - size.Width);
      double height = Math.Max(0d, bounds.Height - size.Height);
      double centerX = bounds.X + bounds.Width * 0.5;
      double centerY = bounds.Y + bounds.Height * 0.5;
      return new YRectangle(centerX - width * 0.5, centerY - height * 0.5, width, height);
    }

    /// <summary>
    /// Recursively places affected group nodes at the mean center of their unaffected children,
    /// inner group nodes and outside neighbors, and returns how many points entered that mean.
    /// Children are handled before the group's own center is set, so nested groups are already
    /// placed. A child group with count 3 centered at (30,0) weighs like three nodes there; a null
    /// group, such as the root, is never moved itself.
    /// </summary>
    private static int PlaceGroupNodes(Node group, LayoutGraph graph, GroupingSupport grouping, IDataProvider affectedDP, YPoint defaultCenter) {
      double sumX = 0d;
      double sumY = 0d;
      int count = 0;
      bool affected = group != null && affectedDP.GetBool(group);

      if (affected) {
        // Edges crossing into and out of the group count their unaffected outer end.
        for (IEdgeCursor ec = grouping.GetEdgesGoingIn(group).Edges(); ec.Ok; ec.Next()) {
          Edge edge = ec.Edge;
          if (!affectedDP.GetBool(edge.Source)) {
            count++;
            sumX += graph.GetCenterX(edge.Source);
            sumY += graph.GetCenterY(edge.Source);
          }
        }
        for (IEdgeCursor ec = grouping.GetEdgesGoingOut(group).Edges(); ec.Ok; ec.Next()) {
          Edge edge = ec.Edge;
          if (!affectedDP.GetBool(edge.Target)) {
            count++;
            sumX += graph.GetCenterX(edge.Target);
            sumY += graph.GetCenterY(edge.Target);
          }
        }
        for (IEdgeCursor ec = group.GetEdgeCursor(); ec.Ok; ec.Next()) {
          Edge edge = ec.Edge;
          Node opposite = edge.Opposite(group);
          // Direct edges of the group count their unaffected far end, skipping self-loops and
          // edges to the group's own children.
          if (edge.IsSelfLoop() || affectedDP.GetBool(opposite) || grouping.GetParent(opposite) == group) {
            continue;
          }
          count++;
          sumX += graph.GetCenterX(opposite);
          sumY += graph.GetCenterY(opposite);
        }
      }

      for (INodeCursor nc = grouping.GetChildren(group).Nodes(); nc.Ok; nc.Next()) {
        Node child = nc.Node;
        if (grouping.IsGroupNode(child)) {
          int childCount = PlaceGroupNodes(child, graph, grouping, affectedDP, defaultCenter);
          count += childCount;
          sumX += graph.GetCenterX(child) * childCount;
          sumY += graph.GetCenterY(child) * childCount;
        } else if (!affectedDP.GetBool(child)) {
          count++;
          sumX += graph.GetCenterX(child);
          sumY += graph.GetCenterY(child);
        }
      }

      if (affected) {
        // A group with nothing to average over goes to the default center.
        YPoint center = count == 0 ? defaultCenter : new YPoint(sumX / count, sumY / count);
        graph.SetCenter(group, center);
      }
      return count;
    }

    /// <summary>
    /// Visits group nodes from the top down, because children are queued only after their parent is
    /// handled, and moves each affected group into the center area of its parent's bounds.
    /// </summary>
    private static void ClampGroupNodes(LayoutGraph graph, GroupingSupport grouping, IDataProvider affectedDP) {
      NodeList pending = new NodeList(grouping.GetChildren(grouping.Root));
      while (!pending.IsEmpty) {
        Node node = pending.Pop();
        if (!grouping.IsGroupNode(node)) {
          continue;
        }
        Node parent = grouping.GetParent(node);
        if (affectedDP.GetBool(node) && parent != null) {
          YDimension size = graph.GetSize(node);
          YRectangle parentBounds = graph.GetRectangle(parent);
          graph.SetCenter(node, Clamp(graph.GetCenter(node), GetCenterArea(parentBounds, size)));
        }
        pending.AddAll(grouping.GetChildren(node));
      }
    }

    /// <summary>
    /// A null area leaves the point unchanged, and a null point maps to the area's center.
    /// Otherwise each coordinate is clamped separately: point (5,50) in area (20,10,60,40) becomes
    /// (20,50).
    /// </summary>
    private static YPoint Clamp(YPoint point, YRectangle area) {
      if (area == null) {
        return point;
      }
      if (point == null) {
        return new YPoint(area.X + area.Width * 0.5, area.Y + area.Height * 0.5);
      }

      double y;
      if (point.Y < area.Y) {
        y = area.Y;
      } else if (point.Y > area.Y + area.Height) {
        y = area.Y + area.Height;
      } else {
        y = point.Y;
      }

      double x;
      if (point.X < area.X) {
        x = area.X;
      } else if (point.X > area.X + area.Width) {
        x = area.X + area.Width;
      } else {
        x = point.X;
      }
      return new YPoint(x, y);
    }

    /// <summary>
    /// Specifies nodes that are to be moved towards the barycenter of their drawn neighbors.
    /// </summary>
    [NotNull]
    public static readonly NodeDpKey<bool> AffectedNodesDpKey =
        new NodeDpKey<bool>(typeof(PlaceNodesAtBarycenterStage), "PlaceNodesAtBarycenterStage", "AffectedNodesDpKey");

    /// <summary>
    /// Specifies the size that is assigned to an affected node before it is placed.
    /// </summary>
    [NotNull]
    public static readonly NodeDpKey<YDimension> AffectedNodesSizeDpKey =
        new NodeDpKey<YDimension>(typeof(PlaceNodesAtBarycenterStage), "PlaceNodesAtBarycenterStage", "AffectedNodesSizeDpKey");
  }
}
