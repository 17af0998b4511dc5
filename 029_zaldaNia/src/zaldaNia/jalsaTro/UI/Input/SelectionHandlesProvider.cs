/*
 * Keeps one observable collection of handles in step with a selection. For each selected item that
 * the input mode's ShowHandleItems accepts, GetHandles supplies the handles. They go into the
 * shared collection and are recorded per item, and deselecting the item removes exactly those
 * handles. SetSelection moves to another selection: it unsubscribes from the old one and drops all
 * recorded handles, then subscribes to the new one and adds handles for the items it already
 * holds.
 */
using System.Collections.Generic;
using zaldaNia.Canvas.Input;
using zaldaNia.Canvas.Model;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Input
{
  /// <summary>
  /// Keeps the handles of the items of a selection that the editor shows handles for: the handles
  /// of each selected item's <see cref="IHandleProvider"/> (a node's resize handles), added when the
  /// item is selected and removed when it is deselected.
  /// </summary>
  internal class SelectionHandlesProvider<T> where T : IModelItem
  {
    private readonly GraphEditorInputMode inputMode;
    private readonly IObservableCollection<IHandle> handles = new DefaultCollectionModel<IHandle>(new List<IHandle>());
    /// <summary>
    /// Holds the handle list added for each item, so removal takes out those same handles even if
    /// GetHandles would now return others.
    /// </summary>
    private readonly Dictionary<T, List<IHandle>> itemHandles = new Dictionary<T, List<IHandle>>();
    private ISelectionModel<T> selection;

    public SelectionHandlesProvider(ISelectionModel<T> selection, GraphEditorInputMode inputMode)
    {
      this.inputMode = inputMode;
      SetSelection(selection);
    }

    public IObservableCollection<IHandle> Handles
    {
      get { return handles; }
    }

    public void SetSelection(ISelectionModel<T> newSelection)
    {
      // Passing the current selection again would otherwise subscribe twice.
      if (selection == newSelection)
      {
        return;
      }
      if (selection != null)
      {
        selection.ItemSelected -= OnItemSelected;
        selection.ItemDeselected -= OnItemDeselected;
        // Iterates over a copy of the keys because RemoveItemHandles removes entries from the
        // dictionary, which would break direct enumeration.
        foreach (T item in new List<T>(itemHandles.Keys))
        {
          RemoveItemHandles(item);
        }
      }
      selection = newSelection;
      if (selection != null)
      {
        selection.ItemSelected += OnItemSelected;
        selection.ItemDeselected += OnItemDeselected;
        foreach (T item in selection)
        {
          AddItemHandles(item);
        }
      }
    }

    private void OnItemSelected(object source, ItemEventArgs<T> args)
    {
      AddItemHandles(args.Item);
    }

    private void OnItemDeselected(object source, ItemEventArgs<T> args)
    {
      RemoveItemHandles(args.Item);
    }

    private void AddItemHandles(T item)
    {
      // A repeated selected event adds no duplicates, since the item is already a key.
      if (itemHandles.ContainsKey(item) || !inputMode.ShowHandleItems.Is(item))
      {
        return;
      }
      IEnumerable<IHandle> found = GetHandles(inputMode.InputModeContext, item);
      // Null leaves the item unrecorded, so a later selection asks again; an empty result is
      // recorded.
      if (found == null)
      {
        return;
      }
      // Copying enumerates the result once and keeps the exact handles for later removal.
      var list = new List<IHandle>(found);
      foreach (IHandle handle in list)
      {
        handles.Add(handle);
      }
      itemHandles[item] = list;
    }

    private void RemoveItemHandles(T item)
    {
      List<IHandle> list;
      if (itemHandles.TryGetValue(item, out list))
      {
        foreach (IHandle handle in list)
        {
          handles.Remove(handle);
        }
        itemHandles.Remove(item);
      }
    }

    /// <summary>
    /// The handles of the selected item, or null when it has none.
    /// </summary>
    protected virtual IEnumerable<IHandle> GetHandles(IInputModeContext context, T item)
    {
      var provider = item.Lookup(typeof(IHandleProvider)) as IHandleProvider;
      return provider != null ? provider.GetHandles(context) : null;
    }
  }
}
