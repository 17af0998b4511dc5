// Stand-in for the platform's collection that holds few items without allocating much: a read-only list of them.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace JetBrains.Util.DataStructures
{
  public struct HybridCollection<T> : IEnumerable<T>
  {
    private readonly T[] myItems;

    public HybridCollection(IEnumerable<T> items)
    {
      myItems = items.ToArray();
    }

    public int Count => myItems?.Length ?? 0;

    public IEnumerator<T> GetEnumerator() => ((IEnumerable<T>) (myItems ?? new T[0])).GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
  }
}
