/*
 * Lays out a table-shaped graph. Each layout node is copied into a grid graph at its row and
 * column, and the row and column chains are padded with dummy nodes at their crossings and with a
 * border ring, so that the faces of the grid become cells indexed by row and column. b(graph,
 * info) builds that grid, traces the existing bend points of every layout edge through the cells
 * into a cell route, and counts how many routes pass between neighbouring cells in a placement
 * graph with one node per cell and one per layout node. a(int) and b(int) turn those counts into
 * band sizes. f() then places the cells on row and column lines and rewrites each edge path from
 * its route, adding points at the ports. Nearly all state lives in fields filled by b, so the size
 * queries and f need b to have run first.
 */
namespace qAP9
{
	/// <summary>
	/// Computes the layout of a table. The nodes are placed on a grid given by
	/// a row and a column ordering of the node lists, and the edges are routed
	/// through the cells of that grid, starting from the edge bends of the
	/// previous layout.
	/// </summary>
	internal class LAPv
	{
		/// <summary>
		/// Key under which the map of grid edge directions is stored on the grid graph.
		/// CreateGridNodes marks row-chain edges true and column-chain edges false, and
		/// PlaceEdgeBends and AddBorderNodes read the map back from the graph.
		/// </summary>
		private static readonly string EdgeDirectionsKey = "EDGE_DIRECTIONS";

		/// <summary>
		/// marks the dummy nodes of the grid graph
		/// </summary>
		private bool[] isDummy;

		/// <summary>
		/// maps layout graph nodes to grid graph nodes
		/// </summary>
		private NqCc gridNodeOf;

		/// <summary>
		/// maps grid graph nodes to layout graph nodes
		/// </summary>
		private NqCc layoutNodeOf;

		/// <summary>
		/// grid graph
		/// </summary>
		private LqyC gridGraph;

		/// <summary>
		/// layout graph
		/// </summary>
		private LqyC layoutGraph;

		/// <summary>
		/// faces of the grid graph
		/// </summary>
		private yhja faces;

		/// <summary>
		/// maps faces of the grid graph to their cells
		/// </summary>
		private Vqa3 cellOfFace;

		/// <summary>
		/// Every cell in creation order. ComputeCellCenters and AssignCellPositions walk this list
		/// rather than cellMatrix.
		/// </summary>
		private lqaY cells;

		/// <summary>
		/// maps layout graph edges to the cells they pass
		/// </summary>
		private XqXT routes;

		/// <summary>
		/// Row and column node lists from the last call of b; f reads them again to derive the line
		/// coordinates.
		/// </summary>
		private LAPv.OAPZ tableInfo;

		/// <summary>
		/// Cells indexed [row][column], with one more row and one more column than the table has.
		/// CreateCells fills it, and CreatePlacementGraph expects every slot to hold a cell.
		/// </summary>
		private LAPv.iAP4[][] cellMatrix;

		/// <summary>
		/// the row/column index of the grid graph nodes
		/// </summary>
		private int[] rowIndex;

		/// <summary>
		/// Matrix column of each grid node, indexed like rowIndex. Matrix column 0 and the last
		/// column hold border nodes.
		/// </summary>
		private int[] columnIndex;

		/// <summary>
		/// maps layout graph nodes to the corresponding nodes in the placement graph
		/// </summary>
		internal NqCc HAPX;

		/// <summary>
		/// marks placement graph edges between rows (0), between columns (1) and port connections (2)
		/// </summary>
		private sbyte[] segmentKind;

		/// <summary>
		/// Cell for each placement node index. Entries for the placement nodes that stand for
		/// layout nodes stay null.
		/// </summary>
		private LAPv.iAP4[] cellOfPlacementNode;

		/// <summary>
		/// For each cell row, the largest number of routes, bridges included, on any between-rows
		/// placement edge whose source cell is in that row; a(int) turns this into a size.
		/// </summary>
		private int[] rowCounts;

		/// <summary>
		/// Column counterpart of rowCounts, read by b(int).
		/// </summary>
		private int[] columnCounts;

		/// <summary>
		/// maps port connections in the placement graph to their bridges
		/// </summary>
		private XqXT bridges;

		/// <summary>
		/// maps placement graph nodes to layout graph nodes
		/// </summary>
		private NqCc layoutNodeOfPlacementNode;

		/// <summary>
		/// Gap between parallel routes in one band; each route after the first adds this much in
		/// a(int) and b(int).
		/// </summary>
		private double cellSpacing = 10;
		/// <summary>
		/// Margin added twice to every band size in a(int) and b(int).
		/// </summary>
		private double borderSpacing = 10;

		/// <summary>
		/// Placement edges that join a layout node to a cell, collected when they are created so f
		/// can adjust the path ends that leave each port.
		/// </summary>
		private Phhn connectionEdges;

		/// <summary>
		/// Gets the value of cell spacing
		/// </summary>
		/// <returns> cell spacing </returns>
	    [System.Runtime.CompilerServices.SpecialName]
		public virtual double e()
		{
			return cellSpacing;
		}

		/// <summary>
		/// Sets the value of cell spacing
		/// </summary>
		/// <param name="spacing"> new cell spacing </param>
	    [System.Runtime.CompilerServices.SpecialName]
		public virtual void a(double spacing)
		{
			cellSpacing = spacing;
		}

		/// <summary>
		/// Creates a new instance
		/// </summary>
		public LAPv()
		{
			// bridges is rebuilt in CreateBridges, while routes keeps one entry per layout edge
			// that is replaced whenever RouteEdges traces that edge again.
			routes = uhOT.ahOd();
			bridges = uhOT.ahOd();
		}

		/// <summary>
		/// Builds the grid for the given graph and table info and routes the
		/// edges through its cells.
		/// </summary>
		/// <param name="graph"> the graph to compute the layout for </param>
		/// <param name="info"> the table info </param>
		internal virtual void b(LqyC graph, LAPv.OAPZ info)
		{
			layoutGraph = graph;
			tableInfo = info;
			// Building the grid also fills rowIndex and columnIndex, which CreateCells needs to
			// index the faces.
			gridGraph = CreateGridGraph(graph, info);

			// Faces are taken only after ConnectGrid has replaced the chain edges with the final
			// lattice edges.
			faces = new yhja(gridGraph);
			CreateCells(info);

			// Routing needs the cells and faces. The centres are computed afterwards so that
			// CreatePlacementGraph can place the cell nodes at them.
			RouteEdges();
			ComputeCellCenters();

			// The placement graph must exist before CreateBridges, because FindPortEdge looks up
			// the port edges it created. The counts come last because they include the bridge
			// sets.
			LqyC placementGraph = CreatePlacementGraph();
			CreateBridges();
			ComputeSegmentCounts(placementGraph);
		}

		/// <summary>
		/// Size of the row band read from rowCounts[row + 1], so callers pass -1 up to the row
		/// count minus one. With the defaults, a count of 3 gives (3 - 1) * 10 + 2 * 10 = 40, and a
		/// count of 0 gives 10.
		/// </summary>
		internal virtual double a(int row)
		{
			return (rowCounts[row + 1] - 1) * cellSpacing + 2 * borderSpacing;
		}

		/// <summary>
		/// Same as a(int) for column bands, read from columnCounts[column + 1].
		/// </summary>
		internal virtual double b(int column)
		{
			return (columnCounts[column + 1] - 1) * cellSpacing + 2 * borderSpacing;
		}

		/// <summary>
		/// Creates grid copies of the layout nodes chained along rows and columns, places them in a
		/// matrix with a one-slot border, fills the gaps with dummy nodes positioned at chain
		/// crossings, adds border and corner nodes, and finally swaps the chain edges for plain
		/// lattice edges. isDummy has one slot per matrix position, for example (3 + 2) * (4 + 2) =
		/// 30 for 3 rows and 4 columns, which assumes each layout node occupies a single position.
		/// </summary>
		private LqyC CreateGridGraph(LqyC graph, LAPv.OAPZ info)
		{
			layoutGraph = graph;

			gridGraph = new vqgT();
			Cqsf[] rows = info.tAPS;
			Cqsf[] columns = info.kAPy;
			gridNodeOf = uhOT.chOk();
			layoutNodeOf = uhOT.chOk();
			isDummy = new bool[(rows.Length + 2) * (columns.Length + 2)];

			XqXT directions = uhOT.ahOd();

			int[][] indices = CreateGridNodes(info, layoutGraph, gridGraph, rows, columns, directions);
			int[] rowOf = indices[0];
			int[] columnOf = indices[1];

			rAp6[][] matrix = CreateNodeMatrix(gridGraph, rowOf, columnOf, info);

			// The direction map is stored on the grid, so later steps fetch it by key rather than
			// receiving it as a parameter.
			gridGraph.ujeh(EdgeDirectionsKey, directions);

			PlaceEdgeBends(layoutGraph, gridGraph, matrix, rowOf, columnOf);
			ConnectGrid(gridGraph, matrix);
			return gridGraph;
		}

		/// <summary>
		/// Copies every node listed in a row into the grid, in row order, records its row by grid
		/// node index, and chains consecutive copies with edges marked true. It then walks the
		/// column lists, resolves the same copies through gridNodeOf and chains them with edges
		/// marked false. A column may therefore list only nodes that some row lists. A node never
		/// listed in a column keeps column 0, the array default.
		/// </summary>
		private int[][] CreateGridNodes(LAPv.OAPZ info, LqyC graph, LqyC grid, Cqsf[] rows, Cqsf[] columns, XqXT directions)
		{
			// rowOf and columnOf are indexed by grid node index and sized by the layout node
			// count. Later code treats any grid node whose index is at or past this length as one
			// added after this step.
			int[] rowOf = new int[graph.qAm8()];
			int[] columnOf = new int[graph.qAm8()];

			for (int row = 0; row < info.tAPS.Length; row++)
			{
				Cqsf rowNodes = rows[row];
				rAp6 previous = null;
				gqJh cursor = rowNodes.iqsw();
				while (cursor.vj5N())
				{
					rAp6 node = cursor.qjnJ;
					rAp6 gridNode = grid.tjbA();
					rowOf[gridNode.mApJ()] = row;
					grid.Mjem(gridNode, 0.001, 0.001);
					grid.djKu(gridNode, graph.JjK9(node));
					if (previous != null)
					{
						zaldaNia.Algorithms.Edge edge = grid.fjbV(previous, gridNode);
						directions.SetBool(edge, true);
					}
					gridNodeOf.Set(node, gridNode);
					layoutNodeOf.Set(gridNode, node);
					previous = gridNode;
					cursor.fj57();
				}
			}
			for (int column = 0; column < columns.Length; column++)
			{
				Cqsf columnNodes = columns[column];
				rAp6 previous = null;
				gqJh cursor = columnNodes.iqsw();
				while (cursor.vj5N())
				{
					rAp6 node = cursor.qjnJ;
					rAp6 gridNode = (rAp6)gridNodeOf.Get(node);
					columnOf[gridNode.mApJ()] = column;
					if (previous != null)
					{
						zaldaNia.Algorithms.Edge edge = grid.fjbV(previous, gridNode);
						directions.SetBool(edge, false);
					}
					// Storing the pair again changes nothing, since gridNode was taken from
					// gridNodeOf.
					gridNodeOf.Set(node, gridNode);
					layoutNodeOf.Set(gridNode, node);
					previous = gridNode;
					cursor.fj57();
				}
			}
			return new int[][]{rowOf, columnOf};
		}

