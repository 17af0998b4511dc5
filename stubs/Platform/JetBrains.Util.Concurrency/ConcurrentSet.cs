// Stand-in for the platform's set that any thread may change and read at once.
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace JetBrains.Util.Concurrency
{
  public class ConcurrentSet<T> : IEnumerable<T>
  {
    private readonly ConcurrentDictionary<T, bool> myItems = new ConcurrentDictionary<T, bool>();

    public int Count => myItems.Count;

    /// <summary>False when the set held the item already.</summary>
    public bool Add(T item) => myItems.TryAdd(item, true);

    /// <summary>False when the set didn't hold the item.</summary>
    public bool Remove(T item) => myItems.TryRemove(item, out _);

    public bool Contains(T item) => myItems.ContainsKey(item);

    public void Clear() => myItems.Clear();

    public IEnumerator<T> GetEnumerator() => myItems.Keys.GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
  }
}
