// Stand-in for the protocol framework's helpers of its viewable collections: an item added for a lifetime.
using JetBrains.Lifetimes;

namespace JetBrains.Collections.Viewable
{
  public static class ViewableCollectionEx
  {
    /// <summary>Adds the item and removes it when the lifetime ends.</summary>
    public static void Add<T>(this IViewableSet<T> set, Lifetime lifetime, T item)
    {
      set.Add(item);
      lifetime.OnTermination(() => set.Remove(item));
    }
  }
}
