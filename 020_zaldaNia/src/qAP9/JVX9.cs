/*
 * Lengthens edges that are too short by adding extra space to the gaps between grid lines and then
 * moving the nodes to match. The entry method keeps only edges that are more than 0.001 shorter
 * than desired. It gives each node a grid cell and orders the edges with the span comparer. Each
 * edge then adds per-gap charges to xCharges and yCharges, and these are turned into running sums
 * to move and resize the grid lines and place every node. The graph field and both charge arrays
 * are shared state set here, so the other methods only work after this method has started. Because
 * GetStretchedVector reads the charges left by earlier edges, the order in which edges are
 * processed changes the result.
 */
namespace qAP9
{
	using System;

	using zaldaNia.Algorithms;
	using zaldaNia.Algorithms.Util;

	/// <summary>
	/// Widens the rows and columns of a grid so that edges that are shorter than desired reach their
	/// desired lengths.
	/// </summary>
	internal sealed class JVX9
	{
		/// <summary>
		/// Stretches the grid of the input graph and moves the nodes accordingly.
		/// </summary>
		/// <param name="graph">the graph to process</param>
		/// <param name="desiredLengths">the desired length of each edge</param>
		internal void a(LqyC graph, IDataProvider desiredLengths)
		{
			TlzK topology = TlzK.qlzC(graph);
			IDataProvider assignedCells = graph.ijb7(TlzK.slza);
			// The field must be set before CollectEdges, because CollectEdges and GetLength read
			// this.graph.
			this.graph = graph;

			lqaY edges = this.CollectEdges(desiredLengths);
			// When no edge is short, the method returns before the charge arrays are created, so
			// the grid and nodes stay unchanged.
			if (edges.a() == 0)
			{
				return;
			}

			IDataProvider nodeCells = this.AssignCells(topology, assignedCells);

			// Edges are ordered by GetSpan, the sum of their column and row index distances, so
			// later edges see the charges added by earlier ones.
			edges.a(new EdgeSpanComparer(this, nodeCells));

			// Each array has one slot per gap between consecutive grid entries, which is one fewer
			// than the entry count; slot i is the extra length between entry i and entry i+1.
			xCharges = new double[topology.DYFa().Count - 1];
			yCharges = new double[topology.eYFs().Count - 1];

			for (int i0 = 0; i0 < edges.a(); i0++)
			{
				zaldaNia.Algorithms.Edge e = (zaldaNia.Algorithms.Edge) edges.b(i0);
				this.StretchEdge(e, nodeCells, desiredLengths);
			}
			this.ApplyCharges(topology, nodeCells);
		}

		private lqaY CollectEdges(IDataProvider desiredLengths)
		{
			lqaY edges = new lqaY();
			fqJR edgeNc = this.graph.Cjbp();
			while (edgeNc.vj5N())
			{
				zaldaNia.Algorithms.Edge edge = edgeNc.SjnK;
				// The 0.001 tolerance keeps edges that are already close enough from being
				// stretched because of rounding.
				if (desiredLengths.GetDouble(edge) > GetLength(edge) + 0.001)
				{
					edges.a(edge);
				}
				edgeNc.fj57();
			}
			return edges;
		}

		private IDataProvider AssignCells(TlzK topology, IDataProvider assignedCells)
		{
			NqCc nodeCells = uhOT.WhOe(new object[this.graph.yAmf()]);

			qqOh columns = topology.eYFs();
			qqOh rows = topology.DYFa();

			/*
			 * nodes that already have a cell keep it, all other nodes get the cell
			 * in which their position lies
			 */
			gqJh nc = this.graph.Vjbm();
			while (nc.vj5N())
			{
				rAp6 v = nc.qjnJ;
				ihHA nodeInfo = (ihHA) assignedCells.Get(v);
				if (nodeInfo != null)
				{
					nodeCells.Set(v, nodeInfo);
					nc.fj57();
					continue;
				}
				fhpl nodePos = this.graph.JjK9(v);

				int columnIndex = -1;
				int rowIndex = -1;
				WVYw cNc = columns.Cursor();
				while (cNc.vj5N())
				{
					zhHu column = (zhHu) cNc.sj55;
					double columnY = column.IYFi();
					double columnHeight = column.aYTj();

					// The test reduces to Y < columnY + columnHeight, so the first column ending
					// past the node wins. For columns at 0 and 10, each 10 high, a node at Y 15
					// gets the second column, and a node above the first column gets the first.
					if (nodePos.Y < columnY || (nodePos.Y >= columnY && nodePos.Y < columnY + columnHeight))
					{
						columnIndex = column.jjg4();
						break;
					}
					cNc.fj57();
				}

				WVYw rNc = rows.Cursor();
				while (rNc.vj5N())
				{
					alzP row = (alzP) rNc.sj55;
					double rowX = row.IYFi();
					double rowWidth = row.wYFT();
					if (nodePos.X < rowX || (nodePos.X >= rowX && nodePos.X < rowX + rowWidth))
					{
						rowIndex = row.jjg4();
						break;
					}
					rNc.fj57();
				}

				// A node lying past every column or row falls back to the last one.
				if (columnIndex == -1)
				{
					columnIndex = columns.Count - 1;
				}
				if (rowIndex == -1)
				{
					rowIndex = rows.Count - 1;
				}

				nodeCells.Set(v, topology.WYFD(columnIndex, rowIndex));
				nc.fj57();
			}
			return nodeCells;
		}


