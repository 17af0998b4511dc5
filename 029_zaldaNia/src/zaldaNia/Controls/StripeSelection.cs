using System;
using System.Collections.Generic;
using zaldaNia.Graph;

namespace zaldaNia.Controls {
  /// <summary>
  /// This class stores the selection state of the rows and columns of tables.
  /// </summary>
  /// <remarks>
  /// If <see cref="AllowMixedSelection"/> is set to <see langword="false"/>, selecting or deselecting a row clears the
  /// column selection and vice versa.
  /// </remarks>
  public class StripeSelection : IStripeSelection, ISelectionModel<IStripe>, IEnumerable<IStripe> {
    readonly private CompositeCollection<IStripe, IRow, IColumn> elementSelection;
    private readonly TableSelectionUpdater objectsHandler;
    private bool allowMixedSelection;

    /// <summary>
    /// Creates a new instance of <see cref="StripeSelection"/>.
    /// </summary>
    public StripeSelection() {
      // rowSelection and colSelection are field initializers, so they already exist when this
      // constructor runs.
      elementSelection = new CompositeCollection<IStripe, IRow, IColumn>(rowSelection.Selection, colSelection.Selection);
      // Selection events come from the combined collection, so each row or column change raises
      // one ItemSelectionChanged.
      elementSelection.ItemAdded += selection_ItemAdded;
      elementSelection.ItemRemoved += selection_ItemRemoved;
      var handler = new TableSelectionUpdater();
      handler.DeselectItem = DeselectStripe;
      handler.ShouldUpdateItem = graph_Updated;
      handler.ClearTable = table_Cleared;
      objectsHandler = handler;
    }


    /// <summary>
    /// Items are reported for update only when they are stripes that are currently selected.
    /// </summary>
    private bool graph_Updated(IModelItem item) {
      IStripe stripe = item as IStripe;
      return stripe != null && IsSelected(stripe);
    }

    private void table_Cleared(ITable table) {
      // deselect all selected rows and columns of the table
      foreach (IRow row in StripeExtensions.GetDescendantRows(table.RootRow)) {
        if (IsSelectedRow(row))
          SetRowSelected(row, false);
      }
      foreach (IColumn column in StripeExtensions.GetDescendantColumns(table.RootColumn)) {
        if (IsSelectedColumn(column))
          SetColumnSelected(column, false);
      }
    }

    private void DeselectStripe(IStripe stripe) {
      if (stripe is IRow) {
        rowSelection.SetSelected((IRow) stripe, false);
        return;
      }
      // Anything that is not a row is cast to IColumn, so other stripe types throw here.
      colSelection.SetSelected((IColumn) stripe, false);
    }

    private void selection_ItemRemoved(object o, ItemEventArgs<IStripe> args) {
      OnItemSelectionChanged(new SelectionEventArgs<IStripe>(args.Item, false));
    }

    private void selection_ItemAdded(object o, ItemEventArgs<IStripe> args) {
      OnItemSelectionChanged(new SelectionEventArgs<IStripe>(args.Item, true));
    }

    /// <summary>
    /// Raises the <see cref="ItemSelectionChanged"/> event.
    /// </summary>
    /// <param name="args">The event arguments.</param>
    protected virtual void OnItemSelectionChanged(SelectionEventArgs<IStripe> args) {
      if (ItemSelectionChanged != null) {
        ItemSelectionChanged(this, args);
      }
    }

    /// <summary>
    /// Indicates whether rows and columns may be selected at the same time.
    /// </summary>
    /// <value>Defaults to <see langword="false"/>.</value>
    /// <remarks>
    /// If <see cref="AllowMixedSelection"/> is set to <see langword="false"/>, changing the selection state of a row clears
    /// the column selection, and changing the selection state of a column clears the row selection.
    /// </remarks>
    public bool AllowMixedSelection {
      get { return allowMixedSelection; }
      set { allowMixedSelection = value; }
    }


    private bool allowCrossTableSelection = true;
    private readonly DefaultSelectionModel<IRow> rowSelection = new DefaultSelectionModel<IRow>();
    private readonly DefaultSelectionModel<IColumn> colSelection = new DefaultSelectionModel<IColumn>();

    /// <summary>
    /// Indicates whether to enable selection of stripes across different tables or restricting selection of stripes to
    /// current table only.
    /// </summary>
    /// <value>Defaults to <see langword="true"/>.</value>
    /// <remarks>
    /// If <see cref="AllowCrossTableSelection"/> is set to <see langword="false"/>, only stripes from same table can be
    /// selected together. When selecting a stripe of one table all stripes of other tables get deselected.
    /// </remarks>
    public bool AllowCrossTableSelection {
      get { return allowCrossTableSelection; }
      set { allowCrossTableSelection = value; }
    }



