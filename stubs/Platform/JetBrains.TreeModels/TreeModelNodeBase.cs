// Stand-in for the platform's node of a tree model (the older tree models): its model, parent (none for a root) and value,
// and the children that a derived node gives; a node of the newer tree models under its older name.
using System.Collections.Generic;
using JetBrains.Application.UI.TreeModels.New;
using JetBrains.UI.BindableLinq.Interfaces;

namespace JetBrains.TreeModels
{
  public abstract class TreeModelNodeBase : JetBrains.Application.UI.TreeModels.TreeModelNode
  {
    protected TreeModelNodeBase(TreeModel model, TreeModelNode parent, object dataValue)
      : base(parent as JetBrains.Application.UI.TreeModels.TreeModelNode, dataValue)
    {
      Model = model;
      Parent = parent;
    }

    public TreeModel Model { get; }

    public new TreeModelNode Parent { get; }

    /// <summary>The children, in no particular order.</summary>
    public new abstract IBindableCollection<TreeModelNode> ChildrenUnsorted { get; }

    protected override ITreeModelNode ParentNode => Parent;

    protected override IEnumerable<ITreeModelNode> ChildNodes => ChildrenUnsorted;
  }
}
