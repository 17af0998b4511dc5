// Stand-in for the platform's lifetime: what is registered on it is undone when its definition terminates; the eternal lifetime never does.
using System;

namespace JetBrains.Lifetimes
{
  public readonly struct Lifetime
  {
    private readonly LifetimeDefinition myDefinition;

    internal Lifetime(LifetimeDefinition definition)
    {
      myDefinition = definition;
    }

    public static Lifetime Eternal => default;

    public bool IsAlive => myDefinition == null || myDefinition.IsAlive;

    public void OnTermination(Action action)
    {
      myDefinition?.OnTermination(action);
    }

    public bool IsTerminated => !IsAlive;

    /// <summary>Runs the action when the lifetime ends, or at once when it has ended already.</summary>
    public void AddAction(Action action) => OnTermination(action);

    /// <summary>Disposes the object when the lifetime ends.</summary>
    public void AddDispose(IDisposable disposable) => OnTermination(disposable.Dispose);

    /// <summary>Runs the function within a lifetime that ends when it returns, and hands back its result.</summary>
    public static T Using<T>(Func<Lifetime, T> function)
    {
      var definition = new LifetimeDefinition();
      try
      {
        return function(definition.Lifetime);
      }
      finally
      {
        definition.Terminate();
      }
    }
  }
}
