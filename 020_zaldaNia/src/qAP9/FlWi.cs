/*
 * Runs a layout on a graph whose nodes sit in cells of a grid (TlzK), first turning that grid to
 * match the graph's orientation data. ApplyLayout builds an oriented copy through
 * CreateOrientedGrid, which fills rowMap and columnMap and remaps each node's cell id through
 * MapCellIds, then swaps the graph's cell-id and grid providers for the oriented ones. Groups
 * spanning several cells are collected, handed to a chOO around the core step (Yji9) or
 * StackGridLines, then sized to the bounding box of their cells. WriteBackGrid copies positions
 * and sizes back onto the original grid, and the saved providers are restored.
 */
using System;

namespace qAP9
{
	/// <summary>
	/// Per-run state lives in fields: ApplyLayout sets originalGrids and CreateOrientedGrid sets
	/// orientation, mirrored and both maps before WriteBackGrid reads them, so overlapping runs on
	/// one instance would share them.
	/// </summary>
	public class FlWi : nAvr
	{
		/// <summary>
		/// Provider under TlzK.Mlzs as it was before the run; WriteBackGrid reads the original grid
		/// from it keyed by the graph, and ApplyLayout puts it back at the end.
		/// </summary>
		private IDataProvider originalGrids;

		/// <summary>
		/// Picks the switch case taken in CreateOrientedGrid and WriteBackGrid; cases 1 and 3 turn
		/// rows into columns and columns into rows.
		/// </summary>
		private sbyte orientation;

		/// <summary>
		/// Set from the orientation data's MjNR; it flips which lines have their index order
		/// reversed in the oriented grid.
		/// </summary>
		private bool mirrored;

		/// <summary>
		/// Maps each original row to its line in the oriented grid: a row for orientations 0 and 2,
		/// a column for 1 and 3.
		/// </summary>
		private Bqwq rowMap;

		/// <summary>
		/// Maps each original column to its line in the oriented grid: a column for orientations 0
		/// and 2, a row for 1 and 3.
		/// </summary>
		private Bqwq columnMap;

		/// <summary>
		/// Read by HasMarkedNodes for its Qjkg and the wl5v.Ql5s marks.
		/// </summary>
		private wl5v coreLayouter;

		public FlWi([CanBeNull] jAYF core)
			: base(core)
		{
			// The as-cast leaves coreLayouter null for any other core type, and HasMarkedNodes
			// then answers true.
			coreLayouter = core as wl5v;
		}

		internal FlWi(wl5v f)
			: base(null)
		{
			// The base gets no core here, but f is still kept for HasMarkedNodes.
			coreLayouter = f;
		}

		/// <summary>
		/// Returns true when there is no wl5v core, false when its Qjkg is zero or the graph has no
		/// Ql5s provider, and otherwise true only if some node's mark reads true.
		/// </summary>
		private bool HasMarkedNodes(LqyC graph)
		{
			if (coreLayouter == null)
			{
				return true;
			}
			if (coreLayouter.Qjkg == 0)
			{
				return false;
			}
			if (graph.ijb7(wl5v.Ql5s) == null)
			{
				return false;
			}
			IDataProvider marks = graph.ijb7(wl5v.Ql5s);
			gqJh nodes = graph.Vjbm();
			while (nodes.vj5N())
			{
				if (marks.GetBool(nodes.qjnJ))
				{
					return true;
				}
				nodes.fj57();
			}
			return false;
		}

