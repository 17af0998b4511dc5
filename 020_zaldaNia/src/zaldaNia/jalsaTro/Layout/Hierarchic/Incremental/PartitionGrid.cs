using System;
using System.Collections;
using System.Collections.Generic;

using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Layout.Grouping;
using zaldaNia.jalsaTro.Util;
using ICollection = zaldaNia.jalsaTro.Util.ICollection;

namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
  /// <summary>
  /// Utility class that groups nodes into rows and columns.
  /// A node can be put in a cell by
  /// specifying the row and column indices of the cell.
  /// </summary>
  /// <remarks>
  /// <para>
  /// The grid is registered for a graph using <see cref="PartitionGridDpKey"/>.
  /// Each node is put in a cell by using the <see cref="SpanningCell"/> that is
  /// stored using <see cref="PartitionCellDpKey"/> as data provider key.
  /// </para>
  /// <para>
  /// Each row and column has a unique index within the grid. The first column and row have
  /// index 0. Rows and columns may be reordered to optimize edge routing, but
  /// rows/columns with a fixed index keep their position.
  /// </para>
  /// </remarks>
#pragma warning disable 1591
  public class PartitionGrid
  {
    public static readonly object PartitionGridDpKey = "y.layout.hierarchic.incremental.PartitionGrid.PARTITION_DPKEY";
    public static readonly object PartitionCellDpKey = "y.layout.hierarchic.incremental.PartitionGrid.PARTITION_CELL_DPKEY";
    private static readonly String PARTITION_ORIENTATION_DPKEY = "PARTITION_ORIENTATION_DPKEY";

    private DoublyLinkedList rows = new DoublyLinkedList();
    private DoublyLinkedList columns = new DoublyLinkedList();

#pragma warning restore 1591

    private bool optimizeColumnOrder = true;
    private bool optimizeRowOrder = true;

    /// <summary>
    /// Creates a new instance.
    /// </summary>
    public PartitionGrid()
    {
    }

    /// <summary>
    /// Creates a 2D-grid with the specified number of rows and columns. 
    /// The minimum width and height of all rows/columns and their insets are set to 0.0.
    /// </summary>
    /// <param name="rowCount">the number of rows</param>
    /// <param name="columnCount">the number of columns</param>
    public PartitionGrid( int rowCount, int columnCount )
      : this( rowCount, columnCount, 0d, 0d, 0d, 0d )
    {
    }

    /// <summary>
    /// Creates a 2D-grid with the specified number of rows and columns.
    /// The minimum width and height for rows/columns is specified and may
    /// already be violated by predefining the insets to non-null values.
    /// </summary>
    /// <param name="rowCount">the number of rows</param>
    /// <param name="columnCount">the number of columns</param>
    /// <param name="rowInsets">the size of the gap between adjacent rows.
    /// The insets are added to the height of the row.</param>
    /// <param name="columnInsets">the size of the gap between adjacent columns.
    /// The insets are added to the width of the column.</param>
    /// <param name="minRowSize">the minimum height for each row in the grid</param>
    /// <param name="minColumnSize">the minimum width for each column in the grid</param>
    public PartitionGrid( int rowCount, int columnCount, double rowInsets, double columnInsets, double minRowSize, double minColumnSize )
    {
      // Top and bottom insets each get the full rowInsets, so the gap between two adjacent rows is
      // twice that value.
      for ( int r = 0; r < rowCount; ++r )
      {
        LayerRow rd = AddRow();
        rd.MinimumHeight = minRowSize;
        rd.BottomInset = rowInsets;
        rd.TopInset = rowInsets;
      }
      // Left and right insets each get the full columnInsets, so the gap between two adjacent
      // columns is twice that value.
      for ( int c = 0; c < columnCount; ++c )
      {
        IncrementalNodeInfo cd = AddColumn();
        cd.MinimumWidth = minColumnSize;
        cd.RightInset = columnInsets;
        cd.LeftInset = columnInsets;
      }
    }


    /// <summary>
    /// Gets or sets whether the layout algorithm is enabled to change the
    /// ordering of the grid's columns in order to reduce edge crossings and
    /// edge lengths.
    /// When checking the layout result it is important to remember that the relative order between
    /// the columns is allowed to change only if this property is set to
    /// <code>true</code>.
    /// </summary>
    public virtual bool OptimizeColumnOrder
    {
      get { return optimizeColumnOrder; }
      set { optimizeColumnOrder = value; }
    }

    /// <summary>
    /// Gets or sets whether the layout algorithm is enabled to change the
    /// ordering of the grid's rows in order to reduce edge crossings and
    /// edge lengths.
    /// When checking the layout result it is important to remember that the relative order between
    /// the rows is allowed to change only if this property is set to
    /// <code>true</code>.
    /// </summary>
    public virtual bool OptimizeRowOrder
    {
      get { return optimizeRowOrder; }
      set { optimizeRowOrder = value; }
    }

    /// <summary>
    /// Returns 0 when no orientation provider is registered for the graph.
    /// </summary>
    internal virtual sbyte GetPartitionOrientation( Graph graph )
    {
      IDataAccessor pDP = graph.GetDataProvider( PARTITION_ORIENTATION_DPKEY );
      return pDP != null ? ( sbyte ) ( ( PartitionOrientationLayouter ) pDP.Get( graph ) ).Orientation : ( sbyte ) 0;
    }

    /// <summary>
    /// Without an orientation provider the partition is never horizontal.
    /// </summary>
    internal virtual bool IsHorizontalPartition( Graph graph )
    {
      IDataAccessor pDP = graph.GetDataProvider( PARTITION_ORIENTATION_DPKEY );
      if ( pDP != null )
      {
        PartitionOrientationLayouter ol = ( PartitionOrientationLayouter ) pDP.Get( graph );
        return ol.IsSideEnabled( ol.Orientation );
      }
      return false;
    }

    /// <summary>
    /// Retrieves a view on a given column of this grid.
    /// </summary>
    /// <param name="columnIndex">The column to retrieve.</param>
    /// <returns>The view on the given column of this grid.</returns>
    public virtual SpanningCell GetColumnSpan( int columnIndex )
    {
      ObjectList verticals = new ObjectList();
      verticals.Add( GetColumn( columnIndex ) );
      // The span covers every row of the grid.
      return new SpanningCell( rows, verticals );
    }

    /// <summary>
    /// Retrieves a view that defines an area relative to this grid's coordinate system.
    /// </summary>
    /// <param name="fromRowIndex"></param>
    /// <param name="fromColIndex"></param>
    /// <param name="toRowIndex"></param>
    /// <param name="toColIndex"></param>
    /// <returns>The view to the given area of this grid.</returns>
    public virtual SpanningCell GetCellRange( int fromRowIndex, int fromColIndex, int toRowIndex, int toColIndex )
    {
      ObjectList verticals = new ObjectList();
      // Both bounds are included. Indices out of range add null entries to the span, because
      // GetColumn returns null for them.
      for ( int i = fromColIndex; i <= toColIndex; ++i )
      {
        verticals.Add( GetColumn( i ) );
      }
      ObjectList horizontals = new ObjectList();
      for ( int i = fromRowIndex; i <= toRowIndex; ++i )
      {
        horizontals.Add( GetRow( i ) );
      }
      return new SpanningCell( horizontals, verticals );
    }

    /// <summary>
    /// Retrieves a view that defines an area relative to this grid's coordinate system.
    /// </summary>
    /// <param name="rowList">A list of <see cref="LayerRow"/> instances that represent rows of this grid.</param>
    /// <param name="columnList">A list of <see cref="IncrementalNodeInfo"/> instances that represent columns of this grid.</param>
    /// <returns>The view to the given area of this grid.</returns>
    public virtual SpanningCell GetCellRange( ICollection rowList, ICollection columnList )
    {
      return new SpanningCell( rowList, columnList );
    }

    /// <summary>
    /// Retrieves a view that defines an area relative to this grid's coordinate system.
    /// </summary>
    /// <param name="fromRow"></param>
    /// <param name="fromCol"></param>
    /// <param name="toRow"></param>
    /// <param name="toCol"></param>
    /// <returns>The view to the given area of this grid.</returns>
    public virtual SpanningCell GetCellRange( LayerRow fromRow, IncrementalNodeInfo fromCol, LayerRow toRow, IncrementalNodeInfo toCol )
    {
      return GetCellRange( fromRow.Index, fromCol.Index, toRow.Index, toCol.Index );
    }

    /// <summary>
    /// Retrieves a view on a given row of this grid.
    /// </summary>
    /// <param name="rowIndex">The row to retrieve.</param>
    /// <returns>The view on the given row of this grid.</returns>
    public virtual SpanningCell GetRowSpan( int rowIndex )
    {
      ObjectList horizontals = new ObjectList();
      horizontals.Add( GetRow( rowIndex ) );
      // The span covers every column of the grid.
      return new SpanningCell( horizontals, Columns );
    }

    /// <summary>
    /// Returns the partition grid that is registered for the given graph.
    /// </summary>
    /// <param name="graph">the graph to query</param>
    /// <returns>the grid if both the grid and the cell data providers are registered,
    /// null otherwise.</returns>
    public static PartitionGrid GetPartitionGrid( Graph graph )
    {
      IDataAccessor pDP = graph.GetDataProvider( PartitionGridDpKey );
      // Both providers must be present; a grid registered without cell data counts as no grid.
      return pDP != null && graph.GetDataProvider( PartitionCellDpKey ) != null ? ( PartitionGrid ) pDP.Get( graph ) : null;
    }

    /// <summary>
    /// Creates an empty row and returns it.
    /// </summary>
    /// <returns>A new row.</returns>
    public virtual LayerRow AddRow()
    {
      // The new row's index is its position at the time it is added, so indices start at 0 and
      // increase. This holds only until a reorder assigns new indices.
      var result = new LayerRow( rows.Count, this );
      rows.Add( result );
      return result;
    }

    /// <summary>
    /// Creates an empty column and returns it.
    /// </summary>
    /// <returns>A new column.</returns>
    public virtual IncrementalNodeInfo AddColumn()
    {
      var result = new IncrementalNodeInfo( columns.Count, this );
      columns.Add( result );
      return result;
    }

    /// <summary>Returns whether the non-group nodes of the given graph
    /// are placed in more than one row of its partition grid.</summary>
    /// <param name="graph">the graph to check</param>
    /// <returns>true if at least two non-group nodes lie in different rows.</returns>
    public static bool HasGroupedPartitions( Graph graph )
    {
      PartitionGrid grid = GetPartitionGrid( graph );
      if ( grid != null )
      {
        GroupHierarchy helper = new GroupHierarchy( graph );
        // With one row or none, the nodes cannot lie in different rows, so the scan is skipped and
        // the result is false.
        if ( grid.Rows.Count > 1 )
        {
          // -2 marks that no node has been seen yet; -1 stands for a node without a cell, so a
          // node with no cell and a node in row 0 count as different rows.
          int row = -2;
          IDataAccessor partitionDP = graph.GetDataProvider( PartitionCellDpKey );
          INodeCursor nodes = graph.GetNodeCursor();
          for ( ; nodes.Ok; nodes.Next() )
          {
            Node node = nodes.Node;
            // Group nodes are skipped, so only non-group nodes decide whether the partitions
            // differ.
            if ( helper != null && helper.IsGroupNode( node ) )
            {
              continue;
            }
            SpanningCell id = ( SpanningCell ) partitionDP.Get( node );
            // A node without a cell counts as row -1, so one node in row 0 and one without a cell
            // make the result true.
            int current = id != null ? id.Row.Index : -1;
            if ( row == -2 )
            {
              row = current;
            }
            else if ( row != current )
            {
              // The hierarchy is disposed on this early return too; the later call on line 284 is
              // only reached when no difference is found.
              helper.Dispose();
              return true;
            }
          }
        }
        helper.Dispose();
      }
      return false;
    }

    /// <summary>
    /// Returns row that corresponds to the specified index.
    /// </summary>
    /// <param name="index">the index of the row to retrieve</param>
    /// <returns>null if the index is out of range. (index &lt; 0 || index &gt;= Rows.Count).</returns>
    public virtual LayerRow GetRow( int index )
    {
      // This is a linear search by the index stored on each row, not by list position, so it still
      // finds the right row after a reorder rewrites indices without moving the list entries.
      ICursor lenum = rows.Cursor();
      while ( lenum.Ok )
      {
        LayerRow row = ( LayerRow ) lenum.Current;
        if ( row.Index == index )
        {
          return row;
        }
        lenum.Next();
      }

      return null;
    }

    /// <summary>
    /// Returns the column that correspondes to the specified index.
    /// </summary>
    /// <param name="index">the index of the column to retrieve</param>
    /// <returns>null if the index is out of range. (index &lt; 0 || index &gt;= Columns.Count).</returns>
    public virtual IncrementalNodeInfo GetColumn( int index )
    {
      ICursor lenum = columns.Cursor();
      while ( lenum.Ok )
      {
        IncrementalNodeInfo row = ( IncrementalNodeInfo ) lenum.Current;
        if ( row.Index == index )
        {
          return row;
        }
        lenum.Next();
      }

      return null;
    }

    /// <summary>
    /// List of rows in this grid. This list may be used to iterate
    /// rows.
    /// </summary>
    public virtual DoublyLinkedList Rows
    {
      get { return rows; }
    }

    /// <summary>
    /// List of columns in this grid. This list may be used to iterate
    /// columns.
    /// </summary>
    public virtual DoublyLinkedList Columns
    {
      get { return columns; }
    }

    /// <summary>
    /// Returns the partition cell that corresponds to the specified
    /// row and column.
    /// </summary>
    /// <param name="rd">the row of the cell to retrieve</param>
    /// <param name="cd">the column of the cell to retrieve</param>
    /// <returns>the grid cell with the specified row and column</returns>
    public virtual SpanningCell CreateCell( LayerRow rd, IncrementalNodeInfo cd )
    {
      return new SpanningCell( rd, cd );
    }

    /// <summary>
    /// Returns the grid cell that corresponds to the
    /// given row- and column index.
    /// </summary>
    public virtual SpanningCell CreateCell( int rowIndex, int columnIndex )
    {
      // Out-of-range indices give a null row or column in the cell.
      return new SpanningCell( GetRow( rowIndex ), GetColumn( columnIndex ) );
    }

    internal virtual void ApplyRowPartitions( Graph g )
    {
      // Rows keep their indices unless reordering is enabled.
      if ( optimizeRowOrder )
      {
        ShuffleLayerLines( g, true );
      }
    }

    internal virtual void ApplyColumnPartitions( Graph g )
    {
      // Columns keep their indices unless reordering is enabled.
      if ( optimizeColumnOrder )
      {
        ShuffleLayerLines( g, false );
      }
    }

    /// <summary>
    /// Transforms the computed positions of rows/columns back into the original coordinate system.
    /// </summary>
    /// <param name="orientationLayouter">The layouter used for orientation transformation.</param>
    /// <param name="transformer">The transformation used.</param>
    /// <remarks>
    /// <see cref="IncrementalNodeInfo.ComputedPosition"/> and <see cref="LayerRow.ComputedPosition"/> should
    /// be initialized prior to calling this method.
    /// </remarks>
    public virtual void ComputeOrientedPositions( PartitionOrientationLayouter orientationLayouter, PartitionOrientationLayouter.PointTransformer transformer )
    {
      // The axes are swapped in horizontal orientation, so a column's position goes into Y and a
      // row's into X before the transform. Only X is read back for columns and only Y for rows.
      bool horizontal = orientationLayouter.HorizontalOrientation;

      for ( var enumerator = Columns.Cursor(); enumerator.Ok; enumerator.Next() )
      {
        IncrementalNodeInfo column = ( IncrementalNodeInfo ) enumerator.Current;
        Point2D columnOffset = transformer.ToOriginalPoint( CreateColumnPoint( column, horizontal ) );
        column.ComputedPosition = columnOffset.X;
      }

      for ( var enumerator = Rows.Cursor(); enumerator.Ok; enumerator.Next() )
      {
        LayerRow row = ( LayerRow ) enumerator.Current;
        Point2D rowOffset = transformer.ToOriginalPoint( CreateRowPoint( row, horizontal ) );
        row.ComputedPosition = rowOffset.Y;
      }
    }

    /// <summary>
    /// Uses the given orientationLayouter and transformer to retrieve
    /// the row and column coordinates.
    /// </summary>
    /// <param name="orientationLayouter">the orientationLayouter used
    /// to retrieve the original coordinates</param>
    /// <param name="transformer">the transformer used to transform
    /// the coordinates to be compatible to the calculated node coodingates</param>
    public virtual void RestoreComputedPositions( PartitionOrientationLayouter orientationLayouter, PartitionOrientationLayouter.PointTransformer transformer )
    {
      bool horizontal = orientationLayouter.HorizontalOrientation;

      for ( var column = Columns.Cursor(); column.Ok; column.Next() )
      {
        IncrementalNodeInfo cd = ( IncrementalNodeInfo ) column.Current;
        // This undoes ComputeOrientedPositions: the original coordinate is transformed, and in
        // horizontal orientation the swapped axis is read.
        Point2D columnOffset = transformer.ToOrientedPoint( new Point2D( cd.ComputedPosition, 0 ) );
        cd.ComputedPosition = horizontal ? columnOffset.Y : columnOffset.X;
      }

      for ( var column = Rows.Cursor(); column.Ok; column.Next() )
      {
        LayerRow rd = ( LayerRow ) column.Current;
        Point2D rowOffset = transformer.ToOrientedPoint( new Point2D( 0, rd.ComputedPosition ) );
        rd.ComputedPosition = horizontal ? rowOffset.X : rowOffset.Y;
      }
    }

    private Point2D CreateColumnPoint( IncrementalNodeInfo column, bool horizontal )
    {
      return horizontal ? new Point2D( 0, column.ComputedPosition ) : new Point2D( column.ComputedPosition, 0 );
    }

    private Point2D CreateRowPoint( LayerRow row, bool horizontal )
    {
      return horizontal ? new Point2D( row.ComputedPosition, 0 ) : new Point2D( 0, row.ComputedPosition );
    }


    /// <summary>
    /// Reorders rows when vertical is true, columns otherwise, by giving each lane in use a new
    /// index from the swimlane ordering. Does nothing if no cell data provider is registered.
    /// </summary>
    private void ShuffleLayerLines( Graph graph, bool vertical )
    {
      IDataAccessor partitionDP = graph.GetDataProvider( PartitionCellDpKey );
      if ( partitionDP != null )
      {
        INodeMap orderMapper = graph.CreateNodeMap(); // node -> swimlane data
        DataMap cellMapper = new HashMapping(); // line descriptor -> swimlane data
        // Lanes are listed in the order their first node appears, before sorting.
        DoublyLinkedList lineDescriptors = new DoublyLinkedList(); // line descriptors in order of appearance
        bool hasFreeLine = false;
        INodeCursor nc = graph.GetNodeCursor();
        for ( ; nc.Ok; nc.Next() )
        {
          Node node = nc.Node;
          SpanningCell cell = ( SpanningCell ) partitionDP.Get( node );
          // Nodes without a cell belong to no lane and are left out of the ordering.
          if ( cell == null ) continue;

          if ( vertical )
          {
            LayerRow line = cell.Row;
            // Nodes are grouped by lane: the first node seen in a lane creates the mark and
            // records the lane, later nodes reuse that mark.
            if ( cellMapper.ContainsKey( line ) )
            {
              SwimlaneOrderer.SwimlaneNodeData mark = ( SwimlaneOrderer.SwimlaneNodeData ) cellMapper.Get( line );
              orderMapper.Set( node, mark );
            }
            else
            {
              lineDescriptors.Add( line );
              // One mark is shared by all nodes in the same lane. It may move only when the lane's
              // index is not fixed.
              SwimlaneOrderer.SwimlaneNodeData mark = new SwimlaneOrderer.SwimlaneNodeData( 0, !line.IndexFixed );
              orderMapper.Set( node, mark );
              cellMapper.Put( line, mark );
            }
            hasFreeLine = hasFreeLine || !line.IndexFixed;
          }
          else
          {
            IncrementalNodeInfo line = cell.Column;
            if ( cellMapper.ContainsKey( line ) )
            {
              SwimlaneOrderer.SwimlaneNodeData mark = ( SwimlaneOrderer.SwimlaneNodeData ) cellMapper.Get( line );
              orderMapper.Set( node, mark );
            }
            else
            {
              lineDescriptors.Add( line );
              SwimlaneOrderer.SwimlaneNodeData mark = new SwimlaneOrderer.SwimlaneNodeData( 0, !line.IndexFixed );
              orderMapper.Set( node, mark );
              cellMapper.Put( line, mark );
            }
            hasFreeLine = hasFreeLine || !line.IndexFixed;
          }
        }

        // If every lane in use has a fixed index, nothing is reordered and all row or column
        // indices stay as they are.
        if ( hasFreeLine )
        {
          if ( vertical )
          {
            IComparer comparator = new RowComparer();
            lineDescriptors.Sort( comparator );
          }
          else
          {
            IComparer comparator = new ColumnComparer();
            lineDescriptors.Sort( comparator );
          }

          // Start positions follow the sorted order of lineDescriptors, so the orderer begins with
          // the free lanes, then the fixed ones, numbered from 0.
          int px = 0;
          for ( ICursor lenum = lineDescriptors.Cursor(); lenum.Ok; lenum.Next() )
          {
            var mark = ( SwimlaneOrderer.SwimlaneNodeData ) cellMapper.Get( lenum.Current );
            mark.SwimlanePos = px++;
          }

          // The ordering rewrites SwimlanePos on the shared marks, and the loops below read the
          // positions back through cellMapper.
          SwimlaneOrderer.OrderSwimlanes( graph, orderMapper, 5, GroupInclusion.Mixed );
          // Lanes that hold no node get indices after all the lanes that do, keeping their current
          // list order. For example, with 3 lanes in use and 5 rows, the two empty rows become 3
          // and 4.
          int min = lineDescriptors.Count;
          if ( vertical )
          {
            for ( ICursor e = Rows.Cursor(); e.Ok; e.Next() )
            {
              LayerRow row = ( LayerRow ) e.Current;
              var mark = ( SwimlaneOrderer.SwimlaneNodeData ) cellMapper.Get( row );
              if ( mark == null )
              {
                row.SetIndex( min++ );
              }
              else
              {
                row.SetIndex( mark.SwimlanePos );
              }
            }
          }
          else
          {
            for ( ICursor e = Columns.Cursor(); e.Ok; e.Next() )
            {
              IncrementalNodeInfo column = ( IncrementalNodeInfo ) e.Current;
              var mark = ( SwimlaneOrderer.SwimlaneNodeData ) cellMapper.Get( column );
              if ( mark == null )
              {
                column.SetIndex( min++ );
              }
              else
              {
                column.SetIndex( mark.SwimlanePos );
              }
            }
          }
        }
        // Only the node map is disposed here; it is created only inside the provider check.
        graph.DisposeNodeMap( orderMapper );
      }
    }

    /// <summary>
    /// Orders rows by their fixed state and their natural order.
    /// </summary>
    private sealed class RowComparer : IComparer
    {
      /// <summary>
      /// Places rows with a fixed index after the others
      /// and compares the remaining ones by their natural order.
      /// </summary>
      public int Compare(object o1, object o2)
      {
        LayerRow cmp1 = (LayerRow) o1;
        LayerRow cmp2 = (LayerRow) o2;

        // Fixed lanes sort after free ones, and two fixed lanes compare by index, so they keep
        // their order.
        if (cmp1.IndexFixed)
        {
          return cmp2.IndexFixed ? cmp1.CompareTo(o2) : 1;
        }
        else if (cmp2.IndexFixed)
        {
          return - 1;
        }
        else
        {
          return cmp1.CompareTo(o2);
        }
      }
    }

    /// <summary>
    /// Orders columns by their fixed state and their natural order.
    /// </summary>
    private sealed class ColumnComparer : IComparer
    {
      /// <summary>
      /// Places columns with a fixed index after the others
      /// and compares the remaining ones by their natural order.
      /// </summary>
      public int Compare(object o1, object o2)
      {
        IncrementalNodeInfo cmp1 = (IncrementalNodeInfo) o1;
        IncrementalNodeInfo cmp2 = (IncrementalNodeInfo) o2;

        // Fixed columns sort after free ones, and two fixed columns compare by index.
        if (cmp1.IndexFixed)
        {
          return cmp2.IndexFixed ? cmp1.CompareTo(o2) : 1;
        }
        else if (cmp2.IndexFixed)
        {
          return - 1;
        }
        else
        {
          return cmp1.CompareTo(o2);
        }
      }
    }
  }

#pragma warning restore 1591
}
