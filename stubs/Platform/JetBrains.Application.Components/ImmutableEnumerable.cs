// Stand-in for the platform's enumerable that does not change once made, over the items given.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace JetBrains.Application.Components
{
  public sealed class ImmutableEnumerable<T> : IImmutableEnumerable<T>
  {
    private readonly T[] myItems;

    public ImmutableEnumerable(IEnumerable<T> items)
    {
      myItems = items.ToArray();
    }

    public IEnumerator<T> GetEnumerator() => ((IEnumerable<T>) myItems).GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
  }
}
