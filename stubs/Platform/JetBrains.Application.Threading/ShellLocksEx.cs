// Stand-in for the platform's helpers of the shell locks.
using System;
using JetBrains.Lifetimes;

namespace JetBrains.Application.Threading
{
  public static class ShellLocksEx
  {
    /// <summary>Runs the action under the read lock.</summary>
    public static void ExecuteWithReadLock(this IShellLocks locks, Action action)
    {
      using (locks.UsingReadLock())
        action();
    }

    /// <summary>Runs the action under the read lock while the lifetime lasts (the stand-ins' read lock is taken at
    /// once, or waited for while a writer holds it).</summary>
    public static void ExecuteOrQueueReadLock(this IShellLocks locks, Lifetime lifetime, string name, Action action)
    {
      if (lifetime.IsAlive)
        locks.ExecuteWithReadLock(action);
    }
  }
}
