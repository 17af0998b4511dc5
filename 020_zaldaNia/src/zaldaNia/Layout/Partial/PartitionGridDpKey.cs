#region Using directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
 
using zaldaNia.Algorithms;


#endregion

namespace zaldaNia.Layout.Partial
{
  /// <summary>
  /// Describes a grid of rows and columns that partitions the area of a layout into cells.
  /// </summary>
  /// <remarks>
  /// Nodes can be assigned to the cells of the grid, so that their placement is constrained to the
  /// rows and columns of these cells.
  /// </remarks>
  public class PartitionGrid
  {
    private readonly YList rows;
    private readonly YList cols;
 
    private bool columnOrderOptimizationEnabled = true;
    private bool rowOrderOptimizationEnabled = true;

	/// <summary>
    /// Default constructor creates a new PartitionGrid with no
    /// rows and columns.
    /// </summary>
    public PartitionGrid()
    {
      rows = new YList();
      cols = new YList();
    }

    /// <summary>
    /// Constructs a PartitionGrid that will have a number of regular rows and a
    /// number of regular columns.
    /// </summary>
    /// <param name="rowCount">the number of rows in the constraint grid</param>
    /// <param name="colCount">the number of columns in the constraint grid</param>
    public PartitionGrid(int rowCount, int colCount)
      : this(rowCount, colCount, 0, 0, 0, 0)
    {
    }

    /// <summary>
    /// Constructs a PartitionGrid with the given number of rows and columns.
    /// Created rows and columns get the given insets and minimum sizes.
    /// </summary>
    /// <param name="rowCount">the number of rows in the constraint grid</param>
    /// <param name="colCount">the number of columns in the constraint grid</param>
    /// <param name="rowInsets">the top and bottom inset of each row</param>
    /// <param name="columnInsets">the left and right inset of each column</param>
    /// <param name="minRowHeight">the minimum height of each row</param>
    /// <param name="minColumnWidth">the minimum width of each column</param>
    public PartitionGrid(int rowCount, int colCount, double rowInsets, double columnInsets, double minRowHeight, double minColumnWidth)
    {
      rows = new YList();
      cols = new YList();
      for (int i = 0; i < rowCount; i++)
      {
        RowDescriptor rd = CreateRowDescriptor();
        rd.MinimumHeight = minRowHeight;
        rd.BottomInset = rowInsets;
        rd.TopInset = rowInsets;
      }

      for (int i = 0; i < colCount; i++)
      {
        ColumnDescriptor cd = CreateColumnDescriptor();
        cd.MinimumWidth = minColumnWidth;
        cd.LeftInset = columnInsets;
        cd.RightInset = columnInsets;
      }
    }

    /// <summary>
    /// Gets or sets whether the order of the columns may be optimized.
    /// </summary>
    public virtual bool ColumnOrderOptimizationEnabled
    {
      get => columnOrderOptimizationEnabled;
      set => columnOrderOptimizationEnabled = value;
    }

    /// <summary>
    /// Gets or sets whether the order of the rows may be optimized.
    /// </summary>
    public virtual bool RowOrderOptimizationEnabled
    {
      get => rowOrderOptimizationEnabled;
      set => rowOrderOptimizationEnabled = value;
    }

    /// <summary>
    /// Creates a cell id that spans all rows of the given column.
    /// </summary>
	/// <param name="columnIndex">Index of the column.</param>
	/// <returns>the cell id for this description</returns>
	[NotNull]
	public virtual PartitionCellId CreateColumnSpanId(int columnIndex)
    {
      ObjectList columnObjects = new ObjectList();
      columnObjects.Add(GetColumnDescriptor(columnIndex));
      return new PartitionCellId((ICollection<object>) GetRowList(), (ICollection<object>) columnObjects);
    }

    /// <summary>
    /// Creates a cell id that spans a range of rows and columns.
    /// </summary>
    /// <param name="firstRow">first row of the range.</param>
    /// <param name="firstCol">first column of the range.</param>
    /// <param name="lastRow">last row of the range.</param>
    /// <param name="lastCol">last column of the range.</param>
    /// <returns>the cell id for this description</returns>
    [NotNull]
    public virtual PartitionCellId CreateCellSpanId(int firstRow, int firstCol, int lastRow, int lastCol)
    {
      ObjectList colObjects = new ObjectList();
      for (int j = firstCol; j <= lastCol; ++j)
      {
        colObjects.Add(GetColumnDescriptor(j));
      }

      ObjectList rowObjects = new ObjectList();
      for (int i = firstRow; i <= lastRow; ++i)
      {
        rowObjects.Add(GetRowDescriptor(i));
      }

      return new PartitionCellId((ICollection<object>) rowObjects, (ICollection<object>) colObjects);
    }
    
