// Stand-in for the platform's hash set.
using System.Collections.Generic;

namespace JetBrains.Util
{
  public class JetHashSet<T> : HashSet<T>
  {
    public JetHashSet()
    {
    }

    public JetHashSet(IEqualityComparer<T> comparer) : base(comparer)
    {
    }

    public void AddRange(IEnumerable<T> items)
    {
      UnionWith(items);
    }
  }
}
