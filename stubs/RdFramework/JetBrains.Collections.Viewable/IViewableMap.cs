// Stand-in for the protocol framework's map whose entries can be followed: a viewer gets each entry, there now or put
// later, with a lifetime that ends when the entry is removed or replaced.
using System;
using System.Collections.Generic;
using JetBrains.Lifetimes;

namespace JetBrains.Collections.Viewable
{
  public interface IViewableMap<TKey, TValue> : IDictionary<TKey, TValue>
  {
    void View(Lifetime lifetime, Action<Lifetime, TKey, TValue> handler);
  }
}