		/// <summary>
		/// Makes the children of a group share one cell: starting from the group's own id, the
		/// first non-null id found is copied to all children, and a second distinct child id
		/// aborts. The result is layered over the existing ids through gqDh under TlzK.slza.
		/// Nothing happens without a grid or when klQi.XlQN holds.
		/// </summary>
		private static void AssignGroupCells(LqyC graph)
		{
			if (TlzK.qlzC(graph) == null)
			{
				return;
			}
			if (klQi.XlQN(graph))
			{
				return;
			}
			klQi hierarchy = new klQi(graph);
			IDataProvider cellIds = graph.ijb7(TlzK.slza);
			NqCc groupCellIds = uhOT.chOk();
			gqJh nodes = hierarchy.aYUs(hierarchy.kYUL).iqsw();
			while (nodes.vj5N())
			{
				rAp6 node = nodes.qjnJ;
				ihHA cellId = (ihHA)cellIds.Get(node);
				groupCellIds.Set(node, cellId);
				if (hierarchy.vYUD(node))
				{
					ihHA groupCellId = cellId;
					Cqsf children = hierarchy.wYUa(node);
					gqJh childCursor = children.iqsw();
					while (childCursor.vj5N())
					{
						ihHA childCellId = (ihHA)cellIds.Get(childCursor.qjnJ);
						if (childCellId != null)
						{
							// Example: a group with no own id and children in A, null, A settles
							// on A; children in A then B throw.
							if (groupCellId == null)
							{
								groupCellId = childCellId;
							}
							else if (!childCellId.Equals(groupCellId))
							{
								// The hierarchy is released with TjeK before throwing, as at the
								// end of the normal path.
								hierarchy.TjeK();
								throw new InvalidInputException("Found group that spans multiple cell!");
							}
						}
						childCursor.fj57();
					}
					// A group with neither its own id nor any child id leaves its children
					// unchanged.
					if (groupCellId != null)
					{
						gqJh assignCursor = children.iqsw();
						while (assignCursor.vj5N())
						{
							groupCellIds.Set(assignCursor.qjnJ, groupCellId);
							assignCursor.fj57();
						}
					}
				}
				nodes.fj57();
			}
			hierarchy.TjeK();
			graph.ujeh(TlzK.slza, new gqDh(groupCellIds, cellIds));
		}

		/// <summary>
		/// True as soon as one group node has mode FixContents or FixBounds; false when there is no
		/// group-mode provider or klQi.LlQM is false. ApplyLayout rejects such graphs.
		/// </summary>
		private bool HasFixedGroups(LqyC graph)
		{
			IDataProvider groupModes = graph.ijb7(wl5v.rl5a);
			if (groupModes == null)
			{
				return false;
			}
			if (!klQi.LlQM(graph))
			{
				return false;
			}
			klQi hierarchy = new klQi(graph);
			bool result = false;
			gqJh nodes = graph.Vjbm();
			while (nodes.vj5N())
			{
				rAp6 node = nodes.qjnJ;
				if (hierarchy.vYUD(node))
				{
					object mode = groupModes.Get(node);
					if (GroupNodeMode.FixContents.Equals(mode) || GroupNodeMode.FixBounds.Equals(mode))
					{
						result = true;
						// Breaking out still reaches TjeK below, so the hierarchy is released on
						// this path too.
						break;
					}
				}
				nodes.fj57();
			}
			hierarchy.TjeK();
			return result;
		}

