/*
 * Lays out a table of rows and columns by handing separator lines and cells to an XV51 solver,
 * then turning the solved bounds into row and column extents. A subclass supplies the cells and
 * lines through ajW5, YjWo and KjWW. i() must run first, because it fills cellGrid and the
 * wVKj/pVKY arrays that every later step indexes. a(bool) then runs one solver pass, and sj2T
 * reads the bounds back and writes a start and size into each row and column object.
 */
using System;


namespace qAP9
{
  internal abstract class OVKq
  {
    public abstract qVKm YjWo(int index);
    public abstract qVKm KjWW(int index);
    public abstract bVKB ajW5(int row, int column);
    /// <summary>
    /// Only allocates storage: the grid holds nulls until i() runs, and rowCount and columnCount
    /// are fixed to the lengths of the arrays given here.
    /// </summary>
    internal OVKq(zhHu[] rowData, alzP[] columnData)
    {
      cells = new lqaY();
      lines = new lqaY();
      YVKO = new lqaY();
      rows = rowData;
      columns = columnData;
      rowCount = rowData.Length;
      columnCount = columnData.Length;
      cellGrid = new bVKB[rowCount][];
      for (int i = 0; i < cellGrid.Length; ++i)
      {
        cellGrid[i] = new bVKB[columnCount];
      }
    }
    protected virtual int g()
    {
      return rowCount;
    }
    internal virtual int BjeZ()
    {
      return columnCount;
    }
    internal virtual bVKB a(int row, int column)
    {
      return cellGrid[row][column];
    }
    public virtual void a(XV51.AV5S settings)
    {
      solverSettings = settings;
    }
    /// <summary>
    /// Builds one solver pass. The item list always holds every line and every YVKO entry. Cells,
    /// and their margin constraints, join only when includeCells is true, and cells whose i0() is
    /// true are left out of both. When the combined list reports d(), no solver is built and
    /// nothing moves. The stored solverSettings are applied before any constraint is added.
    /// </summary>
    internal virtual void a(bool includeCells)
    {
      lqaY items = new lqaY();
      items.a(lines);
      items.a(YVKO);
      if (includeCells)
      {
        AddNonEmpty(items, cells);
      }
      if (!items.d())
      {
        XV51 solver = new XV51(items);
        solver.a(solverSettings);
        AddLineSpacingConstraints(solver);
        if (includeCells)
        {
          AddCellConstraints(solver);
        }
        solver.f();
      }
    }
    private void AddNonEmpty(lqaY target, lqaY source)
    {
      for (int i = 0; i < source.a(); ++i)
      {
        bVKB obj = (bVKB)source.b(i);
        if (!obj.i0())
        {
          target.a(obj);
        }
      }
    }
    /// <summary>
    /// There is one more line than rows or columns, so line i leads row i and line i+1 trails it;
    /// with 3 rows, wVKj gets indices 0..3.
    /// </summary>
    internal virtual void i()
    {
      for (int i = 0; i < rowCount; ++i)
      {
        for (int j = 0; j < columnCount; ++j)
        {
          cellGrid[i][j] = ajW5(i, j);
          cells.a(cellGrid[i][j]);
        }
      }
      wVKj = new qVKm[rowCount + 1];
      pVKY = new qVKm[columnCount + 1];
      for (int i = 0; i < rowCount + 1; ++i)
      {
        wVKj[i] = YjWo(i);
        lines.a(wVKj[i]);
      }
      for (int i = 0; i < columnCount + 1; ++i)
      {
        pVKY[i] = KjWW(i);
        lines.a(pVKY[i]);
      }
    }
    private lqaY ListOf(oVK7 item)
    {
      lqaY xt1 = new lqaY();
      xt1.a(item);
      return xt1;
    }
    /// <summary>
    /// SVK9, when set, goes on the leading side of the line and zVKU on the trailing side, with a
    /// gap of 0. A null neighbour leaves that side without a constraint.
    /// </summary>
    private void AddLineConstraints(XV51 solver, qVKm line, sbyte direction)
    {
      if (line.SVK9 != null)
      {
        solver.a(ListOf(line.SVK9), ListOf(line), direction, 0.0);
      }
      if (line.zVKU != null)
      {
        solver.a(ListOf(line), ListOf(line.zVKU), direction, 0.0);
      }
    }
    /// <summary>
    /// Chains consecutive row lines on axis 1, using the row's JYTH() as the separation value, and
    /// consecutive column lines on axis 0 using IYFu().
    /// </summary>
    private void AddLineSpacingConstraints(XV51 solver)
    {
      for (int i = 0; i < rowCount; ++i)
      {
        qVKm gate = wVKj[i];
        solver.a(ListOf(wVKj[i]), ListOf(wVKj[i + 1]), 1, rows[i].JYTH());
        AddLineConstraints(solver, gate, 1);
      }
      for (int i = 0; i < columnCount; ++i)
      {
        qVKm port = pVKY[i];
        solver.a(ListOf(pVKY[i]), ListOf(pVKY[i + 1]), 0, columns[i].IYFu());
        AddLineConstraints(solver, port, 0);
      }
    }
    /// <summary>
    /// For each row with at least one non-empty cell, those cells form one group placed after the
    /// row's leading line with the HYTq() margin and before its trailing line with jYTR(). Columns
    /// do the same on axis 0 with sYF1() and IYF9(). A row or column whose cells are all empty gets
    /// no such constraint.
    /// </summary>
    private void AddCellConstraints(XV51 solver)
    {
      for (int i = 0; i < rowCount; ++i)
      {
        lqaY before = ListOf(wVKj[i]);
        lqaY after = ListOf(wVKj[i + 1]);
        lqaY rowCells = new lqaY();
        for (int j = 0; j < columnCount; ++j)
        {
          bVKB cell = cellGrid[i][j];
          if (!cell.i0())
          {
            rowCells.a(cell);
          }
        }
        if (!rowCells.d())
        {
          zhHu row = rows[i];
          solver.a(before, rowCells, 1, row.HYTq());
          solver.a(rowCells, after, 1, row.jYTR());
        }
      }
      for (int i = 0; i < columnCount; ++i)
      {
        lqaY before = ListOf(pVKY[i]);
        lqaY after = ListOf(pVKY[i + 1]);
        lqaY columnCells = new lqaY();
        for (int j = 0; j < rowCount; ++j)
        {
          bVKB cell = cellGrid[j][i];
          if (!cell.i0())
          {
            columnCells.a(cell);
          }
        }
        if (!columnCells.d())
        {
          alzP column = columns[i];
          solver.a(before, columnCells, 0, column.sYF1());
          solver.a(columnCells, after, 0, column.IYF9());
        }
      }
    }
    /// <summary>
    /// The four scans return the count rather than -1 when nothing is found, which the arrange
    /// methods treat as the all-empty case.
    /// </summary>
    private int FirstNonEmptyRow()
    {
      for (int i = 0; i < rowCount; ++i)
      {
        for (int j = 0; j < columnCount; ++j)
        {
          if (!cellGrid[i][j].i0())
          {
            return i;
          }
        }
      }
      return rowCount;
    }
    private int LastNonEmptyRow()
    {
      for (int i = rowCount - 1; i >= 0; i--)
      {
        for (int j = 0; j < columnCount; ++j)
        {
          if (!cellGrid[i][j].i0())
          {
            return i;
          }
        }
      }
      return rowCount;
    }
    private int FirstNonEmptyColumn()
    {
      for (int i = 0; i < columnCount; ++i)
      {
        for (int j = 0; j < rowCount; ++j)
        {
          if (!cellGrid[j][i].i0())
          {
            return i;
          }
        }
      }
      return columnCount;
    }
    private int LastNonEmptyColumn()
    {
      for (int i = columnCount - 1; i >= 0; i--)
      {
        for (int j = 0; j < rowCount; ++j)
        {
          if (!cellGrid[j][i].i0())
          {
            return i;
          }
        }
      }
      return columnCount;
    }
    /// <summary>
    /// Rows from the first to the last non-empty one take their inner edges from the centres of the
    /// separator lines. Rows outside that range are stacked outward with size max(JYTH, HYTq+jYTR).
    /// When every row is empty, all rows are stacked from 0.
    /// </summary>
    private void ArrangeRows()
    {
      int first = FirstNonEmptyRow();
      int last = LastNonEmptyRow();
      double lastEnd = 0.0;
      for (int j = first; j <= last && j < rowCount; ++j)
      {
        zhHu row = rows[j];
        double start = double.MaxValue;
        double end = double.MinValue;
        // Outer rows measure their cells. For example, cells spanning Y 10..30 with HYTq 2 and
        // jYTR 3 give 8..33. With JYTH 30 that span of 25 is too short, so a first row grows up to
        // start 3, while a last row would grow down to end 38. A lone non-empty row counts as
        // first.
        if (j == first || j == last)
        {
          for (int k = 0; k < columnCount; ++k)
          {
            vAxE bounds = cellGrid[j][k].Hj2B();
            start = Math.Min(bounds.Y - row.HYTq(), start);
            end = Math.Max(bounds.Y + bounds.Height + row.jYTR(), end);
          }
          if (end - start < row.JYTH())
          {
            if (j == first)
            {
              start = end - row.JYTH();
            }
            else
            {
              end = start + row.JYTH();
            }
          }
        }
        // The line is found through the row's jjg4() index, not j. Size stays at least JYTH by
        // moving the opposite edge outward.
        if (j > first)
        {
          vAxE gate = wVKj[row.jjg4()].Hj2B();
          start = gate.cAx7 + gate.rhmJ / 2.0;
          end = Math.Max(end, start + row.JYTH());
        }
        if (j < last)
        {
          vAxE gate = wVKj[row.jjg4() + 1].Hj2B();
          end = gate.cAx7 + gate.rhmJ / 2.0;
          start = Math.Min(start, end - row.JYTH());
        }
        row.LYFM(start);
        row.SYTY(end - start);
        lastEnd = end;
      }
      // Empty leading rows are laid end to end backwards from the first non-empty row's IYFi().
      if (first < rowCount)
      {
        double position = rows[first].IYFi();
        for (int j = first - 1; j >= 0; j--)
        {
          zhHu row = rows[j];
          double size = Math.Max(row.JYTH(), row.HYTq() + row.jYTR());
          double start = position - size;
          row.LYFM(start);
          row.SYTY(size);
          position = start;
        }
      }
      else
      {
        double position = 0.0;
        for (int j = 0; j < rowCount; ++j)
        {
          zhHu row = rows[j];
          double size = Math.Max(row.JYTH(), row.HYTq() + row.jYTR());
          row.LYFM(position);
          row.SYTY(size);
          position += size;
        }
      }
      // Empty trailing rows continue from lastEnd, the end written for the last non-empty row.
      if (last < rowCount)
      {
        double position = lastEnd;
        for (int j = last + 1; j < rowCount; ++j)
        {
          zhHu row = rows[j];
          double size = Math.Max(row.JYTH(), row.HYTq() + row.jYTR());
          double start = position;
          row.LYFM(start);
          row.SYTY(size);
          position = start + size;
        }
      }
    }
    /// <summary>
    /// Same steps as ArrangeRows on the other axis, using X and Width of the cell bounds, sYF1/IYF9
    /// as margins, IYFu as the size floor, and BAxN + EhmX/2 as the line centres.
    /// </summary>
    private void ArrangeColumns()
    {
      int first = FirstNonEmptyColumn();
      int last = LastNonEmptyColumn();
      double lastEnd = 0.0;
      for (int k = first; k <= last && k < columnCount; ++k)
      {
        alzP column = columns[k];
        double start = double.MaxValue;
        double end = double.MinValue;
        if (k == first || k == last)
        {
          for (int i = 0; i < rowCount; ++i)
          {
            vAxE bounds = cellGrid[i][k].Hj2B();
            start = Math.Min(bounds.X - column.sYF1(), start);
            end = Math.Max(bounds.X + bounds.Width + column.IYF9(), end);
          }
          if (end - start < column.IYFu())
          {
            if (k == first)
            {
              start = end - column.IYFu();
            }
            else
            {
              end = start + column.IYFu();
            }
          }
        }
        if (k > first)
        {
          vAxE port = pVKY[column.jjg4()].Hj2B();
          start = port.BAxN + port.EhmX / 2.0;
          end = Math.Max(end, start + column.IYFu());
        }
        if (k < last)
        {
          vAxE port = pVKY[column.jjg4() + 1].Hj2B();
          end = port.BAxN + port.EhmX / 2.0;
          start = Math.Min(start, end - column.IYFu());
        }
        column.LYFM(start);
        column.aYF0(end - start);
        lastEnd = end;
      }
      if (first < columnCount)
      {
        double position = columns[first].IYFi();
        for (int k = first - 1; k >= 0; k--)
        {
          alzP column = columns[k];
          double size = Math.Max(column.IYFu(), column.sYF1() + column.IYF9());
          double start = position - size;
          column.LYFM(start);
          column.aYF0(size);
          position = start;
        }
      }
      else
      {
        double position = 0.0;
        for (int k = 0; k < columnCount; ++k)
        {
          alzP column = columns[k];
          double size = Math.Max(column.IYFu(), column.sYF1() + column.IYF9());
          column.LYFM(position);
          column.aYF0(size);
          position += size;
        }
      }
      if (last < columnCount)
      {
        double position = lastEnd;
        for (int k = last + 1; k < columnCount; ++k)
        {
          alzP column = columns[k];
          double size = Math.Max(column.IYFu(), column.sYF1() + column.IYF9());
          double start = position;
          column.LYFM(start);
          column.aYF0(size);
          position = start + size;
        }
      }
    }
    internal virtual void sj2T()
    {
      ArrangeRows();
      ArrangeColumns();
    }
    /// <summary>
    /// Separator line element given to the solver. pVKp is its index, reported by p3(). SVK9 and
    /// zVKU are the optional neighbours it is ordered between. Hj2B returns null here, yet the
    /// arrange methods read line bounds, so the lines they use rely on an override.
    /// </summary>
    internal abstract class qVKm : oVK7
    {
      internal int pVKp;
      internal oVK7 SVK9;
      internal oVK7 zVKU;
      public virtual double jj2v()
      {
        return 1.0;
      }
      public abstract double aj2M();
      public abstract double Uj2i();
      public virtual vAxE Hj2B()
      {
        return null;
      }
      public abstract double Dj2b();
      public abstract double Xj2N();
      public virtual Insets p2()
      {
        return new Insets(0.0, 0.0, 0.0, 0.0);
      }
      public virtual oVK7 ij22()
      {
        return null;
      }
      public virtual lqaY bj2e()
      {
        return new lqaY();
      }
      public virtual bool iy()
      {
        return false;
      }
      public virtual bool ja()
      {
        return false;
      }
      public virtual bool jb()
      {
        return false;
      }
      public virtual bool ar()
      {
        return false;
      }
      public virtual bool ap()
      {
        return true;
      }
      public virtual int p3()
      {
        return pVKp;
      }
      internal qVKm(int index)
      {
        pVKp = index;
      }
      public abstract void ej2E(vAxE bounds);
      public abstract object iz();
    }
    /// <summary>
    /// Cell element at (vVKE, XVKe). Bounds written through ej2E land in dVK2 and come back from
    /// a(), while the Hj2B read by the arrange methods is left to subclasses. p3() returns -1,
    /// unlike a line's index. When i0() is true, the cell is kept out of the solver and the
    /// non-empty scans.
    /// </summary>
    internal abstract class bVKB : oVK7
    {
      internal vAxE dVK2;
      internal int vVKE;
      internal int XVKe;
      internal virtual vAxE a()
      {
        return dVK2;
      }
      public virtual void ej2E(vAxE bounds)
      {
        dVK2 = bounds;
      }
      public virtual double jj2v()
      {
        return 1.0;
      }
      public abstract double aj2M();
      public abstract double Uj2i();
      public abstract vAxE Hj2B();
      public abstract double Dj2b();
      public abstract double Xj2N();
      public virtual Insets p2()
      {
        return new Insets(0.0, 0.0, 0.0, 0.0);
      }
      public virtual oVK7 ij22()
      {
        return null;
      }
      public virtual lqaY bj2e()
      {
        return new lqaY();
      }
      public virtual bool iy()
      {
        return false;
      }
      public virtual bool ja()
      {
        return false;
      }
      public virtual bool jb()
      {
        return false;
      }
      public virtual bool ar()
      {
        return false;
      }
      public virtual bool ap()
      {
        return true;
      }
      public virtual int p3()
      {
        return -1;
      }
      internal bVKB(int row, int column)
      {
        vVKE = row;
        XVKe = column;
      }
      public abstract bool i0();
      public abstract object iz();
    }
    /// <summary>
    /// Wraps a QVgD node as a YVKO solver item. Hj2B always forwards to the node, and ej2E discards
    /// bounds set on the wrapper, so the wrapper never changes the node.
    /// </summary>
    internal class hVKk : FA3X
    {
      private nVxT.QVgD node;
      protected internal hVKk(OVKq owner, nVxT.QVgD node) : base(node.j(), node.i(), node.ar())
      {
        this.owner = owner;
        this.node = node;
      }
      public override bool @as()
      {
        return false;
      }
      public override bool at()
      {
        return false;
      }
      public override vAxE Hj2B()
      {
        return node.Hj2B();
      }
      public override void ej2E(vAxE bounds)
      {
      }
      private readonly OVKq owner;
    }
    /// <summary>
    /// Every cell from i(), empty ones included.
    /// </summary>
    private readonly lqaY cells;
    private readonly lqaY lines;
    private readonly bVKB[][] cellGrid;
    private readonly zhHu[] rows;
    private readonly alzP[] columns;
    protected qVKm[] wVKj;
    protected qVKm[] pVKY;
    private readonly int rowCount;
    private readonly int columnCount;
    /// <summary>
    /// Extra solver items added by a subclass; a(bool) always includes them.
    /// </summary>
    protected lqaY YVKO;
    private XV51.AV5S solverSettings;
  }
}