    /// <summary>
    /// Creates a cell id that spans all combinations of the given rows and columns.
    /// </summary>
    /// <param name="rowList">The rows of the range.</param>
    /// <param name="columnList">The columns of the range.</param>
	/// <returns>the cell id for this description</returns>
	[NotNull]
	public virtual PartitionCellId CreateCellSpanId([NotNull] ICollection<object> rowList, [NotNull] ICollection<object> columnList)
    {
      return new PartitionCellId(rowList, columnList);
    }

    /// <summary>
    /// Creates a cell id that spans a range of rows and columns.
    /// </summary>
    /// <param name="fromRow">The first row of the range.</param>
    /// <param name="fromCol">The first column of the range.</param>
    /// <param name="toRow">The last row of the range.</param>
    /// <param name="toCol">The last column of the range.</param>
	/// <returns>the cell id for this description</returns>
	[NotNull]
	public virtual PartitionCellId CreateCellSpanId([NotNull] RowDescriptor fromRow, [NotNull] ColumnDescriptor fromCol, [NotNull] RowDescriptor toRow, [NotNull] ColumnDescriptor toCol)
    {
      return CreateCellSpanId(fromRow.Index, fromCol.Index, toRow.Index, toCol.Index);
    }

    /// <summary>
    /// Creates a cell id that spans all columns of the given row.
    /// </summary>
    /// <param name="rowIndex">Index of the row.</param>
	/// <returns>the cell id for this description</returns>
	[NotNull]
	public virtual PartitionCellId CreateRowSpanId(int rowIndex)
    {
      return new PartitionCellId((ICollection<object>) new ObjectList { GetRowDescriptor(rowIndex) }, (ICollection<object>) GetColumnList());
    }

    /// <summary>
    /// Returns the partition grid registered with the given graph, or <c>null</c> if
    /// there is no partition grid or no cell id provider.
    /// </summary>
    /// <param name="graph">the graph</param>
    /// <returns>the partition grid or <c>null</c></returns>
    [CanBeNull]
    public static PartitionGrid GetPartitionGrid([NotNull] Graph graph)
    {
      IDataProvider gridProvider = graph.GetDataProvider(PartitionGridDpKey);
      if (gridProvider == null)
      {
        return null;
      }

      if (graph.GetDataProvider(PartitionCellIdDpKey) == null)
      {
        return null;
      }

      return (PartitionGrid) gridProvider.Get(graph);
    }

	/// <summary>
	/// Adds a new row at the end of the grid and returns it.</summary>
	[NotNull]
	public virtual RowDescriptor CreateRowDescriptor()
	{
      var rd = new RowDescriptor(rows.Count, this);
      rows.Add(rd);
      return rd;
	}

	/// <summary>
	/// Adds a new column at the end of the grid and returns it.</summary>
	[NotNull]
	public virtual ColumnDescriptor CreateColumnDescriptor()
	{
      var cd = new ColumnDescriptor(cols.Count, this);
      cols.Add(cd);
      return cd;
	}

    /// <summary>
    /// Returns whether the non-group nodes of the graph are placed in more than one row.
    /// Nodes without a cell id count as being in a row of their own.
    /// </summary>
    /// <param name="graph">the graph</param>
    /// <returns>True, if at least two nodes lie in different rows.</returns>
    internal static bool UsesMultipleRows(Graph graph)
    {
      PartitionGrid grid = GetPartitionGrid(graph);
      if (grid != null)
      {
        GroupingSupport grouping = new GroupingSupport(graph);
        if (grid.GetRowList().Count > 1)
        {
          int firstRowIndex = -2;
          IDataProvider cellIds = graph.GetDataProvider(PartitionCellIdDpKey);
          for (INodeCursor nc = graph.GetNodeCursor(); nc.Ok(); nc.Next())
          {
            Node node = nc.Node;
            if (grouping.IsGroupNode(node))
            {
              continue;
            }

            var cellId = (PartitionCellId) cellIds.Get(node);
            int rowIndex = cellId != null ? cellId.Row.Index : -1;
            if (firstRowIndex == -2)
            {
              firstRowIndex = rowIndex;
            }
            else if (firstRowIndex != rowIndex)
            {
              grouping.Dispose();
              return true;
            }
          }
        }

        grouping.Dispose();
      }

      return false;
    }

