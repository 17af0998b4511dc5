// Stand-in for the platform's signal that asks its handler for a value (e.g. a tooltip's text when the host is about to
// show it): the last handler advised and still alive answers.
using System;
using System.Collections.Generic;
using JetBrains.Lifetimes;

namespace JetBrains.DataFlow
{
  public class OutSignal<T>
  {
    private readonly List<Func<T>> myHandlers = new List<Func<T>>();

    public void Advise_Out(Lifetime lifetime, Func<T> handler)
    {
      lock (myHandlers)
        myHandlers.Add(handler);
      lifetime.OnTermination(() =>
      {
        lock (myHandlers)
          myHandlers.Remove(handler);
      });
    }

    /// <summary>The answer of the last handler; the default when none is advised.</summary>
    public T Fire()
    {
      Func<T> handler;
      lock (myHandlers)
        handler = myHandlers.Count > 0 ? myHandlers[myHandlers.Count - 1] : null;
      return handler != null ? handler() : default;
    }
  }
}
