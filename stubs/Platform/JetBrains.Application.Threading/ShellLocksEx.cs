// Stand-in for the platform's helpers of the shell locks: actions under the read lock, or on the main thread.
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

    /// <summary>Runs the action under the read lock and the reentrancy guard while the lifetime lasts (the stand-ins' read
    /// lock is taken at once, or waited for while a writer holds it; the guard is the one that runs, else taken now).</summary>
    public static void ExecuteOrQueueReadLock(this IShellLocks locks, Lifetime lifetime, string name, Action action)
    {
      if (!lifetime.IsAlive)
        return;
      if (locks.ReentrancyGuard.IsExecuting)
        locks.ExecuteWithReadLock(action);
      else
        locks.ReentrancyGuard.TryExecute(name, () => locks.ExecuteWithReadLock(action));
    }

    /// <summary>Runs the action under the read lock, now or when it can be had, while the lifetime lasts.</summary>
    public static void ExecuteOrQueueReadLockEx(this IShellLocks locks, Lifetime lifetime, string name, Action action) =>
      locks.ExecuteOrQueueReadLock(lifetime, name, action);

    public static void ExecuteOrQueueReadLock(this IShellLocks locks, string name, Action action) =>
      locks.ExecuteOrQueueReadLock(Lifetime.Eternal, name, action);

    /// <summary>Runs the action under the reentrancy guard, now or after the guarded action that runs; not once the lifetime
    /// has ended.</summary>
    public static void ExecuteOrQueueWhenNotGuarded(this IShellLocks locks, Lifetime lifetime, string name, Action action) =>
      locks.ReentrancyGuard.ExecuteOrQueue(name, () =>
      {
        if (lifetime.IsAlive)
          action();
      });

    /// <summary>The function's result, made under the read lock on the main thread (now there, else queued there); cancelled
    /// when the lifetime has ended first.</summary>
    public static System.Threading.Tasks.Task<T> ExecuteOrQueueReadLockAsync<T>(this IShellLocks locks, Lifetime lifetime, string name, Func<T> function)
    {
      var result = new System.Threading.Tasks.TaskCompletionSource<T>();
      locks.ExecuteOrQueue(lifetime, name, () =>
      {
        try
        {
          using (locks.UsingReadLock())
            result.TrySetResult(function());
        }
        catch (Exception exception)
        {
          result.TrySetException(exception);
        }
      });
      lifetime.OnTermination(() => result.TrySetCanceled());
      return result.Task;
    }

    /// <summary>Runs the action on the main thread under the reentrancy guard after each interval, the next interval
    /// counted from the end of the last run, until the lifetime ends.</summary>
    public static void QueueRecurring(this IShellLocks locks, Lifetime lifetime, string name, TimeSpan interval, Action action) =>
      System.Threading.Tasks.Task.Delay(interval).ContinueWith(_ => locks.ExecuteOrQueue(lifetime, name, () =>
      {
        locks.ReentrancyGuard.ExecuteOrQueue(name, action);
        locks.QueueRecurring(lifetime, name, interval, action);
      }));

    /// <summary>As ExecuteOrQueue: now on the main thread, else queued there, while the lifetime lasts.</summary>
    public static void ExecuteOrQueueEx(this IShellLocks locks, Lifetime lifetime, string name, Action action) =>
      locks.ExecuteOrQueue(lifetime, name, action);

    /// <summary>Runs the action now on the main thread, else queues it there, while the lifetime lasts.</summary>
    public static void ExecuteOrQueue(this IShellLocks locks, Lifetime lifetime, string name, Action action)
    {
      if (locks.Dispatcher.CheckAccess())
      {
        if (lifetime.IsAlive)
          action();
      }
      else
        locks.Dispatcher.BeginInvoke(name, () =>
        {
          if (lifetime.IsAlive)
            action();
        });
    }

    /// <summary>Runs the action under the read lock once it can be had (the stand-ins' read lock is taken at once, or
    /// waited for while a writer holds it), while the lifetime lasts; the task ends when it ran.</summary>
    public static System.Threading.Tasks.Task ExecuteOrQueueWithReadLockWhenReadLockAvailable(this IShellLocks locks, Lifetime lifetime, string name,
      TimeSpan retry, Action action) =>
      locks.ExecuteOrQueueWithReadLockWhenReadLockAvailable(lifetime, name, retry, () =>
      {
        action();
        return true;
      });

    /// <summary>As the action's, with the function's value as the task's.</summary>
    public static System.Threading.Tasks.Task<T> ExecuteOrQueueWithReadLockWhenReadLockAvailable<T>(this IShellLocks locks, Lifetime lifetime, string name,
      TimeSpan retry, Func<T> function) => locks.ExecuteOrQueueReadLockAsync(lifetime, name, function);

    /// <summary>Queues the action on the main thread, to run later while the lifetime lasts.</summary>
    public static void Queue(this IShellLocks locks, Lifetime lifetime, string name, Action action) =>
      locks.Dispatcher.BeginInvoke(name, () =>
      {
        if (lifetime.IsAlive)
          action();
      });
  }
}
