/*
 * Builds a grid of row and column line nodes over a graph and places nodes within its cells for an
 * orthogonal layout. The static factory a creates the helper and adds SVJ4+1 row-line and tVJS+1
 * column-line nodes to the graph. The instance method a then runs four steps in order: it fills
 * each cell with its layout nodes, adds edges that tie a cell's nodes with zero EApx() to others
 * in that cell, sets line coordinates from cell sizes and fixed nodes, and scatters movable nodes
 * randomly inside their cells. d passes the added nodes and edges to the graph's ejbq and kjbl
 * calls. UVKA and FVKF expose one node, or a group of nodes, as a rectangle.
 */
using System;
using DldW;
using OVKq;
using zaldaNia.Layout;
using zaldaNia.Algorithms;

namespace qAP9 {
	/// <summary>
	/// Helper class for the ORTHOGONAL layout.
	/// 
	/// It takes a graph and an initial grid of NxM nodes and finds a better
	/// grid assignment by balancing the nodes in this grid and the bends along
	/// the edges.
	///</summary>
	internal class hVJs
	{
		/// <summary>
		/// Column line nodes; column i lies between the lines a(i) and a(i + 1), so there is one
		/// more line than there are columns.
		/// </summary>
		private rAp6[] columnNodes;
		/// <summary>
		/// Row line nodes; row i lies between the lines b(i) and b(i + 1).
		/// </summary>
		private rAp6[] rowNodes;
		private TlzK partitionGrid;
		/// <summary>
		/// Holds each graph node's cell id, from the graph key TlzK.slza; nodes with no entry are
		/// left out of every cell.
		/// </summary>
		private IDataProvider cellIdMap;
		private readonly LqyC graph;
		/// <summary>
		/// Holds every line node created in Initialize.
		/// </summary>
		internal Iqap YVJw;
		/// <summary>
		/// LVJZ[row][column] lists the layout nodes of that cell; each call of a rebuilds it.
		/// </summary>
		internal lqaY[][] LVJZ;
		/// <summary>
		/// Indexed by a graph node's mApJ(), so it must also cover the line nodes read by a(int)
		/// and b(int).
		/// </summary>
		private DldW.glxw[] layoutNodes;
		/// <summary>
		/// Number of columns; SVJ4 below is the number of rows.
		/// </summary>
		internal int tVJS;
		internal int SVJ4;
		/// <summary>
		/// Edges created by ConnectCellNodes, kept so that d can pass them on for removal.
		/// </summary>
		private readonly Phhn addedEdges;
		internal zhHu[] eVJz;
		internal alzP[] nVKH;

		internal static hVJs a(LqyC graph)
		{
			hVJs helper = new hVJs(graph);
			helper.Initialize();
			return helper;
		}

		private hVJs(LqyC graph)
		{
			YVJw = new Iqap();
			addedEdges = new Phhn();
			this.graph = graph;
		}

		private void Initialize()
		{
			// The grid and cell map must exist before the counts that size every array below.
			partitionGrid = TlzK.qlzC(graph);
			cellIdMap = graph.ijb7(TlzK.slza);
			tVJS = partitionGrid.DYFa().Count;
			SVJ4 = partitionGrid.eYFs().Count;
			columnNodes = new rAp6[tVJS + 1];
			rowNodes = new rAp6[SVJ4 + 1];
			// Indexed [row][column], matching LVJZ[row][column] everywhere else.
			LVJZ = (lqaY[][]) gqw7.a(typeof(lqaY), SVJ4, tVJS);
			eVJz = new zhHu[SVJ4];
			nVKH = new alzP[tVJS];
			for (int index = 0; index < SVJ4 + 1; index++)
			{
				rAp6 node = graph.tjbA();
				// Line nodes get Mjem(node, 0, 0); their coordinates are set later in
				// ComputeGridLines.
				graph.Mjem(node, 0,0);
				YVJw.b(node);
				rowNodes[index] = node;
			}

			for (int index = 0; index < tVJS + 1; index++)
			{
				rAp6 node = graph.tjbA();
				graph.Mjem(node, 0,0);
				YVJw.b(node);
				columnNodes[index] = node;
			}
		}

