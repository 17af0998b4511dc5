// Stand-in for the platform's running of an action on the main thread once no read lock is held: the stand-in's readers
// take the lock around short work, so the action is queued on the main thread, where it waits behind them.
using System;
using JetBrains.Lifetimes;

namespace JetBrains.Application.Threading
{
  public static class ShellLocksNoReadLocksEx
  {
    /// <summary>The name and the time that readers are given to let go are for reading only.</summary>
    public static void ExecuteOrQueueWhenNoReadLocks(this IShellLocks locks, Lifetime lifetime, string name, Action action, TimeSpan interruptTimeout) =>
      locks.Dispatcher.BeginInvoke(lifetime, name, action);
  }
}