    /// <summary>
    /// Returns the row with the given index.
    /// </summary>
	/// <param name="index">the row index</param>
	/// <returns>the RowDescriptor with the given index, or <c>null</c></returns>
	[CanBeNull]
    public virtual RowDescriptor GetRowDescriptor(int index)
    {
      IEnumerator e = Rows.GetEnumerator();
      while (e.MoveNext())
      {
        RowDescriptor rd = (RowDescriptor) e.Current;
        if (rd.Index == index)
        {
          return rd;
        }
      }
      return null;
    }

    /// <summary>
    /// Returns the column with the given index.
    /// </summary>
	/// <param name="index">the column index</param>
	/// <returns>the ColumnDescriptor with the given index, or <c>null</c></returns>
	[CanBeNull]
    public virtual ColumnDescriptor GetColumnDescriptor(int index)
    {
      IEnumerator e = Columns.GetEnumerator();
      while (e.MoveNext())
      {
        ColumnDescriptor cd = (ColumnDescriptor) e.Current;
        if (cd.Index == index)
        {
          return cd;
        }
      }
      return null;
    }

    /// <summary>
    /// Gets all RowDescriptors.
    /// </summary>
    /// <value>All RowDescriptors.</value>
    [NotNull]
    public IEnumerable<RowDescriptor> Rows => ((IEnumerable) rows).Cast<RowDescriptor>();

    /// <summary>
    /// Gets the rows of this partition grid.
    /// </summary>
    [NotNull]
    internal virtual YList GetRowList() => rows;

    /// <summary>
    /// Gets all ColumnDescriptors.
    /// </summary>
    /// <value>All ColumnDescriptors.</value>
    [NotNull]
    public IEnumerable<ColumnDescriptor> Columns => ((IEnumerable) cols).Cast<ColumnDescriptor>();

    /// <summary>
    /// Gets the columns of this partition grid.
    /// </summary>
    [NotNull]
    internal virtual YList GetColumnList() => cols;

    /// <summary>
    /// Creates a cell id for a single cell.
    /// </summary>
    /// <param name="rd">row the node shall be contained in</param>
    /// <param name="cd">column the node shall be contained in</param>
    /// <returns>the cell id for this description</returns>
    [NotNull]
    public virtual PartitionCellId CreateCellId([NotNull] RowDescriptor rd, [NotNull] ColumnDescriptor 
cd)
    {
      if (rd == null)
      {
        throw new ArgumentException("RowDescriptor is null!");
      }

      if (cd == null)
      {
        throw new ArgumentException("ColumnDescriptor is null!");
      }

      return new PartitionCellId(rd, cd);
    }

    /// <summary>
    /// Creates a cell id for a single cell.
    /// </summary>
    /// <param name="row">the index of the row the node shall be contained in</param>
    /// <param name="col">the index of the column the node shall be contained in</param>
    /// <returns>the cell id for this description</returns>
    [NotNull]
    public virtual PartitionCellId CreateCellId(int row, int col)
    {
      RowDescriptor rd = GetRowDescriptor(row);
      ColumnDescriptor cd = GetColumnDescriptor(col);
      if (rd == null)
      {
        throw new ArgumentException("No row with index " + row);
      }

      if (cd == null)
      {
        throw new ArgumentException("No column with index " + col);
      }

      return new PartitionCellId(rd, cd);
    }

    /// <summary>
    /// Optimizes the order of the rows if this is enabled.
    /// </summary>
	/// <param name="g">the graph to operate on</param>
	internal virtual void OptimizeRowOrder([NotNull] Graph g)
	{
      if (rowOrderOptimizationEnabled)
      {
        OptimizeOrder(g, true);
      }
    }

	/// <summary>
	/// Optimizes the order of the columns if this is enabled.
	/// </summary>
	/// <param name="g">graph to work on</param>
	internal virtual void OptimizeColumnOrder([NotNull] Graph g)
	{
      if (columnOrderOptimizationEnabled)
      {
        OptimizeOrder(g, false);
      }
    }