		/// <summary>
		/// For each cell, sums the width * height of its nodes and turns the sum into a side
		/// length. For example, nodes of 10x10 and 30x30 give sqrt(1000) * 2 ≈ 63.2.
		/// </summary>
		private double[][] ComputeCellSizes(klQi excluded)
		{
			double[][] sizes = (double[][]) gqw7.a(typeof(double), SVJ4, tVJS);
			for (gqJh cursor = graph.Vjbm(); cursor.vj5N(); cursor.fj57())
			{
				rAp6 node = cursor.qjnJ;
				if (layoutNodes[node.mApJ()].LlgY)
				{
					continue;
				}

				ihHA cellId = (ihHA)cellIdMap.Get(node);
				if (cellId == null)
				{
					continue;
				}

				glxw layoutNode = layoutNodes[node.mApJ()];
				// Writes the node's row and column before the excluded test, so excluded nodes
				// still get cell indices but add no area.
				layoutNode.FlgU.BVxl = (int)cellId.Bj5G.jjg4();
				layoutNode.FlgU.OVxh = (int)cellId.gYF4.jjg4();
				if (excluded != null && excluded.gYU8(layoutNode.ylxZ))
				{
					continue;
				}

				sizes[layoutNode.FlgU.BVxl][layoutNode.FlgU.OVxh] += layoutNode.flgq * layoutNode.mlgl;
			}

			for (int row = 0; row < SVJ4; row++)
			{
				for (int column = 0; column < tVJS; column++)
				{
					sizes[row][column] = System.Math.Sqrt(sizes[row][column]) * 2;
				}
			}

			return sizes;
		}

		/// <summary>
		/// splits the grid into dynamically changing row and column coordinates 
		/// to "yield" space for edge bends and to compute new grid assignments 
		/// for the nodes. </summary>
		internal virtual void a(glxw[] nodes,
			hqDO random,
			klQi excluded)
		{
			layoutNodes = nodes;
			int rowIndex = 0;
			for (WVYw rowCursor = partitionGrid.eYFs().Cursor(); rowCursor.vj5N(); rowCursor.fj57())
			{
				eVJz[rowIndex] = (zhHu) rowCursor.sj55;
				rowIndex++;
			}

			int columnIndex = 0;
			for (WVYw columnCursor = partitionGrid.DYFa().Cursor(); columnCursor.vj5N(); columnCursor.fj57())
			{
				nVKH[columnIndex] = (alzP) columnCursor.sj55;
				columnIndex++;
			}

			// Cells must be fresh and empty before AssignNodesToCells fills them.
			for (int row = 0; row < SVJ4; row++)
			{
				for (int column = 0; column < tVJS; column++)
				{
					LVJZ[row][column] = new lqaY();
				}
			}

			// The order matters: ComputeGridLines reads the filled cells through GetExtent, and
			// PlaceNodes needs the line coordinates it sets.
			AssignNodesToCells();
			ConnectCellNodes();
			ComputeGridLines(excluded);
			PlaceNodes(random);
		}

