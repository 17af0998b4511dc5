// Stand-in for the platform's list of the components of a type, all of them made by the time it is given.
using System.Collections;
using System.Collections.Generic;

namespace JetBrains.Application.Components
{
  public sealed class ReadyImmutableList<T> : IReadyImmutableList<T>
  {
    private readonly IList<T> myItems;

    public ReadyImmutableList(IList<T> items)
    {
      myItems = items;
    }

    public int Count => myItems.Count;

    public T this[int index] => myItems[index];

    public IEnumerator<T> GetEnumerator() => myItems.GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
  }
}