		private void StretchEdge(zaldaNia.Algorithms.Edge edge, IDataProvider nodeCells, IDataProvider desiredLengths)
		{
			double desiredLength = desiredLengths.GetDouble(edge);
			int sourceIndex = ((ihHA) nodeCells.Get(edge.Source)).gYF4.jjg4();
			int targetIndex = ((ihHA) nodeCells.Get(edge.Target)).gYF4.jjg4();
			int minX = Math.Min(sourceIndex, targetIndex);
			int maxX = Math.Max(sourceIndex, targetIndex);
			int sourceIndexY = ((ihHA) nodeCells.Get(edge.Source)).Bj5G.jjg4();
			int targetIndexY = ((ihHA) nodeCells.Get(edge.Target)).Bj5G.jjg4();
			int minY = Math.Min(sourceIndexY, targetIndexY);
			int maxY = Math.Max(sourceIndexY, targetIndexY);

			nhpx edgeDirSum = this.GetStretchedVector(edge, minY, maxY, minX, maxX);
			// GetStretchedVector already includes earlier charges, so a ratio of 1 or more means
			// earlier edges have stretched this one enough.
			double lenRatio = edgeDirSum.bjxM()/desiredLength;

			if (lenRatio < 1)
			{
				// the edge is shorter than desired
				if (minY != maxY && minX != maxX)
				{
					// Both components are saved so that the change from the EjfS call, with factor
					// 1/lenRatio plus 0.001, can be measured separately in x and y.
					double edgeDirSumX = edgeDirSum.X;
					double edgeDirSumY = edgeDirSum.Y;

					edgeDirSum.EjfS(1.0/lenRatio + 0.001);
					double dx = Math.Abs(edgeDirSumX - edgeDirSum.X);
					double dy = Math.Abs(edgeDirSumY - edgeDirSum.Y);
					// spread the missing length over the spanned rows and columns
					double chargeForX = dx / (maxX - minX);
					double chargeForY = dy / (maxY - minY);

					for (int i = minX; i < maxX; i++)
					{
						xCharges[i] += chargeForX;
					}
					for (int i = minY; i < maxY; i++)
					{
						yCharges[i] += chargeForY;
					}
				}
				else if (minY != maxY)
				{
					// With only one axis spanned, Charge computes the growth needed on that axis
					// alone.
					Charge(edgeDirSum, desiredLength, minY, maxY, false);
				}
				else if (minX != maxX)
				{
					Charge(edgeDirSum, desiredLength, minX, maxX, true);
				}
			}
		}

		private void Charge(nhpx dirSum, double length, int lower, int upper, bool horizontal)
		{
			if (horizontal)
			{
				// The missing length keeps the other component fixed. With length 10, Y 6, X 2 and
				// two gaps, sqrt(100-36)=8, and 8-2=6 gives 3 per gap.
				double xVal = (Math.Sqrt(length*length - dirSum.Y*dirSum.Y) - dirSum.X)/(upper - lower);
				for (int i = lower; i < upper; i++)
				{
					xCharges[i] += xVal;
				}
				return;
			}
			double yVal = (Math.Sqrt(length*length - dirSum.X*dirSum.X) - dirSum.Y)/(upper - lower);
			for (int i = lower; i < upper; i++)
			{
				yCharges[i] += yVal;
			}
		}

		private nhpx GetStretchedVector(zaldaNia.Algorithms.Edge edge, int minY, int maxY, int minX, int maxX)
		{
			fhpl sourcePos = this.graph.ajbS(edge);
			fhpl targetPos = this.graph.wjaN(edge);

			double x = Math.Abs(targetPos.X - sourcePos.X);
			double y = Math.Abs(targetPos.Y - sourcePos.Y);

			// Only the gaps between the two endpoint cells count toward this edge.
			for (int i = minX; i < maxX; i++)
			{
				x += xCharges[i];
			}
			for (int i = minY; i < maxY; i++)
			{
				y += yCharges[i];
			}
			return new nhpx(x, y);
		}