		/// <summary>
		/// Does nothing without fjMc and only runs Yji9 when the graph has no grid. Otherwise the
		/// order matters: original providers are saved before CreateOrientedGrid replaces them,
		/// multi-cell groups are prepared before AssignGroupCells reads the new ids, and xY6i runs
		/// before groups are sized from the grid lines the core step placed.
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
			if (HasFixedGroups(graph))
			{
				throw new InvalidInputException("Found group that has fixed contents or bounds!");
			}
			// Kept in a field because WriteBackGrid needs the original grid after Mlzs has been
			// swapped.
			originalGrids = graph.ijb7(TlzK.Mlzs);
			IDataProvider originalCellIds = graph.ijb7(TlzK.slza);
			// nYFI and aYF8 run only with a wl5v core that reports no marked nodes, and only when
			// graph.fAm4() is false.
			if (!HasMarkedNodes(graph) && !graph.fAm4())
			{
				if (grid.aYF5())
				{
					grid.nYFI(graph);
				}
				if (grid.TYFX())
				{
					grid.aYF8(graph);
				}
			}
			// From here the graph's slza and Mlzs providers hold the oriented cell ids and grid.
			grid = CreateOrientedGrid(graph, grid);
			// Saved because PrepareMultiCellGroups overwrites LlQv.ilQE; it is restored or removed
			// at the end.
			IDataProvider groupRepresentatives = graph.ijb7(LlQv.ilQE);
			Cqsf multiCellGroups = new Cqsf();
			chOO groupHider = new chOO(graph);
			if (klQi.LlQM(graph))
			{
				PrepareMultiCellGroups(multiCellGroups, graph);
				groupHider.xjbP(multiCellGroups);
			}
			AssignGroupCells(graph);
			// When yAmf() is zero or less the core is skipped and grid lines are just stacked from
			// their own sizes.
			if (graph.yAmf() <= 0)
			{
				StackGridLines(grid);
			}
			else
			{
				Yji9(graph);
			}
			groupHider.xY6i();
			// Read again because PrepareMultiCellGroups and AssignGroupCells have re-registered
			// slza since the start.
			IDataProvider cellIds = graph.ijb7(TlzK.slza);
			gqJh groups = multiCellGroups.iqsw();
			while (groups.vj5N())
			{
				rAp6 group = groups.qjnJ;
				ihHA cellId = (ihHA)cellIds.Get(group);
				// Bounding box over the group's cells in the oriented grid; example: columns at x
				// 0 width 50 and x 50 width 30 give a width of 80 placed at x 0.
				double minX = double.MaxValue;
				double minY = double.MaxValue;
				double maxX = double.MinValue;
				double maxY = double.MinValue;
				IIterator cells = mqf8.b(cellId.MYFw);
				while (cells.HasNext())
				{
					ihHA.Cell cell = (ihHA.Cell)cells.Next();
					alzP column = cell.EhHR;
					minX = Math.Min(minX, column.IYFi());
					maxX = Math.Max(maxX, column.IYFi() + column.wYFT());
					zhHu row = cell.Row;
					minY = Math.Min(minY, row.IYFi());
					maxY = Math.Max(maxY, row.IYFi() + row.aYTj());
				}
				graph.Mjem(group, maxX - minX, maxY - minY);
				graph.Hje1(group, minX, minY);
				groups.fj57();
			}
			// Each edge of a multi-cell group goes to VlAI.KlVH with true once the group has its
			// final box.
			gqJh groupCursor = multiCellGroups.iqsw();
			while (groupCursor.vj5N())
			{
				fqJR edges = groupCursor.qjnJ.QApv();
				while (edges.vj5N())
				{
					VlAI.KlVH(graph, edges.SjnK, true);
					edges.fj57();
				}
				groupCursor.fj57();
			}
			WriteBackGrid(graph);
			// ilQE goes back as it was, or is removed if the graph had none before.
			if (groupRepresentatives != null)
			{
				graph.ujeh(LlQv.ilQE, groupRepresentatives);
			}
			else
			{
				graph.Ijbk(LlQv.ilQE);
			}
			// The original providers go back last, so the graph again holds the unrotated grid,
			// now carrying the positions set by WriteBackGrid.
			graph.ujeh(TlzK.slza, originalCellIds);
			graph.ujeh(TlzK.Mlzs, originalGrids);
		}