		/// <summary>
		/// Puts each grid node at matrix[row + 1][column + 1], which leaves row 0, column 0 and the
		/// last row and column for border nodes. A table of 2 rows and 3 columns gives a 4 × 5
		/// matrix, and the node in row 1, column 2 lands in matrix[2][3]. If two nodes share a row
		/// and a column, the one iterated later keeps the slot.
		/// </summary>
		private rAp6[][] CreateNodeMatrix(LqyC grid, int[] rowOf, int[] columnOf, LAPv.OAPZ info)
		{
			rAp6[][] matrix = (rAp6[][])gqw7.a(typeof(rAp6), info.tAPS.Length + 2, info.kAPy.Length + 2);
			gqJh cursor = grid.Vjbm();
			while (cursor.vj5N())
			{
				rAp6 node = cursor.qjnJ;
				int row = rowOf[node.mApJ()];
				int column = columnOf[node.mApJ()];

				matrix[row + 1][column + 1] = node;
				cursor.fj57();
			}
			return matrix;
		}

		/// <summary>
		/// Fills every inner matrix slot that lacks a layout node with a dummy, then adds the
		/// border ring. It then positions dummies: each crossing between chain edges is filed under
		/// its row edge, and the crossings of one row edge, sorted by x, go to consecutive dummies
		/// to the right of that edge's left end.
		/// </summary>
		private void PlaceEdgeBends(LqyC graph, LqyC grid, rAp6[][] matrix, int[] rowOf, int[] columnOf)
		{
			for (int row = 1; row < matrix.Length - 1; row++)
			{
				rAp6[] rowNodes = matrix[row];
				for (int column = 1; column < rowNodes.Length - 1; column++)
				{
					if (matrix[row][column] == null)
					{
						matrix[row][column] = grid.tjbA();
						grid.Mjem(matrix[row][column], 0.001, 0.001);
						isDummy[matrix[row][column].mApJ()] = true;
					}
				}
			}

			AddBorderNodes(grid, graph, matrix, rowOf, columnOf);

			IDataProvider directions = grid.ijb7(EdgeDirectionsKey);

			XqXT crossingsOf = uhOT.ahOd();

			VlAI.YlVB(grid);
			// Each entry is read as a pair of edges (Bj8O, ej8m) with its point in cj89[0].
			System.Collections.Generic.IList<AlHn> crossings = blAV.ulAq(grid, PlaneObjectTypes.Edge, new Phhn(grid.Cjbp()));

			for (int index = 0; index < crossings.Count; index++)
			{
				AlHn crossing = crossings[index];
				zaldaNia.Algorithms.Edge first = (zaldaNia.Algorithms.Edge)crossing.Bj8O;
				zaldaNia.Algorithms.Edge second = (zaldaNia.Algorithms.Edge)crossing.ej8m;

				zaldaNia.Algorithms.Edge horizontal = second;
				// The pair is filed under the first edge if it is marked as a row edge, otherwise
				// under the second.
				if (directions.GetBool(first))
				{
					horizontal = first;
				}

				lqaY list = (lqaY)crossingsOf.Get(horizontal);
				if (list == null)
				{
					list = new lqaY();
					crossingsOf.Set(horizontal, list);
				}
				list.a(crossing);
			}

			fqJR edges = grid.Cjbp();
			while (edges.vj5N())
			{
				zaldaNia.Algorithms.Edge edge = edges.SjnK;

				// Column edges are skipped; their crossings are reached through the row edges they
				// cross.
				if (!directions.GetBool(edge))
				{
					edges.fj57();
					continue;
				}

				lqaY edgeCrossings = (lqaY)crossingsOf.Get(edge);
				if (edgeCrossings == null)
				{
					edges.fj57();
					continue;
				}

				// Sorting by x makes crossing k belong to the k-th dummy after the left end.
				edgeCrossings.a(new LAPv.CrossingXComparer());

				rAp6 target = edge.Target;
				rAp6 source = edge.Source;

				int column;
				int row;
				// An index at or past rowOf.Length marks a border node. A right border target uses
				// the source's column, a left border source uses column -1 so the first dummy
				// lands in matrix column 1, and otherwise the smaller column of the two ends is
				// the left end. Example: an edge between columns 1 and 4 of row 2 with two
				// crossings fills matrix[3][3] and matrix[3][4].
				if (target.mApJ() >= rowOf.Length)
				{
					column = columnOf[source.mApJ()];
					row = rowOf[source.mApJ()];
				}
				else if (source.mApJ() >= rowOf.Length)
				{
					column = -1;
					row = rowOf[target.mApJ()];
				}
				else
				{
					column = System.Math.Min(columnOf[target.mApJ()], columnOf[source.mApJ()]);
					row = rowOf[target.mApJ()];
				}

				for (int k = 0; k < edgeCrossings.a(); k++)
				{
					// Point of the k-th crossing from the left.
					fhpl point = (fhpl)((AlHn)edgeCrossings.b(k)).cj89[0];
					rAp6 dummy = matrix[row + 1][column + k + 2];

					// The crossings must map onto empty slots between the two ends; when one would
					// land on a layout node's slot, the method stops with an exception instead of
					// moving that node.
					if (!isDummy[dummy.mApJ()])
					{
						throw new System.InvalidOperationException("Node should be a dummy node.");
					}
					grid.djKu(dummy, point);
				}
				edges.fj57();
			}
		}

		/// <summary>
		/// For each non-dummy grid node that lacks a chain edge on one side, adds a border node 10
		/// units beyond the matching side of the box from VlAI.qlVj. Left and right nodes keep the
		/// node's EjKF value and go into matrix column 0 or the last column. Top and bottom nodes
		/// keep its ajKU value and go into row 0 or the last row. Left and right border edges are
		/// marked as row edges, so PlaceEdgeBends treats them like row chain edges; top and bottom
		/// ones are not marked. Four corner nodes close the ring.
		/// </summary>
		private void AddBorderNodes(LqyC grid, LqyC graph, rAp6[][] matrix, int[] rowOf, int[] columnOf)
		{
			XqXT directions = (XqXT)grid.ijb7(EdgeDirectionsKey);
			DqDb bounds = VlAI.qlVj(graph, graph.Vjbm(), graph.Cjbp());

			rAp6[] nodes = grid.DAmL();
			for (int index = 0; index < nodes.Length; index++)
			{
				rAp6 node = nodes[index];
				if (isDummy[node.mApJ()])
				{
					continue;
				}
				// With the chains built by CreateGridNodes, the first node of each row chain has
				// no incoming row edge. The same holds for the last node on the right, and for
				// column ends above and below.
				if (HasNoHorizontalInEdge(node, directions))
				{
					// add node left
					double y = grid.EjKF(node);
					double x = bounds.Ajs6() - 10;
					rAp6 left = CreateDummyNode(grid, x, y);
					matrix[rowOf[node.mApJ()] + 1][0] = left;
					zaldaNia.Algorithms.Edge edge = grid.fjbV(left, node);
					directions.SetBool(edge, true);
					isDummy[left.mApJ()] = true;
				}
				if (HasNoHorizontalOutEdge(node, directions))
				{
					// add node right
					double y = grid.EjKF(node);
					double x = bounds.rjse() + 10;
					rAp6 right = CreateDummyNode(grid, x, y);
					int row = rowOf[node.mApJ()];
					matrix[row + 1][matrix[row].Length - 1] = right;
					zaldaNia.Algorithms.Edge edge = grid.fjbV(node, right);
					directions.SetBool(edge, true);
					isDummy[right.mApJ()] = true;
				}
				if (HasNoVerticalInEdge(node, directions))
				{
					// add node above
					double x = grid.ajKU(node);
					double y = bounds.ojsB() - 10;
					rAp6 above = CreateDummyNode(grid, x, y);
					matrix[0][columnOf[node.mApJ()] + 1] = above;
					grid.fjbV(above, node);
					isDummy[above.mApJ()] = true;
				}
				if (HasNoVerticalOutEdge(node, directions))
				{
					// add node below
					double x = grid.ajKU(node);
					double y = bounds.sjsb() + 10;
					rAp6 below = CreateDummyNode(grid, x, y);
					matrix[matrix.Length - 1][columnOf[node.mApJ()] + 1] = below;
					grid.fjbV(node, below);
					isDummy[below.mApJ()] = true;
				}
			}
			// add corner nodes
			int lastColumn = matrix[0].Length - 1;
			int lastRow = matrix.Length - 1;
			rAp6 corner = CreateDummyNode(grid, bounds.Ajs6() - 10, bounds.ojsB() - 10);
			matrix[0][0] = corner;
			isDummy[corner.mApJ()] = true;
			corner = CreateDummyNode(grid, bounds.rjse() + 10, bounds.ojsB() - 10);
			matrix[0][lastColumn] = corner;
			isDummy[corner.mApJ()] = true;
			corner = CreateDummyNode(grid, bounds.Ajs6() - 10, bounds.sjsb() + 10);
			matrix[lastRow][0] = corner;
			isDummy[corner.mApJ()] = true;
			corner = CreateDummyNode(grid, bounds.rjse() + 10, bounds.sjsb() + 10);
			matrix[lastRow][lastColumn] = corner;
			isDummy[corner.mApJ()] = true;
		}

