// Stand-in for the platform's node of a tree model; the node's content is its data value. As a node of a live tree, it
// stands until disposed, and its parent and children are those that a derived node holds (none here).
using System.Collections.Generic;
using JetBrains.Application.UI.TreeModels.New;

namespace JetBrains.TreeModels
{
  public class TreeModelNode : ITreeModelNode
  {
    public TreeModelNode(object dataValue)
    {
      DataValue = dataValue;
    }

    public object DataValue { get; }

    public virtual bool IsDisposed => false;

    protected virtual ITreeModelNode ParentNode => null;

    protected virtual IEnumerable<ITreeModelNode> ChildNodes => new ITreeModelNode[0];

    ITreeModelNode ITreeModelNode.Parent => ParentNode;

    IEnumerable<ITreeModelNode> ITreeModelNode.Children => ChildNodes;

    IEnumerable<ITreeModelNode> ITreeModelNode.ChildrenRaw => ChildNodes;
  }
}
