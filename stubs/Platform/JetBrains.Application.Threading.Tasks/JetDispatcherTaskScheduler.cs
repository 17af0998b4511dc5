// Stand-in for the platform's task scheduler over a dispatcher: the tasks run on the dispatcher's thread, in the order
// queued, as that thread runs its dispatcher.
using System.Collections.Generic;
using System.Threading.Tasks;
using JetBrains.Threading;

namespace JetBrains.Application.Threading.Tasks
{
  public sealed class JetDispatcherTaskScheduler : TaskScheduler
  {
    private readonly JetDispatcher myDispatcher;

    public JetDispatcherTaskScheduler(JetDispatcher dispatcher)
    {
      myDispatcher = dispatcher;
    }

    protected override void QueueTask(Task task) => myDispatcher.BeginInvoke("Task " + task.Id, () => TryExecuteTask(task));

    protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued) => myDispatcher.CheckAccess() && TryExecuteTask(task);

    protected override IEnumerable<Task> GetScheduledTasks() => null;
  }
}
