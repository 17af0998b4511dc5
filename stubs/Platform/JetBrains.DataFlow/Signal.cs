// Stand-in for the platform's signal implementation: calls the handlers advised and still alive, in the order they were advised.
// A signal made read-only is fired only by the owner of its token.
using System;
using System.Collections.Generic;
using JetBrains.Lifetimes;

namespace JetBrains.DataFlow
{
  public class Signal<T> : ISignal<T>, IDisposable
  {
    private readonly List<Action<T>> myHandlers = new List<Action<T>>();
    private StandardPreconditions.ReadonlyToken myReadonlyToken;

    public Signal()
    {
    }

    /// <summary>The name is for reading only.</summary>
    public Signal(string name)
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

    /// <summary>Drops the handlers advised.</summary>
    public void Dispose() => ClearHandlers();

    /// <summary>Drops the handlers advised.</summary>
    internal void ClearHandlers()
    {
      lock (myHandlers)
        myHandlers.Clear();
    }

    public void Fire(T value)
    {
      if (myReadonlyToken != null)
        throw new InvalidOperationException("Only the owner of the signal fires it");
      FireHandlers(value);
    }

    /// <summary>Lets the signal be fired only with the token, until the lifetime ends.</summary>
    internal void EnsureReadonly(Lifetime lifetime, StandardPreconditions.ReadonlyToken token)
    {
      myReadonlyToken = token;
      lifetime.OnTermination(() => myReadonlyToken = null);
    }

    /// <summary>Fires the value, given the token that the signal was made read-only with.</summary>
    internal void Fire(T value, StandardPreconditions.ReadonlyToken token)
    {
      if (myReadonlyToken != null && myReadonlyToken != token)
        throw new InvalidOperationException("Not the token of the signal's owner");
      FireHandlers(value);
    }

    private void FireHandlers(T value)
    {
      Action<T>[] handlers;
      lock (myHandlers)
        handlers = myHandlers.ToArray();
      foreach (var handler in handlers)
        handler(value);
    }
  }
}
