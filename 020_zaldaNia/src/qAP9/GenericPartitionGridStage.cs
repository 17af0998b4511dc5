/*
 * Lays out a graph whose nodes are assigned to cells of a partition grid by running the core
 * layout once per part and then fitting the parts into one grid. ApplyLayout splits the nodes into
 * parts: one per cell, or connected components that are merged while their row or column ranges
 * overlap. It gives each part a SubGrid built from the rows and columns that part covers and runs
 * the core layout on that part alone. The largest size any part reports for a row or column then
 * fixes the global row and column coordinates, and each part is shifted from its local origin to
 * its place in the grid. The providers under LlQv.ilQE, TlzK.Mlzs and TlzK.slza are replaced along
 * the way and restored at the end, and RouteEdges routes the selected edges last.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace qAP9
{
	using Edge = zaldaNia.Algorithms.Edge;
	using Graph = zaldaNia.Algorithms.Graph;

	/// <summary>
	/// Layout stage that arranges the nodes of a graph in the cells of a partition grid.
	/// The core layout is applied to each part of the grid separately, afterwards rows and columns are
	/// sized to fit their content and the edges between the parts are routed.
	/// </summary>
	public class GenericPartitionGridStage : nAvr
	{
		/// <summary>
		/// Data provider key used to mark the edges that are routed after the parts of the grid have been arranged.
		/// </summary>
		[NotNull]
		public static readonly phhg<bool> SplitEdgesDpKey = new phhg<bool>(typeof(GenericPartitionGridStage), "GenericPartitionGridStage", "SplitEdgesDpKey");

		/// <summary>
		/// Router used by RouteEdges when InterEdgeRouter is null. The constructor limits it to
		/// RouteAffectedEdges, and RouteEdges sets its PjkK to InterEdgesKey before every run.
		/// </summary>
		private readonly blek edgeRouter;
		private jAYF interEdgeRouter;
		/// <summary>
		/// Key under which RouteEdges publishes the edge selection. It starts as ElHJ.FlHt and the
		/// setter rejects null.
		/// </summary>
		private object interEdgesKey;
		/// <summary>
		/// Defaults to true, which means nodes are partitioned by cell and every edge between parts
		/// is routed.
		/// </summary>
		private bool splitEdges = true;
		private bool considerLabels = true;

		/// <summary>
		/// Creates a new instance.
		/// </summary>
		/// <param name="coreLayouter">Core layout to execute for the parts of the grid</param>
		public GenericPartitionGridStage([CanBeNull] jAYF coreLayouter = null) : base(coreLayouter)
		{
			// The internal router is created once here and reused for every layout run.
			interEdgesKey = ElHJ.FlHt;
			edgeRouter = new blek(null);
			edgeRouter.Qjkg = zaldaNia.Layout.Router.Scope.RouteAffectedEdges;
		}

		/// <summary>
		/// Specifies whether labels are considered when the bounds of a single cell are computed.
		/// </summary>
		public virtual bool ConsiderLabels
		{
			get
			{
				// Read only in DetermineSpacingAndSetCoordinates, so it affects only parts that
				// occupy a single cell.
				return considerLabels;
			}
			set
			{
				considerLabels = value;
			}
		}

		/// <summary>
		/// Specifies the algorithm that routes the edges between the parts of the grid.
		/// If not set, an internal edge router is used.
		/// </summary>
		[CanBeNull]
		public virtual jAYF InterEdgeRouter
		{
			get
			{
				// When set, RouteEdges runs this instead of the internal router. Only the internal
				// router gets its PjkK set from InterEdgesKey, so a custom router must read that
				// key on its own.
				return interEdgeRouter;
			}
			set
			{
				interEdgeRouter = value;
			}
		}

		/// <summary>
		/// Specifies the data provider key under which the edges to route are registered.
		/// </summary>
		[NotNull]
		public virtual object InterEdgesKey
		{
			get
			{
				return interEdgesKey;
			}
			set
			{
				// Rejected because RouteEdges both looks up and registers graph data under this
				// key.
				if (value == null)
				{
					throw new System.ArgumentException("Inter edges key must not be null.");
				}
				this.interEdgesKey = value;
			}
		}

		/// <summary>
		/// Specifies whether the content of each cell is arranged separately and all edges between cells are routed afterwards.
		/// </summary>
		public virtual bool SplitEdgesEnabled
		{
			get
			{
				// True partitions by cell and routes all edges between parts. False partitions by
				// merged components and routes only the edges flagged under SplitEdgesDpKey.
				return splitEdges;
			}
			set
			{
				splitEdges = value;
			}
		}

		/// <summary>
		/// Nothing happens when fjMc is null, and without a grid from TlzK.qlzC, Yji9 runs once on
		/// the whole graph. Order matters here. The ilQE provider is saved before the group
		/// collectors wrap it. Row and column coordinates are set only after every part has
		/// reported its sizes. The grid and cell providers that CreateSubGrid swaps per part are
		/// put back only at the very end.
		/// </summary>
		public override void ApplyLayout([NotNull] LqyC graph)
		{
			if (fjMc == null)
			{
				return;
			}

			TlzK grid = TlzK.qlzC(graph);
			if (grid == null)
			{
				Yji9(graph);
				return;
			}

			IDataProvider cellData = graph.ijb7(TlzK.slza);
			Phhn splitEdgeList = new Phhn();
			if (!splitEdges)
			{
				// Only with splitting disabled: edges flagged true under SplitEdgesDpKey are
				// passed to xjbP and remembered in splitEdgeList. After the parts are placed, each
				// goes back through Ajbj and is routed.
				IDataProvider splitEdgeData = graph.ijb7(SplitEdgesDpKey);
				if (splitEdgeData != null)
				{
					for (fqJR edgeIt = graph.Cjbp(); edgeIt.vj5N(); edgeIt.fj57())
					{
						Edge edge = edgeIt.SjnK;
						if (splitEdgeData.GetBool(edge))
						{
							graph.xjbP(edge);
							splitEdgeList.Add(edge);
						}
					}
				}
			}

			// Saved so the exact original can be registered again after the parts are arranged, or
			// the key removed if there was none.
			IDataProvider parentData = graph.ijb7(LlQv.ilQE);
			Cqsf spanningGroups = CollectSpanningGroups(graph, cellData);
			// Holds every spanning group and, with splitting on, every divided group. It decides
			// which groups get the base bounds calculation and which edges inside one part are
			// still routed.
			oqwb ignoredGroups = new oqwb(spanningGroups);
			chOO spanningGroupHider = new chOO(graph);
			spanningGroupHider.xjbP(spanningGroups);
			chOO dividedGroupHider = new chOO(graph);
			if (SplitEdgesEnabled)
			{
				Cqsf dividedGroups = CollectDividedGroups(graph, cellData);
				ignoredGroups.ro(dividedGroups);
				dividedGroupHider.xjbP(dividedGroups);
			}

			IDataProvider gridData = graph.ijb7(TlzK.Mlzs);
			NqCc partitionMap = graph.IjbT();
			object[] partitions = Partition(graph, grid, partitionMap);
			GhOA partitionHider = new GhOA(graph, partitionMap);
			// One slot per global column and per global row, indexed by jjg4(). Each part raises
			// the slots it covers to the sizes its own layout produced.
			double[] maxWidths = new double[grid.DYFa().Count];
			Mqfm.b(maxWidths, -1d);
			double[] maxHeights = new double[grid.eYFs().Count];
			Mqfm.b(maxHeights, -1d);
			SubGrid[] subGrids = new SubGrid[partitions.Length];

			// arrange each part on its own
			for (int i = 0; i < partitions.Length; i++)
			{
				// Each key comes from Partition, which also filled partitionMap. OY6v receives it
				// before CreateSubGrid reads graph.Vjbm() and before Yji9 runs.
				partitionHider.OY6v(partitions[i]);
				SubGrid subGrid = CreateSubGrid(graph, cellData, grid);
				subGrids[i] = subGrid;
				Yji9(graph);
				// A single-cell part has no grid data during the core layout because CreateSubGrid
				// removed it, so its one row and column are sized here from the arranged content.
				if (subGrids[i].IsSingleCell())
				{
					DetermineSpacingAndSetCoordinates(graph, subGrid);
				}
				DetermineMaxWidths(maxWidths, subGrid);
				DetermineMaxHeights(maxHeights, subGrid);
			}

			// Runs only after all parts are done, so each column and row gets the maximum over
			// every part.
			SetColumnCoordinates(grid, maxWidths);
			SetRowCoordinates(grid, maxHeights);

			// move each part to its place in the whole grid
			for (int i = 0; i < partitions.Length; i++)
			{
				partitionHider.OY6v(partitions[i]);
				SubGrid subGrid = subGrids[i];
				fhpl localOrigin = subGrid.Origin;
				// The shift is the global cell origin minus the local origin. For example, a part
				// whose first local column and row start at (10, 5), and whose original first
				// column and row now start at (200, 0), moves by (190, -5).
				fhpl gridOrigin = GetCellSpacingOfPartitioningResult(subGrid);
				VlAI.clVP(graph, graph.Vjbm(), gridOrigin.X - localOrigin.X, gridOrigin.Y - localOrigin.Y);
			}

			// partitionHider and dividedGroupHider get xY6i before ilQE is restored and before
			// group bounds are computed. The spanning groups get xY6i only after that calculation.
			partitionHider.xY6i();
			dividedGroupHider.xY6i();
			if (parentData == null)
			{
				graph.Ijbk(LlQv.ilQE);
			}
			else
			{
				graph.ujeh(LlQv.ilQE, parentData);
			}

			// Groups in ignoredGroups get the base calculation over their children, and every
			// other group gets VlAI.jlVY.
			new Qlmf(Qlmf.WlpH) { IjQH = new PartialGroupBoundsCalculator(ignoredGroups) }.ApplyLayout(graph);
			spanningGroupHider.xY6i();

			// groups spanning several cells get the bounds of these cells
			for (gqJh groupIt = spanningGroups.iqsw(); groupIt.vj5N(); groupIt.fj57())
			{
				rAp6 group = groupIt.qjnJ;
				// A spanning group receives the union of the rectangles of every cell it covers,
				// read from the final row and column coordinates.
				vAxE bounds = ComputeBoundingBox((ihHA) cellData.Get(group));
				graph.Mjem(group, (Bhm5) bounds);
				graph.Hje1(group, bounds.Location);
			}

			if (splitEdges)
			{
				// Selects edges whose ends lie in different parts, plus edges touching an ignored
				// group.
				IDataProvider interEdges = new InterPartitionEdges(partitionMap, ignoredGroups);
				RouteEdges(graph, interEdges);
			}
			else if (!splitEdgeList.kqOp())
			{
				// Runs only when some edges were set aside at the start. Each one goes through
				// Ajbj and is flagged true in a new map, which becomes the routing selection.
				XqXT edgesToRoute = uhOT.ahOd();
				for (fqJR edgeIt = splitEdgeList.thhs(); edgeIt.vj5N(); edgeIt.fj57())
				{
					Edge edge = edgeIt.SjnK;
					graph.Ajbj(edge);
					edgesToRoute.SetBool(edge, true);
				}
				RouteEdges(graph, (IDataProvider) edgesToRoute);
			}

			// partitionMap was created by IjbT on this graph, so it is handed to Djb6 here. Then
			// the original grid and cell providers replace the per-part ones that CreateSubGrid
			// left behind.
			graph.Djb6(partitionMap);
			graph.ujeh(TlzK.Mlzs, gridData);
			graph.ujeh(TlzK.slza, cellData);
		}

		/// <summary>
		/// If the graph already has an IDataAcceptor under interEdgesKey, it is reused: the flag
		/// from edgesToRoute is written into it for every edge, and it stays registered afterwards.
		/// Otherwise edgesToRoute is registered only for this call and the key is removed again.
		/// </summary>
		private void RouteEdges(LqyC graph, IDataProvider edgesToRoute)
		{
			bool existingMap = graph.ijb7(interEdgesKey) is IDataAcceptor;
			if (existingMap)
			{
				IDataAcceptor edgeMap = (IDataAcceptor) graph.ijb7(interEdgesKey);
				for (fqJR edgeIt = graph.Cjbp(); edgeIt.vj5N(); edgeIt.fj57())
				{
					Edge edge = edgeIt.SjnK;
					edgeMap.SetBool(edge, edgesToRoute.GetBool(edge));
				}
			}
			else
			{
				graph.ujeh(interEdgesKey, edgesToRoute);
			}

			if (interEdgeRouter != null)
			{
				interEdgeRouter.ApplyLayout(graph);
			}
			else
			{
				// The internal router reads the selection through PjkK.
				edgeRouter.PjkK = interEdgesKey;
				edgeRouter.ApplyLayout(graph);
			}

			if (!existingMap)
			{
				graph.Ijbk(interEdgesKey);
			}
		}

		/// <summary>
		/// Collects the group nodes whose children lie in different cells, together with all their ancestors.
		/// These groups are ignored as parents while the parts of the grid are arranged.
		/// </summary>
		private static Cqsf CollectDividedGroups(LqyC graph, IDataProvider cellData)
		{
			Cqsf result = new Cqsf();
			// Without grouping (klQi.LlQM false), the result is empty and the ilQE provider is not
			// wrapped.
			if (!klQi.LlQM(graph))
			{
				return result;
			}

			klQi grouping = new klQi(graph);
			Cqsf groups = new Cqsf();
			// Walks down from grouping.kYUL. Each node for which vYUD is true is kept and its
			// children are queued, so groups ends up holding group nodes from every depth.
			Cqsf pending = new Cqsf(grouping.aYUs(grouping.kYUL));
			while (!pending.kqOp())
			{
				rAp6 node = pending.GqsS();
				if (grouping.vYUD(node))
				{
					groups.Add(node);
					pending.WqOY(grouping.aYUs(node));
				}
			}
			groups.LqOx();

			IDataProvider idData = graph.ijb7(LlQv.QlQB);
			oqwb collected = new oqwb();
			oqwb ignoredIds = new oqwb();
			for (gqJh groupIt = groups.iqsw(); groupIt.vj5N(); groupIt.fj57())
			{
				rAp6 group = groupIt.qjnJ;
				// A group already added as the ancestor of an earlier divided group is not checked
				// again.
				if (collected.Contains(group))
				{
					continue;
				}
				// The reference cell is the group's own cell, or the first child cell if the group
				// has none, and children without a cell are ignored. For example, children in
				// cells A, A, B make the group divided at the B child, while children in A and in
				// no cell do not.
				ihHA groupCell = (ihHA) cellData.Get(group);
				for (gqJh childIt = grouping.aYUs(group).iqsw(); childIt.vj5N(); childIt.fj57())
				{
					ihHA childCell = (ihHA) cellData.Get(childIt.qjnJ);
					if (childCell == null)
					{
						continue;
					}
					if (groupCell == null)
					{
						groupCell = childCell;
					}
					else if (!groupCell.Equals((object) childCell))
					{
						// A divided group brings its whole ancestor chain with it, since each
						// ancestor also contains nodes from different cells.
						for (rAp6 ancestor = group; ancestor != null; ancestor = grouping.MYUt(ancestor))
						{
							result.Add(ancestor);
							collected.Add(ancestor);
							// Ids come from GetId so they match the parent values stored under
							// ilQE, which IgnoredParentData compares against.
							ignoredIds.Add(GetId(ancestor, idData));
						}
						break;
					}
				}
			}
			grouping.TjeK();

			IDataProvider parentData = graph.ijb7(LlQv.ilQE);
			// From here on, children of divided groups report no parent until ApplyLayout restores
			// the saved provider.
			graph.ujeh(LlQv.ilQE, new IgnoredParentData(parentData, ignoredIds));
			return result;
		}

		private static object GetId(rAp6 node, IDataProvider idData)
		{
			// Falls back to the node itself when there is no id provider or no id for the node. A
			// null node yields null.
			if (node != null && idData != null && idData.Get(node) != null)
			{
				return idData.Get(node);
			}
			return node;
		}

		/// <summary>
		/// Collects the group nodes that span several cells. Nodes inside such groups are assigned to the
		/// nearest ancestor that does not span several cells.
		/// </summary>
		private static Cqsf CollectSpanningGroups(LqyC graph, IDataProvider cellData)
		{
			Cqsf result = new Cqsf();
			if (!klQi.LlQM(graph))
			{
				return result;
			}

			IDataProvider parentData = graph.ijb7(LlQv.ilQE);
			IDataProvider idData = graph.ijb7(LlQv.QlQB);
			NqCc newParents = uhOT.chOk();
			klQi grouping = new klQi(graph);
			for (gqJh nodeIt = graph.Vjbm(); nodeIt.vj5N(); nodeIt.fj57())
			{
				rAp6 node = nodeIt.qjnJ;
				ihHA cell = (ihHA) cellData.Get(node);
				// A group whose cell has kYFS() true goes into the result and keeps its own
				// parent.
				if (grouping.vYUD(node) && cell != null && cell.kYFS())
				{
					result.Add(node);
					continue;
				}

				// Other nodes climb past every ancestor whose cell has kYFS() true. For example,
				// take a node n in group g1, with g1 inside g2: if g1's cell spans and g2's does
				// not, n is reassigned to g2's id; if g1's cell does not span, n is left alone.
				rAp6 parent = grouping.MYUt(node);
				ihHA parentCell = parent != null ? (ihHA) cellData.Get(parent) : null;
				bool reassigned = false;
				while (parentCell != null && parentCell.kYFS())
				{
					parent = grouping.MYUt(parent);
					parentCell = parent != null ? (ihHA) cellData.Get(parent) : null;
					reassigned = true;
				}
				if (reassigned)
				{
					newParents.Set(node, GetId(parent, idData));
				}
			}
			grouping.TjeK();

			// ReassignedParentData prefers a recorded new parent id and otherwise asks the wrapped
			// provider, so nodes that were not reassigned keep their parents.
			graph.ujeh(LlQv.ilQE, new ReassignedParentData(newParents, parentData));
			return result;
		}

		private static vAxE ComputeBoundingBox(ihHA pos)
		{
			// Starts inverted so the first cell sets all four bounds. For example, cells in
			// columns at x 0 (width 30) and x 30 (width 20), both in a row at y 10 with height 15,
			// give the rectangle (0, 10, 50, 15).
			double x = double.MaxValue;
			double y = double.MaxValue;
			double maxX = double.MinValue;
			double maxY = double.MinValue;
			IIterator rows = mqf8.b((System.Collections.IEnumerable) pos.MYFw);
			while (rows.HasNext())
			{
				ihHA.Cell column = (ihHA.Cell) rows.Next();
				alzP gridColumn = column.EhHR;
				x = System.Math.Min(x, gridColumn.IYFi());
				maxX = System.Math.Max(maxX, gridColumn.IYFi() + gridColumn.wYFT());

				zhHu gridRow = column.Row;
				y = System.Math.Min(y, gridRow.IYFi());
				maxY = System.Math.Max(maxY, gridRow.IYFi() + gridRow.aYTj());
			}
			return new vAxE(x, y, maxX - x, maxY - y);
		}

		private void DetermineSpacingAndSetCoordinates(LqyC graph, SubGrid result)
		{
			// Measures the arranged nodes and edges with VlAI.tlVm, passing ConsiderLabels for
			// both label flags.
			DqDb profileParams = VlAI.tlVm(graph, graph.Vjbm(), graph.Cjbp(), ConsiderLabels, ConsiderLabels, true);

			// shift columns
			alzP column = result.wYFn(0);
			// For example, Aj2A 100, sYF1 10, IYF9 5 and IYFu 80 give a size of max(115, 80) =
			// 115, and a profile X of 40 places the column at 30.
			double columnOffset = profileParams.Aj2A + column.sYF1() + column.IYF9();
			column.aYF0(System.Math.Max(columnOffset, column.IYFu()));
			column.LYFM(profileParams.X - column.sYF1());

			// shift rows
			zhHu row = result.ajSm(0);
			// Same computation for the row, using Vj2V, HYTq, jYTR and JYTH.
			double rowOffset = profileParams.Vj2V + row.HYTq() + row.jYTR();
			row.SYTY(System.Math.Max(rowOffset, row.JYTH()));
			row.LYFM(profileParams.Y - row.HYTq());
		}

		private static fhpl GetCellSpacingOfPartitioningResult(SubGrid partitioning)
		{
			// Reads the original first column and row of the part after SetColumnCoordinates and
			// SetRowCoordinates have placed them. ApplyLayout subtracts SubGrid.Origin from this
			// to get the shift.
			alzP column = partitioning.wYFn(0);
			zhHu row = partitioning.ajSm(0);
			return new fhpl(partitioning.ToOriginal(column).IYFi(), partitioning.ToOriginal(row).IYFi());
		}

		/// <summary>
		/// Calculates size and position of all grid columns.
		/// </summary>
		private static void SetColumnCoordinates(TlzK grid, double[] maxWidths)
		{
			qqOh columns = grid.DYFa();
			// Sorted by jjg4() so positions accumulate in index order.
			columns.iqOg(new ColumnIndexComparer());
			double x = 0;
			WVYw columnIt = columns.Cursor();
			while (columnIt.vj5N())
			{
				alzP column = (alzP) columnIt.sj55;
				column.LYFM(x);

				// A negative slot falls back to IYFu(). For example, slots 30, -1 (with IYFu 20)
				// and 50 place the columns at 0, 30 and 50 with sizes 30, 20 and 50.
				double v = maxWidths[column.jjg4()];
				double size = v < 0
					? column.IYFu()
					: v;
				column.aYF0(size);

				x += size;
				columnIt.fj57();
			}
		}

		/// <summary>
		/// Calculates size and position of all grid rows.
		/// </summary>
		private static void SetRowCoordinates(TlzK grid, double[] maxHeights)
		{
			qqOh rows = grid.eYFs();
			// Same accumulation as for columns, with JYTH() as the fallback size.
			rows.iqOg(new RowIndexComparer());
			double r = 0;
			WVYw rowIt = rows.Cursor();
			while (rowIt.vj5N())
			{
				zhHu row = (zhHu) rowIt.sj55;
				row.LYFM(r);

				double v = maxHeights[row.jjg4()];
				double size = v < 0
					? row.JYTH()
					: v;
				row.SYTY(size);

				r += size;
				rowIt.fj57();
			}
		}

		/// <summary>
		/// Calculates maximum widths per column
		/// </summary>
		private static void DetermineMaxWidths(double[] result, SubGrid partitioning)
		{
			WVYw columnIt = partitioning.DYFa().Cursor();
			while (columnIt.vj5N())
			{
				alzP gridColumn = (alzP) columnIt.sj55;
				alzP column = partitioning.ToOriginal(gridColumn);
				// Indexed by the original column, so parts that share a column compete for one
				// slot; widths 40 and 25 from two parts leave 40.
				result[column.jjg4()] = System.Math.Max(result[column.jjg4()], gridColumn.wYFT());
				columnIt.fj57();
			}
		}

		/// <summary>
		/// Calculates maximum heights per row
		/// </summary>
		private static void DetermineMaxHeights(double[] result, SubGrid partitioning)
		{
			WVYw rowIt = partitioning.eYFs().Cursor();
			while (rowIt.vj5N())
			{
				zhHu gridRow = (zhHu) rowIt.sj55;
				zhHu row = partitioning.ToOriginal(gridRow);
				// Same maximum per original row, taken over aYTj().
				result[row.jjg4()] = System.Math.Max(result[row.jjg4()], gridRow.aYTj());
				rowIt.fj57();
			}
		}

		/// <summary>
		/// Creates the grid that covers the rows and columns of the currently visible nodes and registers
		/// the cells of these nodes with respect to it.
		/// </summary>
		private SubGrid CreateSubGrid(LqyC graph, IDataProvider cellData, TlzK grid)
		{
			GridRange range = new GridRange(graph.Vjbm(), cellData);
			SubGrid subGrid = new SubGrid(grid, range);
			// With one cell, both providers are removed so the core layout runs without grid data.
			// ApplyLayout registers the originals again at the end.
			if (subGrid.IsSingleCell())
			{
				graph.Ijbk(TlzK.Mlzs);
				graph.Ijbk(TlzK.slza);
			}
			else
			{
				NqCc localCells = uhOT.chOk();
				for (gqJh nodeIt = graph.Vjbm(); nodeIt.vj5N(); nodeIt.fj57())
				{
					rAp6 node = nodeIt.qjnJ;
					ihHA cell = (ihHA) cellData.Get(node);
					if (cell == null)
					{
						continue;
					}
					// A position with kYFS() false maps its one row and column (Bj5G, gYF4).
					// Otherwise each part in MYFw is mapped, which keeps the multi-cell shape in
					// local indices. Nodes without a cell get no local cell.
					if (!cell.kYFS())
					{
						zhHu row = subGrid.ToLocal(cell.Bj5G);
						alzP column = subGrid.ToLocal(cell.gYF4);
						localCells.Set(node, new ihHA(row, column));
					}
					else
					{
						qqOh rows = new qqOh();
						qqOh columns = new qqOh();
						IIterator cellIt = mqf8.b((System.Collections.IEnumerable) cell.MYFw);
						while (cellIt.HasNext())
						{
							ihHA.Cell part = (ihHA.Cell) cellIt.Next();
							rows.Add(subGrid.ToLocal(part.Row));
							columns.Add(subGrid.ToLocal(part.EhHR));
						}
						localCells.Set(node, new ihHA((ICollection<object>) rows, (ICollection<object>) columns));
					}
				}
				graph.ujeh(TlzK.Mlzs, Jh3E.oh3x(subGrid));
				graph.ujeh(TlzK.slza, localCells);
			}
			return subGrid;
		}

		internal static void CopyRowCoordinates(zhHu to, zhHu from)
		{
			// Copies seven row properties so the local row starts with the original's settings.
			// CopyColumnCoordinates does the same for columns.
			to.uYTO(from.HYT3());
			to.CYF2(from.XYFe());
			to.RYTA(from.JYTH());
			to.vYTG(from.jYTR());
			to.dYTl(from.HYTq());
			to.OY9o(from.vY95());
			to.kYFk(from.iYF7());
		}

		internal static void CopyColumnCoordinates(alzP to, alzP from)
		{
			to.WYFB(from.MYFv());
			to.CYF2(from.XYFe());
			to.vYF3(from.IYFu());
			to.LYFU(from.IYF9());
			to.KYFm(from.sYF1());
			to.OY9o(from.vY95());
			to.kYFk(from.iYF7());
		}

		/// <summary>
		/// Partitions the nodes into connected components (group nodes count as connected to their children)
		/// and merges the components that share rows or columns.
		/// </summary>
		private static object[] PartitionByComponents(LqyC graph, TlzK grid, NqCc partitionMap)
		{
			Phhn groupingEdges = new Phhn();
			if (klQi.LlQM(graph))
			{
				// With grouping, an extra edge from each node to its parent, found by the id under
				// ilQE, puts a group and its children into one component.
				IDataProvider idData = graph.ijb7(LlQv.QlQB);
				IDataProvider parentData = graph.ijb7(LlQv.ilQE);
				Bqwq nodesById = new Bqwq();
				for (gqJh nodeIt = graph.Vjbm(); nodeIt.vj5N(); nodeIt.fj57())
				{
					// If ids repeat, the last node seen keeps the id.
					nodesById[GetId(nodeIt.qjnJ, idData)] = nodeIt.qjnJ;
				}
				for (gqJh nodeIt = graph.Vjbm(); nodeIt.vj5N(); nodeIt.fj57())
				{
					rAp6 node = nodeIt.qjnJ;
					object parentId = parentData.Get(node);
					rAp6 parent = parentId != null ? (rAp6) nodesById[parentId] : null;
					if (parent != null)
					{
						groupingEdges.zqOU(graph.fjbV(node, parent));
					}
				}
			}

			// Components are computed while the extra edges still exist, and only then are those
			// edges passed to kjbl.
			Cqsf[] components = AhRC.XhRr(graph);
			for (fqJR edgeIt = groupingEdges.thhs(); edgeIt.vj5N(); edgeIt.fj57())
			{
				graph.kjbl(edgeIt.SjnK);
			}

			IList<object> mergedComponents = MergeComponents(components, grid, graph);
			object[] result = new object[mergedComponents.Count];
			int index = 0;
			IIterator componentIt = mqf8.c<object>(mergedComponents);
			while (componentIt.HasNext())
			{
				Component component = (Component) componentIt.Next();
				object key = component.Key;
				// Every node maps in partitionMap to its merged component's key.
				result[index++] = key;
				for (gqJh nodeIt = component.Nodes.iqsw(); nodeIt.vj5N(); nodeIt.fj57())
				{
					partitionMap.Set(nodeIt.qjnJ, key);
				}
			}
			return result;
		}

		private static IList<object> MergeComponents(Cqsf[] components, TlzK grid, LqyC graph)
		{
			IList<object> result = new Lqf3();
			// A single component needs no overlap check.
			if (components.Length == 1)
			{
				result.Add(new Component(components[0]));
				return result;
			}

			for (int i = 0; i < components.Length; i++)
			{
				result.Add(new Component(components[i]));
			}

			// One fixed overlap node per global column and per global row. Each pass links a node
			// per component to the rows and columns it covers, so components sharing a row or
			// column end up connected.
			Graph overlapGraph = new Graph();
			rAp6[] columnNodes = new rAp6[grid.DYFa().Count];
			WVYw columnIt = grid.DYFa().Cursor();
			while (columnIt.vj5N())
			{
				alzP column = (alzP) columnIt.sj55;
				columnNodes[column.jjg4()] = overlapGraph.tjbA();
				columnIt.fj57();
			}
			rAp6[] rowNodes = new rAp6[grid.eYFs().Count];
			WVYw rowIt = grid.eYFs().Cursor();
			while (rowIt.vj5N())
			{
				zhHu row = (zhHu) rowIt.sj55;
				rowNodes[row.jjg4()] = overlapGraph.tjbA();
				rowIt.fj57();
			}

			IDataProvider cellData = graph.ijb7(TlzK.slza);
			bool merged = true;
			// Repeats until a pass merges nothing, because a merged component covers the whole
			// range between its members. For example, A in rows 0–1 and B in rows 3–4 merge
			// through a shared column; their range 0–4 now covers C in row 2, which joins in the
			// next pass.
			while (merged)
			{
				merged = MergeOverlappingComponents(result, cellData, overlapGraph, rowNodes, columnNodes);
			}
			return result;
		}

		/// <summary>
		/// Merges all components whose row or column ranges overlap. Returns whether any components were merged.
		/// </summary>
		private static bool MergeOverlappingComponents(IList<object> components, IDataProvider cellData, Graph overlapGraph, rAp6[] rowNodes, rAp6[] columnNodes)
		{
			if (components.Count == 1)
			{
				return false;
			}

			while (overlapGraph.vAmy() > 0)
			{
				overlapGraph.kjbl(overlapGraph.uApV);
			}

			rAp6[] componentNodes = new rAp6[components.Count];
			NqCc componentData = overlapGraph.IjbT();
			int index = 0;
			IIterator componentIt = mqf8.c<object>(components);
			while (componentIt.HasNext())
			{
				Component component = (Component) componentIt.Next();
				componentNodes[index] = overlapGraph.tjbA();
				componentData.Set(componentNodes[index], component);
				GridRange range = new GridRange(component, cellData);
				// A component without any cell gets the range 0..0 from GridRange, so it is tied
				// to the first row and column.
				for (int row = range.MinRow; row <= range.MaxRow; row++)
				{
					overlapGraph.fjbV(componentNodes[index], rowNodes[row]);
				}
				for (int column = range.MinColumn; column <= range.MaxColumn; column++)
				{
					overlapGraph.fjbV(componentNodes[index], columnNodes[column]);
				}
				index++;
			}

			bool merged = false;
			components.Clear();
			// Row and column nodes have no Component in componentData and are skipped. The first
			// component in each connected set absorbs the nodes of the others and is the only one
			// kept in the list.
			Cqsf[] connected = AhRC.XhRr(overlapGraph);
			for (int i = 0; i < connected.Length; i++)
			{
				Component target = null;
				for (gqJh nodeIt = connected[i].iqsw(); nodeIt.vj5N(); nodeIt.fj57())
				{
					Component component = (Component) componentData.Get(nodeIt.qjnJ);
					if (component == null)
					{
						continue;
					}
					if (target != null)
					{
						target.AddNodes(component.Nodes);
						merged = true;
					}
					else
					{
						target = component;
						components.Add(target);
					}
				}
			}

			overlapGraph.Djb6(componentData);
			return merged;
		}

		private object[] Partition(LqyC graph, TlzK grid, NqCc partitionMap)
		{
			if (splitEdges)
			{
				return PartitionByCells(graph, grid, partitionMap);
			}
			return PartitionByComponents(graph, grid, partitionMap);
		}

		/// <summary>
		/// Partitions the nodes by the cell they belong to.
		/// </summary>
		private static object[] PartitionByCells(LqyC graph, TlzK grid, NqCc partitionMap)
		{
			qqOh representatives = new qqOh();
			Bqwq representativeByCell = new Bqwq();
			IDataProvider cellData = graph.ijb7(TlzK.slza);
			klQi grouping = new klQi(graph);
			for (gqJh nodeIt = graph.Vjbm(); nodeIt.vj5N(); nodeIt.fj57())
			{
				rAp6 node = nodeIt.qjnJ;
				ihHA cell = (ihHA) cellData.Get(node);
				// A node without a cell gets a position from GetCompressedPosition for
				// partitioning only; cellData is not changed.
				if (cell == null)
				{
					cell = GetCompressedPosition(node, cellData, grouping, grid);
				}

				// Nodes with equal positions share a part keyed by the first node met in that
				// cell. For example, nodes in cells A, B, A give two parts, keyed by the first and
				// second node.
				object representative = representativeByCell[cell];
				if (representative == null)
				{
					representative = node;
					representativeByCell[cell] = representative;
					representatives.Add(representative);
				}
				partitionMap.Set(node, representative);
			}
			grouping.TjeK();
			return representatives.CqOc();
		}

		private static ihHA GetCompressedPosition(ihHA prePosition)
		{
			// A multi-part position is reduced to its Bj5G row and gYF4 column, so a node that
			// borrows it lands in exactly one cell.
			if (prePosition.kYFS())
			{
				return new ihHA(prePosition.Bj5G, prePosition.gYF4);
			}
			else
			{
				return prePosition;
			}
		}

		/// <summary>
		/// Determines the cell of a node without an assigned cell from its neighbors and its group hierarchy.
		/// </summary>
		private static ihHA GetCompressedPosition(rAp6 node, IDataProvider cellData, klQi grouping, TlzK grid)
		{
			rAp6 scope;
			// The search scope is the node itself if it is a group, otherwise its parent. A
			// top-level node that is not a group has no scope.
			if (grouping.vYUD(node))
			{
				scope = node;
			}
			else
			{
				scope = grouping.MYUt(node);
			}

			Cqsf scopeNodes;
			if (scope == null)
			{
				scopeNodes = new Cqsf();
			}
			else
			{
				scopeNodes = grouping.wYUa(scope);
			}
			oqwb scopeNodeSet = new oqwb(scopeNodes);

			ihHA neighborPos = null;
			// A neighbor inside the scope wins at once. Otherwise the last neighbor seen with a
			// cell is remembered as a fallback.
			for (gqJh neighborIt = node.HApe(); neighborIt.vj5N(); neighborIt.fj57())
			{
				rAp6 neighbor = neighborIt.qjnJ;
				ihHA pos = (ihHA) cellData.Get(neighbor);
				if (pos == null)
				{
					continue;
				}
				neighborPos = GetCompressedPosition(pos);
				if (scopeNodeSet.Contains(neighbor))
				{
					return neighborPos;
				}
			}

			if (scope != null)
			{
				// Next come the first scope node with a cell, then the children of each ancestor
				// from the nearest outward.
				for (gqJh scopeIt = scopeNodes.iqsw(); scopeIt.vj5N(); scopeIt.fj57())
				{
					ihHA pos = (ihHA) cellData.Get(scopeIt.qjnJ);
					if (pos != null)
					{
						return GetCompressedPosition(pos);
					}
				}

				for (rAp6 ancestor = grouping.MYUt(scope); ancestor != null; ancestor = grouping.MYUt(ancestor))
				{
					for (gqJh childIt = grouping.aYUs(ancestor).iqsw(); childIt.vj5N(); childIt.fj57())
					{
						ihHA pos = (ihHA) cellData.Get(childIt.qjnJ);
						if (pos != null)
						{
							return GetCompressedPosition(pos);
						}
					}
				}
			}

			if (neighborPos == null)
			{
				// With no position found anywhere, the node goes to the cell at row 0 and column
				// 0.
				return new ihHA(grid.ajSm(0), grid.wYFn(0));
			}
			return neighborPos;
		}

		private sealed class PartialGroupBoundsCalculator : dVl0
		{
			/// <summary>
			/// This is the same set as ApplyLayout's ignoredGroups.
			/// </summary>
			private readonly oqwb groups;

			public PartialGroupBoundsCalculator(oqwb groups)
			{
				this.groups = groups;
			}

			public override DqDb mjMG(LqyC graph, rAp6 groupNode, Cqsf children)
			{
				if (groups.Contains(groupNode))
				{
					return base.mjMG(graph, groupNode, children);
				}
				return VlAI.jlVY(graph, groupNode);
			}
		}

		/// <summary>
		/// Selects the edges that connect different parts or that are incident to ignored groups.
		/// </summary>
		private sealed class InterPartitionEdges : DataProviderBase
		{
			private readonly NqCc partitionMap;
			private readonly oqwb ignoredGroups;

			public InterPartitionEdges(NqCc partitionMap, oqwb ignoredGroups)
			{
				this.partitionMap = partitionMap;
				this.ignoredGroups = ignoredGroups;
			}

			public override bool GetBool(object dataHolder)
			{
				Edge edge = (Edge) dataHolder;
				// Edges between parts are always selected. An edge inside one part is selected
				// only if an end is an ignored group, such as an edge from a divided group to its
				// child in the same cell.
				if (object.Equals(partitionMap.Get(edge.Source), partitionMap.Get(edge.Target)))
				{
					return ignoredGroups.Contains(edge.Source) || ignoredGroups.Contains(edge.Target);
				}
				return true;
			}
		}

		private sealed class IgnoredParentData : DataProviderBase
		{
			private readonly IDataProvider parentData;
			private readonly oqwb ignoredIds;

			public IgnoredParentData(IDataProvider parentData, oqwb ignoredIds)
			{
				this.parentData = parentData;
				this.ignoredIds = ignoredIds;
			}

			public override object Get(object dataHolder)
			{
				// Parent ids collected as divided are reported as null, and any other value passes
				// through unchanged.
				object parentId = parentData.Get(dataHolder);
				if (!ignoredIds.Contains(parentId))
				{
					return parentId;
				}
				return null;
			}
		}

		private sealed class ReassignedParentData : DataProviderBase
		{
			private readonly NqCc newParents;
			private readonly IDataProvider parentData;

			public ReassignedParentData(NqCc newParents, IDataProvider parentData)
			{
				this.newParents = newParents;
				this.parentData = parentData;
			}

			public override object Get(object dataHolder)
			{
				object parentId = newParents.Get(dataHolder);
				if (parentId != null)
				{
					return parentId;
				}
				return parentData.Get(dataHolder);
			}
		}

		private sealed class ColumnIndexComparer : IComparer<object>
		{
			public ColumnIndexComparer()
			{
			}

			public int Compare(object x, object y)
			{
				alzP first = (alzP) x;
				alzP second = (alzP) y;
				// Orders by the jjg4() index; RowIndexComparer does the same for rows.
				return aA0I.a(first.jjg4(), second.jjg4());
			}
		}

		private sealed class RowIndexComparer : IComparer<object>
		{
			public RowIndexComparer()
			{
			}

			public int Compare(object x, object y)
			{
				zhHu first = (zhHu) x;
				zhHu second = (zhHu) y;
				return aA0I.a(first.jjg4(), second.jjg4());
			}
		}

		/// <summary>
		/// Grid that consists of a copy of a range of rows and columns of another grid.
		/// </summary>
		private class SubGrid : TlzK
		{
			private readonly Bqwq toLocal;
			private readonly Bqwq toOriginal;

			/// <summary>
			/// Sized to the range and filled from the rows and columns starting at range.MinRow and
			/// range.MinColumn.
			/// </summary>
			internal SubGrid(TlzK grid, GridRange range) : base(range.RowCount(), range.ColumnCount())
			{
				toLocal = new Bqwq();
				toOriginal = new Bqwq();
				CopyGrid(grid, range.MinRow, range.MinColumn);
			}

			private void CopyGrid(TlzK grid, int firstRow, int firstColumn)
			{
				// Local row i corresponds to original row firstRow + i, and both maps are filled
				// so results can be read back in global terms. For example, a range of rows 2..4
				// maps local rows 0, 1 and 2 to original rows 2, 3 and 4.
				zhHu[] rows = (zhHu[]) eYFs().fqOd(new zhHu[RowCount()]);
				for (int i = 0; i < RowCount(); i++)
				{
					zhHu originalRow = grid.ajSm(firstRow + i);
					zhHu row = rows[i];
					GenericPartitionGridStage.CopyRowCoordinates(row, originalRow);
					toLocal[originalRow] = row;
					toOriginal[row] = originalRow;
				}

				alzP[] columns = (alzP[]) DYFa().fqOd(new alzP[ColumnCount()]);
				for (int i = 0; i < ColumnCount(); i++)
				{
					alzP originalColumn = grid.wYFn(firstColumn + i);
					alzP column = columns[i];
					GenericPartitionGridStage.CopyColumnCoordinates(column, originalColumn);
					toLocal[originalColumn] = column;
					toOriginal[column] = originalColumn;
				}
			}

			public virtual bool IsSingleCell()
			{
				return RowCount() == 1 && ColumnCount() == 1;
			}

			public virtual zhHu ToLocal(zhHu row)
			{
				return (zhHu) toLocal[row];
			}

			public virtual alzP ToLocal(alzP column)
			{
				return (alzP) toLocal[column];
			}

			public virtual zhHu ToOriginal(zhHu row)
			{
				return (zhHu) toOriginal[row];
			}

			public virtual alzP ToOriginal(alzP column)
			{
				return (alzP) toOriginal[column];
			}

			public virtual fhpl Origin
			{
				get
				{
					alzP column = wYFn(0);
					zhHu row = ajSm(0);
					// Position of the first local column and row as the part's own layout left
					// them. ApplyLayout compares it with the global cell origin.
					return new fhpl(column.IYFi(), row.IYFi());
				}
			}

			public virtual int RowCount()
			{
				return eYFs().Count;
			}

			public virtual int ColumnCount()
			{
				return DYFa().Count;
			}
		}

		/// <summary>
		/// The range of rows and columns covered by the cells of a set of nodes.
		/// </summary>
		private class GridRange
		{
			private int minRow;
			private int maxRow;
			private int minColumn;
			private int maxColumn;

			internal GridRange(Component component, IDataProvider cellData) : this(component.Nodes.iqsw(), cellData)
			{
			}

			internal GridRange(gqJh nodeIt, IDataProvider cellData)
			{
				minRow = int.MaxValue;
				maxRow = -2147483647;
				minColumn = int.MaxValue;
				maxColumn = -2147483647;
				while (nodeIt.vj5N())
				{
					ihHA cell = (ihHA) cellData.Get(nodeIt.qjnJ);
					if (cell != null)
					{
						IIterator cellIt = mqf8.b((System.Collections.IEnumerable) cell.MYFw);
						while (cellIt.HasNext())
						{
							ihHA.Cell part = (ihHA.Cell) cellIt.Next();
							// For example, cells (2,1) and (4,3) give rows 2..4 and columns 1..3,
							// so RowCount and ColumnCount are both 3.
							int row = part.Row.jjg4();
							minRow = Math.Min(minRow, row);
							maxRow = Math.Max(maxRow, row);
							int column = part.EhHR.jjg4();
							minColumn = Math.Min(minColumn, column);
							maxColumn = Math.Max(maxColumn, column);
						}
					}
					nodeIt.fj57();
				}
				// A node set without any cell yields the single cell (0,0) instead of an empty
				// range, so both counts are at least 1.
				if (minRow == int.MaxValue)
				{
					minRow = 0;
					maxRow = 0;
					minColumn = 0;
					maxColumn = 0;
				}
			}

			public virtual int RowCount()
			{
				return 1 + maxRow - minRow;
			}

			public virtual int ColumnCount()
			{
				return 1 + maxColumn - minColumn;
			}

			public virtual int MinRow
			{
				get
				{
					return minRow;
				}
			}

			public virtual int MaxRow
			{
				get
				{
					return maxRow;
				}
			}

			public virtual int MinColumn
			{
				get
				{
					return minColumn;
				}
			}

			public virtual int MaxColumn
			{
				get
				{
					return maxColumn;
				}
			}
		}

		/// <summary>
		/// A set of nodes that is arranged together, identified by its first node.
		/// </summary>
		private class Component
		{
			private readonly Cqsf nodes;
			private readonly object key;

			internal Component(Cqsf nodes)
			{
				// The key is HqOL of the initial nodes and stays the same when nodes are added.
				// The stored list is a new Cqsf built from nodes, and AddNodes appends to that
				// list.
				key = nodes.HqOL;
				this.nodes = new Cqsf(nodes);
			}

			internal virtual void AddNodes(Cqsf other)
			{
				nodes.WqOY(other);
			}

			public virtual object Key
			{
				get
				{
					return key;
				}
			}

			public virtual Cqsf Nodes
			{
				get
				{
					return nodes;
				}
			}
		}
	}
}