		/// <summary>
		/// Each row is as tall as its largest cell size or its three row spacings, whichever is
		/// bigger; columns are sized the same way. Lines are then placed cumulatively but pulled
		/// toward the fixed nodes of the next row or column.
		/// </summary>
		void ComputeGridLines(klQi excluded)
		{
			double[][] cellSizes = ComputeCellSizes(excluded);
			double[] rowHeights = new double[SVJ4];
			double[] columnWidths = new double[tVJS];
			for (int row = 0; row < SVJ4; row++)
			{
				zhHu rowInfo = eVJz[row];
				double rowSpace = rowInfo.JYTH() + rowInfo.HYTq() + rowInfo.jYTR();
				for (int column = 0; column < tVJS; column++)
				{
					alzP columnInfo = nVKH[column];
					double width = System.Math.Max(cellSizes[row][column], columnInfo.IYFu() + columnInfo.sYF1() + columnInfo.IYF9());
					double height = System.Math.Max(cellSizes[row][column], rowSpace);
					rowHeights[row] = System.Math.Max(height, rowHeights[row]);
					columnWidths[column] = System.Math.Max(width, columnWidths[column]);
				}
			}

			// y starts at MaxValue so the first fixed extent sets it. Example: heights [40, 60],
			// row 0 fixed at 10..30, row 1 empty: the lines fall at 10, 50 and 110.
			double y = double.MaxValue;
			double lastMax = double.MinValue;
			for (int r = 0; r < SVJ4 + 1; r++)
			{
				glxw rowNode = this.b(r);
				rowNode.FlgU.BVxl = r;
				if (r > 0)
				{
					y += rowHeights[r - 1];
				}

				double[] extent = null;
				if (r < SVJ4)
				{
					extent = this.GetExtent(r, true);
					y = System.Math.Min(extent[0], y);
				}

				// No line may sit above the bottom of a fixed node in an earlier row.
				y = System.Math.Max(y, lastMax);
				// MaxValue is still left when no fixed node has been seen yet, so the grid starts
				// at 0.
				if (y == double.MaxValue)
				{
					y = 0;
				}

				rowNode.SlgA = y;
				if (extent != null && extent[1] > lastMax)
				{
					lastMax = extent[1];
				}
			}

			// The same steps run for columns, using x, widths and node widths.
			double x = double.MaxValue;
			lastMax = double.MinValue;
			for (int t = 0; t < tVJS + 1; t++)
			{
				glxw columnNode = this.a(t);
				columnNode.FlgU.OVxh = t;
				if (t > 0)
				{
					x += columnWidths[t - 1];
				}

				double[] extent = null;
				if (t < tVJS)
				{
					extent = this.GetExtent(t, false);
					x = System.Math.Min(extent[0], x);
				}

				x = System.Math.Max(x, lastMax);
				if (x == double.MaxValue)
				{
					x = 0;
				}

				columnNode.flgH = x;
				if (extent != null && extent[1] > lastMax)
				{
					lastMax = extent[1];
				}
			}
		}

		/// <summary>
		/// Returns the {min, max} span of the fixed nodes in a row (vertical) or column
		/// (horizontal), treating SlgA and flgH as centres. An empty row or column gives {MaxValue,
		/// MinValue}.
		/// </summary>
		private double[] GetExtent(int index,
			bool isRow)
		{
			double min = double.MaxValue;
			double max = double.MinValue;
			if (isRow)
			{
				for (int column = 0; column < LVJZ[index].Length; column++)
				{
					lqaY cell = LVJZ[index][column];
					for (int n = 0; n < cell.a(); n++)
					{
						glxw node = (glxw) cell.b(n);
						if (!node.FlgU.hVxR)
						{
							min = System.Math.Min(min, node.SlgA - node.mlgl * 0.5);
							max = System.Math.Max(max, node.SlgA + node.mlgl * 0.5);
						}
					}
				}
			}
			else
			{
				for (int row = 0; row < LVJZ.Length; row++)
				{
					lqaY cell = LVJZ[row][index];
					for (int n = 0; n < cell.a(); n++)
					{
						glxw node = (glxw) cell.b(n);
						if (!node.FlgU.hVxR)
						{
							min = System.Math.Min(min, node.flgH - node.flgq * 0.5);
							max = System.Math.Max(max, node.flgH + node.flgq * 0.5);
						}
					}
				}
			}

			return new double[2] {min,
				max};
		}

		private void AssignNodesToCells()
		{
			for (gqJh cursor = graph.Vjbm(); cursor.vj5N(); cursor.fj57())
			{
				rAp6 node = cursor.qjnJ;
				// Nodes flagged LlgY are skipped here and in ComputeCellSizes alike.
				if (layoutNodes[node.mApJ()].LlgY)
				{
					continue;
				}

				ihHA cellId = (ihHA)cellIdMap.Get(node);
				if (cellId == null)
				{
					continue;
				}

				glxw layoutNode = layoutNodes[node.mApJ()];
				layoutNode.FlgU.BVxl = (int)cellId.Bj5G.jjg4();
				layoutNode.FlgU.OVxh = (int)cellId.gYF4.jjg4();
				LVJZ[layoutNode.FlgU.BVxl][layoutNode.FlgU.OVxh].a(layoutNode);
			}
		}

