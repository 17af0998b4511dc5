/*
 * Lays out a graph whose nodes are assigned to cells of a row and column grid, delegating the
 * actual placement to fjMc.ApplyLayout. ApplyLayout marks some group nodes and installs a cell-id
 * provider. CreateTransformedGrid then builds a copy of the grid, reordered or transposed by the
 * orientation setting, and registers it with the graph in place of the original. The layout runs
 * either with one NlyK per boundary column from CreateColumnNodes, whose results
 * AdoptColumnPositions copies back onto the columns, or through StackSequentially. Spanning groups
 * are then sized to their cells, ApplyTransformedGeometry writes the copy's geometry back onto the
 * original grid through rowMap and columnMap, and a finally block restores the graph providers
 * that were replaced and clears keepGrid.
 */
using System;
using System.Collections.Generic;

namespace qAP9
{
  public class Vlf9 : nAvr
  {
    /// <summary>
    /// Maps each boundary column of the transformed grid to its NlyK. It is filled by
    /// CreateColumnNodes and read by AdoptColumnPositions and ComputeRowIntervals.
    /// </summary>
    private Vqa3 columnNodes;
    /// <summary>
    /// Provider that was under ColumnNodeKey before CreateColumnNodes replaced it.
    /// AdoptColumnPositions reinstates it, or leaves the key cleared when this is null.
    /// </summary>
    private IDataProvider previousColumnNodeData;
    /// <summary>
    /// Maps each column node to the list of non-boundary columns that come before its column and
    /// were folded into its width.
    /// </summary>
    private Vqa3 mergedColumns;
    /// <summary>
    /// Non-boundary columns left after the last boundary column, or null when there are none. Their
    /// width is added to lastBoundaryColumn's node.
    /// </summary>
    private qqOh trailingColumns;
    private alzP lastBoundaryColumn;
    /// <summary>
    /// Grid provider read before any transformation. ApplyLayout's finally block restores it, and
    /// ApplyTransformedGeometry reads it to find the grid to write back to.
    /// </summary>
    private IDataProvider originalGridData;
    /// <summary>
    /// Orientation code taken from settings.JjMQ, or 0 when no settings exist.
    /// CreateTransformedGrid and ApplyTransformedGeometry branch on the values 0 to 3.
    /// </summary>
    private sbyte orientation;
    private bool mirrored;
    /// <summary>
    /// These two maps link each original row and column to its copy in the transformed grid. In
    /// orientations 1 and 3 a column maps to a row and a row maps to a column.
    /// </summary>
    private Vqa3 rowMap;
    private Vqa3 columnMap;
    /// <summary>
    /// Set through JYmz. When it is true, the stacking, the group sizing and the write-back after
    /// the layout are skipped. ApplyLayout resets it to false on every exit, so a setting affects
    /// one call only.
    /// </summary>
    private bool keepGrid;

    [NotNull]
    private static readonly ThhK<NlyK> ColumnNodeKey = rlDQ.Jl8j;
    [NotNull]
    private static readonly mhh5<zAM9> OrientationKey = zAM9.FAMd;

    public Vlf9()
      : base(null)
    {
    }

    /// <summary>
    /// Returns true only for a group node whose every child is itself a group with a spanning cell
    /// id. A group with no children also yields true, and a non-group yields false. Example: a
    /// group with one spanning-group child and one plain child gives false.
    /// </summary>
    private static bool AreAllChildrenSpanningGroups(rAp6 node, klQi grouping, IDataProvider cellIds)
    {
      if (grouping.vYUD(node))
      {
        gqJh children = grouping.aYUs(node).iqsw();
        while (children.vj5N())
        {
          rAp6 child = children.qjnJ;
          ihHA cellId = (ihHA) cellIds.Get(child);
          if (!grouping.vYUD(child) || cellId == null || !cellId.kYFS())
            return false;
          children.fj57();
        }
        return true;
      }
      return false;
    }

