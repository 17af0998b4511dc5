// Stand-in for the platform's queueing of work on the shell's locks, called as a static method: under the read lock.
using System;

namespace JetBrains.Application.Threading
{
  public static class IShellLocksEx
  {
    public static void QueueReadLock(IShellLocks locks, string name, Action action) => locks.QueueReadLock(name, action);

    public static void ExecuteOrQueueReadLock(IShellLocks locks, JetBrains.Lifetimes.Lifetime lifetime, string name, Action action) =>
      locks.ExecuteOrQueueReadLock(lifetime, name, action);
  }
}
