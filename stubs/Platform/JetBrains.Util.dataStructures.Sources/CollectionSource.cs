// Stand-in for the platform's source of a collection's items, read when enumerated.
using System.Collections;
using System.Collections.Generic;

namespace JetBrains.Util.dataStructures.Sources
{
  public readonly struct CollectionSource<T> : IEnumerable<T>
  {
    private readonly IEnumerable<T> myItems;

    public CollectionSource(IEnumerable<T> items)
    {
      myItems = items;
    }

    public IEnumerator<T> GetEnumerator() => (myItems ?? new T[0]).GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
  }
}
