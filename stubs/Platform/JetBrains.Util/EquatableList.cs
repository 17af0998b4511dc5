// Stand-in for the platform's list that equals another of equal items in the same order.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace JetBrains.Util
{
  public sealed class EquatableList<T> : IReadOnlyList<T>
  {
    private readonly T[] myItems;

    /// <summary>A list over the array given (not copied).</summary>
    public EquatableList(T[] items)
    {
      myItems = items;
    }

    public T this[int index]
    {
      get => myItems[index];
      set => myItems[index] = value;
    }

    public int Count => myItems.Length;

    public IEnumerator<T> GetEnumerator() => ((IEnumerable<T>) myItems).GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

    public override bool Equals(object obj) => obj is EquatableList<T> other && myItems.SequenceEqual(other.myItems);

    public override int GetHashCode() => myItems.Aggregate(myItems.Length, (hash, item) => hash * 31 + (item?.GetHashCode() ?? 0));
  }
}
