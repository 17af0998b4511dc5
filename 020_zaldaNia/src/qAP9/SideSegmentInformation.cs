/*
 * Lays out the ports that the edgeExpansions map holds for a node as one segment placed between
 * start and end. The constructor gives each port an offset inside the segment through
 * computeExtent. It then decides whether the segment is feasible. A caller then calls findPosition
 * to choose segmentX among blocked coordinates, and sets BaseLine to fix segmentY. Setting
 * BaseLine moves each port to the segment origin plus its offset, so findPosition must succeed
 * first or segmentX stays 0.
 */
namespace qAP9
{
	using System;
	using Edge = zaldaNia.Algorithms.Edge;

	internal class SideSegmentInformation
	{
		private readonly Lqf3 ports;
		private bool feasible;
		private readonly LqyC graph;
		private readonly KqGK edgeExpansions;
		private readonly rAp6 node;
		private readonly Vqa3 portOffsets;
		private readonly SegmentExtent extent;
		private readonly double startX;
		private readonly double endX;
		private double segmentX;
		private double segmentY;
		private double portSpacing;
		private double edgeDistance;

		internal SideSegmentInformation(rAp6 node, pVhg portAssignments, fhpl start, fhpl end, bool startsAtFirst, KqGK edgeExpansions, Edge edge)
		{
			graph = (LqyC)node.Graph;
			this.edgeExpansions = edgeExpansions;
			// Without edgeExpansions, both edgeDistance and portSpacing default to 10.
			edgeDistance = this.edgeExpansions == null ? 10d : this.edgeExpansions.d();
			portSpacing = this.edgeExpansions == null ? 10d : this.edgeExpansions.c();
			this.node = node;
			portOffsets = new Vqa3();
			IDataProvider portMap = edgeExpansions == null ? null : edgeExpansions.b();
			// Without a port map the list is empty, so extent Width is 0 and the segment is
			// infeasible.
			ports = portMap == null ? new Lqf3(0) : (Lqf3)portMap.Get(node);
			bool marked = isFirstEdgeMarked(node, portAssignments);
			extent = this.computeExtent(marked, start.rhp3 < end.rhp3, edge, portAssignments);
			// requiredSide is a bit (2 or 1) matched against the mask from allowedSides.
			sbyte requiredSide = marked == startsAtFirst ? (sbyte)2 : (sbyte)1;
			double requiredWidth = extent.Width + 2d * edgeDistance;
			// The span must exceed the segment width plus edgeDistance on both sides. With Width
			// 20 and edgeDistance 5, the span must be more than 30.
			feasible = Math.Abs(start.rhp3 - end.rhp3) > requiredWidth && this.allowsSide(requiredSide) && !hasBlockingPort() && extent.Height > 0d && extent.Width > 0d;
			// startX and endX set the direction in which findPosition searches.
			startX = startsAtFirst ? start.rhp3 : end.rhp3;
			endX = startsAtFirst ? end.rhp3 : start.rhp3;
		}

		internal virtual void disable()
		{
			feasible = false;
		}

		public virtual bool IsFeasible
		{
			get { return feasible; }
		}

		public virtual rAp6 Node
		{
			get { return node; }
		}

