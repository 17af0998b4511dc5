// Stand-in for the protocol framework's source of values: handlers advised for a lifetime get each value until it ends.
using System;
using JetBrains.Lifetimes;

namespace JetBrains.Collections.Viewable
{
  public interface ISource<out T>
  {
    void Advise(Lifetime lifetime, Action<T> handler);
  }
}
