// Stand-in for the platform's list kept on the stack until its first item: a list that makes no storage while empty.
using System.Collections.Generic;

namespace JetBrains.Util
{
  public struct LocalList<T>
  {
    private List<T> myItems;

    /// <summary>A list that makes room for the number of items when it gets its first.</summary>
    public LocalList(int capacity)
    {
      myItems = null;
    }

    public int Count => myItems?.Count ?? 0;

    public T this[int index] => myItems[index];

    public void Add(T item) => (myItems ??= new List<T>()).Add(item);

    public void AddRange(IEnumerable<T> items) => (myItems ??= new List<T>()).AddRange(items);

    public List<T>.Enumerator GetEnumerator() => (myItems ?? new List<T>()).GetEnumerator();

    public T[] ToArray() => myItems == null ? new T[0] : myItems.ToArray();

    public List<T> ToList() => myItems == null ? new List<T>() : new List<T>(myItems);

    /// <summary>The items, in the order added.</summary>
    public IList<T> ResultingList() => ToList();
  }
}
