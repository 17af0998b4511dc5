// Stand-in for the platform's recurring action on the main thread that runs until it is disposed.
using System;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;

namespace JetBrains.Application.Threading
{
  public static class ShellLocksRecurringEx
  {
    /// <summary>Runs the action after each interval until the result is disposed.</summary>
    public static IDisposable QueueRecurring(this IShellLocks locks, string name, TimeSpan interval, Action action)
    {
      var definition = new LifetimeDefinition();
      locks.QueueRecurring(definition.Lifetime, name, interval, action);
      return Disposable.CreateAction(definition.Terminate);
    }
  }
}