		/// <summary>
		/// Only nodes whose FlgU.hVxR flag is set are moved; the rest keep the coordinates that
		/// shaped the grid lines.
		/// </summary>
		private void PlaceNodes(hqDO random)
		{
			for (int row = 0; row < SVJ4; row++)
			{
				for (int column = 0; column < tVJS; column++)
				{
					zhHu rowInfo = eVJz[row];
					alzP columnInfo = nVKH[column];
					glxw left = a(column);
					glxw right = a(column + 1);
					double freeWidth = right.flgH - left.flgH - columnInfo.IYF9();
					glxw top = b(row);
					glxw bottom = b(row + 1);
					double freeHeight = bottom.SlgA - top.SlgA - rowInfo.jYTR();
					lqaY cell = LVJZ[row][column];
					for (int n = 0; n < cell.a(); n++)
					{
						glxw node = (glxw) cell.b(n);
						if (!node.FlgU.hVxR)
						{
							continue;
						}

						// The position is the cell's left line plus sYF1 plus a random offset from
						// ejsh; Max keeps its bound at least 1 even when the free width is zero or
						// negative.
						node.flgH = left.flgH + columnInfo.sYF1() + random.ejsh(System.Math.Max(1, gqw7.a(freeWidth) + 1));
						node.SlgA = top.SlgA + rowInfo.HYTq() + random.ejsh(System.Math.Max(1, gqw7.a(freeHeight) + 1));
					}
				}
			}
		}

		/// <summary>
		/// In each non-empty cell, links every node whose EApx() is zero to a node with a nonzero
		/// EApx() in the same cell, using those in turn.
		/// </summary>
		private void ConnectCellNodes()
		{
			int row = 0;
			for (; row < SVJ4; row++)
			{
				for (int column = 0; column < tVJS; column++)
				{
					lqaY cell = LVJZ[row][column];
					if (cell.d())
					{
						continue;
					}

					lqaY unconnected = new lqaY();
					lqaY connected = new lqaY();
					for (int n = 0; n < cell.a(); n++)
					{
						glxw node = (glxw) cell.b(n);
						if (node.ylxZ.EApx() == 0)
						{
							unconnected.a(node.ylxZ);
						}
						else
						{
							connected.a(node.ylxZ);
						}
					}

					int first = 0;
					// With no nonzero node in the cell, the first zero node becomes the hub and is
					// not linked to itself.
					if (connected.d())
					{
						connected.a(unconnected.b(0));
						first = 1;
					}

					for (int k = first; k < unconnected.a(); k++)
					{
						// The modulo cycles through the hubs. With hubs [A, B] and zero nodes [u0,
						// u1, u2], the edges are A-u0, B-u1 and A-u2.
						zaldaNia.Algorithms.Edge edge = graph.fjbV((rAp6) connected.b(k % connected.a()), (rAp6) unconnected.b(k));
						addedEdges.Add(edge);
					}
				}
			}
		}

		/// <summary>
		/// Layout node of column line index, valid for 0..tVJS.
		/// </summary>
		internal virtual glxw a(int index)
		{
			rAp6 node = columnNodes[index];
			return layoutNodes[node.mApJ()];
		}

		/// <summary>
		/// Layout node of row line index, valid for 0..SVJ4.
		/// </summary>
		internal virtual glxw b(int index)
		{
			rAp6 node = rowNodes[index];
			return layoutNodes[node.mApJ()];
		}

		/// <summary>
		/// Passes every row line node, then every added edge, then every column line node to the
		/// graph.
		/// </summary>
		internal virtual void d()
		{
			for (int index = 0; index < rowNodes.Length; index++)
			{
				graph.ejbq(rowNodes[index]);
			}

			for (fqJR cursor = addedEdges.thhs();
				cursor.vj5N();
				cursor.fj57())
			{
				graph.kjbl(cursor.SjnK);
			}

			for (int index = 0; index < columnNodes.Length; index++)
			{
				graph.ejbq(columnNodes[index]);
			}
		}

		/// <summary>
		/// Presents one layout node as a rectangle centred on (flgH, SlgA) with size flgq by mlgl;
		/// setting the bounds moves only the centre.
		/// </summary>
		internal class UVKA : qVKm
		{
			private readonly glxw node;

			internal UVKA(int id,
				glxw node) : base(id)
			{
				this.node = node;
			}

			[System.Runtime.CompilerServices.SpecialName]
			public override object iz()
			{
				return node;
			}

			public override vAxE Hj2B()
			{
				return new vAxE(node.flgH - node.flgq / 2, node.SlgA - node.mlgl / 2, node.flgq, node.mlgl);
			}

