// Stand-in for the platform's start of work on the main thread under the read lock, while a lifetime lasts: the task
// that ends with the work, cancelled when the lifetime ends first.
using System;
using System.Threading.Tasks;
using JetBrains.Lifetimes;

namespace JetBrains.Application.Threading
{
  public static class ShellLocksStartMainReadEx
  {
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
