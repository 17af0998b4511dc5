using zaldaNia.jalsaTro.Algorithms.Util;

namespace zaldaNia.jalsaTro.Algorithms
{
	/// <summary>
	/// A working copy of a graph for the clustering algorithms: one node per node and one edge per edge of the
	/// original, with the way from each copy to its original and back, and the copying of node and edge data between
	/// the two. Written from its caller (<see cref="Clustering"/>, which works on the copy and hands the groups back).
	/// </summary>
	public class ClusterNetwork : Graph
	{
		private readonly INodeMap originalNodes = MapFactory.CreateHashedNodeMap();
		private readonly IEdgeMap originalEdges = MapFactory.CreateHashedEdgeMap();
		private readonly INodeMap copiedNodes = MapFactory.CreateHashedNodeMap();

		public ClusterNetwork(Graph original)
		{
			for (INodeCursor nodeCursor = original.CreateNodeCursor(); nodeCursor.Ok; nodeCursor.Next())
			{
				Node copy = CreateNode();
				originalNodes.Set(copy, nodeCursor.Node);
				copiedNodes.Set(nodeCursor.Node, copy);
			}
			for (IEdgeCursor edgeCursor = original.CreateEdgeCursor(); edgeCursor.Ok; edgeCursor.Next())
			{
				Edge edge = edgeCursor.Edge;
				Edge copy = CreateEdge((Node)copiedNodes.Get(edge.Source), (Node)copiedNodes.Get(edge.Target));
				originalEdges.Set(copy, edge);
			}
		}

		/// <summary>For each copied node of the cursor, the value its original has in <paramref name="originalData"/>.</summary>
		public virtual void CopyNodeData(INodeCursor copies, IDataAccessor originalData, INodeMap copyData)
		{
			for (; copies.Ok; copies.Next())
			{
				copyData.Set(copies.Node, originalData.Get(originalNodes.Get(copies.Node)));
			}
		}

		/// <summary>For each copied edge of the cursor, the value its original has in <paramref name="originalData"/>.</summary>
		public virtual void CopyEdgeData(IEdgeCursor copies, IDataAccessor originalData, IEdgeMap copyData)
		{
			for (; copies.Ok; copies.Next())
			{
				copyData.Set(copies.Edge, originalData.Get(originalEdges.Get(copies.Edge)));
			}
		}

		/// <summary>For each original node of the cursor, the value its copy has in <paramref name="copyData"/>.</summary>
		public virtual void CopyNodeDataToOriginal(INodeCursor originals, INodeMap copyData, INodeMap originalData)
		{
			for (; originals.Ok; originals.Next())
			{
				originalData.Set(originals.Node, copyData.Get(copiedNodes.Get(originals.Node)));
			}
		}
	}
}
