// Stand-in for the platform's node of a tree built from a tree structure, in its older form: the presentation that a
// presenter fills, its parent and children, whether it is expanded and valid, and the children a builder adds, removes
// and sorts.
using System.Collections.Generic;
using JetBrains.Application.UI.Controls.Utils;

namespace JetBrains.UI.AbstractTreeBuilder
{
  public interface IAbstractTreeNode
  {
    IPresentableItem PresentableItem { get; }

    /// <summary>Null for the root.</summary>
    IAbstractTreeNode Parent { get; }

    IEnumerable<IAbstractTreeNode> Children { get; }

    bool Expanded { get; set; }

    bool IsValid { get; }

    IAbstractTreeNode AddChild();

    /// <summary>A child that stands for children not built yet.</summary>
    IAbstractTreeNode AddDummyChild();

    void RemoveChild(IAbstractTreeNode child);

    void SortChildren(IComparer<IAbstractTreeNode> comparer);
  }
}
