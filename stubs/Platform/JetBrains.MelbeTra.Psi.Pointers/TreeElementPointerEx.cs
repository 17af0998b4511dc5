// Stand-in for the language engine's pointers to tree nodes: the node, while it stands in its file's tree.
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Tree;

namespace JetBrains.MelbeTra.Psi.Pointers
{
  public static class TreeElementPointerEx
  {
    public static ITreeNodePointer<T> CreateTreeElementPointer<T>(this T node) where T : ITreeNode => new NodePointer<T>(node);

    private sealed class NodePointer<T> : ITreeNodePointer<T> where T : ITreeNode
    {
      private readonly T myNode;

      public NodePointer(T node) => myNode = node;

      public T GetTreeNode() => myNode != null && myNode.IsValid() ? myNode : default;

      public IPsiSourceFile SourceFile => GetTreeNode()?.GetSourceFile();
    }
  }
}
