/*
 * Runs a core layouter on a graph partitioned into a grid of rows and columns. It first rebuilds
 * the grid and every node's cell in a frame chosen by the grid's partition orientation, then maps
 * the computed column and row geometry back. PerformLayout drives the steps: it narrows which
 * nodes count as groups, wraps and remaps the cell data, and hides group nodes whose cells span
 * several cells. It turns each column holding a node into a lane for the core layouter, then
 * spreads lane widths back over columns and sizes spanning groups to the cells they cover. State
 * passes between these steps in fields, so generateIncrementalGrid must run before createLanes,
 * applyLaneGeometry and transferResultsToOriginalGrid.
 */
using System;
using Algo = zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Layout;
using zaldaNia.jalsaTro.Layout.Grouping;
using Util = zaldaNia.jalsaTro.Util;

using zaldaNia.jalsaTro.Util;
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental {
  public class SwimlaneLayouter : CoreDelegatingLayouter {
    /// <summary>
    /// Key under which lane data is handed to the core layouter, and under which any provider the
    /// graph already had is saved and later restored.
    /// </summary>
    private static readonly Object swimlaneDescriptorKey = IncrementalHierarchicLayouter.SwimlaneDescriptorDpKey;
    /// <summary>
    /// Maps each rebuilt-grid column that holds a node to its lane; createLanes fills it and
    /// applyLaneGeometry reads it.
    /// </summary>
    private HashMapping laneByColumn;
    private Algo.IDataAccessor previousSwimlaneDescriptors;
    /// <summary>
    /// Maps each lane to the unused columns directly before its column, whose minimum widths were
    /// added to that lane.
    /// </summary>
    private HashMapping leadingColumnsByLane;
    /// <summary>
    /// Unused columns after the last used one, in sorted order, or null when there are none.
    /// </summary>
    private Algo.DoublyLinkedList trailingColumns;
    /// <summary>
    /// Column of the most recently created lane; trailing columns are placed at its end.
    /// </summary>
    private IncrementalNodeInfo lastLaneColumn;
    private Algo.IDataAccessor originalGridProvider;
    private Algo.IDataAccessor originalCellProvider;
    /// <summary>
    /// Partition orientation read from the caller's grid; it chooses how generateIncrementalGrid
    /// rebuilds the grid and how transferResultsToOriginalGrid copies results back.
    /// </summary>
    private sbyte orientation;
    private bool horizontalPartition;
    /// <summary>
    /// Map the caller's rows and columns to their counterparts in the rebuilt grid; when the
    /// orientation transposes, a row maps to a column and a column to a row.
    /// </summary>
    private HashMapping rowMapping;
    private HashMapping columnMapping;

    public override bool CanLayout(LayoutGraph graph) {
      ILayoutStage coreLayouter = CoreLayouter;
      return coreLayouter == null || coreLayouter.CanLayout(graph);
    }

    /// <summary>
    /// Returns true for a group node whose every child is itself a group node with a spanning cell.
    /// It also returns true for a group node with no children, since the loop then never runs.
    /// Non-group nodes give false, and a child without a cell makes the result false.
    /// </summary>
    private static bool hasOnlySpanningGroupChildren(Algo.Node node, GroupHierarchy hierarchy, Algo.IDataAccessor cellProvider) {
      if (!hierarchy.IsGroupNode(node)) {
        return false;
      }
      for (Algo.INodeCursor cursor = hierarchy.GetChildren(node).Nodes(); cursor.Ok; cursor.Next()) {
        Algo.Node child = cursor.Node;
        SpanningCell cell = (SpanningCell) cellProvider.Get(child);
        if (!hierarchy.IsGroupNode(child) || cell == null || !cell.IsSpanning) {
          return false;
        }
      }
      return true;
    }

    public override void PerformLayout(LayoutGraph graph) {
      // Without a partition grid nothing is remapped, and the core layouter runs on the graph as
      // it is.
      PartitionGrid grid = PartitionGrid.GetPartitionGrid(graph);
      if (grid == null) {
        CoreLayouter.PerformLayout(graph);
        return;
      }
      // Both original providers are kept in fields because later steps replace them on the graph;
      // SpanningCellProvider reads originalCellProvider, and the end of this method reinstalls
      // both.
      originalGridProvider = graph.GetDataProvider(PartitionGrid.PartitionGridDpKey);
      originalCellProvider = graph.GetDataProvider(PartitionGrid.PartitionCellDpKey);
      bool noCellAssigned = true;
      Algo.IDataAccessor cellProvider = graph.GetDataProvider(PartitionGrid.PartitionCellDpKey);
      Algo.IDataAccessor groupProvider = graph.GetDataProvider(GroupingKeys.GroupDpKey);
      GroupHierarchy hierarchy = new GroupHierarchy(graph);
      Algo.INodeMap groupNodes = Algo.Util.MapFactory.CreateHashedNodeMap();
      for (Algo.INodeCursor cursor = graph.CreateNodeCursor(); cursor.Ok; cursor.Next()) {
        Algo.Node node = cursor.Node;
        SpanningCell cell = (SpanningCell) cellProvider.Get(node);
        bool isGroup = hierarchy.IsGroupNode(node);
        bool spanningGroup = isGroup && cell != null && cell.IsSpanning;
        // A group counts as a group for the core layouter when its own cell spans or when it has a
        // child that is not a spanning group. A group whose children are all spanning groups, or
        // that has no children, falls to the else branch and is treated as an ordinary node, so
        // its cell counts toward noCellAssigned.
        if (spanningGroup || (isGroup && !hasOnlySpanningGroupChildren(node, hierarchy, cellProvider))) {
          groupNodes.SetBool(node, true);
        } else if (cell != null) {
          noCellAssigned = false;
        }
      }
      hierarchy.Dispose();
      // The core layouter sees this narrowed set of group nodes instead of the graph's own group
      // data, which is restored near the end.
      graph.AddDataProvider(GroupingKeys.GroupDpKey, groupNodes);
      if (!graph.Empty) {
        if (grid.OptimizeColumnOrder) {
          grid.ApplyColumnPartitions(graph);
        }
        if (grid.OptimizeRowOrder) {
          grid.ApplyRowPartitions(graph);
        }
        // Only when no ordinary node had a cell does every uncelled ordinary node get cell (0, 0);
        // if even one node had a cell, uncelled nodes stay without one.
        SpanningCell defaultCell = noCellAssigned ? grid.CreateCell(0, 0) : null;
        graph.AddDataProvider(PartitionGrid.PartitionCellDpKey, new SpanningCellProvider(this, groupNodes, defaultCell));
      }
      // From here on, the graph's grid and cell providers point at the rebuilt grid and its cells
      // rather than the caller's.
      grid = generateIncrementalGrid(graph, grid);
      // Saved before collectSpanningGroupNodes, which may overwrite this provider with parent ids
      // that skip spanning groups.
      Algo.IDataAccessor parentIdProvider = graph.GetDataProvider(GroupingKeys.ParentNodeIdDpKey);
      Algo.NodeList spanningGroups = collectSpanningGroupNodes(graph);
      Algo.Util.GraphHider hider = new Algo.Util.GraphHider(graph);
      // Spanning groups are kept out of the core layout and are sized afterwards from the cells
      // they cover.
      hider.HideNodes(spanningGroups);
      // If only spanning groups existed, every column and row takes its minimum size, laid end to
      // end from zero.
      if (graph.NodeCount > 0) {
        createLanes(grid, graph);
        CoreLayouter.PerformLayout(graph);
        applyLaneGeometry(graph);
      } else {
        copyOriginalPositionsToResultingPositions(grid);
      }
      hider.UnhideAll();
      // This is the cell map of the rebuilt grid, so each pair below refers to its columns and
      // rows, whose computed values the core layout or the fallback has just set.
      Algo.IDataAccessor cells = graph.GetDataProvider(PartitionGrid.PartitionCellDpKey);
      for (Algo.INodeCursor cursor = spanningGroups.Nodes(); cursor.Ok; cursor.Next()) {
        Algo.Node node = cursor.Node;
        SpanningCell cell = (SpanningCell) cells.Get(node);
        // Bounds start at the extreme values so the first pair sets them; for pairs covering
        // columns at 0 (width 100) and 100 (width 80) and one row at 50 (height 40), the node gets
        // size 180 by 40 at top-left (0, 50).
        double minX = double.MaxValue;
        double minY = double.MaxValue;
        double maxX = double.MinValue;
        double maxY = double.MinValue;
        for (Util.IIterator it = cell.Cells.GetIterator(); it.HasNext; ) {
          SpanningCell.Pair pair = (SpanningCell.Pair) it.Next();
          IncrementalNodeInfo column = pair.column;
          minX = Math.Min(minX, column.ComputedPosition);
          maxX = Math.Max(maxX, column.ComputedPosition + column.ComputedWidth);
          LayerRow row = pair.row;
          minY = Math.Min(minY, row.ComputedPosition);
          maxY = Math.Max(maxY, row.ComputedPosition + row.ComputedHeight);
        }
        graph.SetSize(node, maxX - minX, maxY - minY);
        graph.SetTopLeft(node, minX, minY);
      }
      // Each edge touching a spanning group is passed to ApplyEdgePath only after the groups have
      // been given their bounds above.
      for (Algo.INodeCursor cursor = spanningGroups.Nodes(); cursor.Ok; cursor.Next()) {
        for (Algo.IEdgeCursor edges = cursor.Node.CreateEdgeCursor(); edges.Ok; edges.Next()) {
          LayoutHelper.ApplyEdgePath(graph, edges.Edge);
        }
      }
      // Must run while originalGridProvider still holds the caller's provider and the mappings
      // from generateIncrementalGrid are filled.
      transferResultsToOriginalGrid(graph);
      // Restores the caller's parent id data, or removes the data collectSpanningGroupNodes added
      // when the caller had none.
      if (parentIdProvider != null) {
        graph.AddDataProvider(GroupingKeys.ParentNodeIdDpKey, parentIdProvider);
      } else if (graph.GetDataProvider(GroupingKeys.ParentNodeIdDpKey) != null) {
        graph.RemoveDataProvider(GroupingKeys.ParentNodeIdDpKey);
      }
      if (groupProvider != null) {
        graph.AddDataProvider(GroupingKeys.GroupDpKey, groupProvider);
      } else {
        graph.RemoveDataProvider(GroupingKeys.GroupDpKey);
      }
      graph.AddDataProvider(PartitionGrid.PartitionCellDpKey, originalCellProvider);
      graph.AddDataProvider(PartitionGrid.PartitionGridDpKey, originalGridProvider);
    }

    /// <summary>
    /// Copies computed geometry from the rebuilt grid back to the caller's grid through
    /// columnMapping and rowMapping. Where a copy was placed at the mirrored index, the original's
    /// position is the copy's far edge, so a copy at position 100 with width 40 gives position 140.
    /// In cases 1 and 3, a column's width comes from a row's height and a row's height from a
    /// column's width.
    /// </summary>
    private void transferResultsToOriginalGrid(LayoutGraph graph) {
      PartitionGrid originalGrid = (PartitionGrid) originalGridProvider.Get(graph);
      switch (orientation) {
        // Columns map to columns and rows to rows; only columns are mirrored, and only with a
        // horizontal partition.
        case 0:
          for (Algo.ICursor cursor = originalGrid.Columns.Cursor(); cursor.Ok; cursor.Next()) {
            IncrementalNodeInfo column = (IncrementalNodeInfo) cursor.Current;
            IncrementalNodeInfo copy = (IncrementalNodeInfo) columnMapping.Get(column);
            column.ComputedPosition = horizontalPartition ? copy.ComputedPosition + copy.ComputedWidth : copy.ComputedPosition;
            column.ComputedWidth = copy.ComputedWidth;
          }
          for (Algo.ICursor cursor = originalGrid.Rows.Cursor(); cursor.Ok; cursor.Next()) {
            LayerRow row = (LayerRow) cursor.Current;
            LayerRow copy = (LayerRow) rowMapping.Get(row);
            row.ComputedPosition = copy.ComputedPosition;
            row.ComputedHeight = copy.ComputedHeight;
          }
          break;
        // Columns came from rows and rows from columns; rows are mirrored unless the partition is
        // horizontal.
        case 1:
          for (Algo.ICursor cursor = originalGrid.Columns.Cursor(); cursor.Ok; cursor.Next()) {
            IncrementalNodeInfo column = (IncrementalNodeInfo) cursor.Current;
            LayerRow copy = (LayerRow) columnMapping.Get(column);
            column.ComputedPosition = copy.ComputedPosition;
            column.ComputedWidth = copy.ComputedHeight;
          }
          for (Algo.ICursor cursor = originalGrid.Rows.Cursor(); cursor.Ok; cursor.Next()) {
            LayerRow row = (LayerRow) cursor.Current;
            IncrementalNodeInfo copy = (IncrementalNodeInfo) rowMapping.Get(row);
            row.ComputedPosition = horizontalPartition ? copy.ComputedPosition : copy.ComputedPosition + copy.ComputedWidth;
            row.ComputedHeight = copy.ComputedWidth;
          }
          break;
        // Columns are mirrored unless the partition is horizontal; rows are always mirrored.
        case 2:
          for (Algo.ICursor cursor = originalGrid.Columns.Cursor(); cursor.Ok; cursor.Next()) {
            IncrementalNodeInfo column = (IncrementalNodeInfo) cursor.Current;
            IncrementalNodeInfo copy = (IncrementalNodeInfo) columnMapping.Get(column);
            column.ComputedPosition = horizontalPartition ? copy.ComputedPosition : copy.ComputedPosition + copy.ComputedWidth;
            column.ComputedWidth = copy.ComputedWidth;
          }
          for (Algo.ICursor cursor = originalGrid.Rows.Cursor(); cursor.Ok; cursor.Next()) {
            LayerRow row = (LayerRow) cursor.Current;
            LayerRow copy = (LayerRow) rowMapping.Get(row);
            row.ComputedPosition = copy.ComputedPosition + copy.ComputedHeight;
            row.ComputedHeight = copy.ComputedHeight;
          }
          break;
        // Transposed like case 1, with columns always mirrored and rows mirrored only with a
        // horizontal partition.
        case 3:
          for (Algo.ICursor cursor = originalGrid.Columns.Cursor(); cursor.Ok; cursor.Next()) {
            IncrementalNodeInfo column = (IncrementalNodeInfo) cursor.Current;
            LayerRow copy = (LayerRow) columnMapping.Get(column);
            column.ComputedPosition = copy.ComputedPosition + copy.ComputedHeight;
            column.ComputedWidth = copy.ComputedHeight;
          }
          for (Algo.ICursor cursor = originalGrid.Rows.Cursor(); cursor.Ok; cursor.Next()) {
            LayerRow row = (LayerRow) cursor.Current;
            IncrementalNodeInfo copy = (IncrementalNodeInfo) rowMapping.Get(row);
            row.ComputedPosition = horizontalPartition ? copy.ComputedPosition + copy.ComputedWidth : copy.ComputedPosition;
            row.ComputedHeight = copy.ComputedWidth;
          }
          break;
      }
    }

    /// <summary>
    /// Turns each lane's computed position and width back into column geometry after the core
    /// layout. The unused columns createLanes folded into a lane take their minimum widths at the
    /// lane's start, and the lane's own column gets the rest. For a lane at 0 with width 200 and
    /// leading columns of minimum width 30 and 20, those sit at 0 and 30, and the lane's column
    /// starts at 50 with width 150.
    /// </summary>
    private void applyLaneGeometry(LayoutGraph graph) {
      PartitionGrid grid = PartitionGrid.GetPartitionGrid(graph);
      if (grid == null) {
        return;
      }
      // Puts back whatever swimlane data the graph had before createLanes installed its lane map.
      graph.RemoveDataProvider(swimlaneDescriptorKey);
      if (previousSwimlaneDescriptors != null) {
        graph.AddDataProvider(swimlaneDescriptorKey, previousSwimlaneDescriptors);
      }
      Algo.DoublyLinkedList columns = grid.Columns;
      if (columns == null) {
        return;
      }
      for (Util.IIterator it = columns.GetIterator(); it.HasNext; ) {
        IncrementalNodeInfo column = (IncrementalNodeInfo) it.Next();
        // Columns without a lane are unused; they are placed through the lane they lead or through
        // the trailing list instead.
        LaneKey lane = (LaneKey) laneByColumn.Get(column);
        if (lane == null) {
          continue;
        }
        double position = lane.ComputedLanePosition;
        double leadingWidth = 0d;
        Algo.DoublyLinkedList leadingColumns = (Algo.DoublyLinkedList) leadingColumnsByLane.Get(lane);
        if (leadingColumns != null) {
          for (Algo.ICursor cursor = leadingColumns.Cursor(); cursor.Ok; cursor.Next()) {
            IncrementalNodeInfo leading = (IncrementalNodeInfo) cursor.Current;
            leading.ComputedPosition = position;
            leading.ComputedWidth = leading.MinimumWidth;
            leadingWidth += leading.ComputedWidth;
            position += leading.ComputedWidth;
          }
        }
        column.ComputedPosition = position;
        column.ComputedWidth = lane.ComputedLaneWidth - leadingWidth;
      }
      if (trailingColumns == null) {
        return;
      }
      // Trailing columns are carved off the end of the last lane's column, walking backwards after
      // the reversal. With that column ending at 300 and trailing minimum widths 15 then 25, the
      // 25 column sits at 275, the 15 column at 260, and the last column shrinks to end at 260.
      double end = lastLaneColumn.ComputedPosition + lastLaneColumn.ComputedWidth;
      trailingColumns.Reverse();
      for (Algo.ICursor cursor = trailingColumns.Cursor(); cursor.Ok; cursor.Next()) {
        IncrementalNodeInfo trailing = (IncrementalNodeInfo) cursor.Current;
        end -= trailing.MinimumWidth;
        trailing.ComputedPosition = end;
        trailing.ComputedWidth = trailing.MinimumWidth;
      }
      lastLaneColumn.ComputedWidth = end - lastLaneColumn.ComputedPosition;
    }

    /// <summary>
    /// Fallback used when no node is left for the core layouter: columns and rows are stacked from
    /// zero in index order, each at its minimum size, so columns of minimum width 40 and 60 sit at
    /// 0 and 40.
    /// </summary>
    void copyOriginalPositionsToResultingPositions(PartitionGrid grid) {
      double position = 0d;
      for (int layerIndex = 0; layerIndex < grid.Columns.Count; ++layerIndex) {
        IncrementalNodeInfo column = grid.GetColumn(layerIndex);
        column.ComputedPosition = position;
        column.ComputedWidth = column.MinimumWidth;
        position += column.ComputedWidth;
      }
      int sequenceIndex = 0; position = 0d;
      while (sequenceIndex < grid.Rows.Count) {
        LayerRow row = grid.GetRow(sequenceIndex);
        row.ComputedPosition = position;
        row.ComputedHeight = row.MinimumHeight;
        position += row.ComputedHeight;
        ++sequenceIndex;
      }
    }

    /// <summary>
    /// Collects group nodes with spanning cells and, when grouping data and cells exist, installs
    /// parent ids that skip over them. Each other node's parent is walked up past every ancestor
    /// whose cell spans, so a node in a spanning group inside group G reports G. The id provider's
    /// value for that parent is used when present, otherwise the parent node itself, and null when
    /// no such ancestor exists.
    /// </summary>
    private Algo.NodeList collectSpanningGroupNodes(LayoutGraph graph) {
      Algo.NodeList spanningGroups = new Algo.NodeList();
      // Without grouping data, the returned list is empty and no parent ids are installed.
      if (GroupHierarchy.HasGroupingData(graph)) {
        Algo.IDataAccessor nodeIds = graph.GetDataProvider(GroupingKeys.NodeIdDpKey);
        Algo.IDataAccessor cells = graph.GetDataProvider(PartitionGrid.PartitionCellDpKey);
        if (cells != null) {
          GroupHierarchy hierarchy = new GroupHierarchy(graph);
          Algo.INodeMap parentIds = Algo.Util.MapFactory.CreateHashedNodeMap();
          for (Algo.INodeCursor cursor = graph.CreateNodeCursor(); cursor.Ok; cursor.Next()) {
            Algo.Node node = cursor.Node;
            SpanningCell cell = (SpanningCell) cells.Get(node);
            if (hierarchy.IsGroupNode(node) && cell != null && cell.IsSpanning) {
              spanningGroups.Add(node);
              continue;
            }
            Algo.Node parent = hierarchy.GetParent(node);
            SpanningCell parentCell = parent != null ? (SpanningCell) cells.Get(parent) : null;
            while (parentCell != null && parentCell.IsSpanning) {
              parent = hierarchy.GetParent(parent);
              parentCell = parent != null ? (SpanningCell) cells.Get(parent) : null;
            }
            object parentId = parent;
            if (nodeIds != null && parent != null && nodeIds.Get(parent) != null) {
              parentId = nodeIds.Get(parent);
            }
            parentIds.Set(node, parentId);
          }
          hierarchy.Dispose();
          graph.AddDataProvider(GroupingKeys.ParentNodeIdDpKey, parentIds);
        }
      }
      return spanningGroups;
    }

    /// <summary>
    /// Creates one lane per column that holds a non-spanning cell, in sorted column order, and
    /// hands the core layouter a node-to-lane map. Runs of unused columns are folded into the next
    /// lane as extra left inset and minimum width. A run after the last used column goes into the
    /// last lane's right inset and minimum width instead. For unused A (min 10), used B (min 50)
    /// and unused C (min 15), B's lane gets left inset plus 10, right inset plus 15 and minimum
    /// width 75.
    /// </summary>
    private void createLanes(PartitionGrid grid, LayoutGraph graph) {
      laneByColumn = new HashMapping();
      leadingColumnsByLane = new HashMapping();
      SwimlaneFactory factory = new SwimlaneFactory();
      // Reset on each call so applyLaneGeometry sees trailing columns only when this layout has
      // some.
      trailingColumns = null;
      Algo.NodeSet usedColumns = new Algo.NodeSet();
      usedColumns.Add(null);
      Algo.IDataAccessor cells = graph.GetDataProvider(PartitionGrid.PartitionCellDpKey);
      for (Algo.INodeCursor cursor = graph.CreateNodeCursor(); cursor.Ok; cursor.Next()) {
        SpanningCell cell = (SpanningCell) cells.Get(cursor.Node);
        if (cell != null && !cell.IsSpanning) {
          usedColumns.Add(cell.Column);
        }
      }
      Algo.DoublyLinkedList columns = grid.Columns;
      if (columns == null || columns.Empty) {
        return;
      }
      Algo.Util.SortHelper.Sort(columns, null);
      Util.IIterator it = columns.GetIterator();
      while (it.HasNext) {
        // Each pass gathers consecutive unused columns until a used one is reached or the columns
        // run out.
        Algo.DoublyLinkedList skippedColumns = new Algo.DoublyLinkedList();
        double skippedWidth = 0d;
        IncrementalNodeInfo column = (IncrementalNodeInfo) it.Next();
        while (!usedColumns.Contains(column)) {
          skippedWidth += column.MinimumWidth;
          skippedColumns.Add(column);
          if (!it.HasNext) {
            break;
          }
          column = (IncrementalNodeInfo) it.Next();
        }
        // The inner loop stops on an unused column only when it reached the last column, which
        // makes the gathered run trailing.
        if (usedColumns.Contains(column)) {
          LaneKey lane = factory.CreateLane(column);
          lane.LeftLaneInset = lane.LeftLaneInset + skippedWidth;
          lane.MinimumLaneWidth = lane.MinimumLaneWidth + skippedWidth;
          leadingColumnsByLane.Put(lane, skippedColumns);
          laneByColumn.Put(column, lane);
          lastLaneColumn = column;
        } else {
          trailingColumns = skippedColumns;
          LaneKey lastLane = (LaneKey) laneByColumn.Get(lastLaneColumn);
          lastLane.RightLaneInset = lastLane.RightLaneInset + skippedWidth;
          lastLane.MinimumLaneWidth = lastLane.MinimumLaneWidth + skippedWidth;
        }
      }
      // Nodes with spanning cells or with no cell get no lane entry.
      Algo.INodeMap laneMap = Algo.Util.MapFactory.CreateHashedNodeMap();
      for (Algo.INodeCursor cursor = graph.CreateNodeCursor(); cursor.Ok; cursor.Next()) {
        Algo.Node node = cursor.Node;
        SpanningCell cell = (SpanningCell) cells.Get(node);
        if (cell != null && !cell.IsSpanning) {
          laneMap.Set(node, (LaneKey) laneByColumn.Get(cell.Column));
        }
      }
      // The earlier swimlane provider is kept so applyLaneGeometry can restore it after the core
      // layout.
      previousSwimlaneDescriptors = graph.GetDataProvider(swimlaneDescriptorKey);
      graph.AddDataProvider(swimlaneDescriptorKey, laneMap);
    }

    /// <summary>
    /// This method creates the incremental grid of the given structure
    /// </summary>
    private PartitionGrid generateIncrementalGrid(LayoutGraph graph, PartitionGrid grid) {
      // Cases 1 and 3 swap the row and column counts, turning the caller's columns into rows and
      // its rows into columns. A copy at a mirrored index, the last index minus the original
      // index, also swaps its two insets; with four columns, original column 0 becomes copy column
      // 3. Every original row and column is recorded in rowMapping or columnMapping, so cells and
      // results can be translated both ways.
      orientation = grid.GetPartitionOrientation(graph);
      horizontalPartition = grid.IsHorizontalPartition(graph);
      rowMapping = new HashMapping();
      columnMapping = new HashMapping();
      Algo.IDataAccessor cells = graph.GetDataProvider(PartitionGrid.PartitionCellDpKey);
      PartitionGrid incrementalGrid = null;
      Algo.INodeMap cellMap = Algo.Util.MapFactory.CreateHashedNodeMap();
      switch (orientation) {
        // Same shape as the caller's grid; columns are mirrored only with a horizontal partition,
        // and rows keep their index.
        case 0: {
          int lastColumn = grid.Columns.Count - 1;
          incrementalGrid = new PartitionGrid(grid.Rows.Count, grid.Columns.Count);
          for (Algo.ICursor cursor = grid.Columns.Cursor(); cursor.Ok; cursor.Next()) {
            IncrementalNodeInfo column = (IncrementalNodeInfo) cursor.Current;
            IncrementalNodeInfo copy;
            if (horizontalPartition) {
              copy = incrementalGrid.GetColumn(lastColumn - column.Index);
              copy.RightInset = column.LeftInset;
              copy.LeftInset = column.RightInset;
            } else {
              copy = incrementalGrid.GetColumn(column.Index);
              copy.RightInset = column.RightInset;
              copy.LeftInset = column.LeftInset;
            }
            copy.IndexFixed = column.IndexFixed;
            copy.MinimumWidth = column.MinimumWidth;
            copy.Tightness = column.Tightness;
            columnMapping.Put(column, copy);
          }
          for (Algo.ICursor cursor = grid.Rows.Cursor(); cursor.Ok; cursor.Next()) {
            LayerRow row = (LayerRow) cursor.Current;
            LayerRow copy = incrementalGrid.GetRow(row.Index);
            copy.IndexFixed = row.IndexFixed;
            copy.MinimumHeight = row.MinimumHeight;
            copy.TopInset = row.TopInset;
            copy.BottomInset = row.BottomInset;
            copy.Tightness = row.Tightness;
            rowMapping.Put(row, copy);
          }
          assignCells(graph, cells, cellMap, incrementalGrid, false);
          break;
        }
        // Transposed: columns become rows at the same index, with left and right insets as top and
        // bottom; rows become columns, mirrored unless the partition is horizontal.
        case 1: {
          incrementalGrid = new PartitionGrid(grid.Columns.Count, grid.Rows.Count);
          for (Algo.ICursor cursor = grid.Columns.Cursor(); cursor.Ok; cursor.Next()) {
            IncrementalNodeInfo column = (IncrementalNodeInfo) cursor.Current;
            LayerRow copy = incrementalGrid.GetRow(column.Index);
            copy.IndexFixed = column.IndexFixed;
            copy.MinimumHeight = column.MinimumWidth;
            copy.TopInset = column.LeftInset;
            copy.BottomInset = column.RightInset;
            copy.Tightness = column.Tightness;
            columnMapping.Put(column, copy);
          }
          int lastRow = grid.Rows.Count - 1;
          for (Algo.ICursor cursor = grid.Rows.Cursor(); cursor.Ok; cursor.Next()) {
            LayerRow row = (LayerRow) cursor.Current;
            IncrementalNodeInfo copy;
            if (horizontalPartition) {
              copy = incrementalGrid.GetColumn(row.Index);
              copy.RightInset = row.BottomInset;
              copy.LeftInset = row.TopInset;
            } else {
              copy = incrementalGrid.GetColumn(lastRow - row.Index);
              copy.RightInset = row.TopInset;
              copy.LeftInset = row.BottomInset;
            }
            copy.IndexFixed = row.IndexFixed;
            copy.MinimumWidth = row.MinimumHeight;
            copy.Tightness = row.Tightness;
            rowMapping.Put(row, copy);
          }
          assignCells(graph, cells, cellMap, incrementalGrid, true);
          break;
        }
        // Same shape; columns are mirrored unless the partition is horizontal, and rows are always
        // mirrored with top and bottom insets swapped.
        case 2: {
          incrementalGrid = new PartitionGrid(grid.Rows.Count, grid.Columns.Count);
          int lastColumn = grid.Columns.Count - 1;
          for (Algo.ICursor cursor = grid.Columns.Cursor(); cursor.Ok; cursor.Next()) {
            IncrementalNodeInfo column = (IncrementalNodeInfo) cursor.Current;
            IncrementalNodeInfo copy;
            if (horizontalPartition) {
              copy = incrementalGrid.GetColumn(column.Index);
              copy.RightInset = column.RightInset;
              copy.LeftInset = column.LeftInset;
            } else {
              copy = incrementalGrid.GetColumn(lastColumn - column.Index);
              copy.RightInset = column.LeftInset;
              copy.LeftInset = column.RightInset;
            }
            copy.IndexFixed = column.IndexFixed;
            copy.MinimumWidth = column.MinimumWidth;
            copy.Tightness = column.Tightness;
            columnMapping.Put(column, copy);
          }
          int lastRow = grid.Rows.Count - 1;
          for (Algo.ICursor cursor = grid.Rows.Cursor(); cursor.Ok; cursor.Next()) {
            LayerRow row = (LayerRow) cursor.Current;
            LayerRow copy = incrementalGrid.GetRow(lastRow - row.Index);
            copy.IndexFixed = row.IndexFixed;
            copy.MinimumHeight = row.MinimumHeight;
            copy.TopInset = row.BottomInset;
            copy.BottomInset = row.TopInset;
            copy.Tightness = row.Tightness;
            rowMapping.Put(row, copy);
          }
          assignCells(graph, cells, cellMap, incrementalGrid, false);
          break;
        }
        // Transposed; columns become rows at the mirrored index, and rows become columns mirrored
        // only with a horizontal partition.
        case 3: {
          incrementalGrid = new PartitionGrid(grid.Columns.Count, grid.Rows.Count);
          int lastColumn = grid.Columns.Count - 1;
          for (Algo.ICursor cursor = grid.Columns.Cursor(); cursor.Ok; cursor.Next()) {
            IncrementalNodeInfo column = (IncrementalNodeInfo) cursor.Current;
            LayerRow copy = incrementalGrid.GetRow(lastColumn - column.Index);
            copy.IndexFixed = column.IndexFixed;
            copy.MinimumHeight = column.MinimumWidth;
            copy.TopInset = column.RightInset;
            copy.BottomInset = column.LeftInset;
            copy.Tightness = column.Tightness;
            columnMapping.Put(column, copy);
          }
          int lastRow = grid.Rows.Count - 1;
          for (Algo.ICursor cursor = grid.Rows.Cursor(); cursor.Ok; cursor.Next()) {
            LayerRow row = (LayerRow) cursor.Current;
            IncrementalNodeInfo copy;
            if (horizontalPartition) {
              copy = incrementalGrid.GetColumn(lastRow - row.Index);
              copy.RightInset = row.TopInset;
              copy.LeftInset = row.BottomInset;
            } else {
              copy = incrementalGrid.GetColumn(row.Index);
              copy.RightInset = row.BottomInset;
              copy.LeftInset = row.TopInset;
            }
            copy.IndexFixed = row.IndexFixed;
            copy.MinimumWidth = row.MinimumHeight;
            copy.Tightness = row.Tightness;
            rowMapping.Put(row, copy);
          }
          assignCells(graph, cells, cellMap, incrementalGrid, true);
          break;
        }
      }
      // The rebuilt cells and grid replace the providers on the graph; PerformLayout saved the
      // originals before this call.
      graph.AddDataProvider(PartitionGrid.PartitionCellDpKey, cellMap);
      graph.AddDataProvider(PartitionGrid.PartitionGridDpKey, Algo.Util.DataProviderFactory.CreateConstantDataProvider(incrementalGrid));
      return incrementalGrid;
    }

    /// <summary>
    /// Translates each node's cell into the rebuilt grid. When transposed, the new row comes from
    /// the cell's column and the new column from its row. A spanning cell becomes a cell range over
    /// its distinct rows and columns, kept in first-seen order, and nodes without a cell get no
    /// entry.
    /// </summary>
    private void assignCells(LayoutGraph graph, Algo.IDataAccessor cells, Algo.INodeMap cellMap, PartitionGrid incrementalGrid, bool transposed) {
      for (Algo.INodeCursor cursor = graph.CreateNodeCursor(); cursor.Ok; cursor.Next()) {
        Algo.Node node = cursor.Node;
        SpanningCell cell = (SpanningCell) cells.Get(node);
        if (cell == null) {
          continue;
        }
        if (!cell.IsSpanning) {
          LayerRow row = (LayerRow) (transposed ? columnMapping.Get(cell.Column) : rowMapping.Get(cell.Row));
          IncrementalNodeInfo column = (IncrementalNodeInfo) (transposed ? rowMapping.Get(cell.Row) : columnMapping.Get(cell.Column));
          cellMap.Set(node, incrementalGrid.CreateCell(row, column));
        } else {
          Algo.NodeSet seenColumns = new Algo.NodeSet();
          Algo.DoublyLinkedList columns = new Algo.DoublyLinkedList();
          Algo.NodeSet seenRows = new Algo.NodeSet();
          Algo.DoublyLinkedList rows = new Algo.DoublyLinkedList();
          for (Util.IIterator it = cell.Cells.GetIterator(); it.HasNext; ) {
            SpanningCell.Pair pair = (SpanningCell.Pair) it.Next();
            LayerRow row = (LayerRow) (transposed ? columnMapping.Get(pair.column) : rowMapping.Get(pair.row));
            if (seenRows.Add(row)) {
              rows.Add(row);
            }
            IncrementalNodeInfo column = (IncrementalNodeInfo) (transposed ? rowMapping.Get(pair.row) : columnMapping.Get(pair.column));
            if (seenColumns.Add(column)) {
              columns.Add(column);
            }
          }
          cellMap.Set(node, incrementalGrid.GetCellRange(rows, columns));
        }
      }
    }

    /// <summary>
    /// Supplies cell data to the grid rebuild. A node marked as group keeps only a spanning
    /// original cell and otherwise gets null. An ordinary node without an original cell gets the
    /// default cell, which PerformLayout leaves null unless no ordinary node had a cell.
    /// </summary>
    private sealed class SpanningCellProvider : Algo.Util.DataAccessor {
      private readonly Algo.INodeMap groupNodes;
      private readonly SpanningCell defaultCell;
      private readonly SwimlaneLayouter owner;
      public SpanningCellProvider(SwimlaneLayouter owner, Algo.INodeMap groupNodes, SpanningCell defaultCell) {
        this.owner = owner;
        this.groupNodes = groupNodes;
        this.defaultCell = defaultCell;
      }
      public override object Get(object dataHolder) {
        // originalCellProvider is read from the owner on each call, so it reflects the value
        // PerformLayout stored for the current layout.
        if (owner.originalCellProvider != null && owner.originalCellProvider.Get(dataHolder) != null) {
          SpanningCell cell = (SpanningCell) owner.originalCellProvider.Get(dataHolder);
          if (groupNodes.GetBool(dataHolder) && !cell.IsSpanning) {
            return null;
          }
          return cell;
        }
        if (groupNodes.GetBool(dataHolder)) {
          return null;
        }
        return defaultCell;
      }
    }

    /// <summary>
    /// Builds lanes numbered in creation order, each with a fixed index and with the minimum width,
    /// insets and tightness of the column it stands for.
    /// </summary>
    private sealed class SwimlaneFactory {
      private readonly ObjectList lanes;
      internal SwimlaneFactory() {
        lanes = new ObjectList();
      }
      internal LaneKey CreateLane(IncrementalNodeInfo column) {
        int index = lanes.Count;
        LaneKey lane = new LaneKey(index);
        lane.SetComputedLaneIndex(index);
        lane.IndexFixed = true;
        lane.MinimumLaneWidth = column.MinimumWidth;
        lane.LeftLaneInset = column.LeftInset;
        lane.RightLaneInset = column.RightInset;
        lane.LaneTightness = column.Tightness;
        lanes.Add(lane);
        return lane;
      }
      internal Util.ICollection GetLanes() {
        return lanes;
      }
    }
  }
}
