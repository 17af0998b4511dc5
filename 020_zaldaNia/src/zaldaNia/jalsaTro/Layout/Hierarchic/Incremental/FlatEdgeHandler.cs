using System.Collections.Generic;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Util;

namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	/// <summary>
	/// The run's same-layer (flat) edges: the item factory hands each edge whose ends lie in one
	/// layer to it (<see cref="AddSameLayerEdge"/>); it keeps them hidden while the layers are
	/// sequenced and placed, lists them with their layer's same-layer edges while sequencing asks
	/// for them, and when it restores them it routes each straight from the side of its source
	/// that faces the target to the opposite side of the target.
	/// </summary>
	internal sealed class FlatEdgeHandler
	{
		private readonly IItemDataProvider ldp;

		private readonly ILayeredItemFactory itemFactory;

		private readonly List<Edge> edges = new List<Edge>();

		private DataMap properties;

		internal FlatEdgeHandler(IItemDataProvider ldp, ILayeredItemFactory itemFactory)
		{
			this.ldp = ldp;
			this.itemFactory = itemFactory;
		}

		internal void SetProperties(DataMap properties)
		{
			this.properties = properties;
		}

		/// <summary>Called by the port distributor before it runs; nothing is kept between runs.</summary>
		internal void InitializeOptimization()
		{
		}

		internal void AddSameLayerEdge(LayoutGraph graph, Edge edge)
		{
			edges.Add(edge);
			graph.Hide(edge);
		}

		internal void Prepare(LayoutGraph graph)
		{
		}

		/// <summary>Lists the same-layer edges with their layers; returns how many were listed.</summary>
		internal int InsertSameLayerEdges(LayoutGraph graph, ILayerList layers, IItemDataProvider ldp, ILayeredItemFactory itemFactory)
		{
			int count = 0;
			foreach (Edge edge in edges)
			{
				INodeInfo info = ldp.GetNodeData(edge.Source);
				if (info != null && info.Layer >= 0 && info.Layer < layers.Size())
				{
					layers.GetRow(info.Layer).AddSameLayerEdge(edge);
					count++;
				}
			}
			return count;
		}

		internal void RemoveSameLayerEdges(LayoutGraph graph, ILayerList layers, IItemDataProvider ldp, ILayeredItemFactory itemFactory)
		{
			for (int i = 0; i < layers.Size(); i++)
			{
				DoublyLinkedList listed = layers.GetRow(i).SameLayerEdges;
				foreach (Edge edge in edges)
				{
					listed.Remove(edge);
				}
			}
		}

		internal void Restore(LayoutGraph graph)
		{
			foreach (Edge edge in edges)
			{
				graph.Unhide(edge);
				Point2D source = graph.GetCenter(edge.Source);
				Point2D target = graph.GetCenter(edge.Target);
				double direction = target.X >= source.X ? 1 : -1;
				graph.GetLayout(edge).ClearPoints();
				graph.SetSourcePoint(edge, new Point2D(direction * graph.GetWidth(edge.Source) / 2, 0));
				graph.SetTargetPoint(edge, new Point2D(-direction * graph.GetWidth(edge.Target) / 2, 0));
			}
			edges.Clear();
		}
	}
}
