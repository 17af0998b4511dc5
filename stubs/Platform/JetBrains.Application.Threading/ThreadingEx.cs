// Stand-in for the platform's helpers of the application's threading: an action run at once on the main thread or
// queued there, and an action repeated at an interval while a lifetime lives.
using System;
using JetBrains.Lifetimes;

namespace JetBrains.Application.Threading
{
  public static class ThreadingEx
  {
    public static void ExecuteOrQueueEx(this IThreading threading, Lifetime lifetime, string name, Action action) =>
      threading.ExecuteOrQueue(lifetime, name, action);

    /// <summary>Runs the action after each interval, the next interval counted from the end of the last run, until the
    /// lifetime ends.</summary>
    public static void QueueRecurring(this IThreading threading, Lifetime lifetime, string name, TimeSpan interval, Action action) =>
      threading.QueueAt(lifetime, name, interval, () =>
      {
        action();
        threading.QueueRecurring(lifetime, name, interval, action);
      });
  }
}
