// Stand-in for the platform's processor of items one after another: each item sent is processed on the scheduler
// once those before it are done, unless the lifetime it was sent for has ended by then; its task ends with the result.
using System;
using System.Threading;
using System.Threading.Tasks;
using JetBrains.Lifetimes;

namespace JetBrains.Application.Threading.Tasks
{
  public class SequentialItemsProcessor<TItem, TResult>
  {
    private readonly object myLock = new object();
    private readonly Lifetime myLifetime;
    private readonly Func<Lifetime, TItem, Task<TResult>> myProcess;
    private readonly TaskScheduler myScheduler;
    private Task myLast = Task.CompletedTask;

    /// <summary>The name and the queue's bound are for reading only.</summary>
    public SequentialItemsProcessor(string name, Lifetime lifetime, Func<Lifetime, TItem, Task<TResult>> process, TaskScheduler scheduler, int maxQueueLength)
    {
      myLifetime = lifetime;
      myProcess = process;
      myScheduler = scheduler;
    }

    public Task<TResult> SendAsync(Lifetime lifetime, TItem item)
    {
      var result = new TaskCompletionSource<TResult>();
      lock (myLock)
        myLast = myLast.ContinueWith(_ => Task.Factory.StartNew(async () =>
        {
          if (!lifetime.IsAlive || !myLifetime.IsAlive)
          {
            result.TrySetCanceled();
            return;
          }
          try
          {
            result.TrySetResult(await myProcess(lifetime, item));
          }
          catch (OperationCanceledException)
          {
            result.TrySetCanceled();
          }
          catch (Exception exception)
          {
            result.TrySetException(exception);
          }
        }, CancellationToken.None, TaskCreationOptions.DenyChildAttach, myScheduler).Unwrap(), TaskScheduler.Default).Unwrap();
      return result.Task;
    }
  }
}
