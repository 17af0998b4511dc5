namespace zaldaNia.Canvas.Input
{
  using System.Collections.Generic;
  using System.Linq;
  using zaldaNia.Canvas.Model;
  using zaldaNia.jalsaTro.UI;
  using zaldaNia.jalsaTro.UI.Model;

  /// <summary>The items a graph command works on: its parameter, else the selection, else the control's current item.</summary>
  public abstract partial class InputModeBase
  {
    /// <summary>
    /// The command parameter as item; without a parameter, the single selected item (none or
    /// several selected items give null).
    /// </summary>
    public static IModelItem GetItemFromParameter(object parameter, ISelectionModel<IModelItem> selection)
    {
      if (parameter != null)
      {
        return parameter as IModelItem;
      }
      if (selection != null && selection.Count == 1)
      {
        return selection.First();
      }
      return null;
    }

    /// <summary>
    /// The command parameter as node; without a parameter, the single selected node, else the
    /// control's current item if it is a node and <paramref name="useCurrentItem"/> is set.
    /// </summary>
    public static INode GetNodeFromParameter(object parameter, zaldaNia.jalsaTro.UI.Model.ISelectionModel selection, GraphControl control, bool useCurrentItem)
    {
      if (parameter != null)
      {
        return parameter as INode;
      }
      if (selection != null && selection.SelectedNodes.Count == 1)
      {
        return selection.SelectedNodes.First();
      }
      if (useCurrentItem && control != null)
      {
        return control.CurrentItem as INode;
      }
      return null;
    }

    /// <summary>
    /// The nodes a command works on: the parameter's node or nodes; without a parameter, the
    /// selected nodes, else the control's current item if it is a node and
    /// <paramref name="useCurrentItem"/> is set. For execution the nodes are copied, as the command
    /// changes the graph and the selection while it runs through them.
    /// </summary>
    public static IEnumerable<INode> GetNodesFromParameter(object parameter, zaldaNia.jalsaTro.UI.Model.ISelectionModel selection, GraphControl control, bool useCurrentItem, bool forExecution)
    {
      IEnumerable<INode> nodes;
      if (parameter != null)
      {
        var node = parameter as INode;
        nodes = node != null ? new[] { node } : (parameter as IEnumerable<IModelItem> ?? Enumerable.Empty<IModelItem>()).OfType<INode>();
      }
      else if (selection != null && selection.SelectedNodes.Count > 0)
      {
        nodes = selection.SelectedNodes;
      }
      else if (useCurrentItem && control != null && control.CurrentItem is INode)
      {
        nodes = new[] { (INode) control.CurrentItem };
      }
      else
      {
        nodes = Enumerable.Empty<INode>();
      }
      return forExecution ? nodes.ToList() : nodes;
    }
  }
}
