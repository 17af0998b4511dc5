/*
 * Computes the minimum horizontal gap between two neighbouring layer items from the item types the
 * data provider reports. Each side's type is first reduced to a kind number, and some types also
 * pick up an associated edge and a segment length from that edge's settings. The pair of kinds
 * then selects a configured distance, group insets, a group owner's minimum distance, or zero.
 * Per-edge minimum distances, applied through ConsiderEdgeDistance, can only raise the configured
 * edge distances. Initialize and Dispose keep no state, so the order of calls does not matter.
 */
using System;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Layout.Grouping;
using zaldaNia.jalsaTro.Util;
using zaldaNia.jalsaTro.Util.Geom;

namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
 /// <summary>
 /// Calculates the minimum distance between two neighbouring items of a layer.
 /// </summary>
 public class NodeDistanceCalculator : ISequenceCostProvider
 {
  private double node2NodeDistance;
  private double node2EdgeDistance;
  private double edge2EdgeDistance;
  private double minimumFirstSegmentLength;

  /// <summary>
  /// Defaults are 30 between nodes, 15 between a node and an edge, and 10 between edges.
  /// </summary>
  public NodeDistanceCalculator()
  {
   node2NodeDistance = 30;
   node2EdgeDistance = 15;
   edge2EdgeDistance = 10;
   minimumFirstSegmentLength = 15;
  }

  /// <summary></summary>
  public virtual double GetSwapCost(
   LayoutGraph graph, ILayer layer, IItemDataProvider ldp,
   Node left, Node right)
  {
   // An item with no neighbour on one side costs nothing.
   if (left == null || right == null)
   {
    return 0;
   }

   INodeInfo ld = ldp.GetNodeData(left);
   INodeInfo rd = ldp.GetNodeData(right);
   // Holds a segment length from an edge's settings when an item is tied to the other neighbour;
   // it is used only as a lower bound in the two edge-based returns at the end.
   double result = 0;
   Edge l_e_o = null;
   Edge r_e_o = null;
   HierarchicIncrementalSettings settings;
   int leftKind;
   int rightKind;

   switch ((sbyte) ld.Type)
   {
    case 2:
     l_e_o = ld.AssociatedEdge;
     if (ld.AssociatedNode == right)
     {
      settings = ldp.GetEdgeData(l_e_o).Layers;
      if (settings != null)
      {
       // Reversal flips the choice: with in-degree 0 and no reversal, true ^ false is true, so the
       // negation picks MinimumFirstSegmentLength; when reversed, it picks the last segment
       // length.
       if (!(left.InDegree == 0 ^ ldp.GetEdgeData(l_e_o).Reversed))
       {
        result = settings.MinimumLastSegmentLength;
       }
       else
       {
        result = settings.MinimumFirstSegmentLength;
       }
      }
     }
     leftKind = 1;
     break;
    case 3:
     l_e_o = ld.AssociatedEdge;
     settings = ldp.GetEdgeData(l_e_o).Layers;
     if (settings != null && ld.AssociatedNode == right)
     {
      // With right as the source and no reversal, the test is false, so the first segment length
      // is used; reversal swaps this.
      if (!(l_e_o.Source == right ^ ldp.GetEdgeData(l_e_o).Reversed))
      {
       result = settings.MinimumLastSegmentLength;
      }
      else
      {
       result = settings.MinimumFirstSegmentLength;
      }
     }
     leftKind = 1;
     break;
    case 1:
    case 8:
    case 9:
    case 10:
     l_e_o = ld.AssociatedEdge;
     leftKind = 1;
     break;
    case 4:
     leftKind = 2;
     break;
    case 6:
    case 7:
     leftKind = 1;
     break;
    case 11:
     leftKind = 3;
     break;
    case 12:
     leftKind = 4;
     break;
    case 13:
     leftKind = 5;
     break;
    case 15:
     leftKind = 6;
     break;
    default:
     leftKind = 0;
     break;
   }

   // Mirrors the left switch, except that types 12 and 13 map to kinds 5 and 4 here, so kind 4
   // meets kind 4 only for left type 12 beside right type 13.
   switch ((sbyte) rd.Type)
   {
    case 2:
     r_e_o = rd.AssociatedEdge;
     if (rd.AssociatedNode == left)
     {
      settings = ldp.GetEdgeData(r_e_o).Layers;
      if (settings != null)
      {
       // If both switches set result, this side's value overwrites the left one.
       if (!(right.InDegree == 0 ^ ldp.GetEdgeData(r_e_o).Reversed))
       {
        result = settings.MinimumLastSegmentLength;
       }
       else
       {
        result = settings.MinimumFirstSegmentLength;
       }
      }
     }
     rightKind = 1;
     break;
    case 3:
     r_e_o = rd.AssociatedEdge;
     settings = ldp.GetEdgeData(r_e_o).Layers;
     if (settings != null && rd.AssociatedNode == left)
     {
      if (!(r_e_o.Source == left ^ ldp.GetEdgeData(r_e_o).Reversed))
      {
       result = settings.MinimumLastSegmentLength;
      }
      else
      {
       result = settings.MinimumFirstSegmentLength;
      }
     }
     rightKind = 1;
     break;
    case 1:
    case 8:
    case 9:
    case 10:
     r_e_o = rd.AssociatedEdge;
     rightKind = 1;
     break;
    case 4:
     rightKind = 2;
     break;
    case 6:
    case 7:
     rightKind = 1;
     break;
    case 11:
     rightKind = 3;
     break;
    case 12:
     rightKind = 5;
     break;
    case 13:
     rightKind = 4;
     break;
    case 15:
     rightKind = 6;
     break;
    default:
     rightKind = 0;
     break;
   }

   // The gap is the larger of the left group node's minimum width and its left plus right insets.
   // For example, insets 5 and 7 with no minimum size give 12; with no insets provider, it falls
   // back to max(0, 30) = 30.
   if (leftKind == 4 && rightKind == 4)
   {
    IDataAccessor sizes = graph.GetDataProvider(GroupingKeys.MinimumNodeSizeDpKey);
    IDataAccessor insetsProvider = graph.GetDataProvider(GroupingKeys.GroupNodeInsetsDpKey);
    Dimension2D minSize = null;
    if (sizes != null)
    {
     minSize = (Dimension2D) sizes.Get(ld.GroupNode);
    }
    Insets insets = null;
    if (insetsProvider != null)
    {
     insets = MathUtils.AsInsets(insetsProvider.Get(ld.GroupNode));
    }
    double width = minSize != null ? minSize.WidthValue : 0;
    double insetsWidth = insets != null ? insets.left + insets.right : node2NodeDistance;
    return Math.Max(width, insetsWidth);
   }

   // A single kind 4 side returns its own group's inner inset. If there are no insets, control
   // falls through to the rules below.
   if (leftKind == 4 || rightKind == 4)
   {
    IDataAccessor insetsProvider = graph.GetDataProvider(GroupingKeys.GroupNodeInsetsDpKey);
    if (insetsProvider != null)
    {
     if (leftKind == 4)
     {
      Insets insets1 = MathUtils.AsInsets(insetsProvider.Get(ld.GroupNode));
      if (insets1 != null)
      {
       return insets1.left;
      }
     }
     if (rightKind == 4)
     {
      Insets insets2 = MathUtils.AsInsets(insetsProvider.Get(rd.GroupNode));
      if (insets2 != null)
      {
       return insets2.right;
      }
     }
    }
   }

   // The group owner's MinimumDistance can raise the node or edge distance; pairings not matched
   // here fall through.
   if (leftKind == 5 || rightKind == 5)
   {
    HierarchicLayoutSettings groupSettings = leftKind == 5
     ? ldp.GetNodeData(ld.GroupNode).Owner
     : ldp.GetNodeData(rd.GroupNode).Owner;
    double groupDistance = groupSettings != null ? groupSettings.MinimumDistance : 0;
    if (rightKind == 1 || leftKind == 1)
    {
     return Math.Max(node2EdgeDistance, groupDistance);
    }
    if (rightKind == 2 || rightKind == 0 || leftKind == 0)
    {
     return Math.Max(node2NodeDistance, groupDistance);
    }
   }

   // Kind 6 keeps node-to-edge spacing against kind 0 and edge spacing against anything else.
   if (leftKind == 6 || rightKind == 6)
   {
    if (leftKind == 0 || rightKind == 0)
    {
     return node2EdgeDistance;
    }
    return edge2EdgeDistance;
   }

   if (leftKind == rightKind)
   {
    switch (leftKind)
    {
     // Two kind 1 items start from edge2EdgeDistance, raised by both edges' minimum distances and
     // by result.
     case 1:
      double edgeDistance = ConsiderEdgeDistance(ldp, r_e_o,
       ConsiderEdgeDistance(ldp, l_e_o, edge2EdgeDistance));
      return Math.Max(result, edgeDistance);
     case 2:
     case 3:
      return 0;
     default:
      return node2NodeDistance;
    }
   }

   // Kind 2 next to any other kind costs nothing.
   if (leftKind == 2 || rightKind == 2)
   {
    return 0;
   }

   // Mixed pairs: for example, node2EdgeDistance 15, an edge minimum of 20 and a result of 25 give
   // 25.
   double distance = ConsiderEdgeDistance(ldp, r_e_o,
    ConsiderEdgeDistance(ldp, l_e_o, node2EdgeDistance));
   return Math.Max(result, distance);
  }

  /// <summary>
  /// Returns distance unless the edge, its data and its settings all exist; for example, 10 with a
  /// MinimumDistance of 12 gives 12.
  /// </summary>
  private static double ConsiderEdgeDistance(IItemDataProvider ldp, Edge edge, double distance)
  {
   if (edge == null)
   {
    return distance;
   }
   IEdgeData edgeData = ldp.GetEdgeData(edge);
   if (edgeData == null)
   {
    return distance;
   }
   HierarchicIncrementalSettings settings = edgeData.Layers;
   if (settings == null)
   {
    return distance;
   }
   return Math.Max(distance, settings.MinimumDistance);
  }

  virtual public double Node2NodeDistance
  {
   get { return node2NodeDistance; }
   set { node2NodeDistance = value; }
  }

  virtual public double Node2EdgeDistance
  {
   get { return node2EdgeDistance; }
   set { node2EdgeDistance = value; }
  }

  virtual public double Edge2EdgeDistance
  {
   get { return edge2EdgeDistance; }
   set { edge2EdgeDistance = value; }
  }

  public virtual void Dispose(LayoutGraph graph, ILayerList layers, IItemDataProvider ldp)
  {
  }

  public virtual void Initialize(LayoutGraph graph, ILayerList layers, IItemDataProvider ldp)
  {
  }

  virtual public double MinimumFirstSegmentLength
  {
   get { return minimumFirstSegmentLength; }
   set { minimumFirstSegmentLength = value; }
  }
 }
}
