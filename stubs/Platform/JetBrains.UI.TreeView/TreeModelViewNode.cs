// Stand-in for the platform's node of a tree view, which shows a node of a tree model.
using JetBrains.TreeModels;

namespace JetBrains.UI.TreeView
{
  public class TreeModelViewNode
  {
    public TreeModelViewNode(TreeModelNode modelNode)
    {
      ModelNode = modelNode;
    }

    public TreeModelNode ModelNode { get; }
  }
}