		/// <summary>
		/// True when none of the node's incoming edges (mApB) is marked as a row edge.
		/// HasNoHorizontalOutEdge does the same with BApE, and the vertical variants look for an
		/// edge that is not marked. A node with no edges on that side passes every test.
		/// </summary>
		private bool HasNoHorizontalInEdge(rAp6 node, XqXT directions)
		{
			fqJR edges = node.mApB(null);

			while (edges.vj5N())
			{
				zaldaNia.Algorithms.Edge edge = edges.SjnK;

				if (directions.GetBool(edge))
				{
					return false;
				}
				edges.fj57();
			}

			return true;
		}

		private bool HasNoHorizontalOutEdge(rAp6 node, XqXT directions)
		{
			fqJR edges = node.BApE(null);
			while (edges.vj5N())
			{
				zaldaNia.Algorithms.Edge edge = edges.SjnK;
				if (directions.GetBool(edge))
				{
					return false;
				}
				edges.fj57();
			}
			return true;
		}

		private bool HasNoVerticalInEdge(rAp6 node, XqXT directions)
		{
			fqJR edges = node.mApB(null);

			while (edges.vj5N())
			{
				zaldaNia.Algorithms.Edge edge = edges.SjnK;

				if (!directions.GetBool(edge))
				{
					return false;
				}
				edges.fj57();
			}

			return true;
		}

		private bool HasNoVerticalOutEdge(rAp6 node, XqXT directions)
		{
			fqJR edges = node.BApE(null);

			while (edges.vj5N())
			{
				zaldaNia.Algorithms.Edge edge = edges.SjnK;

				if (!directions.GetBool(edge))
				{
					return false;
				}
				edges.fj57();
			}

			return true;
		}

		/// <summary>
		/// Border nodes get the same 0.001 size as the other grid nodes, at the given point.
		/// </summary>
		private rAp6 CreateDummyNode(LqyC grid, double x, double y)
		{
			rAp6 node = grid.tjbA();
			grid.Mjem(node, 0.001, 0.001);
			grid.djKu(node, x, y);
			return node;
		}

		/// <summary>
		/// Removes every edge, then links each matrix slot to the slot below and the slot to the
		/// right, turning the grid into a plain (R+2) × (C+2) lattice. Each node's matrix row and
		/// column is recorded in rowIndex and columnIndex. Every slot must hold a node by now; a
		/// null slot throws on node.mApJ().
		/// </summary>
		private void ConnectGrid(LqyC grid, rAp6[][] matrix)
		{
			while (grid.vAmy() > 0)
			{
				// remove all edges
				grid.kjbl(grid.uApV);
			}
			// Sized by the grid's node count after all dummies and border nodes exist.
			rowIndex = new int[grid.qAm8()];
			columnIndex = new int[grid.qAm8()];
			for (int row = 0; row < matrix.Length; row++)
			{
				rAp6[] rowNodes = matrix[row];
				for (int column = 0; column < rowNodes.Length; column++)
				{
					rAp6 node = matrix[row][column];
					rowIndex[node.mApJ()] = row;
					columnIndex[node.mApJ()] = column;
					if (row + 1 < matrix.Length)
					{
						grid.fjbV(matrix[row][column], matrix[row + 1][column]);
					}

					if (column + 1 < matrix[row].Length)
					{
						grid.fjbV(matrix[row][column], matrix[row][column + 1]);
					}
				}
			}
		}

		/// <summary>
		/// Turns each face of the grid graph, apart from the one held in faces.Rhj4, into a cell
		/// keyed by its darts in cellOfFace and placed in cellMatrix by GetCellIndex. cellMatrix
		/// has one row and one column fewer than the node matrix, which matches the squares between
		/// its lines.
		/// </summary>
		private void CreateCells(LAPv.OAPZ info)
		{
			cellOfFace = new Vqa3();
			cells = new lqaY();
			cellMatrix = (LAPv.iAP4[][])gqw7.a(typeof(LAPv.iAP4), info.tAPS.Length + 1, info.kAPy.Length + 1);
			IIterator faceCursor = mqf8.c<System.Collections.Generic.IList<Hhh9>>(faces.uhjy);
			while (faceCursor.HasNext())
			{
				System.Collections.Generic.IList<object> face = (System.Collections.Generic.IList<object>)faceCursor.Next();
				// The face stored as faces.Rhj4 is recognised by reference and gets no cell.
				if ((object)faces.Rhj4 == (object)face)
				{
					continue;
				}
				int[] index = GetCellIndex(face);

				LAPv.iAP4 cell = new LAPv.iAP4(this, face, index[0], index[1]);
				// Two faces with the same index would leave only the later one in cellMatrix,
				// while both stay in cells.
				cellMatrix[index[0]][index[1]] = cell;

				cellOfFace.a(face, (object)cell);
				cells.a(cell);
			}
		}

		/// <summary>
		/// A face's index is the smallest matrix row and column among its boundary nodes, that is,
		/// its top-left corner. The square between slots (1,2), (1,3), (2,2) and (2,3) becomes cell
		/// [1][2]. A face without darts returns int.MaxValue for both.
		/// </summary>
		private int[] GetCellIndex(System.Collections.Generic.IList<object> face)
		{

			int row = int.MaxValue;
			int column = int.MaxValue;
			for (int i = 0; i < face.Count; i++)
			{
				Hhh9 dart = (Hhh9)face[i];
				rAp6 source = dart.ohhF.Source;
				rAp6 target = dart.ohhF.Target;
				row = System.Math.Min(row, System.Math.Min(rowIndex[source.mApJ()], rowIndex[target.mApJ()]));
				column = System.Math.Min(column, System.Math.Min(columnIndex[source.mApJ()], columnIndex[target.mApJ()]));
			}
			return new int[]{row, column};
		}

		/// <summary>
		/// For each layout edge, takes the port edge at each end of its route and files the edge in
		/// that port's row-aligned or column-aligned set. A one-cell route is classified by whether
		/// both end nodes share a matrix row. For longer routes, if the second cell lies in another
		/// cell row the route leaves the first cell vertically and counts as column-aligned at the
		/// source; otherwise it counts as row-aligned. The target end is judged the same way from
		/// the second-to-last cell. Edges ending at the same node through the same cell share one
		/// CellBridges object.
		/// </summary>
		private void CreateBridges()
		{
			bridges = uhOT.ahOd();
			fqJR edges = layoutGraph.Cjbp();
			while (edges.vj5N())
			{
				zaldaNia.Algorithms.Edge edge = edges.SjnK;

				lqaY route = (lqaY)routes.Get(edge);
				// Both lookups assume the route holds at least one cell.
				LAPv.iAP4 first = (LAPv.iAP4)route.b(0);
				LAPv.iAP4 last = (LAPv.iAP4)route.b(route.a() - 1);

				zaldaNia.Algorithms.Edge sourceEdge = FindPortEdge(edge.Source, first);
				LAPv.CellBridges sourceBridges = (LAPv.CellBridges)bridges.Get(sourceEdge);
				if (sourceBridges == null)
				{
					sourceBridges = new LAPv.CellBridges();
					bridges.Set(sourceEdge, sourceBridges);
				}
				zaldaNia.Algorithms.Edge targetEdge = FindPortEdge(edge.Target, last);
				LAPv.CellBridges targetBridges = (LAPv.CellBridges)bridges.Get(targetEdge);
				if (targetBridges == null)
				{
					targetBridges = new LAPv.CellBridges();
					bridges.Set(targetEdge, targetBridges);
				}
				if (route.a() == 1)
				{
					rAp6 sourceNode = (rAp6)gridNodeOf.Get(edge.Source);
					rAp6 targetNode = (rAp6)gridNodeOf.Get(edge.Target);
					// rowIndex is the matrix row, so equality means both ends lie on the same row
					// line.
					if (rowIndex[sourceNode.mApJ()] == rowIndex[targetNode.mApJ()])
					{
						sourceBridges.RowAligned.Add(edge);
						targetBridges.RowAligned.Add(edge);
					}
					else
					{
						sourceBridges.ColumnAligned.Add(edge);
						targetBridges.ColumnAligned.Add(edge);
					}
				}
				else
				{
					if (((LAPv.iAP4)route.b(1)).iAjH != first.iAjH)
					{
						sourceBridges.ColumnAligned.Add(edge);
					}
					else
					{
						sourceBridges.RowAligned.Add(edge);
					}

					if (((LAPv.iAP4)route.b(route.a() - 2)).iAjH != last.iAjH)
					{
						targetBridges.ColumnAligned.Add(edge);
					}
					else
					{
						targetBridges.RowAligned.Add(edge);
					}
				}
				edges.fj57();
			}
		}

		/// <summary>
		/// Counts how many routes use each placement edge: the port edge at the source end, then
		/// the edge between each pair of consecutive route cells. For example, the route [c1, c2,
		/// c3] counts port(c1), c1–c2 and c2–c3. The target's port edge is not counted here.
		/// Consecutive cells must be neighbours in the cell lattice, or FindEdgeBetween throws.
		/// </summary>
		private void ComputeSegmentCounts(LqyC placementGraph)
		{
			// Indexed by placement edge index (nAyb), assumed below the edge count.
			int[] counts = new int[placementGraph.E];

			// count the routes passing each edge of the placement graph
			fqJR edges = layoutGraph.Cjbp();
			while (edges.vj5N())
			{
				zaldaNia.Algorithms.Edge edge = edges.SjnK;

				lqaY route = (lqaY)routes.Get(edge);

				LAPv.iAP4 previous = null;
				for (int i = 0; i < route.a(); i++)
				{
					LAPv.iAP4 cell = (LAPv.iAP4)route.b(i);
					zaldaNia.Algorithms.Edge segment;
					if (previous == null)
					{
						segment = FindPortEdge(edge.Source, cell);
					}
					else
					{
						segment = FindEdgeBetween(previous.zAjV, cell.zAjV);
					}
					counts[segment.nAyb()]++;
					previous = cell;
				}
				edges.fj57();
			}

			rowCounts = new int[cellMatrix.Length];
			columnCounts = new int[cellMatrix[0].Length];

			// compute the row and column sizes from the number of routes passing them
			ComputeRowAndColumnCounts(placementGraph, counts, rowCounts, columnCounts);
		}

		/// <summary>
		/// Returns the outgoing edge from the node's placement copy (HAPX) to the cell's placement
		/// node, and throws when CreatePlacementGraph made none.
		/// </summary>
		private zaldaNia.Algorithms.Edge FindPortEdge(rAp6 node, LAPv.iAP4 cell)
		{
			rAp6 placementNode = (rAp6)HAPX.Get(node);

			rAp6 cellNode = cell.zAjV;
			fqJR edges = placementNode.BApE(null);
			while (edges.vj5N())
			{
				zaldaNia.Algorithms.Edge edge = edges.SjnK;
				if (edge.Target == cellNode)
				{
					return edge;
				}
				edges.fj57();
			}
			throw new System.InvalidOperationException("Dual graph does not contain required connection");
		}

