// Stand-in for the language engine's whitespace tokens (an engine, not rebuilt): a node whose text is whitespace only.
using System.Linq;

namespace JetBrains.MelbeTra.Psi.Tree
{
  public static class TreeNodeWhitespaceEx
  {
    public static bool IsWhitespaceToken(this ITreeNode node)
    {
      var text = node.GetText();
      return !string.IsNullOrEmpty(text) && text.All(char.IsWhiteSpace);
    }
  }
}
