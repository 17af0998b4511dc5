using System.Collections.Generic;
using System.Windows.Input;
using zaldaNia.Canvas.Input;
using zaldaNia.Canvas.Model;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Input
{
  /// <summary>
  /// The child mode of the graph editor that groups the selected nodes in a new group node, takes them out of
  /// their groups again, and fits group nodes to their children, in the grouping of the context's graph.
  /// </summary>
  public class GroupingInputMode : InputModeBase
  {
    private bool useCurrentItemForCommands;

    /// <summary>Whether the editor's commands act on its current item when nothing is selected.</summary>
    public void SetUseCurrentItemForCommands(bool value)
    {
      useCurrentItemForCommands = value;
    }

    /// <summary>Tells whether a grouping command can run now: with grouping and selected nodes that it can act on.</summary>
    public void CanExecuteCommand(object sender, CanExecuteRoutedEventArgs e)
    {
      IGroupingSupport grouping = Grouping;
      bool canExecute = false;
      if (Enabled && grouping != null)
      {
        foreach (INode node in SelectedNodes)
        {
          if (e.Command == GraphCommands.GroupSelectionCommand
              || e.Command == GraphCommands.UngroupSelectionCommand && grouping.Hierarchy.GetParent(node) != grouping.Hierarchy.Root
              || e.Command == GraphCommands.AdjustGroupNodeSizeCommand && !grouping.Hierarchy.IsLeaf(node))
          {
            canExecute = true;
            break;
          }
        }
      }
      e.CanExecute = canExecute;
      e.Handled = true;
    }

    /// <summary>Puts the selected nodes into a new group node around them, and returns it.</summary>
    public INode GroupSelection()
    {
      IGroupingSupport grouping = Grouping;
      var nodes = SelectedNodes;
      if (!Enabled || grouping == null || nodes.Count == 0) return null;
      return grouping.GroupNodes(nodes);
    }

    /// <summary>Takes the selected nodes out of their groups, into their groups' parents.</summary>
    public void Ungroup()
    {
      IGroupingSupport grouping = Grouping;
      if (!Enabled || grouping == null) return;
      foreach (INode node in SelectedNodes)
      {
        INode parent = grouping.Hierarchy.GetParent(node);
        if (parent != grouping.Hierarchy.Root)
        {
          grouping.SetParent(node, grouping.Hierarchy.GetParent(parent));
        }
      }
    }

    /// <summary>Fits the given group nodes to their children.</summary>
    public void AdjustGroupNodeSizes(IEnumerable<INode> nodes)
    {
      IGroupingSupport grouping = Grouping;
      if (!Enabled || grouping == null) return;
      foreach (INode node in new List<INode>(nodes))
      {
        if (!grouping.Hierarchy.IsLeaf(node))
        {
          grouping.UpdateGroupNodeBounds(node);
        }
      }
    }

    /// <summary>Uninstalls this mode from the context it was installed in.</summary>
    public void Uninstall()
    {
      if (InputModeContext != null)
      {
        Uninstall(InputModeContext);
      }
    }

    private IGroupingSupport Grouping
    {
      get
      {
        IGraph graph = InputModeContext != null ? InputModeContext.GetGraph() : null;
        return graph != null ? graph.Lookup(typeof(IGroupingSupport)) as IGroupingSupport : null;
      }
    }

    // The selected nodes, or the current item when the commands use it and nothing is selected.
    private List<INode> SelectedNodes
    {
      get
      {
        var nodes = new List<INode>();
        var selection = InputModeContext != null ? InputModeContext.Lookup(typeof(ISelectionModel)) as ISelectionModel : null;
        if (selection != null)
        {
          foreach (object item in selection)
          {
            if (item is INode) nodes.Add((INode) item);
          }
        }
        if (nodes.Count == 0 && useCurrentItemForCommands && InputModeContext != null)
        {
          var control = InputModeContext.CanvasControl as GraphControl;
          var current = control != null ? control.CurrentItem as INode : null;
          if (current != null) nodes.Add(current);
        }
        return nodes;
      }
    }
  }
}