		private int GetSpan(zaldaNia.Algorithms.Edge edge, IDataProvider nodeCells)
		{
			return this.GetXSpan(edge, nodeCells) + this.GetYSpan(edge, nodeCells);
		}

		private int GetXSpan(zaldaNia.Algorithms.Edge edge, IDataProvider nodeCells)
		{
			ihHA targetInfo = (ihHA) nodeCells.Get(edge.Target);
			ihHA sourceInfo = (ihHA) nodeCells.Get(edge.Source);
			return Math.Abs(sourceInfo.gYF4.jjg4() - targetInfo.gYF4.jjg4());
		}

		private int GetYSpan(zaldaNia.Algorithms.Edge edge, IDataProvider nodeCells)
		{
			ihHA targetInfo = (ihHA) nodeCells.Get(edge.Target);
			ihHA sourceInfo = (ihHA) nodeCells.Get(edge.Source);
			return Math.Abs(sourceInfo.Bj5G.jjg4() - targetInfo.Bj5G.jjg4());
		}

		private double GetLength(zaldaNia.Algorithms.Edge edge)
		{
			return fhpl.Distance(this.graph.ajbS(edge), this.graph.wjaN(edge));
		}

		private void ApplyCharges(TlzK topology, IDataProvider nodeCells)
		{
			// After this call, each slot holds the total charge of that gap and all gaps before
			// it.
			AccumulateCharges();
			qqOh columns = topology.eYFs();

			/*
			 * move and resize the grid lines by the accumulated charges, then
			 * move each node by the charges of the lines before its cell
			 */
			double charge = 0.0;

			WVYw cNc = columns.Cursor();
			while (cNc.vj5N())
			{
				zhHu column = (zhHu) cNc.sj55;
				// Each line moves by the running total of the gaps before it. Its size grows by
				// the difference of two running totals, which is its own gap's charge.
				column.LYFM(column.IYFi() + charge);
				// The last entry has no gap slot, so it is moved but not resized.
				if (column.jjg4() == yCharges.Length)
				{
					//last column
					break;
				}
				double columnCharge = yCharges[column.jjg4()];
				column.SYTY(column.aYTj() + columnCharge - charge);
				charge = columnCharge;
				cNc.fj57();
			}

			qqOh rows = topology.DYFa();
			charge = 0.0;
			WVYw rNc = rows.Cursor();
			while (rNc.vj5N())
			{
				alzP row = (alzP) rNc.sj55;
				row.LYFM(row.IYFi() + charge);
				if (row.jjg4() == xCharges.Length)
				{
					//last row
					break;
				}
				double rowCharge = xCharges[row.jjg4()];
				row.aYF0(row.wYFT() + rowCharge - charge);
				charge = rowCharge;
				rNc.fj57();
			}

			gqJh nc = this.graph.Vjbm();
			while (nc.vj5N())
			{
				PlaceNode(nc.qjnJ, nodeCells);
				nc.fj57();
			}
		}

		private void AccumulateCharges()
		{
			// Running sums: [1,2,3] becomes [1,3,6].
			for (int i = 1; i < yCharges.Length; i++)
			{
				yCharges[i] += yCharges[i - 1];
			}
			for (int i = 1; i < xCharges.Length; i++)
			{
				xCharges[i] += xCharges[i - 1];
			}
		}

		private void PlaceNode(rAp6 node, IDataProvider nodeCells)
		{
			ihHA nodeInfo = (ihHA) nodeCells.Get(node);
			int xOrder = nodeInfo.gYF4.jjg4();
			int yOrder = nodeInfo.Bj5G.jjg4();
			// A node's coordinate is the running total of the gaps before its cell, and cell index
			// 0 gives 0.
			double x = xOrder == 0
				? 0.0
				: this.xCharges[xOrder - 1];
			double y = yOrder == 0
				? 0.0
				: this.yCharges[yOrder - 1];
			this.graph.MjaF(node, x, y);
		}

		private double[] xCharges;
		private double[] yCharges;
		private LqyC graph;

		/// <summary>
		/// Both arguments are cast to Edge, so the comparer only works on the edge list built by
		/// CollectEdges.
		/// </summary>
		private sealed class EdgeSpanComparer : System.Collections.Generic.IComparer<Object>
		{
			public EdgeSpanComparer(JVX9 router, IDataProvider nodeCells)
			{
				this.nodeCells = nodeCells;
				this.router = router;
			}

			public int Compare(Object first, Object second)
			{
				return aA0I.a(
					this.router.GetSpan((zaldaNia.Algorithms.Edge) first, nodeCells),
					this.router.GetSpan((zaldaNia.Algorithms.Edge) second, nodeCells));
			}

			private readonly IDataProvider nodeCells;
			private readonly JVX9 router;
		}
	}
}