	/// <summary>
	/// Transforms the original positions of the rows and columns into the
	/// orientation layout and stores the results as their original positions.
	/// </summary>
	/// <param name="orientationLayouter">orientation layouter</param>
	public virtual void CalcAbsoluteLocationsOfRowsAndCols([NotNull] IOrientationLayouter orientationLayouter)
	{
      bool horizontalLayout = orientationLayouter.IsHorizontal();

      IEnumerator e = Rows.GetEnumerator();
      while (e.MoveNext())
      {
        RowDescriptor row = (RowDescriptor) e.Current;
        YPoint point = orientationLayouter.TransformToOrientationLayout(CalcPt(row, horizontalLayout));
        row.OriginalPosition = point.Y;
      }
      IEnumerator e2 = Columns.GetEnumerator();
      while (e2.MoveNext())
      {
        ColumnDescriptor col = (ColumnDescriptor) e2.Current;
        YPoint point = orientationLayouter.TransformToOrientationLayout(CalcPt(col, horizontalLayout));        
        col.OriginalPosition = point.X;
      }
    }

    private YPoint CalcPt(ColumnDescriptor cd, bool horizontalLayout)
    {
      if (horizontalLayout)
      {
        return new YPoint(0, cd.OriginalPosition);
      }
      else
      {
        return new YPoint(cd.OriginalPosition, 0);
      }
    }

    private YPoint CalcPt(RowDescriptor rd, bool horizontalLayout)
    {
      if (horizontalLayout)
      {
        return new YPoint(rd.OriginalPosition, 0);
      }
      else
      {
        return new YPoint(0, rd.OriginalPosition);
      }
	}

	/// <summary>
	/// Transforms the original positions of the rows and columns back from the
	/// orientation layout and stores the results as their original positions.
	/// </summary>
	/// <param name="orientationLayouter">orientation layouter</param>
	public virtual void CalcLocationsForDirectedLayout([NotNull] IOrientationLayouter orientationLayouter)
	{
      bool horizontalLayout = orientationLayouter.IsHorizontal();
      IEnumerator e = Columns.GetEnumerator();
      while (e.MoveNext())
      {
        ColumnDescriptor col = (ColumnDescriptor) e.Current;
        YPoint colpoint = orientationLayouter.TransformFromOrientationLayout(CalcPt(col, horizontalLayout));

        double x = colpoint.X;
        if (horizontalLayout)
        {
          x = colpoint.Y;
        }

        col.OriginalPosition = x;
      }

      IEnumerator e2 = Rows.GetEnumerator();
      while (e2.MoveNext())
      {
        RowDescriptor row = (RowDescriptor) e2.Current;
        YPoint rowpoint = orientationLayouter.TransformFromOrientationLayout(CalcPt(row, horizontalLayout));
        
        double y = rowpoint.Y;
        if (horizontalLayout)
        {
          y = rowpoint.X;
        }

        row.OriginalPosition = y;
      }
    }

