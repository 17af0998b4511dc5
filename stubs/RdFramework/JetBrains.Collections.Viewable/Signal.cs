// Stand-in for the protocol framework's local signal: calls the handlers advised and still alive, in the order they
// were advised.
using System;
using System.Collections.Generic;
using JetBrains.Lifetimes;

namespace JetBrains.Collections.Viewable
{
  public class Signal<T> : ISignal<T>
  {
    private readonly List<Action<T>> myHandlers = new List<Action<T>>();

    public void Advise(Lifetime lifetime, Action<T> handler)
    {
      if (!lifetime.IsAlive)
        return;
      lock (myHandlers)
        myHandlers.Add(handler);
      lifetime.OnTermination(() =>
      {
        lock (myHandlers)
          myHandlers.Remove(handler);
      });
    }

    public void Fire(T value)
    {
      Action<T>[] handlers;
      lock (myHandlers)
        handlers = myHandlers.ToArray();
      foreach (var handler in handlers)
        handler(value);
    }
  }
}
