/*
 * Sets where edges attach to the nodes of a layered drawing. It spreads each node's outgoing edges
 * evenly along its bottom side and its incoming edges along its top side. The first OrderEdgePorts
 * overload sorts each node's stored edge lists by where the edge's other end sits in its layer and
 * then calls AssignPorts. The second overload sorts a scratch copy with the comparers the caller
 * passes in and leaves the node's own edge order as it was. Nodes that dummyMark marks with a
 * non-null value get no ports.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic
{
using System;
using System.Collections;
using Util=zaldaNia.jalsaTro.Algorithms.Util;
public class PortAssigner
{
  public static void OrderEdgePorts(LayoutGraph graph, Algorithms.NodeList[] layers, Algorithms.IDataAccessor dummyMark)
  {
    // Maps each node index to its position within its layer, as read from the cursor order of the
    // layer lists.
    int[] index = new int[graph.NodeCount];
    for (int i = 0; i < layers.Length; i++)
    {
      int j = 0;
      for (Algorithms.INodeCursor c = layers[i].Nodes(); c.Ok; c.Next(), j++)
      {
        index[c.Node.Index] = j;
      }
    }

    IComparer c_inComparator = new PortAssigner.PortOrderComparer(index, true);
    IComparer c_outComparator = new PortAssigner.PortOrderComparer(index, false);
    for (Algorithms.INodeCursor c = graph.GetNodeCursor(); c.Ok; c.Next())
    {
      // Out-edges are sorted by their targets' positions and in-edges by their sources' positions.
      // The ports then appear from left to right in the same order as the nodes at the other end.
      c.Node.SortOutEdges(c_outComparator);
      c.Node.SortInEdges(c_inComparator);
    }
    AssignPorts(graph, dummyMark);
  }

  private static void AssignPorts(LayoutGraph graph, Algorithms.IDataAccessor dummyMark)
  {
    for (Algorithms.INodeCursor c = graph.GetNodeCursor(); c.Ok; c.Next())
    {
      Algorithms.Node node = c.Node;
      double width = graph.GetWidth(node);
      if (node.OutDegree > 0 && dummyMark.Get(node) == null)
      {
        // Evenly spaced ports with half a step at each end: a node 60 wide with 3 out-edges gets
        // ports at X+10, X+30 and X+50.
        double step = width / node.OutDegree;
        double x = graph.GetX(node) + step / 2;
        for (Algorithms.IEdgeCursor ec = node.CreateOutEdgeCursor(); ec.Ok; ec.Next())
        {
          graph.SetAbsoluteSourcePoint(ec.Edge, new Algorithms.Geometry.Point2D(x, graph.GetY(node) + graph.GetHeight(node)));
          x += step;
        }
      }
      if (node.InDegree > 0 && dummyMark.Get(node) == null)
      {
        double step = width / node.InDegree;
        double x = graph.GetX(node) + step / 2;
        for (Algorithms.IEdgeCursor ec = node.CreateInEdgeCursor(); ec.Ok; ec.Next())
        {
          graph.SetAbsoluteTargetPoint(ec.Edge, new Algorithms.Geometry.Point2D(x, graph.GetY(node)));
          x += step;
        }
      }
    }
  }

  public static void OrderEdgePorts(LayoutGraph graph, Algorithms.IDataAccessor dummyMark, IComparer inComp, IComparer outComp)
  {
    // One scratch array is reused for every node. Since a node's degree in one direction cannot
    // exceed EdgeCount, it is always large enough.
    Algorithms.Edge[] edges = new Algorithms.Edge[graph.EdgeCount];
    for (Algorithms.INodeCursor c = graph.GetNodeCursor(); c.Ok; c.Next())
    {
      Algorithms.Node node = c.Node;
      double width = graph.GetWidth(node);
      if (node.OutDegree > 0 && dummyMark.Get(node) == null)
      {
        double step = width / node.OutDegree;
        double x = graph.GetX(node) + step / 2;
        int count = 0;
        for (Algorithms.IEdgeCursor ec = node.CreateOutEdgeCursor(); ec.Ok; ec.Next(), count++)
          edges[count] = ec.Edge;
        Util.SortHelper.Sort(edges, 0, count, outComp);
        for (int i = 0; i < count; i++)
        {
          graph.SetAbsoluteSourcePoint(edges[i], new Algorithms.Geometry.Point2D(x, graph.GetY(node) + graph.GetHeight(node)));
          x += step;
        }
      }
      if (node.InDegree > 0 && dummyMark.Get(node) == null)
      {
        double step = width / node.InDegree;
        double x = graph.GetX(node) + step / 2;
        int count = 0;
        for (Algorithms.IEdgeCursor ec = node.CreateInEdgeCursor(); ec.Ok; ec.Next(), count++)
          edges[count] = ec.Edge;
        Util.SortHelper.Sort(edges, 0, count, inComp);
        for (int i = 0; i < count; i++)
        {
          graph.SetAbsoluteTargetPoint(edges[i], new Algorithms.Geometry.Point2D(x, graph.GetY(node)));
          x += step;
        }
      }
    }
  }

  /** Compares edges by the position of their source or target node within its layer. */

  internal class PortOrderComparer : IComparer
  {
    internal bool Ascending;
    internal int[] Indices;

    internal PortOrderComparer(int[] index, bool inc)
    {
      this.Indices = index;
      this.Ascending = inc;
    }

    public virtual int Compare(Object o1, Object o2)
    {
      // When Ascending is true this compares source positions, which is used for in-edges.
      // Otherwise it compares target positions, which is used for out-edges. Both sort in
      // increasing order.
      if (Ascending)
      {
        int src1 = Indices[((Algorithms.Edge) o1).Source.Index];
        int src2 = Indices[((Algorithms.Edge) o2).Source.Index];
        return Util.SortHelper.Compare(src1, src2);
      }
      int tgt1 = Indices[((Algorithms.Edge) o1).Target.Index];
      int tgt2 = Indices[((Algorithms.Edge) o2).Target.Index];
      return Util.SortHelper.Compare(tgt1, tgt2);
    }
  }
}
}
