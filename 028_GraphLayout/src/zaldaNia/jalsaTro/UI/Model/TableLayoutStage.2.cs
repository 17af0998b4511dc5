/*
 * Turns the tables of a graph into one shared partition grid for a hierarchic layout, and later
 * writes the resulting row and column sizes back to those tables. Prepare flattens each table into
 * a copy that holds only its leaf rows and columns. It merges those into grid lines: shared by
 * index along one axis, appended per table with a spacer line along the other. It then builds the
 * partition grid, assigns each node a cell, and registers grid and cell map under the graph's
 * partition data-provider keys, keeping any providers that were there before. Restore later reads
 * the sizes the grid reports, applies them to the original tables inside one undo unit, and calls
 * Cleanup, which reinstates the saved providers. Prepare throws if called again before Cleanup,
 * and while not prepared GetColumnLayout and GetRowLayout return the Size of the tables' leaves
 * unchanged.
 */
namespace zaldaNia.jalsaTro.UI.Model
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;
	using zaldaNia.Support;
	using zaldaNia.Canvas.Model;
	using zaldaNia.jalsaTro.Layout.Hierarchic;
	using zaldaNia.jalsaTro.Layout.Hierarchic.Incremental;
	using zaldaNia.Canvas.Geometry;
	using zaldaNia.Canvas.Geometry.Structs;
	using zaldaNia.Support.Extensions;
	using zaldaNia.Canvas.Model.Impl;

	public class TableLayoutStage
	{
		/// <summary>
		/// Built by CreatePartitionGrid with one line more than the merged grid along the stacking
		/// axis; AssignCells puts the nodes that belong to no table on that extra last row or
		/// column.
		/// </summary>
		private zaldaNia.jalsaTro.Layout.Hierarchic.Incremental.hbabdchbdccpm partitionGrid;
		/// <summary>
		/// Cell of each node, filled by AssignCells and registered under PartitionCellDpKey by
		/// RegisterDataProviders.
		/// </summary>
		private afsiqse<INode, lfddciskohilbma> cellIds;
		/// <summary>
		/// Cell provider that was registered before RegisterDataProviders replaced it;
		/// RestoreDataProviders puts it back, and null means there is nothing to restore.
		/// </summary>
		private afsiqse<INode, lfddciskohilbma> oldCellIds;
		/// <summary>
		/// Grid provider that was registered before this stage replaced it, handled the same way as
		/// oldCellIds.
		/// </summary>
		private afsiqse<object, hbabdchbdccpm> oldPartitionGrid;
		/// <summary>
		/// True only after Prepare got through every step; its early returns for a graph without
		/// table info or without tables leave it false, so the size methods fall back to the
		/// tables' own sizes.
		/// </summary>
		internal bool Prepared
		{
			get { return prepared; }
		}
		/// <summary>
		/// Minimum size of the spacer row or column appended after each table, keeping neighbouring
		/// tables at least this far apart along the stacking axis.
		/// </summary>
		public double MinimalTableDistance
		{
			get { return minimalTableDistance; }
			set { minimalTableDistance = value; }
		}
		/// <summary>
		/// Holds every per-run map and the merged grid lines; created by Prepare and dropped by
		/// Cleanup.
		/// </summary>
		private TableGraphBuilder builder;
		private double minimalTableDistance = 50;
		/// <summary>
		/// When true, leaf copies use cgckfgpmdgkmqtbpreq instead of their size as lower bound, and
		/// the remainder rule for a narrower table's last line in BuildGridItems* is skipped.
		/// </summary>
		private bool compactionEnabled = true;
		private bool prepared;
		/// <summary>
		/// Chooses the stacking axis: true gives each table its own block of grid rows over shared
		/// columns, false its own block of grid columns over shared rows.
		/// </summary>
		private bool horizontalLayout;
		/// <summary>
		/// When true, the builder sorts tables by their current position (Y for horizontal, X for
		/// vertical) before copies are made, so the stacking order follows the existing drawing.
		/// </summary>
		private bool fromSketch;
		public bool CompactionEnabled
		{
			get { return compactionEnabled; }
			set { compactionEnabled = value; }
		}
		public bool HorizontalLayout
		{
			get { return horizontalLayout; }
			set { horizontalLayout = value; }
		}
		public bool FromSketch
		{
			get { return fromSketch; }
			set { fromSketch = value; }
		}
		/// <summary>
		/// The order of steps matters: copies must exist before grid items are merged, grid items
		/// before the partition grid can be sized, and cellIds must be filled before it is
		/// registered.
		/// </summary>
		public virtual void Prepare ( IGraph graph )
		{
			if ( prepared ) throw new ArgumentException ( "Instance already prepared. Call Cleanup first." );
			ITableGraphInfo info = TableSupport.moaaoircjpepnht ( graph );
			if ( info == null ) return;
			builder = new TableGraphBuilder ( graph, this );
			// With no tables nothing is registered and prepared stays false.
			if ( System.Linq.Enumerable.Count<ITable> ( builder.Tables ) == 0 ) return;
			foreach ( ITable child in builder.Tables )
			{
				CreateTableCopy ( child );
			}
			if ( HorizontalLayout )
			{
				BuildGridItemsHorizontal ();
			}
			else
			{
				BuildGridItemsVertical ();
			}
			CreatePartitionGrid ( graph );
			RegisterDataProviders ( graph );
			prepared = true;
		}
		/// <summary>
		/// The copy's rows and columns are the original's leaves with ancestor insets folded in
		/// (outer insets start at zero); the table's own insets stay on the copy so later code adds
		/// them only at its first and last lines.
		/// </summary>
		private void CreateTableCopy ( ITable table )
		{
			maosl layout = new maosl ();
			CopyColumns ( table.kpdhplrmsi, layout, new InsetsD ( 0 ) );
			CopyRows ( table.ttrmhij, layout, new InsetsD ( 0 ) );
			layout.khrhsl = table.khrhsl;
			builder.AddCopy ( table, layout );
		}
		/// <summary>
		/// Example: in horizontal mode 7 merged grid rows and 2 shared columns give an 8-by-2 grid
		/// whose last row holds the table-less nodes; vertical mode adds the extra column instead.
		/// </summary>
		private void CreatePartitionGrid ( IGraph graph )
		{
			if ( HorizontalLayout )
			{
				partitionGrid = new zaldaNia.jalsaTro.Layout.Hierarchic.Incremental.hbabdchbdccpm ( builder.GridRows.Count + 1, builder.GridColumns.Count );
				partitionGrid.fggfticoclpatkjgrda = false;
				partitionGrid.pidlccedkbhlcbgf = false;
			}
			else
			{
				partitionGrid = new zaldaNia.jalsaTro.Layout.Hierarchic.Incremental.hbabdchbdccpm ( builder.GridRows.Count, builder.GridColumns.Count + 1 );
				partitionGrid.fggfticoclpatkjgrda = false;
				partitionGrid.pidlccedkbhlcbgf = false;
			}
			cellIds = new ofbfkfqfskpgadgp<INode, lfddciskohilbma> ();
			if ( HorizontalLayout )
			{
				ConfigureGridForHorizontalLayout ();
			}
			else
			{
				ConfigureGridForVerticalLayout ();
			}
			AssignCells ( graph );
		}
		/// <summary>
		/// A node's cell is chosen by three cases: a table node spans all grid lines of its table,
		/// a node owned by a table gets the single cell under its position, and any other node that
		/// is not excluded goes to the extra last line.
		/// </summary>
		private void AssignCells ( IGraph graph )
		{
			int lastLineIndex = HorizontalLayout ? partitionGrid.Rows.Count - 1 : partitionGrid.Columns.Count - 1;
			foreach ( INode node in graph.Nodes )
			{
				int a, b, c, d;
				ITable parentTable;
				if ( ( parentTable = builder.GetTable ( node ) ) != null )
				{
					ITable copy = builder.CopyMap [ parentTable ];
					// Example, horizontal: a copy at row offset 5 with 3 leaf rows and 4 grid
					// columns spans rows 5 to 7 and columns 0 to 3; the spacer row after it is not
					// included.
					a = HorizontalLayout ? builder.TableOffsets [ copy ] : 0;
					c = HorizontalLayout ? a + System.Linq.Enumerable.Count<IRow> ( copy.ttrmhij.Rows ) - 1 : builder.GridRows.Count - 1;
					b = HorizontalLayout ? 0 : builder.TableOffsets [ copy ];
					d = HorizontalLayout ? builder.GridColumns.Count - 1 : b + System.Linq.Enumerable.Count<IColumn> ( copy.kpdhplrmsi.Columns ) - 1;
					cellIds [ node ] = partitionGrid.nmjghaprpifjihes ( a, b, c, d );
				}
				else if ( ( parentTable = builder.GetOwnerTable ( node ) ) != null )
				{
					// These are already grid indexes, including the table's offset along the
					// stacking axis.
					a = GetRowIndex ( node, parentTable );
					b = GetColumnIndex ( node, parentTable );
					// GetRowIndex and GetColumnIndex return the table's first row or column rather
					// than -1 when nothing matches, so in practice this check does not trigger for them.
					if ( a < 0 || b < 0 ) throw new System.ArgumentException ( "Found no row or column for node!! " + node );
					cellIds [ node ] = partitionGrid.msnkmqbsiakq ( a, b );
				}
				else
				{
					// Excluded nodes are inner nodes with children inside a table; they get no
					// cell at all.
					if ( builder.IsExcluded ( node ) ) continue;
					if ( HorizontalLayout )
					{
						cellIds [ node ] = partitionGrid.msnkmqbsiakq ( lastLineIndex, 0 );
					}
					else
					{
						cellIds [ node ] = partitionGrid.msnkmqbsiakq ( 0, lastLineIndex );
					}
				}
			}
		}
		/// <summary>
		/// Copies each shared grid row's minimum size and top and bottom insets to its row policy,
		/// then each appended grid column's values to its column policy; the grid's extra last
		/// column is left untouched.
		/// </summary>
		private void ConfigureGridForVerticalLayout ()
		{
			int colIdx = 0;
			int rowIdx = 0;
			oggpcfoipidba rowLayoutPolicy = null;
			foreach ( RowItem ac in builder.GridRows )
			{
				rowLayoutPolicy = partitionGrid.aotfge ( rowIdx );
				rowLayoutPolicy.ncpcfaempklqp = ac.MinimumSize;
				rowLayoutPolicy.cpmdqfgl = ac.khrhsl.Top;
				rowLayoutPolicy.iltrjlpknng = ac.khrhsl.Bottom;
				rowIdx++;
			}
			// rowLayoutPolicy now points at the last shared row, or is null when there are none.
			// BuildGridItemsVertical merged table top insets only into row 0, so the largest
			// bottom table inset is added here. Example: bottoms 4 and 9 add 9 to both its bottom
			// inset and its minimum size.
			if ( rowLayoutPolicy != null )
			{
				IEnumerable<ITable> tables = builder.Copies;
				double initValue = 0;
				Func<double, ITable, double> seed = ( cx, cl ) => Math.Max ( cx, eqpeflbbjmbjcgm.eihtqikmkcechfosggpp ( cl ).Bottom );
				var bottomSize = tables.Aggregate ( initValue, seed );
				rowLayoutPolicy.iltrjlpknng += bottomSize;
				rowLayoutPolicy.ncpcfaempklqp += bottomSize;
			}
			foreach ( ColumnItem cl in builder.GridColumns )
			{
				doomsnotahhgjcka clp = partitionGrid.rifqjnmaq ( colIdx );
				clp.kmgbqjritfrt = cl.MinimumSize;
				clp.qgmhedods = cl.khrhsl.Left;
				clp.khmeqcnpja = cl.khrhsl.Right;
				colIdx++;
			}
		}
		/// <summary>
		/// Mirror of the vertical case: shared columns first, the last one growing by the largest
		/// right table inset, then every appended grid row, spacer rows included, is copied to its
		/// row policy.
		/// </summary>
		private void ConfigureGridForHorizontalLayout ()
		{
			int rowIdx = 0;
			int colIdx = 0;
			doomsnotahhgjcka cp = null;
			foreach ( ColumnItem cl in builder.GridColumns )
			{
				cp = partitionGrid.rifqjnmaq ( colIdx );
				cp.kmgbqjritfrt = cl.MinimumSize;
				cp.qgmhedods = cl.khrhsl.Left;
				cp.khmeqcnpja = cl.khrhsl.Right;
				colIdx++;
			}
			if ( cp != null )
			{
				IEnumerable<ITable> tables = builder.Copies;
				double initValue = 0;
				Func<double, ITable, double> seed = ( cx, cl ) => Math.Max ( cx, eqpeflbbjmbjcgm.eihtqikmkcechfosggpp ( cl ).Right );
				var rightSize = tables.Aggregate ( initValue, seed );
				cp.khmeqcnpja += rightSize;
				cp.kmgbqjritfrt += rightSize;
			}
			foreach ( RowItem ac in builder.GridRows )
			{
				oggpcfoipidba rlp = partitionGrid.aotfge ( rowIdx );
				rlp.ncpcfaempklqp = ac.MinimumSize;
				rlp.cpmdqfgl = ac.khrhsl.Top;
				rlp.iltrjlpknng = ac.khrhsl.Bottom;
				rowIdx++;
			}
		}
		/// <summary>
		/// Previous providers are read and removed before the new ones are added, and are kept in
		/// oldPartitionGrid and oldCellIds so RestoreDataProviders can reinstate them.
		/// </summary>
		private void RegisterDataProviders ( IGraph graph )
		{
			IDataProvider sp = graph.ocfoccstcseegi;
			oldPartitionGrid = sp.bnhbbjmli<object, hbabdchbdccpm> ( hbabdchbdccpm.PartitionGridDpKey );
			if ( oldPartitionGrid != null ) sp.gjbqqqipefph ( hbabdchbdccpm.PartitionGridDpKey );
			bodihggtgdmffkntmjmokcmt.qodicgihlrjfgbcep<object, hbabdchbdccpm> ( sp, hbabdchbdccpm.PartitionGridDpKey, partitionGrid );
			oldCellIds = sp.bnhbbjmli<INode, lfddciskohilbma> ( hbabdchbdccpm.PartitionCellDpKey );
			if ( oldCellIds != null ) sp.gjbqqqipefph ( hbabdchbdccpm.PartitionCellDpKey );
			sp.ldtcfgnod<INode, lfddciskohilbma> ( hbabdchbdccpm.PartitionCellDpKey, cellIds );
		}
		/// <summary>
		/// Sorts descending, so the table with the most leaf rows comes first.
		/// </summary>
		private static int CompareByRowCount ( ITable first, ITable second )
		{
			return System.Linq.Enumerable.Count<IRow>(second.ttrmhij.Rows).CompareTo(System.Linq.Enumerable.Count<IRow>(first.ttrmhij.Rows));
		}
		private static int CompareByColumnCount ( ITable first, ITable second )
		{
			return System.Linq.Enumerable.Count<IColumn>(second.kpdhplrmsi.Columns).CompareTo(System.Linq.Enumerable.Count<IColumn>(first.kpdhplrmsi.Columns));
		}
		/// <summary>
		/// Merges the columns of all copies by index into shared grid columns, then appends each
		/// copy's rows followed by a spacer row. Because the list is sorted by descending column
		/// count, the first table creates every grid column and later tables only raise minimum
		/// sizes and insets of existing ones.
		/// </summary>
		private void BuildGridItemsHorizontal ()
		{
			List<ITable> list = System.Linq.Enumerable.ToList<ITable>(builder.Copies);
			list.Sort ( CompareByColumnCount );
			foreach ( ITable nextTable in list )
			{
				// maxTM holds this table's insets; only its left part is used here, and only for
				// grid column 0.
				InsetsD maxTM = eqpeflbbjmbjcgm.eihtqikmkcechfosggpp ( nextTable );
				int nextCol = 0;
				int colCount = System.Linq.Enumerable.Count<IColumn>(nextTable.kpdhplrmsi.Columns);
				IColumn lastCol = System.Linq.Enumerable.Last<IColumn>(nextTable.kpdhplrmsi.Columns);
				foreach ( IColumn tc in nextTable.kpdhplrmsi.Columns )
				{
					bool isLastColumn = tc == lastCol;
					double minimumSize = tc.disktkhpnee;
					if ( nextCol >= builder.GridColumns.Count )
					{
						ColumnItem newCol = new ColumnItem ();
						newCol.MinimumSize = tc.disktkhpnee;
						newCol.khrhsl = tc.khrhsl;
						newCol.Size = oqigiscqjgbdtlpg.prfiotobgkmeh ( tc );
						if ( nextCol == 0 )
						{
							newCol.MinimumSize += maxTM.Left;
							newCol.khrhsl = newCol.khrhsl.cohlbahtmcs ( new InsetsD ( maxTM.Left, 0, 0, 0 ) );
						}
						builder.GridColumns.Add ( newCol );
					}
					else
					{
						ColumnItem gridCol = System.Linq.Enumerable.ElementAt<ColumnItem>(builder.GridColumns, nextCol);
						// Without compaction, the last column of a narrower table gets whatever
						// width is left in CalculateColumnWidths, so it only demands the part
						// beyond the following columns' minimums. Example: need 100, grid column
						// 60, following minimums 30 and 20 give 100 - 50 = 50, and max(60, 50)
						// keeps 60.
						if ( !CompactionEnabled && isLastColumn && colCount < builder.GridColumns.Count && minimumSize > gridCol.MinimumSize )
						{
							double followingSize = 0;
							for ( int index = nextCol + 1; index < builder.GridColumns.Count; index++ )
							{
								followingSize += builder.GridColumns [ index ].MinimumSize;
							}
							minimumSize = Math.Max ( 0, minimumSize - followingSize );
						}
						double leftInset;
						if ( nextCol == 0 )
						{
							// Column 0 also carries the table's left inset, both in its minimum
							// size and in its left inset.
							gridCol.MinimumSize = Math.Max ( gridCol.MinimumSize, minimumSize + maxTM.Left );
							leftInset = Math.Max ( gridCol.khrhsl.Left, tc.khrhsl.Left + maxTM.Left );
						}
						else
						{
							gridCol.MinimumSize = Math.Max ( gridCol.MinimumSize, minimumSize );
							leftInset = Math.Max ( gridCol.khrhsl.Left, tc.khrhsl.Left );
						}
						// Left and right insets keep the largest value seen across tables; top and
						// bottom stay as they were.
						gridCol.khrhsl = new InsetsD ( leftInset, gridCol.khrhsl.Top, Math.Max ( gridCol.khrhsl.Right, tc.khrhsl.Right ), gridCol.khrhsl.Bottom );
					}
					nextCol++;
				}
			}
			// Rows are appended in Copies order, not the sorted order, and TableOffsets records
			// the grid row where each copy's first row lands.
			foreach ( ITable nextTable in builder.Copies )
			{
				builder.TableOffsets [ nextTable ] = builder.GridRows.Count;
				InsetsD tableInset = eqpeflbbjmbjcgm.eihtqikmkcechfosggpp ( nextTable );
				int nextRow = 0;
				RowItem lastRow = null;
				foreach ( IRow tr in nextTable.ttrmhij.Rows )
				{
					RowItem newRow = new RowItem ();
					newRow.MinimumSize = tr.disktkhpnee;
					newRow.khrhsl = tr.khrhsl;
					newRow.Size = oqigiscqjgbdtlpg.prfiotobgkmeh ( tr );
					lastRow = newRow;
					builder.GridRows.Add ( lastRow );
					// The table's top inset is merged into its first row and its bottom inset into
					// its last, so insets, minimum size and size all include them.
					if ( nextRow == 0 )
					{
						lastRow.khrhsl = lastRow.khrhsl.cohlbahtmcs ( new InsetsD ( 0, tableInset.Top, 0, 0 ) );
						lastRow.MinimumSize += tableInset.Top;
						lastRow.Size += tableInset.Top;
					}
					nextRow++;
				}
				if ( lastRow != null )
				{
					lastRow.khrhsl = lastRow.khrhsl.cohlbahtmcs ( new InsetsD ( 0, 0, 0, tableInset.Bottom ) );
					lastRow.MinimumSize += tableInset.Bottom;
					lastRow.Size += tableInset.Bottom;
				}
				// A spacer follows every table, the last one included; it sets only a minimum
				// size.
				RowItem dummyRow = new RowItem ();
				dummyRow.MinimumSize = MinimalTableDistance;
				builder.GridRows.Add ( dummyRow );
			}
		}
		/// <summary>
		/// Vertical counterpart: rows are shared by index, with tables sorted by descending row
		/// count, and columns are appended per table with a spacer column after each.
		/// </summary>
		private void BuildGridItemsVertical ()
		{
			List<ITable> list = System.Linq.Enumerable.ToList<ITable>(builder.Copies);
			list.Sort ( CompareByRowCount );
			foreach ( ITable nextTable in list )
			{
				InsetsD maxTM = eqpeflbbjmbjcgm.eihtqikmkcechfosggpp ( nextTable );
				int nextRow = 0;
				int rowCount = System.Linq.Enumerable.Count<IRow>(nextTable.ttrmhij.Rows);
				IRow lastRow = System.Linq.Enumerable.Last<IRow>(nextTable.ttrmhij.Rows);
				foreach ( IRow tr in nextTable.ttrmhij.Rows )
				{
					bool isLastRow = tr == lastRow;
					double minimumSize = tr.disktkhpnee;
					if ( nextRow >= builder.GridRows.Count )
					{
						RowItem newRow = new RowItem ();
						newRow.MinimumSize = minimumSize;
						newRow.khrhsl = tr.khrhsl;
						newRow.Size = oqigiscqjgbdtlpg.prfiotobgkmeh ( tr );
						if ( nextRow == 0 )
						{
							newRow.MinimumSize += maxTM.Top;
							newRow.khrhsl = newRow.khrhsl.cohlbahtmcs ( new InsetsD ( 0, maxTM.Top, 0, 0 ) );
						}
						builder.GridRows.Add ( newRow );
					}
					else
					{
						RowItem gridRow = System.Linq.Enumerable.ElementAt<RowItem>(builder.GridRows, nextRow);
						// Same remainder rule as for columns in the horizontal case, applied to
						// the table's last row.
						if ( !CompactionEnabled && isLastRow && rowCount < builder.GridRows.Count && minimumSize > gridRow.MinimumSize )
						{
							double followingSize = 0;
							for ( int index = nextRow + 1; index < builder.GridRows.Count; index++ )
							{
								followingSize += builder.GridRows [ index ].MinimumSize;
							}
							minimumSize = Math.Max ( 0, minimumSize - followingSize );
						}
						double topInset;
						if ( nextRow == 0 )
						{
							gridRow.MinimumSize = Math.Max ( gridRow.MinimumSize, minimumSize + maxTM.Top );
							topInset = Math.Max ( gridRow.khrhsl.Top, tr.khrhsl.Top + maxTM.Top );
						}
						else
						{
							gridRow.MinimumSize = Math.Max ( gridRow.MinimumSize, minimumSize );
							topInset = Math.Max ( gridRow.khrhsl.Top, tr.khrhsl.Top );
						}
						gridRow.khrhsl = new InsetsD ( gridRow.khrhsl.Left, topInset, gridRow.khrhsl.Right, Math.Max ( gridRow.khrhsl.Bottom, tr.khrhsl.Bottom ) );
					}
					nextRow++;
				}
			}
			// Here TableOffsets gives each copy's first grid column.
			foreach ( ITable nextTable in builder.Copies )
			{
				builder.TableOffsets [ nextTable ] = builder.GridColumns.Count;
				InsetsD tableInset = eqpeflbbjmbjcgm.eihtqikmkcechfosggpp ( nextTable );
				int nextCol = 0;
				ColumnItem lastCol = null;
				foreach ( IColumn tc in nextTable.kpdhplrmsi.Columns )
				{
					ColumnItem newCol = new ColumnItem ();
					newCol.MinimumSize = tc.disktkhpnee;
					newCol.khrhsl = tc.khrhsl;
					newCol.Size = oqigiscqjgbdtlpg.prfiotobgkmeh ( tc );
					lastCol = newCol;
					builder.GridColumns.Add ( lastCol );
					if ( nextCol == 0 )
					{
						lastCol.khrhsl = lastCol.khrhsl.cohlbahtmcs ( new InsetsD ( tableInset.Left, 0, 0, 0 ) );
						lastCol.MinimumSize += tableInset.Left;
						lastCol.Size += tableInset.Left;
					}
					nextCol++;
				}
				if ( lastCol != null )
				{
					lastCol.khrhsl = lastCol.khrhsl.cohlbahtmcs ( new InsetsD ( 0, 0, tableInset.Right, 0 ) );
					lastCol.MinimumSize += tableInset.Right;
					lastCol.Size += tableInset.Right;
				}
				ColumnItem dummyCol = new ColumnItem ();
				dummyCol.MinimumSize = MinimalTableDistance;
				builder.GridColumns.Add ( dummyCol );
			}
		}
		/// <summary>
		/// Sizes are applied only when prepared, and all table changes go into one compound undo
		/// unit when the graph yields an rnmqtengloqr. Cleanup runs in every case.
		/// </summary>
		public virtual void Restore ( IGraph graph )
		{
			if ( Prepared )
			{
				rnmqtengloqr um = zaldaNia.Support.Extensions.lfejnmaltonellqd.Get<rnmqtengloqr>(graph);
				iogsdpjfhinrb undoBuilder = null;
				if ( um != null ) undoBuilder = um.ktfrsigpn("Undo Automatic Table Layout", "Undo Automatic Table Layout");
				// Iterates the original tables; the size methods reach each copy through CopyMap.
				foreach ( ITable rootTable in builder.Tables )
				{
					ApplyTableSizes ( rootTable );
				}
				if ( undoBuilder != null ) undoBuilder.End ();
			}
			Cleanup ( graph );
		}
		/// <summary>
		/// RestoreDataProviders must run before prepared is cleared, because it checks Prepared to
		/// decide whether to reinstate the saved providers.
		/// </summary>
		public virtual void Cleanup ( IGraph graph )
		{
			RestoreDataProviders ( graph );
			builder = null;
			prepared = false;
		}
		private void RestoreDataProviders ( IGraph graph )
		{
			if ( Prepared )
			{
				IDataProvider sp = graph.ocfoccstcseegi;
				sp.gjbqqqipefph ( hbabdchbdccpm.PartitionGridDpKey );
				if ( oldPartitionGrid != null )
				{
					sp.ldtcfgnod<object, hbabdchbdccpm> ( hbabdchbdccpm.PartitionGridDpKey, oldPartitionGrid );
					oldPartitionGrid = null;
				}
				sp.gjbqqqipefph ( hbabdchbdccpm.PartitionCellDpKey );
				if ( oldCellIds != null )
				{
					sp.ldtcfgnod<INode, lfddciskohilbma> ( hbabdchbdccpm.PartitionCellDpKey, oldCellIds );
					oldCellIds = null;
				}
			}
			// Grid and cell map are dropped even when Prepare never completed.
			partitionGrid = null;
			cellIds = null;
		}
		private void ApplyTableSizes ( ITable table )
		{
			ApplyRowSizes ( table );
			ApplyColumnSizes ( table );
		}
		/// <summary>
		/// Returns one width per leaf column. When prepared, widths come from the partition grid
		/// through the table's copy; otherwise they are the Size of the leaves that onnekqblf
		/// yields for the original.
		/// </summary>
		public virtual double[] GetColumnLayout ( ITable originalTable, RectD nodeLayout )
		{
			if ( Prepared )
			{
				// The dictionary indexer throws if this table was not copied during Prepare.
				ITable fixTable = builder.CopyMap [ originalTable ];
				InsetsD inset = eqpeflbbjmbjcgm.eihtqikmkcechfosggpp ( fixTable );
				double [] colWidths = new double [ fixTable.kpdhplrmsi.Columns.Count () ];
				CalculateColumnWidths ( fixTable, inset, colWidths, nodeLayout );
				return colWidths;
			}
			else
			{
				return oqigiscqjgbdtlpg.onnekqblf(originalTable.kpdhplrmsi).Select(child => child.Size).ToArray();
			}
		}
		public virtual double[] GetRowLayout ( ITable originalTable, RectD nodeLayout )
		{
			if ( Prepared )
			{
				ITable fixTable = builder.CopyMap [ originalTable ];
				InsetsD inset = eqpeflbbjmbjcgm.eihtqikmkcechfosggpp ( fixTable );
				double [] rowHeights = new double [ fixTable.ttrmhij.Rows.Count () ];
				CalculateRowHeights ( fixTable, inset, rowHeights, nodeLayout );
				return rowHeights;
			}
			else
			{
				return oqigiscqjgbdtlpg.onnekqblf(originalTable.ttrmhij).Select(child => child.Size).ToArray();
			}
		}
		private void ApplyColumnSizes ( ITable table )
		{
			// Widths are computed against the table node's current layout, which matters in
			// horizontal mode where the last column takes the leftover width. The index pairing
			// below relies on onnekqblf yielding leaves in the same depth-first order in which
			// CopyColumns created the copy's columns.
			var list = GetColumnLayout(table, zaldaNia.Support.Extensions.sksnsjopjgbleqhibga.gpnlqdd(builder.GetTableNode(table).Layout));
			var i = 0;
			foreach ( ITableItem child in oqigiscqjgbdtlpg.onnekqblf(table.kpdhplrmsi) )
			{
				table.samjirs ( child, list [ i ] );
				i++;
			}
			// Afterwards each top-level column is walked so that group columns get the sum of
			// their children.
			foreach ( IColumn col in table.kpdhplrmsi.Columns )
			{
				ApplyColumnSize ( col, table );
			}
		}
		/// <summary>
		/// Each width is the grid column's cekfhdcfonafj minus the qtofddethbatgnhf part of the
		/// leaf's stored ItemInsets. The first column also loses the table's left inset and the
		/// last its right inset.
		/// </summary>
		private void CalculateColumnWidths ( ITable table, InsetsD tableInsets, double [] widths, RectD nodeLayout )
		{
			var firstIndex = 0;
			var lastIndex = System.Linq.Enumerable.Count<IColumn>(table.kpdhplrmsi.Columns) - 1;
			double cumulativeWidth = 0;
			// Columns are shared here, so indexes need no offset, and the last column gets the
			// node width minus the earlier grid widths. Example: node width 300 with earlier
			// widths 80 and 100 leaves 120 before insets are subtracted.
			if ( HorizontalLayout )
			{
				foreach ( IColumn to in table.kpdhplrmsi.Columns )
				{
					var mapColumnPolicy = partitionGrid.rifqjnmaq ( firstIndex );
					var col = builder.ItemInsets [ to ];
					double actualWidth;
					if ( firstIndex == lastIndex ) actualWidth = ( ( ftpobftnsc ) nodeLayout ).Width - cumulativeWidth;
					else
					{
						actualWidth = mapColumnPolicy.cekfhdcfonafj;
						cumulativeWidth += mapColumnPolicy.cekfhdcfonafj;
					}
					actualWidth -= col.qtofddethbatgnhf;
					if ( firstIndex == 0 ) actualWidth -= tableInsets.Left;
					if ( firstIndex == lastIndex ) actualWidth -= tableInsets.Right;
					widths [ firstIndex ] = actualWidth;
					firstIndex++;
				}
			}
			else
			{
				// The table's columns start at its TableOffsets entry, and every column, the last
				// included, takes its width from the grid.
				foreach ( IColumn to in table.kpdhplrmsi.Columns )
				{
					var mapColumnPolicy = partitionGrid.rifqjnmaq ( firstIndex + builder.TableOffsets [ table ] );
					var col = builder.ItemInsets [ to ];
					var actualWidth = mapColumnPolicy.cekfhdcfonafj - col.qtofddethbatgnhf;
					if ( firstIndex == 0 ) actualWidth -= tableInsets.Left;
					if ( firstIndex == lastIndex ) actualWidth -= tableInsets.Right;
					widths [ firstIndex ] = actualWidth;
					firstIndex++;
				}
			}
		}
		private void ApplyRowSizes ( ITable table )
		{
			var list = GetRowLayout(table, zaldaNia.Support.Extensions.sksnsjopjgbleqhibga.gpnlqdd(builder.GetTableNode(table).Layout));
			var i = 0;
			foreach ( ITableItem child in oqigiscqjgbdtlpg.onnekqblf(table.ttrmhij) )
			{
				table.samjirs ( child, list [ i ] );
				i++;
			}
			foreach ( IRow row in table.ttrmhij.Rows )
			{
				ApplyRowSize ( row, table );
			}
		}
		/// <summary>
		/// Mirror of CalculateColumnWidths: in vertical mode rows are shared and the last row takes
		/// the node height minus the earlier rows; in horizontal mode rows are offset by the
		/// table's TableOffsets entry.
		/// </summary>
		private void CalculateRowHeights ( ITable table, InsetsD tableInsets, double [] heights, RectD nodeLayout )
		{
			var firstIndex = 0;
			var lastIndex = System.Linq.Enumerable.Count<IRow>(table.ttrmhij.Rows) - 1;
			double cumulativeHeigth = 0;
			if ( HorizontalLayout )
			{
				foreach ( IRow tr in table.ttrmhij.Rows )
				{
					var mapRowPolicy = partitionGrid.aotfge ( firstIndex + builder.TableOffsets [ table ] );
					var row = builder.ItemInsets [ tr ];
					var actualHeight = mapRowPolicy.hdfmagqeqibfts - row.ghshahcfrgejjb;
					if ( firstIndex == 0 ) actualHeight -= tableInsets.Top;
					if ( firstIndex == lastIndex ) actualHeight -= tableInsets.Bottom;
					heights [ firstIndex ] = actualHeight;
					firstIndex++;
				}
			}
			else
			{
				foreach ( IRow tr in table.ttrmhij.Rows )
				{
					var mapRowPolicy = partitionGrid.aotfge ( firstIndex );
					var row = builder.ItemInsets [ tr ];
					double actualHeight;
					if ( firstIndex == lastIndex ) actualHeight = ( ( ftpobftnsc ) nodeLayout ).Height - cumulativeHeigth;
					else
					{
						actualHeight = mapRowPolicy.hdfmagqeqibfts;
						cumulativeHeigth += mapRowPolicy.hdfmagqeqibfts;
					}
					actualHeight -= row.ghshahcfrgejjb;
					if ( firstIndex == 0 ) actualHeight -= tableInsets.Top;
					if ( firstIndex == lastIndex ) actualHeight -= tableInsets.Bottom;
					heights [ firstIndex ] = actualHeight;
					firstIndex++;
				}
			}
		}
		/// <summary>
		/// Walks the copy's leaf columns left to right, each as wide as prfiotobgkmeh reports plus
		/// the table's left or right inset at the ends. It matches the X offset of the node's
		/// rdhmogmfr point from the table node's cioknajtne point against each interval (start,
		/// end]. Example: widths 50+10, 40 and 70 with offset 75 give 60 &lt; 75 &lt;= 100, so
		/// column 1, plus the table offset in vertical mode.
		/// </summary>
		private int GetColumnIndex ( INode node, ITable table )
		{
			INode parent = builder.GetTableNode ( table );
			PointD dif = zaldaNia.Support.Extensions.sksnsjopjgbleqhibga.rdhmogmfr ( node.Layout ) - zaldaNia.Support.Extensions.sksnsjopjgbleqhibga.cioknajtne ( parent.Layout );
			double cumulativeWidth = 0;
			int firstIndex = 0;
			ITable topMostTable = builder.CopyMap [ table ];
			InsetsD inset = eqpeflbbjmbjcgm.eihtqikmkcechfosggpp ( topMostTable );
			int lastIndex = System.Linq.Enumerable.Count<IColumn>(topMostTable.kpdhplrmsi.Columns) - 1;
			foreach ( IColumn to in topMostTable.kpdhplrmsi.Columns )
			{
				double width = oqigiscqjgbdtlpg.prfiotobgkmeh ( to );
				if ( firstIndex == 0 ) width += inset.Left;
				if ( firstIndex == lastIndex ) width += inset.Right;
				if ( dif.X <= cumulativeWidth + width && dif.X > cumulativeWidth )
				{
					return HorizontalLayout ? firstIndex : firstIndex + builder.TableOffsets [ topMostTable ];
				}
				cumulativeWidth += width;
				firstIndex++;
			}
			// An offset of exactly 0, a negative one or one past the last column falls back to the
			// table's first grid column.
			return HorizontalLayout ? 0 : builder.TableOffsets [ topMostTable ];
		}
		/// <summary>
		/// Same walk along Y over the copy's leaf rows; here the table offset is added in
		/// horizontal mode.
		/// </summary>
		private int GetRowIndex ( INode node, ITable table )
		{
			INode parent = builder.GetTableNode ( table );
			PointD dif = zaldaNia.Support.Extensions.sksnsjopjgbleqhibga.rdhmogmfr ( node.Layout ) - zaldaNia.Support.Extensions.sksnsjopjgbleqhibga.cioknajtne ( parent.Layout );
			double cumulativeHeight = 0;
			int firstIndex = 0;
			ITable topMostTable = builder.CopyMap [ table ];
			InsetsD inset = eqpeflbbjmbjcgm.eihtqikmkcechfosggpp ( topMostTable );
			int lastIndex = System.Linq.Enumerable.Count<IRow>(topMostTable.ttrmhij.Rows) - 1;
			foreach ( IRow tr in topMostTable.ttrmhij.Rows )
			{
				double height = oqigiscqjgbdtlpg.prfiotobgkmeh ( tr );
				if ( firstIndex == 0 ) height += inset.Top;
				if ( firstIndex == lastIndex ) height += inset.Bottom;
				if ( dif.Y <= cumulativeHeight + height && dif.Y > cumulativeHeight )
				{
					return HorizontalLayout ? firstIndex + builder.TableOffsets [ topMostTable ] : firstIndex;
				}
				cumulativeHeight += height;
				firstIndex++;
			}
			return HorizontalLayout ? builder.TableOffsets [ topMostTable ] : 0;
		}
		/// <summary>
		/// Collects the tables from the graph's table hierarchy and owns every per-run map the
		/// stage reads: copies and CopyMap, the merged GridRows and GridColumns, TableOffsets and
		/// ItemInsets.
		/// </summary>
		private class TableGraphBuilder
		{
			private readonly IList<ColumnItem> gridColumns = new List<ColumnItem> ();
			private readonly afsiqse<INode, ITable> ownerTables = new ofbfkfqfskpgadgp<INode, ITable> ();
			private readonly afsiqse<INode, ITable> tablesOfNodes = new ofbfkfqfskpgadgp<INode, ITable> ();
			private readonly List<ITable> tables = new List<ITable> ();
			private readonly IDictionary<ITableItem, InsetsD> itemInsets = new Dictionary<ITableItem, InsetsD> ();
			private readonly IDictionary<ITableItem, ITableItem> originalItems = new Dictionary<ITableItem, ITableItem> ();
			private readonly System.Collections.Generic.IList<RowItem> gridRows = new System.Collections.Generic.List<RowItem> ();
			private readonly afsiqse<ITable, INode> tableNodes = new ofbfkfqfskpgadgp<ITable, INode> ();
			private readonly IDictionary<ITable, int> tableOffsets = new Dictionary<ITable, int> ();
			private readonly IDictionary<ITable, ITable> copyMap = new Dictionary<ITable, ITable> ();
			private readonly IList<ITable> copies = new List<ITable> ();
			private readonly zaldaNia.Support.HashSet<INode> excludedNodes = new zaldaNia.Support.HashSet<INode> ();
			public TableGraphBuilder ( IGraph graph, TableLayoutStage stage )
			{
				ITableGraphInfo sp = TableSupport.moaaoircjpepnht ( graph );
				if ( sp != null )
				{
					IHierarchy<INode> g = sp.Hierarchy;
					// Only direct children of the hierarchy root that are not leaves and yield an
					// ITable count as tables.
					foreach ( INode node in g.GetChildren ( g.Root ) )
					{
						if ( g.IsLeaf ( node ) ) continue;
						ITable oo = zaldaNia.Support.Extensions.lfejnmaltonellqd.Get<ITable> ( node );
						if ( oo == null ) continue;
						tables.Add ( oo );
						tableNodes [ oo ] = node;
						tablesOfNodes [ node ] = oo;
						// A table node is also recorded as its own owner; AssignCells checks
						// GetTable first, so it is still handled as a table node.
						ownerTables [ node ] = oo;
						// Nodes that odbjifbcecmodd yields without children belong to the table;
						// those with children are excluded from cell assignment.
						foreach ( INode node1 in ddidapnnjjsbhlspdqg.odbjifbcecmodd<INode> ( g, node ) )
						{
							if ( g.IsLeaf ( node1 ) || g.GetChildCount ( node1 ) == 0 ) ownerTables [ node1 ] = oo;
							else excludedNodes.Add ( node1 );
						}
					}
				}
				// Sorting runs after all tables are collected and fixes the order in which copies
				// are created and stacked.
				if ( stage.FromSketch )
				{
					if ( stage.HorizontalLayout ) tables.Sort ( CompareByY );
					else tables.Sort ( CompareByX );
				}
			}
			public IDictionary<ITable, int> TableOffsets
			{
				get { return tableOffsets; }
			}
			public IList<RowItem> GridRows
			{
				get { return gridRows; }
			}
			public IList<ColumnItem> GridColumns
			{
				get { return gridColumns; }
			}
			public IDictionary<ITableItem, InsetsD> ItemInsets
			{
				get { return itemInsets; }
			}
			public IDictionary<ITable, ITable> CopyMap
			{
				get { return copyMap; }
			}
			public IEnumerable<ITable> Copies
			{
				get { return copies; }
			}
			public IEnumerable<ITable> Tables
			{
				get { return tables; }
			}
			public INode GetTableNode ( ITable table )
			{
				return tableNodes [ table ];
			}
			public ITable GetTable ( INode node )
			{
				return tablesOfNodes [ node ];
			}
			public ITable GetOwnerTable ( INode node )
			{
				return ownerTables [ node ];
			}
			/// <summary>
			/// copies keeps creation order, which the BuildGridItems* methods use for stacking;
			/// CopyMap leads from an original to its copy.
			/// </summary>
			public void AddCopy ( ITable original, ITable copy )
			{
				copies.Add ( copy );
				copyMap [ original ] = copy;
			}
			/// <summary>
			/// For each leaf copy, itemInsets holds only the outer insets at its ends, which the
			/// size calculations subtract again.
			/// </summary>
			public void AddItemCopy ( ITableItem copy, ITableItem original, InsetsD insets )
			{
				originalItems [ copy ] = original;
				itemInsets [ copy ] = insets;
			}
			public bool IsExcluded ( INode node )
			{
				return excludedNodes.Contains ( node );
			}
			private int CompareByX ( ITable first, ITable second )
			{
				PointD p0 = zaldaNia.Support.Extensions.sksnsjopjgbleqhibga.rdhmogmfr ( tableNodes [ first ].Layout );
				PointD p1 = zaldaNia.Support.Extensions.sksnsjopjgbleqhibga.rdhmogmfr ( tableNodes [ second ].Layout );
				return p0.X.CompareTo ( p1.X );
			}
			private int CompareByY ( ITable first, ITable second )
			{
				PointD p0 = zaldaNia.Support.Extensions.sksnsjopjgbleqhibga.rdhmogmfr ( tableNodes [ first ].Layout );
				PointD p1 = zaldaNia.Support.Extensions.sksnsjopjgbleqhibga.rdhmogmfr ( tableNodes [ second ].Layout );
				return p0.Y.CompareTo ( p1.Y );
			}
		}
		/// <summary>
		/// Column used only to record merged grid lines: Size, MinimumSize, khrhsl and Tag hold
		/// data, and the other members return null or empty values.
		/// </summary>
		private class ColumnItem: IColumn
		{
			public object Lookup ( System.Type type )
			{
				return null;
			}
			private object tag;
			public object Tag { get { return tag; } set { tag = value; } }
			public IListEnumerable<rodpei> Labels { get { return ncggfaapojrjiodbrii<rodpei>.Instance; } }
			private InsetsD insets;
			public InsetsD khrhsl { get { return insets; } set { insets = value; } }
			public ftpobftnsc Layout { get { return RectD.Empty; } }
			public zaldaNia.jalsaTro.UI.Drawing.gbtagsdmaf Style { get { return null; } }
			private double size;
			private double minimumSize;
			public double Size { get { return size; } set { size = value; } }
			public double MinimumSize { get { return minimumSize; } set { minimumSize = value; } }
			public ITable maosl { get { return null; } }
			public IColumn Owner { get { return null; } }
			public IEnumerable<IColumn> Columns { get { return mdebptolldqbtid<IColumn>.Instance; } }
		}
		/// <summary>
		/// Row counterpart of ColumnItem with the same data members.
		/// </summary>
		private class RowItem: IRow
		{
			public object Lookup ( System.Type type )
			{
				return null;
			}
			private object tag;
			public object Tag { get { return tag; } set { tag = value; } }
			public IListEnumerable<rodpei> Labels { get { return ncggfaapojrjiodbrii<rodpei>.Instance; } }
			private InsetsD insets;
			public InsetsD khrhsl { get { return insets; } set { insets = value; } }
			public ftpobftnsc Layout { get { return RectD.Empty; } }
			public zaldaNia.jalsaTro.UI.Drawing.gbtagsdmaf Style { get { return null; } }
			private double size;
			private double minimumSize;
			public double Size { get { return size; } set { size = value; } }
			public double MinimumSize { get { return minimumSize; } set { minimumSize = value; } }
			public ITable maosl { get { return null; } }
			public IRow Owner { get { return null; } }
			public IEnumerable<IRow> Rows { get { return mdebptolldqbtid<IRow>.Instance; } }
		}
		/// <summary>
		/// Sets each group column to the sum of its children's widths and returns that sum; a leaf
		/// returns what prfiotobgkmeh reports, which ApplyColumnSizes has already set.
		/// </summary>
		private static double ApplyColumnSize ( IColumn column, ITable table )
		{
			double width = 0;
			if ( System.Linq.Enumerable.Count<IColumn>(column.Columns) > 0 )
			{
				width += System.Linq.Enumerable.Sum(column.Columns, col1 => ApplyColumnSize(col1, table));
				table.samjirs ( column, width );
			}
			else width = oqigiscqjgbdtlpg.prfiotobgkmeh ( column );
			return width;
		}
		private static double ApplyRowSize ( IRow row, ITable table )
		{
			double height = 0;
			if ( System.Linq.Enumerable.Count<IRow>(row.Rows) > 0 )
			{
				height += System.Linq.Enumerable.Sum(row.Rows, row1 => ApplyRowSize(row1, table));
				table.samjirs ( row, height );
			}
			else height = oqigiscqjgbdtlpg.prfiotobgkmeh ( row );
			return height;
		}
		/// <summary>
		/// Near and far are the insets along the item's own axis (top and bottom for a row, left
		/// and right for a column); the cross helpers return the other two.
		/// </summary>
		private static double GetNearInset ( ITableItem item )
		{
			return item is IRow ? item.khrhsl.Top : item.khrhsl.Left;
		}
		private static double GetFarInset ( ITableItem item )
		{
			return item is IRow ? item.khrhsl.Bottom : item.khrhsl.Right;
		}
		private static double GetCrossNearInset ( ITableItem item )
		{
			return item is IRow ? item.khrhsl.Left : item.khrhsl.Top;
		}
		private static double GetCrossFarInset ( ITableItem item )
		{
			return item is IRow ? item.khrhsl.Right : item.khrhsl.Bottom;
		}
		/// <summary>
		/// Both cross sides always get the outer insets, the near side only for the first child and
		/// the far side only for the last. Example: a row with own insets left 2, top 3, right 4,
		/// bottom 5 and outer 1, 6, 1, 7, first but not last, gives left 3, top 9, right 5, bottom
		/// 5.
		/// </summary>
		private static InsetsD CombineInsets ( ITableItem item, InsetsD outerInsets, bool isFirst, bool isLast )
		{
			double nearInset = GetNearInset ( item );
			double farInset = GetFarInset ( item );
			double crossNearInset = GetCrossNearInset ( item );
			double crossFarInset = GetCrossFarInset ( item );
			if ( item is IRow )
			{
				crossNearInset += outerInsets.Left;
				crossFarInset += outerInsets.Right;
				if ( isFirst ) nearInset += outerInsets.Top;
				if ( isLast ) farInset += outerInsets.Bottom;
				return new InsetsD ( crossNearInset, nearInset, crossFarInset, farInset );
			}
			crossNearInset += outerInsets.Top;
			crossFarInset += outerInsets.Bottom;
			if ( isFirst ) nearInset += outerInsets.Left;
			if ( isLast ) farInset += outerInsets.Right;
			return new InsetsD ( nearInset, crossNearInset, farInset, crossFarInset );
		}
		/// <summary>
		/// A first child's size gains the outer near inset and a last child's the far inset; an
		/// only child gains both.
		/// </summary>
		private static double AddOuterInsets ( ITableItem item, double size, InsetsD outerInsets, bool isFirst, bool isLast )
		{
			double result = size;
			if ( item is IRow )
			{
				if ( isFirst ) result += outerInsets.Top;
				if ( isLast ) result += outerInsets.Bottom;
			}
			else
			{
				if ( isFirst ) result += outerInsets.Left;
				if ( isLast ) result += outerInsets.Right;
			}
			return result;
		}
		/// <summary>
		/// Flattens a row tree depth first into leaf rows of the copy table. Each level's combined
		/// insets become the outer insets of the next, so ancestor insets pile up on the leaves at
		/// the edges.
		/// </summary>
		private void CopyRows ( IRow parentRow, ITable table, InsetsD outerInsets )
		{
			int lastRowOfChildIndex = 0;
			System.Collections.Generic.IEnumerable<ITableItem> row = oqigiscqjgbdtlpg.GetChildren(parentRow);
			int lastChildIndex = System.Linq.Enumerable.Count<ITableItem>(row) - 1;
			foreach ( IRow child in row )
			{
				InsetsD cellInset = CombineInsets ( child, outerInsets, lastRowOfChildIndex == 0, lastRowOfChildIndex == lastChildIndex );
				if ( System.Linq.Enumerable.Count<ITableItem>(oqigiscqjgbdtlpg.GetChildren(child)) > 0 )
				{
					CopyRows ( child, table, cellInset );
				}
				else
				{
					double nearInset = GetNearInset(child);
					double farInset = GetFarInset(child);
					double unifiedH = oqigiscqjgbdtlpg.prfiotobgkmeh(child);
					// The lower bound never drops below the leaf's own near plus far insets.
					// Example: insets 5 and 5, compaction on and cgckfgpmdgkmqtbpreq 4 give 10; as
					// a first child with outer top 6 it becomes 16.
					double height = Math.Max ( nearInset + farInset, CompactionEnabled ? oqigiscqjgbdtlpg.cgckfgpmdgkmqtbpreq(child) : unifiedH );
					height = AddOuterInsets ( child, height, outerInsets, lastRowOfChildIndex == 0, lastRowOfChildIndex == lastChildIndex );
					unifiedH = AddOuterInsets ( child, unifiedH, outerInsets, lastRowOfChildIndex == 0, lastRowOfChildIndex == lastChildIndex );
					IRow childRow = eqpeflbbjmbjcgm.bphlfhmmm ( table );
					table.samjirs ( childRow, unifiedH );
					table.rhpehgbgngcdlq ( childRow, height );
					table.qrtbtfhco ( childRow, cellInset );
					// Unlike cellInset, this keeps only the outer parts, with top and bottom kept
					// only at the first and last child; AddItemCopy stores it for the height
					// calculation.
					InsetsD last = new InsetsD ( outerInsets.Left, lastRowOfChildIndex == 0 ? outerInsets.Top : 0, outerInsets.Right, lastRowOfChildIndex == lastChildIndex ? outerInsets.Bottom : 0 );
					builder.AddItemCopy ( childRow, child, last );
				}
				lastRowOfChildIndex++;
			}
		}
		/// <summary>
		/// Column counterpart of CopyRows; the stored outer insets keep left and right only at the
		/// first and last child, while top and bottom are always kept.
		/// </summary>
		private void CopyColumns ( IColumn parentColumn, ITable table, InsetsD outerInsets )
		{
			int lastColumnOfChildIndex = 0;
			System.Collections.Generic.IEnumerable<ITableItem> column = oqigiscqjgbdtlpg.GetChildren(parentColumn);
			int lastChildIndex = System.Linq.Enumerable.Count<ITableItem>(column) - 1;
			foreach ( IColumn child in column )
			{
				InsetsD cellInset = CombineInsets ( child, outerInsets, lastColumnOfChildIndex == 0, lastColumnOfChildIndex == lastChildIndex );
				if ( System.Linq.Enumerable.Count<ITableItem>(oqigiscqjgbdtlpg.GetChildren(child)) > 0 )
				{
					CopyColumns ( child, table, cellInset );
				}
				else
				{
					double nearInset = GetNearInset(child);
					double farInset = GetFarInset(child);
					double unifiedH = oqigiscqjgbdtlpg.prfiotobgkmeh(child);
					double width = Math.Max ( nearInset + farInset, CompactionEnabled ? oqigiscqjgbdtlpg.cgckfgpmdgkmqtbpreq(child) : unifiedH );
					width = AddOuterInsets ( child, width, outerInsets, lastColumnOfChildIndex == 0, lastColumnOfChildIndex == lastChildIndex );
					unifiedH = AddOuterInsets ( child, unifiedH, outerInsets, lastColumnOfChildIndex == 0, lastColumnOfChildIndex == lastChildIndex );
					IColumn childColumn = eqpeflbbjmbjcgm.bpngiholcldq ( table );
					table.samjirs ( childColumn, unifiedH );
					table.rhpehgbgngcdlq ( childColumn, width );
					table.qrtbtfhco ( childColumn, cellInset );
					InsetsD last = new InsetsD ( lastColumnOfChildIndex == 0 ? outerInsets.Left : 0, outerInsets.Top, lastColumnOfChildIndex == lastChildIndex ? outerInsets.Right : 0, outerInsets.Bottom );
					builder.AddItemCopy ( childColumn, child, last );
				}
				lastColumnOfChildIndex++;
			}
		}
	}
}