		/// <summary>
		/// Finds an edge at first whose other end, as given by jAye, is second; throws when the two
		/// cells are not joined.
		/// </summary>
		private zaldaNia.Algorithms.Edge FindEdgeBetween(rAp6 first, rAp6 second)
		{
			fqJR edges = first.QApv();
			while (edges.vj5N())
			{
				zaldaNia.Algorithms.Edge edge = edges.SjnK;
				if (edge.jAye(first) == second)
				{
					return edge;
				}
				edges.fj57();
			}
			throw new System.InvalidOperationException("Dual graph does not contain required connection");
		}

		/// <summary>
		/// Raises rowMaxima for each between-rows edge and columnMaxima for each between-columns
		/// edge to the largest count in that band, keyed by the source cell. Then, for each port
		/// connection, the number of row-aligned and column-aligned bridges is added to the two
		/// placement edges chosen by GetBridgeEdges, and the maxima are updated with the new
		/// totals. A cell with bridges but no such edge throws.
		/// </summary>
		private void ComputeRowAndColumnCounts(LqyC placementGraph, int[] counts, int[] rowMaxima, int[] columnMaxima)
		{
			Phhn connections = new Phhn();

			fqJR edges = placementGraph.Cjbp();
			while (edges.vj5N())
			{
				zaldaNia.Algorithms.Edge edge = edges.SjnK;
				int count = counts[edge.nAyb()];
				if (this.e(edge))
				{
					int row = GetRow(edge);
					rowMaxima[row] = System.Math.Max(rowMaxima[row], count);
				}
				else if (this.f(edge))
				{
					int column = GetColumn(edge);
					columnMaxima[column] = System.Math.Max(columnMaxima[column], count);
				}
				else if (this.Vjew(edge))
				{
					connections.Add(edge);
				}
				edges.fj57();
			}

			fqJR connectionCursor = connections.thhs();
			while (connectionCursor.vj5N())
			{
				zaldaNia.Algorithms.Edge connection = connectionCursor.SjnK;
				zaldaNia.Algorithms.Edge[] segments = GetBridgeEdges(connection);

				zaldaNia.Algorithms.Edge rowSegment = segments[0];
				zaldaNia.Algorithms.Edge columnSegment = segments[1];
				LAPv.CellBridges cellBridges = (LAPv.CellBridges)bridges.Get(connection);

				if (!cellBridges.RowAligned.kqOp())
				{
					if (rowSegment == null)
					{
						throw new System.InvalidOperationException("There is no horizontal edge for the given bridges");
					}
					counts[rowSegment.nAyb()] += cellBridges.RowAligned.Count;
					// The maximum is taken after adding, so a row edge with count 2 and 3
					// row-aligned bridges gives 5 and raises the band only if 5 exceeds its
					// current maximum.
					rowMaxima[GetRow(rowSegment)] = System.Math.Max(rowMaxima[GetRow(rowSegment)], counts[rowSegment.nAyb()]);
				}
				if (!cellBridges.ColumnAligned.kqOp())
				{
					if (columnSegment == null)
					{
						throw new System.InvalidOperationException("There is no vertical edge for the given bridges");
					}
					counts[columnSegment.nAyb()] += cellBridges.ColumnAligned.Count;
					columnMaxima[GetColumn(columnSegment)] = System.Math.Max(columnMaxima[GetColumn(columnSegment)], counts[columnSegment.nAyb()]);
				}
				connectionCursor.fj57();
			}
		}

		/// <summary>
		/// A between-rows edge runs from a cell to the cell below it, so the source's row
		/// identifies the band. GetColumn uses the source's column for between-columns edges in the
		/// same way.
		/// </summary>
		private int GetRow(zaldaNia.Algorithms.Edge edge)
		{
			return cellOfPlacementNode[edge.Source.mApJ()].iAjH;
		}

		private int GetColumn(zaldaNia.Algorithms.Edge edge)
		{
			return cellOfPlacementNode[edge.Source.mApJ()].bAjA;
		}

		/// <summary>
		/// Chooses two placement edges at the port's cell from where the port's grid node sits on
		/// the cell's corners. The column offset chooses the between-rows edge: incoming when the
		/// node is in the cell's own column, outgoing when it is one column further. The row offset
		/// chooses the between-columns edge the same way. For example, a node at matrix (3,4) with
		/// cell [3][3] yields the outgoing between-rows edge and the incoming between-columns edge.
		/// Any other position throws.
		/// </summary>
		private zaldaNia.Algorithms.Edge[] GetBridgeEdges(zaldaNia.Algorithms.Edge connection)
		{
			zaldaNia.Algorithms.Edge[] result = new zaldaNia.Algorithms.Edge[2];
			rAp6 cellNode = connection.Target;

			rAp6 layoutNode = (rAp6)layoutNodeOfPlacementNode.Get(connection.Source);
			rAp6 gridNode = (rAp6)gridNodeOf.Get(layoutNode);
			int row = rowIndex[gridNode.mApJ()];
			int column = columnIndex[gridNode.mApJ()];

			LAPv.iAP4 cell = cellOfPlacementNode[cellNode.mApJ()];
			int cellRow = cell.iAjH;
			int cellColumn = cell.bAjA;

			if (row == cellRow)
			{
				if (column == cellColumn)
				{
					result[0] = FindIncomingRowEdge(cellNode);
					result[1] = FindIncomingColumnEdge(cellNode);
					return result;
				}
				else if (column == cellColumn + 1)
				{
					result[0] = FindOutgoingRowEdge(cellNode);
					result[1] = FindIncomingColumnEdge(cellNode);
					return result;
				}
			}
			else if (row == cellRow + 1)
			{
				if (column == cellColumn)
				{
					result[0] = FindIncomingRowEdge(cellNode);
					result[1] = FindOutgoingColumnEdge(cellNode);
					return result;
				}
				else if (column == cellColumn + 1)
				{
					result[0] = FindOutgoingRowEdge(cellNode);
					result[1] = FindOutgoingColumnEdge(cellNode);
					return result;
				}
			}
			throw new System.InvalidOperationException("The node does not belong to the boundary of the cell.");
		}

		/// <summary>
		/// First incoming edge marked as between rows, or null. The three finders below differ only
		/// in direction (BApE for outgoing) and in the kind test.
		/// </summary>
		private zaldaNia.Algorithms.Edge FindIncomingRowEdge(rAp6 node)
		{
			fqJR edges = node.mApB(null);
			while (edges.vj5N())
			{
				zaldaNia.Algorithms.Edge edge = edges.SjnK;
				if (this.e(edge))
				{
					return edge;
				}
				edges.fj57();
			}
			return null;
		}

		private zaldaNia.Algorithms.Edge FindOutgoingRowEdge(rAp6 node)
		{
			fqJR edges = node.BApE(null);
			while (edges.vj5N())
			{
				zaldaNia.Algorithms.Edge edge = edges.SjnK;
				if (this.e(edge))
				{
					return edge;
				}
				edges.fj57();
			}
			return null;
		}

		private zaldaNia.Algorithms.Edge FindOutgoingColumnEdge(rAp6 node)
		{
			fqJR edges = node.BApE(null);
			while (edges.vj5N())
			{
				zaldaNia.Algorithms.Edge edge = edges.SjnK;
				if (this.f(edge))
				{
					return edge;
				}
				edges.fj57();
			}
			return null;
		}

		private zaldaNia.Algorithms.Edge FindIncomingColumnEdge(rAp6 node)
		{
			fqJR edges = node.mApB(null);
			while (edges.vj5N())
			{
				zaldaNia.Algorithms.Edge edge = edges.SjnK;
				if (this.f(edge))
				{
					return edge;
				}
				edges.fj57();
			}
			return null;
		}

		/// <summary>
		/// An index never written reads as 0, the array default, and so passes this test.
		/// </summary>
		internal virtual bool e(zaldaNia.Algorithms.Edge edge)
		{
			return segmentKind[edge.nAyb()] == 0;
		}

		internal virtual bool f(zaldaNia.Algorithms.Edge edge)
		{
			return segmentKind[edge.nAyb()] == 1;
		}

		internal virtual bool Vjew(zaldaNia.Algorithms.Edge edge)
		{
			return segmentKind[edge.nAyb()] == 2;
		}

		/// <summary>
		/// Traces each layout edge's path into two parallel cell lists that differ only where the
		/// path runs along a grid edge. The lists are merged into one, loops are dropped, and the
		/// result is stored in routes.
		/// </summary>
		private void RouteEdges()
		{
			fqJR edges = layoutGraph.Cjbp();
			while (edges.vj5N())
			{
				zaldaNia.Algorithms.Edge edge = edges.SjnK;

				lqaY firstRoute = new lqaY();
				lqaY secondRoute = new lqaY();

				TraceEdge(edge, firstRoute, secondRoute);

				lqaY route = MergeRoutes(firstRoute, secondRoute);

				route = RemoveLoops(route);
				routes.Set(edge, route);
				edges.fj57();
			}
		}

		/// <summary>
		/// Walks the edge's points from hja6, starting in the cell around the source's grid node
		/// that faces the second point. Each leg is cut at the cell boundary. Without a crossing
		/// the leg ends in this cell. A single crossing point moves the walk to the neighbour
		/// across the crossed edge. An overlap with a grid edge adds the cells on both sides, one
		/// to each route, and continues past the overlap. Every step adds to both lists, so they
		/// keep equal length, which MergeRoutes relies on.
		/// </summary>
		private void TraceEdge(zaldaNia.Algorithms.Edge edge, lqaY firstRoute, lqaY secondRoute)
		{
			fhpl[] points = layoutGraph.hja6(edge).Fhp9();

			fhpl current = points[0];

			LAPv.iAP4 cell = GetCellAround((rAp6)gridNodeOf.Get(edge.Source), points[1]);
			LAPv.cAPI crossing = null;
			for (int j = 1; j < points.Length; j++)
			{
				fhpl next = points[j];

				// crossing carries over from the previous leg and is null unless that leg ended on
				// a crossing.
				cell = GetNextCell(crossing, next, cell);
				while (!current.Equals(next))
				{
					// FindCrossing ignores points within 0.001 of current, so the crossing just
					// passed is not found again, which would otherwise loop forever.
					crossing = FindCrossing(current, next, cell);
					if (crossing == null)
					{
						firstRoute.a(cell);
						secondRoute.a(cell);
						current = next;
						continue;
					}

					zaldaNia.Algorithms.Edge crossedEdge = crossing.PAPf;

					// A single point is a proper crossing: the current cell is kept in the routes
					// and the walk moves into the face across the crossed edge.
					if (crossing.oAPw.Length == 1)
					{
						firstRoute.a(cell);
						secondRoute.a(cell);
						current = crossing.oAPw[0];
						cell = (LAPv.iAP4)cellOfFace.b(this.a(crossedEdge, cell).bhhv.ehhE);
					}
					else if (crossing.oAPw.Length == 2)
					{
						AddCellsAroundEdge(current, next, firstRoute, secondRoute, crossedEdge);
						current = crossing.oAPw[1];
						cell = GetNextCell(crossing, next, cell);
					}
				}
			}
		}

