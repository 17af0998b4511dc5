using System.Collections.Generic;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Util.Geom;

namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	/// <summary>
	/// One group of the group layering (<see cref="GroupLayeringManager"/>): its group node (none
	/// for the root, <see cref="HierarchyLayering"/>), per layer the row of its direct items, nodes
	/// and child groups in their order, the layers it spans, its border channels and the bounds its
	/// border nodes give it.
	/// </summary>
	internal class GroupBounds
	{
		private readonly List<DoublyLinkedList> rows = new List<DoublyLinkedList>();

		private readonly DoublyLinkedList contents = new DoublyLinkedList();

		private readonly Node groupNode;

		internal GroupBounds(Node groupNode)
		{
			this.groupNode = groupNode;
		}

		/// <summary>The group's index among the layering's groups; reassigned before each use.</summary>
		internal int Id { get; set; }

		internal Node GroupNode
		{
			get { return groupNode; }
		}

		/// <summary>The box its border nodes span, grown point by point; null until the first.</summary>
		internal RectangleBase Bounds { get; set; }

		/// <summary>The first and last layer it spans; null while it spans none.</summary>
		internal ILayer TopLayer { get; set; }

		internal ILayer BottomLayer { get; set; }

		/// <summary>The layers whose channels hold its upper and lower border.</summary>
		internal ILayer UpperBorderLayer { get; set; }

		internal ILayer LowerBorderLayer { get; set; }

		/// <summary>How far its upper (lower) border lies from its border nodes, and where.</summary>
		internal double UpperOffset { get; set; }

		internal double LowerOffset { get; set; }

		internal double UpperPosition { get; set; }

		internal double LowerPosition { get; set; }

		/// <summary>-1 while its whole span lies in the layers being sorted; 0 otherwise.</summary>
		internal int State { get; set; }

		/// <summary>The weight the layer sort orders it by among its siblings.</summary>
		internal float Weight { get; set; }

		/// <summary>Its direct items at the layer, in their order; an empty row at first.</summary>
		internal DoublyLinkedList GetLayerItems(int layer)
		{
			while (rows.Count <= layer)
			{
				rows.Add(new DoublyLinkedList());
			}
			return rows[layer];
		}

		/// <summary>Its direct members, nodes and child groups, each once.</summary>
		internal DoublyLinkedList GetContents()
		{
			return contents;
		}

		/// <summary>Makes the node (or child group) a direct member.</summary>
		internal void AddItem(object item)
		{
			if (!contents.Contains(item))
			{
				contents.Add(item);
			}
		}

		internal void RemoveItem(object item)
		{
			contents.Remove(item);
		}

		internal int RowCount
		{
			get { return rows.Count; }
		}

		/// <summary>Empties every row; the members stay.</summary>
		internal void ClearRows()
		{
			foreach (DoublyLinkedList row in rows)
			{
				row.Clear();
			}
		}

		/// <summary>Drops the row of a removed layer; the rows below move up.</summary>
		internal void RemoveRow(int layer)
		{
			if (layer < rows.Count)
			{
				rows.RemoveAt(layer);
			}
		}

		/// <summary>
		/// Writes the layer's nodes in this group's order, child groups in place as blocks, into the
		/// cells from firstCell on; returns the cell after the last one written.
		/// </summary>
		internal LinkedNode ReorderLayer(int layer, LinkedNode firstCell)
		{
			LinkedNode cell = firstCell;
			if (layer >= rows.Count)
			{
				return cell;
			}
			for (LinkedNode item = rows[layer].FirstCell; item != null && cell != null; item = item.Previous())
			{
				if (item.Info is GroupBounds)
				{
					cell = ((GroupBounds) item.Info).ReorderLayer(layer, cell);
				}
				else
				{
					cell.Info = item.Info;
					cell = cell.Previous();
				}
			}
			return cell;
		}

		/// <summary>
		/// Sets each border node of this group and its child groups in the layer to the height of
		/// the tallest node the group holds there, so that the borders span the group's row.
		/// </summary>
		internal double ApplyLayer(ILayer layer, LayoutGraph graph)
		{
			double height = 0;
			int index = layer.Index;
			if (index >= rows.Count)
			{
				return height;
			}
			NodeList borders = new NodeList();
			for (LinkedNode item = rows[index].FirstCell; item != null; item = item.Previous())
			{
				if (item.Info is GroupBounds)
				{
					height = System.Math.Max(height, ((GroupBounds) item.Info).ApplyLayer(layer, graph));
				}
				else if (IsBorder((Node) item.Info))
				{
					borders.Add(item.Info);
				}
				else
				{
					height = System.Math.Max(height, graph.GetHeight((Node) item.Info));
				}
			}
			for (INodeCursor nc = borders.Nodes(); nc.Ok; nc.Next())
			{
				graph.SetSize(nc.Node, graph.GetWidth(nc.Node), System.Math.Max(height, graph.GetHeight(nc.Node)));
			}
			return height;
		}

		private readonly HashSet<Node> borderNodes = new HashSet<Node>();

		/// <summary>Registers one of the group's border nodes (begin or end of a layer).</summary>
		internal void AddBorder(Node node)
		{
			borderNodes.Add(node);
			AddItem(node);
		}

		private bool IsBorder(Node node)
		{
			return borderNodes.Contains(node);
		}

		/// <summary>Clears what a layer sort left: the state and the weight.</summary>
		internal void ResetCells()
		{
			State = 0;
			Weight = 0;
		}
	}
}
