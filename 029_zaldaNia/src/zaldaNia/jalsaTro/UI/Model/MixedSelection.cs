namespace zaldaNia.jalsaTro.UI.Model
{
  using System;
  using System.Collections.Generic;
  using zaldaNia.Canvas.Model;
  using zaldaNia.Support;

  /// <summary>
  /// Provides combined access to the current selection of an <see cref="ISelectionModel"/> and an <see cref="ITableSelection"/>.
  /// </summary>
  public class MixedSelection : ISelectionModel, IDisposable {
    private readonly ITableSelection _tableSelection;
    private readonly ISelectionModel _selectionModel;
    private SelectionChangedHandler<IModelItem> _itemSelected;
    private SelectionChangedHandler<IModelItem> _itemDeselected;
    private bool _mixedSelectionAllowed = true;

    /// <summary>
    /// Initializes a new instance of the <see cref="MixedSelection"/> class.
    /// </summary>
    /// <param name="graphSelection">The graph selection.</param>
    /// <param name="stripeSelection">The stripe selection.</param>
    public MixedSelection(ISelectionModel graphSelection, ITableSelection stripeSelection) {
      _tableSelection = stripeSelection;
      _selectionModel = graphSelection;

      stripeSelection.ItemSelected+=TableItemSelected;
      stripeSelection.ItemDeselected+=TableItemDeselected;

      graphSelection.ItemSelected+=NodeItemSelected;
      graphSelection.ItemDeselected+=NodeItemDeselected;
    }

    /// <summary>
    /// Graph events are forwarded unchanged, with this instance as sender.
    /// </summary>
    private void NodeItemDeselected(object sender, ItemEventArgs<IModelItem> itemEventArgs) {
      OnItemDeselected(itemEventArgs);
    }

    private void NodeItemSelected(object sender, ItemEventArgs<IModelItem> itemEventArgs) {
      OnItemSelected(itemEventArgs);
      // When mixed selection is off, selecting a graph item clears the table selection, which
      // raises its own deselection events through this instance after the selection event.
      if (!MixedSelectionAllowed) {
        _tableSelection.Clear();
      }
    }
    /// <summary>
    /// Gets the <see cref="ITableSelection"/> that holds the selected stripes.
    /// </summary>
    public ITableSelection StripeSelection {
      get { return _tableSelection; }
    }

    private void TableItemDeselected(object sender, ItemEventArgs<IStripe> itemEventArgs) {
      // Stripe events are rewrapped as model-item events so subscribers see one event type for
      // both sources.
      OnItemDeselected(new ItemEventArgs<IModelItem>(itemEventArgs.Item));
    }

    private void TableItemSelected(object sender, ItemEventArgs<IStripe> itemEventArgs) {
      OnItemSelected(new ItemEventArgs<IModelItem>(itemEventArgs.Item));
      // Selecting a stripe clears the graph selection when mixed selection is off, so only one
      // side holds items at a time.
      if (!MixedSelectionAllowed) {
        _selectionModel.Clear();
      }
    }

    /// <summary>
    /// Notifies subscribers to the <see cref="ItemSelected"/> event.
    /// </summary>
    /// <param name="itemEventArgs"></param>
    protected virtual void OnItemSelected(ItemEventArgs<IModelItem> itemEventArgs)
    {
      if(_itemSelected != null)
        _itemSelected(this, itemEventArgs);
    }

    /// <summary>
    /// Notifies subscribers to the <see cref="ItemDeselected"/> event.
    /// </summary>
    /// <param name="itemEventArgs"></param>
    protected virtual void OnItemDeselected(ItemEventArgs<IModelItem> itemEventArgs)
    {
      if(_itemDeselected != null)
        _itemDeselected(this, itemEventArgs);
    }

    /// <summary>
    /// Gets the number of selected items.
    /// </summary>
    public int Count {
      // The total is the sum of both selections; a stripe is never counted in the graph selection
      // because SetSelected routes it to the table selection.
      get { return _tableSelection.Count + _selectionModel.Count; }
    }
      
    /// <summary>
    /// Occurs after a model item has been selected.
    /// </summary>
    public event SelectionChangedHandler<IModelItem> ItemSelected {
      add { _itemSelected+=value; }
      remove { _itemSelected-=value; }
    }

    /// <summary>
    /// Occurs after a model item has been deselected.
    /// </summary>
    public event SelectionChangedHandler<IModelItem> ItemDeselected {
      add { _itemDeselected+=value; }
      remove { _itemDeselected-=value; }
    }

    /// <summary>
    /// Gets or sets whether mixed selection is allowed, i.e., selected table items and selected 
    /// graph items can co-exist.
    /// </summary>
    public bool MixedSelectionAllowed {
      get { return _mixedSelectionAllowed; }
      set { _mixedSelectionAllowed = value; }
    }

    /// <summary>
    /// Deselects all items.
    /// </summary>
    public void Clear() {
      // Table items are cleared first, so their deselection events are raised before those of
      // graph items.
      _tableSelection.Clear();
      _selectionModel.Clear();
    }

    /// <summary>
    /// Returns whether <paramref name="o">o</paramref> is selected.
    /// </summary>
    /// <param name="o">The item.</param>
    /// <returns>whether <paramref name="o">o</paramref> is selected.</returns>
    public bool IsSelected(IModelItem o) {
      // Stripes are looked up only in the table selection, and every other item only in the graph
      // selection.
      if(o is IStripe)
        return _tableSelection.IsSelected((IStripe)o);
      return _selectionModel.IsSelected(o);
    }

    /// <summary>
    /// Sets the selected state of <paramref name="o">o</paramref>.
    /// </summary>
    /// <param name="o">The item.</param>
    /// <param name="selected">The selected state.</param>
    public void SetSelected(IModelItem o, bool selected) {
      // Routing follows the same rule as IsSelected, so a stripe set here is reported by
      // IsSelected and counted once.
      if(o is IStripe)
        _tableSelection.SetSelected((IStripe)o, selected);
      else
        _selectionModel.SetSelected(o, selected);
    }

    /// <summary>
    /// Gets the selected nodes.
    /// </summary>
    public ISelectionModel<INode> SelectedNodes {
      // The typed views cover graph items only; selected stripes are reachable through
      // StripeSelection or enumeration.
      get { return _selectionModel.SelectedNodes; }
    }

    /// <summary>
    /// Gets the selected labels.
    /// </summary>
    public ISelectionModel<ILabel> SelectedLabels {
      get { return _selectionModel.SelectedLabels; }
    }
    /// <summary>
    /// Gets the selected edges.
    /// </summary>
    public ISelectionModel<IEdge> SelectedEdges {
      get { return _selectionModel.SelectedEdges; }
    }

    /// <summary>
    /// Gets the selected ports.
    /// </summary>
    public ISelectionModel<IPort> SelectedPorts {
      get { return _selectionModel.SelectedPorts; }
    }

    /// <summary>
    /// Gets the selected bends.
    /// </summary>
    public ISelectionModel<IBend> SelectedBends {
      get { return _selectionModel.SelectedBends; }
    }

    /// <summary>
    /// Gets the enumerator of the selected items.
    /// </summary>
    /// <returns>the enumerator of the selected items.</returns>
    public IEnumerator<IModelItem> GetEnumerator() {
      // Graph items are enumerated first, then stripes.
      return new CombinedEnumerator<IModelItem, IModelItem, IStripe>(_selectionModel.GetEnumerator(),
          _tableSelection.GetEnumerator());
    }


    /// <inheritdoc/>
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
      return this.GetEnumerator();
    }

    /// <summary>
    /// Disposes this instance and removes all event listeners from the underlying <see cref="ISelectionModel"/> and <see cref="ITableSelection"/>.
    /// </summary>
    public void Dispose()
    {
      // Detaching the handlers lets the underlying selections outlive this instance without still
      // forwarding events to it.
      _tableSelection.ItemSelected -= TableItemSelected;
      _tableSelection.ItemDeselected -= TableItemDeselected;

      _selectionModel.ItemSelected -= NodeItemSelected;
      _selectionModel.ItemDeselected -= NodeItemDeselected;
    }
  }
}
