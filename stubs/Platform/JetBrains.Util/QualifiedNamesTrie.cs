// Stand-in for the platform's trie of qualified names: a node per name of each path added, with the data given for it.
using System.Collections.Generic;
using System.Linq;

namespace JetBrains.Util
{
  public class QualifiedNamesTrie<T>
  {
    private readonly Node myRoot = new Node();

    public interface ITrieNode
    {
      /// <summary>Null for a node that was only passed through.</summary>
      T Data { get; }

      IEnumerable<TrieChild> GetChildren();

      void Accept(RecursiveQualifiedNamesTrieVisitior<T> visitor);
    }

    public sealed class TrieChild
    {
      internal TrieChild(string name, ITrieNode node)
      {
        Name = name;
        TrieNode = node;
      }

      public string Name { get; }

      public ITrieNode TrieNode { get; }
    }

    /// <summary>Sets the data of the node of the names, making the nodes on the way.</summary>
    public void Add(IEnumerable<string> names, T data)
    {
      var node = myRoot;
      foreach (var name in names)
      {
        if (!node.Children.TryGetValue(name, out var child))
          node.Children[name] = child = new Node();
        node = child;
      }
      node.Data = data;
    }

    /// <summary>The node of the names; null when none was made.</summary>
    public ITrieNode FindTrieNode(IEnumerable<string> names)
    {
      var node = myRoot;
      foreach (var name in names)
        if (!node.Children.TryGetValue(name, out node))
          return null;
      return node;
    }

    private sealed class Node : ITrieNode
    {
      public readonly SortedDictionary<string, Node> Children = new SortedDictionary<string, Node>(System.StringComparer.Ordinal);

      public T Data { get; set; }

      public IEnumerable<TrieChild> GetChildren() => Children.Select(pair => new TrieChild(pair.Key, pair.Value));

      public void Accept(RecursiveQualifiedNamesTrieVisitior<T> visitor) => visitor.Visit(this);
    }
  }
}
