using System;
using System.Collections.Generic;
using System.Windows.Input;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Input;
using zaldaNia.Canvas.Model;
using zaldaNia.Support;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI
{
  /// <summary>
  /// Cuts, copies, pastes and deletes a graph's selected items, as the graph control and the editor mode hand these
  /// commands on: the graph, its selection and the clipboard (<see cref="PasteSupport"/>) are those that its context
  /// gives. Pasted items that may be selected are selected (<see cref="SelectItem"/>) and reported to the pasted
  /// item handler.
  /// </summary>
  public class ItemInputMode : InputModeBase
  {
    private Predicate<IModelItem> selectablePredicate;
    private Predicate<IModelItem> deletablePredicate;
    private EventHandler<ItemEventArgs<IModelItem>> pastedItemHandler;

    /// <summary>The kinds of items that <see cref="DeleteSelection"/> removes.</summary>
    public GraphItemTypes DeletableItems { get; set; } = GraphItemTypes.All;

    /// <summary>Whether cut, copy and paste are allowed at all.</summary>
    public bool ClipboardOperationsAllowed { get; set; } = true;

    /// <summary>Whether paste is allowed.</summary>
    public bool PasteAllowed { get; set; } = true;

    public void SetSelectablePredicate(Predicate<IModelItem> predicate)
    {
      selectablePredicate = predicate;
    }

    public void SetDeletablePredicate(Predicate<IModelItem> predicate)
    {
      deletablePredicate = predicate;
    }

    public void SetPastedItemHandler(EventHandler<ItemEventArgs<IModelItem>> handler)
    {
      pastedItemHandler = handler;
    }

    /// <summary>The clipboard's offset of pasted items; (15, 15) while there is no clipboard.</summary>
    public PointD GetPasteDelta()
    {
      PasteSupport clipboard = Clipboard;
      return clipboard != null ? clipboard.PasteDelta : new PointD(15, 15);
    }

    public void SetPasteDelta(PointD delta)
    {
      PasteSupport clipboard = Clipboard;
      if (clipboard != null)
        clipboard.PasteDelta = delta;
    }

    public virtual void Cut()
    {
      IGraph graph = Graph;
      ISelectionModel selection = Selection;
      PasteSupport clipboard = Clipboard;
      if (ClipboardOperationsAllowed && graph != null && selection != null && clipboard != null && selection.Count > 0)
        clipboard.Cut(graph, clipboard.CreateSelectedCutFilter(selection));
    }

    public virtual void Copy()
    {
      IGraph graph = Graph;
      ISelectionModel selection = Selection;
      PasteSupport clipboard = Clipboard;
      if (ClipboardOperationsAllowed && graph != null && selection != null && clipboard != null && selection.Count > 0)
        clipboard.Copy(graph, clipboard.CreateSelectedCopyFilter(selection));
    }

    public virtual void Paste()
    {
      IGraph graph = Graph;
      PasteSupport clipboard = Clipboard;
      if (!ClipboardOperationsAllowed || !PasteAllowed || graph == null || clipboard == null || clipboard.Empty)
        return;
      clipboard.Paste(graph, clipboard.CreatePasteFilter(), delegate(IModelItem original, IModelItem copy)
      {
        if (IsSelectable(copy))
          SelectItem(copy);
        if (pastedItemHandler != null)
          pastedItemHandler(this, new ItemEventArgs<IModelItem>(copy));
      });
    }

    /// <summary>
    /// Removes the selected items of the deletable kinds that the deletable predicate accepts (labels, bends, edges and
    /// ports before the nodes, whose removal takes their edges along), and reports each removed item.
    /// </summary>
    public virtual void DeleteSelection(Action<IModelItem> deleted)
    {
      IGraph graph = Graph;
      ISelectionModel selection = Selection;
      if (graph == null || selection == null)
        return;
      var items = new List<IModelItem>(selection);
      items.Sort((a, b) => (a is INode ? 1 : 0).CompareTo(b is INode ? 1 : 0));
      foreach (IModelItem item in items)
      {
        if (!IsDeletable(item) || !graph.Contains(item))
          continue;
        selection.SetSelected(item, false);
        if (item is INode) graph.Remove((INode) item);
        else if (item is IEdge) graph.Remove((IEdge) item);
        else if (item is ILabel) graph.Remove((ILabel) item);
        else if (item is IPort) graph.Remove((IPort) item);
        else if (item is IBend) graph.Remove((IBend) item);
        if (deleted != null)
          deleted(item);
      }
    }

    /// <summary>Whether delete, cut, copy or paste can run now.</summary>
    public virtual void CanExecuteCommand(object sender, CanExecuteRoutedEventArgs e)
    {
      ISelectionModel selection = Selection;
      bool selected = Enabled && Graph != null && selection != null && selection.Count > 0;
      if (e.Command == ApplicationCommands.Delete)
        e.CanExecute = selected;
      else if (e.Command == ApplicationCommands.Cut || e.Command == ApplicationCommands.Copy)
        e.CanExecute = selected && ClipboardOperationsAllowed && Clipboard != null;
      else if (e.Command == ApplicationCommands.Paste)
        e.CanExecute = Enabled && Graph != null && ClipboardOperationsAllowed && PasteAllowed && Clipboard != null && !Clipboard.Empty;
      else
        return;
      e.Handled = true;
    }

    /// <summary>Selects a pasted item in the context's selection.</summary>
    protected virtual void SelectItem(IModelItem item)
    {
      ISelectionModel selection = Selection;
      if (selection != null)
        selection.SetSelected(item, true);
    }

    /// <summary>Uninstalls this mode from the context it was installed with.</summary>
    public void Uninstall()
    {
      if (Installed)
        Uninstall(InputModeContext);
    }

    private bool IsSelectable(IModelItem item)
    {
      return selectablePredicate == null || selectablePredicate(item);
    }

    private bool IsDeletable(IModelItem item)
    {
      GraphItemTypes type = item is INode ? GraphItemTypes.Node : item is IEdge ? GraphItemTypes.Edge
        : item is ILabel ? (((ILabel) item).Owner is INode ? GraphItemTypes.NodeLabel : GraphItemTypes.EdgeLabel)
        : item is IPort ? GraphItemTypes.Port : item is IBend ? GraphItemTypes.Bend : GraphItemTypes.None;
      return (DeletableItems & type) != 0 && (deletablePredicate == null || deletablePredicate(item));
    }

    private IGraph Graph
    {
      get { return InputModeContext != null ? InputModeContext.Lookup(typeof(IGraph)) as IGraph : null; }
    }

    private ISelectionModel Selection
    {
      get { return InputModeContext != null ? InputModeContext.Lookup(typeof(ISelectionModel)) as ISelectionModel : null; }
    }

    private PasteSupport Clipboard
    {
      get { return InputModeContext != null ? InputModeContext.Lookup(typeof(PasteSupport)) as PasteSupport : null; }
    }
  }
}