		/// <summary>
		/// blocked must be sorted, since it is binary-searched. The walk goes from startX toward
		/// endX and takes the first gap of at least Width + 2 × edgeDistance. Example: start 0, end
		/// 100, blocked {10, 50}, Width 20, edgeDistance 5, so 30 is needed. The gap 0–10 is too
		/// small and 10–50 fits, so segmentX becomes 15. When the walk goes backwards, the
		/// segment's right end sits edgeDistance before the gap's near side. Equal startX and endX
		/// always return false.
		/// </summary>
		public virtual bool findPosition(double[] blocked)
		{
			double requiredWidth = extent.Width + 2d * edgeDistance;
			int index = Mqfm.a(blocked, startX);
			int insertion = index < 0 ? -index - 1 : index;
			double current = startX;
			if (startX < endX)
			{
				for (int i = insertion; i < blocked.Length && blocked[i] < endX; i++)
				{
					double next = blocked[i];
					if (next - current >= requiredWidth)
					{
						segmentX = current + edgeDistance;
						return true;
					}
					current = next;
				}
				if (endX - current >= requiredWidth)
				{
					segmentX = current + edgeDistance;
					return true;
				}
			}
			else if (startX > endX)
			{
				// An exact hit starts at that entry, whose gap is 0. Otherwise the walk starts at
				// the last entry below startX.
				for (int i = index < 0 ? insertion - 1 : index; i >= 0 && blocked[i] > endX; i--)
				{
					double next = blocked[i];
					if (current - next >= requiredWidth)
					{
						segmentX = current - extent.Width - edgeDistance;
						return true;
					}
					current = next;
				}
				if (current - endX >= requiredWidth)
				{
					segmentX = current - extent.Width - edgeDistance;
					return true;
				}
			}
			return false;
		}

		private static bool isFirstEdgeMarked(rAp6 node, pVhg portAssignments)
		{
			// False when the node's assignment has no first edge.
			Edge first = portAssignments.rjgw(node).Yjgo();
			return first != null && portAssignments.Ajgf(first).njtM();
		}

		private bool allowsSide(sbyte side)
		{
			return (this.allowedSides() & side) != 0;
		}

		public virtual double Width
		{
			get { return extent.Width; }
		}

		public virtual double Above
		{
			get { return extent.Above; }
		}

		public virtual double Below
		{
			get { return extent.Below; }
		}

		public virtual double BaseLine
		{
			set
			{
				// segmentY is the segment's top, Above units over the baseline.
				segmentY = value - extent.Above;
				applyPositions();
			}
		}

		/// <summary>
		/// edgeExpansions.a runs for each port only when KqGK.c(graph) is non-null. With no
		/// edgeExpansions the port list is empty, so the loop does nothing.
		/// </summary>
		private void applyPositions()
		{
			NAB6 expansions = KqGK.c(graph);
			IIterator cursor = ports.ri();
			while (cursor.HasNext())
			{
				YlAN port = (YlAN)cursor.Next();
				fhpl offset = (fhpl)portOffsets.b(port);
				port.Hje1(segmentX + offset.X, segmentY + offset.Y);
				if (expansions != null)
				{
					edgeExpansions.a(graph, port);
				}
			}
		}

