// Stand-in for the language engine's check of a tree for parse errors (the stand-ins' nodes know their parents only, so
// the node itself is looked at).
namespace JetBrains.MelbeTra.Psi.Tree
{
  public static class ErrorElementEx
  {
    public static bool ContainsErrorElement(this ITreeNode node) => node is IErrorElement;
  }
}