    /// <summary>
    /// Delivers the selection model of the selected rows.
    /// </summary>
    public ISelectionModel<IRow> SelectedRows {
      get { return rowSelection; }
    }

    /// <summary>
    /// Delivers the selection model of the selected columns.
    /// </summary>
    public ISelectionModel<IColumn> SelectedColumns {
      get { return colSelection; }
    }

    /// <summary>
    /// Returns an enumerator that iterates over all selected rows and columns.
    /// </summary>
    /// <returns>the enumerator</returns>
    public IEnumerator<IStripe> GetEnumerator() {
      return elementSelection.GetEnumerator();
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
      return GetEnumerator();
    }

    private bool IsSelectedRow(IRow a) {
      return rowSelection.IsSelected(a);
    }

    private bool IsSelectedColumn(IColumn a) {
      return colSelection.IsSelected(a);
    }

    /// <summary>
    /// This method checks if the given stripe is selected.
    /// </summary>
    /// <param name="stripe">The given stripe.</param>
    public bool IsSelected(IStripe stripe) {
      if (stripe is IRow) {
        return IsSelectedRow((IRow) stripe);
      } else if (stripe is IColumn) {
        return IsSelectedColumn((IColumn) stripe);
      } else {
        return false;
      }
    }

    private void SetRowSelected(IRow a, bool c) {
      bool b = IsSelectedRow(a);
      // The table handler is notified only when the state actually changes, so repeated calls do
      // not produce duplicate updates.
      rowSelection.SetSelected(a, c);
      if (b != c)
        objectsHandler.UpdateTable(a.ParentTable, c);
      // The other kind of stripe is cleared even when the call deselects or leaves the state
      // unchanged.
      if (!AllowMixedSelection)
        ClearColumnSelection();
    }

    private void SetColumnSelected(IColumn a, bool c) {
      bool b = IsSelectedColumn(a);
      colSelection.SetSelected(a, c);
      if (b != c)
        objectsHandler.UpdateTable(a.ParentTable, c);
      if (!AllowMixedSelection)
        ClearRowSelection();
    }

    /// <summary>
    /// Clears the row selection.
    /// </summary>
    private void ClearRowSelection() {
      // The table handler is notified for each selected row before the collection is cleared,
      // while the rows can still be enumerated.
      foreach (IRow row in rowSelection) {
        if (IsSelectedRow(row))
          objectsHandler.UpdateTable(row.ParentTable, false);
      }
      rowSelection.Clear();
    }


    private void ClearColumnSelection() {
      foreach (IColumn column in colSelection) {
        if (IsSelectedColumn(column))
          objectsHandler.UpdateTable(column.ParentTable, false);
      }
      colSelection.Clear();
    }


    /// <summary>
    /// Selects or deselects the given stripe.
    /// </summary>
    /// <param name="item">the stripe to select or deselect</param>
    /// <param name="selected">the selection state of the stripe</param>
    public void SetSelected(IStripe item, bool selected) {
      if (selected && !AllowCrossTableSelection) {
        // The selection is copied to a list first because deselecting changes the collection
        // during enumeration.
        List<IStripe> list = new List<IStripe>(elementSelection);

        var table = item.ParentTable;
        // deselect all stripes of other tables
        foreach (IStripe temp in list) {
          // Tables are compared by reference; stripes of the target table are kept.
          if (temp.ParentTable == table)
            continue;
          IRow tempRow = temp as IRow;
          if (tempRow != null) {
            SetRowSelected(tempRow, false);
            continue;
          }
          IColumn tempColumn = temp as IColumn;
          if (tempColumn != null)
            SetColumnSelected(tempColumn, false);
        }
      }
      IRow row = item as IRow;
      if (row != null) {
        SetRowSelected(row, selected);
        return;
      }
      IColumn column = item as IColumn;
      // A stripe that is neither row nor column is ignored after the other tables have already
      // been deselected.
      if (column == null)
        return;
      SetColumnSelected(column, selected);
    }


    /// <summary>
    /// Gets the number of selected rows and columns.
    /// </summary>
    public int Count {
      get { return elementSelection.Count; }
    }


    internal IGraph Graph {
      get { return objectsHandler.Graph; }
      set { objectsHandler.Graph = value; }
    }

    /// <summary>
    /// Occurs when the selection state of a stripe has changed.
    /// </summary>
    /// <seealso cref="OnItemSelectionChanged"/>
    public event EventHandler<SelectionEventArgs<IStripe>> ItemSelectionChanged;


   /// <summary>
    /// Removes all stripes from this selection.
    /// </summary>
    public void Clear() {
      ClearRowSelection();
      ClearColumnSelection();
    }
  }
}