		/// <summary>
		/// Turns around the node's darts, starting at faces.mhjD(node)[0] and stepping with
		/// faces.Ohjf. It returns the cell of the first dart whose wedge, between that dart's
		/// neighbour and the next dart's neighbour, contains the direction point according to
		/// b(center, first, direction, second). Returns null if the turn comes back to the start
		/// without a match.
		/// </summary>
		private LAPv.iAP4 GetCellAround(rAp6 node, fhpl direction)
		{
			fhpl center = gridGraph.JjK9(node);
			Hhh9 start = faces.mhjD(node)[0];

			Hhh9 current = start;
			Hhh9 next = faces.Ohjf(start);

			do
			{
				rAp6 currentNeighbor = GetOpposite(node, current);
				rAp6 nextNeighbor = GetOpposite(node, next);

				fhpl currentPoint = gridGraph.JjK9(currentNeighbor);
				fhpl nextPoint = gridGraph.JjK9(nextNeighbor);

				if (this.b(center, currentPoint, direction, nextPoint))
				{
					return (LAPv.iAP4)cellOfFace.b(current.ehhE);
				}
				current = next;
				next = faces.Ohjf(next);
			}
			while ((object)current != (object)start);
			return null;
		}

		/// <summary>
		/// Other end of the dart's edge as seen from node.
		/// </summary>
		private rAp6 GetOpposite(rAp6 node, Hhh9 dart)
		{
			return dart.ohhF.jAye(node);
		}

		/// <summary>
		/// Tests whether direction lies in the wedge that turns from first to second around center.
		/// With center (0,0), first (1,0), second (0,1) and direction (1,1), all three orientations
		/// are 1 and the result is true. Direction (2,0) gives 0 from first and is rejected, so the
		/// first ray is excluded and the second is included. A wedge with orientation -1 uses
		/// reversed signs: the first ray is included and the second excluded.
		/// </summary>
		internal virtual bool b(fhpl center, fhpl first, fhpl direction, fhpl second)
		{
			int firstToSecond = Orientation(center, first, second);
			int firstToDirection = Orientation(center, first, direction);
			int directionToSecond = Orientation(center, direction, second);
			if (firstToSecond >= 0)
			{
				if (firstToDirection > 0)
				{
					return directionToSecond >= 0;
				}
			}
			else
			{
				if (firstToDirection <= 0)
				{
					return directionToSecond < 0;
				}
			}
			return false;
		}

		/// <summary>
		/// Cell the walk is in after the crossing. It stays the same when there is no crossing, and
		/// becomes the neighbour across the crossed edge for one point. For an overlap ending at an
		/// end node of the crossed edge, it is the cell around that node facing target. Otherwise
		/// it is the side of the edge facing target, found from target's orientation against the
		/// overlap.
		/// </summary>
		private LAPv.iAP4 GetNextCell(LAPv.cAPI crossing, fhpl target, LAPv.iAP4 cell)
		{
			if (crossing == null)
			{
				return cell;
			}
			fhpl[] points = crossing.oAPw;
			zaldaNia.Algorithms.Edge crossedEdge = crossing.PAPf;

			if (points.Length == 1)
			{
				return (LAPv.iAP4)cellOfFace.b(this.a(crossedEdge, cell).bhhv.ehhE);
			}
			fhpl end = points[1];
			if (end.Equals(gridGraph.JjK9(crossedEdge.Source)))
			{
				return GetCellAround(crossedEdge.Source, target);
			}
			else if (end.Equals(gridGraph.JjK9(crossedEdge.Target)))
			{
				return GetCellAround(crossedEdge.Target, target);
			}
			int orientation = Orientation(points[0], end, target);
			return GetCellAtCrossing(crossedEdge, crossing, orientation);
		}

		/// <summary>
		/// Returns whichever of the edge's two darts from faces.qhj8 lies in the cell's face,
		/// compared by reference with cell.dAPz; callers step to bhhv to reach the face on the
		/// other side. When neither dart matches, darts[1] is returned.
		/// </summary>
		internal virtual Hhh9 a(zaldaNia.Algorithms.Edge edge, LAPv.iAP4 cell)
		{
			Hhh9[] darts = faces.qhj8(edge);

			if ((object)darts[0].ehhE != (object)cell.dAPz)
			{
				return darts[1];
			}
			return darts[0];
		}

		/// <summary>
		/// Orientation 0, with target on the overlap line, takes the cell of the forward dart.
		/// Otherwise the method starts from the forward dart, switches to its bhhv twin when the
		/// edge's source-to-target x order differs from the overlap's, and switches again when
		/// orientation is 1, so two switches return to the forward dart.
		/// </summary>
		private LAPv.iAP4 GetCellAtCrossing(zaldaNia.Algorithms.Edge edge, LAPv.cAPI crossing, int orientation)
		{
			if (orientation == 0)
			{
				return GetCellOfDart(GetForwardDart(edge));
			}

			fhpl source = gridGraph.JjK9(edge.Source);
			fhpl target = gridGraph.JjK9(edge.Target);
			Hhh9 dart = GetForwardDart(edge);

			if (d(source, target) != d(crossing.oAPw[0], crossing.oAPw[1]))
			{
				dart = dart.bhhv;
			}
			if (orientation == 1)
			{
				dart = dart.bhhv;
			}

			return GetCellOfDart(dart);
		}

		private LAPv.iAP4 GetCellOfDart(Hhh9 dart)
		{
			return GetCellOfFace(dart.ehhE);
		}

		private LAPv.iAP4 GetCellOfFace(System.Collections.Generic.IList<Hhh9> face)
		{
			return (LAPv.iAP4)cellOfFace.b(face);
		}

		/// <summary>
		/// Returns darts[0] unless its bhhT() is true, in which case darts[1].
		/// </summary>
		private Hhh9 GetForwardDart(zaldaNia.Algorithms.Edge edge)
		{
			Hhh9[] darts = faces.qhj8(edge);

			if (!darts[0].bhhT())
			{
				return darts[0];
			}
			return darts[1];
		}

		/// <summary>
		/// Result of FindCrossing: the crossed grid edge in PAPf, and in oAPw either one crossing
		/// point or the two ends of an overlap in travel order.
		/// </summary>
		internal sealed class cAPI
		{
			internal readonly zaldaNia.Algorithms.Edge PAPf;
			internal readonly fhpl[] oAPw;

			internal cAPI(zaldaNia.Algorithms.Edge edge, fhpl[] points)
			{
				PAPf = edge;
				oAPw = points;
			}
		}

		/// <summary>
		/// True when first precedes second in x order, with ties broken by y. GetCellAtCrossing
		/// uses it to compare the direction of an edge with that of an overlap.
		/// </summary>
		internal bool d(fhpl first, fhpl second)
		{
			return IsLessByX(first, second);
		}

		/// <summary>
		/// Intersects the segment from start to end with each boundary edge of the cell. An overlap
		/// with an edge is returned at once. Otherwise the single crossing nearest to start wins,
		/// skipping points within squared distance 1E-06 (distance 0.001) of start so that a walk
		/// standing on a boundary is not stopped there. Returns null when nothing is hit.
		/// </summary>
		private LAPv.cAPI FindCrossing(fhpl start, fhpl end, LAPv.iAP4 cell)
		{
			zaldaNia.Algorithms.Edge nearestEdge = null;
			fhpl[] nearestPoints = new fhpl[0];

			fqJR edges = cell.a().thhs();
			while (edges.vj5N())
			{
				zaldaNia.Algorithms.Edge edge = edges.SjnK;

				fhpl source = gridGraph.JjK9(edge.Source);
				fhpl target = gridGraph.JjK9(edge.Target);

				fhpl[] points = c(start, end, source, target);
				if (points.Length == 1)
				{
					double distance = SquaredDistance(start, points[0]);
					if (distance > 1E-06 && (nearestPoints.Length == 0 || distance < SquaredDistance(start, nearestPoints[0])))
					{
						nearestEdge = edge;
						nearestPoints = points;
					}
				}
				else if (points.Length == 2)
				{
					return new LAPv.cAPI(edge, points);
				}
				edges.fj57();
			}
			if (nearestEdge != null)
			{
				return new LAPv.cAPI(nearestEdge, nearestPoints);
			}
			return null;
		}