		/// <summary>
		/// Copies each mapped line's size onto the original column or row, and its start as
		/// position, except that wherever CreateOrientedGrid reversed the index order the start
		/// plus size is used. Example: orientation 2, not mirrored, a mapped column at 100 with
		/// width 40 gives the original column position 140.
		/// </summary>
		private void WriteBackGrid(LqyC graph)
		{
			TlzK grid = (TlzK)originalGrids.Get(graph);
			switch (orientation)
			{
			// Columns stay columns and rows stay rows; only mirroring reverses the columns.
			case 0:
			{
				WVYw columns = grid.DYFa().Cursor();
				while (columns.vj5N())
				{
					alzP column = (alzP)columns.sj55;
					alzP mapped = (alzP)columnMap[column];
					if (!mirrored)
					{
						column.LYFM(mapped.IYFi());
					}
					else
					{
						column.LYFM(mapped.IYFi() + mapped.wYFT());
					}
					column.aYF0(mapped.wYFT());
					columns.fj57();
				}
				WVYw rows = grid.eYFs().Cursor();
				while (rows.vj5N())
				{
					zhHu row = (zhHu)rows.sj55;
					zhHu mapped = (zhHu)rowMap[row];
					row.LYFM(mapped.IYFi());
					row.SYTY(mapped.aYTj());
					rows.fj57();
				}
				break;
			}
			// Columns came back as rows and rows as columns, so row heights feed column widths and
			// column widths feed row heights.
			case 1:
			{
				WVYw columns = grid.DYFa().Cursor();
				while (columns.vj5N())
				{
					alzP column = (alzP)columns.sj55;
					zhHu mapped = (zhHu)columnMap[column];
					column.LYFM(mapped.IYFi());
					column.aYF0(mapped.aYTj());
					columns.fj57();
				}
				WVYw rows = grid.eYFs().Cursor();
				while (rows.vj5N())
				{
					zhHu row = (zhHu)rows.sj55;
					alzP mapped = (alzP)rowMap[row];
					if (!mirrored)
					{
						row.LYFM(mapped.IYFi() + mapped.wYFT());
					}
					else
					{
						row.LYFM(mapped.IYFi());
					}
					row.SYTY(mapped.wYFT());
					rows.fj57();
				}
				break;
			}
			// Rows were always reversed, columns only when not mirrored.
			case 2:
			{
				WVYw columns = grid.DYFa().Cursor();
				while (columns.vj5N())
				{
					alzP column = (alzP)columns.sj55;
					alzP mapped = (alzP)columnMap[column];
					if (!mirrored)
					{
						column.LYFM(mapped.IYFi() + mapped.wYFT());
					}
					else
					{
						column.LYFM(mapped.IYFi());
					}
					column.aYF0(mapped.wYFT());
					columns.fj57();
				}
				WVYw rows = grid.eYFs().Cursor();
				while (rows.vj5N())
				{
					zhHu row = (zhHu)rows.sj55;
					zhHu mapped = (zhHu)rowMap[row];
					row.LYFM(mapped.IYFi() + mapped.aYTj());
					row.SYTY(mapped.aYTj());
					rows.fj57();
				}
				break;
			}
			// Columns became rows in reversed order; rows became columns, reversed only when
			// mirrored.
			case 3:
			{
				WVYw columns = grid.DYFa().Cursor();
				while (columns.vj5N())
				{
					alzP column = (alzP)columns.sj55;
					zhHu mapped = (zhHu)columnMap[column];
					column.LYFM(mapped.IYFi() + mapped.aYTj());
					column.aYF0(mapped.aYTj());
					columns.fj57();
				}
				WVYw rows = grid.eYFs().Cursor();
				while (rows.vj5N())
				{
					zhHu row = (zhHu)rows.sj55;
					alzP mapped = (alzP)rowMap[row];
					if (!mirrored)
					{
						row.LYFM(mapped.IYFi());
					}
					else
					{
						row.LYFM(mapped.IYFi() + mapped.wYFT());
					}
					row.SYTY(mapped.wYFT());
					rows.fj57();
				}
				break;
			}
			}
		}

		/// <summary>
		/// Places columns from x 0 and rows from y 0, resetting each size to IYFu for columns or
		/// JYTH for rows, with each next line starting where the last ends; widths 20 and 30 put
		/// columns at 0 and 20.
		/// </summary>
		private void StackGridLines(TlzK grid)
		{
			double x = 0.0;
			for (int i = 0; i < grid.DYFa().Count; i++)
			{
				alzP column = grid.wYFn(i);
				column.LYFM(x);
				column.aYF0(column.IYFu());
				x += column.wYFT();
			}
			double y = 0.0;
			for (int j = 0; j < grid.eYFs().Count; j++)
			{
				zhHu row = grid.ajSm(j);
				row.LYFM(y);
				row.SYTY(row.JYTH());
				y += row.aYTj();
			}
		}

