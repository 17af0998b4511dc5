// Stand-in for the coverage workspace's serializable sequence, as remote contracts name it among their known types: it
// holds the items it was made of.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace JetBrains.dotCover.Workspace.Contract
{
  public class CustomEnumerable<T> : IEnumerable<T>
  {
    private readonly List<T> myItems;

    public CustomEnumerable() : this(Enumerable.Empty<T>())
    {
    }

    public CustomEnumerable(IEnumerable<T> items)
    {
      myItems = items.ToList();
    }

    public IEnumerator<T> GetEnumerator() => myItems.GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
  }
}
