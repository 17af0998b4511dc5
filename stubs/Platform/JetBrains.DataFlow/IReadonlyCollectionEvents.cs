// Stand-in for the platform's collection whose changes can be followed, read-only to those who get it.
using System;
using System.Collections.Generic;
using JetBrains.Lifetimes;

namespace JetBrains.DataFlow
{
  public interface IReadonlyCollectionEvents<out T> : IEnumerable<T>
  {
    /// <summary>Calls the handler for each item there now and each added later, with a lifetime that ends when the item is
    /// removed or the given lifetime ends.</summary>
    void ForEachItem(Lifetime lifetime, Action<Lifetime, T> handler);
  }
}
