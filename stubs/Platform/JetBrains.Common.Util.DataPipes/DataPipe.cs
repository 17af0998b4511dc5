// Stand-in for the platform's data pipe made by an operator: its values come from the sources it subscribes to, anew
// for each of its own subscribers.
using System;
using JetBrains.Lifetimes;

namespace JetBrains.Common.Util.DataPipes
{
  internal sealed class DataPipe<T> : IDataProvider<T>
  {
    private readonly Action<Lifetime, Action<T>> mySubscribe;

    /// <summary>The action subscribes to the sources for the lifetime and pushes each value it makes.</summary>
    public DataPipe(Action<Lifetime, Action<T>> subscribe)
    {
      mySubscribe = subscribe;
    }

    public void Subscribe(Lifetime lifetime, Action<T> handler)
    {
      if (lifetime.IsAlive)
        mySubscribe(lifetime, value =>
        {
          if (lifetime.IsAlive)
            handler(value);
        });
    }
  }
}
