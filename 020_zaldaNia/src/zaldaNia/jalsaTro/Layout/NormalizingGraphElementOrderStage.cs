using System;
using System.Collections;

using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Util;

namespace zaldaNia.jalsaTro.Layout
{	
	/// <summary>
	/// Layout stage that brings the nodes and edges of the graph into the order given by
	/// the registered comparable values and then calls the core layout algorithm.
	/// </summary>
	public class NormalizingGraphElementOrderStage : CoreDelegatingLayouter
	{
		public static readonly System.Object ComparableNodeDpKey = "y.layout.NormalizingGraphElementOrderStage.COMPARABLE_NODE_DPKEY";
		public static readonly System.Object ComparableEdgeDpKey = "y.layout.NormalizingGraphElementOrderStage.COMPARABLE_EDGE_DPKEY";
		
		public NormalizingGraphElementOrderStage() : base()
		{
		}
		public NormalizingGraphElementOrderStage(ILayoutStage coreLayouter) : base(coreLayouter)
		{
		}
		/// <summary>
		/// Accepts every layout graph. It returns always
		/// true, no matter what is given as argument.
		/// </summary>
		public override bool CanLayout(LayoutGraph graph)
		{
			//no preconditions.
			return true;
		}
		/// <summary>
		/// Hiding every element and unhiding it in sorted order rebuilds the graph's node and edge
		/// sequences in comparable order before the core layout runs.
		/// </summary>
		public override void PerformLayout(LayoutGraph graph)
		{
			Node[] nodes = graph.GetNodeArray();
			Edge[] edges = graph.GetEdgeArray();
			
			IDataAccessor cnDP = graph.GetDataProvider(ComparableNodeDpKey);
			IDataAccessor ceDP = graph.GetDataProvider(ComparableEdgeDpKey);
			// Both providers are required, and the check runs before any element is hidden, so a
			// missing key leaves the graph unchanged.
			if (cnDP == null)
				throw new System.InvalidOperationException("Required DataProvider not registered with graph using key COMPARABLE_NODE_DPKEY.");
			if (ceDP == null)
				throw new System.InvalidOperationException("Required DataProvider not registered with graph using key COMPARABLE_EDGE_DPKEY.");

			IComparer cnc = SortHelper.CreateValueComparer(cnDP);
			SortHelper.Sort(nodes, cnc);
			IComparer cec = SortHelper.CreateValueComparer(ceDP);
			SortHelper.Sort(edges, cec);
			
			// Edges are hidden before nodes and unhidden after them, so no edge is ever visible
			// while one of its end nodes is hidden.
			for (int i = 0, n = edges.Length; i < n; ++i)
			{
				graph.HideEdge(edges[i]);
			}
			for (int i = 0, n = nodes.Length; i < n; ++i)
			{
				graph.HideNode(nodes[i]);
			}
			
			//first, re-enter the nodes into the graph
			for (int i = 0, n = nodes.Length; i < n; ++i)
			{
				graph.UnhideNode(nodes[i]);
			}
			//second, re-enter the edges into the graph
			for (int i = 0, n = edges.Length; i < n; ++i)
			{
				graph.UnhideEdge(edges[i]);
			}
			// Moving each edge to the end in sorted order leaves the edge sequence in comparable
			// order.
			for (int i = 0, n = edges.Length; i < n; ++i)
			{
				graph.MoveToLast(edges[i]);
			}
			
			ApplyCoreLayout(graph);
		}
		
		/// <summary>
		/// Records each element's current index as its comparable value, so a later pass through
		/// the stage reproduces the order the graph has now.
		/// </summary>
		public static void  StoreElementIndices(Graph graph, DoubleDataProvider comparableNodeMap, DoubleDataProvider comparableEdgeMap)
		{
			INodeCursor nc = graph.CreateNodeCursor();
			while (nc.Ok)
			{
				Node node = nc.Node;
				comparableNodeMap.Set(node, node.Index);
				nc.Next();
			}
			IEdgeCursor ec = graph.CreateEdgeCursor();
			while (ec.Ok)
			{
				Edge edge = ec.Edge;
				comparableEdgeMap.Set(edge, edge.Index);
				ec.Next();
			}
		}
	}
}
