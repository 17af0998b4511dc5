// Stand-in for the protocol framework's map: entries kept in step with the other side, each one viewed for as long as it stays.
using System;
using JetBrains.Lifetimes;

namespace JetBrains.Platform.RdFramework.Util
{
  public interface IViewableMap<TKey, TValue>
  {
    TValue this[TKey key] { set; }

    bool Remove(TKey key);

    /// <summary>The handler gets each entry, now and later, with a lifetime that ends when the entry is removed or replaced.</summary>
    void View(Lifetime lifetime, Action<Lifetime, TKey, TValue> handler);
  }
}