		/// <summary>
		/// Collects groups whose cell id spans cells (kYFS) and gives every other node a
		/// representative: its nearest ancestor with a non-spanning or no cell id, or null, swapped
		/// for that ancestor's QlQB target when one exists. These become LlQv.ilQE, and a fresh
		/// copy of the cell ids becomes TlzK.slza, rewritten so each remaining group and its
		/// children share one cell.
		/// </summary>
		private void PrepareMultiCellGroups(Cqsf multiCellGroups, LqyC graph)
		{
			IDataProvider groupTargets = graph.ijb7(LlQv.QlQB);
			TlzK grid = TlzK.qlzC(graph);
			if (grid == null)
			{
				return;
			}
			klQi hierarchy = new klQi(graph);
			NqCc representatives = uhOT.chOk();
			IDataProvider cellIds = graph.ijb7(TlzK.slza);
			gqJh nodes = graph.Vjbm();
			while (nodes.vj5N())
			{
				rAp6 node = nodes.qjnJ;
				ihHA cellId = (ihHA)cellIds.Get(node);
				if (hierarchy.vYUD(node) && cellId != null && cellId.kYFS())
				{
					multiCellGroups.Add(node);
				}
				else
				{
					rAp6 parent = hierarchy.MYUt(node);
					ihHA parentCellId = parent != null ? (ihHA)cellIds.Get(parent) : null;
					// Climbs past spanning ancestors; the walk also stops at an ancestor with no
					// cell id.
					while (parentCellId != null && parentCellId.kYFS())
					{
						parent = hierarchy.MYUt(parent);
						parentCellId = parent != null ? (ihHA)cellIds.Get(parent) : null;
					}
					object target;
					if (groupTargets == null || parent == null || groupTargets.Get(parent) == null)
					{
						target = parent;
					}
					else
					{
						target = groupTargets.Get(parent);
					}
					representatives.Set(node, target);
				}
				nodes.fj57();
			}
			hierarchy.TjeK();
			graph.ujeh(LlQv.ilQE, representatives);
			NqCc newCellIds = uhOT.chOk();
			// Registered before being filled; the copy loop below writes into this same map.
			graph.ujeh(TlzK.slza, newCellIds);
			// Built only after ilQE has been registered on the graph.
			klQi groupHierarchy = new klQi(graph);
			gqJh copyCursor = graph.Vjbm();
			while (copyCursor.vj5N())
			{
				rAp6 node = copyCursor.qjnJ;
				newCellIds.Set(node, cellIds.Get(node));
				copyCursor.fj57();
			}
			gqJh groups = graph.Vjbm();
			while (groups.vj5N())
			{
				rAp6 group = groups.qjnJ;
				if (groupHierarchy.vYUD(group))
				{
					Cqsf children = groupHierarchy.wYUa(group);
					ihHA groupCellId = null;
					gqJh childCursor = children.iqsw();
					while (childCursor.vj5N())
					{
						rAp6 child = childCursor.qjnJ;
						ihHA childCellId = (ihHA)newCellIds.Get(child);
						if (childCellId != null)
						{
							// A child with a single-cell id wins at once; a spanning child only
							// supplies a fallback, the cell at its Bj5G and gYF4 lines.
							if (!childCellId.kYFS())
							{
								groupCellId = childCellId;
								break;
							}
							if (groupCellId == null)
							{
								groupCellId = grid.WYFD(childCellId.Bj5G, childCellId.gYF4);
							}
						}
						childCursor.fj57();
					}
					if (groupCellId != null)
					{
						newCellIds.Set(group, groupCellId);
						gqJh assignCursor = children.iqsw();
						while (assignCursor.vj5N())
						{
							newCellIds.Set(assignCursor.qjnJ, groupCellId);
							assignCursor.fj57();
						}
					}
				}
				groups.fj57();
			}
			groupHierarchy.TjeK();
		}

		/// <summary>
		/// Returns null when the graph has no provider under OrientationDataKey.
		/// </summary>
		private static zAM9 GetOrientationData(LqyC graph)
		{
			IDataProvider provider = graph.ijb7(OrientationDataKey);
			if (provider != null)
			{
				return (zAM9)provider.Get(graph);
			}
			return null;
		}

