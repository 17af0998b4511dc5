// Stand-in for the profilers' data pipe: a source of values that subscribers get as they come, while their lifetimes
// last.
using System;
using JetBrains.Lifetimes;

namespace JetBrains.Common.Util.DataPipes
{
  public interface IDataProvider<out T>
  {
    void Subscribe(Lifetime lifetime, Action<T> handler);
  }
}
