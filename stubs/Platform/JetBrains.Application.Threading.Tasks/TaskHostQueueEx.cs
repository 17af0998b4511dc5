// Stand-in for the platform's queueing of an action on a task host, with the task that ends once it has run.
using System;
using System.Threading.Tasks;
using JetBrains.Lifetimes;
using JetBrains.Util.Threading.Tasks;

namespace JetBrains.Application.Threading.Tasks
{
  public static class TaskHostQueueEx
  {
    /// <summary>The task is cancelled when the lifetime has ended before the action runs.</summary>
    public static Task Queue(this ITaskHost host, Lifetime lifetime, Action action)
    {
      var done = new TaskCompletionSource<bool>();
      host.Queue(Lifetime.Eternal, () =>
      {
        if (!lifetime.IsAlive)
        {
          done.TrySetCanceled();
          return;
        }
        try
        {
          action();
          done.TrySetResult(true);
        }
        catch (Exception exception)
        {
          done.TrySetException(exception);
        }
      }, TaskPriority.Normal);
      return done.Task;
    }
  }
}
