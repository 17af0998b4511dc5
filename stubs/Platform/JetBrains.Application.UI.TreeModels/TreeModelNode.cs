// Stand-in for the platform's node of a tree model: its value, its parent and its children, and how views treat it.
using System.Collections.Generic;

namespace JetBrains.Application.UI.TreeModels
{
  public class TreeModelNode : JetBrains.TreeModels.TreeModelNode
  {
    public TreeModelNode(TreeModelNode parent, object dataValue) : base(dataValue)
    {
      Parent = parent;
    }

    /// <summary>A node of no value and no parent, as a derived node that holds its own makes it.</summary>
    protected TreeModelNode() : base(null)
    {
    }

    /// <summary>Null for a root node.</summary>
    public TreeModelNode Parent { get; internal set; }

    /// <summary>How the views treat the node.</summary>
    public TreeModelNodeModifiers Modifiers { get; set; }

    public IList<TreeModelNode> Children { get; } = new List<TreeModelNode>();

    protected override JetBrains.Application.UI.TreeModels.New.ITreeModelNode ParentNode => Parent;

    protected override IEnumerable<JetBrains.Application.UI.TreeModels.New.ITreeModelNode> ChildNodes => Children;

    /// <summary>The children, in no particular order.</summary>
    public IEnumerable<TreeModelNode> ChildrenUnsorted => Children;

    /// <summary>The node, then its descendants, each before its children.</summary>
    public IEnumerable<TreeModelNode> GetSelfAndDescendants()
    {
      yield return this;
      foreach (var child in Children)
        foreach (var descendant in child.GetSelfAndDescendants())
          yield return descendant;
    }

    /// <summary>The number of items under the node: the nodes without children below it.</summary>
    public int GetItemCount() => System.Linq.Enumerable.Sum(Children, child => child.Children.Count == 0 ? 1 : child.GetItemCount());
  }
}
