// Stand-in for the platform's signal: handlers advised for a lifetime get each fired value until that lifetime ends.
using System;
using JetBrains.Lifetimes;

namespace JetBrains.DataFlow
{
  public interface ISignal<T>
  {
    void Advise(Lifetime lifetime, Action<T> handler);

    void Fire(T value);
  }
}