		/// <summary>
		/// Intersects segment first–second with segment otherFirst–otherSecond and returns no
		/// point, one point, or, for collinear segments, the two ends of their overlap.
		/// Non-collinear pairs use the point from ih1s.Uh1S and reject it when it lies more than
		/// 0.001 outside either segment's box. Collinear pairs intersect their x and y ranges: an
		/// empty range gives nothing and a single point gives that point.
		/// </summary>
		internal virtual fhpl[] c(fhpl first, fhpl second, fhpl otherFirst, fhpl otherSecond)
		{
			fhpl leftmost = IsLessByX(first, second) ? first : second;
			fhpl rightmost = IsLessByX(first, second) ? second : first;
			fhpl otherLeftmost = IsLessByX(otherFirst, otherSecond) ? otherFirst : otherSecond;
			fhpl otherRightmost = IsLessByX(otherFirst, otherSecond) ? otherSecond : otherFirst;
			fhpl topmost = IsLessByY(first, second) ? first : second;
			fhpl bottommost = IsLessByY(first, second) ? second : first;
			fhpl otherTopmost = IsLessByY(otherFirst, otherSecond) ? otherFirst : otherSecond;
			fhpl otherBottommost = IsLessByY(otherFirst, otherSecond) ? otherSecond : otherFirst;

			if (!AreCollinear(leftmost, rightmost, otherLeftmost, otherRightmost))
			{
				fhpl intersection = ih1s.Uh1S(leftmost, rightmost, otherLeftmost, otherRightmost);
				if (intersection == null)
				{
					return new fhpl[0];
				}
				if (IsOutside(intersection, leftmost, rightmost, otherLeftmost, otherRightmost, topmost, bottommost, otherTopmost, otherBottommost))
				{
					return new fhpl[0];
				}
				return new fhpl[]{intersection};
			}

			double overlapLeft = System.Math.Max(leftmost.rhp3, otherLeftmost.rhp3);
			double overlapTop = System.Math.Max(topmost.LhpO, otherTopmost.LhpO);
			double overlapRight = System.Math.Min(rightmost.rhp3, otherRightmost.rhp3);
			double overlapBottom = System.Math.Min(bottommost.LhpO, otherBottommost.LhpO);

			// overlapStart is the right one of the two left ends, and overlapEnd the left one of
			// the two right ends.
			fhpl overlapStart = IsLessByX(otherLeftmost, leftmost) ? leftmost : otherLeftmost;
			fhpl overlapEnd = IsLessByX(rightmost, otherRightmost) ? rightmost : otherRightmost;

			if (overlapRight < overlapLeft || overlapBottom < overlapTop)
			{
				return new fhpl[0];
			}
			if (overlapLeft == overlapRight && overlapTop == overlapBottom)
			{
				return new fhpl[]{new fhpl(overlapLeft, overlapTop)};
			}
			// Overlap ends follow the direction of travel from first. For first (10,0), second
			// (0,0) and other (2,0)–(5,0), leftmost is second, so the result is (5,0) followed by
			// (2,0).
			if ((object)leftmost != (object)first)
			{
				return new fhpl[]{overlapEnd, overlapStart};
			}
			return new fhpl[]{overlapStart, overlapEnd};
		}

		/// <summary>
		/// Example: (1,5) comes before (1,7) and after (0,9). IsLessByY orders in the same way with
		/// the axes swapped.
		/// </summary>
		private bool IsLessByX(fhpl first, fhpl second)
		{
			return first.rhp3 < second.rhp3 || (first.rhp3 == second.rhp3 && first.LhpO < second.LhpO);
		}

		private bool IsLessByY(fhpl first, fhpl second)
		{
			return first.LhpO < second.LhpO || (first.LhpO == second.LhpO && first.rhp3 < second.rhp3);
		}

		/// <summary>
		/// Both other points must lie on the line through first and second within Orientation's
		/// 1E-05 tolerance.
		/// </summary>
		private bool AreCollinear(fhpl first, fhpl second, fhpl third, fhpl fourth)
		{
			return IsCollinear(first, second, third) && IsCollinear(first, second, fourth);
		}

		private static bool IsCollinear(fhpl first, fhpl second, fhpl third)
		{
			return Orientation(first, second, third) == 0;
		}

		/// <summary>
		/// True when the point lies more than 0.001 outside the x or y range of either segment.
		/// </summary>
		private bool IsOutside(fhpl point, fhpl leftmost, fhpl rightmost, fhpl otherLeftmost, fhpl otherRightmost, fhpl topmost, fhpl bottommost, fhpl otherTopmost, fhpl otherBottommost)
		{
			return point.rhp3 < leftmost.rhp3 - 0.001
				|| rightmost.rhp3 < point.rhp3 - 0.001
				|| point.LhpO < topmost.LhpO - 0.001
				|| bottommost.LhpO < point.LhpO - 0.001
				|| point.rhp3 < otherLeftmost.rhp3 - 0.001
				|| otherRightmost.rhp3 < point.rhp3 - 0.001
				|| point.LhpO < otherTopmost.LhpO - 0.001
				|| otherBottommost.LhpO < point.LhpO - 0.001;
		}

		/// <summary>
		/// Compared with 1E-06 in FindCrossing, so no square root is needed.
		/// </summary>
		private static double SquaredDistance(fhpl first, fhpl second)
		{
			return (first.rhp3 - second.rhp3) * (first.rhp3 - second.rhp3) + (first.LhpO - second.LhpO) * (first.LhpO - second.LhpO);
		}

		/// <summary>
		/// Adds the two cells that border the overlapped edge, one to each route. The side is
		/// decided by the next boundary edge after darts[0] (faces.BhjI): its target is taken if
		/// its source is an end of edge, otherwise its source. If that node lies at negative
		/// orientation from start to end, darts[0]'s cell goes to secondRoute; otherwise it goes to
		/// firstRoute, and darts[1]'s cell goes to the other route.
		/// </summary>
		private void AddCellsAroundEdge(fhpl start, fhpl end, lqaY firstRoute, lqaY secondRoute, zaldaNia.Algorithms.Edge edge)
		{
			Hhh9[] darts = faces.qhj8(edge);

			zaldaNia.Algorithms.Edge neighborEdge = faces.BhjI(darts[0]).ohhF;

			rAp6 node;
			if (neighborEdge.Source == edge.Source)
			{
				node = neighborEdge.Target;
			}
			else if (neighborEdge.Source == edge.Target)
			{
				node = neighborEdge.Target;
			}
			else
			{
				node = neighborEdge.Source;
			}
			int side = Orientation(start, end, gridGraph.JjK9(node));

			if (side < 0)
			{
				secondRoute.a(cellOfFace.b(darts[0].ehhE));
				firstRoute.a(cellOfFace.b(darts[1].ehhE));
				return;
			}
			firstRoute.a(cellOfFace.b(darts[0].ehhE));
			secondRoute.a(cellOfFace.b(darts[1].ehhE));
		}

		private void TrimRouteStart(zaldaNia.Algorithms.Edge edge, lqaY firstRoute, lqaY secondRoute)
		{
			if (firstRoute.a() <= 1)
			{
				return;
			}
			rAp6 gridNode = (rAp6)gridNodeOf.Get(edge.Source);

			mhpm path = layoutGraph.VjaT(edge);
			if (path.EhpF() <= 0)
			{
				return;
			}
			lqaY around = CollectCellsAround(gridNode, path.UhpB);

			if (around.a() <= 1)
			{
				return;
			}
			LAPv.iAP4 firstNext = (LAPv.iAP4)firstRoute.b(1);
			LAPv.iAP4 secondNext = (LAPv.iAP4)secondRoute.b(1);

			for (int i = 0; i < around.a(); i++)
			{
				LAPv.iAP4 cell = (LAPv.iAP4)around.b(i);
				if (firstNext == cell || secondNext == cell)
				{
					firstRoute.a(0);
					secondRoute.a(0);
					return;
				}
			}
		}

		private lqaY CollectCellsAround(rAp6 node, fhpl direction)
		{
			lqaY result = new lqaY();
			fhpl center = gridGraph.JjK9(node);
			Hhh9 start = faces.mhjD(node)[0];

			Hhh9 current = start;
			Hhh9 next = faces.Ohjf(start);
			do
			{
				rAp6 currentNeighbor = GetOpposite(node, current);
				rAp6 nextNeighbor = GetOpposite(node, next);
				fhpl currentPoint = gridGraph.JjK9(currentNeighbor);
				fhpl nextPoint = gridGraph.JjK9(nextNeighbor);
				if (d(center, currentPoint, direction, nextPoint))
				{
					result.a(cellOfFace.b(current.ehhE));
				}
				current = next;
				next = faces.Ohjf(next);
			}
			while ((object)current != (object)start);
			return result;
		}

		/// <summary>
		/// Same wedge test as b(center, first, direction, second), but a direction lying on either
		/// bounding ray counts as inside. With center (0,0), first (1,0), second (0,1), direction
		/// (2,0) is accepted here and rejected by b.
		/// </summary>
		internal virtual bool d(fhpl center, fhpl first, fhpl direction, fhpl second)
		{
			int firstToSecond = Orientation(center, first, second);
			int firstToDirection = Orientation(center, first, direction);
			int directionToSecond = Orientation(center, direction, second);
			if (firstToSecond >= 0)
			{
				if (firstToDirection >= 0)
				{
					return directionToSecond >= 0;
				}
			}
			else
			{
				if (firstToDirection <= 0)
				{
					return directionToSecond <= 0;
				}
			}
			return false;
		}

		/// <summary>
		/// Merges the two equal-length routes. Matching positions are copied. At a mismatch the
		/// scan advances until the routes agree again or end, and the whole stretch up to and
		/// including the agreeing cell comes from the route that PreferFirstRoute picks. The cell
		/// after that stretch is copied from the first route. Example: [A,B,C,D] and [A,E,C,D] give
		/// A, then B,C or E,C, then D.
		/// </summary>
		private lqaY MergeRoutes(lqaY firstRoute, lqaY secondRoute)
		{
			lqaY merged = new lqaY();
			int index = 0;
			while (index < firstRoute.a())
			{
				LAPv.iAP4 first = (LAPv.iAP4)firstRoute.b(index);
				LAPv.iAP4 second = (LAPv.iAP4)secondRoute.b(index);

				if (first == second)
				{
					merged.a(first);
					index++;
					continue;
				}
				int mismatch = index;
				// The first pass reloads the mismatching pair, so index ends one past the first
				// agreeing position, or at the end of the routes.
				while (first != second && index < firstRoute.a())
				{
					first = (LAPv.iAP4)firstRoute.b(index);
					second = (LAPv.iAP4)secondRoute.b(index);
					index++;
				}

				bool preferFirst = PreferFirstRoute(firstRoute, secondRoute, mismatch, index - 1);

				for (int i = mismatch; i < index; i++)
				{
					if (preferFirst)
					{
						merged.a(firstRoute.b(i));
					}
					else
					{
						merged.a(secondRoute.b(i));
					}
				}
				if (index < firstRoute.a())
				{
					merged.a(firstRoute.b(index));
				}
				index++;
			}

			// Keeps a cell only when it differs from the one before it, so [A,A,B,A] becomes
			// [A,B,A].
			lqaY result = new lqaY();
			for (int i = 0; i < merged.a(); i++)
			{
				LAPv.iAP4 cell = (LAPv.iAP4)merged.b(i);
				if (result.d())
				{
					result.a(cell);
					continue;
				}
				if (result.b(result.a() - 1) != cell)
				{
					result.a(cell);
				}
			}

			return result;
		}