		private SegmentExtent computeExtent(bool marked, bool leftToRight, Edge edge, pVhg portAssignments)
		{
			// The side is Left when marked equals leftToRight. The first pass sizes the segment. A
			// Ljfx() port adds half its Vj2V both above and below. Any other port adds Vj2V +
			// portOffset to the row chosen by Ujfc() XOR the side being Left. Each constraint is
			// read after the expansion calls run.
			hqSe side = marked == leftToRight ? hqSe.Left : hqSe.Right;
			NAB6 expansions = KqGK.c(graph);
			double above = 0d;
			double below = 0d;
			IIterator cursor = ports.ri();
			while (cursor.HasNext())
			{
				YlAN port = (YlAN)cursor.Next();
				if (expansions != null)
				{
					expansions.cjMW(graph, port, side);
					KqGK.a(port.mj2H, edge, portAssignments);
				}
				YlRY constraint = port.mj2H;
				if (constraint.Ljfx())
				{
					double halfHeight = port.Vj2V / 2d;
					above = Math.Max(above, halfHeight);
					below = Math.Max(below, halfHeight);
				}
				else if (constraint.Ujfc() ^ hqSe.Left.Equals(side))
				{
					above = Math.Max(above, port.Vj2V + portOffset(port));
				}
				else
				{
					below = Math.Max(below, port.Vj2V + portOffset(port));
				}
			}

			// The second pass lays the above and below rows left to right, with portSpacing
			// between ports. Centred ports follow the wider row. Example: above widths 10 and 6
			// with spacing 10 give 26, below width 8 gives 8, and a centred port of width 4 then
			// goes at x 36, for a total width of 40.
			Lqf3 centered = new Lqf3(ports.Count);
			double aboveWidth = 0d;
			double belowWidth = 0d;
			IIterator portCursor = ports.ri();
			while (portCursor.HasNext())
			{
				YlAN port = (YlAN)portCursor.Next();
				YlRY constraint = port.mj2H;
				if (constraint.Ljfx())
				{
					centered.Add(port);
				}
				else if (constraint.Ujfc() ^ hqSe.Left.Equals(side))
				{
					if (aboveWidth > 0d)
					{
						aboveWidth += portSpacing;
					}
					// The offset puts the port's bottom plus portOffset on the line at `above`.
					portOffsets.a(port, new fhpl(aboveWidth, above - port.Vj2V - portOffset(port)));
					aboveWidth += port.Aj2A;
				}
				else
				{
					if (belowWidth > 0d)
					{
						belowWidth += portSpacing;
					}
					portOffsets.a(port, new fhpl(belowWidth, above + portOffset(port)));
					belowWidth += port.Aj2A;
				}
			}

			double width = Math.Max(aboveWidth, belowWidth);
			for (int i = 0; i < centered.Count; i++)
			{
				if (width > 0d)
				{
					width += portSpacing;
				}
				YlAN port = (YlAN)centered[i];
				portOffsets.a(port, new fhpl(width, above - port.Vj2V / 2d));
				width += port.Aj2A;
			}
			return new SegmentExtent(width, below, above);
		}

		/// <summary>
		/// Zero unless Ujfc() or Gjf5() holds, and a negative ejf0() is clamped to 0.
		/// </summary>
		private static double portOffset(YlAN port)
		{
			YlRY constraint = port.mj2H;
			if (!constraint.Ujfc() && !constraint.Gjf5())
			{
				return 0d;
			}
			return Math.Max(0d, constraint.ejf0());
		}

		private bool hasBlockingPort()
		{
			IIterator cursor = ports.ri();
			while (cursor.HasNext())
			{
				if (((YlAN)cursor.Next()).mj2H.LjfJ())
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Bit 1 means every port read carries DqQL.Left and bit 2 means every port read carries
		/// Right; an empty list gives 3. The loop stops as soon as either flag clears, so a result
		/// of 1 or 2 reflects only the ports read up to that point. The value 4 shares no bit with
		/// 1 or 2, so allowsSide rejects both sides.
		/// </summary>
		private sbyte allowedSides()
		{
			bool first = true;
			bool second = true;
			IIterator cursor = ports.ri();
			while (cursor.HasNext() & first & second)
			{
				DqQL flags = ((YlAN)cursor.Next()).mj2H.gjfq();
				if ((flags & DqQL.Left) == 0)
				{
					first = false;
				}
				if ((flags & DqQL.Right) == 0)
				{
					second = false;
				}
			}
			if (first & second)
			{
				return 3;
			}
			if (first)
			{
				return 1;
			}
			if (second)
			{
				return 2;
			}
			return 4;
		}

		private class SegmentExtent
		{
			private readonly double width;
			private readonly double height;
			private readonly double above;
			private readonly double below;

			/// <summary>
			/// Takes below before above, and stores Height as their sum.
			/// </summary>
			internal SegmentExtent(double width, double below, double above)
			{
				this.width = width;
				this.below = below;
				this.above = above;
				height = above + below;
			}

			public virtual double Above
			{
				get { return above; }
			}

			public virtual double Below
			{
				get { return below; }
			}

			public virtual double Height
			{
				get { return height; }
			}

			public virtual double Width
			{
				get { return width; }
			}
		}
	}
}
