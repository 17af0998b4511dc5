// Stand-in for the profilers' data pipe that values are put into: each value goes to the subscribers alive, and a
// subscriber that comes later gets the last value first. Whether anyone listens is told to those who track it.
using System;
using System.Collections.Generic;
using JetBrains.Lifetimes;

namespace JetBrains.Common.Util.DataPipes
{
  internal sealed class DataController<T> : IDataController<T>
  {
    private readonly object myLock = new object();
    private readonly List<Action<T>> myHandlers = new List<Action<T>>();
    private readonly List<Action<bool>> myActivationHandlers = new List<Action<bool>>();
    private T myValue;
    private bool myHasValue;

    public DataController()
    {
    }

    public DataController(T value)
    {
      myValue = value;
      myHasValue = true;
    }

    public T Value
    {
      get
      {
        lock (myLock)
          return myValue;
      }
      set
      {
        Action<T>[] handlers;
        lock (myLock)
        {
          myValue = value;
          myHasValue = true;
          handlers = myHandlers.ToArray();
        }
        foreach (var handler in handlers)
          handler(value);
      }
    }

    public void Subscribe(Lifetime lifetime, Action<T> handler)
    {
      Action<bool>[] activated = null;
      bool hasValue;
      T value;
      lock (myLock)
      {
        myHandlers.Add(handler);
        if (myHandlers.Count == 1)
          activated = myActivationHandlers.ToArray();
        hasValue = myHasValue;
        value = myValue;
      }
      lifetime.OnTermination(() =>
      {
        Action<bool>[] deactivated = null;
        lock (myLock)
        {
          myHandlers.Remove(handler);
          if (myHandlers.Count == 0)
            deactivated = myActivationHandlers.ToArray();
        }
        foreach (var action in deactivated ?? new Action<bool>[0])
          action(false);
      });
      foreach (var action in activated ?? new Action<bool>[0])
        action(true);
      if (hasValue)
        handler(value);
    }

    /// <summary>The action is told true when the first subscriber comes and false when the last one goes.</summary>
    public void TrackActivation(Action<bool> action)
    {
      bool active;
      lock (myLock)
      {
        myActivationHandlers.Add(action);
        active = myHandlers.Count > 0;
      }
      if (active)
        action(true);
    }
  }
}
