// Stand-in for the platform's helper of the application's threading that runs an action when no guarded action runs.
using System;
using JetBrains.Lifetimes;

namespace JetBrains.Application.Threading
{
  public static class ThreadingGuardEx
  {
    /// <summary>Runs the action under the reentrancy guard, now or after the guarded action that runs; not once the lifetime
    /// has ended.</summary>
    public static void ExecuteOrQueueWhenNotGuarded(this IThreading threading, Lifetime lifetime, string name, Action action) =>
      threading.ReentrancyGuard.ExecuteOrQueue(name, () =>
      {
        if (lifetime.IsAlive)
          action();
      });
  }
}
