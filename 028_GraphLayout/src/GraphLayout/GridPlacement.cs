/*
 * Places nodes into grid cells for the layout, from either a grid plus a per-node cell mapping, or
 * row and column indices used to build or extend a grid. ApplyLayout calls ResolveGrid, which gets
 * a grid from FindGrid and keeps Cells when both exist. Otherwise it turns Rows and Columns into a
 * grid through CreateGrid and a GridCellLookup. The resolved grid and cells are then registered on
 * the adapter, and the alignment flags reach the grid only if their setters were called.
 */
namespace GraphLayout {
   using zaldaNia.Graph;
   using System.Collections.Generic;

/// <summary>
/// Places nodes on a grid, either through explicit cells or through row and column indices.
/// </summary>
   public class GridPlacement : LayoutBindingBase {
   /// <summary>
   /// Null until Grid is read or set; FindGrid treats null as no explicit grid and may then fall
   /// back to one from the adapter.
   /// </summary>
   private AlgorithmCore.EdgeRoute grid;
   private ContextualMapping<INode, AlgorithmCore.PortAnchor, AlgorithmCore.EdgeRoute> cells;
   private DataMap<INode, int> rows;
   private DataMap<INode, int> columns;
   /// <summary>
   /// Defaults returned by the getters; ApplyLayout passes them to the grid only when the matching
   /// Set flag is true, so an untouched instance leaves the grid's own settings as they are.
   /// </summary>
   private bool alignRows = true;
   private bool alignColumns = true;
   private bool alignRowsSet;
   private bool alignColumnsSet;
   /// <summary>
   /// Grid used during layout calculation.
   /// </summary>
   [GraphCore.NotNull]
   public AlgorithmCore.EdgeRoute Grid {
   get {
         return grid ?? (grid = new AlgorithmCore.EdgeRoute());
      }
      set {
         grid = value;
      }
   }
   /// <summary>
   /// Assigns a grid cell to each node.
   /// </summary>
   [GraphCore.NotNull]
   public ContextualMapping<INode, AlgorithmCore.PortAnchor, AlgorithmCore.EdgeRoute> Cells {
   get {
         return cells ?? (cells = new ContextualMapping<INode, AlgorithmCore.PortAnchor, AlgorithmCore.EdgeRoute>());
      }
      set {
         cells = value;
      }
   }
   /// <summary>
   /// Assigns a row index to each node.
   /// </summary>
   [GraphCore.NotNull]
   public DataMap<INode, int> Rows {
   get {
         return rows ?? (rows = new DataMap<INode, int>());
      }
      set {
         rows = value;
      }
   }
   /// <summary>
   /// Assigns a column index to each node.
   /// </summary>
   [GraphCore.NotNull]
   public DataMap<INode, int> Columns {
   get {
         return columns ?? (columns = new DataMap<INode, int>());
      }
      set {
         columns = value;
      }
   }
   public bool GetAlignRows() {
      return alignRows;
   }

   public void SetAlignRows(bool value) {
      alignRows = value;
      alignRowsSet = true;
   }

   public bool GetAlignColumns() {
      return alignColumns;
   }

   public void SetAlignColumns(bool value) {
      alignColumns = value;
      alignColumnsSet = true;
   }
   internal override void ApplyLayout(LayoutGraphAdapter adapter, AlgorithmCore.ArchiveScope scope, AlgorithmCore.GraphLayoutData layoutData) {
      AlgorithmCore.EdgeRoute resolvedGrid;
      GraphCore.EdgeBoundMap<INode, AlgorithmCore.PortAnchor> resolvedCells;
      ResolveGrid(adapter, scope, adapter.AdaptedGraph.j0l1(), true, out resolvedGrid, out resolvedCells);
      // A null grid means neither a grid nor any row or column mapping was available, so nothing
      // is written to the adapter.
      if (resolvedGrid != null) {
         LayoutBindingBase.lEe<object, AlgorithmCore.EdgeRoute>(adapter, AlgorithmCore.EdgeRoute.wwzX, GraphCore.MapperFactory.lVWd<object, AlgorithmCore.EdgeRoute>(resolvedGrid));
         if (resolvedCells != null) {
            LayoutBindingBase.lEe<INode, AlgorithmCore.PortAnchor>(adapter, AlgorithmCore.EdgeRoute.EwzD, resolvedCells);
         }
         if (alignRowsSet) {
            resolvedGrid.U08A(GetAlignRows());
         }
         if (alignColumnsSet) {
            resolvedGrid.Y08J(GetAlignColumns());
         }
      }
   }

