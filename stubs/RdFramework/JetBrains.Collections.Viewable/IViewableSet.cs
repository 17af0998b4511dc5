// Stand-in for the protocol framework's set whose items can be followed: a viewer gets each item, there now or added
// later, with a lifetime that ends when the item is removed.
using System;
using System.Collections.Generic;
using JetBrains.Lifetimes;

namespace JetBrains.Collections.Viewable
{
  public interface IViewableSet<T> : ICollection<T>
  {
    void View(Lifetime lifetime, Action<Lifetime, T> handler);

    /// <summary>Adds the item; false when the set holds it already.</summary>
    new bool Add(T item);
  }
}
