/*
 * Declares a tree of reference-type items with a root, queries for parents and children, edits
 * that attach, detach or re-parent items, and a leaf flag that can be set directly.
 */
using System.Collections.Generic;
using zaldaNia.Support;

namespace zaldaNia.jalsaTro.UI.Model
{
  /// <summary>
  /// A model of a tree of items.
  /// </summary>
  public interface ITreeModel<T> : ITypeLookup where T : class
  {
    T Root { get; }

    void PublishItemChanged(T item);

    bool Contains(T item);

    IEnumerable<T> GetChildren(T item);

    void AddChild(T parent, T child);

    void Remove(T child);

    T GetParent(T child);

    int GetChildCount(T parent);

    bool IsLeaf(T item);

    void SetLeaf(T item, bool leaf);

    void SetParent(T child, T parent);
  }
}
