// Stand-in for the platform's bindable set: a bindable collection that holds each item once, by its comparer.
using System.Collections.Generic;
using System.Linq;

namespace JetBrains.Application.UI.BindableLinq.Collections
{
  public class BindableSetCollectionWithoutIndexTracking<T> : BindableCollection<T>
  {
    private readonly IEqualityComparer<T> myComparer;

    public BindableSetCollectionWithoutIndexTracking(IEnumerable<T> items, object readLock, object writeLock, IEqualityComparer<T> comparer)
      : base(new List<T>(), readLock, writeLock)
    {
      myComparer = comparer;
      AddRange(items);
    }

    /// <summary>Adds the item unless the set holds it already.</summary>
    public new void Add(T item)
    {
      if (!this.Contains(item, myComparer))
        base.Add(item);
    }

    public new void AddRange(IEnumerable<T> items)
    {
      foreach (var item in items.ToList())
        Add(item);
    }
  }
}
