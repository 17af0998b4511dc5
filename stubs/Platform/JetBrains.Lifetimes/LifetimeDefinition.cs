// Stand-in for the platform's lifetime definition: owns a lifetime and, on Terminate (or Dispose), runs the actions registered on it in
// reverse order.
using System;
using System.Collections.Generic;

namespace JetBrains.Lifetimes
{
  public class LifetimeDefinition : IDisposable
  {
    private readonly List<Action> myTerminationActions = new List<Action>();

    public Lifetime Lifetime => new Lifetime(this);

    public bool IsAlive { get; private set; } = true;

    public bool IsTerminated => !IsAlive;

    internal void OnTermination(Action action)
    {
      lock (myTerminationActions)
      {
        if (IsAlive)
        {
          myTerminationActions.Add(action);
          return;
        }
      }
      action();
    }

    public void Dispose() => Terminate();

    public void Terminate()
    {
      Action[] actions;
      lock (myTerminationActions)
      {
        if (!IsAlive)
          return;
        IsAlive = false;
        actions = myTerminationActions.ToArray();
        myTerminationActions.Clear();
      }
      for (var i = actions.Length - 1; i >= 0; i--)
        actions[i]();
    }
  }
}