    public override void ApplyLayout([NotNull] LqyC graph)
    {
      // When the graph carries no grid, the plain layout runs alone and keepGrid is cleared, just
      // as on the normal path.
      TlzK grid = TlzK.qlzC(graph);
      if (grid == null)
      {
        fjMc.ApplyLayout(graph);
        this.keepGrid = false;
        return;
      }
      this.originalGridData = graph.ijb7(TlzK.Mlzs);
      // originalCellIds is read before jqed.b and cellIds after it. The finally block restores the
      // former, while the CellIdProvider wraps the latter.
      IDataProvider originalCellIds = graph.ijb7(TlzK.slza);
      jqed.b(graph);
      IDataProvider cellIds = graph.ijb7(TlzK.slza);
      // Both flags look only at unmarked nodes. hasSpanningCells becomes true when any of them has
      // a spanning cell id. noCellAssigned stays true when none has any cell id, which includes an
      // empty graph.
      bool hasSpanningCells = false;
      bool noCellAssigned = true;
      IDataProvider lookupCellIds = graph.ijb7(TlzK.slza);
      IDataProvider originalMarks = graph.ijb7(LlQv.KlQe);
      klQi grouping = new klQi(graph);
      NqCc marks = uhOT.chOk();
      gqJh nodes = graph.Vjbm();
      while (nodes.vj5N())
      {
        rAp6 node = nodes.qjnJ;
        ihHA cellId = (ihHA) lookupCellIds.Get(node);
        bool isGroup = grouping.vYUD(node);
        bool isSpanning = isGroup && cellId != null && cellId.kYFS();
        // A group is marked when it is spanning itself, or when some child is not a spanning
        // group. Example: a non-spanning group whose two children are both spanning groups stays
        // unmarked and feeds the flags if it has a cell id.
        if (isSpanning || (isGroup && !Vlf9.AreAllChildrenSpanningGroups(node, grouping, lookupCellIds)))
        {
          marks.SetBool(node, true);
        }
        else if (cellId != null)
        {
          if (cellId.kYFS())
            hasSpanningCells = true;
          noCellAssigned = false;
        }
        nodes.fj57();
      }
      grouping.TjeK();
      // The marks replace the provider under LlQv.KlQe for the whole run. The finally block puts
      // originalMarks back, or removes the key when there was none.
      graph.ujeh(LlQv.KlQe, marks);
      if (!graph.fAm4())
      {
        // aYF5/nYFI and TYFX/aYF8 run only when no unmarked node has a spanning cell id.
        if (!hasSpanningCells && grid.aYF5())
          grid.nYFI(graph);
        if (!hasSpanningCells && grid.TYFX())
          grid.aYF8(graph);
        // When no unmarked node has a cell id, the provider hands grid.WYFD(0, 0) to every
        // unmarked node that lacks one. Otherwise such nodes get null.
        ihHA defaultCellId = noCellAssigned ? grid.WYFD(0, 0) : null;
        IDataProvider provider = new Vlf9.CellIdProvider(cellIds, marks, defaultCellId);
        graph.ujeh(TlzK.slza, provider);
      }
      // CreateTransformedGrid replaces the cell-id and grid providers with ones for the reoriented
      // copy. Everything below, including CollectSpanningGroups, therefore reads the transformed
      // assignment.
      grid = this.CreateTransformedGrid(graph, grid);
      IDataProvider originalAncestors = graph.ijb7(LlQv.ilQE);
      // Saved here because CollectSpanningGroups overwrites LlQv.ilQE.
      Cqsf spanningGroups = this.CollectSpanningGroups(graph);
      chOO hider = new chOO(graph);
      // xjbP receives the spanning groups before the layout, and the inner finally calls xY6i, so
      // the pair stays matched even when the layout throws.
      hider.xjbP(spanningGroups);
      try
      {
      try
      {
      // When graph.yAmf() is above zero, the layout runs with column nodes. Otherwise columns and
      // rows are stacked from zero, unless keepGrid is set.
      if (graph.yAmf() > 0)
      {
        this.CreateColumnNodes(grid, graph);
        fjMc.ApplyLayout(graph);
        this.AdoptColumnPositions(graph);
      }
      else if (!this.keepGrid)
      {
        this.StackSequentially(grid);
      }
      }
      finally
      {
        hider.xY6i();
      }
      if (!this.keepGrid)
      {
        // Reads the transformed cell ids, so the group bounds below come from the transformed
        // columns and rows that were positioned above.
        IDataProvider transformedCellIds = graph.ijb7(TlzK.slza);
        gqJh groups = spanningGroups.iqsw();
        while (groups.vj5N())
        {
          rAp6 group = groups.qjnJ;
          ihHA cellId = (ihHA) transformedCellIds.Get(group);
          // Builds the bounding box of all cells the group spans. Example: columns at IYFi 0 (wYFT
          // 50) and 50 (wYFT 30) with one row at IYFi 10 (aYTj 20) give Mjem 80 by 20 and Hje1 (0,
          // 10).
          double minX = double.MaxValue;
          double minY = double.MaxValue;
          double maxX = double.MinValue;
          double maxY = double.MinValue;
          IIterator cells = mqf8.b((System.Collections.IEnumerable) cellId.MYFw);
          while (cells.HasNext())
          {
            ihHA.Cell cell = (ihHA.Cell) cells.Next();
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
        // A second pass over the same groups runs VlAI.KlVH on every edge of each spanning group,
        // once all of them have been sized.
        gqJh hiddenGroups = spanningGroups.iqsw();
        while (hiddenGroups.vj5N())
        {
          fqJR edges = hiddenGroups.qjnJ.QApv();
          while (edges.vj5N())
          {
            VlAI.KlVH(graph, edges.SjnK, true);
            edges.fj57();
          }
          hiddenGroups.fj57();
        }
        // Needs the rowMap and columnMap built by CreateTransformedGrid earlier in this same call.
        this.ApplyTransformedGeometry(graph);
      }
      }
      finally
      {
      // Restores the ancestor provider saved before CollectSpanningGroups. When there was none,
      // the one that method added is removed.
      if (originalAncestors != null)
        graph.ujeh(LlQv.ilQE, originalAncestors);
      else if (graph.ijb7(LlQv.ilQE) != null)
        graph.Ijbk(LlQv.ilQE);
      if (originalMarks != null)
        graph.ujeh(LlQv.KlQe, originalMarks);
      else
        graph.Ijbk(LlQv.KlQe);
      // The cell-id and grid keys are restored unconditionally, undoing both the CellIdProvider
      // and CreateTransformedGrid.
      graph.ujeh(TlzK.slza, originalCellIds);
      graph.ujeh(TlzK.Mlzs, this.originalGridData);
      this.keepGrid = false;
      }
    }

    private void ApplyTransformedGeometry(LqyC graph)
    {
      // The target is the grid saved before transformation, so the original columns and rows
      // receive the copies' values. The same rule holds in all four branches: an axis whose index
      // order CreateTransformedGrid reversed takes the copy's far edge (IYFi plus its extent) as
      // its LYFM value, and the others take IYFi. Example: in orientation 0 with mirroring, a copy
      // at IYFi 40 with wYFT 25 gives 65.
      TlzK grid = (TlzK) this.originalGridData.Get(graph);
      if (this.orientation == 0)
      {
        WVYw columns = grid.DYFa().Cursor();
        while (columns.vj5N())
        {
          alzP column = (alzP) columns.sj55;
          alzP transformed = (alzP) this.columnMap.b((object) column);
          if (this.mirrored)
            column.LYFM(transformed.IYFi() + transformed.wYFT());
          else
            column.LYFM(transformed.IYFi());
          column.aYF0(transformed.wYFT());
          columns.fj57();
        }
        WVYw rows = grid.eYFs().Cursor();
        while (rows.vj5N())
        {
          zhHu row = (zhHu) rows.sj55;
          zhHu transformed = (zhHu) this.rowMap.b((object) row);
          row.LYFM(transformed.IYFi());
          row.SYTY(transformed.aYTj());
          rows.fj57();
        }
      }
      else if (this.orientation == 1)
      {
        // In orientations 1 and 3 the axes swap: a column reads its extent from a row copy's aYTj,
        // and a row reads its extent from a column copy's wYFT.
        WVYw columns = grid.DYFa().Cursor();
        while (columns.vj5N())
        {
          alzP column = (alzP) columns.sj55;
          zhHu transformed = (zhHu) this.columnMap.b((object) column);
          column.LYFM(transformed.IYFi());
          column.aYF0(transformed.aYTj());
          columns.fj57();
        }
        WVYw rows = grid.eYFs().Cursor();
        while (rows.vj5N())
        {
          zhHu row = (zhHu) rows.sj55;
          alzP transformed = (alzP) this.rowMap.b((object) row);
          if (this.mirrored)
            row.LYFM(transformed.IYFi());
          else
            row.LYFM(transformed.IYFi() + transformed.wYFT());
          row.SYTY(transformed.wYFT());
          rows.fj57();
        }
      }
      else if (this.orientation == 3)
      {
        WVYw columns = grid.DYFa().Cursor();
        while (columns.vj5N())
        {
          alzP column = (alzP) columns.sj55;
          zhHu transformed = (zhHu) this.columnMap.b((object) column);
          column.LYFM(transformed.IYFi() + transformed.aYTj());
          column.aYF0(transformed.aYTj());
          columns.fj57();
        }
        WVYw rows = grid.eYFs().Cursor();
        while (rows.vj5N())
        {
          zhHu row = (zhHu) rows.sj55;
          alzP transformed = (alzP) this.rowMap.b((object) row);
          if (this.mirrored)
            row.LYFM(transformed.IYFi() + transformed.wYFT());
          else
            row.LYFM(transformed.IYFi());
          row.SYTY(transformed.wYFT());
          rows.fj57();
        }
      }
      else if (this.orientation == 2)
      {
        WVYw columns = grid.DYFa().Cursor();
        while (columns.vj5N())
        {
          alzP column = (alzP) columns.sj55;
          alzP transformed = (alzP) this.columnMap.b((object) column);
          if (this.mirrored)
            column.LYFM(transformed.IYFi());
          else
            column.LYFM(transformed.IYFi() + transformed.wYFT());
          column.aYF0(transformed.wYFT());
          columns.fj57();
        }
        WVYw rows = grid.eYFs().Cursor();
        while (rows.vj5N())
        {
          zhHu row = (zhHu) rows.sj55;
          zhHu transformed = (zhHu) this.rowMap.b((object) row);
          row.LYFM(transformed.IYFi() + transformed.aYTj());
          row.SYTY(transformed.aYTj());
          rows.fj57();
        }
      }
    }

    private void AdoptColumnPositions(LqyC graph)
    {
      TlzK grid = TlzK.qlzC(graph);
      if (grid == null)
        return;
      // The key is always cleared, then the provider saved by CreateColumnNodes is reinstated if
      // there was one. This happens before the keepGrid check, so the graph is restored either
      // way.
      graph.Ijbk(Vlf9.ColumnNodeKey);
      if (this.previousColumnNodeData != null)
        graph.ujeh(Vlf9.ColumnNodeKey, this.previousColumnNodeData);
      if (this.keepGrid)
        return;
      qqOh columns = grid.DYFa();
      if (columns == null)
        return;
      // Each column that has a node starts at the node's rY9y(). The merged columns before it are
      // laid out from there using their IYFu, and the column receives the rest of SY9Q(). Example:
      // start 100, SY9Q 80 and merged IYFu 10 and 15 put the merged columns at 100 and 110, and
      // the column at 125 with width 55.
      IIterator cursor = columns.b();
      while (cursor.HasNext())
      {
        alzP column = (alzP) cursor.Next();
        NlyK node = (NlyK) this.columnNodes.b((object) column);
        if (node == null)
          continue;
        double position = node.rY9y();
        double mergedWidth = 0d;
        qqOh merged = (qqOh) this.mergedColumns.b((object) node);
        if (merged != null)
        {
          WVYw mergedCursor = merged.Cursor();
          while (mergedCursor.vj5N())
          {
            alzP mergedColumn = (alzP) mergedCursor.sj55;
            mergedColumn.LYFM(position);
            mergedColumn.aYF0(mergedColumn.IYFu());
            mergedWidth += mergedColumn.wYFT();
            position += mergedColumn.wYFT();
            mergedCursor.fj57();
          }
        }
        column.LYFM(position);
        column.aYF0(node.SY9Q() - mergedWidth);
      }
      // Trailing columns are placed from the end of lastBoundaryColumn backwards, after
      // trailingColumns.LqOx(), each ending where the previous one started. The boundary column
      // then shrinks to end where the last of them begins. Example: a boundary at 200 with wYFT 60
      // and trailing IYFu 10 then 20 gives 250 and 230, and a boundary width of 30.
      if (this.trailingColumns != null)
      {
        double position = this.lastBoundaryColumn.IYFi() + this.lastBoundaryColumn.wYFT();
        this.trailingColumns.LqOx();
        WVYw trailing = this.trailingColumns.Cursor();
        while (trailing.vj5N())
        {
          alzP column = (alzP) trailing.sj55;
          position -= column.IYFu();
          column.LYFM(position);
          column.aYF0(column.IYFu());
          trailing.fj57();
        }
        this.lastBoundaryColumn.aYF0(position - this.lastBoundaryColumn.IYFi());
      }
    }

    private void StackSequentially(TlzK grid)
    {
      // Columns go from 0 in index order, each sized from IYFu. Rows likewise go from 0, each
      // sized from JYTH.
      double x = 0.0;
      for (int index = 0; index < grid.DYFa().Count; ++index)
      {
        alzP column = grid.wYFn(index);
        column.LYFM(x);
        column.aYF0(column.IYFu());
        x += column.wYFT();
      }
      double y = 0.0;
      for (int index = 0; index < grid.eYFs().Count; ++index)
      {
        zhHu row = grid.ajSm(index);
        row.LYFM(y);
        row.SYTY(row.JYTH());
        y += row.aYTj();
      }
    }

    private Cqsf CollectSpanningGroups(LqyC graph)
    {
      // Returns the group nodes with spanning transformed cell ids. As a side effect it stores
      // under LlQv.ilQE, for every other node, its nearest ancestor without a spanning cell id, or
      // that ancestor's LlQv.QlQB representative when one exists. It returns an empty set without
      // storing anything when klQi.LlQM is false or no cell ids exist.
      Cqsf spanningGroups = new Cqsf();
      if (!klQi.LlQM(graph))
        return spanningGroups;
      IDataProvider representatives = graph.ijb7(LlQv.QlQB);
      IDataProvider cellIds = graph.ijb7(TlzK.slza);
      if (cellIds == null)
        return spanningGroups;
      klQi grouping = new klQi(graph);
      NqCc ancestors = uhOT.chOk();
      gqJh nodes = graph.Vjbm();
      while (nodes.vj5N())
      {
        rAp6 node = nodes.qjnJ;
        ihHA cellId = (ihHA) cellIds.Get(node);
        bool isSpanning = false;
        if (grouping.vYUD(node) && cellId != null)
          isSpanning = cellId.kYFS();
        if (isSpanning)
        {
          spanningGroups.Add(node);
        }
        else
        {
          rAp6 ancestor = grouping.MYUt(node);
          ihHA ancestorCellId = ancestor != null ? (ihHA) cellIds.Get(ancestor) : null;
          // The climb skips ancestors with spanning cell ids and stops at one with no cell id or a
          // non-spanning one. Passing the top leaves null. Example: a node in spanning group S
          // inside non-spanning group T records T.
          while (ancestorCellId != null && ancestorCellId.kYFS())
          {
            ancestor = grouping.MYUt(ancestor);
            ancestorCellId = ancestor != null ? (ihHA) cellIds.Get(ancestor) : null;
          }
          object value = ancestor;
          if (representatives != null && ancestor != null && representatives.Get(ancestor) != null)
            value = representatives.Get(ancestor);
          ancestors.Set(node, value);
        }
        nodes.fj57();
      }
      grouping.TjeK();
      graph.ujeh(LlQv.ilQE, ancestors);
      return spanningGroups;
    }

    private static bool IsMarked(rAp6 node, LqyC graph)
    {
      // Without a mark provider, no node counts as marked.
      IDataProvider marks = graph.ijb7(LlQv.KlQe);
      if (marks == null)
        return false;
      return marks.GetBool(node);
    }

    private static ihHA[][] BuildCellMatrix(LqyC graph)
    {
      TlzK grid = TlzK.qlzC(graph);
      if (grid == null)
        return null;
      // The matrix is indexed [column index][row index] and sized from the grid. Cells no unmarked
      // node claims stay null. Two different cell ids on one cell throw ArgumentException, while
      // the same id seen twice is accepted.
      ihHA[][] cellMatrix = (ihHA[][]) gqw7.a(typeof (ihHA), grid.DYFa().Count, grid.eYFs().Count);
      IDataProvider cellIds = graph.ijb7(TlzK.slza);
      gqJh nodes = graph.Vjbm();
      while (nodes.vj5N())
      {
        rAp6 node = nodes.qjnJ;
        ihHA cellId = (ihHA) cellIds.Get(node);
        if (cellId != null && !Vlf9.IsMarked(node, graph))
        {
          IIterator cells = mqf8.b((System.Collections.IEnumerable) cellId.MYFw);
          while (cells.HasNext())
          {
            ihHA.Cell cell = (ihHA.Cell) cells.Next();
            ihHA existing = cellMatrix[cell.EhHR.jjg4()][cell.Row.jjg4()];
            if (existing == null)
              cellMatrix[cell.EhHR.jjg4()][cell.Row.jjg4()] = cellId;
            else if (!existing.Equals((object) cellId))
              throw new ArgumentException("Grid assignment is not valid!");
          }
        }
        nodes.fj57();
      }
      return cellMatrix;
    }

    private void CreateColumnNodes(TlzK grid, LqyC graph)
    {
      ihHA[][] cellMatrix = Vlf9.BuildCellMatrix(graph);
      this.columnNodes = new Vqa3();
      this.mergedColumns = new Vqa3();
      Vlf9.ColumnNodeFactory factory = new Vlf9.ColumnNodeFactory();
      this.trailingColumns = null;
      // Boundary columns are the gYF4 columns of node cell ids, skipping only marked nodes whose
      // id spans.
      Iqap boundaries = new Iqap();
      boundaries.b((object) null);
      IDataProvider cellIds = graph.ijb7(TlzK.slza);
      gqJh nodes = graph.Vjbm();
      while (nodes.vj5N())
      {
        rAp6 node = nodes.qjnJ;
        ihHA cellId = (ihHA) cellIds.Get(node);
        if (cellId != null && (!Vlf9.IsMarked(node, graph) || !cellId.kYFS()))
          boundaries.b((object) cellId.gYF4);
        nodes.fj57();
      }
      Vqa3 columnsByNode = new Vqa3();
      qqOh columns = grid.DYFa();
      // An absent or empty column list returns before any node is made or the ColumnNodeKey
      // provider is replaced.
      if (columns == null || columns.kqOp())
        return;
      Eqfc.a((IList<object>) columns, (IComparer<object>) null);
      IIterator cursor = columns.b();
      // Runs of non-boundary columns are folded into the next boundary column's node: its eY9D and
      // cY9n grow by their summed IYFu, and the run is kept in mergedColumns. Example: A (IYFu 10)
      // and B (IYFu 5) before boundary C give C's node 15 more, with merged [A, B].
      while (cursor.HasNext())
      {
        qqOh merged = new qqOh();
        double mergedWidth = 0d;
        alzP column = (alzP) cursor.Next();
        while (!boundaries.c((object) column))
        {
          mergedWidth += column.IYFu();
          merged.Add(column);
          if (!cursor.HasNext())
            break;
          column = (alzP) cursor.Next();
        }
        // Reached when the scan ended on a non-boundary column. That run becomes trailingColumns,
        // and its width is added to rY9f and cY9n of the last boundary column's node.
        if (!boundaries.c((object) column))
        {
          this.trailingColumns = merged;
          NlyK lastNode = (NlyK) this.columnNodes.b((object) this.lastBoundaryColumn);
          lastNode.rY9f(lastNode.RY9I() + mergedWidth);
          lastNode.cY9n(lastNode.IY9L() + mergedWidth);
          continue;
        }
        NlyK columnNode = factory.CreateNode(column);
        columnNode.eY9D(columnNode.IY9a() + mergedWidth);
        columnNode.cY9n(columnNode.IY9L() + mergedWidth);
        this.mergedColumns.a((object) columnNode, (object) merged);
        this.columnNodes.a((object) column, (object) columnNode);
        columnsByNode.a((object) columnNode, (object) column);
        this.lastBoundaryColumn = column;
      }
      // Each node gets one interval per row, computed from its own column.
      IIterator columnNodeCursor = mqf8.c<object>(factory.GetNodes());
      while (columnNodeCursor.HasNext())
      {
        NlyK columnNode = (NlyK) columnNodeCursor.Next();
        NlyK.ilyw[] intervals = Vlf9.ComputeRowIntervals((alzP) columnsByNode.b((object) columnNode), this.columnNodes, cellMatrix);
        columnNode.nY9x(intervals);
      }
      // Each unmarked node with a cell id is mapped to the node of its gYF4 column. This map
      // replaces the ColumnNodeKey provider until AdoptColumnPositions runs.
      NqCc nodeColumns = uhOT.chOk();
      gqJh allNodes = graph.Vjbm();
      while (allNodes.vj5N())
      {
        rAp6 node = allNodes.qjnJ;
        ihHA cellId = (ihHA) cellIds.Get(node);
        if (cellId != null && !Vlf9.IsMarked(node, graph))
        {
          NlyK columnNode = (NlyK) this.columnNodes.b((object) cellId.gYF4);
          nodeColumns.Set(node, columnNode);
        }
        allNodes.fj57();
      }
      this.previousColumnNodeData = graph.ijb7(Vlf9.ColumnNodeKey);
      graph.ujeh(Vlf9.ColumnNodeKey, nodeColumns);
    }

    private static NlyK.ilyw[] ComputeRowIntervals(alzP column, Vqa3 columnNodes, ihHA[][] cellMatrix)
    {
      // For each row of this column, the interval runs between the nodes of the lowest- and
      // highest-indexed columns of that row's cell that have a node. Rows without a cell get null.
      // Example: a cell over columns 1 to 3, where only 1 and 3 are boundaries, uses wYUV() of the
      // nodes for columns 1 and 3.
      int columnIndex = column.jjg4();
      ihHA[] cellIds = cellMatrix[columnIndex];
      NlyK.ilyw[] intervals = new NlyK.ilyw[cellIds.Length];
      for (int index = 0; index < cellIds.Length; ++index)
      {
        ihHA cellId = cellIds[index];
        if (cellId != null)
        {
          alzP first = null;
          alzP last = null;
          IIterator cells = mqf8.b((System.Collections.IEnumerable) cellId.MYFw);
          while (cells.HasNext())
          {
            alzP candidate = ((ihHA.Cell) cells.Next()).EhHR;
            if (columnNodes.c((object) candidate))
            {
              if (first == null || first.jjg4() > candidate.jjg4())
                first = candidate;
              if (last == null || last.jjg4() < candidate.jjg4())
                last = candidate;
            }
          }
          NlyK firstNode = (NlyK) columnNodes.b((object) first);
          NlyK lastNode = (NlyK) columnNodes.b((object) last);
          intervals[index] = new NlyK.ilyw(firstNode.wYUV(), lastNode.wYUV());
        }
      }
      return intervals;
    }

    private static zAM9 GetOrientation(LqyC graph)
    {
      // Returns null when no provider is registered under OrientationKey. The provider is queried
      // with the graph itself as key.
      IDataProvider data = graph.ijb7(Vlf9.OrientationKey);
      if (data != null)
        return (zAM9) data.Get(graph);
      return null;
    }

    private TlzK CreateTransformedGrid(LqyC graph, TlzK grid)
    {
      // mirrored is true only when settings exist and MjNR(JjMQ) returns true.
      zAM9 settings = Vlf9.GetOrientation(graph);
      this.orientation = settings == null ? (sbyte) 0 : (sbyte) settings.JjMQ;
      this.mirrored = settings != null && settings.MjNR(settings.JjMQ);
      this.rowMap = new Vqa3();
      this.columnMap = new Vqa3();
      IDataProvider cellIds = graph.ijb7(TlzK.slza);
      TlzK transformed = null;
      NqCc transformedCellIds = uhOT.chOk();
      // Orientation 0 keeps rows as rows and columns as columns. With mirroring, column order is
      // reversed and the sources for LYFU and KYFm swap between sYF1 and IYF9. Example: with 3
      // columns and mirroring, column 0 becomes copy 2.
      if (this.orientation == 0)
      {
        int lastColumn = grid.DYFa().Count - 1;
        transformed = new TlzK(grid.eYFs().Count, grid.DYFa().Count);
        WVYw columns = grid.DYFa().Cursor();
        while (columns.vj5N())
        {
          alzP column = (alzP) columns.sj55;
          alzP copy;
          if (this.mirrored)
          {
            copy = transformed.wYFn(lastColumn - column.jjg4());
            copy.LYFU(column.sYF1());
            copy.KYFm(column.IYF9());
          }
          else
          {
            copy = transformed.wYFn(column.jjg4());
            copy.LYFU(column.IYF9());
            copy.KYFm(column.sYF1());
          }
          copy.OY9o(column.vY95());
          copy.vYF3(column.IYFu());
          copy.kYFk(column.iYF7());
          this.columnMap.a((object) column, (object) copy);
          columns.fj57();
        }
        WVYw rows = grid.eYFs().Cursor();
        while (rows.vj5N())
        {
          zhHu row = (zhHu) rows.sj55;
          zhHu copy = transformed.ajSm(row.jjg4());
          copy.OY9o(row.vY95());
          copy.RYTA(row.JYTH());
          copy.dYTl(row.HYTq());
          copy.vYTG(row.jYTR());
          copy.kYFk(row.iYF7());
          this.rowMap.a((object) row, (object) copy);
          rows.fj57();
        }
        gqJh nodes = graph.Vjbm();
        while (nodes.vj5N())
        {
          rAp6 node = nodes.qjnJ;
          ihHA cellId = (ihHA) cellIds.Get(node);
          // A single-cell id maps through rowMap and columnMap to one WYFD cell. A spanning id
          // collects its distinct mapped rows and columns in first-seen order and passes them to
          // YYFC.
          if (cellId != null)
          {
            if (!cellId.kYFS())
            {
              zhHu row = (zhHu) this.rowMap.b((object) cellId.Bj5G);
              alzP column = (alzP) this.columnMap.b((object) cellId.gYF4);
              transformedCellIds.Set(node, transformed.WYFD(row, column));
            }
            else
            {
              Iqap seenColumns = new Iqap();
              qqOh spannedColumns = new qqOh();
              Iqap seenRows = new Iqap();
              qqOh spannedRows = new qqOh();
              IIterator cells = mqf8.b((System.Collections.IEnumerable) cellId.MYFw);
              while (cells.HasNext())
              {
                ihHA.Cell cell = (ihHA.Cell) cells.Next();
                zhHu row = (zhHu) this.rowMap.b((object) cell.Row);
                if (!seenRows.c((object) row))
                {
                  seenRows.b((object) row);
                  spannedRows.Add(row);
                }
                alzP column = (alzP) this.columnMap.b((object) cell.EhHR);
                if (!seenColumns.c((object) column))
                {
                  seenColumns.b((object) column);
                  spannedColumns.Add(column);
                }
              }
              transformedCellIds.Set(node, transformed.YYFC((ICollection<object>) spannedRows, (ICollection<object>) spannedColumns));
            }
          }
          nodes.fj57();
        }
      }
      else if (this.orientation == 1)
      {
        // Orientation 1 transposes: each column becomes the row at the same index, and each row
        // becomes a column whose order is reversed unless mirrored.
        transformed = new TlzK(grid.DYFa().Count, grid.eYFs().Count);
        WVYw columns = grid.DYFa().Cursor();
        while (columns.vj5N())
        {
          alzP column = (alzP) columns.sj55;
          zhHu copy = transformed.ajSm(column.jjg4());
          copy.OY9o(column.vY95());
          copy.RYTA(column.IYFu());
          copy.dYTl(column.sYF1());
          copy.vYTG(column.IYF9());
          copy.kYFk(column.iYF7());
          this.columnMap.a((object) column, (object) copy);
          columns.fj57();
        }
        int lastRow = grid.eYFs().Count - 1;
        WVYw rows = grid.eYFs().Cursor();
        while (rows.vj5N())
        {
          zhHu row = (zhHu) rows.sj55;
          alzP copy;
          if (this.mirrored)
          {
            copy = transformed.wYFn(row.jjg4());
            copy.LYFU(row.jYTR());
            copy.KYFm(row.HYTq());
          }
          else
          {
            copy = transformed.wYFn(lastRow - row.jjg4());
            copy.LYFU(row.HYTq());
            copy.KYFm(row.jYTR());
          }
          copy.OY9o(row.vY95());
          copy.vYF3(row.JYTH());
          copy.kYFk(row.iYF7());
          this.rowMap.a((object) row, (object) copy);
          rows.fj57();
        }
        gqJh nodes = graph.Vjbm();
        while (nodes.vj5N())
        {
          rAp6 node = nodes.qjnJ;
          ihHA cellId = (ihHA) cellIds.Get(node);
          if (cellId != null)
          {
            // Here columnMap yields rows and rowMap yields columns, so the cell id's column and
            // row swap roles.
            if (!cellId.kYFS())
            {
              zhHu row = (zhHu) this.columnMap.b((object) cellId.gYF4);
              alzP column = (alzP) this.rowMap.b((object) cellId.Bj5G);
              transformedCellIds.Set(node, transformed.WYFD(row, column));
            }
            else
            {
              Iqap seenColumns = new Iqap();
              qqOh spannedColumns = new qqOh();
              Iqap seenRows = new Iqap();
              qqOh spannedRows = new qqOh();
              IIterator cells = mqf8.b((System.Collections.IEnumerable) cellId.MYFw);
              while (cells.HasNext())
              {
                ihHA.Cell cell = (ihHA.Cell) cells.Next();
                zhHu row = (zhHu) this.columnMap.b((object) cell.EhHR);
                if (!seenRows.c((object) row))
                {
                  seenRows.b((object) row);
                  spannedRows.Add(row);
                }
                alzP column = (alzP) this.rowMap.b((object) cell.Row);
                if (!seenColumns.c((object) column))
                {
                  seenColumns.b((object) column);
                  spannedColumns.Add(column);
                }
              }
              transformedCellIds.Set(node, transformed.YYFC((ICollection<object>) spannedRows, (ICollection<object>) spannedColumns));
            }
          }
          nodes.fj57();
        }
      }
      else if (this.orientation == 3)
      {
        // Orientation 3 transposes with columns reversed into rows. Rows become columns, and their
        // order is reversed only when mirrored.
        transformed = new TlzK(grid.DYFa().Count, grid.eYFs().Count);
        int lastColumn = grid.DYFa().Count - 1;
        WVYw columns = grid.DYFa().Cursor();
        while (columns.vj5N())
        {
          alzP column = (alzP) columns.sj55;
          zhHu copy = transformed.ajSm(lastColumn - column.jjg4());
          copy.OY9o(column.vY95());
          copy.RYTA(column.IYFu());
          copy.dYTl(column.IYF9());
          copy.vYTG(column.sYF1());
          copy.kYFk(column.iYF7());
          this.columnMap.a((object) column, (object) copy);
          columns.fj57();
        }
        int lastRow = grid.eYFs().Count - 1;
        WVYw rows = grid.eYFs().Cursor();
        while (rows.vj5N())
        {
          zhHu row = (zhHu) rows.sj55;
          alzP copy;
          if (this.mirrored)
          {
            copy = transformed.wYFn(lastRow - row.jjg4());
            copy.LYFU(row.HYTq());
            copy.KYFm(row.jYTR());
          }
          else
          {
            copy = transformed.wYFn(row.jjg4());
            copy.LYFU(row.jYTR());
            copy.KYFm(row.HYTq());
          }
          copy.OY9o(row.vY95());
          copy.vYF3(row.JYTH());
          copy.kYFk(row.iYF7());
          this.rowMap.a((object) row, (object) copy);
          rows.fj57();
        }
        gqJh nodes = graph.Vjbm();
        while (nodes.vj5N())
        {
          rAp6 node = nodes.qjnJ;
          ihHA cellId = (ihHA) cellIds.Get(node);
          if (cellId != null)
          {
            if (!cellId.kYFS())
            {
              zhHu row = (zhHu) this.columnMap.b((object) cellId.gYF4);
              alzP column = (alzP) this.rowMap.b((object) cellId.Bj5G);
              transformedCellIds.Set(node, transformed.WYFD(row, column));
            }
            else
            {
              Iqap seenColumns = new Iqap();
              qqOh spannedColumns = new qqOh();
              Iqap seenRows = new Iqap();
              qqOh spannedRows = new qqOh();
              IIterator cells = mqf8.b((System.Collections.IEnumerable) cellId.MYFw);
              while (cells.HasNext())
              {
                ihHA.Cell cell = (ihHA.Cell) cells.Next();
                zhHu row = (zhHu) this.columnMap.b((object) cell.EhHR);
                if (!seenRows.c((object) row))
                {
                  seenRows.b((object) row);
                  spannedRows.Add(row);
                }
                alzP column = (alzP) this.rowMap.b((object) cell.Row);
                if (!seenColumns.c((object) column))
                {
                  seenColumns.b((object) column);
                  spannedColumns.Add(column);
                }
              }
              transformedCellIds.Set(node, transformed.YYFC((ICollection<object>) spannedRows, (ICollection<object>) spannedColumns));
            }
          }
          nodes.fj57();
        }
      }
      else if (this.orientation == 2)
      {
        // Orientation 2 keeps the shape with row order reversed, and column order reversed unless
        // mirrored.
        transformed = new TlzK(grid.eYFs().Count, grid.DYFa().Count);
        int lastColumn = grid.DYFa().Count - 1;
        WVYw columns = grid.DYFa().Cursor();
        while (columns.vj5N())
        {
          alzP column = (alzP) columns.sj55;
          alzP copy;
          if (this.mirrored)
          {
            copy = transformed.wYFn(column.jjg4());
            copy.LYFU(column.IYF9());
            copy.KYFm(column.sYF1());
          }
          else
          {
            copy = transformed.wYFn(lastColumn - column.jjg4());
            copy.LYFU(column.sYF1());
            copy.KYFm(column.IYF9());
          }
          copy.OY9o(column.vY95());
          copy.vYF3(column.IYFu());
          copy.kYFk(column.iYF7());
          this.columnMap.a((object) column, (object) copy);
          columns.fj57();
        }
        int lastRow = grid.eYFs().Count - 1;
        WVYw rows = grid.eYFs().Cursor();
        while (rows.vj5N())
        {
          zhHu row = (zhHu) rows.sj55;
          zhHu copy = transformed.ajSm(lastRow - row.jjg4());
          copy.OY9o(row.vY95());
          copy.RYTA(row.JYTH());
          copy.dYTl(row.jYTR());
          copy.vYTG(row.HYTq());
          copy.kYFk(row.iYF7());
          this.rowMap.a((object) row, (object) copy);
          rows.fj57();
        }
        gqJh nodes = graph.Vjbm();
        while (nodes.vj5N())
        {
          rAp6 node = nodes.qjnJ;
          ihHA cellId = (ihHA) cellIds.Get(node);
          if (cellId != null)
          {
            if (!cellId.kYFS())
            {
              zhHu row = (zhHu) this.rowMap.b((object) cellId.Bj5G);
              alzP column = (alzP) this.columnMap.b((object) cellId.gYF4);
              transformedCellIds.Set(node, transformed.WYFD(row, column));
            }
            else
            {
              Iqap seenColumns = new Iqap();
              qqOh spannedColumns = new qqOh();
              Iqap seenRows = new Iqap();
              qqOh spannedRows = new qqOh();
              IIterator cells = mqf8.b((System.Collections.IEnumerable) cellId.MYFw);
              while (cells.HasNext())
              {
                ihHA.Cell cell = (ihHA.Cell) cells.Next();
                zhHu row = (zhHu) this.rowMap.b((object) cell.Row);
                if (!seenRows.c((object) row))
                {
                  seenRows.b((object) row);
                  spannedRows.Add(row);
                }
                alzP column = (alzP) this.columnMap.b((object) cell.EhHR);
                if (!seenColumns.c((object) column))
                {
                  seenColumns.b((object) column);
                  spannedColumns.Add(column);
                }
              }
              transformedCellIds.Set(node, transformed.YYFC((ICollection<object>) spannedRows, (ICollection<object>) spannedColumns));
            }
          }
          nodes.fj57();
        }
      }
      // These replace the graph's cell-id and grid providers. ApplyLayout puts the saved ones back
      // in its finally block.
      graph.ujeh(TlzK.slza, transformedCellIds);
      graph.ujeh(TlzK.Mlzs, Jh3E.oh3x(transformed));
      return transformed;
    }

    /// <summary>
    /// Reports keepGrid, which ApplyLayout clears on every return.
    /// </summary>
    internal virtual bool qYmQ()
    {
      return this.keepGrid;
    }

    /// <summary>
    /// The value holds only for the next ApplyLayout call, which clears it on exit.
    /// </summary>
    internal virtual void JYmz(bool f)
    {
      this.keepGrid = f;
    }

    private sealed class CellIdProvider : DataProviderBase
    {
      private readonly IDataProvider originalCellIds;
      private readonly NqCc marks;
      private readonly ihHA defaultCellId;

      public CellIdProvider(IDataProvider originalCellIds, NqCc marks, ihHA defaultCellId)
      {
        this.originalCellIds = originalCellIds;
        this.marks = marks;
        this.defaultCellId = defaultCellId;
      }

      /// <summary>
      /// A node whose original id spans keeps it even when marked. A marked node with a single-cell
      /// id gets null. A node with no original id gets null when marked, and defaultCellId
      /// otherwise.
      /// </summary>
      public override object Get(object key)
      {
        if (this.originalCellIds != null && this.originalCellIds.Get(key) != null)
        {
          ihHA cellId = (ihHA) this.originalCellIds.Get(key);
          if (!this.marks.GetBool(key) || cellId.kYFS())
            return cellId;
          return null;
        }
        if (this.marks.GetBool(key))
          return null;
        return this.defaultCellId;
      }
    }

    private sealed class ColumnNodeFactory
    {
      private readonly Lqf3 nodes;
      private readonly ICollection<object> readOnlyNodes;

      internal ColumnNodeFactory()
      {
        this.nodes = new Lqf3();
        this.readOnlyNodes = Eqfc.a((ICollection<object>) this.nodes);
      }

      /// <summary>
      /// Nodes are numbered 0, 1, 2 and so on in creation order, and the number serves as both the
      /// comparable key and the CY9z value. Starting values come from the column's IYFu, sYF1, IYF9
      /// and iYF7, and CreateColumnNodes grows them afterwards.
      /// </summary>
      internal NlyK CreateNode(alzP column)
      {
        int index = this.nodes.Count;
        NlyK node = new NlyK((IComparable) index);
        node.CY9z(index);
        node.OY9o(true);
        node.cY9n(column.IYFu());
        node.eY9D(column.sYF1());
        node.rY9f(column.IYF9());
        node.mY9r(column.iYF7());
        this.nodes.Add(node);
        return node;
      }

      /// <summary>
      /// Returns the collection built over nodes in the constructor.
      /// </summary>
      internal ICollection<object> GetNodes()
      {
        return this.readOnlyNodes;
      }
    }
  }
}
