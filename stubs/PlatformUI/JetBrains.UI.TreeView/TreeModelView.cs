// Stand-in for the platform's older WinForms view of a tree model (a host control, not rebuilt): a DevExpress tree list
// whose nodes show the model's; the tree view's visitors, export, helpers and highlighters name it. Its controller and
// colour scheme, the view node of a model node, and the arguments of a request to navigate to a node.
using DevExpress.XtraTreeList;

namespace JetBrains.UI.TreeView
{
  public class TreeModelView : TreeList
  {
    public ITreeViewController Controller { get; set; }

    public TreeModelViewColorScheme ColorScheme { get; set; }

    /// <summary>The editor open in a cell; none here.</summary>
    public object ActiveEditor => null;

    /// <summary>The view node of the model node, its ancestors expanded to show it; null for a node not in the view.</summary>
    public TreeModelViewNode EnsureModelToView(JetBrains.TreeModels.TreeModelNode modelNode)
    {
      TreeModelViewNode Find(DevExpress.XtraTreeList.Nodes.TreeListNodes nodes)
      {
        foreach (DevExpress.XtraTreeList.Nodes.TreeListNode node in nodes)
        {
          if (node is TreeModelViewNode viewNode && viewNode.ModelNode == modelNode)
            return viewNode;
          var found = Find(node.Nodes);
          if (found != null)
            return found;
        }
        return null;
      }
      var result = modelNode == null ? null : Find(Nodes);
      for (var parent = result?.ParentNode; parent != null; parent = parent.ParentNode)
        parent.Expanded = true;
      return result;
    }

    public class TreeModelViewNavigateEventArgs : System.EventArgs
    {
      public TreeModelViewNavigateEventArgs(TreeModelViewNode viewNode, bool transferFocus)
      {
        ViewNode = viewNode;
        TransferFocus = transferFocus;
      }

      public TreeModelViewNode ViewNode { get; }

      /// <summary>Whether the focus goes to where the node is.</summary>
      public bool TransferFocus { get; }

      /// <summary>Set by who navigated.</summary>
      public bool Handled { get; set; }
    }
  }
}
