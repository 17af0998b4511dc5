/*
 * Builds one shared grid from the top-level table group nodes of a graph, installs it in the
 * graph's mapper registry for other code to read, and later writes the grid's computed sizes back
 * into the tables. Prepare flattens each table into a copy, merges the copies' stripes into spacer
 * rows and columns, then creates the grid and one cell per node. Tables sit side by side as column
 * blocks sharing rows, or stacked as row blocks sharing columns when vertical is set. An extra
 * stripe holds nodes outside tables. Restore writes computed sizes back, then Cleanup reinstates
 * the earlier mappers.
 */
namespace GraphLayout
{
	/// <summary>
	/// Calls go Prepare, then the query methods, then Restore or Cleanup; Prepare throws while
	/// already prepared, and the query methods throw whenever no table was prepared.
	/// </summary>
	public class TableLayoutConfigurator
	{
		/// <summary>
		/// Grid cell of each node, filled by AssignCells and registered under the cell key; parent
		/// groups nested inside a table get no entry.
		/// </summary>
		private GraphCore.EdgeBoundMap<zaldaNia.Graph.INode, AlgorithmCore.PortAnchor> cellIds;

		/// <summary>
		/// Cell map that was registered under the cell key before Prepare, put back by
		/// RestoreMappers.
		/// </summary>
		private GraphCore.EdgeBoundMap<zaldaNia.Graph.INode, AlgorithmCore.PortAnchor> previousCellIds;

		/// <summary>
		/// Grid mapper that was registered under the grid key before Prepare, put back by
		/// RestoreMappers.
		/// </summary>
		private GraphCore.EdgeBoundMap<object, AlgorithmCore.EdgeRoute> previousGrids;

		/// <summary>
		/// Index of tables, copies, spacers and offsets for one preparation; rebuilt by each
		/// Prepare that finds group nodes and cleared by Cleanup.
		/// </summary>
		private TableIndex tableIndex;

		/// <summary>
		/// Set only at the end of a Prepare that found at least one table; it gates the query
		/// methods, RestoreMappers and the write-back in Restore.
		/// </summary>
		private bool prepared;

		private AlgorithmCore.EdgeRoute grid;

		/// <summary>
		/// Minimum gap between neighbouring tables: each gap spacer gets this as its minimum size
		/// and at least this as its extent.
		/// </summary>
		private double spacing;

		/// <summary>
		/// When true, a copied leaf's minimum size comes from its minimum layout size rather than
		/// its current size, and the shrinking of a shorter table's last stripe during spacer
		/// merging is skipped.
		/// </summary>
		private bool fitContent;

		/// <summary>
		/// Stacking direction; it is read during Prepare and again by GetRowHeights and
		/// GetColumnWidths, so it must not change between Prepare and Restore.
		/// </summary>
		private bool vertical;

		/// <summary>
		/// When true, TableIndex sorts the tables by their node centers, which fixes the block
		/// order in the grid; otherwise the graph's child order is kept.
		/// </summary>
		private bool ordered;

		public TableLayoutConfigurator()
		{
			// Defaults are a gap of 50 between tables and content-based minimum sizes.
			SetSpacing(50.0);
			SetFitContent(true);
		}

		[GraphCore.Nullable]
		public AlgorithmCore.EdgeRoute Grid
		{
			get
			{
				return grid;
			}
			private set
			{
				grid = value;
			}
		}