		/// <summary>
		/// Builds the oriented grid, records orientation and mirrored, fills both maps and
		/// registers the oriented cell ids and a Jh3E wrapper of the grid under slza and Mlzs.
		/// Orientations 1 and 3 swap the counts, so m rows and n columns become n rows and m
		/// columns. Line settings are copied, and the pair put into LYFU/KYFm or dYTl/vYTG is
		/// swapped wherever index order is reversed.
		/// </summary>
		private TlzK CreateOrientedGrid(LqyC graph, TlzK grid)
		{
			zAM9 orientationData = GetOrientationData(graph);
			sbyte orientationValue;
			if (orientationData == null)
			{
				orientationValue = 0;
			}
			else
			{
				orientationValue = (sbyte)orientationData.JjMQ;
			}
			orientation = orientationValue;
			mirrored = orientationData != null && orientationData.MjNR(orientationData.JjMQ);
			rowMap = new Bqwq();
			columnMap = new Bqwq();
			IDataProvider cellIds = graph.ijb7(TlzK.slza);
			TlzK orientedGrid = null;
			NqCc orientedCellIds = uhOT.chOk();
			switch (orientation)
			{
			case 0:
			{
				// Mirroring reverses column order: with 3 columns, index 0 maps to 2, 1 to 1 and 2
				// to 0.
				int lastColumn = grid.DYFa().Count - 1;
				orientedGrid = new TlzK(grid.eYFs().Count, grid.DYFa().Count);
				WVYw columns = grid.DYFa().Cursor();
				while (columns.vj5N())
				{
					alzP column = (alzP)columns.sj55;
					alzP mapped;
					if (!mirrored)
					{
						mapped = orientedGrid.wYFn(column.jjg4());
						mapped.LYFU(column.IYF9());
						mapped.KYFm(column.sYF1());
					}
					else
					{
						mapped = orientedGrid.wYFn(lastColumn - column.jjg4());
						mapped.LYFU(column.sYF1());
						mapped.KYFm(column.IYF9());
					}
					mapped.OY9o(column.vY95());
					mapped.vYF3(column.IYFu());
					mapped.kYFk(column.iYF7());
					columnMap[column] = mapped;
					columns.fj57();
				}
				WVYw rows = grid.eYFs().Cursor();
				while (rows.vj5N())
				{
					zhHu row = (zhHu)rows.sj55;
					zhHu mapped = orientedGrid.ajSm(row.jjg4());
					mapped.OY9o(row.vY95());
					mapped.RYTA(row.JYTH());
					mapped.dYTl(row.HYTq());
					mapped.vYTG(row.jYTR());
					mapped.kYFk(row.iYF7());
					rowMap[row] = mapped;
					rows.fj57();
				}
				MapCellIds(graph, orientedGrid, cellIds, orientedCellIds, true);
				break;
			}
			case 1:
			{
				// Columns become rows in the same order; rows become columns reversed unless
				// mirrored, so with 4 rows row 0 maps to column 3.
				orientedGrid = new TlzK(grid.DYFa().Count, grid.eYFs().Count);
				WVYw columns = grid.DYFa().Cursor();
				while (columns.vj5N())
				{
					alzP column = (alzP)columns.sj55;
					zhHu mapped = orientedGrid.ajSm(column.jjg4());
					mapped.OY9o(column.vY95());
					mapped.RYTA(column.IYFu());
					mapped.dYTl(column.sYF1());
					mapped.vYTG(column.IYF9());
					mapped.kYFk(column.iYF7());
					columnMap[column] = mapped;
					columns.fj57();
				}
				int lastRow = grid.eYFs().Count - 1;
				WVYw rows = grid.eYFs().Cursor();
				while (rows.vj5N())
				{
					zhHu row = (zhHu)rows.sj55;
					alzP mapped;
					if (!mirrored)
					{
						mapped = orientedGrid.wYFn(lastRow - row.jjg4());
						mapped.LYFU(row.HYTq());
						mapped.KYFm(row.jYTR());
					}
					else
					{
						mapped = orientedGrid.wYFn(row.jjg4());
						mapped.LYFU(row.jYTR());
						mapped.KYFm(row.HYTq());
					}
					mapped.OY9o(row.vY95());
					mapped.vYF3(row.JYTH());
					mapped.kYFk(row.iYF7());
					rowMap[row] = mapped;
					rows.fj57();
				}
				MapCellIds(graph, orientedGrid, cellIds, orientedCellIds, false);
				break;
			}
			case 2:
			{
				// Rows are always reversed, columns only when not mirrored.
				orientedGrid = new TlzK(grid.eYFs().Count, grid.DYFa().Count);
				int lastColumn = grid.DYFa().Count - 1;
				WVYw columns = grid.DYFa().Cursor();
				while (columns.vj5N())
				{
					alzP column = (alzP)columns.sj55;
					alzP mapped;
					if (!mirrored)
					{
						mapped = orientedGrid.wYFn(lastColumn - column.jjg4());
						mapped.LYFU(column.sYF1());
						mapped.KYFm(column.IYF9());
					}
					else
					{
						mapped = orientedGrid.wYFn(column.jjg4());
						mapped.LYFU(column.IYF9());
						mapped.KYFm(column.sYF1());
					}
					mapped.OY9o(column.vY95());
					mapped.vYF3(column.IYFu());
					mapped.kYFk(column.iYF7());
					columnMap[column] = mapped;
					columns.fj57();
				}
				int lastRow = grid.eYFs().Count - 1;
				WVYw rows = grid.eYFs().Cursor();
				while (rows.vj5N())
				{
					zhHu row = (zhHu)rows.sj55;
					zhHu mapped = orientedGrid.ajSm(lastRow - row.jjg4());
					mapped.OY9o(row.vY95());
					mapped.RYTA(row.JYTH());
					mapped.dYTl(row.jYTR());
					mapped.vYTG(row.HYTq());
					mapped.kYFk(row.iYF7());
					rowMap[row] = mapped;
					rows.fj57();
				}
				MapCellIds(graph, orientedGrid, cellIds, orientedCellIds, true);
				break;
			}
			case 3:
			{
				// Columns become rows in reversed order; rows become columns, reversed only when
				// mirrored.
				orientedGrid = new TlzK(grid.DYFa().Count, grid.eYFs().Count);
				int lastColumn = grid.DYFa().Count - 1;
				WVYw columns = grid.DYFa().Cursor();
				while (columns.vj5N())
				{
					alzP column = (alzP)columns.sj55;
					zhHu mapped = orientedGrid.ajSm(lastColumn - column.jjg4());
					mapped.OY9o(column.vY95());
					mapped.RYTA(column.IYFu());
					mapped.dYTl(column.IYF9());
					mapped.vYTG(column.sYF1());
					mapped.kYFk(column.iYF7());
					columnMap[column] = mapped;
					columns.fj57();
				}
				int lastRow = grid.eYFs().Count - 1;
				WVYw rows = grid.eYFs().Cursor();
				while (rows.vj5N())
				{
					zhHu row = (zhHu)rows.sj55;
					alzP mapped;
					if (!mirrored)
					{
						mapped = orientedGrid.wYFn(row.jjg4());
						mapped.LYFU(row.jYTR());
						mapped.KYFm(row.HYTq());
					}
					else
					{
						mapped = orientedGrid.wYFn(lastRow - row.jjg4());
						mapped.LYFU(row.HYTq());
						mapped.KYFm(row.jYTR());
					}
					mapped.OY9o(row.vY95());
					mapped.vYF3(row.JYTH());
					mapped.kYFk(row.iYF7());
					rowMap[row] = mapped;
					rows.fj57();
				}
				MapCellIds(graph, orientedGrid, cellIds, orientedCellIds, false);
				break;
			}
			}
			graph.ujeh(TlzK.slza, orientedCellIds);
			graph.ujeh(TlzK.Mlzs, Jh3E.oh3x(orientedGrid));
			return orientedGrid;
		}

