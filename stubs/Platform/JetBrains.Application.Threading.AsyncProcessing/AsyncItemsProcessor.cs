// Stand-in for the platform's processor of items as they come: each item added to its queue is processed on the
// scheduler, one after another, while the lifetime lasts; what the processing throws is logged.
using System;
using System.Threading;
using System.Threading.Tasks;
using JetBrains.Lifetimes;
using JetBrains.Util;

namespace JetBrains.Application.Threading.AsyncProcessing
{
  public class AsyncItemsProcessor<T>
  {
    private readonly object myLock = new object();
    private Task myLast = Task.CompletedTask;

    public AsyncItemsProcessor(Lifetime lifetime, Action<T> process, ItemsToProcess<T> itemsToProcess, TaskScheduler scheduler, ILogger logger)
    {
      ItemsToProcess = itemsToProcess;
      itemsToProcess.Added.Advise(lifetime, item =>
      {
        lock (myLock)
          myLast = myLast.ContinueWith(_ =>
          {
            if (lifetime.IsAlive)
              logger.Catch(() => process(item));
          }, CancellationToken.None, TaskContinuationOptions.None, scheduler);
      });
    }

    public ItemsToProcess<T> ItemsToProcess { get; }
  }
}
