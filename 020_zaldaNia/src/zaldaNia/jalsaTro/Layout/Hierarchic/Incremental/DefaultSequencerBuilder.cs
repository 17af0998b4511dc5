using System.Collections.Generic;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Util;

namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	/// <summary>
	/// The grouped layerer's default sequencer (<c>CreateDefaultSequencer</c>), run after the
	/// configured sequencer and the incremental changes. The run put the incremental nodes back
	/// (<c>ApplyCollectedChanges</c>), marked under <see cref="GroupedIncrementalLayerer.IncrementalNodesDpKey"/>,
	/// at the end of their layers; this places them. Layer by layer from the top, each marked node
	/// goes to the mean position of its neighbours that are already placed, among the other nodes
	/// of its layer, whose order stays as the configured sequencer gave it; a marked node with no
	/// placed neighbour stays at the end. With groups, the group layering manager has ordered them
	/// already, and the order is kept. It takes the layerer's properties and a time budget as the
	/// run hands them on.
	/// </summary>
	internal sealed class DefaultSequencerBuilder : ILayerItemPlacer
	{
		private DataMap properties;

		private long maximalDuration = long.MaxValue;

		internal void SetProperties(DataMap properties)
		{
			this.properties = properties;
		}

		internal void SetMaximalDuration(long duration)
		{
			maximalDuration = duration;
		}

		public void AssignLayerCoordinates(LayoutGraph graph, ILayerList layers, IItemDataProvider ldp, ILayeredItemFactory itemFactory)
		{
			IDataAccessor incremental = graph.GetDataProvider(GroupedIncrementalLayerer.IncrementalNodesDpKey);
			if (incremental == null)
			{
				return;
			}
			// An active group layering manager has already ordered the layers with these nodes,
			// keeping the groups together (its ComputeLayerPositions right after the changes).
			IDataAccessor context = graph.GetDataProvider(GroupedIncrementalLayerer.ContextDpKey);
			GroupLayeringManager grouping = context == null ? null : context.Get(graph) as GroupLayeringManager;
			if (grouping != null && grouping.Active)
			{
				return;
			}
			NodeSet pending = new NodeSet();
			for (int i = 0; i < layers.Size(); i++)
			{
				for (LinkedNode cell = layers.GetRow(i).List.FirstCell; cell != null; cell = cell.Previous())
				{
					if (incremental.GetBool(cell.Info))
					{
						pending.Add(cell.Info);
					}
				}
			}
			for (int i = 0; i < layers.Size() && pending.Count > 0; i++)
			{
				ILayer layer = layers.GetRow(i);
				List<Node> others = new List<Node>();
				List<Node> moving = new List<Node>();
				for (LinkedNode cell = layer.List.FirstCell; cell != null; cell = cell.Previous())
				{
					(pending.Contains(cell.Info) ? moving : others).Add((Node) cell.Info);
				}
				if (moving.Count == 0)
				{
					continue;
				}
				// The slot is the index among the other nodes before which a moving node goes;
				// ties keep the order the nodes were put back in.
				int[] slots = new int[moving.Count];
				for (int k = 0; k < moving.Count; k++)
				{
					slots[k] = GetSlot(moving[k], ldp, pending, others.Count);
				}
				DoublyLinkedList order = new DoublyLinkedList();
				for (int slot = 0; slot <= others.Count; slot++)
				{
					for (int k = 0; k < moving.Count; k++)
					{
						if (slots[k] == slot)
						{
							order.Add(moving[k]);
						}
					}
					if (slot < others.Count)
					{
						order.Add(others[slot]);
					}
				}
				layer.SetSameLayerEdges(order);
				foreach (Node node in moving)
				{
					pending.Remove(node);
				}
			}
		}

		private static int GetSlot(Node node, IItemDataProvider ldp, NodeSet pending, int count)
		{
			double sum = 0.0;
			int neighbours = 0;
			for (Edge edge = node.FirstInEdge; edge != null; edge = edge.NextInEdge)
			{
				if (!pending.Contains(edge.Source))
				{
					sum += ldp.GetNodeData(edge.Source).Position;
					neighbours++;
				}
			}
			for (Edge edge = node.FirstOutEdge; edge != null; edge = edge.NextOutEdge)
			{
				if (!pending.Contains(edge.Target))
				{
					sum += ldp.GetNodeData(edge.Target).Position;
					neighbours++;
				}
			}
			if (neighbours == 0)
			{
				return count;
			}
			return System.Math.Min(count, (int) System.Math.Round(sum / neighbours));
		}
	}
}
