// Stand-in for the platform's running of work under the write lock of the model as soon as it can be taken, on the main
// thread.
using System;
using System.Threading.Tasks;
using JetBrains.Lifetimes;

namespace JetBrains.Application.Threading
{
  public static class ShellLocksWriteWhenAvailableEx
  {
    /// <summary>The task ends once the action has run on the main thread under the write lock (cancelled when the lifetime
    /// ends first); the name and the time to wait for the lock, in milliseconds, are for reading only.</summary>
    public static Task ExecuteOrQueueWithWriteLockWhenAvailableEx(this IShellLocks locks, Lifetime lifetime, string name, Action action, int timeout)
    {
      var done = new TaskCompletionSource<bool>();
      void Run()
      {
        if (!lifetime.IsAlive)
        {
          done.TrySetCanceled();
          return;
        }
        try
        {
          locks.ExecuteWithWriteLock(action);
          done.TrySetResult(true);
        }
        catch (Exception exception)
        {
          done.TrySetException(exception);
        }
      }
      if (locks.Dispatcher.CheckAccess())
        Run();
      else
        locks.Dispatcher.BeginInvoke(name, Run);
      return done.Task;
    }

    public static void UsingWriteLock(this IShellLocks locks, Action action) => locks.ExecuteWithWriteLock(action);
  }
}
