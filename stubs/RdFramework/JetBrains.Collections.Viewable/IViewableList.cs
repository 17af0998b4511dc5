// Stand-in for the protocol framework's list whose items can be followed: a viewer gets each item, there now or added
// later, with a lifetime that ends when the item is removed or replaced.
using System;
using System.Collections.Generic;
using JetBrains.Lifetimes;

namespace JetBrains.Collections.Viewable
{
  public interface IViewableList<T> : IList<T>
  {
    void View(Lifetime lifetime, Action<Lifetime, T> handler);
  }
}
