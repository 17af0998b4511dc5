// Stand-in for the protocol framework's source of values: what is fired goes to the handlers advised.
using System;
using JetBrains.Lifetimes;

namespace JetBrains.Platform.RdFramework.Util
{
  public interface ISource<T>
  {
    void Fire(T value);

    void Advise(Lifetime lifetime, Action<T> handler);
  }
}