    private void OptimizeOrder([NotNull] Graph g, bool optimizeRows)
    {
      IDataProvider cellIdProvider = g.GetDataProvider(PartitionCellIdDpKey);

      if (cellIdProvider != null)
      {
        INodeMap nodeEntries = g.CreateNodeMap();
        IDictionary<object, object> entries = new HashMap();
        YList descriptors = new YList();
        bool anyMovable = false;

        for (INodeCursor nc = g.GetNodeCursor(); nc.Ok(); nc.Next())
        {
          Node node = nc.Node;
          var cellId = (PartitionCellId) cellIdProvider.Get(node);
          if (cellId == null)
          {
            continue;
          }

          object descriptor;
          bool indexFixed;
          if (optimizeRows)
          {
            RowDescriptor rd = cellId.Row;
            descriptor = rd;
            indexFixed = rd.IndexFixed;
          }
          else
          {
            ColumnDescriptor cd = cellId.Column;
            descriptor = cd;
            indexFixed = cd.IndexFixed;
          }

          IndexOptimizer.Entry entry;
          if (entries.ContainsKey(descriptor))
          {
            entry = (IndexOptimizer.Entry) entries[descriptor];
          }
          else
          {
            descriptors.Add(descriptor);
            entry = new IndexOptimizer.Entry(0, !indexFixed);
            entries[descriptor] = entry;
          }

          nodeEntries.Set(node, entry);
          anyMovable = anyMovable || !indexFixed;
        }

        if (anyMovable)
        {
          if (optimizeRows)
          {
            descriptors.Sort(new RowComparator());
          }
          else
          {
            descriptors.Sort(new ColumnComparator());
          }

          int index = 0;
          for (ICursor dc = descriptors.Cursor(); dc.Ok(); dc.Next())
          {
            ((IndexOptimizer.Entry) entries[dc.Current]).SetIndex(index++);
          }

          IndexOptimizer.Optimize(g, nodeEntries, 5, OptimizationMode.Mixed);

          int nextIndex = descriptors.Count;
          if (optimizeRows)
          {
            for (ICursor rc = GetRowList().Cursor(); rc.Ok(); rc.Next())
            {
              var rd = (RowDescriptor) rc.Current;
              var rowEntry = (IndexOptimizer.Entry) entries[rd];
              if (rowEntry == null)
              {
                rd.SetIndex(nextIndex++);
              }
              else
              {
                rd.SetIndex(rowEntry.GetIndex());
              }
            }
          }
          else
          {
            for (ICursor cc = GetColumnList().Cursor(); cc.Ok(); cc.Next())
            {
              var cd = (ColumnDescriptor) cc.Current;
              var columnEntry = (IndexOptimizer.Entry) entries[cd];
              if (columnEntry == null)
              {
                cd.SetIndex(nextIndex++);
              }
              else
              {
                cd.SetIndex(columnEntry.GetIndex());
              }
            }
          }
        }

        g.DisposeNodeMap(nodeEntries);
      }
    }

    /// <summary>
    /// Data provider key for the partition grid of a graph.
    /// </summary>
    [NotNull]
    public static readonly GraphDpKey<PartitionGrid> PartitionGridDpKey = new GraphDpKey<PartitionGrid>(typeof(PartitionGrid), "PartitionGrid", "PartitionGridDpKey");

    /// <summary>
    /// Data provider key for the cell ids of the nodes.
    /// </summary>
    [NotNull]
    public static readonly NodeDpKey<PartitionCellId> PartitionCellIdDpKey = new NodeDpKey<PartitionCellId>(typeof(PartitionGrid), "PartitionGrid", "PartitionCellIdDpKey");

	private sealed class RowComparator : System.Collections.Generic.IComparer<object>
	{
		public RowComparator()
		{
		}

		public int Compare(object o1, object o2)
		{
			var rd1 = (RowDescriptor) o1;
			var rd2 = (RowDescriptor) o2;
			if(rd1.IndexFixed)
			{
				if(!rd2.IndexFixed)
				{
					return 1;
				}

				return rd1.CompareTo(o2);
			}
			else if(rd2.IndexFixed)
			{
				return -1;
			}

			return rd1.CompareTo(o2);
		}
	}

	private sealed class ColumnComparator : System.Collections.Generic.IComparer<object>
	{
		public ColumnComparator()
		{
		}

		public int Compare(object o1, object o2)
		{
			var cd1 = (ColumnDescriptor) o1;
			var cd2 = (ColumnDescriptor) o2;
			if(cd1.IndexFixed)
			{
				if(!cd2.IndexFixed)
				{
					return 1;
				}

				return cd1.CompareTo(o2);
			}
			else if(cd2.IndexFixed)
			{
				return -1;
			}

			return cd1.CompareTo(o2);
		}
	}
  }

  /// <summary>
  /// Describes the cells of a partition grid that a node is contained in, i.e. the
  /// pairs of rows and columns.
  /// </summary>
  public class PartitionCellId
  {
    private readonly ObjectList rowCellIds;
    private readonly bool spanning;

    /// <summary>
    /// creates a new cell id based on the given row
    /// and column descriptor
    /// </summary>
    internal PartitionCellId(RowDescriptor rd, ColumnDescriptor cd)
    {
      rowCellIds = new ObjectList();
      rowCellIds.Add(new PartitionCellId.Cell(rd, cd));
      spanning = false;
    }

    /// <summary>
    /// Creates a new cell id spanning all combinations of the given
    /// rows and columns.
    /// </summary>
    internal PartitionCellId(ICollection<object> rows, ICollection<object> cols)
    {
      rowCellIds = new ObjectList();
      IIterator c = Iterators.Create<object>(cols);

      while (c.HasNext())
      {
        var cd = (ColumnDescriptor) c.Next();
        IIterator r = Iterators.Create<object>(rows);

        while (r.HasNext())
        {
          var rd = (RowDescriptor) r.Next();
          rowCellIds.Add(new PartitionCellId.Cell(rd, cd));
        }
      }

      ListSorting.Sort(rowCellIds);
      spanning = true;
    }

