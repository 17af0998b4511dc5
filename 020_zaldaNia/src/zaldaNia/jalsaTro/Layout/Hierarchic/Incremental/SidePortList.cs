using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;

namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	/// <summary>
	/// The edges whose ports lie together on one side of a node (see
	/// <see cref="NodePortPartitions"/>), placed one spacing apart from an offset along the side.
	/// Sides run clockwise (north left to right, east top to bottom, south right to left, west
	/// bottom to top); a trailing list counts its offset from the side's end.
	/// </summary>
	internal sealed class SidePortList
	{
		private readonly DoublyLinkedList edges = new DoublyLinkedList();

		private readonly int side;

		private readonly bool fromEnd;

		private readonly double width;

		private readonly double height;

		private double spacing;

		private double offset;

		private int placed;

		internal SidePortList(int side, bool fromEnd, double width, double height)
		{
			this.side = side;
			this.fromEnd = fromEnd;
			this.width = width;
			this.height = height;
		}

		internal void AddLast(Edge edge)
		{
			edges.AddLast(edge);
		}

		internal void AddFirst(Edge edge)
		{
			edges.AddFirst(edge);
		}

		internal int Size()
		{
			return edges.Count;
		}

		internal DoublyLinkedList GetEdges()
		{
			return edges;
		}

		internal void SetSpacing(double spacing)
		{
			this.spacing = spacing;
		}

		/// <summary>Where the first port lies along the side; the positions handed out start again.</summary>
		internal void SetOffset(double offset)
		{
			this.offset = offset;
			placed = 0;
		}

		/// <summary>The offset right after this list's ports, where the next list may begin.</summary>
		internal double GetEndOffset()
		{
			return offset + Size() * spacing;
		}

		/// <summary>The position along the side of the next port.</summary>
		internal double NextPosition()
		{
			return offset + spacing * placed++;
		}

		/// <summary>
		/// The port at the position along the side, moved outward by offset, relative to the node's
		/// center.
		/// </summary>
		internal Point2D GetPoint(double position, double outward)
		{
			double length = side == 0 || side == 2 ? width : height;
			double t = fromEnd ? length - position : position;
			switch (side)
			{
				case 0:
					return new Point2D(-width / 2 + t, -height / 2 - outward);
				case 1:
					return new Point2D(width / 2 + outward, -height / 2 + t);
				case 2:
					return new Point2D(width / 2 - t, height / 2 + outward);
				default:
					return new Point2D(-width / 2 - outward, height / 2 - t);
			}
		}
	}
}
