// Stand-in for the platform's lifetimes that follow one another: each next one ends the one before, and all end with
// the outer lifetime.
using System;
using JetBrains.Lifetimes;

namespace JetBrains.DataFlow
{
  public sealed class SequentialLifetimes
  {
    private readonly object myLock = new object();
    private readonly Lifetime myOuter;
    private LifetimeDefinition myCurrent;

    public SequentialLifetimes(Lifetime lifetime)
    {
      myOuter = lifetime;
      lifetime.OnTermination(TerminateCurrent);
    }

    /// <summary>Ends the current lifetime and runs the action within a new one.</summary>
    public void Next(Action<Lifetime> action)
    {
      var next = Lifetimes.Define(myOuter);
      LifetimeDefinition previous;
      lock (myLock)
      {
        previous = myCurrent;
        myCurrent = next;
      }
      previous?.Terminate();
      action(next.Lifetime);
    }

    /// <summary>Ends the current lifetime and runs the action with the definition of a new one.</summary>
    public void DefineNext(Action<LifetimeDefinition> action)
    {
      var next = Lifetimes.Define(myOuter);
      LifetimeDefinition previous;
      lock (myLock)
      {
        previous = myCurrent;
        myCurrent = next;
      }
      previous?.Terminate();
      action(next);
    }

    /// <summary>Ends the current lifetime and gives a new one.</summary>
    public Lifetime Next()
    {
      Lifetime next = default;
      Next(lifetime => next = lifetime);
      return next;
    }

    /// <summary>Whether no current lifetime lives.</summary>
    public bool IsCurrentTerminated
    {
      get
      {
        lock (myLock)
          return myCurrent == null || !myCurrent.Lifetime.IsAlive;
      }
    }

    public void TerminateCurrent()
    {
      LifetimeDefinition current;
      lock (myLock)
      {
        current = myCurrent;
        myCurrent = null;
      }
      current?.Terminate();
    }
  }
}
