using System;
using System.Threading.Tasks;
using JetBrains.Annotations;
using JetBrains.Lifetimes;
using JetBrains.Threading;

namespace JetBrains.Platform.Test.Integration.FrameworkCommon.Helpers
{
  public static class InTestTaskEx
  {
    /// <summary>
    /// Waits up to the timeout and returns the result; failure, cancellation and timeout each
    /// become InvalidOperationException, with the original fault kept as the inner exception.
    /// </summary>
    public async static Task<T> GetResultWithTimeoutAsync<T>([NotNull] this Task<T> task, [NotNull] Lifetime lifetime, TimeSpan timeout, string taskName = null)
    {
      if (task == null) throw new ArgumentNullException("task");

      // Ending the lifetime cancels the delay, which also ends the wait; if the task is still
      // running then, this reports a timeout.
      await Task.WhenAny(task, Task.Delay(timeout, lifetime));
      // Faults and cancellation are checked first, so a task that failed just before the deadline
      // is reported as failed and not as timed out.
      if (task.IsFaulted)
        throw new InvalidOperationException(String.Format("{0} has failed.", taskName ?? "The task"), task.Exception); //rethrow correct stacktrace

      if (task.IsCanceled)
        throw new InvalidOperationException(String.Format("{0} has been canceled.", taskName ?? "The task"));

      //At this point, either the timeout expired and the task completed, or timeout completed and the task is still in progress.
      if (task.IsCompleted)
        return task.Result;

      throw new InvalidOperationException(String.Format("The timeout {0} has expired while waiting for {1} to complete.", timeout, taskName ?? "the task"));
    }

    /// <summary>
    /// Like GetResultWithTimeoutAsync, but with no result; with Ignore a timeout returns false
    /// instead of throwing.
    /// </summary>
    public async static Task<bool> RunWithTimeoutAsync([NotNull] this Task task,
                                                       [NotNull] Lifetime lifetime, TimeSpan timeout,
                                                       OnWaitTimeout ontimeout = OnWaitTimeout.Fail,
                                                       string taskName = null)
    {
      if (task == null) throw new ArgumentNullException("task");

      await Task.WhenAny(task, Task.Delay(timeout, lifetime));
      if (task.IsFaulted)
        throw new InvalidOperationException((taskName ?? "The task") + " has failed.", task.Exception); //rethrow correct stacktrace

      if (task.IsCanceled)
        throw new InvalidOperationException((taskName ?? "The task") + " has been canceled.");

      //At this point, either the timeout expired and the task completed, or timeout completed and the task is still in progress.
      if (task.IsCompleted)
        return true;

      //task didn't complete prior the timeout expired
      if (ontimeout == OnWaitTimeout.Ignore)
        return false;

      throw new InvalidOperationException(string.Format("The timeout {0} has expired while waiting for {1} to complete.", timeout, taskName ?? "the task"));
    }
  }
}