		/// <summary>
		/// Picks a route for the stretch from start to end. The cell after end is checked first: if
		/// it equals either route's cell at end, that decides at once; if it only shares an edge
		/// with one of them, that route is chosen tentatively. The cell before start is checked
		/// next: equality again decides at once, but adjacency is used only when nothing was chosen
		/// yet. Without any evidence the first route wins.
		/// </summary>
		private bool PreferFirstRoute(lqaY firstRoute, lqaY secondRoute, int start, int end)
		{
			sbyte undecided = 0;
			sbyte preferFirst = 1;
			sbyte preferSecond = 2;
			sbyte decision = undecided;
			if (end + 1 < firstRoute.a())
			{
				LAPv.iAP4 after = (LAPv.iAP4)firstRoute.b(end + 1);
				LAPv.iAP4 firstEnd = (LAPv.iAP4)firstRoute.b(end);
				LAPv.iAP4 secondEnd = (LAPv.iAP4)secondRoute.b(end);

				if (after == firstEnd)
				{
					return true;
				}

				if (after == secondEnd)
				{
					return false;
				}

				if (AreAdjacent(after, firstEnd))
				{
					decision = preferFirst;
				}
				else if (AreAdjacent(after, secondEnd))
				{
					decision = preferSecond;
				}
			}

			if (start - 1 >= 0)
			{
				LAPv.iAP4 before = (LAPv.iAP4)firstRoute.b(start - 1);
				LAPv.iAP4 firstStart = (LAPv.iAP4)firstRoute.b(start);
				LAPv.iAP4 secondStart = (LAPv.iAP4)secondRoute.b(start);

				if (before == firstStart)
				{
					return true;
				}

				if (before == secondStart)
				{
					return false;
				}

				if (decision == undecided)
				{
					if (AreAdjacent(before, firstStart))
					{
						decision = preferFirst;
					}
					else if (AreAdjacent(before, secondStart))
					{
						decision = preferSecond;
					}
				}
			}

			return !(decision == preferSecond);
		}

