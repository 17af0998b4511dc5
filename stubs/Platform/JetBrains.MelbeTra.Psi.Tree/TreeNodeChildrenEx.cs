// Stand-in for the language engine's children of a code model tree's node (an engine, not rebuilt): the stand-ins' nodes
// know their parents only, so a node has no children here.
using System.Collections.Generic;
using System.Linq;

namespace JetBrains.MelbeTra.Psi.Tree
{
  public static class TreeNodeChildrenEx
  {
    public static IEnumerable<ITreeNode> Children(this ITreeNode node) => Enumerable.Empty<ITreeNode>();
  }
}
