using System;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Algorithms.Util;
using zaldaNia.jalsaTro.Layout.Grouping;

namespace zaldaNia.jalsaTro.Layout.Partial
{
	/// <summary>
	/// The partial layouter's partition router when a flow direction is set and each partial node is a component of
	/// its own. It partitions the graph's nodes into layers along the edges (the layouter runs in the top-to-bottom
	/// orientation): each node's partition index is the length of the longest path of edges that ends at it (edges
	/// that would close a cycle are left out). A node then gets the horizontal band between the placed nodes of lower
	/// partitions above it and those of higher partitions below it, so the edges between partitions keep pointing
	/// down. Written from its caller (PartialLayouter: Initialize, GetPartitionIndex for the order of the components,
	/// GetFreeArea for the area a component is placed in).
	/// </summary>
	public class InterEdgeRouter2
	{
		/// <summary>How far an unbounded side of a free area reaches: beyond any drawing.</summary>
		private const double FarAway = 1e9;

		private readonly int minimalNodeDistance;
		private INodeMap partitionIndices;
		private GroupHierarchy hierarchy;

		public InterEdgeRouter2(int minimalNodeDistance)
		{
			this.minimalNodeDistance = minimalNodeDistance;
		}

		public virtual void Initialize(LayoutGraph graph, GroupHierarchy hierarchy)
		{
			this.hierarchy = hierarchy;
			this.partitionIndices = MapFactory.CreateHashedNodeMap();
			INodeMap state = MapFactory.CreateHashedNodeMap();
			INodeCursor nodeCursor = graph.GetNodeCursor();
			while (nodeCursor.Ok)
			{
				Visit(nodeCursor.Node, state);
				nodeCursor.Next();
			}
		}

		/// <summary>Depth first over the in-edges: state 1 = on the path being searched, 2 = done.</summary>
		private int Visit(Node node, INodeMap state)
		{
			if (state.GetInt(node) == 2)
			{
				return partitionIndices.GetInt(node);
			}
			state.SetInt(node, 1);
			int index = 0;
			IEdgeCursor inEdges = node.CreateInEdgeCursor();
			while (inEdges.Ok)
			{
				Node source = inEdges.Edge.Source;
				if (state.GetInt(source) != 1)
				{
					index = Math.Max(index, Visit(source, state) + 1);
				}
				inEdges.Next();
			}
			partitionIndices.SetInt(node, index);
			state.SetInt(node, 2);
			return index;
		}

		public virtual int GetPartitionIndex(Node node)
		{
			return partitionIndices.GetInt(node);
		}

		/// <summary>
		/// The band below every placed node of a lower partition and above every placed node of a higher one, the
		/// minimal node distance apart; group nodes don't bound it. Its width is unbounded; null when no placed node
		/// bounds it. Its height is not positive when the placed nodes leave no room.
		/// </summary>
		public virtual RectangleD GetFreeArea(Node node, LayoutGraph graph, INodeMap placedNodes)
		{
			int index = GetPartitionIndex(node);
			double top = -FarAway;
			double bottom = FarAway;
			bool bounded = false;
			INodeCursor nodeCursor = graph.GetNodeCursor();
			while (nodeCursor.Ok)
			{
				Node other = nodeCursor.Node;
				if (other != node && placedNodes.GetBool(other) && !hierarchy.IsGroupNode(other))
				{
					int otherIndex = GetPartitionIndex(other);
					if (otherIndex < index)
					{
						top = Math.Max(top, graph.GetY(other) + graph.GetHeight(other) + minimalNodeDistance);
						bounded = true;
					}
					else if (otherIndex > index)
					{
						bottom = Math.Min(bottom, graph.GetY(other) - minimalNodeDistance);
						bounded = true;
					}
				}
				nodeCursor.Next();
			}
			if (!bounded)
			{
				return null;
			}
			return new RectangleD(-FarAway, top, 2 * FarAway, bottom - top);
		}
	}
}
