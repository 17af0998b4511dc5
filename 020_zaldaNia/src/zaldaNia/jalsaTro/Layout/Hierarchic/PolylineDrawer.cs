/*
 * Lays out the nodes of a layered graph by first setting each layer side by side, with every layer
 * centered on the widest one. It then moves nodes sideways toward the mean x of their neighbors.
 * PositionLayers builds the per-layer arrays and index maps, and every later step reads them. The
 * pendulum phase sweeps down and then up the layers, using the in-neighbors on the way down and
 * the out-neighbors on the way up. Nodes that would come too close are merged into groups that
 * move as one. A final refinement pass pulls each node toward all of its neighbors, and no node
 * may move closer to the node beside it than minimalNodeDistance.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic
{
using System;
using Util=zaldaNia.jalsaTro.Algorithms.Util;
public class PolylineDrawer : AbstractDrawer
{
  internal const bool DebugEnabled=false;

  protected override void PositionLayers(Algorithms.NodeList[] layerLists, Algorithms.IDataAccessor layerID)
  {
    Util.Logger.Log(this, "Polyline Drawer");

    // All per-node arrays are indexed by Node.Index and sized by graph.NodeCount, so node indices
    // must lie in 0..NodeCount-1.
    Layers = new Algorithms.Node[layerLists.Length][];
    PositionInLayer = new int[graph.NodeCount];
    NodeOffsets = new double[graph.NodeCount];
    NodeGroups = new PolylineDrawer.NodeGroup[graph.NodeCount];
    NodeShifts = new double[graph.NodeCount];
    NodeWeights = new int[graph.NodeCount];

    //initialize index-array and layerArrays.
    for (int i = 0; i < layerLists.Length; i++)
    {
      Algorithms.NodeList list = layerLists[i];
      Algorithms.Node[] layer = Layers[i] = new Algorithms.Node[list.Count];
      int l = 0;
      // PositionInLayer is set once here and never changed later. The clamping steps find a node's
      // left and right neighbors through it, so the order of nodes within a layer must stay the
      // same from here on.
      for (Algorithms.ICursor c = list.Cursor(); c.Ok; c.Next(), l++)
      {
        Algorithms.Node v = (Algorithms.Node) c.Current;
        PositionInLayer[v.Index] = l;
        layer[l] = v;
      }
    }

    //place nodes and move them using the Pendulum-Method
    PlaceNodesInLayers();
    Pendulum();

    RefineLayout();
  }

  /**
	 * Places the nodes of each layer side by side, centered below each other.
	   */

  internal virtual void PlaceNodesInLayers()
  {
    double totalMax = 0;
    double[] currentWidths = new double[Layers.Length];
    double[] currentHeights = new double[Layers.Length];

    //first make a pass to calculate layer positions
    for (int i = 0; i < Layers.Length; i++)
    {
      Algorithms.Node[] nodes = Layers[i];
      double wSum = 0;
      double maxHeight = 0;
      for (int j = 0; j < nodes.Length; j++)
      {
        wSum += graph.GetSize(nodes[j]).Width;
        maxHeight = Math.Max(maxHeight, graph.GetSize(nodes[j]).Height);
      }
      // Adds n-1 gaps, so nodes of widths 30 and 50 with a gap of 10 give wSum 90.
      wSum += (nodes.Length - 1) * minimalNodeDistance;
      totalMax = Math.Max(totalMax, wSum);
      currentHeights[i] = maxHeight;
      currentWidths[i] = wSum;
    }

    //then make another pass to rearrange nodes in layers
    double y = 0;
    for (int i = 0; i < Layers.Length; i++)
    {
      // Centers the row on the widest layer: with totalMax 130 and a row width of 90, the first
      // node starts at x 20.
      double x = (totalMax - currentWidths[i])/2;
      Algorithms.Node[] nodes = Layers[i];
      for (int j=0;j<nodes.Length;j++)
      {
        Algorithms.Node node = nodes[j];
        // Centers each node vertically in its layer's row, which is as tall as the tallest node in
        // that layer.
        double dy = y + (currentHeights[i] - graph.GetSize(node).Height) / 2;
        graph.SetLocation(node, new Algorithms.Geometry.Point2D(x, dy));
        x += graph.GetSize(node).Width + minimalNodeDistance;
      }
      y += currentHeights[i] + minimalLayerDistance;
    }
  }

  /**
	 * Moves the nodes in the lists by a slightly modified pendulum-method.
	   */

  internal virtual void Pendulum()
  {
    double maxDiffToOpt = double.MaxValue;
    // The loop below runs only while the deviation strictly shrinks, so it stops on the first
    // sweep pair that does not improve the layout, or after PendulumIterations rounds.
    double diffToOpt = ComputeTotalDeviation();
    if (diffToOpt >= maxDiffToOpt)
      maxDiffToOpt = diffToOpt + 1;  //We have to iterate at least once!

    for (int i = 0; (i < PendulumIterations) && (diffToOpt < maxDiffToOpt); i++)
    {
      maxDiffToOpt = diffToOpt;
      SweepDownward();
      SweepUpward();
      diffToOpt = ComputeTotalDeviation();
    }
  }

  /**
	 * @return the sum of the diffs to their neighbors of all nodes.
	   */

  internal virtual double ComputeTotalDeviation()
  {
    double diffSum = 0;

    for (Algorithms.INodeCursor it = graph.GetNodeCursor(); it.Ok; it.Next())
    {
      Algorithms.Node v = it.Node;
      double pos = graph.GetCenter(v).X;
      double predDiff = 0;
      double succDiff = 0;
      for (Algorithms.INodeCursor c = v.CreatePredecessorCursor(); c.Ok; c.Next())
        predDiff += graph.GetCenter(c.Node).X - pos;
      for (Algorithms.INodeCursor c = v.CreateSuccessorCursor(); c.Ok; c.Next())
        succDiff += graph.GetCenter(c.Node).X - pos;
      // The predecessor and successor sums are added before the absolute value is taken, so a pull
      // up and an equal pull down from the two directions cancel as well.
      diffSum += Math.Abs(predDiff + succDiff);
    }
    return diffSum;
  }

  internal virtual void SweepDownward()
  {
    // Starts at layer 1 because layer 0 has no layer above it to align to. The layers above count
    // as fixed while each layer below moves.
    for (int i = 1; i < Layers.Length; i++)
    {
      Algorithms.Node[] layer = Layers[i];
      ComputeInBarycenters(layer);
      CreateNodeGroups(layer);
      bool merged = true;
      // Merging repeats until a full pass over GroupList makes no merge. After that, no two
      // touching groups are still pulling toward each other.
      while (merged)
      {
        merged = false;
        for (Algorithms.ICursor it = GroupList.Cursor(); it.Ok; it.Next())
        {
          if (TryMergeGroup((PolylineDrawer.NodeGroup) it.Current, layer))
            merged = true;
        }
      }
      ResolveOverlaps(layer);
    }
  }

  internal virtual void SweepUpward()
  {
    // Mirrors SweepDownward: it starts at the second-to-last layer and aligns each layer to its
    // successors.
    for (int i = Layers.Length - 2; i >= 0; i--)
    {
      Algorithms.Node[] layer = Layers[i];
      ComputeOutBarycenters(layer);
      CreateNodeGroups(layer);
      bool merged = true;
      while (merged)
      {
        merged = false;
        for (Algorithms.ICursor it = GroupList.Cursor(); it.Ok; it.Next())
        {
          if (TryMergeGroup((PolylineDrawer.NodeGroup) it.Current, layer))
            merged = true;
        }
      }
      ResolveOverlaps(layer);
    }
  }

  /** 
	 * Moves each group towards its barycenter as far as its
	 * neighbors in the layer allow.
* 
* @param layer	The nodes of the layer.
*/

  internal virtual void ResolveOverlaps(Algorithms.Node[] layer)
  {
    for (Algorithms.ICursor it = GroupList.Cursor(); it.Ok; it.Next())
    {
      PolylineDrawer.NodeGroup group = (PolylineDrawer.NodeGroup) it.Current;
      double barycenter = group.GetBarycenter();
      // The group's mean offset is clamped so that the group stops minimalNodeDistance away from
      // the node beside it. For example, a barycenter of -30 with a gap of 25 and a minimum of 10
      // gives a force of -15.
      double force = barycenter;
      if (barycenter < 0)
      {
        // For a move to the left, only the group's first node can run into anything, so the check
        // uses its left neighbor in the layer.
        Algorithms.Node rightNode = (Algorithms.Node) group.Nodes.First;
        if (PositionInLayer[rightNode.Index] > 0)
        {
          Algorithms.Node leftNode = layer[PositionInLayer[rightNode.Index] - 1];
          force = Math.Max(barycenter, -(NodeDistance(leftNode, rightNode) - minimalNodeDistance));
        }
      }
      else
      {
        Algorithms.Node leftNode = (Algorithms.Node) group.Nodes.Last;
        if (PositionInLayer[leftNode.Index] < layer.Length - 1)
        {
          Algorithms.Node rightNode = layer[PositionInLayer[leftNode.Index] + 1];
          force = Math.Min(barycenter, NodeDistance(leftNode, rightNode) - minimalNodeDistance);
        }
      }
      // Groups are handled from left to right and move at once. Later groups therefore measure
      // their gaps against positions that have already been moved.
      group.ShiftNodes(force);
    }
  }

  internal virtual void ComputeInBarycenters(Algorithms.Node[] layer)
  {
    for (int i = 0; i < layer.Length; i++)
    {
      Algorithms.Node node = layer[i];
      if (node.InDegree == 0)
        NodeOffsets[node.Index] = 0;
      else
      {
        double width = graph.GetCenter(node).X;
        double inSum = 0;
        for (Algorithms.INodeCursor c = node.CreatePredecessorCursor(); c.Ok; c.Next())
          inSum += graph.GetCenter(c.Node).X - width;
        // The offset is the mean signed distance from this node's center to its predecessors'
        // centers. It is 0 when the node has no predecessors, so such a node does not move.
        NodeOffsets[node.Index] = inSum / node.InDegree;
      }
    }
  }

  internal virtual void ComputeOutBarycenters(Algorithms.Node[] layer)
  {
    for (int i = 0; i < layer.Length; i++)
    {
      Algorithms.Node node = layer[i];
      if (node.OutDegree == 0)
        NodeOffsets[node.Index] = 0;
      else
      {
        double width = graph.GetCenter(node).X;
        double outSum = 0;
        for (Algorithms.INodeCursor c = node.CreateSuccessorCursor(); c.Ok; c.Next())
          outSum += graph.GetCenter(c.Node).X - width;
        NodeOffsets[node.Index] = outSum / node.OutDegree;
      }
    }
  }

  internal virtual void CreateNodeGroups(Algorithms.Node[] layer)
  {
    // Rebuilds the groups for each layer as single-node groups in layer order. GroupList therefore
    // runs from left to right, and each group holds a run of adjacent nodes.
    GroupList = new Algorithms.DoublyLinkedList();
    for (int i = 0; i < layer.Length; i++)
    {
      Algorithms.Node v = layer[i];
      PolylineDrawer.NodeGroup group = new PolylineDrawer.NodeGroup(this, v);
      NodeGroups[v.Index] = group;
      GroupList.AddLast(group);
    }
  }

  internal virtual bool TryMergeGroup(PolylineDrawer.NodeGroup currModule, Algorithms.Node[] layer)
  {
    // Only the last node of this group can touch the next group, since groups are runs of adjacent
    // nodes.
    Algorithms.Node v2 = (Algorithms.Node) currModule.Nodes.Last;
    bool isMerging = false;
    if (PositionInLayer[v2.Index] < (layer.Length - 1))
    {
      Algorithms.Node v1 = layer[PositionInLayer[v2.Index] + 1];
      PolylineDrawer.NodeGroup currNext = NodeGroups[v1.Index];
      if (NodeDistance(v2, v1) < minimalNodeDistance)
      {
        // The merge happens only when the left group wants to move right at least as much as the
        // right group does. Those two would otherwise push into each other.
        if (currModule.GetBarycenter() >= currNext.GetBarycenter())
        {
          isMerging = true;
          for (Algorithms.ICursor it = currNext.Nodes.Cursor(); it.Ok; it.Next())
          {
            Algorithms.Node v = (Algorithms.Node) it.Current;
            // The right group's nodes are appended in order, so the merged group is still a run of
            // adjacent nodes, and First and Last stay its outer nodes.
            currModule.Nodes.AddLast(v);
            NodeGroups[v.Index] = currModule;
          }
          GroupList.Remove( (System.Object) currNext);
        }
      }
    }
    return isMerging;
  }

  internal virtual double NodeDistance(Algorithms.Node leftV, Algorithms.Node rightV)
  {
    double rightXmin = (graph.GetLocation(leftV).X + graph.GetSize(leftV).Width);
    double leftXmax = graph.GetLocation(rightV).X;
    // This is the free space between the right edge of leftV and the left edge of rightV. It is
    // negative when the two overlap.
    return (leftXmax - rightXmin);
  }

  internal virtual void RefineLayout()
  {
    InitializeWeights();
    for (int i = 0; i < SweepIterations; i++)
    {
      AdjustNodePositions();
    }
  }

  /**
	 * Initializes the Nodes Forces.
	   */

  internal virtual void InitializeWeights()
  {
    WeightScale = 50;
    BaseWeight = 10;
    DampingFactor = 0.5;
    // Sets every node's weight to WeightScale (50) and its last shift to 0, counting down from the
    // highest node index.
    int c = graph.NodeCount - 1;
    while (c >= 0)
    {
      NodeWeights[c] = WeightScale;
      NodeShifts[c--] = 0;
    }
  }

  internal virtual void AdjustNodePositions()
  {
    Algorithms.Node[] currentLayer;
    Algorithms.Node v1;
    double force, delta;
    int newPos;
    int currentPos;

    for (int i = 0; i < Layers.Length; i++)
    {
      currentLayer = Layers[i];
      for (int k = 0; k < currentLayer.Length; k++)
      {
        v1 = currentLayer[k];
        // Unlike the pendulum phase, this pulls each node toward all of its neighbors at once and
        // moves single nodes rather than groups.
        force = ComputeAverageNeighborOffset(v1);
        delta = force;
        currentPos = NodeWeights[v1.Index];

        if (force < 0)
        {
          if (PositionInLayer[v1.Index] > 0)
          {
            Algorithms.Node leftNode = currentLayer[PositionInLayer[v1.Index] - 1];
            delta = Math.Max(force, -(NodeDistance(leftNode, v1) - minimalNodeDistance));
          }
        }
        else if (PositionInLayer[v1.Index] < currentLayer.Length - 1)
        {
          Algorithms.Node rightNode = currentLayer[PositionInLayer[v1.Index] + 1];
          delta = Math.Min(force, NodeDistance(v1, rightNode) - minimalNodeDistance);
        }

        // The weight falls when the node stops or reverses direction compared with its last move,
        // and rises otherwise. With DampingFactor 0.5, a weight of 50 becomes 25 or 75. A weight
        // of 0 stays 0.
        if (delta == 0 || delta * NodeShifts[v1.Index] < 0)
          newPos = NumericHelper.ToInt((1 - DampingFactor) * currentPos);
        else
          newPos = NumericHelper.ToInt((1 + DampingFactor) * currentPos);

        if (newPos < 0)
          newPos = 0;
        else if (newPos > 100)
          newPos = 100;

        // This is integer division, so the change in WeightScale is 0 whenever the change in
        // weight is smaller than the node count.
        WeightScale += (newPos - currentPos) / graph.NodeCount;
        // Moves the node by the full clamped delta. Nodes later in the same layer then measure
        // their gaps against this new position.
        graph.SetLocation(v1, graph.GetLocation(v1).MoveBy(delta, 0));
        NodeShifts[v1.Index] = delta;
        NodeWeights[v1.Index] = newPos;
      }
    }
  }

  /**
	 * Calculate the horizontal force F of a node v of a fixed layer.
* @param v   the node, whos forces ar to calculate
*/

  internal virtual double ComputeAverageNeighborOffset(Algorithms.Node v)
  {
    double b = 0; // force to calculate
    double bary = graph.GetCenter(v).X;
    if (v.Degree > 0)
    {
      for (Algorithms.INodeCursor c = v.CreateNeighborCursor(); c.Ok; c.Next())
        b += graph.GetCenter(c.Node).X - bary;
      // The force is the mean signed distance to the centers of all neighbors, or 0 for a node
      // with no edges.
      b /= v.Degree;
    }
    return b;
  }

  /// <summary>
  /// Per-node offsets filled by ComputeInBarycenters or ComputeOutBarycenters and read by
  /// NodeGroup.GetBarycenter. They are valid only for the layer being swept.
  /// </summary>
  internal double[] NodeOffsets;
  /// <summary>
  /// Maps a node index to its current group. It is rebuilt for each layer and updated when groups
  /// merge.
  /// </summary>
  internal PolylineDrawer.NodeGroup[] NodeGroups;
  internal int[] PositionInLayer;
  /// <summary>
  /// Step weights, kept in 0..100. NodeShifts holds each node's last delta so the next round can
  /// tell whether the node changed direction.
  /// </summary>
  internal int[] NodeWeights;
  internal double[] NodeShifts;
  internal int WeightScale;
  internal int BaseWeight;
  internal double DampingFactor;
  internal Algorithms.Node[][] Layers;
  internal Algorithms.DoublyLinkedList GroupList;

  internal int PendulumIterations = 5;
  internal int SweepIterations = 10;

  /** A class which combines some neighboring nodes of a layer.
*/

  internal class NodeGroup
  {
    internal Algorithms.DoublyLinkedList Nodes;
    internal Algorithms.DoublyLinkedList Sinks;
    internal Algorithms.DoublyLinkedList Sources;
    internal int Rank;
    internal int Depth;
    internal bool IsFixed;
    private readonly PolylineDrawer _enclInstance;

    internal NodeGroup(PolylineDrawer enclInstance, Algorithms.Node node)
    {
      _enclInstance = enclInstance;
      Nodes = new Algorithms.DoublyLinkedList();
      this.Nodes.AddLast(node);
    }

    internal virtual double GetBarycenter()
    {
      double forceToUse = 0;

      // Nodes is never empty, since the constructor adds one node and merges only add more. The
      // division below therefore never divides by zero.
      for (Algorithms.ICursor aC3 = Nodes.Cursor(); 
			     aC3.Ok; aC3.Next())
      {
        forceToUse += _enclInstance.NodeOffsets[((Algorithms.Node) aC3.Current).Index];
      }
      forceToUse /= Nodes.Count;
      return forceToUse;
    }

    internal virtual void ShiftNodes(double force)
    {

      for (Algorithms.ICursor aC5 = Nodes.Cursor(); 
			     aC5.Ok; aC5.Next())
      {
        Algorithms.Node node = (Algorithms.Node) aC5.Current;
        // Every member moves by the same amount, so the spacing inside the group is kept.
        _enclInstance.graph.SetLocation(node, _enclInstance.graph.GetLocation(node).MoveBy(force, 0));
      }
    }
  }
}

}