		[System.Runtime.CompilerServices.SpecialName]
		public double GetSpacing()
		{
			return spacing;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public void SetSpacing(double a)
		{
			spacing = a;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public bool GetFitContent()
		{
			return fitContent;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public void SetFitContent(bool a)
		{
			fitContent = a;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public bool IsVertical()
		{
			return vertical;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public void SetVertical(bool a)
		{
			vertical = a;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public bool GetOrdered()
		{
			return ordered;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public void SetOrdered(bool a)
		{
			ordered = a;
		}

		/// <summary>
		/// On a graph without group nodes or without any table this returns early with prepared
		/// still false, so a later Restore only runs Cleanup.
		/// </summary>
		public virtual void Prepare([GraphCore.NotNull] GraphCore.IGraph graph)
		{
			if (graph == null)
			{
				throw new System.ArgumentNullException("graph");
			}
			if (prepared)
			{
				throw new System.ArgumentException("Instance already prepared. Call Cleanup first.");
			}
			if (!GraphCore.GroupingExtensions.GetGroupingSupport(graph).HasGroupNodes())
			{
				return;
			}
			// TableIndex reads the ordered and vertical settings here, so both must be set before
			// Prepare.
			tableIndex = new TableIndex(graph, this);
			if (!System.Linq.Enumerable.Any(tableIndex.GetTables()))
			{
				return;
			}
			// Every table is copied first because the spacer builders below iterate only the
			// copies.
			foreach (GraphCore.ITable table in tableIndex.GetTables())
			{
				CopyTable(table);
			}
			if (!IsVertical())
			{
				BuildHorizontalSpacers();
			}
			else
			{
				BuildVerticalSpacers();
			}
			// Grid size comes from the finished spacer lists, and the mappers need both the grid
			// and the cell map, so these three steps must stay in this order.
			CreateGrid(graph);
			RegisterMappers(graph);
			prepared = true;
		}

		/// <summary>
		/// Sizes the grid from the spacer lists plus one extra stripe in the stacking direction,
		/// then fills the descriptors and cells. Example: horizontal mode with 3 row spacers and 5
		/// column spacers gives a 3 by 6 grid whose column 5 holds nodes outside tables.
		/// </summary>
		private void CreateGrid(GraphCore.IGraph a)
		{
			if (!IsVertical())
			{
				AlgorithmCore.EdgeRoute horizontalGrid = new AlgorithmCore.EdgeRoute(tableIndex.GetRowSpacers().Count, tableIndex.GetColumnSpacers().Count + 1);
				// Order optimization stays off because AssignCells and the row and column queries
				// compute grid indices from spacer order and assume the grid keeps that order.
				horizontalGrid.SetRowOrderOptimization(false);
				horizontalGrid.SetColumnOrderOptimization(false);
				Grid = horizontalGrid;
			}
			else
			{
				AlgorithmCore.EdgeRoute verticalGrid = new AlgorithmCore.EdgeRoute(tableIndex.GetRowSpacers().Count + 1, tableIndex.GetColumnSpacers().Count);
				verticalGrid.SetRowOrderOptimization(false);
				verticalGrid.SetColumnOrderOptimization(false);
				Grid = verticalGrid;
			}
			cellIds = new GraphCore.NodeDictionary<zaldaNia.Graph.INode, AlgorithmCore.PortAnchor>();
			if (!IsVertical())
			{
				InitializeHorizontalDescriptors();
			}
			else
			{
				InitializeVerticalDescriptors();
			}
			AssignCells(a);
		}

		/// <summary>
		/// Gives each node one cell: a table node spans its whole block, a leaf inside a table gets
		/// the cell under its center, and other nodes, apart from nested parent groups, go to the
		/// extra stripe.
		/// </summary>
		private void AssignCells(GraphCore.IGraph a)
		{
			// Index of the extra row or column that CreateGrid added for nodes outside tables.
			int lastIndex = IsVertical() ? (Grid.GetRows().Count - 1) : (Grid.GetColumns().Count - 1);
			foreach (zaldaNia.Graph.INode node in a.GetNodes())
			{
				GraphCore.ITable table = tableIndex.GetTableOfNode(node);
				if (table != null)
				{
					GraphCore.ITable copy = tableIndex.GetCopiedTables()[table];
					// In horizontal mode a table node's block covers every shared row and its own
					// columns from its offset on; vertical mode swaps the roles. Example: offset 4
					// and 3 copied columns give columns 4 to 6 across all rows.
					int firstRow = IsVertical() ? tableIndex.GetTableOffsets()[copy] : 0;
					int lastRow = IsVertical() ? (firstRow + System.Linq.Enumerable.Count(copy.GetRootRow().GetChildRows()) - 1) : (tableIndex.GetRowSpacers().Count - 1);
					int firstColumn = IsVertical() ? 0 : tableIndex.GetTableOffsets()[copy];
					int lastColumn = IsVertical() ? (tableIndex.GetColumnSpacers().Count - 1) : (firstColumn + System.Linq.Enumerable.Count(copy.GetRootColumn().GetChildColumns()) - 1);
					cellIds[node] = Grid.CreateRangeCell(firstRow, firstColumn, lastRow, lastColumn);
					continue;
				}
				GraphCore.ITable leafTable = tableIndex.GetLeafTable(node);
				if (leafTable != null)
				{
					int row = FindRowIndex(node, leafTable);
					int column = FindColumnIndex(node, leafTable);
					if (row >= 0 && column >= 0)
					{
						cellIds[node] = Grid.CreateCell(row, column);
					}
					else
					{
						// FindRowIndex and FindColumnIndex return the table's first row or column
						// when nothing matches, so this throw is reached only for negative indices.
						throw new System.ArgumentException("Found no row or column for node!! " + node);
					}
					continue;
				}
				// Parent groups inside a table get no cell; other nodes not tied to a table, such
				// as top-level groups without a table, go to index 0 of the extra stripe.
				if (!tableIndex.IsParentNode(node))
				{
					cellIds[node] = IsVertical() ? Grid.CreateCell(lastIndex, 0) : Grid.CreateCell(0, lastIndex);
				}
			}
		}

		/// <summary>
		/// Copies spacer data into the grid descriptors, laying rows from the first table node's Y
		/// and columns from its X. A spacer's position value becomes the descriptor's minimum size,
		/// while extent plus minimum becomes its original and computed size and advances the
		/// running coordinate. Example: start Y 100 with row spacers of extent 40 and minimum 10,
		/// then extent 60, gives rows at 100 and 150 with heights 50 and 60.
		/// </summary>
		private void InitializeHorizontalDescriptors()
		{
			int rowIndex = 0;
			int columnIndex = 0;
			GraphCore.IGeometry layout = tableIndex.GetNodeOfTable(System.Linq.Enumerable.First(tableIndex.GetTables())).Layout;
			double position = layout.Y;
			AlgorithmCore.RowDescriptor lastRow = null;
			foreach (SpacerRow spacerRow in tableIndex.GetRowSpacers())
			{
				lastRow = Grid.GetRow(rowIndex);
				lastRow.SetMinimumHeight(spacerRow.GetPosition());
				lastRow.SetTopInset(spacerRow.Insets.Top);
				lastRow.SetBottomInset(spacerRow.Insets.Bottom);
				lastRow.SetOriginalPosition(position);
				lastRow.SetComputedPosition(position);
				lastRow.SetOriginalHeight(spacerRow.GetExtent() + spacerRow.GetMinimum());
				lastRow.SetComputedHeight(spacerRow.GetExtent() + spacerRow.GetMinimum());
				position += spacerRow.GetExtent() + spacerRow.GetMinimum();
				rowIndex++;
			}
			// Horizontal mode folds only top table insets into row spacers, so the largest
			// accumulated bottom inset among all copies is added once to the last shared row, both
			// as inset and as minimum height.
			if (lastRow != null)
			{
				double maxBottom = System.Linq.Enumerable.Aggregate(tableIndex.GetCopiedTableList(), 0.0, (double max, GraphCore.ITable table) => System.Math.Max(max, GraphCore.TableExtensions.GetAccumulatedInsets(table).Bottom));
				lastRow.SetBottomInset(lastRow.GetBottomInset() + maxBottom);
				lastRow.SetMinimumHeight(lastRow.GetMinimumHeight() + maxBottom);
			}
			position = layout.X;
			foreach (SpacerColumn spacerColumn in tableIndex.GetColumnSpacers())
			{
				AlgorithmCore.ColumnDescriptor descriptor = Grid.GetColumn(columnIndex);
				descriptor.SetMinimumWidth(spacerColumn.GetPosition());
				descriptor.SetLeftInset(spacerColumn.Insets.Left);
				descriptor.SetRightInset(spacerColumn.Insets.Right);
				descriptor.SetOriginalPosition(position);
				descriptor.SetComputedPosition(position);
				descriptor.SetOriginalWidth(spacerColumn.GetExtent() + spacerColumn.GetMinimum());
				descriptor.SetComputedWidth(spacerColumn.GetExtent() + spacerColumn.GetMinimum());
				position += spacerColumn.GetExtent() + spacerColumn.GetMinimum();
				columnIndex++;
			}
			// The extra column for nodes outside tables gets only its start position; no size or
			// minimum is set for it here.
			AlgorithmCore.ColumnDescriptor lastColumn = Grid.GetColumn(tableIndex.GetColumnSpacers().Count);
			lastColumn.SetOriginalPosition(position);
			lastColumn.SetComputedPosition(position);
		}

		/// <summary>
		/// Mirror of InitializeHorizontalDescriptors, with columns as the shared stripes laid from
		/// the first table node's X and rows as the stacked blocks laid from its Y.
		/// </summary>
		private void InitializeVerticalDescriptors()
		{
			int rowIndex = 0;
			int columnIndex = 0;
			GraphCore.IGeometry layout = tableIndex.GetNodeOfTable(System.Linq.Enumerable.First(tableIndex.GetTables())).Layout;
			double position = layout.X;
			AlgorithmCore.ColumnDescriptor lastColumn = null;
			foreach (SpacerColumn spacerColumn in tableIndex.GetColumnSpacers())
			{
				lastColumn = Grid.GetColumn(columnIndex);
				lastColumn.SetMinimumWidth(spacerColumn.GetPosition());
				lastColumn.SetLeftInset(spacerColumn.Insets.Left);
				lastColumn.SetRightInset(spacerColumn.Insets.Right);
				lastColumn.SetOriginalPosition(position);
				lastColumn.SetComputedPosition(position);
				lastColumn.SetOriginalWidth(spacerColumn.GetExtent() + spacerColumn.GetMinimum());
				lastColumn.SetComputedWidth(spacerColumn.GetExtent() + spacerColumn.GetMinimum());
				position += spacerColumn.GetExtent() + spacerColumn.GetMinimum();
				columnIndex++;
			}
			// Vertical mode folds only left table insets into column spacers, so the largest
			// accumulated right inset is added once to the last shared column.
			if (lastColumn != null)
			{
				double maxRight = System.Linq.Enumerable.Aggregate(tableIndex.GetCopiedTableList(), 0.0, (double max, GraphCore.ITable table) => System.Math.Max(max, GraphCore.TableExtensions.GetAccumulatedInsets(table).Right));
				lastColumn.SetRightInset(lastColumn.GetRightInset() + maxRight);
				lastColumn.SetMinimumWidth(lastColumn.GetMinimumWidth() + maxRight);
			}
			position = layout.Y;
			foreach (SpacerRow spacerRow in tableIndex.GetRowSpacers())
			{
				AlgorithmCore.RowDescriptor descriptor = Grid.GetRow(rowIndex);
				descriptor.SetMinimumHeight(spacerRow.GetPosition());
				descriptor.SetTopInset(spacerRow.Insets.Top);
				descriptor.SetBottomInset(spacerRow.Insets.Bottom);
				descriptor.SetOriginalPosition(position);
				descriptor.SetComputedPosition(position);
				descriptor.SetOriginalHeight(spacerRow.GetExtent() + spacerRow.GetMinimum());
				descriptor.SetComputedHeight(spacerRow.GetExtent() + spacerRow.GetMinimum());
				position += spacerRow.GetExtent() + spacerRow.GetMinimum();
				rowIndex++;
			}
			// The extra row after the last spacer gets only its start position.
			AlgorithmCore.RowDescriptor lastRow = Grid.GetRow(tableIndex.GetRowSpacers().Count);
			lastRow.SetOriginalPosition(position);
			lastRow.SetComputedPosition(position);
		}

		/// <summary>
		/// Installs the grid as a constant mapper under the grid key and the cell map under the
		/// cell key, first saving and removing any mapper already there so RestoreMappers can put
		/// it back.
		/// </summary>
		private void RegisterMappers(GraphCore.IGraph a)
		{
			GraphCore.IFeatureSource registry = a.GetMapperRegistry();
			previousGrids = registry.GetMapper<object, AlgorithmCore.EdgeRoute>(AlgorithmCore.EdgeRoute.GridKey);
			if (previousGrids != null)
			{
				registry.RemoveMapper(AlgorithmCore.EdgeRoute.GridKey);
			}
			GraphCore.MapFactory.AddConstantMapper<object, AlgorithmCore.EdgeRoute>(registry, AlgorithmCore.EdgeRoute.GridKey, Grid);
			previousCellIds = GraphRegistryExtensions.GetNodeMap<AlgorithmCore.PortAnchor>(registry, AlgorithmCore.EdgeRoute.CellKey);
			if (previousCellIds != null)
			{
				registry.RemoveMapper(AlgorithmCore.EdgeRoute.CellKey);
			}
			registry.AddMapper<zaldaNia.Graph.INode, AlgorithmCore.PortAnchor>(AlgorithmCore.EdgeRoute.CellKey, cellIds);
		}

		/// <summary>
		/// Builds a copy whose stripes stand for the original's leaf columns and rows, in order,
		/// each sized with its ancestors' insets folded in. GetColumnWidths sizes its result by the
		/// copy's root children, and ApplyColumnWidths writes it to the original's leaves by the
		/// same position.
		/// </summary>
		private void CopyTable(GraphCore.ITable a)
		{
			GraphCore.Table copy = new GraphCore.Table();
			// Columns and rows start with zero parent insets; the table's own insets are copied
			// separately and reach later code through accumulated insets.
			CopyColumns(a.GetRootColumn(), copy, new zaldaNia.Geometry.InsetsD(0.0));
			CopyRows(a.GetRootRow(), copy, new zaldaNia.Geometry.InsetsD(0.0));
			copy.Insets = a.Insets;
			tableIndex.RegisterTableCopy(a, copy);
		}

		/// <summary>
		/// Leading side along the stripe's stacking direction, top for rows and left for columns;
		/// the three helpers below give the trailing and cross sides the same way.
		/// </summary>
		private static double GetLeadingInset(GraphCore.IStripe a)
		{
			if (!(a is GraphCore.IRow))
			{
				return a.Insets.Left;
			}
			return a.Insets.Top;
		}

		private static double GetTrailingInset(GraphCore.IStripe a)
		{
			if (!(a is GraphCore.IRow))
			{
				return a.Insets.Right;
			}
			return a.Insets.Bottom;
		}

		private static double GetCrossLeadingInset(GraphCore.IStripe a)
		{
			if (!(a is GraphCore.IRow))
			{
				return a.Insets.Top;
			}
			return a.Insets.Left;
		}

		private static double GetCrossTrailingInset(GraphCore.IStripe a)
		{
			if (!(a is GraphCore.IRow))
			{
				return a.Insets.Bottom;
			}
			return a.Insets.Right;
		}

		/// <summary>
		/// Merges a stripe's own insets with its parent's accumulated insets b. The cross sides are
		/// always added, the parent's leading side only when c marks the first child, and its
		/// trailing side only when e marks the last. Example: a first column with left 5 under a
		/// parent whose accumulated left is 8 gets left 13, and its right gains nothing unless it
		/// is also last.
		/// </summary>
		private static zaldaNia.Geometry.InsetsD CombineInsets(GraphCore.IStripe a, zaldaNia.Geometry.InsetsD b, bool c, bool e)
		{
			double leading = GetLeadingInset(a);
			double trailing = GetTrailingInset(a);
			double crossLeading = GetCrossLeadingInset(a);
			double crossTrailing = GetCrossTrailingInset(a);
			if (!(a is GraphCore.IRow))
			{
				crossLeading += b.Top;
				crossTrailing += b.Bottom;
				if (c)
				{
					leading += b.Left;
				}
				if (e)
				{
					trailing += b.Right;
				}
				// The result is ordered left, top, right, bottom, so for columns the leading and
				// trailing sides are the horizontal ones.
				return new zaldaNia.Geometry.InsetsD(leading, crossLeading, trailing, crossTrailing);
			}
			crossLeading += b.Left;
			crossTrailing += b.Right;
			if (c)
			{
				leading += b.Top;
			}
			if (e)
			{
				trailing += b.Bottom;
			}
			// For rows the leading side is the top, so the values are swapped into the same left,
			// top, right, bottom order.
			return new zaldaNia.Geometry.InsetsD(crossLeading, leading, crossTrailing, trailing);
		}

		/// <summary>
		/// Adds the parent's leading inset c to size b when e marks the first child, and its
		/// trailing inset when f marks the last, so edge leaves absorb their parent's border.
		/// Example: a last row of height 40 under a parent with bottom 6 becomes 46.
		/// </summary>
		private static double AddOuterInsets(GraphCore.IStripe a, double b, zaldaNia.Geometry.InsetsD c, bool e, bool f)
		{
			double size = b;
			if (!(a is GraphCore.IRow))
			{
				if (e)
				{
					size += c.Left;
				}
				if (f)
				{
					size += c.Right;
				}
			}
			else
			{
				if (e)
				{
					size += c.Top;
				}
				if (f)
				{
					size += c.Bottom;
				}
			}
			return size;
		}

		/// <summary>
		/// Walks row a recursively, adding one copy row to b for each leaf row and carrying the
		/// accumulated parent insets c down; inner rows produce no copy of their own.
		/// </summary>
		private void CopyRows(GraphCore.IRow a, GraphCore.ITable b, zaldaNia.Geometry.InsetsD c)
		{
			int index = 0;
			System.Collections.Generic.IEnumerable<GraphCore.IStripe> children = GraphCore.StripeExtensions.GetChildStripes(a);
			int lastIndex = System.Linq.Enumerable.Count(children) - 1;
			// A stripe without children still gets one copy row so the copy is never empty, which
			// the spacer builders rely on when they take the last row. Recursion only enters rows
			// with children, so only the root can reach this.
			if (lastIndex < 0)
			{
				GraphCore.IRow placeholder = GraphCore.TableExtensions.CreateRow(b, null, null, null, null, null, null);
				tableIndex.RegisterItemCopy(placeholder, a.GetParentTable().GetRootRow(), c);
			}
			foreach (GraphCore.IRow row in children)
			{
				zaldaNia.Geometry.InsetsD insets = CombineInsets(row, c, index == 0, index == lastIndex);
				// Inner rows pass their combined insets down instead of becoming copies.
				if (System.Linq.Enumerable.Any(GraphCore.StripeExtensions.GetChildStripes(row)))
				{
					CopyRows(row, b, insets);
				}
				else
				{
					double leading = GetLeadingInset(row);
					double trailing = GetTrailingInset(row);
					double size = GraphCore.StripeExtensions.GetHeight(row);
					// The minimum height is at least the row's own top plus bottom inset. Example:
					// height 40, insets 5 and 5 with fitContent off give max(10, 40) = 40; as a
					// first child under a parent top of 8, both minimum and size become 48.
					double minimumSize = System.Math.Max(leading + trailing, GetFitContent() ? GraphCore.StripeExtensions.GetMinimumLayoutSize(row) : size);
					minimumSize = AddOuterInsets(row, minimumSize, c, index == 0, index == lastIndex);
					size = AddOuterInsets(row, size, c, index == 0, index == lastIndex);
					GraphCore.IRow copy = GraphCore.TableExtensions.CreateRow(b, null, null, null, null, null, null);
					b.SetSize(copy, size);
					b.SetMinimumSize(copy, minimumSize);
					b.SetInsets(copy, insets);
					// Per copy, the record keeps the parent's side insets always, its top only on
					// the first child and its bottom only on the last, matching what
					// AddOuterInsets added; ComputeRowHeights subtracts these again.
					zaldaNia.Geometry.InsetsD itemInsets = new zaldaNia.Geometry.InsetsD(c.Left, (index == 0) ? c.Top : 0.0, c.Right, (index == lastIndex) ? c.Bottom : 0.0);
					tableIndex.RegisterItemCopy(copy, row, itemInsets);
				}
				index++;
			}
		}

		/// <summary>
		/// Column counterpart of CopyRows, with left and right as the stacking sides.
		/// </summary>
		private void CopyColumns(GraphCore.IColumn a, GraphCore.ITable b, zaldaNia.Geometry.InsetsD c)
		{
			int index = 0;
			System.Collections.Generic.IEnumerable<GraphCore.IStripe> children = GraphCore.StripeExtensions.GetChildStripes(a);
			int lastIndex = System.Linq.Enumerable.Count(children) - 1;
			if (lastIndex < 0)
			{
				GraphCore.IColumn placeholder = GraphCore.TableExtensions.CreateColumn(b, null, null, null, null, null, null);
				tableIndex.RegisterItemCopy(placeholder, a.GetParentTable().GetRootColumn(), c);
			}
			foreach (GraphCore.IColumn column in children)
			{
				zaldaNia.Geometry.InsetsD insets = CombineInsets(column, c, index == 0, index == lastIndex);
				if (System.Linq.Enumerable.Any(GraphCore.StripeExtensions.GetChildStripes(column)))
				{
					CopyColumns(column, b, insets);
				}
				else
				{
					double leading = GetLeadingInset(column);
					double trailing = GetTrailingInset(column);
					double size = GraphCore.StripeExtensions.GetWidth(column);
					double minimumSize = System.Math.Max(leading + trailing, GetFitContent() ? GraphCore.StripeExtensions.GetMinimumLayoutSize(column) : size);
					minimumSize = AddOuterInsets(column, minimumSize, c, index == 0, index == lastIndex);
					size = AddOuterInsets(column, size, c, index == 0, index == lastIndex);
					GraphCore.IColumn copy = GraphCore.TableExtensions.CreateColumn(b, null, null, null, null, null, null);
					b.SetSize(copy, size);
					b.SetMinimumSize(copy, minimumSize);
					b.SetInsets(copy, insets);
					// Only the first and last column keep the parent's left and right, while top
					// and bottom are always kept; ComputeColumnWidths subtracts the horizontal
					// part again.
					zaldaNia.Geometry.InsetsD itemInsets = new zaldaNia.Geometry.InsetsD((index == 0) ? c.Left : 0.0, c.Top, (index == lastIndex) ? c.Right : 0.0, c.Bottom);
					tableIndex.RegisterItemCopy(copy, column, itemInsets);
				}
				index++;
			}
		}

		/// <summary>
		/// Finds the column under the node's center by walking the copy's columns from the table
		/// node's left edge. The first column is widened by the accumulated left inset, the last by
		/// the right, and each is matched as the interval (start, end]. Example: widths 30 and 50
		/// with left inset 10 give (0, 40] and (40, 90]; a center at x 45 hits index 1, which
		/// horizontal mode turns into 1 plus the table offset.
		/// </summary>
		private int FindColumnIndex(zaldaNia.Graph.INode a, GraphCore.ITable b)
		{
			zaldaNia.Graph.INode tableNode = tableIndex.GetNodeOfTable(b);
			zaldaNia.Geometry.PointD offset = GraphCore.GeometryHelper.GetCenter(a.Layout) - GraphCore.GeometryHelper.GetTopLeft(tableNode.Layout);
			double start = 0.0;
			int index = 0;
			GraphCore.ITable copy = tableIndex.GetCopiedTables()[b];
			zaldaNia.Geometry.InsetsD insets = GraphCore.TableExtensions.GetAccumulatedInsets(copy);
			int lastIndex = System.Linq.Enumerable.Count(copy.GetRootColumn().GetChildColumns()) - 1;
			foreach (GraphCore.IColumn column in copy.GetRootColumn().GetChildColumns())
			{
				double width = GraphCore.StripeExtensions.GetWidth(column);
				if (index == 0)
				{
					width += insets.Left;
				}
				if (index == lastIndex)
				{
					width += insets.Right;
				}
				double end = start + width;
				if (offset.X > start && offset.X <= end)
				{
					// Vertical mode shares columns between tables, so the local index already is
					// the grid index.
					if (IsVertical())
					{
						return index;
					}
					return index + tableIndex.GetTableOffsets()[copy];
				}
				index++;
				start = end;
			}
			// A center outside every column falls back to the table's first column.
			return IsVertical() ? 0 : tableIndex.GetTableOffsets()[copy];
		}

		/// <summary>
		/// Row counterpart of FindColumnIndex; here horizontal mode shares rows and returns the
		/// local index, while vertical mode adds the table's row offset.
		/// </summary>
		private int FindRowIndex(zaldaNia.Graph.INode a, GraphCore.ITable b)
		{
			zaldaNia.Graph.INode tableNode = tableIndex.GetNodeOfTable(b);
			zaldaNia.Geometry.PointD offset = GraphCore.GeometryHelper.GetCenter(a.Layout) - GraphCore.GeometryHelper.GetTopLeft(tableNode.Layout);
			double start = 0.0;
			int index = 0;
			GraphCore.ITable copy = tableIndex.GetCopiedTables()[b];
			zaldaNia.Geometry.InsetsD insets = GraphCore.TableExtensions.GetAccumulatedInsets(copy);
			int lastIndex = System.Linq.Enumerable.Count(copy.GetRootRow().GetChildRows()) - 1;
			foreach (GraphCore.IRow row in copy.GetRootRow().GetChildRows())
			{
				double height = GraphCore.StripeExtensions.GetHeight(row);
				if (index == 0)
				{
					height += insets.Top;
				}
				if (index == lastIndex)
				{
					height += insets.Bottom;
				}
				double end = start + height;
				if (offset.Y > start && offset.Y <= end)
				{
					if (IsVertical())
					{
						return index + tableIndex.GetTableOffsets()[copy];
					}
					return index;
				}
				index++;
				start = end;
			}
			// A center outside every row falls back to the table's first row.
			return IsVertical() ? tableIndex.GetTableOffsets()[copy] : 0;
		}

		/// <summary>
		/// Builds column spacers by concatenating each table's columns, with a gap spacer between
		/// tables, and row spacers by merging all tables' rows index by index. Example: tables with
		/// 3, 2 and 3 columns give columns 0 to 2, gap 3, columns 4 and 5, gap 6 and columns 7 to
		/// 9, so their offsets are 0, 4 and 7.
		/// </summary>
		private void BuildHorizontalSpacers()
		{
			System.Collections.Generic.List<GraphCore.ITable> sortedTables = System.Linq.Enumerable.ToList(tableIndex.GetCopiedTableList());
			// Sorting puts the tables with the most rows first, so the first table processed
			// creates every shared row spacer and later tables only merge into existing ones.
			sortedTables.Sort((GraphCore.ITable first, GraphCore.ITable second) => System.Linq.Enumerable.Count(second.GetRootRow().GetChildRows()).CompareTo(System.Linq.Enumerable.Count(first.GetRootRow().GetChildRows())));
			GraphCore.IGeometry previousLayout = null;
			foreach (GraphCore.ITable table in tableIndex.GetCopiedTableList())
			{
				GraphCore.IGeometry layout = tableIndex.GetNodeOfTable(tableIndex.GetOriginalTable(table)).Layout;
				if (previousLayout != null)
				{
					// The gap runs from the previous table node's right edge to this node's left
					// edge and is raised to at least the spacing. Example: previous at X 0 with
					// width 200, next at X 230 and spacing 50 give a gap of 30, so the gap column
					// gets extent 50 and minimum width 50.
					double gap = layout.X - (previousLayout.X + previousLayout.Width);
					SpacerColumn gapColumn = new SpacerColumn();
					gapColumn.SetPosition(GetSpacing());
					gapColumn.SetExtent(System.Math.Max(gap, GetSpacing()));
					tableIndex.GetColumnSpacers().Add(gapColumn);
				}
				previousLayout = layout;
				// The offset is the index of the table's first column spacer, so it is recorded
				// before the table's columns are added.
				tableIndex.GetTableOffsets()[table] = tableIndex.GetColumnSpacers().Count;
				zaldaNia.Geometry.InsetsD tableInsets = GraphCore.TableExtensions.GetAccumulatedInsets(table);
				int columnIndex = 0;
				SpacerColumn lastColumn = null;
				foreach (GraphCore.IColumn column in table.GetRootColumn().GetChildColumns())
				{
					// The original leaf column is mapped to its spacer index so GetColumnCell can
					// find its grid column.
					tableIndex.SetItemIndex(tableIndex.GetSourceItem(column), tableIndex.GetColumnSpacers().Count);
					SpacerColumn spacerColumn = new SpacerColumn();
					spacerColumn.SetPosition(column.GetPosition());
					spacerColumn.SetInsets(column.Insets);
					spacerColumn.SetExtent(GraphCore.StripeExtensions.GetWidth(column));
					lastColumn = spacerColumn;
					tableIndex.GetColumnSpacers().Add(lastColumn);
					// The table's accumulated left inset goes into its first column spacer and,
					// after the loop, the right inset into its last; a single-column table gets
					// both.
					if (columnIndex == 0)
					{
						lastColumn.SetInsets(lastColumn.Insets.Add(new zaldaNia.Geometry.InsetsD(tableInsets.Left, 0.0, 0.0, 0.0)));
						lastColumn.SetPosition(lastColumn.GetPosition() + tableInsets.Left);
						lastColumn.SetExtent(lastColumn.GetExtent() + tableInsets.Left);
					}
					columnIndex++;
				}
				if (lastColumn != null)
				{
					lastColumn.SetInsets(lastColumn.Insets.Add(new zaldaNia.Geometry.InsetsD(0.0, 0.0, tableInsets.Right, 0.0)));
					lastColumn.SetPosition(lastColumn.GetPosition() + tableInsets.Right);
					lastColumn.SetExtent(lastColumn.GetExtent() + tableInsets.Right);
				}
			}
			foreach (GraphCore.ITable table in sortedTables)
			{
				zaldaNia.Geometry.InsetsD tableInsets = GraphCore.TableExtensions.GetAccumulatedInsets(table);
				int rowIndex = 0;
				System.Collections.Generic.IEnumerable<GraphCore.IRow> rows = table.GetRootRow().GetChildRows();
				int rowCount = System.Linq.Enumerable.Count(rows);
				GraphCore.IRow lastRow = System.Linq.Enumerable.Last(rows);
				foreach (GraphCore.IRow row in rows)
				{
					bool isLast = row == lastRow;
					// Rows are shared, so the original leaf row's index is its position within its
					// own table.
					tableIndex.SetItemIndex(tableIndex.GetSourceItem(row), rowIndex);
					double position = row.GetPosition();
					// Only the first table in sorted order reaches this branch and creates the
					// spacer; its first row carries the table's top inset in its position and
					// insets, and as its minimum.
					if (rowIndex >= tableIndex.GetRowSpacers().Count)
					{
						SpacerRow spacerRow = new SpacerRow();
						spacerRow.SetPosition(position);
						spacerRow.SetInsets(row.Insets);
						spacerRow.SetExtent(GraphCore.StripeExtensions.GetHeight(row));
						if (rowIndex == 0)
						{
							spacerRow.SetPosition(spacerRow.GetPosition() + tableInsets.Top);
							spacerRow.SetInsets(spacerRow.Insets.Add(new zaldaNia.Geometry.InsetsD(0.0, tableInsets.Top, 0.0, 0.0)));
							spacerRow.SetMinimum(tableInsets.Top);
						}
						tableIndex.GetRowSpacers().Add(spacerRow);
					}
					else
					{
						SpacerRow spacerRow = System.Linq.Enumerable.ElementAt(tableIndex.GetRowSpacers(), rowIndex);
						// Without fit-content, a shorter table's last row stretches across the
						// remaining shared rows, so the sizes of the later spacers are subtracted
						// from its requirement first, never going below zero. Example: spacer
						// positions 40, 30 and 20 and a two-row table whose last row needs 70
						// leave 50, which raises spacer 1 from 30 to 50.
						if (!GetFitContent() && isLast && rowCount < tableIndex.GetRowSpacers().Count && position > spacerRow.GetPosition())
						{
							double remaining = 0.0;
							for (int i = rowIndex + 1; i < tableIndex.GetRowSpacers().Count; i++)
							{
								remaining += tableIndex.GetRowSpacers()[i].GetPosition();
							}
							position = System.Math.Max(0.0, position - remaining);
						}
						double top;
						if (rowIndex != 0)
						{
							// Merging keeps the largest size requirement and the largest top and
							// bottom insets seen across the tables.
							spacerRow.SetPosition(System.Math.Max(spacerRow.GetPosition(), position));
							top = System.Math.Max(spacerRow.Insets.Top, row.Insets.Top);
						}
						else
						{
							// The first row is compared with the table's top inset included,
							// matching how the creating table built it.
							spacerRow.SetPosition(System.Math.Max(spacerRow.GetPosition(), position + tableInsets.Top));
							top = System.Math.Max(spacerRow.Insets.Top, row.Insets.Top + tableInsets.Top);
							spacerRow.SetMinimum(tableInsets.Top);
						}
						spacerRow.SetInsets(new zaldaNia.Geometry.InsetsD(spacerRow.Insets.Left, top, spacerRow.Insets.Right, System.Math.Max(spacerRow.Insets.Bottom, row.Insets.Bottom)));
					}
					rowIndex++;
				}
			}
		}

		/// <summary>
		/// Mirror of BuildHorizontalSpacers: rows are concatenated per table with gap rows between
		/// tables, and columns are merged index by index, tables with the most columns first.
		/// </summary>
		private void BuildVerticalSpacers()
		{
			System.Collections.Generic.List<GraphCore.ITable> sortedTables = System.Linq.Enumerable.ToList(tableIndex.GetCopiedTableList());
			sortedTables.Sort((GraphCore.ITable first, GraphCore.ITable second) => System.Linq.Enumerable.Count(second.GetRootColumn().GetChildColumns()).CompareTo(System.Linq.Enumerable.Count(first.GetRootColumn().GetChildColumns())));
			GraphCore.IGeometry previousLayout = null;
			foreach (GraphCore.ITable table in tableIndex.GetCopiedTableList())
			{
				GraphCore.IGeometry layout = tableIndex.GetNodeOfTable(tableIndex.GetOriginalTable(table)).Layout;
				if (previousLayout != null)
				{
					// The gap runs from the previous table node's bottom edge to this node's top
					// edge and is raised to at least the spacing.
					double gap = layout.Y - (previousLayout.Y + previousLayout.Height);
					SpacerRow gapRow = new SpacerRow();
					gapRow.SetPosition(GetSpacing());
					gapRow.SetExtent(System.Math.Max(gap, GetSpacing()));
					tableIndex.GetRowSpacers().Add(gapRow);
				}
				previousLayout = layout;
				tableIndex.GetTableOffsets()[table] = tableIndex.GetRowSpacers().Count;
				zaldaNia.Geometry.InsetsD tableInsets = GraphCore.TableExtensions.GetAccumulatedInsets(table);
				int rowIndex = 0;
				SpacerRow lastRow = null;
				foreach (GraphCore.IRow row in table.GetRootRow().GetChildRows())
				{
					tableIndex.SetItemIndex(tableIndex.GetSourceItem(row), tableIndex.GetRowSpacers().Count);
					SpacerRow spacerRow = new SpacerRow();
					spacerRow.SetPosition(row.GetPosition());
					spacerRow.SetInsets(row.Insets);
					spacerRow.SetExtent(GraphCore.StripeExtensions.GetHeight(row));
					lastRow = spacerRow;
					tableIndex.GetRowSpacers().Add(lastRow);
					if (rowIndex == 0)
					{
						lastRow.SetInsets(lastRow.Insets.Add(new zaldaNia.Geometry.InsetsD(0.0, tableInsets.Top, 0.0, 0.0)));
						lastRow.SetPosition(lastRow.GetPosition() + tableInsets.Top);
						lastRow.SetExtent(lastRow.GetExtent() + tableInsets.Top);
					}
					rowIndex++;
				}
				if (lastRow != null)
				{
					lastRow.SetInsets(lastRow.Insets.Add(new zaldaNia.Geometry.InsetsD(0.0, 0.0, 0.0, tableInsets.Bottom)));
					lastRow.SetPosition(lastRow.GetPosition() + tableInsets.Bottom);
					lastRow.SetExtent(lastRow.GetExtent() + tableInsets.Bottom);
				}
			}
			foreach (GraphCore.ITable table in sortedTables)
			{
				zaldaNia.Geometry.InsetsD tableInsets = GraphCore.TableExtensions.GetAccumulatedInsets(table);
				int columnIndex = 0;
				System.Collections.Generic.IEnumerable<GraphCore.IColumn> columns = table.GetRootColumn().GetChildColumns();
				int columnCount = System.Linq.Enumerable.Count(columns);
				GraphCore.IColumn lastColumn = System.Linq.Enumerable.Last(columns);
				foreach (GraphCore.IColumn column in columns)
				{
					bool isLast = column == lastColumn;
					tableIndex.SetItemIndex(tableIndex.GetSourceItem(column), columnIndex);
					double position = column.GetPosition();
					if (columnIndex >= tableIndex.GetColumnSpacers().Count)
					{
						SpacerColumn spacerColumn = new SpacerColumn();
						spacerColumn.SetPosition(column.GetPosition());
						spacerColumn.SetInsets(column.Insets);
						spacerColumn.SetExtent(GraphCore.StripeExtensions.GetWidth(column));
						if (columnIndex == 0)
						{
							spacerColumn.SetPosition(spacerColumn.GetPosition() + tableInsets.Left);
							spacerColumn.SetInsets(spacerColumn.Insets.Add(new zaldaNia.Geometry.InsetsD(tableInsets.Left, 0.0, 0.0, 0.0)));
							spacerColumn.SetMinimum(tableInsets.Left);
						}
						tableIndex.GetColumnSpacers().Add(spacerColumn);
					}
					else
					{
						SpacerColumn spacerColumn = System.Linq.Enumerable.ElementAt(tableIndex.GetColumnSpacers(), columnIndex);
						// This is the same shrink as for rows in horizontal mode: without
						// fit-content, a narrower table's last column covers the remaining shared
						// columns, so the later spacers' sizes are subtracted first.
						if (!GetFitContent() && isLast && columnCount < tableIndex.GetColumnSpacers().Count && position > spacerColumn.GetPosition())
						{
							double remaining = 0.0;
							for (int i = columnIndex + 1; i < tableIndex.GetColumnSpacers().Count; i++)
							{
								remaining += tableIndex.GetColumnSpacers()[i].GetPosition();
							}
							position = System.Math.Max(0.0, position - remaining);
						}
						double left;
						if (columnIndex != 0)
						{
							spacerColumn.SetPosition(System.Math.Max(spacerColumn.GetPosition(), position));
							left = System.Math.Max(spacerColumn.Insets.Left, column.Insets.Left);
						}
						else
						{
							spacerColumn.SetPosition(System.Math.Max(spacerColumn.GetPosition(), position + tableInsets.Left));
							left = System.Math.Max(spacerColumn.Insets.Left, column.Insets.Left + tableInsets.Left);
							spacerColumn.SetMinimum(tableInsets.Left);
						}
						spacerColumn.SetInsets(new zaldaNia.Geometry.InsetsD(left, spacerColumn.Insets.Top, System.Math.Max(spacerColumn.Insets.Right, column.Insets.Right), spacerColumn.Insets.Bottom));
					}
					columnIndex++;
				}
			}
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal bool IsPrepared()
		{
			return prepared;
		}

		/// <summary>
		/// Writes the computed sizes into each original table inside one edit, then runs Cleanup in
		/// every case, including when Prepare found nothing.
		/// </summary>
		public virtual void Restore([GraphCore.NotNull] GraphCore.IGraph graph)
		{
			if (graph == null)
			{
				throw new System.ArgumentNullException("graph");
			}
			if (IsPrepared())
			{
				// The size changes of all tables go into one edit that is committed once after the
				// loop.
				GraphCore.ITransaction edit = GraphCore.EdgeEndpoints.BeginEdit(graph, "Undo Automatic Table Layout", "Undo Automatic Table Layout");
				foreach (GraphCore.ITable table in tableIndex.GetTables())
				{
					ApplyTableLayout(table);
				}
				edit.Commit();
			}
			Cleanup(graph);
		}

		/// <summary>
		/// Puts back the saved mappers and drops all per-preparation state so Prepare can run
		/// again; table sizes stay as they are.
		/// </summary>
		public virtual void Cleanup([GraphCore.NotNull] GraphCore.IGraph graph)
		{
			if (graph == null)
			{
				throw new System.ArgumentNullException("graph");
			}
			// RestoreMappers checks the prepared flag itself, so it must run before the flag is
			// cleared.
			RestoreMappers(graph);
			Grid = null;
			cellIds = null;
			tableIndex = null;
			prepared = false;
		}

		/// <summary>
		/// Removes this instance's grid and cell mappers and reinstates the ones saved by
		/// RegisterMappers, if there were any.
		/// </summary>
		private void RestoreMappers(GraphCore.IGraph a)
		{
			if (!IsPrepared())
			{
				return;
			}
			GraphCore.IFeatureSource registry = a.GetMapperRegistry();
			registry.RemoveMapper(AlgorithmCore.EdgeRoute.GridKey);
			if (previousGrids != null)
			{
				registry.AddMapper<object, AlgorithmCore.EdgeRoute>(AlgorithmCore.EdgeRoute.GridKey, previousGrids);
				previousGrids = null;
			}
			registry.RemoveMapper(AlgorithmCore.EdgeRoute.CellKey);
			if (previousCellIds != null)
			{
				registry.AddMapper<zaldaNia.Graph.INode, AlgorithmCore.PortAnchor>(AlgorithmCore.EdgeRoute.CellKey, previousCellIds);
				previousCellIds = null;
			}
		}

		/// <summary>
		/// Rows are applied first, then columns; each step reads the table node's layout at that
		/// moment for the bounds the last shared stripe fills.
		/// </summary>
		private void ApplyTableLayout(GraphCore.ITable a)
		{
			ApplyRowHeights(a);
			ApplyColumnWidths(a);
		}

		/// <summary>
		/// Returns one width per leaf column of the original table, in order. Before preparation
		/// these are the leaves' current extents; afterwards they come from the grid descriptors,
		/// and rectangle a gives the width the last column fills in vertical mode.
		/// </summary>
		[GraphCore.NotNull]
		public virtual double[] GetColumnWidths([GraphCore.NotNull] GraphCore.ITable originalTable, zaldaNia.Geometry.RectD a)
		{
			if (originalTable == null)
			{
				throw new System.ArgumentNullException("originalTable");
			}
			if (!IsPrepared())
			{
				System.Collections.Generic.IEnumerable<GraphCore.IColumn> leafColumns = GraphCore.StripeExtensions.GetLeafColumns(originalTable.GetRootColumn());
				return System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(leafColumns, (GraphCore.IColumn column) => column.GetExtent()));
			}
			GraphCore.ITable copy = tableIndex.GetCopiedTables()[originalTable];
			zaldaNia.Geometry.InsetsD insets = GraphCore.TableExtensions.GetAccumulatedInsets(copy);
			// The copy's root children stand in for the original's leaf columns, one entry each.
			double[] array = new double[System.Linq.Enumerable.Count(copy.GetRootColumn().GetChildColumns())];
			ComputeColumnWidths(copy, insets, array, a);
			return array;
		}

		/// <summary>
		/// Row counterpart of GetColumnWidths; here rectangle a's height is used in horizontal
		/// mode, where rows are shared and the last row fills the rest.
		/// </summary>
		[GraphCore.NotNull]
		public virtual double[] GetRowHeights([GraphCore.NotNull] GraphCore.ITable originalTable, zaldaNia.Geometry.RectD a)
		{
			if (originalTable == null)
			{
				throw new System.ArgumentNullException("originalTable");
			}
			if (!IsPrepared())
			{
				System.Collections.Generic.IEnumerable<GraphCore.IRow> leafRows = GraphCore.StripeExtensions.GetLeafRows(originalTable.GetRootRow());
				return System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(leafRows, (GraphCore.IRow row) => row.GetExtent()));
			}
			GraphCore.ITable copy = tableIndex.GetCopiedTables()[originalTable];
			zaldaNia.Geometry.InsetsD insets = GraphCore.TableExtensions.GetAccumulatedInsets(copy);
			double[] array = new double[System.Linq.Enumerable.Count(copy.GetRootRow().GetChildRows())];
			ComputeRowHeights(copy, insets, array, a);
			return array;
		}

		/// <summary>
		/// Sets each original leaf column to its computed width by position, then recomputes every
		/// inner column as the sum of its children.
		/// </summary>
		private void ApplyColumnWidths(GraphCore.ITable a)
		{
			double[] array = GetColumnWidths(a, GraphCore.GeometryHelper.ToRectD(tableIndex.GetNodeOfTable(a).Layout));
			int index = 0;
			foreach (GraphCore.IColumn column in GraphCore.StripeExtensions.GetLeafColumns(a.GetRootColumn()))
			{
				a.SetSize(column, array[index]);
				index++;
			}
			foreach (GraphCore.IColumn column in a.GetRootColumn().GetChildColumns())
			{
				UpdateColumnSize(column, a);
			}
		}

		/// <summary>
		/// Converts descriptor widths into content widths for copy a by removing each column's
		/// recorded insets, plus the table's accumulated left inset b from the first column and
		/// right inset from the last. In horizontal mode each column has its own grid column at
		/// index plus the table offset.
		/// </summary>
		private void ComputeColumnWidths(GraphCore.ITable a, zaldaNia.Geometry.InsetsD b, double[] c, zaldaNia.Geometry.RectD e)
		{
			int index = 0;
			int lastIndex = System.Linq.Enumerable.Count(a.GetRootColumn().GetChildColumns()) - 1;
			double used = 0.0;
			if (!IsVertical())
			{
				foreach (GraphCore.IColumn column in a.GetRootColumn().GetChildColumns())
				{
					AlgorithmCore.ColumnDescriptor descriptor = Grid.GetColumn(index + tableIndex.GetTableOffsets()[a]);
					zaldaNia.Geometry.InsetsD insets = tableIndex.GetItemInsets()[column];
					// Example: a computed width of 120 with recorded insets 4 and 6, for a first
					// column with table left inset 10, gives 100.
					double width = descriptor.GetComputedWidth() - insets.HorizontalInsets;
					if (index == 0)
					{
						width -= b.Left;
					}
					if (index == lastIndex)
					{
						width -= b.Right;
					}
					c[index] = width;
					index++;
				}
				return;
			}
			// Vertical mode shares columns, so every column but the last takes the shared grid
			// width, and the last takes what remains of e's width. Example: e width 300 and shared
			// widths 80 and 100 leave 120 for a third, last column before insets.
			foreach (GraphCore.IColumn column in a.GetRootColumn().GetChildColumns())
			{
				AlgorithmCore.ColumnDescriptor descriptor = Grid.GetColumn(index);
				zaldaNia.Geometry.InsetsD insets = tableIndex.GetItemInsets()[column];
				double width;
				if (index != lastIndex)
				{
					width = descriptor.GetComputedWidth();
					used += descriptor.GetComputedWidth();
				}
				else
				{
					width = e.Width - used;
				}
				width -= insets.HorizontalInsets;
				if (index == 0)
				{
					width -= b.Left;
				}
				if (index == lastIndex)
				{
					width -= b.Right;
				}
				c[index] = width;
				index++;
			}
		}

		/// <summary>
		/// Row counterpart of ApplyColumnWidths.
		/// </summary>
		private void ApplyRowHeights(GraphCore.ITable a)
		{
			double[] array = GetRowHeights(a, GraphCore.GeometryHelper.ToRectD(tableIndex.GetNodeOfTable(a).Layout));
			int index = 0;
			foreach (GraphCore.IRow row in GraphCore.StripeExtensions.GetLeafRows(a.GetRootRow()))
			{
				a.SetSize(row, array[index]);
				index++;
			}
			foreach (GraphCore.IRow row in a.GetRootRow().GetChildRows())
			{
				UpdateRowSize(row, a);
			}
		}

		/// <summary>
		/// Row counterpart of ComputeColumnWidths with the modes swapped: horizontal mode shares
		/// rows and lets the last row fill the rest of e's height, while vertical mode reads each
		/// row at index plus the table offset.
		/// </summary>
		private void ComputeRowHeights(GraphCore.ITable a, zaldaNia.Geometry.InsetsD b, double[] c, zaldaNia.Geometry.RectD e)
		{
			int index = 0;
			double used = 0.0;
			int lastIndex = System.Linq.Enumerable.Count(a.GetRootRow().GetChildRows()) - 1;
			if (!IsVertical())
			{
				foreach (GraphCore.IRow row in a.GetRootRow().GetChildRows())
				{
					AlgorithmCore.RowDescriptor descriptor = Grid.GetRow(index);
					zaldaNia.Geometry.InsetsD insets = tableIndex.GetItemInsets()[row];
					double height;
					if (index == lastIndex)
					{
						height = e.Height - used;
					}
					else
					{
						height = descriptor.GetComputedHeight();
						used += descriptor.GetComputedHeight();
					}
					height -= insets.VerticalInsets;
					if (index == 0)
					{
						height -= b.Top;
					}
					if (index == lastIndex)
					{
						height -= b.Bottom;
					}
					c[index] = height;
					index++;
				}
				return;
			}
			foreach (GraphCore.IRow row in a.GetRootRow().GetChildRows())
			{
				AlgorithmCore.RowDescriptor descriptor = Grid.GetRow(index + tableIndex.GetTableOffsets()[a]);
				zaldaNia.Geometry.InsetsD insets = tableIndex.GetItemInsets()[row];
				double height = descriptor.GetComputedHeight() - insets.VerticalInsets;
				if (index == 0)
				{
					height -= b.Top;
				}
				if (index == lastIndex)
				{
					height -= b.Bottom;
				}
				c[index] = height;
				index++;
			}
		}

		/// <summary>
		/// Returns a column's width, setting each inner column to the sum of its children on the
		/// way up. Example: a parent over leaves of 30 and 50 is set to 80, and that 80 is added
		/// into its own parent.
		/// </summary>
		private static double UpdateColumnSize(GraphCore.IColumn a, GraphCore.ITable b)
		{
			double size = 0.0;
			// An enumerator that cannot move means no children, so this is a leaf and keeps the
			// width written just before.
			if (!a.GetChildColumns().GetEnumerator().MoveNext())
			{
				size = GraphCore.StripeExtensions.GetWidth(a);
			}
			else
			{
				foreach (GraphCore.IColumn child in a.GetChildColumns())
				{
					size += UpdateColumnSize(child, b);
				}
				b.SetSize(a, size);
			}
			return size;
		}

		/// <summary>
		/// Row counterpart of UpdateColumnSize.
		/// </summary>
		private static double UpdateRowSize(GraphCore.IRow a, GraphCore.ITable b)
		{
			double size = 0.0;
			if (!a.GetChildRows().GetEnumerator().MoveNext())
			{
				size = GraphCore.StripeExtensions.GetHeight(a);
			}
			else
			{
				foreach (GraphCore.IRow child in a.GetChildRows())
				{
					size += UpdateRowSize(child, b);
				}
				b.SetSize(a, size);
			}
			return size;
		}

		/// <summary>
		/// Returns true only for a node that itself carries a table; nodes nested inside a table
		/// give false.
		/// </summary>
		public bool ContainsNode([GraphCore.NotNull] zaldaNia.Graph.INode node)
		{
			if (!IsPrepared())
			{
				throw new System.InvalidOperationException("Method may only be called when the configurator has been prepared but not restored.");
			}
			return tableIndex.GetTableOfNode(node) != null;
		}

		/// <summary>
		/// Reads the cell that AssignCells stored for the node.
		/// </summary>
		[GraphCore.Nullable]
		public AlgorithmCore.PortAnchor GetNodeCell([GraphCore.NotNull] zaldaNia.Graph.INode node)
		{
			if (!IsPrepared())
			{
				throw new System.InvalidOperationException("Method may only be called when the configurator has been prepared but not restored.");
			}
			return cellIds[node];
		}

		/// <summary>
		/// Finds the grid row of an original leaf row through the index recorded while building
		/// spacers; an unrecorded row or an index past the grid gives null.
		/// </summary>
		[GraphCore.Nullable]
		public AlgorithmCore.RowDescriptor GetRowCell([GraphCore.NotNull] GraphCore.IRow leafRow)
		{
			if (!IsPrepared())
			{
				throw new System.InvalidOperationException("Method may only be called when the configurator has been prepared but not restored.");
			}
			int rowIndex = tableIndex.GetItemIndex(leafRow);
			if (rowIndex < 0)
			{
				return null;
			}
			if (rowIndex > Grid.GetRows().Count - 1)
			{
				return null;
			}
			return Grid.GetRow(rowIndex);
		}

		/// <summary>
		/// Column counterpart of GetRowCell, using the spacer index recorded for the original leaf
		/// column.
		/// </summary>
		[GraphCore.Nullable]
		public AlgorithmCore.ColumnDescriptor GetColumnCell([GraphCore.NotNull] GraphCore.IColumn leafColumn)
		{
			if (!IsPrepared())
			{
				throw new System.InvalidOperationException("Method may only be called when the configurator has been prepared but not restored.");
			}
			int columnIndex = tableIndex.GetItemIndex(leafColumn);
			if (columnIndex < 0)
			{
				return null;
			}
			if (columnIndex > Grid.GetColumns().Count - 1)
			{
				return null;
			}
			return Grid.GetColumn(columnIndex);
		}

		/// <summary>
		/// Looks the node up as a table node, then as a leaf inside a table, then as a parent group
		/// inside a table.
		/// </summary>
		[GraphCore.Nullable]
		public GraphCore.ITable GetTable([GraphCore.NotNull] zaldaNia.Graph.INode node)
		{
			if (!IsPrepared())
			{
				throw new System.InvalidOperationException("Method may only be called when the configurator has been prepared but not restored.");
			}
			return tableIndex.FindTableOfNode(node);
		}

		/// <summary>
		/// Expects an original table, because the node lookup is keyed by the tables found in the
		/// graph, not by their copies.
		/// </summary>
		[GraphCore.Nullable]
		public zaldaNia.Graph.INode GetNode([GraphCore.NotNull] GraphCore.ITable table)
		{
			if (!IsPrepared())
			{
				throw new System.InvalidOperationException("Method may only be called when the configurator has been prepared but not restored.");
			}
			return tableIndex.GetNodeOfTable(table);
		}

		/// <summary>
		/// Holds the mappings of one preparation: table nodes and their tables, the nodes nested in
		/// each table, original and copied tables and stripes, insets per copy, grid indices of
		/// original stripes, table offsets and the two spacer lists.
		/// </summary>
		private class TableIndex
		{
			private readonly System.Collections.Generic.IList<SpacerColumn> columnSpacers = new System.Collections.Generic.List<SpacerColumn>();

			/// <summary>
			/// Descendants of a table node that are not groups, or are empty groups.
			/// </summary>
			private readonly System.Collections.Generic.IDictionary<zaldaNia.Graph.INode, GraphCore.ITable> leafNodeTables = new System.Collections.Generic.Dictionary<zaldaNia.Graph.INode, GraphCore.ITable>();

			private readonly System.Collections.Generic.IDictionary<zaldaNia.Graph.INode, GraphCore.ITable> nodeTables = new System.Collections.Generic.Dictionary<zaldaNia.Graph.INode, GraphCore.ITable>();

			private readonly System.Collections.Generic.List<GraphCore.ITable> tables = new System.Collections.Generic.List<GraphCore.ITable>();

			/// <summary>
			/// Parent insets recorded for each copied stripe, keyed by the copy.
			/// </summary>
			private readonly System.Collections.Generic.IDictionary<GraphCore.IStripe, zaldaNia.Geometry.InsetsD> itemInsets = new System.Collections.Generic.Dictionary<GraphCore.IStripe, zaldaNia.Geometry.InsetsD>();

			/// <summary>
			/// Maps each copied stripe to the original stripe it stands for.
			/// </summary>
			private readonly System.Collections.Generic.IDictionary<GraphCore.IStripe, GraphCore.IStripe> sourceItems = new System.Collections.Generic.Dictionary<GraphCore.IStripe, GraphCore.IStripe>();

			private readonly System.Collections.Generic.IDictionary<GraphCore.IStripe, GraphCore.IStripe> copiedItems = new System.Collections.Generic.Dictionary<GraphCore.IStripe, GraphCore.IStripe>();

			/// <summary>
			/// Grid index of each original leaf stripe, keyed by the original.
			/// </summary>
			private readonly System.Collections.Generic.IDictionary<GraphCore.IStripe, int> itemIndices = new System.Collections.Generic.Dictionary<GraphCore.IStripe, int>();

			private readonly System.Collections.Generic.IList<SpacerRow> rowSpacers = new System.Collections.Generic.List<SpacerRow>();

			private readonly GraphCore.EdgeBoundMap<GraphCore.ITable, zaldaNia.Graph.INode> tableNodes = new GraphCore.NodeDictionary<GraphCore.ITable, zaldaNia.Graph.INode>();

			/// <summary>
			/// Index of each copied table's first stripe in the stacking direction.
			/// </summary>
			private readonly System.Collections.Generic.IDictionary<GraphCore.ITable, int> tableOffsets = new System.Collections.Generic.Dictionary<GraphCore.ITable, int>();

			private readonly System.Collections.Generic.IDictionary<GraphCore.ITable, GraphCore.ITable> copiedTables = new System.Collections.Generic.Dictionary<GraphCore.ITable, GraphCore.ITable>();

			private readonly System.Collections.Generic.IDictionary<GraphCore.ITable, GraphCore.ITable> originalTables = new System.Collections.Generic.Dictionary<GraphCore.ITable, GraphCore.ITable>();

			private readonly System.Collections.Generic.IList<GraphCore.ITable> copiedTableList = new System.Collections.Generic.List<GraphCore.ITable>();

			/// <summary>
			/// Descendants of a table node that are groups with children.
			/// </summary>
			private readonly System.Collections.Generic.IDictionary<zaldaNia.Graph.INode, GraphCore.ITable> parentNodeTables = new System.Collections.Generic.Dictionary<zaldaNia.Graph.INode, GraphCore.ITable>();

			/// <summary>
			/// Scans only top-level nodes: each group node whose lookup yields a table becomes a
			/// table, and its descendants are split into leaves and parents; groups nested deeper
			/// are never tables of their own.
			/// </summary>
			public TableIndex(GraphCore.IGraph i, TableLayoutConfigurator s)
			{
				foreach (zaldaNia.Graph.INode node in i.GetChildren((zaldaNia.Graph.INode)null))
				{
					if (!i.IsGroupNode(node))
					{
						continue;
					}
					GraphCore.ITable table = GraphCore.ServiceLocator.Get<GraphCore.ITable>((GraphCore.ILookup)node);
					if (table == null)
					{
						continue;
					}
					tables.Add(table);
					tableNodes[table] = node;
					nodeTables[node] = table;
					foreach (zaldaNia.Graph.INode descendant in GraphCore.GroupingExtensions.GetGroupingSupport(i).GetDescendants(node))
					{
						if (!i.IsGroupNode(descendant) || i.GetChildren(descendant).Count == 0)
						{
							leafNodeTables[descendant] = table;
						}
						else
						{
							parentNodeTables[descendant] = table;
						}
					}
				}
				// Ordered mode sorts by node center along the stacking direction; otherwise the
				// graph's child order sets the block order.
				if (s.GetOrdered())
				{
					if (s.IsVertical())
					{
						tables.Sort(CompareByY);
					}
					else
					{
						tables.Sort(CompareByX);
					}
				}
			}

			[System.Runtime.CompilerServices.SpecialName]
			public System.Collections.Generic.IDictionary<GraphCore.ITable, int> GetTableOffsets()
			{
				return tableOffsets;
			}

			[System.Runtime.CompilerServices.SpecialName]
			public System.Collections.Generic.IList<SpacerRow> GetRowSpacers()
			{
				return rowSpacers;
			}

			[System.Runtime.CompilerServices.SpecialName]
			public System.Collections.Generic.IList<SpacerColumn> GetColumnSpacers()
			{
				return columnSpacers;
			}

			[System.Runtime.CompilerServices.SpecialName]
			public System.Collections.Generic.IDictionary<GraphCore.IStripe, zaldaNia.Geometry.InsetsD> GetItemInsets()
			{
				return itemInsets;
			}

			[System.Runtime.CompilerServices.SpecialName]
			public System.Collections.Generic.IDictionary<GraphCore.ITable, GraphCore.ITable> GetCopiedTables()
			{
				return copiedTables;
			}

			[System.Runtime.CompilerServices.SpecialName]
			public System.Collections.Generic.IEnumerable<GraphCore.ITable> GetCopiedTableList()
			{
				return copiedTableList;
			}

			[System.Runtime.CompilerServices.SpecialName]
			public System.Collections.Generic.IEnumerable<GraphCore.ITable> GetTables()
			{
				return tables;
			}

			public zaldaNia.Graph.INode GetNodeOfTable(GraphCore.ITable i)
			{
				return tableNodes[i];
			}

			public GraphCore.ITable GetTableOfNode(zaldaNia.Graph.INode i)
			{
				GraphCore.ITable value;
				if (!nodeTables.TryGetValue(i, out value))
				{
					return null;
				}
				return value;
			}

			public GraphCore.ITable FindTableOfNode(zaldaNia.Graph.INode i)
			{
				GraphCore.ITable result;
				if (!nodeTables.TryGetValue(i, out result))
				{
					if (!leafNodeTables.TryGetValue(i, out result))
					{
						if (!parentNodeTables.TryGetValue(i, out result))
						{
							return null;
						}
					}
				}
				return result;
			}

			public GraphCore.ITable GetOriginalTable(GraphCore.ITable i)
			{
				return originalTables[i];
			}

			public GraphCore.IStripe GetSourceItem(GraphCore.IStripe i)
			{
				return sourceItems[i];
			}

			public GraphCore.ITable GetLeafTable(zaldaNia.Graph.INode i)
			{
				GraphCore.ITable value;
				if (!leafNodeTables.TryGetValue(i, out value))
				{
					return null;
				}
				return value;
			}

			/// <summary>
			/// Copies are listed in registration order, which follows GetTables, and the link
			/// between original and copy is kept in both directions.
			/// </summary>
			public void RegisterTableCopy(GraphCore.ITable i, GraphCore.ITable s)
			{
				copiedTableList.Add(s);
				copiedTables[i] = s;
				originalTables[s] = i;
			}

			/// <summary>
			/// Links copy i to its source s and stores the insets t under the copy.
			/// </summary>
			public void RegisterItemCopy(GraphCore.IStripe i, GraphCore.IStripe s, zaldaNia.Geometry.InsetsD t)
			{
				sourceItems[i] = s;
				copiedItems[s] = i;
				itemInsets[i] = t;
			}

			public bool IsParentNode(zaldaNia.Graph.INode i)
			{
				return parentNodeTables.ContainsKey(i);
			}

			public void SetItemIndex(GraphCore.IStripe i, int s)
			{
				itemIndices[i] = s;
			}

			/// <summary>
			/// -1 marks a stripe without a recorded grid index.
			/// </summary>
			public int GetItemIndex(GraphCore.IStripe i)
			{
				int value;
				if (itemIndices.TryGetValue(i, out value))
				{
					return value;
				}
				return -1;
			}

			/// <summary>
			/// Compares the table nodes' center X; List.Sort does not keep the order of tables with
			/// equal centers.
			/// </summary>
			private int CompareByX(GraphCore.ITable i, GraphCore.ITable s)
			{
				return GraphCore.GeometryHelper.GetCenter(tableNodes[i].Layout).X.CompareTo(GraphCore.GeometryHelper.GetCenter(tableNodes[s].Layout).X);
			}

			private int CompareByY(GraphCore.ITable i, GraphCore.ITable s)
			{
				return GraphCore.GeometryHelper.GetCenter(tableNodes[i].Layout).Y.CompareTo(GraphCore.GeometryHelper.GetCenter(tableNodes[s].Layout).Y);
			}
		}

		/// <summary>
		/// A bare column used only to hold merged size data: its position serves as the grid
		/// minimum width, extent as the width, and minimum as an extra amount added to it,
		/// alongside insets. It has no parent, children, labels or geometry.
		/// </summary>
		private class SpacerColumn : GraphCore.IColumn, GraphCore.IStripe, GraphCore.ILabelOwner, GraphCore.GraphElement, GraphCore.ILookup, GraphCore.ITaggable
		{
			private object tag;

			private zaldaNia.Geometry.InsetsD insets;

			private double extent;

			private double position;

			private double minimum;

			public object Lookup(System.Type e)
			{
				return null;
			}

			public object Tag
			{
				get
				{
					return tag;
				}
				set
				{
					tag = value;
				}
			}

			public zaldaNia.Utils.IListEnumerable<GraphCore.ILabel> Labels
			{
				get
				{
					return GraphCore.BendList<GraphCore.ILabel>.Empty;
				}
			}

			public zaldaNia.Geometry.InsetsD Insets
			{
				get
				{
					return insets;
				}
			}

			[System.Runtime.CompilerServices.SpecialName]
			public void SetInsets(zaldaNia.Geometry.InsetsD e)
			{
				insets = e;
			}

			public GraphCore.IGeometry Layout
			{
				get
				{
					return (GraphCore.IGeometry)zaldaNia.Geometry.RectD.Empty;
				}
			}

			public GraphCore.IStripeStyle Style
			{
				get
				{
					return zaldaNia.Graph.Styles.VoidStripeStyle.Instance;
				}
			}

			[System.Runtime.CompilerServices.SpecialName]
			public double GetExtent()
			{
				return extent;
			}

			[System.Runtime.CompilerServices.SpecialName]
			public void SetExtent(double e)
			{
				extent = e;
			}

			[System.Runtime.CompilerServices.SpecialName]
			public double GetPosition()
			{
				return position;
			}

			[System.Runtime.CompilerServices.SpecialName]
			public void SetPosition(double e)
			{
				position = e;
			}

			[System.Runtime.CompilerServices.SpecialName]
			public GraphCore.ITable GetParentTable()
			{
				return null;
			}

			[System.Runtime.CompilerServices.SpecialName]
			public GraphCore.IColumn GetParentColumn()
			{
				return null;
			}

			[System.Runtime.CompilerServices.SpecialName]
			public System.Collections.Generic.IEnumerable<GraphCore.IColumn> GetChildColumns()
			{
				return System.Linq.Enumerable.Empty<GraphCore.IColumn>();
			}

			[System.Runtime.CompilerServices.SpecialName]
			public double GetMinimum()
			{
				return minimum;
			}

			[System.Runtime.CompilerServices.SpecialName]
			public void SetMinimum(double e)
			{
				minimum = e;
			}
		}

		/// <summary>
		/// Row counterpart of SpacerColumn: its position serves as the grid minimum height, and
		/// extent plus minimum as the height.
		/// </summary>
		private class SpacerRow : GraphCore.IRow, GraphCore.IStripe, GraphCore.ILabelOwner, GraphCore.GraphElement, GraphCore.ILookup, GraphCore.ITaggable
		{
			private object tag;

			private zaldaNia.Geometry.InsetsD insets;

			private double extent;

			private double position;

			private double minimum;

			public object Lookup(System.Type e)
			{
				return null;
			}

			public object Tag
			{
				get
				{
					return tag;
				}
				set
				{
					tag = value;
				}
			}

			public zaldaNia.Utils.IListEnumerable<GraphCore.ILabel> Labels
			{
				get
				{
					return new GraphCore.BendList<GraphCore.ILabel>(new GraphCore.ILabel[0]);
				}
			}

			public zaldaNia.Geometry.InsetsD Insets
			{
				get
				{
					return insets;
				}
			}

			[System.Runtime.CompilerServices.SpecialName]
			public void SetInsets(zaldaNia.Geometry.InsetsD e)
			{
				insets = e;
			}

			public GraphCore.IGeometry Layout
			{
				get
				{
					return (GraphCore.IGeometry)zaldaNia.Geometry.RectD.Empty;
				}
			}

			public GraphCore.IStripeStyle Style
			{
				get
				{
					return zaldaNia.Graph.Styles.VoidStripeStyle.Instance;
				}
			}

			[System.Runtime.CompilerServices.SpecialName]
			public double GetExtent()
			{
				return extent;
			}

			[System.Runtime.CompilerServices.SpecialName]
			public void SetExtent(double e)
			{
				extent = e;
			}

			[System.Runtime.CompilerServices.SpecialName]
			public double GetPosition()
			{
				return position;
			}

			[System.Runtime.CompilerServices.SpecialName]
			public void SetPosition(double e)
			{
				position = e;
			}

			[System.Runtime.CompilerServices.SpecialName]
			public GraphCore.ITable GetParentTable()
			{
				return null;
			}

			[System.Runtime.CompilerServices.SpecialName]
			public GraphCore.IRow GetParentRow()
			{
				return null;
			}

			[System.Runtime.CompilerServices.SpecialName]
			public System.Collections.Generic.IEnumerable<GraphCore.IRow> GetChildRows()
			{
				return System.Linq.Enumerable.Empty<GraphCore.IRow>();
			}

			[System.Runtime.CompilerServices.SpecialName]
			public double GetMinimum()
			{
				return minimum;
			}

			[System.Runtime.CompilerServices.SpecialName]
			public void SetMinimum(double e)
			{
				minimum = e;
			}
		}
	}
}
