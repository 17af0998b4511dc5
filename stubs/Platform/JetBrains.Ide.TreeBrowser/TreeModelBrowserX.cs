// Stand-in for the platform's data keys of a tree model browser's view: the view nodes selected, or the one node; the
// view's control.
using System.Collections.Generic;
using JetBrains.Application.DataContext;
using JetBrains.UI.TreeView;

namespace JetBrains.Ide.TreeBrowser
{
  public static class TreeModelBrowserX
  {
    public static readonly DataConstant<TreeModelViewNode> TREE_MODEL_VIEW_NODE = new DataConstant<TreeModelViewNode>("TREE_MODEL_VIEW_NODE");

    public static readonly DataConstant<System.Windows.Forms.IWin32Window> TREE_MODEL_VIEW = new DataConstant<System.Windows.Forms.IWin32Window>("TREE_MODEL_VIEW");

    public static readonly DataConstant<IList<TreeModelViewNode>> TREE_MODEL_VIEW_NODES = new DataConstant<IList<TreeModelViewNode>>("TREE_MODEL_VIEW_NODES");
  }
}
