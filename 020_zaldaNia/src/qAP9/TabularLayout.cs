/*
 * Places every node of a graph into one cell of a partition grid and sizes each row and column to
 * fit the nodes in it. ApplyLayout drives the run. It hides group contents and multi-cell groups,
 * then gets or builds the grid according to Placement. AssignNodesToRowsAndColumns fills the
 * parallel row-major arrays nodeMatrix and cellMatrix. CalculateColumnWidths and
 * CalculateRowHeights size the grid and record each node's offset inside its cell, and
 * ArrangeCells turns these into coordinates. The per-run fields are only valid during one
 * ApplyLayout call and are cleared at its end.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace qAP9 {

  /// <summary>
  /// Arranges the nodes of a graph in the cells of a partition grid.
  /// Rows and columns are sized so that they can hold the nodes assigned to them.
  /// </summary>
  public class TabularLayout : jAYF {

    /// <summary>
    /// Data provider key for per-node descriptors; GetNodeLayoutDescriptor uses
    /// DefaultNodeLayoutDescriptor for nodes that have no entry.
    /// </summary>
    [NotNull]
    public static readonly ThhK<NodeLayoutDescriptor> NODE_LAYOUT_DESCRIPTOR_DP_KEY =
        new ThhK<NodeLayoutDescriptor>(typeof(TabularLayout), "TabularLayout", "NodeLayoutDescriptorDpKey");

    /// <summary>
    /// Fallback descriptor; it is set in the constructor and the setter rejects null, so it is
    /// never null.
    /// </summary>
    private NodeLayoutDescriptor descriptor;
    private IDataProvider nodeLayoutDescriptors;
    private TlUd placement;
    private IComparer<object> nodeComparer;
    /// <summary>
    /// Row-major grid of nodes with length rows * cols; the index of (row, col) is row * cols + col
    /// (see GetInt). Entries for cells without a node stay null.
    /// </summary>
    private rAp6[] nodeMatrix;
    /// <summary>
    /// Parallel to nodeMatrix; after AssignNodesToRowsAndColumns every entry holds a grid cell,
    /// which ArrangeCells relies on.
    /// </summary>
    private ihHA[] cellMatrix;
    /// <summary>
    /// The graph's own cell descriptor provider, remembered when AssignCellsFromSketch installs a
    /// writable map in its place, so ApplyLayout can put it back.
    /// </summary>
    private IDataProvider originalCellDescriptors;
    private bool cellDescriptorsReplaced;
    /// <summary>
    /// Per-node x offset inside the cell, written by CalculateColumnWidths and read by
    /// ArrangeCells.
    /// </summary>
    private NqCc horizontalOffsets;
    /// <summary>
    /// Per-node y offset inside the cell, written by CalculateRowHeights and read by ArrangeCells.
    /// </summary>
    private NqCc verticalOffsets;
    private bool optimizeAssignment;
    /// <summary>
    /// Set at the start of ApplyLayout; RemainingTime measures the budget from this value.
    /// </summary>
    private long startTime;
    private bool useNodeLabels = true;
    /// <summary>
    /// long.MaxValue is the "no limit" sentinel that RemainingTime checks for explicitly.
    /// </summary>
    private long maximumDuration = long.MaxValue;

    public TabularLayout() {
      descriptor = new NodeLayoutDescriptor();
    }

    /// <summary>
    /// Gets or sets the time limit for optimizing the assignment of nodes to cells.
    /// </summary>
    public virtual long MaximumDuration {
      get { return maximumDuration; }
      set {
        // Zero is accepted; only negative limits are rejected.
        if (value < 0)
          throw new System.ArgumentException("Negative maximum duration");
        maximumDuration = value;
      }
    }

    /// <summary>
    /// Gets or sets whether or not nodes without a given cell are assigned to cells by an optimization step.
    /// </summary>
    public virtual bool OptimizeAssignment {
      // Takes effect only when NodeComparer is null and at least one node has no given cell.
      get { return optimizeAssignment; }
      set { optimizeAssignment = value; }
    }

    /// <summary>
    /// Specifies the node layout descriptor used for all nodes that have no individual descriptor.
    /// </summary>
    [NotNull]
    public virtual NodeLayoutDescriptor DefaultNodeLayoutDescriptor {
      get { return descriptor; }
      set {
        // Keeping this non-null lets GetNodeLayoutDescriptor always return a descriptor.
        if (value == null) {
          throw new System.ArgumentException("Default descriptor must not be null!");
        }
        this.descriptor = value;
      }
    }

    /// <summary>
    /// Specifies the policy determining how the partition grid is obtained.
    /// </summary>
    public virtual TlUd Placement {
      get { return placement; }
      set {
        // Only these three policies are accepted; AutoSize is the one that ignores given cells.
        if (value != TlUd.AutoSize && value != TlUd.FixedSize && value != TlUd.FromSketch) {
          throw new System.ArgumentException("Unknown policy specified.");
        }
        this.placement = value;
      }
    }

    /// <summary>
    /// Determines whether or not node labels should be considered
    /// in the calculation of row and column sizes.
    /// </summary>
    public virtual bool UseNodeLabels {
      get { return useNodeLabels; }
      set { useNodeLabels = value; }
    }

    /// <summary>
    /// Gets or sets the comparer used to sort the nodes that have no given cell.
    /// </summary>
    [CanBeNull]
    public virtual IComparer<object> NodeComparer {
      get { return nodeComparer; }
      // A non-null comparer also disables the assignment optimization in
      // AssignNodesToRowsAndColumns.
      set => nodeComparer = value;
    }


    /// <summary>
    /// Applies the layout defined by this instance to the specified graph.
    /// </summary>
    /// <param name="graph"> the graph to apply a layout to. </param>
    public virtual void ApplyLayout([NotNull] LqyC graph) {
      // An empty graph is left untouched; no maps are created, so there is nothing to clean up.
      if (graph.yAmf() == 0) {
        return;
      }
      // set up
      this.startTime = gqw7.d();
      // These group nodes must not receive a single cell; after arranging, ResetBounds stretches
      // them over the cells they span.
      chOO hiddenGroups = HideMultiCellGroupNodes(graph);
      NqCc childOffsets = uhOT.chOk();
      // Children of top-level groups are hidden with their offsets stored in childOffsets, so they
      // can be put back relative to their group's new location.
      chOO hiddenChildren = HideGroupContents(graph, childOffsets);
      // Counted after hiding, so hidden nodes take no cells.
      int numberOfNodes = graph.yAmf();
      // Both offset maps come from the graph and are handed back to it with Djb6 during cleanup.
      horizontalOffsets = graph.IjbT();
      verticalOffsets = graph.IjbT();
      nodeLayoutDescriptors = graph.ijb7(NODE_LAYOUT_DESCRIPTOR_DP_KEY);
      TlzK givenGrid = GetPartitionGrid(graph);
      // Without a stored grid a fresh one is used; only the FixedSize branch rejects that case.
      TlzK cells = givenGrid != null ? givenGrid : new TlzK();

      if (placement == TlUd.FromSketch) {
        AssignCellsFromSketch(graph, cells);
      } else if (placement == TlUd.FixedSize) {
        if (givenGrid == null) {
          throw new InvalidInputException("No PartitionGrid defined.");
        }
        // Example: a 2 x 3 grid has 6 cells, so 7 nodes throw here.
        if (cells.eYFs().Count * cells.DYFa().Count < numberOfNodes) {
          throw new InvalidInputException("Number of nodes is larger than the specified number of table cells.");
        }
      } else {
        // Auto-size: the column count comes from the ceiling of the square root of the node count,
        // and rows are removed while the grid still holds all nodes. Example: 10 nodes with 4
        // columns go from 4 rows to 3, because 3 * 4 = 12 >= 10 but 2 * 4 = 8 < 10. The result is
        // 12 cells.
        int colCount = gqw7.a(System.Math.Ceiling(System.Math.Sqrt((double)numberOfNodes)));
        int rowCount = colCount;
        // arrange the table to be almost quadratic
        while ((rowCount - 1) * colCount >= numberOfNodes) {
          rowCount--;
        }
        // The first row and column are read before clearing so that their settings can be copied
        // to every new row and column; if they are null, nothing is copied.
        zhHu firstRow = cells.ajSm(0);
        alzP firstColumn = cells.wYFn(0);
        cells.eYFs().Clear();
        cells.DYFa().Clear();
        while (cells.eYFs().Count < rowCount) {
          zhHu row = cells.JYFt();
          if (firstRow != null) {
            CopyRowSettings(row, firstRow);
          }
        }
        while (cells.DYFa().Count < colCount) {
          alzP column = cells.xYFL();
          if (firstColumn != null) {
            CopyColumnSettings(column, firstColumn);
          }
        }
      }

      // Order matters: both size calculations read nodeMatrix, and ArrangeCells needs the final
      // widths, heights and offsets.
      AssignNodesToRowsAndColumns(graph, cells);
      CalculateColumnWidths(graph, cells);
      CalculateRowHeights(graph, cells);
      ArrangeCells(graph, cells);

      // cleanup
      RestoreGroupContents(graph, hiddenChildren, childOffsets);
      // Uses the row and column positions written by ArrangeCells to compute the span bounds.
      ResetBounds(graph, hiddenGroups);
      VlAI.blAz(graph, true);
      // Removes the temporary map installed during sketch placement and re-registers the original
      // provider, if there was one.
      if (cellDescriptorsReplaced) {
        graph.Ijbk(TlzK.slza);
        if (originalCellDescriptors != null) {
          graph.ujeh(TlzK.slza, originalCellDescriptors);
        }
      }
      if (horizontalOffsets != null) {
        graph.Djb6(horizontalOffsets);
      }
      if (verticalOffsets != null) {
        graph.Djb6(verticalOffsets);
      }

      // free memory
      this.nodeMatrix = null;
      this.cellMatrix = null;
      this.nodeLayoutDescriptors = null;
      this.cellDescriptorsReplaced = false;
      this.originalCellDescriptors = null;
      this.horizontalOffsets = null;
      this.verticalOffsets = null;
    }

    /// <summary>
    /// Returns the budget left for optimization: maximumDuration minus the value elapsed since
    /// startTime, as measured by gqw7.d(). Example: limit 1000, startTime 5000, current 5300 gives
    /// 700. The result can be negative once the limit is exceeded.
    /// </summary>
    private long RemainingTime() {
      if (maximumDuration == long.MaxValue) {
        // no timeout
        return long.MaxValue;
      }
      return maximumDuration - gqw7.d() + startTime;
    }


    ////////////////////////////////////////////////////////////////////////
    //
    // Handling of group nodes
    //
    ////////////////////////////////////////////////////////////////////////
    private static void ResetBounds(LqyC graph, chOO hiddenNodes) {
      // Null means HideMultiCellGroupNodes did nothing, so there are no group bounds to reset.
      if (hiddenNodes != null) {
        Cqsf nodes = new Cqsf(hiddenNodes.TY6g());
        hiddenNodes.xY6i();

        IDataProvider layouts = graph.ijb7(TlzK.slza);
        gqJh ie = nodes.iqsw();
        while (ie.vj5N()) {
          rAp6 v = ie.qjnJ;
          // The descriptor of a hidden group lists every cell it spans; the node's bounds become
          // the union of those cells.
          ihHA seq = (ihHA)layouts.Get(v);
          double minx = double.MaxValue;
          double miny = double.MaxValue;
          double maxx = double.MinValue;
          double maxy = double.MinValue;
          // calculate the union of all cells the node spans
          foreach (ihHA.Cell cell in seq.MYFw) {
            alzP cCol = cell.EhHR;
            minx = System.Math.Min(minx, cCol.IYFi());
            maxx = System.Math.Max(maxx, cCol.IYFi() + cCol.wYFT());

            zhHu row = cell.Row;
            miny = System.Math.Min(miny, row.IYFi());
            maxy = System.Math.Max(maxy, row.IYFi() + row.aYTj());
          }
          // now replace the node bounds by the union bounds
          graph.Mjem(v, maxx - minx, maxy - miny);
          graph.Hje1(v, minx, miny);
          ie.fj57();
        }
      }
    }

    /// <summary>
    /// Returns null when klQi.LlQM(graph) is false, which makes ResetBounds skip. Otherwise it
    /// hides the nodes that pass it.vYUD and whose cell descriptor reports kYFS(). With no cell
    /// descriptor provider, an empty set is hidden.
    /// </summary>
    private static chOO HideMultiCellGroupNodes(LqyC graph) {
      if (klQi.LlQM(graph)) {
        chOO ids = new chOO(graph);
        Cqsf set = new Cqsf();
        IDataProvider cellDescriptors = graph.ijb7(TlzK.slza);
        if (cellDescriptors != null) {
          klQi it = new klQi(graph);
          gqJh ie = graph.Vjbm();
          while (ie.vj5N()) {
            rAp6 v = ie.qjnJ;
            ihHA cell = (ihHA)cellDescriptors.Get(v);
            if (it.vYUD(v) && cell != null && cell.kYFS()) {
              set.Add(v);
            }
            ie.fj57();
          }
          it.TjeK();
        }
        ids.xjbP(set);
        return ids;
      }
      return null;
    }

    /// <summary>
    /// Moves each hidden child to its group's current location plus the offset recorded by
    /// HideGroupContents. Example: group was at (100,100) and the child at (120,130), giving offset
    /// (20,30); if the group ends at (0,0), the child goes to (20,30). Children without an offset
    /// entry stay where they are.
    /// </summary>
    private static void RestoreGroupContents(LqyC graph, chOO hiddenNodes, NqCc nodeMap) {
      if (hiddenNodes != null && nodeMap != null) {
        Cqsf ids = new Cqsf(hiddenNodes.TY6g());
        hiddenNodes.xY6i();

        klQi it = new klQi(graph);
        gqJh ie = ids.iqsw();
        while (ie.vj5N()) {
          rAp6 v = ie.qjnJ;
          NodeOffset pp = (NodeOffset)nodeMap.Get(v);
          if (pp != null) {
            eAYX center = graph.yj2l(pp.Group);
            graph.Hje1(v, center.X + pp.Dx, center.Y + pp.Dy);
          }
          ie.fj57();
        }
        it.TjeK();
      }
    }

    /// <summary>
    /// Only nodes that pass it.vYUD and for which it.MYUt returns null are treated as groups here.
    /// The nodes from it.wYUa of each such group are recorded in map with their offset and
    /// collected for hiding. Returns null when klQi.LlQM(graph) is false.
    /// </summary>
    private static chOO HideGroupContents(LqyC graph, NqCc map) {
      if (klQi.LlQM(graph)) {
        Cqsf set = new Cqsf();
        klQi it = new klQi(graph);
        gqJh ie = graph.Vjbm();
        while (ie.vj5N()) {
          rAp6 v = ie.qjnJ;
          if (it.vYUD(v) && it.MYUt(v) == null) {
            // remember the position of each child relative to its top-level group
            eAYX groupPos = graph.yj2l(v);
            gqJh children = it.wYUa(v).iqsw();
            while (children.vj5N()) {
              rAp6 child = children.qjnJ;
              eAYX childPos = graph.yj2l(child);
              map.Set(child, new NodeOffset(childPos.X - groupPos.X, childPos.Y - groupPos.Y, v));
              set.Add(child);
              children.fj57();
            }
          }
          ie.fj57();
        }
        it.TjeK();
        chOO ids = new chOO(graph);
        ids.xjbP(set);
        return ids;
      }
      return null;
    }


    /// <summary>
    /// Offset of a hidden child from its group's location, plus the group itself, so the child can
    /// follow the group after layout.
    /// </summary>
    private sealed class NodeOffset {
      internal double Dx;
      internal double Dy;
      internal rAp6 Group;

      public NodeOffset(double dx, double dy, rAp6 group) {
        Dx = dx;
        Dy = dy;
        Group = group;
      }
    }


    ////////////////////////////////////////////////////////////////////////
    //
    // construction of the internal grid
    //
    ////////////////////////////////////////////////////////////////////////

    /// <summary>
    /// Assigns nodes to the rows/columns they shall be placed in.
    /// An internal matrix will be built prescribing which node shall be placed in each
    /// grid cell.
    /// </summary>
    /// <param name="graph"> the graph to arrange </param>
    /// <param name="cells"> the partition grid </param>
    private void AssignNodesToRowsAndColumns(LqyC graph, TlzK cells) {
      Cqsf ungivenNodes = new Cqsf();
      int numberOfRows = cells.eYFs().Count;
      int numberOfCols = cells.DYFa().Count;
      // In AutoSize mode any stored cell descriptors are ignored and every node is placed
      // sequentially or by optimization.
      bool ignoreGivenCells = placement == TlUd.AutoSize;
      IDataProvider cellDescriptors = graph.ijb7(TlzK.slza);

      int tableSize = numberOfCols * numberOfRows;
      // the cells that have a dedicated node assignment
      bool[] preplacedNodes = new bool[tableSize];
      nodeMatrix = new rAp6[tableSize];
      cellMatrix = new ihHA[tableSize];

      // Collects only the given assignments; it is passed to dA6V.a when optimizing.
      NqCc fixedCells = uhOT.chOk();
      gqJh ie = graph.Vjbm();
      while (ie.vj5N()) {
        rAp6 node = ie.qjnJ;
        bool placed = false;
        if (cellDescriptors != null && !ignoreGivenCells) {
          ihHA tableCellLayout = (ihHA)cellDescriptors.Get(node);
          if (tableCellLayout != null) {
            IEnumerable<ihHA.Cell> nodeCells = tableCellLayout.MYFw;
            // A node placed by this method may occupy only one cell; larger spans are handled by
            // hiding in ApplyLayout.
            if (nodeCells.Count() > 1) {
              throw new System.ArgumentException("Multi-cells are not allowed.");
            }
            ihHA.Cell cell = (ihHA.Cell)mqf8.b(nodeCells).Next();
            // Example: row 2, column 1 in a 4-column grid gives index 9.
            int index = GetInt(numberOfCols, cell.Row.jjg4(), cell.EhHR.jjg4());
            // Two nodes given the same cell are rejected instead of one overwriting the other.
            if (preplacedNodes[index]) {
              throw new System.ArgumentException("Multiple nodes mapped to same partition cell.");
            }
            preplacedNodes[index] = true;
            nodeMatrix[index] = node;
            cellMatrix[index] = tableCellLayout;
            fixedCells.Set(node, tableCellLayout);
            placed = true;
          }
        }
        if (!placed) {
          // arrange the nodes in order of their appearance first
          ungivenNodes.Add(node);
        }
        ie.fj57();
      }

      // Sort ungiven nodes
      if (!ungivenNodes.kqOp() && nodeComparer != null) {
        ungivenNodes.iqOg(nodeComparer);
      }

      // Optimization path: dA6V.a receives the given cells, grid size and remaining time and fills
      // rowIndices and colIndices. The loop then reads a row and column for every node, preplaced
      // ones included, and writes both matrices from them.
      if (nodeComparer == null && optimizeAssignment && ungivenNodes.Count > 0) {
        NqCc rowIndices = graph.IjbT();
        NqCc colIndices = graph.IjbT();
        dA6V.a(graph, fixedCells, numberOfRows, numberOfCols, rowIndices, colIndices, RemainingTime());
        gqJh nodes = graph.Vjbm();
        while (nodes.vj5N()) {
          rAp6 node = nodes.qjnJ;
          int row = rowIndices.GetInt(node);
          int col = colIndices.GetInt(node);
          ihHA tableCellLayout = cells.WYFD(row, col);
          // The chosen cell is written back only when the provider accepts writes; the matrices
          // are filled either way.
          if (cellDescriptors is IDataAcceptor map) {
            map.Set(node, tableCellLayout);
          }
          int index = GetInt(numberOfCols, row, col);
          nodeMatrix[index] = node;
          cellMatrix[index] = tableCellLayout;
          nodes.fj57();
        }
        graph.Djb6(rowIndices);
        graph.Djb6(colIndices);
        // Cells that received no node still need a cell object, because ArrangeCells reads the
        // column and row of every entry.
        for (int i = 0; i < cellMatrix.Length; i++) {
          if (cellMatrix[i] == null) {
            int[] gridPoint = GetGridPointFromInt(i, numberOfCols);
            cellMatrix[i] = cells.WYFD(gridPoint[0], gridPoint[1]);
          }
        }
        // Skips the sequential fill below, since the optimizer has already placed every node.
        return;
      }

      // Sequential fill in row-major order over free indices. Example: in a 2 x 2 grid with index
      // 1 preplaced, ungiven nodes A and B go to indices 0 and 2, and index 3 gets only a cell.
      int currentMatrixPosition = NextNonPreplacedNode(preplacedNodes, 0);
      while (!ungivenNodes.kqOp()) {
        // There are more ungiven nodes than free cells.
        if (currentMatrixPosition < 0) {
          throw new System.InvalidOperationException("No free cells left for non-fixed nodes");
        }
        rAp6 n2 = ungivenNodes.GqsS();
        int[] gridGetY = GetGridPointFromInt(currentMatrixPosition, numberOfCols);
        ihHA tableCellLayout = cells.WYFD(gridGetY[0], gridGetY[1]);
        if (cellDescriptors is IDataAcceptor map) {
          map.Set(n2, tableCellLayout);
        }
        cellMatrix[currentMatrixPosition] = tableCellLayout;
        nodeMatrix[currentMatrixPosition] = n2;
        currentMatrixPosition = NextNonPreplacedNode(preplacedNodes, currentMatrixPosition + 1);
      }
      // create cell objects for all remaining empty grid entries
      while (currentMatrixPosition >= 0) {
        int[] gridGetY = GetGridPointFromInt(currentMatrixPosition, numberOfCols);
        cellMatrix[currentMatrixPosition] = cells.WYFD(gridGetY[0], gridGetY[1]);
        currentMatrixPosition = NextNonPreplacedNode(preplacedNodes, currentMatrixPosition + 1);
      }
    }

    /// <summary>
    /// Returns the first index at or after the start that is not preplaced, or -1 if there is none.
    /// Example: for [true, true, false], start 0 gives 2 and start 3 gives -1.
    /// </summary>
    private static int NextNonPreplacedNode(bool[] preplacedNodes, int currentMatrixPosition) {
      int matrixPos = currentMatrixPosition;
      while (matrixPos < preplacedNodes.Length && preplacedNodes[matrixPos]) {
        matrixPos++;
      }
      if (matrixPos >= preplacedNodes.Length) {
        return -1;
      }
      return matrixPos;
    }

    private void CalculateRowHeights(LqyC graph, TlzK cells) {
      qqOh rows = cells.eYFs();
      int numberOfCols = cells.DYFa().Count;
      IIterator rowIterator = rows.b();
      while (rowIterator.HasNext()) {
        zhHu row = (zhHu)rowIterator.Next();
        // Index of column 0 in this row; the row's entries are contiguous from here.
        int rowStart = GetInt(numberOfCols, row.jjg4(), 0);

        // --- first pass: find out maximum node height -----------------------------------
        double maxRowNodeHeight = row.JYTH();
        bool empty = true;
        for (int col = 0, colIt = rowStart; col < numberOfCols; col++, colIt++) {
          rAp6 v = nodeMatrix[colIt];
          if (v != null) {
            maxRowNodeHeight = System.Math.Max(maxRowNodeHeight, graph.Cjap(v));
            empty = false;
          }
        }

        double topSpace = 0d;
        double bottomSpace = 0d;
        if (!empty) {
          // --- second pass: find out the space needed above and below the nodes
          for (int col = 0, colIt = rowStart; col < numberOfCols; col++, colIt++) {
            rAp6 v = nodeMatrix[colIt];
            if (v == null) {
              continue;
            }
            eAYX layout = graph.yj2l(v);
            double labelTop = 0d;
            double labelBottom = 0d;
            if (useNodeLabels) {
              vAxE bounds = GetBoundsWithLabels(graph, v);
              if (bounds.Y < layout.Y) {
                labelTop = layout.Y - bounds.Y;
              }
              if (bounds.Y + bounds.Height > layout.Y + layout.Vj2V) {
                labelBottom = bounds.Y + bounds.Height - (layout.Y + layout.Vj2V);
              }
            }
            Wlql outsets = Wlql.xlqR(graph, v);
            double top = System.Math.Max(outsets.ilqY, labelTop);
            double bottom = System.Math.Max(outsets.Mlq3, labelBottom);
            double proportion = GetNodeLayoutDescriptor(v).BjZK;
            // A node shorter than the tallest one sits (maxHeight - height) * proportion below the
            // band's top, and that slack absorbs part of its top outset or label. Example: tallest
            // 40, node 20, proportion 0.5 gives 10 slack above; a label 15 above with HYTq() 0
            // needs topSpace 5. Starting at 0 keeps the space from going negative.
            topSpace = System.Math.Max(topSpace, top + row.HYTq() - (maxRowNodeHeight - layout.Vj2V) * proportion);
            // Same reasoning for the bottom, using the remaining share (1 - proportion) of the
            // slack.
            bottomSpace = System.Math.Max(bottomSpace, bottom + row.jYTR() - (maxRowNodeHeight - layout.Vj2V) * (1d - proportion));
          }

          // --- third pass: remember the vertical offset of each node within its row
          for (int col = 0, colIt = rowStart; col < numberOfCols; col++, colIt++) {
            rAp6 v = nodeMatrix[colIt];
            if (v != null) {
              double proportion = GetNodeLayoutDescriptor(v).BjZK;
              // Continuing the example: offset 5 + (40 - 20) * 0.5 = 15 from the top of the row.
              verticalOffsets.SetDouble(v, topSpace + (maxRowNodeHeight - graph.Cjap(v)) * proportion);
            }
          }
        }
        // Total height is the tallest node plus the largest extra space needed above and below.
        row.SYTY(maxRowNodeHeight + topSpace + bottomSpace);
      }
    }

    private void CalculateColumnWidths(LqyC graph, TlzK cells) {
      qqOh columns = cells.DYFa();
      int numberOfCols = columns.Count;
      int numberOfRows = cells.eYFs().Count;
      IIterator colIterator = columns.b();
      while (colIterator.HasNext()) {
        alzP column = (alzP)colIterator.Next();
        // Equals the column's own index; stepping by numberOfCols moves down one row. Example:
        // with 3 columns, column 1 reads indices 1, 4 and 7.
        int columnIndex = GetInt(numberOfCols, 0, column.jjg4());

        // --- first pass: find out maximum node width -----------------------------------
        double maxColNodeWidth = column.IYFu();
        bool empty = true;
        for (int row = 0, rowIt = columnIndex; row < numberOfRows; row++, rowIt += numberOfCols) {
          rAp6 v = nodeMatrix[rowIt];
          if (v != null) {
            maxColNodeWidth = System.Math.Max(maxColNodeWidth, graph.rjam(v));
            empty = false;
          }
        }

        double leftSpace = 0d;
        double rightSpace = 0d;
        if (!empty) {
          // --- second pass: find out the space needed left and right of the nodes
          for (int row = 0, rowIt = columnIndex; row < numberOfRows; row++, rowIt += numberOfCols) {
            rAp6 v = nodeMatrix[rowIt];
            if (v == null) {
              continue;
            }
            eAYX layout = graph.yj2l(v);
            double labelLeft = 0d;
            double labelRight = 0d;
            if (useNodeLabels) {
              vAxE bounds = GetBoundsWithLabels(graph, v);
              if (bounds.X < layout.X) {
                labelLeft = layout.X - bounds.X;
              }
              if (bounds.X + bounds.Width > layout.X + layout.Aj2A) {
                labelRight = bounds.X + bounds.Width - (layout.X + layout.Aj2A);
              }
            }
            Wlql outsets = Wlql.xlqR(graph, v);
            double left = System.Math.Max(outsets.plqu, labelLeft);
            double right = System.Math.Max(outsets.ilqO, labelRight);
            double proportion = GetNodeLayoutDescriptor(v).HjQQ;
            // Mirrors the row calculation: a narrower node's horizontal slack (maxWidth - width) *
            // proportion absorbs part of its left outset or label overhang.
            leftSpace = System.Math.Max(leftSpace, left + column.sYF1() - (maxColNodeWidth - layout.Aj2A) * proportion);
            rightSpace = System.Math.Max(rightSpace, right + column.IYF9() - (maxColNodeWidth - layout.Aj2A) * (1d - proportion));
          }

          // --- third pass: remember the horizontal offset of each node within its column
          for (int row = 0, rowIt = columnIndex; row < numberOfRows; row++, rowIt += numberOfCols) {
            rAp6 v = nodeMatrix[rowIt];
            if (v != null) {
              double proportion = GetNodeLayoutDescriptor(v).HjQQ;
              // Offset from the column's left edge: leftSpace plus the share of the slack given by
              // the node's horizontal proportion.
              horizontalOffsets.SetDouble(v, leftSpace + (maxColNodeWidth - graph.rjam(v)) * proportion);
            }
          }
        }
        // make sure the column is wide enough to fit all nodes in it
        column.aYF0(maxColNodeWidth + leftSpace + rightSpace);
      }
    }

    /// <summary>
    /// Derives the grid from current coordinates and writes a cell for each node into the cell
    /// descriptor provider. Because FromSketch does not ignore given cells,
    /// AssignNodesToRowsAndColumns then treats these as given cells.
    /// </summary>
    private void AssignCellsFromSketch(LqyC graph, TlzK cells) {
      NqCc rowIndices = uhOT.chOk();
      NqCc colIndices = uhOT.chOk();
      int maxRowSize = 0;
      int maxColSize = 0;
      rAp6[] nodes = graph.DAmL();
      Bqwq cellContents = new Bqwq();

      // group the nodes into rows of vertically overlapping nodes
      Mqfm.a(nodes, new VerticalComparer(graph));
      Lqf3 rows = new Lqf3();
      Lqf3 currentRow = new Lqf3();
      rows.Add(currentRow);
      eAYX topLayout = graph.yj2l(nodes[0]);
      double rowBottom = topLayout.Y + topLayout.Vj2V;
      currentRow.Add(nodes[0]);
      for (int i = 1; i < nodes.Length; i++) {
        rAp6 v = nodes[i];
        eAYX layout = graph.yj2l(v);
        double bottom = layout.Y + layout.Vj2V;
        if (layout.Y >= rowBottom) {
          currentRow = new Lqf3();
          rows.Add(currentRow);
          rowBottom = bottom;
        } else if (bottom > rowBottom) {
          rowBottom = bottom;
        }
        currentRow.Add(v);
        rowIndices.SetInt(v, rows.Count - 1);
        maxRowSize = System.Math.Max(maxRowSize, currentRow.Count);
      }

      // group the nodes into columns of horizontally overlapping nodes
      Mqfm.a(nodes, new HorizontalComparer(graph));
      Lqf3 columns = new Lqf3();
      Lqf3 currentColumn = new Lqf3();
      columns.Add(currentColumn);
      eAYX leftLayout = graph.yj2l(nodes[0]);
      double columnRight = leftLayout.X + leftLayout.Aj2A;
      currentColumn.Add(nodes[0]);
      for (int i = 1; i < nodes.Length; i++) {
        rAp6 v = nodes[i];
        eAYX layout = graph.yj2l(v);
        double right = layout.X + layout.Aj2A;
        if (layout.X >= columnRight) {
          currentColumn = new Lqf3();
          columns.Add(currentColumn);
          columnRight = right;
        } else if (right > columnRight) {
          columnRight = right;
        }
        currentColumn.Add(v);
        colIndices.SetInt(v, columns.Count - 1);
        maxColSize = System.Math.Max(maxColSize, currentColumn.Count);
      }

      int rowCount = rows.Count;
      int colCount = columns.Count;
      bool unique = true;
      gqJh ie = graph.Vjbm();
      while (ie.vj5N()) {
        rAp6 v = ie.qjnJ;
        // Row-major index using the number of sketch columns; the first collision means the sketch
        // does not give one node per cell.
        int index = GetInt(columns.Count, rowIndices.GetInt(v), colIndices.GetInt(v));
        if (cellContents.ContainsKey(index)) {
          unique = false;
          break;
        }
        cellContents[index] = v;
        ie.fj57();
      }

      // On collision, one axis of the sketch is kept and nodes are listed along it. The axis whose
      // group count is closer to its largest group size is flattened. Example: 3 rows with at most
      // 3 nodes each, and 2 columns with at most 4 nodes each, give differences 0 and 2, so the
      // rows are kept and filled left to right.
      if (!unique) {
        // several nodes share a cell, so distribute the nodes along the rows or the columns
        cellContents = new Bqwq();
        int rowDifference = System.Math.Abs(rows.Count - maxRowSize);
        int colDifference = System.Math.Abs(columns.Count - maxColSize);
        rowCount = 0;
        colCount = 0;
        if (rowDifference >= colDifference) {
          // Each sketch column becomes a grid column, with its nodes stacked top to bottom by Y.
          int col = 0;
          IIterator colIterator = columns.ri();
          while (colIterator.HasNext()) {
            Lqf3 columnNodes = (Lqf3)colIterator.Next();
            Eqfc.a(columnNodes, new VerticalComparer(graph));
            int row = 0;
            IIterator nodeIterator = columnNodes.ri();
            while (nodeIterator.HasNext()) {
              rAp6 v = (rAp6)nodeIterator.Next();
              cellContents[GetInt(columns.Count, row, col)] = v;
              rowCount = System.Math.Max(row + 1, rowCount);
              colCount = System.Math.Max(col + 1, colCount);
              row++;
            }
            col++;
          }
        } else {
          // Each sketch row becomes a grid row, with its nodes laid out left to right by X.
          int row = 0;
          IIterator rowIterator = rows.ri();
          while (rowIterator.HasNext()) {
            Lqf3 rowNodes = (Lqf3)rowIterator.Next();
            Eqfc.a(rowNodes, new HorizontalComparer(graph));
            int col = 0;
            IIterator nodeIterator = rowNodes.ri();
            while (nodeIterator.HasNext()) {
              rAp6 v = (rAp6)nodeIterator.Next();
              cellContents[GetInt(maxRowSize, row, col)] = v;
              rowCount = System.Math.Max(row + 1, rowCount);
              colCount = System.Math.Max(col + 1, colCount);
              col++;
            }
            row++;
          }
        }
      }

      // rebuild the grid with the determined number of rows and columns
      zhHu firstRow = cells.ajSm(0);
      alzP firstColumn = cells.wYFn(0);
      cells.eYFs().Clear();
      cells.DYFa().Clear();
      for (int i = 0; i < rowCount; i++) {
        zhHu newRow = cells.JYFt();
        if (firstRow != null) {
          CopyRowSettings(newRow, firstRow);
        }
      }
      for (int i = 0; i < colCount; i++) {
        alzP newColumn = cells.xYFL();
        if (firstColumn != null) {
          CopyColumnSettings(newColumn, firstColumn);
        }
      }

      IDataProvider cellDescriptors = graph.ijb7(TlzK.slza);
      // A read-only or missing provider is swapped for a writable map; ApplyLayout restores the
      // original afterwards.
      if (!(cellDescriptors is IDataAcceptor)) {
        graph.ujeh(TlzK.slza, uhOT.chOk());
        originalCellDescriptors = cellDescriptors;
        cellDescriptorsReplaced = true;
      }
      IDataAcceptor cellMap = (IDataAcceptor)graph.ijb7(TlzK.slza);
      // Indices are decoded with colCount, which matches the width used when cellContents was
      // filled.
      for (int i = 0; i < rowCount * colCount; i++) {
        rAp6 v = (rAp6)cellContents[i];
        if (v != null) {
          int[] gridPoint = GetGridPointFromInt(i, colCount);
          cellMap.Set(v, cells.WYFD(gridPoint[0], gridPoint[1]));
        }
      }
    }

    /// <summary>
    /// Gives a rebuilt column the same seven settings as the template column.
    /// </summary>
    private static void CopyColumnSettings(alzP target, alzP source) {
      target.vYF3(source.IYFu());
      target.LYFU(source.IYF9());
      target.KYFm(source.sYF1());
      target.WYFB(source.MYFv());
      target.CYF2(source.XYFe());
      target.kYFk(source.iYF7());
      target.OY9o(source.vY95());
    }

    /// <summary>
    /// Gives a rebuilt row the same seven settings as the template row.
    /// </summary>
    private static void CopyRowSettings(zhHu target, zhHu source) {
      target.RYTA(source.JYTH());
      target.vYTG(source.jYTR());
      target.dYTl(source.HYTq());
      target.uYTO(source.HYT3());
      target.CYF2(source.XYFe());
      target.kYFk(source.iYF7());
      target.OY9o(source.vY95());
    }

    /// <summary>
    /// Assigns the positions of rows and columns and moves all nodes into their grid cells.
    /// </summary>
    /// <param name="graph"> the graph to be laid out </param>
    /// <param name="cells"> the partition grid </param>
    private void ArrangeCells(LqyC graph, TlzK cells) {
      // Walks the matrix in row-major order, adding up column widths along a row; after the last
      // column it positions the row, moves down by its height and resets x. Example: widths 50 and
      // 80 and row height 30 put index 1 at x=50 and index 2 at (0, 30). Every row sets each
      // column's position again to the same value.
      int numberOfCols = cells.DYFa().Count;
      double xCoord = 0d;
      double yCoord = 0d;
      for (int i = 0; i < cellMatrix.Length; i++) {
        ihHA cell = cellMatrix[i];
        rAp6 node = nodeMatrix[i];
        if (node != null) {
          // Node location is the cell's origin plus the offsets computed during sizing.
          graph.Hje1(node, xCoord + horizontalOffsets.GetDouble(node), yCoord + verticalOffsets.GetDouble(node));
        }
        alzP col = cell.gYF4;
        col.LYFM(xCoord);
        xCoord += col.wYFT();
        if (col.jjg4() == numberOfCols - 1) {
          zhHu row = cell.Bj5G;
          row.LYFM(yCoord);
          yCoord += row.aYTj();
          xCoord = 0d;
        }
      }
    }

    /// <summary>
    /// Uses the per-node descriptor when one is stored, otherwise the default descriptor.
    /// </summary>
    private NodeLayoutDescriptor GetNodeLayoutDescriptor(rAp6 node) {
      if (nodeLayoutDescriptors != null && nodeLayoutDescriptors.Get(node) != null) {
        return (NodeLayoutDescriptor)nodeLayoutDescriptors.Get(node);
      }
      return descriptor;
    }

    /// <summary>
    /// The grid is stored in the Mlzs provider with the graph itself as key; returns null if there
    /// is no provider or no entry.
    /// </summary>
    private static TlzK GetPartitionGrid(LqyC graph) {
      TlzK grid = null;
      IDataProvider provider = graph.ijb7(TlzK.Mlzs);
      if (provider != null) {
        grid = (TlzK)provider.Get(graph);
      }
      return grid;
    }

    /// <summary>
    /// Union of the node's box and every label box; each label box comes from its model's HjEM
    /// using the label size and the node layout. Row and column sizing use it to measure how far
    /// labels stick out beyond the node.
    /// </summary>
    private static vAxE GetBoundsWithLabels(LqyC graph, rAp6 node) {
      eAYX layout = graph.yj2l(node);
      double minX = layout.X;
      double maxX = layout.X + layout.Aj2A;
      double minY = layout.Y;
      double maxY = layout.Y + layout.Vj2V;
      gAYd[] labels = graph.Ej2R(node);
      for (int i = 0; i < labels.Length; i++) {
        gAYd label = labels[i];
        uq4l model = label.hjez;
        Bhm5 size = label.CjeS.lj5o;
        vAxE bounds = model.HjEM(size, layout, label.djeQ).Oje4;
        minX = System.Math.Min(minX, bounds.X);
        maxX = System.Math.Max(maxX, bounds.X + bounds.Width);
        minY = System.Math.Min(minY, bounds.Y);
        maxY = System.Math.Max(maxY, bounds.Y + bounds.Height);
      }
      return new vAxE(minX, minY, maxX - minX, maxY - minY);
    }

    /// <summary>
    /// Row-major index; example: width 4, row 2, column 1 gives 9.
    /// </summary>
    private static int GetInt(int width, int row, int col) {
      return row * width + col;
    }

    /// <summary>
    /// Inverse of GetInt, returned as {row, column}; example: index 9 with width 4 gives {2, 1}.
    /// </summary>
    private static int[] GetGridPointFromInt(int index, int width) {
      int row = index / width;
      return new int[] { row, index - row * width };
    }


    ////////////////////////////////////////////////////////////////////////
    //
    // helper classes
    //
    ////////////////////////////////////////////////////////////////////////

    private class VerticalComparer : IComparer<object> {

      private readonly LqyC graph;

      internal VerticalComparer(LqyC graph) {
        this.graph = graph;
      }

      /// <summary>
      /// Orders nodes by the Y of their layouts; sketch placement uses it to build rows and to
      /// stack each column's nodes top to bottom.
      /// </summary>
      public virtual int Compare(object node, object node2) {
        eAYX pos1 = graph.yj2l((rAp6)node);
        eAYX pos2 = graph.yj2l((rAp6)node2);

        return aA0I.uA6H(pos1.Y, pos2.Y);
      }
    }

    private class HorizontalComparer : IComparer<object> {

      private readonly LqyC graph;

      internal HorizontalComparer(LqyC graph) {
        this.graph = graph;
      }

      /// <summary>
      /// Orders nodes by the X of their layouts; sketch placement uses it to build columns and to
      /// order each row's nodes left to right.
      /// </summary>
      public virtual int Compare(object node, object node2) {
        eAYX pos1 = graph.yj2l((rAp6)node);
        eAYX pos2 = graph.yj2l((rAp6)node2);

        return aA0I.uA6H(pos1.X, pos2.X);
      }
    }
  }
}
