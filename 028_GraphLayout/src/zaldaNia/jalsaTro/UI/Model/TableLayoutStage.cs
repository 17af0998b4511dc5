/*
 * Lays out graphs whose top-level hierarchy nodes carry tables. Each table becomes a flat proxy
 * table of leaf rows and leaf columns, those stripes are merged into a shared partition grid, and
 * the grid's computed sizes are written back to the tables. Prepare builds the proxies and derives
 * row and column segments. It then sizes a PartitionGrid from them, with one spare row or column
 * for nodes outside any table, assigns each node a cell, and installs the grid and cell map in the
 * graph's tag registry after saving what was there. In the default top-to-bottom mode tables sit
 * side by side, sharing rows, and each owns a run of columns followed by a spacer;
 * HorizontalLayout swaps rows and columns. Once the grid's widths and heights have been computed,
 * ApplyLayout copies them into each original table's leaf stripes in one undo transaction and then
 * calls CleanUp, which restores the saved mappers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Model;
using zaldaNia.Support;
using zaldaNia.Support.Extensions;
using zaldaNia.jalsaTro.Layout.Hierarchic.Incremental;
using zaldaNia.jalsaTro.UI.Drawing;

namespace zaldaNia.jalsaTro.UI.Model {
    /// <summary>
    /// Keeps its preparation state across calls. layoutData, partitionGrid and cellIdMap live from
    /// Prepare until CleanUp, and the prepared flag decides whether ApplyLayout and the size
    /// getters read the grid or the tables' current sizes.
    /// </summary>
    public class TableLayoutStage {
        private PartitionGrid partitionGrid;
        /// <summary>
        /// Maps each node to its grid cell or cell range; it is the mapper registered under the
        /// partition cell key.
        /// </summary>
        private IRemovableMap<INode, SpanningCell> cellIdMap;
        /// <summary>
        /// These two fields hold the mappers that were registered under the two partition keys
        /// before Prepare replaced them; _Cleanup puts them back and clears the fields.
        /// </summary>
        private IRemovableMap<INode, SpanningCell> previousCellIdMap;
        private IRemovableMap<object, PartitionGrid> previousGridMap;
        private TableLayoutData layoutData;
        /// <summary>
        /// Set only at the end of a Prepare that found tables, and cleared by CleanUp; Prepare
        /// throws while it is set.
        /// </summary>
        private bool prepared;
        private bool horizontalLayout;
        private bool fromSketch;
        
        /// <summary>
        /// Minimum size of the spacer segment appended after each table's own columns (or rows in
        /// horizontal mode), so it sets the least gap between neighbouring tables; defaults to 50.
        /// </summary>
        public double MinimalTableDistance {
            get {
                return minimalTableDistance;
            }
            set {
                minimalTableDistance = value;
            }
        }
        /// <summary>
        /// When true, a leaf stripe's minimum is its effective minimum size rather than its
        /// required size. When false, the last stripe of a table shorter than the shared segments
        /// is trimmed against the segments after it. Defaults to true.
        /// </summary>
        public bool CompactionEnabled {
            get {
                return compactionEnabled;
            }
            set {
                compactionEnabled = value;
            }
        }
        /// <summary>
        /// False places tables side by side with shared rows; true stacks them with shared columns.
        /// Prepare, the index lookups and the size calculations all branch on it, so it must stay
        /// the same from Prepare until ApplyLayout.
        /// </summary>
        public bool HorizontalLayout {
            get {
                return horizontalLayout;
            }
            set {
                horizontalLayout = value;
            }
        }
        /// <summary>
        /// When true, tables are ordered by their nodes' current center X (or Y in horizontal
        /// mode), so the grid keeps their order from the existing drawing; otherwise the
        /// hierarchy's order is kept.
        /// </summary>
        public bool FromSketch {
            get {
                return fromSketch;
            }
            set {
                fromSketch = value;
            }
        }

        /// <summary>
        /// The order of steps matters. Proxies must exist before segments are derived from them.
        /// Segment counts and table offsets must exist before the grid is sized and cells are
        /// assigned, and the mappers are installed last. With no table hierarchy or no tables it
        /// returns while prepared is still false, so a later ApplyLayout only cleans up.
        /// </summary>
        public virtual void Prepare(IGraph graph) {
            if(prepared)
                throw new ArgumentException("Instance already prepared. Call Cleanup first.");
            var layoutGuard = GraphEdgeHelper.GetTableHierarchy(graph);
            if(layoutGuard == null) {
                return;
            }
            layoutData = new TableLayoutData(graph, this);
            if(layoutData.Tables.Any() == false) {
                return;
            }
            foreach(ITable table in layoutData.Tables) {
                _PrepareIntermediateTable(table);
            }
            if(HorizontalLayout) {
                _CreateHorizontalSegments();
            } else {
                _CreateVerticalSegments();
            }
            _PrepareIntermediateTables(graph);
            _PrepareNodesForLayout(graph);
            prepared = true;
        }
        /// <summary>
        /// Sizes the grid from the segments plus one spare column (top-to-bottom) or spare row
        /// (horizontal) for nodes outside every table. It copies segment sizes and insets onto the
        /// grid and then assigns cells.
        /// </summary>
        private void _PrepareIntermediateTables(IGraph graph) {
            if(HorizontalLayout) {
                var grid = new PartitionGrid(layoutData.RowSegmentList.Count + 1, layoutData.ColumnSegmentList.Count);
                // Both order optimizations are switched off because the cell indices and table
                // offsets computed in this class are positions in segment order.
                grid.OptimizeRowOrder = false;
                grid.OptimizeColumnOrder = false;
                partitionGrid = grid;
            } else {
                var grid = new PartitionGrid(layoutData.RowSegmentList.Count, layoutData.ColumnSegmentList.Count + 1);
                grid.OptimizeRowOrder = false;
                grid.OptimizeColumnOrder = false;
                partitionGrid = grid;
            }
            // A fresh cell map for each preparation; it is filled below and registered by
            // _PrepareNodesForLayout.
            cellIdMap = new DefaultKeyMap<INode, SpanningCell>();
            if(HorizontalLayout) {
                _PrepareLeftRightLayout();
            } else {
                _PrepareTopBottomLayout();
            }
            _PrepareIntermediateTableNodes(graph);
        }

        /// <summary>
        /// Gives each node a cell. A table node spans the whole shared axis and its own run on the
        /// other axis, a node owned by a table gets the single cell under its center, a group node
        /// gets none, and any other node goes to the spare row or column. Example, top-to-bottom
        /// with 4 row segments and a 2-column table at offset 3: its node spans rows 0 to 3 and
        /// columns 3 to 4.
        /// </summary>
        private void _PrepareIntermediateTableNodes(IGraph graph) {
            // Index of the spare row or column that _PrepareIntermediateTables appended after the
            // segments.
            var lastIndex = HorizontalLayout ? partitionGrid.Rows.Count - 1 : partitionGrid.Columns.Count - 1;
            foreach(INode node in graph.Nodes) {
                var table = layoutData.GetTable(node);
                if(table != null) {
                    var proxyTable = layoutData.ProxyTableMap[table];
                    var firstRow = HorizontalLayout ? layoutData.TableOffsetMap[proxyTable] : 0;
                    var lastRow = HorizontalLayout ? firstRow + proxyTable.RootRow.Rows.Count() - 1 : layoutData.RowSegmentList.Count - 1;
                    var firstColumn = HorizontalLayout ? 0 : layoutData.TableOffsetMap[proxyTable];
                    var lastColumn = HorizontalLayout ? layoutData.ColumnSegmentList.Count - 1 : firstColumn + proxyTable.RootColumn.Columns.Count() - 1;
                    cellIdMap[node] = partitionGrid.GetCellRange(firstRow, firstColumn, lastRow, lastColumn);
                    // The owning-table map also records each table node as owned by itself, so
                    // skipping ahead keeps a table node from being given a single cell as well.
                    continue;
                }
                var owningTable = layoutData.GetOwningTable(node);
                if(owningTable != null) {
                    var rowIndex = _GetRowIndex(node, owningTable);
                    var columnIndex = _GetColumnIndex(node, owningTable);
                    // The index methods return the table's first strip rather than a negative
                    // value when nothing matches, so a node whose center lies outside every strip
                    // lands there instead of reaching this throw.
                    if(rowIndex < 0 || columnIndex < 0) {
                        throw new ArgumentException("Found no row or column for node!! " + node);
                    }
                    cellIdMap[node] = partitionGrid.CreateCell(rowIndex, columnIndex);
                } else if(!layoutData.IsGroupNode(node)) {
                    cellIdMap[node] = HorizontalLayout ? partitionGrid.CreateCell(lastIndex, 0) : partitionGrid.CreateCell(0, lastIndex);
                }
            }
        }
        /// <summary>
        /// Copies each row segment's minimum height and top and bottom insets onto the grid row
        /// with the same index, then each column segment onto its column. The spare last grid
        /// column keeps its defaults.
        /// </summary>
        private void _PrepareTopBottomLayout() {
            int rowIndex = 0;
            int columnIndex = 0;
            LayerRow lastRow = null;
            foreach(RowSegment segment in layoutData.RowSegmentList) {
                lastRow = partitionGrid.GetRow(rowIndex);
                lastRow.MinimumHeight = segment.MinimumSize;
                lastRow.TopInset = segment.Insets.Top;
                lastRow.BottomInset = segment.Insets.Bottom;
                rowIndex++;
            }
            // Row segments include the tables' top insets on row 0 but no table's bottom inset, so
            // the largest bottom inset among all proxy tables goes onto the last row. It is added
            // to both the inset and the minimum height. Example: bottom insets 4 and 10 add 10. No
            // row segments leaves lastRow null and skips this.
            if(lastRow != null) {
                var extraInset = Enumerable.Aggregate<ITable, double>(layoutData.ProxyTableItems, 0d, MaxBottomInset);
                lastRow.BottomInset += extraInset;
                lastRow.MinimumHeight += extraInset;
            }
            foreach(ColumnSegment segment in layoutData.ColumnSegmentList) {
                IncrementalNodeInfo column = partitionGrid.GetColumn(columnIndex);
                column.MinimumWidth = segment.MinimumSize;
                column.LeftInset = segment.Insets.Left;
                column.RightInset = segment.Insets.Right;
                columnIndex++;
            }
        }
        /// <summary>
        /// Mirror of _PrepareTopBottomLayout for horizontal mode: column segments are the shared
        /// ones, and the last of them receives the largest table right inset in both inset and
        /// minimum width.
        /// </summary>
        private void _PrepareLeftRightLayout() {
            int rowIndex = 0;
            var columnIndex = 0;
            IncrementalNodeInfo lastColumn = null;
            foreach(ColumnSegment segment in layoutData.ColumnSegmentList) {
                lastColumn = partitionGrid.GetColumn(columnIndex);
                lastColumn.MinimumWidth = segment.MinimumSize;
                lastColumn.LeftInset = segment.Insets.Left;
                lastColumn.RightInset = segment.Insets.Right;
                columnIndex++;
            }
            if(lastColumn != null) {
                var extraInset = Enumerable.Aggregate<ITable, double>(layoutData.ProxyTableItems, 0d, MaxRightInset);
                lastColumn.RightInset += extraInset;
                lastColumn.MinimumWidth += extraInset;
            }
            foreach(RowSegment segment in layoutData.RowSegmentList) {
                LayerRow row = partitionGrid.GetRow(rowIndex);
                row.MinimumHeight = segment.MinimumSize;
                row.TopInset = segment.Insets.Top;
                row.BottomInset = segment.Insets.Bottom;
                rowIndex++;
            }
        }

        /// <summary>
        /// Installs the grid as a constant mapper and cellIdMap as the node mapper under the
        /// partition keys. Any mapper already registered under either key is saved and removed
        /// first so _Cleanup can restore it.
        /// </summary>
        private void _PrepareNodesForLayout(IGraph graph) {
            ITagRegistry registry = graph.Tags;
            previousGridMap = registry.GetMapper<object, PartitionGrid>(PartitionGrid.PartitionGridDpKey);
            if(previousGridMap != null) {
                registry.RemoveMapper(PartitionGrid.PartitionGridDpKey);
            }
            registry.SetConstantMapper<object, PartitionGrid>(PartitionGrid.PartitionGridDpKey, partitionGrid);
            previousCellIdMap = registry.GetMapper<INode, SpanningCell>(PartitionGrid.PartitionCellDpKey);
            if(previousCellIdMap != null) {
                registry.RemoveMapper(PartitionGrid.PartitionCellDpKey);
            }
            registry.SetMapper<INode, SpanningCell>(PartitionGrid.PartitionCellDpKey, cellIdMap);
        }
        /// <summary>
        /// Builds a flat proxy whose root holds one column per leaf column and one row per leaf row
        /// of the original, in depth-first order, with parent insets folded into each leaf. The
        /// walk starts from zero insets, so only stripe insets are folded in; the table's own
        /// insets, copied onto the proxy, are handled wherever GetTableInsets is read.
        /// </summary>
        private void _PrepareIntermediateTable(ITable table) {
            DefaultTable proxyTable = new DefaultTable();
            this._PreparePart(table.RootColumn, proxyTable, new InsetsD(0d));
            this._PreparePart(table.RootRow, proxyTable, new InsetsD(0d));
            proxyTable.Insets = table.Insets;
            layoutData.RegisterProxy(table, proxyTable);
        }
        /// <summary>
        /// These four helpers read a stripe's insets along its own axis (leading, trailing) or
        /// across it (cross). For a row that is top and bottom, then left and right; for any other
        /// stripe left and right, then top and bottom.
        /// </summary>
        private static double GetLeadingInset(IStripe element) {
            if(element is IRow) {
                return element.Insets.Top;
            }
            return element.Insets.Left;
        }
        private static double GetTrailingInset(IStripe element) {
            if(element is IRow) {
                return element.Insets.Bottom;
            }
            return element.Insets.Right;
        }
        private static double GetLeadingCrossInset(IStripe element) {
            if(element is IRow) {
                return element.Insets.Left;
            }
            return element.Insets.Top;
        }
        private static double GetTrailingCrossInset(IStripe element) {
            if(element is IRow) {
                return element.Insets.Right;
            }
            return element.Insets.Bottom;
        }
        /// <summary>
        /// Accumulates a parent's insets into a child's. The cross-axis sides always add the
        /// parent's, while the leading and trailing sides add them only for the first and last
        /// child. Example: row insets (2,3,4,5) with parent (10,20,30,40), first but not last, give
        /// (12,23,34,5) in left, top, right, bottom order.
        /// </summary>
        private static InsetsD CombineInsets(IStripe element, InsetsD parentInsets, bool isFirst, bool isLast) {
            double leading = GetLeadingInset(element), trailing = GetTrailingInset(element), crossLeading = GetLeadingCrossInset(element), crossTrailing = GetTrailingCrossInset(element);
            if(element is IRow) {
                crossLeading += parentInsets.Left;
                crossTrailing += parentInsets.Right;
                if(isFirst) {
                    leading += parentInsets.Top;
                }
                if(isLast) {
                    trailing += parentInsets.Bottom;
                }
                return new InsetsD(crossLeading, leading, crossTrailing, trailing);
            } else {
                crossLeading += parentInsets.Top;
                crossTrailing += parentInsets.Bottom;
                if(isFirst) {
                    leading += parentInsets.Left;
                }
                if(isLast) {
                    trailing += parentInsets.Right;
                }
                return new InsetsD(leading, crossLeading, trailing, crossTrailing);
            }
        }
        /// <summary>
        /// Grows a size by the parent's leading inset for the first child and by its trailing inset
        /// for the last; an only child gets both. Example: a column of size 40 that is the only
        /// child of a parent with left 5 and right 7 becomes 52.
        /// </summary>
        private static double AddInsets(IStripe element, double size, InsetsD parentInsets, bool isFirst, bool isLast) {
            double result = size;
            if(element is IRow) {
                if(isFirst) {
                    result += parentInsets.Top;
                }
                if(isLast) {
                    result += parentInsets.Bottom;
                }
            } else {
                if(isFirst) {
                    result += parentInsets.Left;
                }
                if(isLast) {
                    result += parentInsets.Right;
                }
            }
            return result;
        }
        /// <summary>
        /// Walks the row tree depth first, passing each branch's combined insets down as the parent
        /// insets, and appends one proxy row to the proxy root for each leaf. A leaf's minimum is
        /// never below its own top plus bottom inset. Example: a first, not last, leaf with insets
        /// top 3 and bottom 5, required size 30, compaction off, parent top 20 gets minimum
        /// max(8,30)+20 = 50 and size 30+20 = 50.
        /// </summary>
        private void _PreparePart(IRow parent, ITable proxyTable, InsetsD parentInsets) {
            int index = 0;
            IEnumerable<IStripe> children = StripeExtensions.GetChildren(parent);
            var lastIndex = children.Count() - 1;
            foreach(IRow child in children) {
                var insets = CombineInsets(child, parentInsets, index == 0, index == lastIndex);
                if(StripeExtensions.GetChildren(child).Any()) {
                    _PreparePart(child, proxyTable, insets);
                } else {
                    var leadingInset = GetLeadingInset(child);
                    var trailingInset = GetTrailingInset(child);
                    var size = StripeExtensions.GetRequiredSize(child);
                    var minimumSize = Math.Max(leadingInset + trailingInset, CompactionEnabled ? StripeExtensions.GetEffectiveMinimumSize(child) : size);
                    minimumSize = AddInsets(child, minimumSize, parentInsets, index == 0, index == lastIndex);
                    size = AddInsets(child, size, parentInsets, index == 0, index == lastIndex);
                    var proxyRow = proxyTable.AddRow(proxyTable.RootRow);
                    proxyTable.SetSize(proxyRow, size);
                    proxyTable.SetStripeMinimumSize(proxyRow, minimumSize);
                    proxyTable.SetStripeInsets(proxyRow, insets);
                    // The segment records only the parent's insets: both cross sides always, the
                    // top only for the first child and the bottom only for the last.
                    // _CalculateRowSizes subtracts them when mapping grid heights back to this
                    // leaf.
                    InsetsD segmentInsets = new InsetsD(parentInsets.Left, index == 0 ? parentInsets.Top : 0d, parentInsets.Right, index == lastIndex ? parentInsets.Bottom : 0d);
                    layoutData.RegisterSegment(proxyRow, child, segmentInsets);
                }
                index++;
            }
        }
        /// <summary>
        /// Column twin of the row walk above, with left and right as the leading and trailing
        /// sides.
        /// </summary>
        private void _PreparePart(IColumn parent, ITable proxyTable, InsetsD parentInsets) {
            int index = 0;
            IEnumerable<IStripe> children = StripeExtensions.GetChildren(parent);
            var lastIndex = children.Count() - 1;
            foreach(IColumn child in children) {
                var insets = CombineInsets(child, parentInsets, index == 0, index == lastIndex);
                if(StripeExtensions.GetChildren(child).Any()) {
                    _PreparePart(child, proxyTable, insets);
                } else {
                    var leadingInset = GetLeadingInset(child);
                    var trailingInset = GetTrailingInset(child);
                    var size = StripeExtensions.GetRequiredSize(child);
                    var minimumSize = Math.Max(leadingInset + trailingInset, CompactionEnabled ? StripeExtensions.GetEffectiveMinimumSize(child) : size);
                    minimumSize = AddInsets(child, minimumSize, parentInsets, index == 0, index == lastIndex);
                    size = AddInsets(child, size, parentInsets, index == 0, index == lastIndex);
                    var proxyColumn = proxyTable.AddColumn(proxyTable.RootColumn);
                    proxyTable.SetSize(proxyColumn, size);
                    proxyTable.SetStripeMinimumSize(proxyColumn, minimumSize);
                    proxyTable.SetStripeInsets(proxyColumn, insets);
                    // As for rows, the recorded parent insets keep top and bottom always, the left
                    // only for the first child and the right only for the last.
                    InsetsD segmentInsets = new InsetsD(index == 0 ? parentInsets.Left : 0d, parentInsets.Top, index == lastIndex ? parentInsets.Right : 0d, parentInsets.Bottom);
                    layoutData.RegisterSegment(proxyColumn, child, segmentInsets);
                }
                index++;
            }
        }
        /// <summary>
        /// Finds the proxy column under the node's center. The center is measured relative to the
        /// table node's location, and columns are walked left to right, each covering the half-open
        /// interval (start, end], with the table's left inset added to the first and its right
        /// inset to the last. Example: left inset 5 and columns 40 and 60 give (0,45] and (45,105],
        /// so x = 50 picks column 1. Top-to-bottom mode adds the table's column offset.
        /// </summary>
        private int _GetColumnIndex(INode node, ITable table) {
            INode tableNode = layoutData.GetNode(table);
            PointD offset = RectangleExtensions.GetCenterPoint(node.Layout) - RectangleExtensions.GetLocation(tableNode.Layout);
            double start = 0d;
            var index = 0;
            ITable proxyTable = layoutData.ProxyTableMap[table];
            InsetsD tableInsets = TableExtensions.GetTableInsets(proxyTable);
            var lastIndex = proxyTable.RootColumn.Columns.Count() - 1;
            foreach(IColumn column in proxyTable.RootColumn.Columns) {
                var width = StripeExtensions.GetRequiredSize(column);
                var leadingInset = 0d;
                if(index == 0) {
                    leadingInset = tableInsets.Left;
                }
                width += leadingInset;
                if(index == lastIndex) {
                    width += tableInsets.Right;
                }
                var end = start + width;
                if(offset.X <= end && offset.X > start) {
                    return HorizontalLayout ? index : index + layoutData.TableOffsetMap[proxyTable];
                }
                index++;
                start = end;
            }
            // A center left of or beyond every column falls back to the table's first column.
            return HorizontalLayout ? 0 : layoutData.TableOffsetMap[proxyTable];
        }
        /// <summary>
        /// Row twin of _GetColumnIndex, using center Y and the table's top and bottom insets. The
        /// table's row offset is added in horizontal mode, where each table owns its own rows.
        /// </summary>
        private int _GetRowIndex(INode node, ITable table) {
            INode tableNode = layoutData.GetNode(table);
            PointD offset = RectangleExtensions.GetCenterPoint(node.Layout) - RectangleExtensions.GetLocation(tableNode.Layout);
            double start = 0d;
            var index = 0;
            ITable proxyTable = layoutData.ProxyTableMap[table];
            InsetsD tableInsets = TableExtensions.GetTableInsets(proxyTable);
            var lastIndex = proxyTable.RootRow.Rows.Count() - 1;
            foreach(IRow row in proxyTable.RootRow.Rows) {
                var height = StripeExtensions.GetRequiredSize(row);
                var leadingInset = 0d;
                if(index == 0) {
                    leadingInset = tableInsets.Top;
                }
                height += leadingInset;
                if(index == lastIndex) {
                    height += tableInsets.Bottom;
                }
                var end = start + height;
                if(offset.Y <= end && offset.Y > start) {
                    return HorizontalLayout ? index + layoutData.TableOffsetMap[proxyTable] : index;
                }
                index++;
                start = end;
            }
            // A center outside every row falls back to the table's first row.
            return HorizontalLayout ? layoutData.TableOffsetMap[proxyTable] : 0;
        }
        /// <summary>
        /// Derives the segments for top-to-bottom mode. Rows are shared: tables are visited by
        /// descending row count, the first creates one segment per row, and later ones widen
        /// segments by index to the larger minimum and insets. Columns are not shared: each table,
        /// in Tables order, appends its own columns plus a spacer, and TableOffsetMap records where
        /// its run starts.
        /// </summary>
        private void _CreateVerticalSegments() {
            List<ITable> sortedTables = layoutData.ProxyTableItems.ToList();
            sortedTables.Sort(CompareByRowCount);
            foreach(var proxyTable in sortedTables)
            {
                var tableInsets = TableExtensions.GetTableInsets(proxyTable);
                var rowIndex = 0;
                IEnumerable<IRow> rows = proxyTable.RootRow.Rows;
                var rowCount = rows.Count();
                var lastRow = rows.Last();
                foreach(var row in rows)
                {
                    var isLastRow = row == lastRow;
                    var minimumSize = row.MinimumSize;
                    // Only the first table in sorted order reaches this branch, since later tables
                    // have no more rows. Its row 0 folds the table's top inset into the new
                    // segment.
                    if(rowIndex >= layoutData.RowSegmentList.Count)
                    {
                        var newSegment = new RowSegment
                        {
                            MinimumSize = minimumSize,
                            Insets = row.Insets,
                            Size = StripeExtensions.GetRequiredSize(row)
                        };
                        if(rowIndex == 0)
                        {
                            newSegment.MinimumSize += tableInsets.Top;
                            newSegment.Insets = newSegment.Insets.Plus(new InsetsD(0d, tableInsets.Top, 0d, 0d));
                        }
                        layoutData.RowSegmentList.Add(newSegment);
                    }
                    else
                    {
                        var segment = layoutData.RowSegmentList.ElementAt(rowIndex);
                        // A table node spans every shared row, and its last row takes whatever
                        // height the rows above leave. So with compaction off, the last row of a
                        // table with fewer rows than segments only needs what the later segments
                        // do not already give. Example: segment minimums 30, 40, 50 and a two-row
                        // table whose last row needs 100 give followingSize 50, so segment 1 grows
                        // from 40 to 50.
                        if(!CompactionEnabled && isLastRow && rowCount < layoutData.RowSegmentList.Count && minimumSize > segment.MinimumSize)
                        {
                            var followingSize = 0d;
                            var followingIndex = rowIndex + 1;
                            while(followingIndex < layoutData.RowSegmentList.Count)
                            {
                                followingSize += layoutData.RowSegmentList[followingIndex].MinimumSize;
                                ++followingIndex;
                            }
                            minimumSize = Math.Max(0d, minimumSize - followingSize);
                        }
                        double topInset;
                        // Row 0 of every table also carries that table's top inset, in both the
                        // segment minimum and its top inset.
                        if(rowIndex == 0)
                        {
                            segment.MinimumSize = Math.Max(segment.MinimumSize, minimumSize + tableInsets.Top);
                            topInset = Math.Max(segment.Insets.Top, row.Insets.Top + tableInsets.Top);
                        }
                        else
                        {
                            segment.MinimumSize = Math.Max(segment.MinimumSize, minimumSize);
                            topInset = Math.Max(segment.Insets.Top, row.Insets.Top);
                        }
                        // The segment keeps the larger of its own and the row's top and bottom
                        // insets; left and right stay as the segment had them.
                        segment.Insets = new InsetsD(segment.Insets.Left, topInset, segment.Insets.Right, Math.Max(segment.Insets.Bottom, row.Insets.Bottom));
                    }
                    ++rowIndex;
                }
            }
            // Column runs follow ProxyTableItems, which is in Tables order, so FromSketch ordering
            // becomes left-to-right order. Example: tables with 2 and 3 columns get offsets 0 and
            // 3, giving 7 column segments with spacers, and the grid then has 8 columns.
            foreach(var proxyTable in layoutData.ProxyTableItems)
            {
                layoutData.TableOffsetMap[proxyTable] = layoutData.ColumnSegmentList.Count;
                var tableInsets = TableExtensions.GetTableInsets(proxyTable);
                var columnIndex = 0;
                ColumnSegment segment = null;
                foreach(var column in proxyTable.RootColumn.Columns)
                {
                    segment = new ColumnSegment
                    {
                        MinimumSize = column.MinimumSize,
                        Insets = column.Insets,
                        Size = StripeExtensions.GetRequiredSize(column)
                    };
                    layoutData.ColumnSegmentList.Add(segment);
                    // The first column absorbs the table's left inset and, after the loop, the
                    // last column its right inset; a single-column table gets both on the same
                    // segment.
                    if(columnIndex == 0)
                    {
                        segment.Insets = segment.Insets.Plus(new InsetsD(tableInsets.Left, 0d, 0d, 0d));
                        segment.MinimumSize += tableInsets.Left;
                        segment.Size += tableInsets.Left;
                    }
                    ++columnIndex;
                }
                if(segment != null)
                {
                    segment.Insets = segment.Insets.Plus(new InsetsD(0d, 0d, tableInsets.Right, 0d));
                    segment.MinimumSize += tableInsets.Right;
                    segment.Size += tableInsets.Right;
                }
                // The spacer carries only MinimalTableDistance as its minimum; no cell assigned in
                // _PrepareIntermediateTableNodes falls on it.
                var spacer = new ColumnSegment();
                spacer.MinimumSize = MinimalTableDistance;
                layoutData.ColumnSegmentList.Add(spacer);
            }
        }
        /// <summary>
        /// Mirror of _CreateVerticalSegments for horizontal mode. Columns are shared and merged by
        /// index across tables sorted by descending column count, while each table appends its own
        /// rows and a spacer row, with TableOffsetMap holding its first row index.
        /// </summary>
        private void _CreateHorizontalSegments() {
            List<ITable> sortedTables = layoutData.ProxyTableItems.ToList();
            sortedTables.Sort(CompareByColumnCount);
            foreach(var proxyTable in sortedTables)
            {
                var tableInsets = TableExtensions.GetTableInsets(proxyTable);
                var columnIndex = 0;
                IEnumerable<IColumn> columns = proxyTable.RootColumn.Columns;
                var columnCount = columns.Count();
                var lastColumn = columns.Last();
                foreach(var column in columns)
                {
                    var isLastColumn = column == lastColumn;
                    var minimumSize = column.MinimumSize;
                    if(columnIndex >= layoutData.ColumnSegmentList.Count)
                    {
                        var newSegment = new ColumnSegment
                        {
                            MinimumSize = column.MinimumSize,
                            Insets = column.Insets,
                            Size = StripeExtensions.GetRequiredSize(column)
                        };
                        if(columnIndex == 0)
                        {
                            newSegment.MinimumSize += tableInsets.Left;
                            newSegment.Insets = newSegment.Insets.Plus(new InsetsD(tableInsets.Left, 0d, 0d, 0d));
                        }
                        layoutData.ColumnSegmentList.Add(newSegment);
                    }
                    else
                    {
                        var segment = layoutData.ColumnSegmentList.ElementAt(columnIndex);
                        // Same trim as for rows: with compaction off, a narrower table's last
                        // column only claims the width the later shared columns leave, because
                        // that column later takes the rest of the node's width.
                        if(!CompactionEnabled && isLastColumn && columnCount < layoutData.ColumnSegmentList.Count && minimumSize > segment.MinimumSize)
                        {
                            var followingSize = 0d;
                            var followingIndex = columnIndex + 1;
                            while(followingIndex < layoutData.ColumnSegmentList.Count)
                            {
                                followingSize += layoutData.ColumnSegmentList[followingIndex].MinimumSize;
                                ++followingIndex;
                            }
                            minimumSize = Math.Max(0d, minimumSize - followingSize);
                        }
                        double leftInset;
                        if(columnIndex == 0)
                        {
                            segment.MinimumSize = Math.Max(segment.MinimumSize, minimumSize + tableInsets.Left);
                            leftInset = Math.Max(segment.Insets.Left, column.Insets.Left + tableInsets.Left);
                        }
                        else
                        {
                            segment.MinimumSize = Math.Max(segment.MinimumSize, minimumSize);
                            leftInset = Math.Max(segment.Insets.Left, column.Insets.Left);
                        }
                        segment.Insets = new InsetsD(leftInset, segment.Insets.Top, Math.Max(segment.Insets.Right, column.Insets.Right), segment.Insets.Bottom);
                    }
                    ++columnIndex;
                }
            }
            foreach(var proxyTable in layoutData.ProxyTableItems)
            {
                // Rows are appended in Tables order, so FromSketch's Y ordering becomes
                // top-to-bottom order.
                layoutData.TableOffsetMap[proxyTable] = layoutData.RowSegmentList.Count;
                var tableInsets = TableExtensions.GetTableInsets(proxyTable);
                var rowIndex = 0;
                RowSegment segment = null;
                foreach(var row in proxyTable.RootRow.Rows)
                {
                    segment = new RowSegment
                    {
                        MinimumSize = row.MinimumSize,
                        Insets = row.Insets,
                        Size = StripeExtensions.GetRequiredSize(row)
                    };
                    layoutData.RowSegmentList.Add(segment);
                    if(rowIndex == 0)
                    {
                        segment.Insets = segment.Insets.Plus(new InsetsD(0d, tableInsets.Top, 0d, 0d));
                        segment.MinimumSize += tableInsets.Top;
                        segment.Size += tableInsets.Top;
                    }
                    ++rowIndex;
                }
                if(segment != null)
                {
                    segment.Insets = segment.Insets.Plus(new InsetsD(0d, 0d, 0d, tableInsets.Bottom));
                    segment.MinimumSize += tableInsets.Bottom;
                    segment.Size += tableInsets.Bottom;
                }
                var spacer = new RowSegment();
                spacer.MinimumSize = MinimalTableDistance;
                layoutData.RowSegmentList.Add(spacer);
            }
        }
        /// <summary>
        /// True only between a Prepare that found tables and the next CleanUp.
        /// </summary>
        internal bool Prepared {
            get {
                return prepared;
            }
        }

        /// <summary>
        /// When prepared, writes the grid's computed sizes into every original table, grouped as
        /// one undoable edit when the graph supplies an IUndoManager. It always ends with CleanUp,
        /// even when nothing was prepared.
        /// </summary>
        public virtual void ApplyLayout(IGraph graph) {
            if(this.Prepared) {
                var undoSupport = graph.Get<IUndoManager>();
                ITransaction compoundEdit = null;
                if(undoSupport != null) {
                    compoundEdit = undoSupport.BeginTransaction("Undo Automatic Table Layout", "Undo Automatic Table Layout");
                }
                foreach(var table in layoutData.Tables) {
                    this._ApplyTableLayout(table);
                }
                if(compoundEdit != null) {
                    compoundEdit.End();
                }
            }
            CleanUp(graph);
        }
        /// <summary>
        /// _Cleanup runs first because it swaps the mappers back only while Prepared is still true;
        /// clearing the flag earlier would leave this stage's mappers installed and the saved ones
        /// unrestored.
        /// </summary>
        public virtual void CleanUp(IGraph graph) {
            this._Cleanup(graph);
            layoutData = null;
            prepared = false;
        }

        private void _Cleanup(IGraph graph) {
            if(this.Prepared) {
                ITagRegistry registry = graph.Tags;
                registry.RemoveMapper(PartitionGrid.PartitionGridDpKey);
                if(previousGridMap != null) {
                    registry.SetMapper<object, PartitionGrid>(PartitionGrid.PartitionGridDpKey, previousGridMap);
                    previousGridMap = null;
                }
                registry.RemoveMapper(PartitionGrid.PartitionCellDpKey);
                if(previousCellIdMap != null) {
                    registry.SetMapper<INode, SpanningCell>(PartitionGrid.PartitionCellDpKey, previousCellIdMap);
                    previousCellIdMap = null;
                }
            }
            // The grid and cell map are dropped even when nothing was prepared.
            partitionGrid = null;
            cellIdMap = null;
        }
        /// <summary>
        /// Rows are sized before columns; each pass sets the leaf sizes and then recomputes the
        /// parent stripes from them.
        /// </summary>
        private void _ApplyTableLayout(ITable table) {
            this._ApplyRowSizes(table);
            this._ApplyColumnSizes(table);
        }
        /// <summary>
        /// Returns one width per leaf column of the original table. While prepared, widths come
        /// from the grid through _CalculateColumnSizes, with nodeLayout being the table node's
        /// bounds; otherwise they are the leaves' current sizes.
        /// </summary>
        public virtual double[] GetColumnSizes(ITable originalTable, RectD nodeLayout) {
            if(this.Prepared) {
                ITable proxyTable = layoutData.ProxyTableMap[originalTable];
                InsetsD tableInsets = TableExtensions.GetTableInsets(proxyTable);
                double[] sizes = new double[proxyTable.RootColumn.Columns.Count()];
                this._CalculateColumnSizes(proxyTable, tableInsets, sizes, nodeLayout);
                return sizes;
            } else {
                return Enumerable.ToArray(Enumerable.Select<IStripe, double>(StripeExtensions.GetLeaves(originalTable.RootColumn), GetColumnSize));
            }
        }
        /// <summary>
        /// Row twin of GetColumnSizes, returning one height per leaf row.
        /// </summary>
        public virtual double[] GetRowSizes(ITable originalTable, RectD nodeLayout) {
            if(this.Prepared) {
                ITable proxyTable = layoutData.ProxyTableMap[originalTable];
                InsetsD tableInsets = TableExtensions.GetTableInsets(proxyTable);
                double[] sizes = new double[proxyTable.RootRow.Rows.Count()];
                this._CalculateRowSizes(proxyTable, tableInsets, sizes, nodeLayout);
                return sizes;
            } else {
                return Enumerable.ToArray(Enumerable.Select<IStripe, double>(StripeExtensions.GetLeaves(originalTable.RootRow), GetRowSize));
            }
        }
        /// <summary>
        /// sizes[i] belongs to the i-th proxy column, and proxy columns were created in
        /// _PreparePart's depth-first order of leaves, so leaves are matched to sizes by position.
        /// </summary>
        private void _ApplyColumnSizes(ITable table) {
            double[] sizes = GetColumnSizes(table, RectangleExtensions.ToRectD(layoutData.GetNode(table).Layout));
            var index = 0;
            foreach(var leaf in StripeExtensions.GetLeaves(table.RootColumn)) {
                table.SetSize(leaf, sizes[index]);
                index++;
            }
            // Parent columns are then set, recursively, to the sum of their children so the
            // hierarchy agrees with the new leaf widths.
            foreach(IColumn column in table.RootColumn.Columns) {
                _UpdateSize(column, table);
            }
        }
        /// <summary>
        /// Turns grid column widths into proxy column widths. It removes the parent insets recorded
        /// for each segment, plus the table's left and right insets on the first and last column.
        /// In horizontal mode columns are shared and the table node spans all of them, so the last
        /// column takes what the earlier ones leave of the node's width. Example: node width 300
        /// and grid widths 100 and 120 leave 80 before insets.
        /// </summary>
        private void _CalculateColumnSizes(ITable proxyTable, InsetsD tableInsets, double[] sizes, RectD nodeLayout) {
            var index = 0;
            var lastIndex = (proxyTable.RootColumn.Columns.Count()) - 1;
            var usedWidth = 0d;
            if(HorizontalLayout) {
                foreach(var column in proxyTable.RootColumn.Columns) {
                    var gridColumn = partitionGrid.GetColumn(index);
                    var segmentInsets = layoutData.SegmentInsetMap[column];
                    var width = 0d;
                    if(index == lastIndex) {
                        width = nodeLayout.Width - usedWidth;
                    } else {
                        width = gridColumn.ComputedWidth;
                        usedWidth += gridColumn.ComputedWidth;
                    }
                    width -= segmentInsets.HorizontalInsets;
                    if(index == 0) {
                        width -= tableInsets.Left;
                    }
                    if(index == lastIndex) {
                        width -= tableInsets.Right;
                    }
                    sizes[index] = width;
                    index++;
                }
            } else {
                foreach(var column in proxyTable.RootColumn.Columns) {
                    // In top-to-bottom mode this table's columns start at its offset in the grid,
                    // and each proxy column maps to exactly one grid column.
                    var gridColumn = partitionGrid.GetColumn(index + layoutData.TableOffsetMap[proxyTable]);
                    var segmentInsets = layoutData.SegmentInsetMap[column];
                    double width = gridColumn.ComputedWidth - segmentInsets.HorizontalInsets;
                    if(index == 0) {
                        width -= tableInsets.Left;
                    }
                    if(index == lastIndex) {
                        width -= tableInsets.Right;
                    }
                    sizes[index] = width;
                    index++;
                }
            }
        }
        private void _ApplyRowSizes(ITable table) {
            double[] sizes = GetRowSizes(table, RectangleExtensions.ToRectD(layoutData.GetNode(table).Layout));
            var index = 0;
            foreach(var leaf in StripeExtensions.GetLeaves(table.RootRow)) {
                table.SetSize(leaf, sizes[index]);
                index++;
            }
            foreach(IRow row in table.RootRow.Rows) {
                _UpdateSize(row, table);
            }
        }
        /// <summary>
        /// Row twin of _CalculateColumnSizes. In horizontal mode rows start at the table's offset.
        /// In top-to-bottom mode rows are shared, so the last row takes the node's height minus the
        /// earlier rows, which also covers shared rows this table has no row for.
        /// </summary>
        private void _CalculateRowSizes(ITable proxyTable, InsetsD tableInsets, double[] sizes, RectD nodeLayout) {
            var index = 0;
            var usedHeight = 0d;
            var lastIndex = (proxyTable.RootRow.Rows.Count()) - 1;
            if(HorizontalLayout) {
                foreach(var row in proxyTable.RootRow.Rows) {
                    var gridRow = partitionGrid.GetRow(index + layoutData.TableOffsetMap[proxyTable]);
                    var segmentInsets = layoutData.SegmentInsetMap[row];
                    var height = gridRow.ComputedHeight - segmentInsets.VerticalInsets;
                    if(index == 0) {
                        height -= tableInsets.Top;
                    }
                    if(index == lastIndex) {
                        height -= tableInsets.Bottom;
                    }
                    sizes[index] = height;
                    index++;
                }
            } else {
                foreach(var row in proxyTable.RootRow.Rows) {
                    var gridRow = partitionGrid.GetRow(index);
                    var segmentInsets = layoutData.SegmentInsetMap[row];
                    double height;
                    if(index == lastIndex) {
                        height = nodeLayout.Height - usedHeight;
                    } else {
                        height = gridRow.ComputedHeight;
                        usedHeight += gridRow.ComputedHeight;
                    }
                    height -= segmentInsets.VerticalInsets;
                    if(index == 0) {
                        height -= tableInsets.Top;
                    }
                    if(index == lastIndex) {
                        height -= tableInsets.Bottom;
                    }
                    sizes[index] = height;
                    index++;
                }
            }
        }
        /// <summary>
        /// Returns a column's size bottom-up: a leaf reports its required size, and a parent is set
        /// to, and returns, the sum of its children. MoveNext only tests whether any child exists.
        /// </summary>
        private static double _UpdateSize(IColumn column, ITable table) {
            double size = 0d;
            if(column.Columns.GetEnumerator().MoveNext()) {
                foreach(IColumn child in column.Columns) {
                    size += _UpdateSize(child, table);
                }
                table.SetSize(column, size);
            } else {
                size = StripeExtensions.GetRequiredSize(column);
            }
            return size;
        }
        /// <summary>
        /// Row twin of the column version above.
        /// </summary>
        private static double _UpdateSize(IRow row, ITable table) {
            double size = 0d;
            if(row.Rows.GetEnumerator().MoveNext()) {
                foreach(IRow child in row.Rows) {
                    size += _UpdateSize(child, table);
                }
                table.SetSize(row, size);
            } else {
                size = StripeExtensions.GetRequiredSize(row);
            }
            return size;
        }
        /// <summary>
        /// Default spacer size between tables.
        /// </summary>
        private double minimalTableDistance = 50d;
        /// <summary>
        /// Compaction is on by default.
        /// </summary>
        private bool compactionEnabled = true;
        /// <summary>
        /// Seeds for the Aggregate calls: each returns the larger of the running maximum, starting
        /// at 0, and one table's bottom (or right) inset.
        /// </summary>
        private static double MaxBottomInset(double current, ITable table) {
            return Math.Max(current, TableExtensions.GetTableInsets(table).Bottom);
        }
        private static double MaxRightInset(double current, ITable table) {
            return Math.Max(current, TableExtensions.GetTableInsets(table).Right);
        }
        /// <summary>
        /// Sorts by descending row count by comparing the second table's count with the first's; a
        /// 5-row table sorts before a 3-row one.
        /// </summary>
        private static int CompareByRowCount(ITable first, ITable second) {
            return second.RootRow.Rows.Count().CompareTo(first.RootRow.Rows.Count());
        }
        /// <summary>
        /// Column version of the descending sort, used for horizontal mode.
        /// </summary>
        private static int CompareByColumnCount(ITable first, ITable second) {
            return second.RootColumn.Columns.Count().CompareTo(first.RootColumn.Columns.Count());
        }
        /// <summary>
        /// Selectors for the unprepared size getters: a leaf's current size.
        /// </summary>
        private static double GetColumnSize(IStripe element) {
            return element.Size;
        }
        private static double GetRowSize(IStripe element) {
            return element.Size;
        }
        /// <summary>
        /// Lookup tables for one preparation: which nodes are tables, which table owns each node,
        /// which nodes are groups, each table's proxy, the derived segments, each table's grid
        /// offset, and the parent insets of each proxy leaf.
        /// </summary>
        private class TableLayoutData {
            private readonly IList<ColumnSegment> columnSegments = new List<ColumnSegment>();
            private readonly IRemovableMap<INode, ITable> owningTables = new DefaultKeyMap<INode, ITable>();
            private readonly IRemovableMap<INode, ITable> tables = new DefaultKeyMap<INode, ITable>();
            private readonly List<ITable> tableList = new List<ITable>();
            private readonly IDictionary<IStripe, InsetsD> segmentInsets = new Dictionary<IStripe, InsetsD>();
            /// <summary>
            /// Proxy leaf to original leaf, filled by RegisterSegment.
            /// </summary>
            private readonly IDictionary<IStripe, IStripe> segmentOrigins = new Dictionary<IStripe, IStripe>();
            private readonly IList<RowSegment> rowSegments = new List<RowSegment>();
            private readonly IRemovableMap<ITable, INode> tableNodes = new DefaultKeyMap<ITable, INode>();
            /// <summary>
            /// First grid column (top-to-bottom) or row (horizontal) of each proxy table's own run.
            /// </summary>
            private readonly IDictionary<ITable, int> tableOffsets = new Dictionary<ITable, int>();
            private readonly IDictionary<ITable, ITable> proxyTables = new Dictionary<ITable, ITable>();
            /// <summary>
            /// Proxies in registration order, which is Tables order; segment runs and offsets
            /// follow it.
            /// </summary>
            private readonly IList<ITable> proxyTableItems = new List<ITable>();
            private readonly zaldaNia.Support.HashSet<INode> groupNodes = new zaldaNia.Support.HashSet<INode>();
            /// <summary>
            /// Takes tables from the direct children of the hierarchy root that are not leaves and
            /// expose an ITable. Descendants of such a node that are leaves, or groups with no
            /// children, are owned by that table. Groups with children are recorded as group nodes
            /// and get no cell, and the table node is entered as owned by itself.
            /// </summary>
            public TableLayoutData(IGraph graph, TableLayoutStage stage) {
                var layoutGuard = GraphEdgeHelper.GetTableHierarchy(graph);
                if(layoutGuard != null) {
                    var hierarchy = layoutGuard.Hierarchy;
                    foreach(var node in hierarchy.GetChildren(hierarchy.Root)) {
                        if(hierarchy.IsLeaf(node)) {
                            continue;
                        }
                        var table = node.Lookup(typeof(ITable)) as ITable;
                        if(table == null) {
                            continue;
                        }
                        tableList.Add(table);
                        tableNodes[table] = node;
                        tables[node] = table;
                        owningTables[node] = table;
                        foreach(var descendant in HierarchyExtensions.GetDescendants(hierarchy, node)) {
                            if(hierarchy.IsLeaf(descendant)) {
                                owningTables[descendant] = table;
                                continue;
                            }
                            if(hierarchy.GetChildCount(descendant) == 0) {
                                owningTables[descendant] = table;
                                continue;
                            }
                            this.groupNodes.Add(descendant);
                        }
                    }
                }
                // Sketch ordering sorts along the axis on which the tables are laid out next to
                // each other.
                if(stage.FromSketch) {
                    if(!stage.HorizontalLayout) {
                        tableList.Sort(CompareByX);
                    } else {
                        tableList.Sort(CompareByY);
                    }
                }
            }
            public IDictionary<ITable, int> TableOffsetMap {
                get {
                    return this.tableOffsets;
                }
            }
            public IList<RowSegment> RowSegmentList {
                get {
                    return this.rowSegments;
                }
            }
            public IList<ColumnSegment> ColumnSegmentList {
                get {
                    return this.columnSegments;
                }
            }
            public IDictionary<IStripe, InsetsD> SegmentInsetMap {
                get {
                    return this.segmentInsets;
                }
            }
            public IDictionary<ITable, ITable> ProxyTableMap {
                get {
                    return this.proxyTables;
                }
            }
            public IEnumerable<ITable> ProxyTableItems {
                get {
                    return this.proxyTableItems;
                }
            }
            public IEnumerable<ITable> Tables {
                get {
                    return this.tableList;
                }
            }
            public INode GetNode(ITable table) {
                return this.tableNodes[table];
            }
            public ITable GetTable(INode node) {
                return this.tables[node];
            }
            public ITable GetOwningTable(INode node) {
                return this.owningTables[node];
            }
            /// <summary>
            /// Registration order fixes the order of ProxyTableItems and so the order of the
            /// tables' runs in the grid.
            /// </summary>
            public void RegisterProxy(ITable originalTable, ITable proxyTable) {
                this.proxyTableItems.Add(proxyTable);
                this.proxyTables[originalTable] = proxyTable;
            }
            /// <summary>
            /// Keys are proxy leaves; the insets are the parent insets that _CalculateColumnSizes
            /// and _CalculateRowSizes subtract from grid sizes.
            /// </summary>
            public void RegisterSegment(IStripe proxyElement, IStripe originalElement, InsetsD insets) {
                this.segmentOrigins[proxyElement] = originalElement;
                this.segmentInsets[proxyElement] = insets;
            }
            public bool IsGroupNode(INode node) {
                return this.groupNodes.Contains(node);
            }
            /// <summary>
            /// Comparators for FromSketch ordering, using the center of each table's node.
            /// </summary>
            private int CompareByX(ITable first, ITable second) {
                var point1 = RectangleExtensions.GetCenter(this.tableNodes[first].Layout);
                var point2 = RectangleExtensions.GetCenter(this.tableNodes[second].Layout);
                return point1.X.CompareTo(point2.X);
            }
            private int CompareByY(ITable first, ITable second) {
                var point1 = RectangleExtensions.GetCenter(this.tableNodes[first].Layout);
                var point2 = RectangleExtensions.GetCenter(this.tableNodes[second].Layout);
                return point1.Y.CompareTo(point2.Y);
            }
        }
        /// <summary>
        /// A bare IColumn that holds a mutable size, minimum size and insets for one grid column.
        /// It belongs to no table and has no owner, children or labels, and Lookup always returns
        /// null.
        /// </summary>
        private class ColumnSegment : IColumn {
            private object tag;
            private InsetsD insets;
            private double size;
            private double minimumSize;
            public object Lookup(Type type) {
                return null;
            }
            public object Tag {
                get {
                    return this.tag;
                }
                set {
                    this.tag = value;
                }
            }
            public IListEnumerable<ILabel> Labels {
                get {
                    return EmptyList<ILabel>.Instance;
                }
            }
            public InsetsD Insets {
                get {
                    return this.insets;
                }
                set {
                    this.insets = value;
                }
            }
            public IRectangle Layout {
                get {
                    return RectD.Empty;
                }
            }
            public INodeStyle Style {
                get {
                    return null;
                }
            }
            public double Size {
                get {
                    return this.size;
                }
                set {
                    this.size = value;
                }
            }
            public double MinimumSize {
                get {
                    return this.minimumSize;
                }
                set {
                    this.minimumSize = value;
                }
            }
            public ITable Table {
                get {
                    return null;
                }
            }
            public IColumn Owner {
                get {
                    return null;
                }
            }
            public IEnumerable<IColumn> Columns {
                get {
                    return new IColumn[0];
                }
            }
        }
        /// <summary>
        /// Row counterpart of ColumnSegment, one for each grid row derived from the tables.
        /// </summary>
        private class RowSegment : IRow {
            private object tag;
            private InsetsD insets;
            private double size;
            private double minimumSize;
            public object Lookup(Type type) {
                return null;
            }
            public object Tag {
                get {
                    return this.tag;
                }
                set {
                    this.tag = value;
                }
            }
            public IListEnumerable<ILabel> Labels {
                get {
                    return EmptyList<ILabel>.Instance;
                }
            }
            public InsetsD Insets {
                get {
                    return this.insets;
                }
                set {
                    this.insets = value;
                }
            }
            public IRectangle Layout {
                get {
                    return RectD.Empty;
                }
            }
            public INodeStyle Style {
                get {
                    return null;
                }
            }
            public double Size {
                get {
                    return this.size;
                }
                set {
                    this.size = value;
                }
            }
            public double MinimumSize {
                get {
                    return this.minimumSize;
                }
                set {
                    this.minimumSize = value;
                }
            }
            public ITable Table {
                get {
                    return null;
                }
            }
            public IRow Owner {
                get {
                    return null;
                }
            }
            public IEnumerable<IRow> Rows {
                get {
                    return new IRow[0];
                }
            }
        }
    }
}
