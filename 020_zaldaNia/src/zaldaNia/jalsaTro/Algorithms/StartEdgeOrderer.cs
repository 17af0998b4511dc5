using System.Collections.Generic;

namespace zaldaNia.jalsaTro.Algorithms
{
	/// <summary>
	/// The depth-first order that <see cref="TopologicalSort"/>'s DepthFirstOrder methods hand on: every node,
	/// in the order a depth-first search along outgoing edges first reaches it, from the graph's first node, or
	/// from a start edge's source, through that edge first. Written from its callers.
	/// </summary>
	internal sealed class StartEdgeOrderer
	{
		private readonly Graph graph;

		public StartEdgeOrderer(Graph graph)
		{
			this.graph = graph;
		}

		public NodeList a()
		{
			return a(null);
		}

		public NodeList a(Edge startEdge)
		{
			NodeList order = new NodeList();
			bool[] reached = new bool[graph.NodeCount];
			if (startEdge != null)
			{
				reached[startEdge.Source.Index] = true;
				order.Add(startEdge.Source);
				Visit(startEdge.Target, reached, order);
				Visit(startEdge.Source, reached, order);
			}
			for (INodeCursor nc = graph.CreateNodeCursor(); nc.Ok; nc.Next())
			{
				Visit(nc.Node, reached, order);
			}
			return order;
		}

		private static void Visit(Node start, bool[] reached, NodeList order)
		{
			Stack<Edge> pending = new Stack<Edge>();
			if (!reached[start.Index])
			{
				reached[start.Index] = true;
				order.Add(start);
			}
			for (Edge e = start.LastOutEdge; e != null; e = e.PrevOutEdge)
			{
				pending.Push(e);
			}
			while (pending.Count > 0)
			{
				Node next = pending.Pop().Target;
				if (reached[next.Index])
				{
					continue;
				}
				reached[next.Index] = true;
				order.Add(next);
				for (Edge e = next.LastOutEdge; e != null; e = e.PrevOutEdge)
				{
					pending.Push(e);
				}
			}
		}
	}
}
