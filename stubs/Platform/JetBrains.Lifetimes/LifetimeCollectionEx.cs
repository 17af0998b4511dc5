// Stand-in for the platform's helper that keeps an item in a collection while a lifetime lasts.
using System.Collections.Generic;

namespace JetBrains.Lifetimes
{
  public static class LifetimeCollectionEx
  {
    /// <summary>Adds the item now and removes it when the lifetime ends.</summary>
    public static void Add<T>(this ICollection<T> collection, Lifetime lifetime, T item)
    {
      collection.Add(item);
      lifetime.OnTermination(() => collection.Remove(item));
    }
  }
}
