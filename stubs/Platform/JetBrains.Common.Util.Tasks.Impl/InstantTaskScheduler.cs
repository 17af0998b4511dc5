// Stand-in for the profilers' task scheduler that runs each task at once on the thread that queues it.
using System.Collections.Generic;
using System.Threading.Tasks;

namespace JetBrains.Common.Util.Tasks.Impl
{
  public sealed class InstantTaskScheduler : TaskScheduler
  {
    public static readonly InstantTaskScheduler Instance = new InstantTaskScheduler();

    protected override void QueueTask(Task task) => TryExecuteTask(task);

    protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued) => TryExecuteTask(task);

    protected override IEnumerable<Task> GetScheduledTasks() => new Task[0];
  }
}
