// Stand-in for the platform's visitor of a qualified names trie: each node before its children, then after them.
namespace JetBrains.Util
{
  public abstract class RecursiveQualifiedNamesTrieVisitior<T>
  {
    internal void Visit(QualifiedNamesTrie<T>.ITrieNode trieNode)
    {
      ProcessBeforeChildren(trieNode);
      foreach (var child in trieNode.GetChildren())
        child.TrieNode.Accept(this);
      ProcessAfterChildren(trieNode);
    }

    protected virtual void ProcessBeforeChildren(QualifiedNamesTrie<T>.ITrieNode trieNode)
    {
    }

    protected virtual void ProcessAfterChildren(QualifiedNamesTrie<T>.ITrieNode trieNode)
    {
    }
  }
}
