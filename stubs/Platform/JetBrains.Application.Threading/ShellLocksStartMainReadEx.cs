// Stand-in for the platform's start of work on the main thread under the read lock, while a lifetime lasts: the task
// that ends with the work, cancelled when the lifetime ends first.
using System;
using System.Threading.Tasks;
using JetBrains.Lifetimes;

namespace JetBrains.Application.Threading
{
  public static class ShellLocksStartMainReadEx
  {
    /// <summary>The function's value, computed under the read lock when the main thread runs it.</summary>
    public static Task<T> StartMainRead<T>(this IShellLocks locks, Lifetime lifetime, Func<T> function)
    {
      var completion = new TaskCompletionSource<T>();
      locks.ExecuteOrQueueReadLock(lifetime, "StartMainRead", () =>
      {
        try
        {
          completion.TrySetResult(function());
        }
        catch (Exception exception)
        {
          completion.TrySetException(exception);
        }
      });
      lifetime.OnTermination(() => completion.TrySetCanceled());
      return completion.Task;
    }

    /// <summary>The function's value, computed under a read lock off the main thread.</summary>
    public static Task<T> StartBackgroundRead<T>(this IShellLocks locks, Lifetime lifetime, Func<T> function) =>
      Task.Run(() =>
      {
        using (locks.UsingReadLock())
          return function();
      });

    /// <summary>Whether the caller may read the shared state: the stand-in's locks give reads to every thread.</summary>
    public static bool IsReadAccessAllowed(this IShellLocks locks) => true;

    public static Task StartMainRead(this IShellLocks locks, Lifetime lifetime, Action action)
    {
      var completion = new TaskCompletionSource<bool>();
      locks.ExecuteOrQueueReadLock(lifetime, "StartMainRead", () =>
      {
        try
        {
          action();
          completion.TrySetResult(true);
        }
        catch (Exception exception)
        {
          completion.TrySetException(exception);
        }
      });
      lifetime.OnTermination(() => completion.TrySetCanceled());
      return completion.Task;
    }
  }
}