		/// <summary>
		/// Two cells are adjacent when some dart of cell has its bhhv twin in the other cell's
		/// face.
		/// </summary>
		private bool AreAdjacent(LAPv.iAP4 cell, LAPv.iAP4 other)
		{
			System.Collections.Generic.IList<object> darts = cell.dAPz;
			for (int i = 0; i < darts.Count; i++)
			{
				Hhh9 twin = ((Hhh9)darts[i]).bhhv;
				if (cellOfFace.b(twin.ehhE) == other)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Cuts out detours. When a cell appears again at position k, everything after its first
		/// occurrence up to k is dropped, along with position k itself. For example, [A,B,C,B,D]
		/// becomes [A,B,D]. Without any repeat, the same list object is returned.
		/// </summary>
		private lqaY RemoveLoops(lqaY route)
		{
			Bqwq firstIndexOf = new Bqwq();

			bool[] keep = new bool[route.a()];

			bool hasLoop = false;
			for (int k = 0; k < route.a(); k++)
			{
				object cell = route.b(k);
				System.Nullable<int> previous = (System.Nullable<int>)firstIndexOf.get_Item(cell);
				if (previous.HasValue)
				{
					int n = previous.Value + 1;
					while (n < k)
					{
						keep[n] = false;
						n++;
					}
					hasLoop = true;
				}
				else
				{
					firstIndexOf.set_Item(cell, k);
					keep[k] = true;
				}
			}
			if (hasLoop)
			{
				lqaY result = new lqaY();

				for (int i = 0; i < route.a(); i++)
				{
					if (!keep[i])
					{
						continue;
					}
					result.a(route.b(i));
				}
				return result;
			}
			return route;
		}

		/// <summary>
		/// Sets each cell's position to the mean of the end points of its boundary edges. Each
		/// corner of a square face belongs to two edges, so the corners are weighted equally:
		/// (0,0), (10,0), (10,10) and (0,10) give (5,5). A cell without edges divides 0 by 0 and
		/// gets NaN coordinates.
		/// </summary>
		private void ComputeCellCenters()
		{
			for (int index = 0; index < cells.a(); index++)
			{
				LAPv.iAP4 cell = (LAPv.iAP4)cells.b(index);
				double sumX = 0;
				double sumY = 0;
				double count = 0;
				fqJR edges = cell.a().thhs();
				while (edges.vj5N())
				{
					zaldaNia.Algorithms.Edge edge = edges.SjnK;
					fhpl point = gridGraph.JjK9(edge.Source);
					sumX += point.rhp3;
					sumY += point.LhpO;
					point = gridGraph.JjK9(edge.Target);
					sumX += point.rhp3;
					sumY += point.LhpO;
					count += 2;
					edges.fj57();
				}
				cell.IAPQ = new fhpl(sumX / count, sumY / count);
			}
		}

		/// <summary>
		/// Creates one node per cell in row-major order at the cell's centre. It then links each
		/// cell to the one below with a between-rows edge (kind 0) and to the one on the right with
		/// a between-columns edge (kind 1). Next it adds one node per layout node at that node's
		/// position, recorded in HAPX and layoutNodeOfPlacementNode. Last, it adds port connections
		/// (kind 2) from each edge's end nodes to the first and last cells of its route.
		/// </summary>
		private LqyC CreatePlacementGraph()
		{
			LqyC placementGraph = new vqgT();
			// Sized for all cell nodes plus one node per layout node, assuming placement node
			// indices run from 0 in creation order.
			cellOfPlacementNode = new LAPv.iAP4[cellMatrix.Length * cellMatrix[0].Length + layoutGraph.qAm8()];
			layoutNodeOfPlacementNode = uhOT.chOk();
			for (int row = 0; row < cellMatrix.Length; row++)
			{
				for (int column = 0; column < cellMatrix[0].Length; column++)
				{
					LAPv.iAP4 cell = cellMatrix[row][column];
					rAp6 node = placementGraph.tjbA();
					// The cell keeps its node so that routes can be mapped to placement edges.
					cell.zAjV = node;
					cellOfPlacementNode[node.mApJ()] = cell;
					placementGraph.Mjem(node, 1.0, 1.0);
					placementGraph.djKu(node, cell.IAPQ);
				}
			}

			// Upper bound on the placement edges: a lattice has fewer than 2 edges per cell, and
			// there is at most one connection per edge end. For example, 3 × 4 cells have 3·3 +
			// 2·4 = 17 lattice edges, fewer than 24.
			int edgeCount = layoutGraph.vAmy() * 2 + cellMatrix.Length * cellMatrix[0].Length * 2;
			segmentKind = new sbyte[edgeCount];
			for (int row = 0; row < cellMatrix.Length; row++)
			{
				for (int column = 0; column < cellMatrix[0].Length; column++)
				{
					if (row + 1 < cellMatrix.Length)
					{
						zaldaNia.Algorithms.Edge rowEdge = placementGraph.fjbV(cellMatrix[row][column].zAjV, cellMatrix[row + 1][column].zAjV);
						segmentKind[rowEdge.nAyb()] = 0;
					}
					if (column + 1 < cellMatrix[0].Length)
					{
						zaldaNia.Algorithms.Edge columnEdge = placementGraph.fjbV(cellMatrix[row][column].zAjV, cellMatrix[row][column + 1].zAjV);
						segmentKind[columnEdge.nAyb()] = 1;
					}
				}
			}

			HAPX = uhOT.chOk();
			gqJh nodes = layoutGraph.Vjbm();
			while (nodes.vj5N())
			{
				rAp6 node = nodes.qjnJ;
				rAp6 placementNode = placementGraph.tjbA();
				HAPX.Set(node, placementNode);
				layoutNodeOfPlacementNode.Set(placementNode, node);
				fhpl center = layoutGraph.JjK9(node);
				placementGraph.Mjem(placementNode, 1.0, 1.0);
				placementGraph.djKu(placementNode, center);
				nodes.fj57();
			}

			connectionEdges = new Phhn();
			fqJR edges = layoutGraph.Cjbp();
			while (edges.vj5N())
			{
				zaldaNia.Algorithms.Edge edge = edges.SjnK;
				rAp6 source = (rAp6)HAPX.Get(edge.Source);
				rAp6 target = (rAp6)HAPX.Get(edge.Target);
				this.a(placementGraph, edge, source, true);
				this.a(placementGraph, edge, target, false);
				edges.fj57();
			}
			return placementGraph;
		}

		/// <summary>
		/// Returns the port connection from port to the first cell (atSource) or last cell of the
		/// edge's route. It is created only if port has no outgoing edge to that cell's node yet,
		/// and a new one is marked kind 2 and kept in connectionEdges. Layout edges that leave a
		/// node through the same cell share one connection. The route must hold at least one cell.
		/// </summary>
		internal virtual zaldaNia.Algorithms.Edge a(LqyC placementGraph, zaldaNia.Algorithms.Edge edge, rAp6 port, bool atSource)
		{
			lqaY route = (lqaY)routes.Get(edge);

			LAPv.iAP4 cell;
			if (atSource)
			{
				cell = (LAPv.iAP4)route.b(0);
			}
			else
			{
				cell = (LAPv.iAP4)route.b(route.a() - 1);
			}
			zaldaNia.Algorithms.Edge connection = null;

			fqJR edges = port.BApE(null);
			while (edges.vj5N())
			{
				zaldaNia.Algorithms.Edge candidate = edges.SjnK;
				if (candidate.Target == cell.zAjV)
				{
					connection = candidate;
					break;
				}
				edges.fj57();
			}
			if (connection == null)
			{
				connection = placementGraph.fjbV(port, cell.zAjV);
				segmentKind[connection.nAyb()] = 2;
				connectionEdges.Add(connection);
			}
			return connection;
		}

		/// <summary>
		/// Produces the final edge paths once b has run. It computes the row and column line
		/// coordinates and moves each cell to the meeting point of its lines. Each layout edge's
		/// path is set with hjaE to the positions of its route cells. For every port connection
		/// with bridges, one point is then added at the port end of each bridged edge.
		/// </summary>
		internal virtual void f()
		{
			double[] rowCoordinates = new double[rowCounts.Length];

			double[] columnCoordinates = new double[columnCounts.Length];

			ComputeGridCoordinates(rowCoordinates, columnCoordinates);
			AssignCellPositions(rowCoordinates, columnCoordinates);

			fqJR edges = layoutGraph.Cjbp();
			while (edges.vj5N())
			{
				zaldaNia.Algorithms.Edge edge = edges.SjnK;

				lqaY route = (lqaY)routes.Get(edge);
				qqOh points = new qqOh();
				for (int m = 0; m < route.a(); m++)
				{
					points.Add(((LAPv.iAP4)route.b(m)).IAPQ);
				}
				layoutGraph.hjaE(edge, points);
				edges.fj57();
			}
			fqJR connections = connectionEdges.thhs();
			while (connections.vj5N())
			{
				zaldaNia.Algorithms.Edge connection = connections.SjnK;

				// The connection's target is the cell node and its source is the port.
				LAPv.iAP4 cell = cellOfPlacementNode[connection.Target.mApJ()];
				LAPv.CellBridges cellBridges = (LAPv.CellBridges)bridges.Get(connection);
				if (cellBridges != null)
				{
					Phhn columnAligned = cellBridges.ColumnAligned;
					Phhn rowAligned = cellBridges.RowAligned;
					AdjustBridges(columnCoordinates, connection, cell, columnAligned, true);
					AdjustBridges(rowCoordinates, connection, cell, rowAligned, false);
				}
				connections.fj57();
			}
		}

		/// <summary>
		/// For each edge in the set, if the placement node of an end is the connection's port, a
		/// point is prepended at the source end or appended at the target end. With alignX the
		/// point takes the cell column's coordinate and the node's EjKF value; otherwise it takes
		/// the node's ajKU value and the cell row's coordinate. The path is re-read from VjaT, so a
		/// source adjustment and a target adjustment on the same edge are both kept.
		/// </summary>
		private void AdjustBridges(double[] coordinates, zaldaNia.Algorithms.Edge connection, LAPv.iAP4 cell, Phhn edges, bool alignX)
		{
			fqJR cursor = edges.thhs();
			while (cursor.vj5N())
			{
				zaldaNia.Algorithms.Edge edge = cursor.SjnK;

				rAp6 source = (rAp6)HAPX.Get(edge.Source);
				rAp6 target = (rAp6)HAPX.Get(edge.Target);

				if (source == connection.Source)
				{
					fhpl[] bends = layoutGraph.VjaT(edge).Fhp9();
					fhpl port;
					if (alignX)
					{
						port = new fhpl(coordinates[cell.bAjA], layoutGraph.EjKF(edge.Source));
					}
					else
					{
						port = new fhpl(layoutGraph.ajKU(edge.Source), coordinates[cell.iAjH]);
					}
					layoutGraph.hjaE(edge, Concat(new fhpl[]{port}, bends));
				}
				else if (target == connection.Source)
				{
					fhpl[] bends = layoutGraph.VjaT(edge).Fhp9();
					fhpl port;
					if (alignX)
					{
						port = new fhpl(coordinates[cell.bAjA], layoutGraph.EjKF(edge.Target));
					}
					else
					{
						port = new fhpl(layoutGraph.ajKU(edge.Target), coordinates[cell.iAjH]);
					}
					layoutGraph.hjaE(edge, Concat(bends, new fhpl[]{port}));
				}
				cursor.fj57();
			}
		}

		/// <summary>
		/// Places the inner row lines halfway between the EjKF values of the CqsZ nodes of
		/// neighbouring rows, so 100 and 160 give 130. The first line lies before the first row by
		/// half of Cjap plus a(-1): 100 with Cjap 20 and a(-1) 30 gives 75. The last line lies past
		/// the last row in the same way. Column lines use ajKU, rjam and b(int). Every row and
		/// column list must be nonempty.
		/// </summary>
		private void ComputeGridCoordinates(double[] rowCoordinates, double[] columnCoordinates)
		{
			Cqsf[] rows = tableInfo.tAPS;

			rAp6 node = rows[0].CqsZ();

			rowCoordinates[0] = layoutGraph.EjKF(node) - (layoutGraph.Cjap(node) + this.a(-1)) / 2;

			node = rows[rows.Length - 1].CqsZ();

			rowCoordinates[rowCoordinates.Length - 1] = layoutGraph.EjKF(node) + (layoutGraph.Cjap(node) + this.a(rows.Length - 1)) / 2;
			Cqsf[] columns = tableInfo.kAPy;

			for (int j = 0; j < rows.Length - 1; j++)
			{
				rAp6 current = rows[j].CqsZ();
				rAp6 next = rows[j + 1].CqsZ();

				rowCoordinates[j + 1] = (layoutGraph.EjKF(current) + layoutGraph.EjKF(next)) / 2;
			}

			for (int m = 0; m < columns.Length - 1; m++)
			{
				rAp6 current = columns[m].CqsZ();
				rAp6 next = columns[m + 1].CqsZ();

				columnCoordinates[m + 1] = (layoutGraph.ajKU(current) + layoutGraph.ajKU(next)) / 2;
			}
			node = columns[0].CqsZ();

			columnCoordinates[0] = layoutGraph.ajKU(node) - (layoutGraph.rjam(node) + this.b(-1)) / 2;

			node = columns[columns.Length - 1].CqsZ();

			columnCoordinates[columnCoordinates.Length - 1] = layoutGraph.ajKU(node) + (layoutGraph.rjam(node) + this.b(columns.Length - 1)) / 2;
		}

		/// <summary>
		/// Cell [r][c] moves to (columnCoordinates[c], rowCoordinates[r]), replacing the centre set
		/// by ComputeCellCenters.
		/// </summary>
		private void AssignCellPositions(double[] rowCoordinates, double[] columnCoordinates)
		{
			for (int index = 0; index < cells.a(); index++)
			{
				LAPv.iAP4 cell = (LAPv.iAP4)cells.b(index);
				cell.IAPQ = new fhpl(columnCoordinates[cell.bAjA], rowCoordinates[cell.iAjH]);
			}
		}

		/// <summary>
		/// New list with the points of first followed by those of second.
		/// </summary>
		private qqOh Concat(fhpl[] first, fhpl[] second)
		{
			qqOh result = new qqOh();
			for (int h = 0; h < first.Length; h++)
			{
				result.Add(first[h]);
			}
			for (int i = 0; i < second.Length; i++)
			{
				result.Add(second[i]);
			}
			return result;
		}

		/// <summary>
		/// Returns 1 when secondX·firstY − secondY·firstX, relative to origin, is below zero, -1
		/// when it is above zero, and 0 within 1E-05. Origin (0,0), first (1,0) and second (0,1)
		/// give −1 and the result 1; swapping first and second gives -1.
		/// </summary>
		private static int Orientation(fhpl origin, fhpl first, fhpl second)
		{
			return Orientation(origin.rhp3, origin.LhpO, first.rhp3, first.LhpO, second.rhp3, second.LhpO);
		}

		private static int Orientation(double originX, double originY, double firstX, double firstY, double secondX, double secondY)
		{
			firstX -= originX;
			firstY -= originY;
			secondX -= originX;
			secondY -= originY;

			double cross = secondX * firstY - secondY * firstX;
			// A NaN product fails all three tests and also yields 0.
			if (System.Math.Abs(cross) < 1E-05)
			{
				return 0;
			}
			else if (cross < 0)
			{
				return 1;
			}
			else if (cross > 0)
			{
				return -1;
			}
			return 0;
		}

		/// <summary>
		/// Table description passed to b: tAPS holds the row lists and kAPy the column lists, in
		/// table order. The constructor takes the rows first.
		/// </summary>
		internal class OAPZ
		{
			internal Cqsf[] kAPy;
			internal Cqsf[] tAPS;

			internal OAPZ(Cqsf[] rows, Cqsf[] columns)
			{
				tAPS = rows;
				kAPy = columns;
			}
		}

		/// <summary>
		/// This class represents a cell in the row/column model.
		/// </summary>
		internal class iAP4
		{
			/// <summary>
			/// the position of the cell </summary>
			internal fhpl IAPQ;

			/// <summary>
			/// darts of the face of the grid graph that forms the cell
			/// </summary>
			internal readonly System.Collections.Generic.IList<object> dAPz;

			/// <summary>
			/// the node representing the cell in the placement graph
			/// </summary>
			internal rAp6 zAjV;

			private readonly LAPv owner;

			/// <summary>
			/// the row and column index of the cell </summary>
			internal readonly int iAjH;
			internal readonly int bAjA;

			internal iAP4(LAPv owner, System.Collections.Generic.IList<object> darts, int row, int column)
			{
				this.owner = owner;
				iAjH = row;
				bAjA = column;
				dAPz = darts;
			}
			/// <summary>
			/// Collects the grid graph edges bounding the cell </summary>
			/// <returns> the edges of the cell </returns>
			public virtual Phhn a()
			{
				Phhn edges = new Phhn();
				for (int h = 0; h < dAPz.Count; h++)
				{
					Hhh9 dart = (Hhh9)dAPz[h];
					edges.Add(dart.ohhF);
				}
				return edges;
			}

			/// <summary>
			/// Lists the indices of the cell's boundary nodes in dart order, separated by ", ".
			/// Nodes for which seen.Add returns false are skipped. The trailing separator is cut
			/// off, so a cell without darts makes Substring throw ArgumentOutOfRangeException.
			/// </summary>
			public override string ToString()
			{
				oqwb seen = new oqwb();

				string text = string.Empty;
				for (int i = 0; i < dAPz.Count; i++)
				{
					Hhh9 dart = (Hhh9)dAPz[i];

					rAp6 source = dart.ohhF.Source;
					if (seen.Add(source))
					{
						text = text + source.mApJ() + ", ";
					}

					rAp6 target = dart.ohhF.Target;
					if (!seen.Add(target))
					{
						continue;
					}
					text = text + target.mApJ() + ", ";
				}
				return text.Substring(0, text.Length - 2);
			}
		}

		/// <summary>
		/// Layout edges that leave one port through one cell, split by whether their route leaves
		/// that cell within its row or within its column, as decided in CreateBridges.
		/// </summary>
		private sealed class CellBridges
		{
			internal readonly Phhn ColumnAligned;
			internal readonly Phhn RowAligned;

			public CellBridges()
			{
				ColumnAligned = new Phhn();
				RowAligned = new Phhn();
			}
		}

		/// <summary>
		/// Orders crossing entries by the x value of their point cj89[0], compared through
		/// aA0I.uA6H. PlaceEdgeBends uses it to match crossings to dummies from left to right.
		/// </summary>
		private sealed class CrossingXComparer : System.Collections.Generic.IComparer<object>
		{
			public int Compare(object first, object second)
			{
				AlHn firstCrossing = (AlHn)first;
				fhpl firstPoint = (fhpl)firstCrossing.cj89[0];

				AlHn secondCrossing = (AlHn)second;
				fhpl secondPoint = (fhpl)secondCrossing.cj89[0];

				return aA0I.uA6H(firstPoint.rhp3, secondPoint.rhp3);
			}
		}
	}

}
