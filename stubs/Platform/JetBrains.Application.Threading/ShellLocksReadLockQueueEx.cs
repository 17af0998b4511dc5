// Stand-in for the platform's queue of work under the read lock for as long as the shell lives.
using System;
using JetBrains.Lifetimes;

namespace JetBrains.Application.Threading
{
  public static class ShellLocksReadLockQueueEx
  {
    /// <summary>Runs the action under the read lock, now or when it can be had.</summary>
    public static void ExecuteOrQueueReadLockEx(this IShellLocks locks, string name, Action action) =>
      locks.ExecuteOrQueueReadLockEx(Lifetime.Eternal, name, action);
  }
}
