// Stand-in for the platform's view of a tree view's node: the view that holds it, and a cell's value (the model
// column's is the node's presentation).
using JetBrains.Application.UI.Controls.Utils;

namespace JetBrains.UI.TreeView
{
  public static class TreeModelViewNodeViewEx
  {
    extension(TreeModelViewNode viewNode)
    {
      public TreeModelView TreeModelView => viewNode.TreeList as TreeModelView;

      public object GetCellValue(TreeModelViewColumn column) =>
        viewNode.TreeModelView is TreeModelPresentableView view && column == view.ModelColumn ? view.Present(viewNode.ModelNode) : null;
    }
  }
}