    /// <summary>
    /// Gets all row/column-pairs that are occupied by the node
    /// that belongs to this cell id.
    /// </summary>
    /// <value>Cells the node occupies.</value>
    [NotNull]
    public virtual IEnumerable<PartitionCellId.Cell> Cells => new CastingEnumerable<object, PartitionCellId.Cell>(rowCellIds);

    /// <summary>
    /// Gets whether this cell id was created as a span of rows and columns.
    /// </summary>
    public virtual bool IsSpanning => spanning;

    /// <summary>
    /// Returns the RowDescriptor of the first cell.
    /// </summary>
    /// <value>The RowDescriptor of the first cell.</value>
	[NotNull]
	public virtual RowDescriptor Row => ((PartitionCellId.Cell) rowCellIds[0]).rowDescriptor;

    /// <summary>
    /// Returns the ColumnDescriptor of the first cell.
    /// </summary>
    /// <value>The ColumnDescriptor of the first cell.</value>
	[NotNull]
	public virtual ColumnDescriptor Column => ((PartitionCellId.Cell) rowCellIds[0]).columnDescriptor;

    public override bool Equals(object o)
    {
      if (this == o)
      {
        return true;
      }

      if (o == null || GetType() != o.GetType())
      {
        return false;
      }
      var cell = (PartitionCellId) o;

      if (spanning != cell.spanning)
      {
        return false;
      }

      if (rowCellIds != null ? !rowCellIds.Equals(cell.rowCellIds) : cell.rowCellIds != null)
      {
        return false;
      }

      return true;
    }

    public override int GetHashCode()
    {
      int result = (rowCellIds != null ? rowCellIds.GetHashCode() : 0);
      result = 31 * result + (spanning ? 1 : 0);
      return result;
    }

    /// <summary>
    /// A single row/column pair of a partition grid.
    /// </summary>
    public sealed class Cell : IComparable
    {
      internal readonly RowDescriptor rowDescriptor; // must be accessible in outer class
      internal readonly ColumnDescriptor columnDescriptor; // must be accessible in outer class

      internal Cell(RowDescriptor rd, ColumnDescriptor cd)
      {
        rowDescriptor = rd;
        columnDescriptor = cd;
      }

      /// <summary>
      /// Gets the RowDescriptor belonging to this cell.
      /// </summary>
      /// <value>The RowDescriptor.</value>
      [NotNull]
      public RowDescriptor Row => rowDescriptor;

      /// <summary>
      /// Gets the ColumnDescriptor belonging to this cell.
      /// </summary>
      /// <value>The ColumnDescriptor.</value>
	  [NotNull]
	  public ColumnDescriptor Column => columnDescriptor;

      public int CompareTo(object o)
      {
        Cell c = (Cell) o;
        int rowCompare = IntComparison.Compare(rowDescriptor.Index, c.rowDescriptor.Index);
        if (rowCompare != 0)
        {
          return rowCompare;
        }
    
        return IntComparison.Compare(columnDescriptor.Index, c.columnDescriptor.Index);
      }

      public override bool Equals(object o)
      {
        if (this == o)
        {
          return true;
        }

        if (o == null || GetType() != o.GetType())
        {
          return false;
        }

        Cell cell = (Cell) o;

        if (columnDescriptor != null ? !columnDescriptor.Equals(cell.columnDescriptor) : 
cell.columnDescriptor != null)
        {
          return false;
        }

        if (rowDescriptor != null ? !rowDescriptor.Equals(cell.rowDescriptor) : cell.rowDescriptor != null)
        {
          return false;
        }

        return true;
      }

      public override int GetHashCode()
      {
        int result = (rowDescriptor != null ? rowDescriptor.GetHashCode() : 0);
        result = 31 * result + (columnDescriptor != null ? columnDescriptor.GetHashCode() : 0);
        return result;
      }
    }
  }

