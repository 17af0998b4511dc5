// Stand-in for the platform's signal implementation: calls the handlers advised and still alive, in the order they were advised.
using System;
using System.Collections.Generic;
using JetBrains.Lifetimes;

namespace JetBrains.DataFlow
{
  public class Signal<T> : ISignal<T>
  {
    private readonly List<Action<T>> myHandlers = new List<Action<T>>();

    public Signal()
    {
    }

    /// <summary>A signal that drops its handlers when the lifetime ends; the name is for reading only.</summary>
    public Signal(Lifetime lifetime, string name)
    {
      lifetime.OnTermination(() =>
      {
        lock (myHandlers)
          myHandlers.Clear();
      });
    }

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

    /// <summary>Calls the handler on each later fire, without the value.</summary>
    public void Advise_NoAcknowledgement(Lifetime lifetime, Action handler) => Advise(lifetime, _ => handler());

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
