using System.Collections.Generic;
using zaldaNia.Canvas.Model;
using zaldaNia.Support;
using zaldaNia.Support.Extensions;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Model
{
  /// <summary>
  /// Default implementation of the <see cref="ITableSelection"/> interface.
  /// </summary>
  public class StripeSelectionModel : ITableSelection
  {
    private readonly CombinedCollection<IStripe, TableRow, TableColumn> stripeSelection;
    private IGraph graph;
    private bool mixedSelectionAllowed;

    /// <summary>
    /// Gets or sets a value indicating whether the mixed selection is allowed, i.e. if it is allowed to select a row and a column simultaneously.
    /// </summary>
    /// <value>Defaults to <see langword="false"/></value>
    public bool MixedSelectionAllowed
    {
      get { return mixedSelectionAllowed; }
      set { mixedSelectionAllowed = value; }
    }

    /// <summary>
    /// Gets or sets a value indicating whether stripes of different tables may be selected at the same time.
    /// </summary>
    /// <value>Defaults to <see langword="true"/></value>
    public bool CrossTableSelectionAllowed
    {
      get { return crossTableSelectionAllowed; }
      set { crossTableSelectionAllowed = value; }
    }

    private bool crossTableSelectionAllowed = true;
    private readonly DefaultSelectionModel<TableRow> rowSelection = new DefaultSelectionModel<TableRow>();
    private readonly DefaultSelectionModel<TableColumn> columnSelection = new DefaultSelectionModel<TableColumn>();
    /// <summary>
    /// Counts the selected stripes per table. The first selected stripe of a table subscribes to
    /// its StripeRemoved event, and a count falling to zero unsubscribes it.
    /// </summary>
    private readonly IDictionary<ITable, int> tableRefCount = new Dictionary<ITable, int>();
    /// <summary>
    /// node2Table and table2Node are always changed together, and they hold only tables that were
    /// found in Graph when first counted.
    /// </summary>
    private readonly IDictionary<INode, ITable> node2Table = new Dictionary<INode, ITable>();
    private readonly IDictionary<ITable, INode> table2Node = new Dictionary<ITable, INode>();

    /// <summary>
    /// Creates an instance of the <see cref="StripeSelectionModel"/> class.
    /// </summary>
    public StripeSelectionModel()
    {
      stripeSelection = new CombinedCollection<IStripe, TableRow, TableColumn>(rowSelection.Selection, columnSelection.Selection);
      stripeSelection.ItemAdded += HandleStripeAdded;
      stripeSelection.ItemRemoved += HandleStripeDeselected;
    }

    private void HandleStripeDeselected(object sender, ItemEventArgs<IStripe> e)
    {
      OnItemDeselected(e);
    }

    private void HandleStripeAdded(object sender, ItemEventArgs<IStripe> e)
    {
      OnItemSelected(e);
    }

    /// <summary>
    /// Fires the ItemSelected event.
    /// </summary>
    /// <param name="itemEventArgs">The ItemEventArgs instance containing the event data.</param>
    protected virtual void OnItemSelected(ItemEventArgs<IStripe> itemEventArgs)
    {
      SelectionChangedHandler<IStripe> handler = ItemSelected;
      if (handler != null)
      {
        handler(this, itemEventArgs);
      }
    }

    /// <summary>
    /// Fires the ItemDeselected event.
    /// </summary>
    /// <param name="itemEventArgs">The ItemEventArgs instance containing the event data.</param>
    protected virtual void OnItemDeselected(ItemEventArgs<IStripe> itemEventArgs)
    {
      SelectionChangedHandler<IStripe> handler = ItemDeselected;
      if (handler != null)
      {
        handler(this, itemEventArgs);
      }
    }

    /// <summary>
    /// Gets the selected rows.
    /// </summary>
    /// <value>A selection model representing the row selection.</value>
    public ISelectionModel<TableRow> SelectedRows
    {
      get { return rowSelection; }
    }

    /// <summary>
    /// Gets the selected columns.
    /// </summary>
    /// <value>A selection model representing the column selection.</value>
    public ISelectionModel<TableColumn> SelectedColumns
    {
      get { return columnSelection; }
    }

    /// <summary>
    /// Gets the IObservableCollection that holds the selection items.
    /// </summary>
    /// <value>An observable collection representing the selection.</value>
    public IObservableCollection<IStripe> SelectedStripes
    {
      get { return stripeSelection; }
    }

    /// <summary>
    /// Returns an enumerator that iterates through the selected items.
    /// </summary>
    /// <returns>A <see cref="T:System.Collections.IEnumerator"></see> object that can be used to iterate through the selected items.</returns>
    public IEnumerator<IStripe> GetEnumerator()
    {
      return stripeSelection.GetEnumerator();
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
      return GetEnumerator();
    }

    /// <summary>
    /// Determines wether the row is selected
    /// </summary>
    /// <param name="row">The row</param>
    /// <returns><see langword="true"/> if the row is selected, <see langword="false"/> otherwise.</returns>
    public bool IsSelected(TableRow row)
    {
      return rowSelection.IsSelected(row);
    }

    /// <summary>
    /// Determines wether the column is selected
    /// </summary>
    /// <param name="column">The column</param>
    /// <returns><see langword="true"/> if the column is selected, <see langword="false"/> otherwise.</returns>
    public bool IsSelected(TableColumn column)
    {
      return columnSelection.IsSelected(column);
    }

    /// <summary>
    /// Determines wether the stripe is selected
    /// </summary>
    /// <param name="stripe">The stripe</param>
    /// <returns><see langword="true"/> if the stripe is selected, <see langword="false"/> otherwise.</returns>
    public bool IsSelected(IStripe stripe)
    {
      return stripe is TableRow ? IsSelected((TableRow)stripe) : (stripe is TableColumn && IsSelected((TableColumn)stripe));
    }

    /// <summary>
    /// Sets the selected state for a row
    /// </summary>
    /// <param name="row">The row to set the selected state for</param>
    /// <param name="selected">The selected state</param>
    public void SetSelected(TableRow row, bool selected)
    {
      bool oldSelected = IsSelected(row);
      rowSelection.SetSelected(row, selected);

      // The count changes only on a real state change, so selecting an already selected row again
      // does not raise the count.
      if (oldSelected != selected)
      {
        UpdateRefCount(row.Table, selected);
      }
      // Without mixed selection, selecting or deselecting a row clears every column selection.
      if (!MixedSelectionAllowed)
      {
        UnselectColumns();
      }
    }

    private void UpdateRefCount(ITable table, bool selected)
    {
      if (selected)
      {
        AddTable(table);
      }
      else
      {
        RemoveTable(table);
      }
    }

    private void RemoveTable(ITable table)
    {
      if (table == null)
      {
        return;
      }

      int refCount;
      // Tables that have no count are ignored, so a removal that does not match an earlier add
      // cannot push a count below zero.
      if (!tableRefCount.TryGetValue(table, out refCount))
      {
        return;
      }
      refCount--;
      tableRefCount[table] = refCount;
      if (refCount > 0)
      {
        return;
      }

      table.StripeRemoved -= HandleStripeRemoved;

      tableRefCount.Remove(table);
      INode node;
      if (table2Node.TryGetValue(table, out node))
      {
        table2Node.Remove(table);
        node2Table.Remove(node);
      }
    }

    private void AddTable(ITable table)
    {
      if (table == null)
      {
        return;
      }

      int refCount;
      if (tableRefCount.TryGetValue(table, out refCount))
      {
        tableRefCount[table] = refCount + 1;
      }
      else
      {
        tableRefCount[table] = 1;
        table.StripeRemoved += HandleStripeRemoved;

        // A table counted while Graph is null never gets a node mapping, and removing its node
        // does not clear its stripes.
        if (Graph != null)
        {
          INode node = FindNode(table);
          if (node != null)
          {
            node2Table[node] = table;
            table2Node[table] = node;
          }
        }
      }
    }

    private INode FindNode(ITable table)
    {
      foreach (var node in Graph.Nodes)
      {
        if (node.Get<ITable>() == table)
        {
          return node;
        }
      }
      return null;
    }

    /// <summary>
    /// The owning table comes from StripeWithOwner arguments only. With any other argument type,
    /// table stays null and RemoveTable does nothing, so the count is not lowered.
    /// </summary>
    private void HandleStripeRemoved(object sender, ItemEventArgs<IStripe> e)
    {
      var item = e.Item;
      ITable table = null;
      var ownerArgs = e as StripeWithOwner;
      if (ownerArgs != null)
      {
        table = ownerArgs.Owner.Table;
      }

      if (item is TableRow)
      {
        // The count is lowered before the stripe is deselected, while IsSelected still reports
        // true.
        if (IsSelected(item))
        {
          RemoveTable(table);
        }
        rowSelection.SetSelected((TableRow)item, false);
      }
      else if (item is TableColumn)
      {
        if (IsSelected(item))
        {
          RemoveTable(table);
        }
        columnSelection.SetSelected((TableColumn)item, false);
      }
    }

    private void UnselectColumns()
    {
      foreach (var column in columnSelection)
      {
        // Every table of a selected column loses one count before the selection is cleared in one
        // step.
        if (IsSelected(column))
        {
          RemoveTable(column.Table);
        }
      }
      columnSelection.Clear();
    }

    /// <summary>
    /// Sets the selected state for a column
    /// </summary>
    /// <param name="column">The column to set the selected state for</param>
    /// <param name="selected">The selected state</param>
    public void SetSelected(TableColumn column, bool selected)
    {
      bool oldSelected = IsSelected(column);
      columnSelection.SetSelected(column, selected);
      if (oldSelected != selected)
      {
        UpdateRefCount(column.Table, selected);
      }
      if (!MixedSelectionAllowed)
      {
        UnselectRows();
      }
    }

    private void UnselectRows()
    {
      foreach (var row in rowSelection)
      {
        if (IsSelected(row))
        {
          RemoveTable(row.Table);
        }
      }
      rowSelection.Clear();
    }

    /// <summary>
    /// Sets the selected state for the stripe
    /// </summary>
    /// <param name="o">The stripe to set the selected state for</param>
    /// <param name="selected">The selected state</param>
    public void SetSelected(IStripe o, bool selected)
    {
      // When cross-table selection is off, stripes of other tables are deselected first. The
      // selection is copied into a list because deselecting changes the live collection.
      if (selected && !CrossTableSelectionAllowed)
      {
        List<IStripe> selectedStripes = new List<IStripe>(SelectedStripes);
        var table = o.Table;
        foreach (var otherStripe in selectedStripes)
        {
          if (otherStripe.Table != table)
          {
            if (otherStripe is TableRow)
            {
              SetSelected((TableRow)otherStripe, false);
            }
            else if (otherStripe is TableColumn)
            {
              SetSelected((TableColumn)otherStripe, false);
            }
          }
        }
      }

      if (o is TableRow)
      {
        SetSelected((TableRow)o, selected);
      }
      else if (o is TableColumn)
      {
        SetSelected((TableColumn)o, selected);
      }
    }

    /// <summary>
    /// Gets the number of selected rows or columns.
    /// </summary>
    public int Count
    {
      get { return stripeSelection.Count; }
    }

    /// <summary>
    /// Raised when an item has been selected.
    /// </summary>
    public event SelectionChangedHandler<IStripe> ItemSelected;

    /// <summary>
    /// Raised when an item has been deselected.
    /// </summary>
    public event SelectionChangedHandler<IStripe> ItemDeselected;

    /// <summary>
    /// Removes all selection items from this model.
    /// </summary>
    public void Clear()
    {
      // Clearing rows and columns through these helpers keeps the per-table counts in step with
      // the selection.
      UnselectRows();
      UnselectColumns();
    }

    internal IGraph Graph
    {
      get { return graph; }
      set
      {
        // Handlers move to a new graph only when the reference changes. Setting the same graph
        // again adds no second NodeRemoved subscription.
        if (!ReferenceEquals(graph, value))
        {
          var oldGraph = graph;
          graph = value;
          OnGraphChanged(oldGraph, value);
        }
      }
    }

    private void OnGraphChanged(IGraph oldGraph, IGraph newGraph)
    {
      if (oldGraph != null)
      {
        oldGraph.NodeRemoved -= HandleNodeRemoved;
      }
      if (newGraph != null)
      {
        newGraph.NodeRemoved += HandleNodeRemoved;
      }
    }

    private void HandleNodeRemoved(object sender, ItemEventArgs<INode> e)
    {
      var node = e.Item;
      ITable table;
      if (node2Table.TryGetValue(node, out table))
      {
        if (table != null)
        {
          // Each selected row and column of the removed node's table is deselected through
          // SetSelected, which lowers the counts. When the counts reach zero, RemoveTable may
          // already have removed both map entries.
          foreach (var row in StripeExtensions.GetAllRows(table.RootRow))
          {
            if (IsSelected(row))
            {
              SetSelected(row, false);
            }
          }
          foreach (var column in StripeExtensions.GetAllColumns(table.RootColumn))
          {
            if (IsSelected(column))
            {
              SetSelected(column, false);
            }
          }
          table2Node.Remove(table);
        }
        node2Table.Remove(node);
      }
    }
  }
}
