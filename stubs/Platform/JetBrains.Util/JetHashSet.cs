// Stand-in for the platform's hash set: a derived set may override how an item is added or removed, also through ISet.
using System.Collections.Generic;

namespace JetBrains.Util
{
  public class JetHashSet<T> : HashSet<T>, ISet<T>
  {
    public JetHashSet()
    {
    }

    public JetHashSet(IEqualityComparer<T> comparer) : base(comparer)
    {
    }

    public JetHashSet(IEnumerable<T> items) : base(items)
    {
    }

    /// <summary>A set with nothing in it (a new one each time, as the platform's must not be changed).</summary>
    public static JetHashSet<T> Empty => new JetHashSet<T>();

    public void AddRange(IEnumerable<T> items)
    {
      UnionWith(items);
    }

    public static JetHashSet<T> NewInstance() => new JetHashSet<T>();

    /// <summary>Adds the item; false when the set already held it.</summary>
    public bool AddCheck(T item) => Add(item);

    /// <summary>Adds the item; false when the set already held it.</summary>
    public new virtual bool Add(T item) => base.Add(item);

    /// <summary>Removes the item; false when the set didn't hold it.</summary>
    public new virtual bool Remove(T item) => base.Remove(item);
  }
}
