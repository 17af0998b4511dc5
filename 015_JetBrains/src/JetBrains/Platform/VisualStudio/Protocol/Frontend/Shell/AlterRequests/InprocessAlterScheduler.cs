/*
 * A task scheduler that runs each queued task as a separate job on the application's threading
 * queue. QueueTask stores the task in a concurrent queue and schedules one ProcessTask job per
 * task. Each job then dequeues whichever task is at the head. Inline execution is refused, so
 * every task goes through that queue. All jobs are tied to a lifetime nested in the one the
 * component receives.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading.Tasks;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.Parts;
using JetBrains.Application.Threading;
using JetBrains.Lifetimes;
using JetBrains.Platform.VisualStudio.Protocol.Common;
using JetBrains.Util;
using JetBrains.Util.Concurrency.Threading.Tasks;
using JetBrains.Util.Logging;
namespace JetBrains.Platform.VisualStudio.Protocol.Frontend.Shell.AlterRequests
{
  [ShellComponent(Instantiation.ContainerAsyncPrimaryThread)]
  public class InprocessAlterScheduler : TaskScheduler
  {
    private readonly IThreading myThreading;
    private readonly AlterSettings mySettings;
    private readonly ConcurrentQueue<Task> myTasks;
    private readonly Lifetime myLt;
    public readonly TaskFactory Factory;

    public InprocessAlterScheduler(Lifetime lt, IThreading threading, AlterSettings settings)
    {
      myLt = lt.CreateNested().Lifetime;
      this.myThreading = threading;
      this.mySettings = settings;
      this.myTasks = new ConcurrentQueue<Task>();
      this.Factory = new TaskFactory(this);
    }

    [MustUseReturnValue]
    public SchedulerAwaiter Yield()
    {
      // When alter settings are disabled, the awaiter is built on the current scheduler instead of
      // this one.
      if (!mySettings.IsEnabled)
        return new SchedulerAwaiter(myLt, Current, null, TaskCreationOptions.None, true);
      return new SchedulerAwaiter(myLt, this);
    }

    protected override void QueueTask(Task task)
    {
      myTasks.Enqueue(task);

      
      var delayMilliseconds = mySettings.Delay.Value;
      // The delay is in milliseconds. A delay of 50 queues the job 50 ms later, and 0 or less
      // queues it at once.
      if (delayMilliseconds > 0)
      {
        myThreading.QueueAt(myLt, "ProcessAlter", System.TimeSpan.FromMilliseconds(delayMilliseconds), ProcessTask);
      }
      else
      {
        myThreading.Queue(myLt, "ProcessAlterInstant", ProcessTask);
      }
      
    }

    private void ProcessTask()
    {
      // One job runs one task. If the queue is empty, a failure is logged and the job returns
      // without running anything.
      if (!myTasks.TryDequeue(out var t))
      {
        Logger.Fail("Unable to execute task. The queue is empty");
        return;
      }
      
      TryExecuteTask(t);
    }

    /// <summary>
    /// Returning false keeps every task off the caller's thread.
    /// </summary>
    protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued) => false;
    protected override IEnumerable<Task> GetScheduledTasks() => myTasks;
  }
}