  /// <summary>
  /// Describes a row of a partition grid, e.g. its insets, minimum height and positions.
  /// </summary>
  public class RowDescriptor : System.IComparable
  {
    private PartitionGrid grid;
    private double minHeight = 0.0d;
    private double topInset = 0.0d;
    private double bottomInset = 0.0d;
    private double height = 0.0d;
    private double origHeight = 0.0d;
    private double tightness = 0.0d;
    private int index;
    private double y = 0.0d;
    private double lastY = 0.0d;
    private bool indexFixed = true;

    /// <summary>
    /// Internal constructor to prevent a public instantiation of
    /// RowDescriptors. This assures the consistency of a grid.
    /// </summary>
    /// <param name="index">the unique index of this row</param>
	/// <param name="grid">the grid this row belongs to</param>
	internal RowDescriptor(int index, [NotNull] PartitionGrid grid)
    {
      this.index = index;
      this.grid = grid;
    }

    /// <summary>
    /// Gets the index.
    /// </summary>
    public virtual int Index => index;

	/// <summary>
	/// Sets the index value of this row descriptor by which it is identified
	/// within a constraint grid.
	/// </summary>
	/// <param name="index">the new value for the index of this row descriptor</param>
	internal virtual void SetIndex(int index)
	{
      this.index = index;
	}

	public virtual int CompareTo(object o)
	{
      int i = ((RowDescriptor) o).index;
      if (index < i)
      {
        return -1;
      }

      if (index > i)
      {
        return 1;
      }

      return 0;
	}

	/// <summary>
	/// Gets or sets the minimum height of this row. Must be greater or equal to zero. </summary>
	/// <exception cref="ArgumentException"> if the value is negative. </exception>
	public virtual double MinimumHeight
	{
      get => minHeight;
      set
      {
        if (value < 0)
        {
          throw new ArgumentException("The minimum height must not be negative: " + value);
        }

        minHeight = value;
      }
    }

	/// <summary>
	/// Gets or sets the top inset for this row. Defaults to 0. Must be greater or equal to zero. </summary>
	/// <exception cref="ArgumentException"> if the value is negative. </exception>
	public virtual double TopInset
	{
      get => topInset;
      set
      {
        if (value < 0.0d)
        {
          throw new ArgumentException("Top inset must be non-negative: " + value);
        }

        topInset = value;
      }
    }

	/// <summary>
	/// Gets or sets the bottom inset for this row. Defaults to 0. Must be greater or equal to zero. </summary>
	/// <exception cref="ArgumentException"> if the value is negative. </exception>
	public virtual double BottomInset
	{
      get => bottomInset;
      set
      {
        if (value < 0)
        {
          throw new ArgumentException("Bottom inset must be non-negative: " + value);
        }

        bottomInset = value;
      }
    }

	/// <summary>
	/// Gets or sets the computed height of this row. Must be non-negative. </summary>
	/// <exception cref="ArgumentException"> If the value is negative.</exception>
	public virtual double ComputedHeight
	{
      get => height;
      set
      {
        if (value < 0.0d)
        {
          throw new ArgumentException("The computed height must be non-negative: " + value);
        }

        height = value;
      }
    }

    /// <summary>
    /// Gets or sets the computed position of this row.
    /// </summary>
	public virtual double ComputedPosition
	{
      get => y;
      set => y = value;
    }

	/// <summary>
	/// Gets or sets the original height of this row. Must be non-negative. </summary>
	/// <exception cref="ArgumentException"> If the value is negative.</exception>
	public virtual double OriginalHeight
	{
      get => origHeight;
      set
      {
        if (value < 0)
        {
          throw new ArgumentException("The original height must be non-negative: " + value);
        }

        origHeight = value;
      }
    }

    /// <summary>
    /// Gets or sets the original position of this row.
    /// </summary>
	public virtual double OriginalPosition
	{
      get => lastY;
      set => lastY = value;
    }

    /// <summary>
    /// Gets or sets the tightness of this row. Must lie within [0,1].
    /// </summary>
    /// <exception cref="ArgumentException"> If the value lies outside [0,1].</exception>
    public virtual double Tightness
	{
      get => tightness;
      set
      {
        if (value < 0.0d || value > 1.0d)
        {
          throw new ArgumentException("Tightness value should lie within [0,1] interval: " + value);
        }

        tightness = value;
      }
    }

    /// <summary>
    /// Gets or sets whether the index of this row is fixed, i.e. must not be changed
    /// when the row order is optimized.
    /// </summary>
    public virtual bool IndexFixed
    {
      get => indexFixed;
      set => indexFixed = value;
    }
  }
}
