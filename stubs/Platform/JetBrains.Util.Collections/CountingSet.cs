// Stand-in for the platform's counting set: how many times each item was added and not yet removed.
using System.Collections.Generic;

namespace JetBrains.Util.Collections
{
  public class CountingSet<T>
  {
    private readonly Dictionary<T, int> myCounts = new Dictionary<T, int>();

    /// <summary>Adds the item once more; the count it has after.</summary>
    public int Add(T item)
    {
      myCounts.TryGetValue(item, out var count);
      myCounts[item] = ++count;
      return count;
    }

    /// <summary>Removes the item once; the count it has after (the item goes at 0).</summary>
    public int Remove(T item)
    {
      if (!myCounts.TryGetValue(item, out var count))
        return 0;
      if (--count == 0)
        myCounts.Remove(item);
      else
        myCounts[item] = count;
      return count;
    }
  }
}
