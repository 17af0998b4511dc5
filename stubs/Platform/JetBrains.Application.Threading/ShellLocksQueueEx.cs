// Stand-in for the platform's queueing of work under the read lock: the stand-in's shell runs it at once, under the lock.
using System;

namespace JetBrains.Application.Threading
{
  public static class ShellLocksQueueEx
  {
    public static void QueueReadLock(this IShellLocks locks, string name, Action action)
    {
      using (locks.UsingReadLock())
        action();
    }

    /// <summary>Runs the action under the read lock, while the lifetime lasts.</summary>
    public static void QueueReadLock(this IShellLocks locks, JetBrains.Lifetimes.Lifetime lifetime, string name, Action action)
    {
      if (lifetime.IsAlive)
        locks.QueueReadLock(name, action);
    }
  }
}