		/// <summary>
		/// Gives every node with a cell id the matching id in orientedGrid; nodes without one get
		/// no entry. When keepAxes is false an original column is looked up in columnMap for its
		/// new row and an original row in rowMap for its new column. Spanning ids gather the mapped
		/// lines of all their cells for YYFC; single ids go through WYFD.
		/// </summary>
		private void MapCellIds(LqyC graph, TlzK orientedGrid, IDataProvider cellIds, NqCc orientedCellIds, bool keepAxes)
		{
			Bqwq rowSource = keepAxes ? rowMap : columnMap;
			Bqwq columnSource = keepAxes ? columnMap : rowMap;
			gqJh nodes = graph.Vjbm();
			while (nodes.vj5N())
			{
				rAp6 node = nodes.qjnJ;
				ihHA cellId = (ihHA)cellIds.Get(node);
				if (cellId != null)
				{
					if (cellId.kYFS())
					{
						qqOh columns = new qqOh();
						qqOh rows = new qqOh();
						IIterator cells = mqf8.b(cellId.MYFw);
						while (cells.HasNext())
						{
							ihHA.Cell cell = (ihHA.Cell)cells.Next();
							zhHu row = (zhHu)((!keepAxes) ? rowSource[cell.EhHR] : rowSource[cell.Row]);
							rows.Add(row);
							alzP column = (alzP)((!keepAxes) ? columnSource[cell.Row] : columnSource[cell.EhHR]);
							columns.Add(column);
						}
						ihHA mappedCellId = orientedGrid.YYFC(rows, columns);
						orientedCellIds.Set(node, mappedCellId);
					}
					else
					{
						zhHu row = (zhHu)((!keepAxes) ? rowSource[cellId.gYF4] : rowSource[cellId.Bj5G]);
						alzP column = (alzP)((!keepAxes) ? columnSource[cellId.Bj5G] : columnSource[cellId.gYF4]);
						ihHA mappedCellId = orientedGrid.WYFD(row, column);
						orientedCellIds.Set(node, mappedCellId);
					}
				}
				nodes.fj57();
			}
		}

		/// <summary>
		/// Key of the graph provider read by GetOrientationData, taken from zAM9.FAMd.
		/// </summary>
		[NotNull]
		private static readonly mhh5<zAM9> OrientationDataKey = zAM9.FAMd;
	}
}
