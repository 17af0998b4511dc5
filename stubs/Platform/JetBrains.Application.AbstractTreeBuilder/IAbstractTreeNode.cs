// Stand-in for the platform's node of a tree built from a tree structure: the presentation that a presenter fills.
using JetBrains.Application.UI.Controls.Utils;

namespace JetBrains.Application.AbstractTreeBuilder
{
  public interface IAbstractTreeNode
  {
    IPresentableItem PresentableItem { get; }
  }
}
