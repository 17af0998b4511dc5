// Stand-in for the platform's node of a tree view, which shows a node of a tree model: a node of the view's tree list
// (none for a node made alone) and its model node.
using DevExpress.XtraTreeList.Nodes;
using JetBrains.TreeModels;

namespace JetBrains.UI.TreeView
{
  public class TreeModelViewNode : TreeListNode
  {
    public TreeModelViewNode(TreeModelNode modelNode) : base(-1, null)
    {
      ModelNode = modelNode;
    }

    /// <summary>A node of the view's tree list, among the owner's nodes.</summary>
    public TreeModelViewNode(int id, TreeListNodes owner, TreeModelNode modelNode) : base(id, owner)
    {
      ModelNode = modelNode;
    }

    public TreeModelNode ModelNode { get; }

    public TreeModelNode ToModel() => ModelNode;
  }
}