			public override void ej2E(vAxE bounds)
			{
				// Turns the new rectangle back into a centre point; for example, x 20 and width 10
				// give flgH 25.
				node.flgH = bounds.BAxN + bounds.EhmX / 2;
				node.SlgA = bounds.cAx7 + bounds.rhmJ / 2;
			}

			public override double Dj2b()
			{
				return 0;
			}

			public override double Uj2i()
			{
				return 0;
			}

			public override double aj2M()
			{
				return 0;
			}

			public override double Xj2N()
			{
				return 0;
			}
		}

		/// <summary>
		/// Groups layout nodes under one bounding box; moving the box shifts every member, plus the
		/// nodes attached to members, by the same amount.
		/// </summary>
		internal class FVKF : bVKB
		{
			private readonly lqaY members;
			private readonly DldW.Tlxt offset;
			private readonly klQi attachedNodes;
			private readonly glxw[] layoutNodes;

			internal FVKF(int first,
				int second,
				DldW.Tlxt offset,
				klQi attachedNodes,
				glxw[] layoutNodes) : base(first,
				second)
			{
				members = new lqaY();
				this.offset = offset;
				this.attachedNodes = attachedNodes;
				this.layoutNodes = layoutNodes;
			}

			[System.Runtime.CompilerServices.SpecialName]
			public override object iz()
			{
				return layoutNodes;
			}

			[System.Runtime.CompilerServices.SpecialName]
			public override bool i0()
			{
				return members.d();
			}

			internal virtual void a(glxw node)
			{
				members.a(node);
			}

			public override vAxE Hj2B()
			{
				return GetBounds(members);
			}

			/// <summary>
			/// Shifts every member by the distance between the old and new box centres, keeping
			/// their layout. The offset grows by that shift once per moved node: dx 5 with three
			/// members and one attached node adds 20 to klxL.
			/// </summary>
			public override void ej2E(vAxE bounds)
			{
				base.ej2E(bounds);
				vAxE oldBounds = GetBounds(members);
				double oldCenterX = oldBounds.BAxN + oldBounds.EhmX / 2;
				double oldCenterY = oldBounds.cAx7 + oldBounds.rhmJ / 2;
				double dx = bounds.BAxN + bounds.EhmX / 2 - oldCenterX;
				double dy = bounds.cAx7 + bounds.rhmJ / 2 - oldCenterY;
				offset.klxL += dx * members.a();
				offset.Tlxn += dy * members.a();
				for (int k = 0; k < members.a(); k++)
				{
					glxw member = (glxw) members.b(k);
					member.flgH += dx;
					member.SlgA += dy;
					if (attachedNodes == null || !attachedNodes.vYUD(member.ylxZ))
					{
						continue;
					}

					// Nodes that attachedNodes lists under this member move with it and add their
					// own shift to the offset.
					for (gqJh cursor = attachedNodes.wYUa(member.ylxZ).iqsw();
						cursor.vj5N();
						cursor.fj57())
					{
						rAp6 attached = cursor.qjnJ;
						layoutNodes[attached.mApJ()].flgH += dx;
						layoutNodes[attached.mApJ()].SlgA += dy;
						offset.klxL += dx;
						offset.Tlxn += dy;
					}
				}
			}

			public override double Dj2b()
			{
				return 0;
			}

			public override double Uj2i()
			{
				return 0;
			}

			public override double aj2M()
			{
				return 0;
			}

			public override double Xj2N()
			{
				return 0;
			}

			/// <summary>
			/// Returns the union of the nodes' rectangles, each centred on (flgH, SlgA).
			/// </summary>
			private vAxE GetBounds(lqaY nodes)
			{
				double minX = double.MaxValue;
				double maxX = double.MinValue;
				double minY = double.MaxValue;
				double maxY = double.MinValue;
				for (int k = 0; k < nodes.a(); k++)
				{
					glxw node = (glxw) nodes.b(k);
					minX = System.Math.Min(node.flgH - node.flgq / 2, minX);
					maxX = System.Math.Max(node.flgH + node.flgq / 2, maxX);
					minY = System.Math.Min(node.SlgA - node.mlgl / 2, minY);
					maxY = System.Math.Max(node.SlgA + node.mlgl / 2, maxY);
				}

				double width = maxX - minX;
				double height = maxY - minY;
				return new vAxE(minX, minY, width, height);
			}
		}

	}
}
