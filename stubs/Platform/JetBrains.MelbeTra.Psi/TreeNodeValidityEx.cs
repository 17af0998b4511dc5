// Stand-in for the language engine's changeable range of a tree node (the engine is not rebuilt): its range of the
// document can be changed while it stands (no text stands for other text here).
using JetBrains.MelbeTra.Psi.Tree;

namespace JetBrains.MelbeTra.Psi
{
  public static class TreeNodeValidityEx
  {
    public static bool HasChangeableDocumentRange(this ITreeNode node) => node.IsValid();
  }
}
