// Stand-in for the protocol framework's sink: the values that come in go to the handlers advised.
using System;
using JetBrains.Lifetimes;

namespace JetBrains.Platform.RdFramework.Util
{
  public interface ISink<T>
  {
    void Advise(Lifetime lifetime, Action<T> handler);
  }
}
