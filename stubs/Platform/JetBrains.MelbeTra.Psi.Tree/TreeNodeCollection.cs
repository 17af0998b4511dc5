// Stand-in for the language engine's list of a node's children of a kind, in their order.
using System.Collections;
using System.Collections.Generic;

namespace JetBrains.MelbeTra.Psi.Tree
{
  public readonly struct TreeNodeCollection<T> : IReadOnlyList<T> where T : ITreeNode
  {
    private readonly IReadOnlyList<T> myNodes;

    public TreeNodeCollection(IReadOnlyList<T> nodes) => myNodes = nodes;

    public int Count => myNodes?.Count ?? 0;

    public bool IsEmpty => Count == 0;

    public T this[int index] => myNodes[index];

    public IEnumerator<T> GetEnumerator() => (myNodes ?? new T[0]).GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
  }
}