   /// <summary>
   /// Explicit cells take priority: the early return keeps them, and Rows and Columns are read only
   /// when no grid or no cell mapping resulted. If neither Rows nor Columns is set, whatever grid
   /// FindGrid produced is returned with null cells.
   /// </summary>
   internal void ResolveGrid(LayoutGraphAdapter adapter, AlgorithmCore.ArchiveScope scope, IEnumerable<INode> nodes, bool useProvidedGrid, out AlgorithmCore.EdgeRoute resolvedGrid, out GraphCore.EdgeBoundMap<INode, AlgorithmCore.PortAnchor> resolvedCells) {
      resolvedGrid = FindGrid(adapter, useProvidedGrid);
      resolvedCells = resolvedGrid != null && cells != null ? cells.CreateMapping(adapter, resolvedGrid) : null;
      if (resolvedGrid != null && resolvedCells != null) {
         return;
      }
      GraphCore.EdgeBoundMap<INode, int> rowMap = rows != null ? rows.CreateMapping() : null;
      GraphCore.EdgeBoundMap<INode, int> columnMap = columns != null ? columns.CreateMapping() : null;
      if (rowMap == null && columnMap == null) {
         return;
      }
      // A missing index mapping is replaced with MapperFactory.lVWd(0), so setting only one of
      // Rows and Columns is enough to build a grid.
      rowMap = rowMap ?? GraphCore.MapperFactory.lVWd<INode, int>(0);
      columnMap = columnMap ?? GraphCore.MapperFactory.lVWd<INode, int>(0);
      resolvedGrid = CreateGrid(nodes, rowMap, columnMap, resolvedGrid);
      resolvedCells = new GridCellLookup(resolvedGrid, rowMap, columnMap);
   }

   /// <summary>
   /// The Grid field takes precedence. Only when it is null and useProvidedGrid is true is a grid
   /// read from the adapter's data provider under wwzX, the same key ApplyLayout writes to. A
   /// provider value of another type becomes null through the as cast.
   /// </summary>
   private AlgorithmCore.EdgeRoute FindGrid(LayoutGraphAdapter adapter, bool useProvidedGrid) {
      AlgorithmCore.EdgeRoute result = grid;
      if (result == null && useProvidedGrid) {
         AlgorithmCore.IDataProvider provider = adapter.GetDataProvider(AlgorithmCore.EdgeRoute.wwzX);
         if (provider != null) {
            result = provider.TSZU(adapter.AdaptedGraph) as AlgorithmCore.EdgeRoute;
         }
      }
      return result;
   }

   private static AlgorithmCore.EdgeRoute CreateGrid(IEnumerable<INode> nodes, GraphCore.EdgeBoundMap<INode, int> rowMap, GraphCore.EdgeBoundMap<INode, int> columnMap, AlgorithmCore.EdgeRoute existingGrid) {
      // Starting at -1 makes an empty node sequence produce a new 0 by 0 grid; otherwise the size
      // is the largest index plus one, e.g. largest row 2 and column 3 give new EdgeRoute(3, 4).
      int maxRow = -1;
      int maxColumn = -1;
      foreach (INode node in nodes) {
         maxRow = System.Math.Max(maxRow, rowMap[node]);
         maxColumn = System.Math.Max(maxColumn, columnMap[node]);
      }
      if (existingGrid != null) {
         // An existing grid is never shrunk: R08D is called once for each count from the current
         // number of Rwzk entries up to maxRow, e.g. 2 entries and maxRow 4 give three calls;
         // columns follow the same pattern with SwzT and R08m.
         for (int rowCount = System.Linq.Enumerable.Count<AlgorithmCore.YxWB>(existingGrid.Rwzk()); rowCount < maxRow + 1; rowCount++) {
            existingGrid.R08D();
         }
         for (int columnCount = System.Linq.Enumerable.Count<AlgorithmCore.Hwz0>(existingGrid.SwzT()); columnCount < maxColumn + 1; columnCount++) {
            existingGrid.R08m();
         }
         return existingGrid;
      }
      return new AlgorithmCore.EdgeRoute(maxRow + 1, maxColumn + 1);
   }
   /// <summary>
   /// Provides the grid cell of each node from its row and column index.
   /// </summary>
   private class GridCellLookup : GraphCore.EdgeBoundMap<INode, AlgorithmCore.PortAnchor> {
      private readonly AlgorithmCore.EdgeRoute grid;
      private readonly GraphCore.EdgeBoundMap<INode, int> rows, columns;
      /// <summary>
      /// Keyed by the (row, column) pair, so all nodes with the same indices receive the same cell
      /// object from a single p08h call.
      /// </summary>
      private readonly IDictionary<KeyValuePair<int, int>, AlgorithmCore.PortAnchor> cache = new Dictionary<KeyValuePair<int, int>, AlgorithmCore.PortAnchor>();

      /// <summary>
      /// Instantiates a new grid cell lookup.
      /// </summary>
      /// <param name="grid">The grid that provides the cells.</param>
      /// <param name="rows">A mapping of nodes to row indices.</param>
      /// <param name="columns">A mapping of nodes to column indices.</param>
      public GridCellLookup(AlgorithmCore.EdgeRoute grid, GraphCore.EdgeBoundMap<INode, int> rows, GraphCore.EdgeBoundMap<INode, int> columns) {
         this.grid = grid;
         this.rows = rows;
         this.columns = columns;
      }

      /// <summary>
      /// Provides the grid cell of a node.
      /// </summary>
      public AlgorithmCore.PortAnchor this[INode node] {
         get {
            int row = rows[node];
            int column = columns[node];
            KeyValuePair<int, int> key = new KeyValuePair<int, int>(row, column);
            AlgorithmCore.PortAnchor cell;
            if (!cache.TryGetValue(key, out cell)) {
               cell = grid.p08h(row, column);
               cache[key] = cell;
            }
            return cell;
         }
         // Cells are derived from the row and column mappings, so direct assignment is rejected.
         set {
            throw new System.NotSupportedException();
         }
      }
   }
}
}
