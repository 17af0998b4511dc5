// Stand-in for the platform's array kept in chunks (here one array), which can be sorted and searched.
using System;
using System.Collections;
using System.Collections.Generic;

namespace JetBrains.Util.DataStructures
{
  public sealed class ChunkArray<T> : IReadOnlyList<T>
  {
    internal readonly T[] Items;

    public ChunkArray(IEnumerable<T> items)
    {
      Items = new List<T>(items).ToArray();
    }

    public int Count => Items.Length;

    public T this[int index] => Items[index];

    /// <summary>The index of the item in the sorted array, or the complement of where it would go.</summary>
    public int BinarySearch(T item) => Array.BinarySearch(Items, item);

    public IEnumerator<T> GetEnumerator() => ((IEnumerable<T>) Items).GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
  }
}
